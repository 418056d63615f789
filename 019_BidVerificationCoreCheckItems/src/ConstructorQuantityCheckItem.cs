/*
 * Checks whether bidders meet the tender's enterprise qualification marker and whether the staff
 * counts reported for them cover the counts the bid requires. Check takes one of three paths: when
 * InternalIntf is false it defers to the LicenseCheckItem base check; when it is true and the
 * Tools configuration flag is false it queries every bidder through GetInternalLicense; otherwise
 * it returns the default response. PopulateResponseData totals the service's counts per profession
 * and level and compares them with the rules parsed from the bid requirements, and
 * GetFormatTaskInfo joins the resulting messages.
 */
using Common;
using RENLAVIK.ModelsDto;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BidVerificationCore.CheckItems
{
    public class ConstructorQuantityCheckItem : LicenseCheckItem
    {
        public ConstructorQuantityCheckItem(CheckItemParamsDto CheckItemParamsDto, BidVerificationCore.Base.ProjectBase project) : base(CheckItemParamsDto, project)
        {

        }

        /// <summary>
        /// On the interface path the result is chosen in order: a failure text from
        /// GetInternalLicense gives an InfoGetFailed response, otherwise a non-empty resultMsg
        /// gives an unqualified response carrying it, otherwise the default response from
        /// GetResponseInfo is kept.
        /// </summary>
        public override ResponseInfoDto Check()
        {
            var info = GetResponseInfo();
            if (!InternalIntf)
            {
                info = base.Check();
            }
            else if (!Common.ObjectConvert.ToBool(Common.ConfigurationHelper.Configuration["RENLAVIKConsole:Tools"]))
            {
                var standardCertificateLevel = Project.GetBidCertificateLevel(Project.BidMainBody, Project.ProjType);

                var tenderInfos = Project.GetTenderInfos(Project.TenderMainBody, Project.ProjType);
                // Parses the bid data item as XML and takes the first 数据项子目 element whose 数据项名称
                // attribute contains the translated 企业资质标识 text; its text content is the marker
                // shown later in BidContent.
                var ConstructorQuantityList = XElement.Parse(Project.GetBidDataByItem(Common.Utils.TranslateCode("CZ01020142", Project.ProjType))).Descendants("数据项子目")?.Where(c => c.Attribute("数据项名称").Value.Contains(Common.Utils.TranslateCode("企业资质标识", Project.ProjType)))?.FirstOrDefault();
                string CertificateLevelValue = ConstructorQuantityList?.Value ?? "";
                // Without a marker the item does not apply: the method returns at once, setting
                // only BidContent, and no bidder is queried.
                if (string.IsNullOrEmpty(CertificateLevelValue))
                {
                    info.BidContent = "根据招标文件，此条不适用。";
                    SetResponseDetails(info);
                    return info;
                }
                var ConstructionBidBopeningTime = Project.GetBidDataByItem(Common.Utils.TranslateCode("CZ01020058", Project.ProjType));
                // Keeps only the text before the first 'T', so a value shaped like
                // yyyy-MM-ddTHH:mm:ss becomes yyyy-MM-dd; with no 'T', or one at index 0, the
                // value is left as is.
                if (ConstructionBidBopeningTime.IndexOf('T') > 0)
                {
                    ConstructionBidBopeningTime = ConstructionBidBopeningTime.Substring(0, ConstructionBidBopeningTime.IndexOf('T'));
                }
                var resultStr = "";
                var resultMsg = "";
                var sResMsg = "";
                // resultStr, resultMsg and sourcePrupose go by ref to every GetInternalLicense
                // call, so values written for one bidder are seen by the next; sResMsg is
                // overwritten on each pass and ends up holding only the last bidder's return
                // value.
                int sourcePrupose = 1;
                foreach (var item in tenderInfos)
                {
                    var dwdm = RENLAVIK.Repository.SwbDataUtils.GetBidderDwdm(Project.ProjectInfo.ProjectCode, Project.ProjectInfo.ProjectChildCode, Project.ProjectInfo.BidId, item.Item1);
                    sResMsg = GetInternalLicense(dwdm, item.Item1, ConstructionBidBopeningTime, standardCertificateLevel, ref resultStr, ref resultMsg, ref sourcePrupose, null, CertificateLevelValue);
                }

                if (!string.IsNullOrEmpty(sResMsg))
                {

                    info = GetResponseInfo(sResMsg: "资质信息接口获取失败:" + sResMsg, status: Common.CheckStatus.InfoGetFailed);
                    Common.LogHelper.WriteLog("资质信息接口获取失败原因：" + sResMsg);
                }
                else if (!string.IsNullOrEmpty(resultMsg))
                {
                    info = GetResponseInfo(isQualified: false, sResMsg: resultMsg);
                }
                // TenderContent lists all bidder names joined with '、' and the current time,
                // followed by whatever the GetInternalLicense calls appended to resultStr.
                info.TenderContent = $"投标单位名称{string.Join("、", Project.TenderCompany)}（接口获取时间{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}）:\r\n" + resultStr;
                info.BidContent = "招标文件企业资质标识勾选项：" + CertificateLevelValue;
            }
            SetResponseDetails(info);
            return info ?? GetResponseInfo();
        }

        private ResponseInfoDto GetInternalConstructorQuantity(IDictionary<ValueTuple<string, string, string>, ValueTuple<string, string>> standardCertificateLevel, string filePath)
        {
            var jsonMsg = "";
            if (string.IsNullOrEmpty(jsonMsg))
            {
                return GetResponseInfo();
            }
            var certificateLevelInfoList = new List<string>();
            Dictionary<string, object> resDic = JsonConverter.ConvertJsonToDictionary(jsonMsg);
            if (resDic != null && resDic.TryGetValue("pdfinfo", out var msgObj))
            {
                if (msgObj is List<object> messages)
                {
                    foreach (Dictionary<string, object> message in messages)
                    {
                        if (message.TryGetValue("zzyqdesc", out var certificateLevelObj))
                        {
                            if (certificateLevelObj is List<object> certificateLevelList)
                            {
                                foreach (Dictionary<string, object> data in certificateLevelList)
                                {
                                    if (data.TryGetValue("zzjg", out var zzjg) && data.TryGetValue("ZbrzzyqDesc", out var zbrzzyqDesc) && data.TryGetValue("Zzpbbz", out var zzpbbz) && data.TryGetValue("Sjpbqk", out var sjpbqk))
                                    {
                                        if (zzjg.ToString() != "符合")
                                        {
                                            certificateLevelInfoList.Add($"{zbrzzyqDesc.ToString()}，{zzpbbz.ToString()}，{sjpbqk.ToString()}");
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            if (certificateLevelInfoList.Count != 0)
            {
                return GetResponseInfo(isQualified: false, sResMsg: string.Join("\r\n", certificateLevelInfoList));
            }
            return GetResponseInfo();
        }

        /// <summary>
        /// Builds dicNum by summing each dataList entry's Count under the key (REG_PROF_NAME,
        /// level), where level is 一级 when REG_TYPE_NAME contains 一级 and 二级 otherwise, including an
        /// empty type; entries missing any of the three keys are skipped. Example: two entries for
        /// profession 建筑工程 with 一级 types and counts 2 and 1 give dicNum[(建筑工程, 一级)] = 3.
        /// </summary>
        public override void PopulateResponseData(string infoField, List<UrlCallBackInfoDto> resultInfos, Dictionary<string, object> dicMsg)
        {
            Dictionary<(string profession, string level), int> dicNum = new Dictionary<(string profession, string level), int>();
            if (dicMsg.TryGetValue("data", out var data) && data != null)
            {
                if (data is List<object> list)
                {
                    foreach (Dictionary<string, object> data1 in list)
                    {
                        if (data1.TryGetValue("dataList", out var dataList))
                        {
                            if (dataList is List<object> list1)
                            {
                                foreach (Dictionary<string, object> data2 in list1)
                                {
                                    if (data2.TryGetValue("REG_TYPE_NAME", out var resitType) && data2.TryGetValue("Count", out var num) && data2.TryGetValue("REG_PROF_NAME", out var prof))
                                    {
                                        var level = "二级";
                                        if (ObjectConvert.ToStringEx(resitType).Contains("一级"))
                                            level = "一级";
                                        if (dicNum.ContainsKey((ObjectConvert.ToStringEx(prof), level)))
                                        {
                                            dicNum[(ObjectConvert.ToStringEx(prof), level)] += ObjectConvert.ToInt(num);
                                        }
                                        else
                                        {
                                            dicNum.Add((ObjectConvert.ToStringEx(prof), level), ObjectConvert.ToInt(num));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            var standardCertificateLevel = Project.GetBidCertificateLevel(Project.BidMainBody, Project.ProjType);
            var tenderCertificateLevel = Project.GetTenderCertificateLevel(Project.TenderMainBody, Project.ProjType);
            // Each certificateLevel value holds a requirement string in Item1 and, in Item2, the
            // text quoted in the shortfall message.
            var certificateLevel = Project.GetCertificateLevel(standardCertificateLevel.Select(c => (c.Item1, c.Item2)).ToList());
            var resList = new List<string>();
            foreach (var item in certificateLevel)
            {
                if (!string.IsNullOrEmpty(item.Value.Item1))
                {
                    // The requirement string holds ';'-separated rules, each a ','-separated list
                    // of key:value pairs keyed 专业, 等级 and 人数; parts that do not split into exactly
                    // two on ':', and unknown keys, are ignored. Example: '专业:建筑工程、市政,等级:一级,人数:2'
                    // gives profession 建筑工程、市政, level 一级, num 2.
                    foreach (var item1 in item.Value.Item1.Split(';'))
                    {
                        var profession = "";
                        var level = "";
                        var num = 0;
                        foreach (var item2 in item1.Split(','))
                        {
                            var strs = item2.Split(':');
                            if (strs.Length == 2)
                            {
                                if (strs[0] == "专业")
                                {
                                    profession = strs[1].Trim();
                                }
                                else if (strs[0] == "等级")
                                {
                                    level = strs[1].Trim();
                                }
                                else if (strs[0] == "人数")
                                {
                                    num = ObjectConvert.ToInt(strs[1]);
                                }
                            }
                        }
                        // snum adds every dicNum count whose profession is one of the
                        // '、'-separated names and whose level appears inside the level text; an
                        // empty profession or level matches all keys. With dicNum {(建筑工程,一级):1,
                        // (市政,一级):2, (市政,二级):4} and the rule above, snum = 3, which meets num = 2.
                        var snum = dicNum.Where(p => (string.IsNullOrEmpty(profession) || profession.Split('、').Contains(p.Key.profession)) && (string.IsNullOrEmpty(level) || level.Contains(p.Key.level))).Sum(c => c.Value);
                        if (snum < num)
                        {
                            resList.Add($"{item.Key.Item1}{item.Key.Item2}要求{item.Value.Item2}，实际{snum}人");
                            // Only the first unmet rule of a requirement is reported; its
                            // remaining rules are not checked.
                            break;
                        }

                    }
                }
            }
            // One result is added per call; it succeeds only when no rule fell short.
            UrlCallBackInfoDto urlCallBackInfoDto = new UrlCallBackInfoDto()
            {
                Message = string.Join("\r\n", resList),
                IsSuccess = resList.Count == 0,
            };
            resultInfos.Add(urlCallBackInfoDto);
        }

        /// <summary>
        /// Null or empty input gives an empty string; otherwise each task's Message is placed on
        /// its own line.
        /// </summary>
        public override string GetFormatTaskInfo(List<UrlCallBackInfoDto> taskInfos)
        {
            if (taskInfos == null || taskInfos.Count == 0)
            {
                return string.Empty;
            }

            return string.Join("\r\n", taskInfos.Select(c => c.Message));
        }
    }
}
