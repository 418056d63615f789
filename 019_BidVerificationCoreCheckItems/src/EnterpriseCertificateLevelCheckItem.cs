/*
 * Checks each bidder's enterprise qualification certificates against the categories and levels the
 * tender document requires. When InternalIntf is true and the Tools configuration flag is false,
 * every bidder is queried through GetInternalLicense, and an interface failure ends the check.
 * When InternalIntf is false the base check runs first, its lookup results (filled by
 * PopulateResponseData) stay on the response, and each required category is compared with the
 * bidder's certificates for presence, level, expiry against the bid opening date and looked-up
 * status. Problems become messages, matching text in the tender PDF is highlighted, and one
 * combined response is returned.
 */
using Common;
using Common.Interface;
using RENLAVIK.ModelsDto;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Linq;

namespace BidVerificationCore.CheckItems
{
    /// <summary>
    /// 施工企业资质等级，招标文件
    /// </summary>
    public class EnterpriseCertificateLevelCheckItem : LicenseCheckItem
    {
        public EnterpriseCertificateLevelCheckItem(CheckItemParamsDto CheckItemParamsDto, BidVerificationCore.Base.ProjectBase project) : base(CheckItemParamsDto, project)
        {

        }

        public override ResponseInfoDto Check()
        {
            var info = GetResponseInfo();
            var resultStr = "";
            var resultMsg = "";
            var sResMsg = "";
            var resList = new List<string>();
            var standardCertificateLevel = Project.GetBidCertificateLevel(Project.BidMainBody, Project.ProjType);
            var tenderInfos = Project.GetTenderInfos(Project.TenderMainBody, Project.ProjType);
            var ConstructionBidBopeningTime = Project.GetBidDataByItem(Common.Utils.TranslateCode("CZ01020058", Project.ProjType));
            IList<ValueTuple<string, string, string, string>> tenderCertificateLevel = new List<ValueTuple<string, string, string, string>>();
            // Only the text before the first 'T' is kept, so the value can later go to
            // DateTime.Parse as a plain date.
            if (ConstructionBidBopeningTime.IndexOf('T') > 0)
            {
                ConstructionBidBopeningTime = ConstructionBidBopeningTime.Substring(0, ConstructionBidBopeningTime.IndexOf('T'));
            }
            var bidStandardCertificateStr = Project.GetBidDataByItem(Common.Utils.TranslateCode("CZ01020026", Project.ProjType));
            // The header with all bidder names and the current time is written before the
            // interface calls, which append to resultStr by ref; the whole text is added to
            // TenderContent near the end.
            resultStr = $"投标单位名称{string.Join("、", Project.TenderCompany)}（接口获取时间{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}）：\r\n{resultStr}";

            if (!InternalIntf)
            {
                info = base.Check();
            }
            else if (!Common.ObjectConvert.ToBool(Common.ConfigurationHelper.Configuration["RENLAVIKConsole:Tools"]))
            {
                int sourcePrupose = 1;

                foreach (var item in tenderInfos)
                {
                    var dwdm = RENLAVIK.Repository.SwbDataUtils.GetBidderDwdm(Project.ProjectInfo.ProjectCode, Project.ProjectInfo.ProjectChildCode, Project.ProjectInfo.BidId, item.Item1);
                    // sResMsg is overwritten for each bidder, so only the last bidder's return
                    // value is examined below.
                    sResMsg = GetInternalLicense(dwdm, item.Item1, ConstructionBidBopeningTime, standardCertificateLevel, ref resultStr, ref resultMsg, ref sourcePrupose, tenderCertificateLevel);
                }
                if (!string.IsNullOrEmpty(sResMsg))
                {
                    info = GetResponseInfo(sResMsg: "资质信息接口获取失败:" + sResMsg, status: Common.CheckStatus.InfoGetFailed);
                    Common.LogHelper.WriteLog("资质信息口获取失败原因：" + sResMsg);

                }
                else if (!string.IsNullOrEmpty(resultMsg))
                {
                    resList.Add(resultMsg);

                }
            }

            // Any response that is not Qualified, such as the interface failure above or a failed
            // base check, is returned as it stands, without the content fields and response
            // details set further down.
            if (info.Status != CheckStatus.Qualified)
            {
                return info;
            }

            var pageNumbers = GetPageNumbersForCategory(CheckItemParamsDto.CategoryRange);
            var sourcePositions = new List<CheckDetailDto>();
            if (!InternalIntf)
            {
                if (Common.ObjectConvert.ToBool(Common.ConfigurationHelper.Configuration["RENLAVIKConsole:Tools"]))
                {
                    // Certificates are read from the tender document only when the Tools flag is
                    // set; otherwise the list is still the empty one declared above, so every
                    // required category lands in typeList.
                    tenderCertificateLevel = Project.GetTenderCertificateLevel(Project.TenderMainBody, Project.ProjType);
                }
                // Key.Item1 is matched against certificate names, Key.Item2 is the required level
                // and Key.Item3 prefixes the messages.
                var certificateLevel = Project.GetCertificateLevel(standardCertificateLevel.Select(c => (c.Item1, c.Item2)).ToList());
                var typeList = new List<string>();
                var levelList = new List<string>();
                var expiredList = new List<string>();
                foreach (var item in certificateLevel)
                {
                    // A certificate matches when its first field contains the required category
                    // text; a category with no match is reported as missing.
                    var certificateInfos = tenderCertificateLevel.Where(c => c.Item1.Contains(item.Key.Item1));
                    if (certificateInfos.Count() == 0)
                    {
                        typeList.Add(item.Key.Item3);
                        continue;
                    }
                    var isDataLevel = false;
                    foreach (var (cert, level, dateCert, _) in certificateInfos)
                    {
                        var dataLevel = Project.GetLevel(level);
                        // A level passes when its position in Constant.CCertificateLevel is not
                        // after the required level's: required at 5 and bidder at 2 passes, bidder
                        // at 7 does not. A bidder level not found gives -1 and passes against any
                        // required level that is found.
                        if (Constant.CCertificateLevel.IndexOf(item.Key.Item2) >= Constant.CCertificateLevel.IndexOf(dataLevel))
                        {
                            string certificateLevelName = item.Key.Item3 + dataLevel;
                            isDataLevel = true;
                            // A certificate is current when its date is on or after the bid
                            // opening date; an expired one is recorded and highlighted, and the
                            // loop moves on to the next matching certificate.
                            if (DateTime.Compare(ObjectConvert.ToDateTime(dateCert), DateTime.Parse(ConstructionBidBopeningTime)) >= 0)
                            {
                                if (!InternalIntf)
                                {
                                    // Looks the name up among the details of the base check's
                                    // callbacks, where PopulateResponseData stores APT_NAME as
                                    // Message and APT_STATUS_NAME as PagePicPath, so PagePicPath
                                    // carries a status text here.
                                    var pageResult = info.UrlCallBackInfos.SelectMany(c => c.UrlCallBackDetails).FirstOrDefault(c => c.Message == certificateLevelName);
                                    if (pageResult == null)//全国接口未查询到该资质名称
                                    {
                                        resList.Add(certificateLevelName + "未在全国建筑市场监管公共服务平台查询到相关信息");
                                        sourcePositions.AddRange(Project.TenderMainTextPdfOperate?.HighlightText($"(?<={cert}\\s+{level}\\s+)[^\\s]+", item.Key.Item2, pageNumbers)?.CheckDetails ?? new List<CheckDetailDto>());
                                        break;
                                    }
                                    // Any status other than 有效 is reported together with that
                                    // status text.
                                    if (pageResult.PagePicPath != "有效")
                                    {
                                        resList.Add("在全国建筑市场监管公共服务平台查询到相关信息结果：" + certificateLevelName + pageResult.PagePicPath);
                                        sourcePositions.AddRange(Project.TenderMainTextPdfOperate?.HighlightText($"(?<={cert}\\s+{level}\\s+)[^\\s]+", item.Key.Item2, pageNumbers)?.CheckDetails ?? new List<CheckDetailDto>());
                                        break;
                                    }
                                }
                                // A current, accepted certificate cancels an expired entry of the
                                // same name recorded earlier and ends the search for this
                                // requirement.
                                if (expiredList.Contains(certificateLevelName))
                                    expiredList.Remove(certificateLevelName);
                                break;
                            }
                            else
                            {
                                expiredList.Add(certificateLevelName);
                                sourcePositions.AddRange(Project.TenderMainTextPdfOperate?.HighlightText($"(?<={cert}\\s+{level}\\s+)[^\\s]+", item.Key.Item2, pageNumbers)?.CheckDetails ?? new List<CheckDetailDto>());
                            }
                        }
                        else
                        {
                            sourcePositions.AddRange(Project.TenderMainTextPdfOperate?.HighlightText($"(?<={cert}\\s+)[^\\s]+", item.Key.Item2, pageNumbers)?.CheckDetails ?? new List<CheckDetailDto>());
                        }
                    }

                    // isDataLevel stays false only when no matching certificate reached the
                    // required level, whether expired or not.
                    if (!isDataLevel)
                    {
                        levelList.Add(item.Key.Item3 + item.Key.Item2);
                    }

                }
                if (typeList.Count > 0)
                {
                    resList.Add($"投标人缺少资质类别为" + string.Join("、", typeList) + "的证书");
                }
                if (levelList.Count > 0)
                {
                    resList.Add("投标人资质等级要求" + string.Join("、", levelList)+ "不满足要求");
                }
                if (expiredList.Count > 0)
                {
                    resList.Add($"投标人资质" + string.Join("、", expiredList) + "已过期");
                }
            }
            var result = Project.TenderMainTextPdfOperate?.HighlightText("投标人基本情况", "投标人基本情况", pageNumbers);

            // Without messages the default response is used; otherwise the joined messages, the
            // 投标人基本情况 highlights and the status CheckStatus.InfoGetFailed are passed to
            // GetResponseInfo.
            info = resList.Count == 0 ? GetResponseInfo() : GetResponseInfo("", string.Join("\r\n", resList), true, result.CheckDetails, Common.CheckStatus.InfoGetFailed, string.Join("\r\n", resList));
            info.TenderContent += resultStr;
            info.BidContent = $"招标文件投标人须知的资质要求：{bidStandardCertificateStr}";
            SetResponseDetails(info);
            return info;
        }

