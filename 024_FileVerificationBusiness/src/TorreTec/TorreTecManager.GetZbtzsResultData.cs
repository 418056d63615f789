/*
 * Builds the compact JSON request string for a winning-bid notice result. The bid fields from
 * zbjgggInfo go into an ENTITY object, and which fields are written depends on Wjlx and
 * TemplateName. Up to four files are read from disk and Base64-encoded into FILE_LIST1, and one
 * more into FILE_LIST2. The whole inner object is then serialized and stored as a string inside an
 * outer object tagged with OperationType "AI". As a side effect, the caller's zbjgggInfo.ZhongbjDx
 * is overwritten whenever Zhongbj parses as a decimal.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FileVerification.Model;
using FileVerification.Common;

namespace FileVerification.Business.TorreTec
{
    /// <summary>
    /// GT数据管理
    /// </summary>
    public partial class TorreTecManager
    {
        /// <summary>
        /// 获取中标通知书结果数据
        /// </summary>
        /// <param name="zbtzsPath">中标通知书路径</param> 
        /// <param name="glcqdPdfPath">管理费不同金额区段下的计算结果表格文件</param> 
        /// <returns></returns>
        public static string GetZbtzsResultData(ZbjgggInfo zbjgggInfo, string zbtzsPath, string glcqdPdfPath,string zbtzsFileName ,string zhongbiaoFileName,string dzhtFilePath, string packageId = "", string userId="")
        {
            var requestJson = new JObject();
            requestJson.Add("OperationType", "AI");
            // An empty or null userId falls back to "AI", which becomes CG_USER_NAME.
            if (string.IsNullOrEmpty(userId)) userId = "AI";
            // The null checks turn missing package or bid identifiers into empty strings, so every
            // key is always present. ENTITY and both file lists start as empty objects and are
            // filled in below.
            var jsonData = new JObject
            {
                { "CG_KEY", packageId ?? "" },
                { "BDBH", zbjgggInfo.Bjbh ?? "" },
                { "BDDW_ID", zbjgggInfo.Bdh ?? "" },
                { "CG_USER_NAME", userId },
                { "ENTITY", new JObject() },
                { "FILE_LIST1", new JObject() },
                { "FILE_LIST2", new JObject() }
            };
            var entity = jsonData["ENTITY"];
            decimal money;
            // ZhongbjDx is set from Helper.MoneyToChinese only when Zhongbj parses as a decimal.
            // Otherwise it keeps whatever value the caller's object already held, and that value
            // is what WINNING_BID gets below.
            if (!string.IsNullOrEmpty(zbjgggInfo.Zhongbj) && decimal.TryParse(zbjgggInfo.Zhongbj, out money))
            {
                zbjgggInfo.ZhongbjDx = Helper.MoneyToChinese(zbjgggInfo.Zhongbj);
            }
            // Wjlx selects one of three field layouts: "纪委", "廉洁合同", or the default for any other
            // value, including null.
            if (zbjgggInfo.Wjlx == "纪委")
            {
                entity["BIDDING_WINNER_UNIT"] = zbjgggInfo.Zhongbr;
                // Here both phone and JL take Xmfzr.
                entity["phone"] = zbjgggInfo.Xmfzr;
                entity["ID_CARD_NO"] = zbjgggInfo.XmfzrIdNo;
                entity["ZC"] = zbjgggInfo.XmfzrZch;

                entity["WINNING_BID"] = zbjgggInfo.ZhongbjDx;
                entity["bb_value"] = zbjgggInfo.Zhongbj;
                // The custom format does not zero-pad month or day, so month 5 is written as "5",
                // not "05". DateTime.Parse throws if Zhongbrq is non-empty but cannot be parsed.
                entity["CG_CREATE_DATE"] = string.IsNullOrEmpty(zbjgggInfo.Zhongbrq)?"": DateTime.Parse(zbjgggInfo.Zhongbrq).ToString("yyyy年M月d日");
                entity["JL"] = zbjgggInfo.Xmfzr;
                entity["ID_CARD_NO2"] = zbjgggInfo.XmfzrIdNo;
            }
            else if (zbjgggInfo.Wjlx == "廉洁合同")
            {
                entity["BIDDING_WINNER_UNIT"] = zbjgggInfo.Zhongbr;
                entity["CG_CREATE_DATE"] = string.IsNullOrEmpty(zbjgggInfo.Zhongbrq) ? "" : DateTime.Parse(zbjgggInfo.Zhongbrq).ToString("yyyy年M月d日");
                // The amount is Zhongbj minus Zzs after Helper.ToDecimal conversion. For example,
                // Zhongbj "1000" and Zzs "90" give 910.
                entity["Totalamount"] =Helper.ToDecimal(zbjgggInfo.Zhongbj)- Helper.ToDecimal(zbjgggInfo.Zzs);
                entity["Tax"] = zbjgggInfo.Zzs;
                entity["WINNING_BID"] = zbjgggInfo.ZhongbjDx;
                entity["bb_value"] = zbjgggInfo.Zhongbj;
                entity["Newopportunity"] = zbjgggInfo.Zlje;
                entity["Budgetaryground"] = zbjgggInfo.Zgj;
                entity["TotalContractpriceofsafety"] = zbjgggInfo.Aqfhwmsgf;
                entity["TotalPriceofconstruction"] = zbjgggInfo.RgfZe;
                entity["JL"] = zbjgggInfo.Xmfzr;
                entity["ID_CARD_NO2"] = zbjgggInfo.XmfzrIdNo;
                entity["FAX1"] = zbjgggInfo.Jsfzr;
                entity["phone2"] = zbjgggInfo.Aqfzr;
            }
            else
            {
                entity["BIDDING_WINNER_UNIT"] = zbjgggInfo.Zhongbr;
                // The "XJDBB" template puts ZhongbiaoXfl in bb_value and the raw Zhongbj in
                // WINNING_BID. Other templates put the converted ZhongbjDx in WINNING_BID.
                if (zbjgggInfo.TemplateName == "XJDBB")
                {
                    entity["bb_value"] = zbjgggInfo.ZhongbiaoXfl;
                    entity["WINNING_BID"] = zbjgggInfo.Zhongbj;
                }
                else
                {
                    entity["WINNING_BID"] = zbjgggInfo.ZhongbjDx;
                    entity["bb_value"] = zbjgggInfo.Zhongbj;
                }
                entity["JL"] = zbjgggInfo.Xmfzr;
                entity["ID_CARD_NO2"] = zbjgggInfo.XmfzrIdNo;
                entity["CG_CREATE_DATE"] = string.IsNullOrEmpty(zbjgggInfo.Zhongbrq) ? "" : DateTime.Parse(zbjgggInfo.Zhongbrq).ToString("yyyy年M月d日");
                // Totalamount and Tax are written only when Zzs is non-empty and Zhongbj parses.
                // Zzs itself goes through decimal.Parse, which throws if it is not numeric.
                if (!string.IsNullOrEmpty(zbjgggInfo.Zzs) && decimal.TryParse(zbjgggInfo.Zhongbj, out decimal zbjMoney))
                {
                    entity["Totalamount"] = decimal.Parse(zbjgggInfo.Zhongbj) - decimal.Parse(zbjgggInfo.Zzs);
                    entity["Tax"] = zbjgggInfo.Zzs;
                }
                // In this branch, the optional fields that follow are added only when non-empty,
                // so an empty value leaves the key out of ENTITY. The "廉洁合同" branch, by contrast,
                // always writes these keys.
                if (!string.IsNullOrEmpty(zbjgggInfo.Zlje))
                {
                    entity["Newopportunity"] = zbjgggInfo.Zlje;
                }
                if (!string.IsNullOrEmpty(zbjgggInfo.Zgj))
                {
                    entity["Budgetaryground"] = zbjgggInfo.Zgj;
                }
                if (!string.IsNullOrEmpty(zbjgggInfo.Aqfhwmsgf))
                {
                    entity["TotalContractpriceofsafety"] = zbjgggInfo.Aqfhwmsgf;
                }
                if (!string.IsNullOrEmpty(zbjgggInfo.RgfZe))
                {
                    entity["TotalPriceofconstruction"] = zbjgggInfo.RgfZe;
                }
                if (!string.IsNullOrEmpty(zbjgggInfo.Jsfzr))
                {
                    entity["FAX1"] = zbjgggInfo.Jsfzr;
                }
                if (!string.IsNullOrEmpty(zbjgggInfo.Aqfzr))
                {
                    entity["phone2"] = zbjgggInfo.Aqfzr;
                }
            }
            jsonData["ENTITY"] = entity;

            var fileListObj1 = jsonData["FILE_LIST1"];
            // Each attachment slot always gets its name, content and date keys, set to empty
            // strings when the file is absent. This keeps the key set fixed.
            if (!string.IsNullOrEmpty(zbtzsPath) && File.Exists(zbtzsPath))
            {
                fileListObj1["ATTACH_NAME"] = Path.GetFileName(zbtzsPath);
                fileListObj1["CONTENT"] = Convert.ToBase64String(File.ReadAllBytes(zbtzsPath));
                // The unsuffixed slot takes its timestamp from ZbjgScSj, while the numbered slots
                // below use the current local date.
                fileListObj1["bb_datetime"] = zbjgggInfo.ZbjgScSj;
            }
            else
            {
                fileListObj1["ATTACH_NAME"] = "";
                fileListObj1["CONTENT"] = "";
                fileListObj1["bb_datetime"] = "";
            }

            // File.Exists returns false for a null or empty path, so these slots need no separate
            // emptiness check.
            if (File.Exists(glcqdPdfPath))
            {
                fileListObj1["ATTACH_NAME1"] = Path.GetFileName(glcqdPdfPath);
                fileListObj1["CONTENT1"] = File.Exists(glcqdPdfPath) ? Convert.ToBase64String(File.ReadAllBytes(glcqdPdfPath)) : "";
                fileListObj1["CG_CREATE_DATE1"] = DateTime.Now.ToString("yyyy年M月d日");
            }
            else
            {
                fileListObj1["ATTACH_NAME1"] = "";
                fileListObj1["CONTENT1"] = "";
                fileListObj1["CG_CREATE_DATE1"] = "";
            }

            // The numbered suffixes fix each file's slot: 1 for glcqdPdfPath, 2 for zbtzsFileName,
            // 3 for zhongbiaoFileName.
            if (File.Exists(zbtzsFileName))
            {
                fileListObj1["ATTACH_NAME2"] = Path.GetFileName(zbtzsFileName);
                fileListObj1["CONTENT2"] = File.Exists(zbtzsFileName) ? Convert.ToBase64String(File.ReadAllBytes(zbtzsFileName)) : "";
                fileListObj1["CG_CREATE_DATE2"] = DateTime.Now.ToString("yyyy年M月d日");
            }
            else
            {
                fileListObj1["ATTACH_NAME2"] = "";
                fileListObj1["CONTENT2"] = "";
                fileListObj1["CG_CREATE_DATE2"] = "";
            }

            if (File.Exists(zhongbiaoFileName))
            {
                fileListObj1["ATTACH_NAME3"] = Path.GetFileName(zhongbiaoFileName);
                fileListObj1["CONTENT3"] = File.Exists(zhongbiaoFileName) ? Convert.ToBase64String(File.ReadAllBytes(zhongbiaoFileName)) : "";
                fileListObj1["CG_CREATE_DATE3"] = DateTime.Now.ToString("yyyy年M月d日");
            }
            else
            {
                fileListObj1["ATTACH_NAME3"] = "";
                fileListObj1["CONTENT3"] = "";
                fileListObj1["CG_CREATE_DATE3"] = "";
            }
            jsonData["FILE_LIST1"] = fileListObj1;

            var fileListObj2 = jsonData["FILE_LIST2"];
            // FILE_LIST2 carries a single attachment from dzhtFilePath, dated with the current
            // local date.
            if (!string.IsNullOrEmpty(dzhtFilePath) && File.Exists(dzhtFilePath))
            {
                fileListObj2["ATTACH_NAME"] = Path.GetFileName(dzhtFilePath);
                fileListObj2["CONTENT"] = Convert.ToBase64String(File.ReadAllBytes(dzhtFilePath));
                fileListObj2["CG_CREATE_DATE"] = DateTime.Now.ToString("yyyy年M月d日");
            }
            else
            {
                fileListObj2["ATTACH_NAME"] = "";
                fileListObj2["CONTENT"] = "";
                fileListObj2["CG_CREATE_DATE"] = "";
            }

            // The inner object is embedded as a serialized JSON string, not as a nested object. A
            // receiver must therefore parse the ENTITY value a second time to reach CG_KEY, the
            // entity fields and both file lists.
            requestJson.Add("ENTITY", jsonData.ToString(Newtonsoft.Json.Formatting.None));
            return requestJson.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
