/*
 * Uploads notice data to a remote service over HTTP. Each public method builds a request with
 * CreateRequestObject, fills its Data object, serializes that request into the string field Data
 * of an outer envelope carrying Version 1, and posts it to an endpoint under ServerUrl. Any reply
 * whose Head is not "s" becomes an exception, so callers get either true or a throw.
 * PostZbtzsResultData picks the fields to send by the notice type Wjlx, while PostZbtzsFile sends
 * the notice file itself as Base64.
 */
namespace FileVerification.Business.TorreTec
{
    using System;
    using System.IO;

    using FileVerification.Common;
    using FileVerification.Model;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>TorreTecManager 相关逻辑处理</summary>
    public partial class TorreTecManager
    {
        #region POST定标通知书结果上传  
        /// <summary>
        /// POST定标通知书结果上传  
        /// </summary>
        /// <param name="zbjgggInfo">通知书信息</param>
        /// <param name="userId">操作人ID</param>
        /// <returns>布尔类型</returns>
        public static bool PostZbtzsResultData(ZbjgggInfo zbjgggInfo, string userId)
        {
            var pullJson = new JObject();
            pullJson.Add("Version", "1");
            if (string.IsNullOrEmpty(userId))
            {
                // A null or empty operator ID is sent as "1", so UserID in the request is never
                // empty here.
                userId = "1";
            }

            var pullObjJson = CreateRequestObject(zbjgggInfo, userId);
            // dataJson is the same JObject held under "Data" in pullObjJson, so every assignment
            // below edits the request directly.
            var dataJson = pullObjJson["Data"];

            if (!string.IsNullOrEmpty(zbjgggInfo.Zhongbj))
            {
                // This writes back into the caller's object before branching, so each branch that
                // sends ZhongbjDx sends the fresh text. If Zhongbj is empty, ZhongbjDx keeps
                // whatever value it already held.
                zbjgggInfo.ZhongbjDx = Helper.MoneyToChinese(zbjgggInfo.Zhongbj);
            }

            if (zbjgggInfo.Wjlx == "成交通知书")
            {
                dataJson["Zhongbr"] = zbjgggInfo.Zhongbr;
                dataJson["XmFzr"] = zbjgggInfo.Xmfzr;
                dataJson["XmFzr_idNo"] = zbjgggInfo.XmfzrIdNo;
                dataJson["XmFzr_zch"] = zbjgggInfo.XmfzrZch;
                // JSON keys are case-sensitive, so XmFzr and Xmfzr are sent as two separate keys
                // with the same value.
                dataJson["ZhongbjDx"] = zbjgggInfo.ZhongbjDx;
                dataJson["Zhongbj"] = zbjgggInfo.Zhongbj;
                // The date is parsed with the current culture and re-emitted as year-month-day
                // only, dropping any time part. An empty value is sent as "".
                dataJson["Zhongbrq"] = string.IsNullOrEmpty(zbjgggInfo.Zhongbrq) ? "" : DateTime.Parse(zbjgggInfo.Zhongbrq).ToString("yyyy-MM-dd");
                dataJson["Xmfzr"] = zbjgggInfo.Xmfzr;
                dataJson["XmfzrIdNo"] = zbjgggInfo.XmfzrIdNo;
            }
            else if(zbjgggInfo.Wjlx == "结果通知书")
            {
                dataJson["Zhongbr"] = zbjgggInfo.Zhongbr;
                dataJson["Zhongbrq"] = string.IsNullOrEmpty(zbjgggInfo.Zhongbrq) ? "" : DateTime.Parse(zbjgggInfo.Zhongbrq).ToString("yyyy-MM-dd");
                // Total minus tax, through Helper.ToDecimal: Zhongbj "1000" and Zzs "130" give
                // Zongje 870.
                dataJson["Zongje"] = Helper.ToDecimal(zbjgggInfo.Zhongbj) - Helper.ToDecimal(zbjgggInfo.Zzs);
                dataJson["Zzs"] = zbjgggInfo.Zzs;
                dataJson["ZhongbjDx"] = zbjgggInfo.ZhongbjDx;
                dataJson["Zhongbj"] = zbjgggInfo.Zhongbj;
                dataJson["Zlje"] = zbjgggInfo.Zlje;
                dataJson["Zgj"] = zbjgggInfo.Zgj;
                dataJson["Aqfhwmsgf"] = zbjgggInfo.Aqfhwmsgf;
                dataJson["RgfZe"] = zbjgggInfo.RgfZe;
                dataJson["Xmfzr"] = zbjgggInfo.Xmfzr;
                dataJson["XmfzrIdNo"] = zbjgggInfo.XmfzrIdNo;
                dataJson["Jsfzr"] = zbjgggInfo.Jsfzr;
                dataJson["Aqfzr"] = zbjgggInfo.Aqfzr;
            }
            else
            {
                dataJson["Zhongbr"] = zbjgggInfo.Zhongbr;
                //自采销售合同
                if (zbjgggInfo.TemplateName == "自采销售合同")
                {
                    // For this template, Zhongbj carries ZhongbiaoXfl and the real Zhongbj moves
                    // to NewZhongbj, with no ZhongbjDx sent.
                    dataJson["Zhongbj"] = zbjgggInfo.ZhongbiaoXfl;
                    dataJson["NewZhongbj"] = zbjgggInfo.Zhongbj;
                }
                else
                {
                    dataJson["ZhongbjDx"] = zbjgggInfo.ZhongbjDx;
                    dataJson["Zhongbj"] = zbjgggInfo.Zhongbj;
                }
                
                dataJson["Xmfzr"] = zbjgggInfo.Xmfzr;
                dataJson["XmfzrIdNo"] = zbjgggInfo.XmfzrIdNo;
                dataJson["Zhongbrq"] = string.IsNullOrEmpty(zbjgggInfo.Zhongbrq) ? "" : DateTime.Parse(zbjgggInfo.Zhongbrq).ToString("yyyy-MM-dd");
                if (!string.IsNullOrEmpty(zbjgggInfo.Zzs))
                {
                    // Only computed when Zzs is present, using decimal.Parse on both strings:
                    // "1000" minus "130" gives 870. In this branch, each optional field below is
                    // added only when it is non-empty, so absent keys are omitted rather than sent
                    // as empty.
                    dataJson["Zongje"] = decimal.Parse(zbjgggInfo.Zhongbj) - decimal.Parse(zbjgggInfo.Zzs);
                    dataJson["Zzs"] = zbjgggInfo.Zzs;
                }

                if (!string.IsNullOrEmpty(zbjgggInfo.Zlje))
                {
                    dataJson["Zlje"] = zbjgggInfo.Zlje;
                }

                if (!string.IsNullOrEmpty(zbjgggInfo.Zgj))
                {
                    dataJson["Zgj"] = zbjgggInfo.Zgj;
                }

                if (!string.IsNullOrEmpty(zbjgggInfo.Aqfhwmsgf))
                {
                    dataJson["Aqfhwmsgf"] = zbjgggInfo.Aqfhwmsgf;
                }

                if (!string.IsNullOrEmpty(zbjgggInfo.RgfZe))
                {
                    dataJson["RgfZe"] = zbjgggInfo.RgfZe;
                }

                if (!string.IsNullOrEmpty(zbjgggInfo.Jsfzr))
                {
                    dataJson["Jsfzr"] = zbjgggInfo.Jsfzr;
                }

                if (!string.IsNullOrEmpty(zbjgggInfo.Aqfzr))
                {
                    dataJson["Aqfzr"] = zbjgggInfo.Aqfzr;
                }
            }

            pullObjJson["Data"] = dataJson;
            // Data goes into the envelope as a compact JSON string, not as a nested object, so the
            // receiver must parse it twice.
            pullJson.Add("Data", pullObjJson.ToString(Formatting.None));

            try
            {
                //Post   
                var replyJson = JObject.Parse(HttpHelper.PostData(ServerUrl + "/PullZbtzsResult.do", pullJson.ToString(Formatting.None)));

                //检查操作是否成功   
                if (replyJson["Head"].ToSafeString() != "s")
                    throw new Exception("Error:" + replyJson["Body"].ToString());
            }
            catch (Exception ex)
            {
                // Failures from the post, from parsing the reply, or from a non-"s" Head are all
                // rethrown with an "Error:" prefix. A server rejection therefore reads
                // "Error:Error:" followed by the reply Body.
                throw new Exception("Error:" + ex.Message);
            }

            return true;
        }
        /// <summary>
        /// Uploads the notice file named by zbtzsPath, with its file name and upload time, to a
        /// separate endpoint. Unlike PostZbtzsResultData, it does not default an empty userId.
        /// </summary>
        public static bool PostZbtzsFile(ZbjgggInfo zbjgggInfo, string zbtzsPath, string userId)
        {
            // A missing file stops the call before any request is built.
            if (!File.Exists(zbtzsPath))
            {
                throw new Exception("Error: 文件不存在");
            }

            var pullJson = new JObject();
            pullJson.Add("Version", "1");
            var pullObjJson = CreateRequestObject(zbjgggInfo, userId);
            var dataJson = pullObjJson["Data"];

            if (!string.IsNullOrEmpty(zbtzsPath) && File.Exists(zbtzsPath))
            {
                dataJson["Zbtzsmc"] = Path.GetFileName(zbtzsPath);
                // The whole file is read into memory and embedded as a Base64 string, so request
                // size grows with file size.
                dataJson["Zbtzsbytearr"] = Convert.ToBase64String(File.ReadAllBytes(zbtzsPath));
                dataJson["ScSj"] = zbjgggInfo.ZbjgScSj;
            }
            else
            {
                dataJson["Zbtzsmc"] = "";
                dataJson["Zbtzsbytearr"] = "";
                dataJson["ScSj"] = "";
            }

            pullObjJson["Data"] = dataJson;
            pullJson.Add("Data", pullObjJson.ToString(Formatting.None));

            try
            {
                //Post   
                var replyJson = JObject.Parse(HttpHelper.PostData(ServerUrl + "/PullZbtzsFile.do", pullJson.ToString(Formatting.None)));

                //检查操作是否成功   
                if (replyJson["Head"].ToSafeString() != "s")
                    throw new Exception("Error:" + replyJson["Body"].ToString());
            }
            catch (Exception ex)
            {
                throw new Exception("Error:" + ex.Message);
            }

            return true;
        }

        /// <summary>
        /// Shared by both upload methods, so Bjbh, Bdh and UserID are formed the same way for every
        /// request.
        /// </summary>
        private static JObject CreateRequestObject(ZbjgggInfo zbjgggInfo, string userId)
        {
            // Prepending string.Empty turns null values into "", so these three keys are always
            // present as strings; the callers fill "Data".
            return new JObject(
                new JProperty("Bjbh", string.Empty + zbjgggInfo.Bjbh),
                new JProperty("Bdh", string.Empty + zbjgggInfo.Bdh),
                new JProperty("UserID", string.Empty + userId),
                new JProperty("Data", new JObject()));
        }
        #endregion
    }
}