        /// <summary>
        /// Turns each data entry into a UrlCallBackInfoDto for its enterprise, with one detail per
        /// dataList item carrying APT_NAME as Message and APT_STATUS_NAME as PagePicPath; Check
        /// later finds certificates among these details by name. Entries with no details or an
        /// empty enterpriseName are dropped.
        /// </summary>
        public override void PopulateResponseData(string infoField, List<UrlCallBackInfoDto> resultInfos, Dictionary<string, object> dicMsg)
        {
            if (dicMsg.TryGetValue("data", out var data) && data != null && data is List<object> messages)
            {
                foreach (Dictionary<string, object> dic in messages)
                {
                    List<UrlCallBackDetailDto> urlCallBackDetailDtos = new List<UrlCallBackDetailDto>();
                    if (dic.TryGetValue("dataList", out var lData) && lData is List<object> ldata)
                    {
                        foreach (Dictionary<string, object> objects in ldata)
                        {
                            UrlCallBackDetailDto urlCallBackDetailDto = new UrlCallBackDetailDto();
                            if (objects.TryGetValue("APT_NAME", out var name))
                            {
                                urlCallBackDetailDto.Message = ObjectConvert.ToStringEx(name);
                            }
                            if (objects.TryGetValue("APT_STATUS_NAME", out var content))
                            {
                                urlCallBackDetailDto.PagePicPath = ObjectConvert.ToStringEx(content);
                            }
                            urlCallBackDetailDtos.Add(urlCallBackDetailDto);
                        }
                    }
                    if (urlCallBackDetailDtos.Count > 0)
                    {
                        if (dic.TryGetValue("enterpriseName", out var enterpriseName) && !string.IsNullOrEmpty(ObjectConvert.ToStringEx(enterpriseName)))
                        {
                            UrlCallBackInfoDto urlCallBackInfoDto = new UrlCallBackInfoDto()
                            {
                                Message = ObjectConvert.ToStringEx(enterpriseName),
                                UrlCallBackDetails = urlCallBackDetailDtos
                            };
                            // IsSuccess is set only when websitePageDataNum is present, and is
                            // true when it converts to 0; then the first detail's Message is
                            // replaced by the enterprise name, so that detail no longer matches a
                            // certificate name in Check.
                            if (dic.TryGetValue("websitePageDataNum", out var websitePageDataNum))
                            {
                                urlCallBackInfoDto.IsSuccess = ObjectConvert.ToInt(websitePageDataNum) == 0;
                                if (urlCallBackInfoDto.IsSuccess)
                                {
                                    if (urlCallBackInfoDto.UrlCallBackDetails.Count > 0)
                                    {
                                        urlCallBackInfoDto.UrlCallBackDetails[0].Message = urlCallBackInfoDto.Message;
                                    }
                                }
                            }
                            resultInfos.Add(urlCallBackInfoDto);
                        }
                    }


                }
            }
        }
    }
}
