/*
 * Checks whether each tender party's safe production licence has expired. When InternalIntf is
 * false, Check defers to the inherited UrlCheck flow, whose callback data PopulateResponseData
 * turns into per-enterprise results. Otherwise, unless the Tools setting is on, Check calls
 * GetSafeProductionLicense once per tender party, which posts the unit code to the data API and
 * appends to shared ref strings for problems and the report text. Check then passes its response
 * to SetResponseDetails, which adds the expiry header to failures and stores Normal results on the
 * item.
 */
using Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BidVerificationCore.Base;
using RENLAVIK.ModelsDto;
using RENLAVIK.Repository;

namespace BidVerificationCore.CheckItems
{
    /// <summary>
    /// 安全生产许可证核查
    /// </summary>
    public class SafeProductionLicenseUrlCheckItem : BussinessLicenseUrlCheckItem
    {
        public SafeProductionLicenseUrlCheckItem() : base()
        {

        }

        public SafeProductionLicenseUrlCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
        {

        }

        public override ResponseInfoDto Check()
        {
            // Starts as a passing response; it is kept when no branch below replaces it, for
            // example when InternalIntf is true and the Tools setting is on.
            var resp = this.GetResponseInfo("", "通过");//默认通过
            if (!this.InternalIntf)
            {
                // Two-phase protocol: the first call only sets Init and reports Checking, and a
                // later call on the same instance runs the inherited URL check.
                if (!Init)
                {
                    Init = true;
                    resp = this.GetResponseInfo("", "检查中...", false, null, Common.CheckStatus.Checking);
                }
                else
                {
                    resp = UrlCheck();
                }
            }
            else if (!ObjectConvert.ToBool(ConfigurationHelper.Configuration["RENLAVIKConsole:Tools"]))
            {
                var bidLevels = Project.GetBidCertificateLevel(Project.BidMainBody, Project.ProjType);
                var tenderLevels = Project.GetTenderCertificateLevel(Project.TenderMainBody, Project.ProjType);
                var certLevels = Project.GetCertificateLevel(bidLevels.Select(c => (c.Item1, c.Item2)).ToList());
                var tenderList = Project.GetTenderInfos(Project.TenderMainBody, Project.ProjType);
                string message = "", tenderContent = "", result = "";
                int index = 1;
                // tenderContent, message and index are passed by ref, so each party's text is
                // appended and numbered in sequence (1), 2), ...) across the loop.
                foreach (var tenderInfo in tenderList)
                {
                    // The unit code is looked up from the project code, child code and bid id
                    // together with the party name held in Item1.
                    var dwdm = SwbDataUtils.GetBidderDwdm(Project.ProjectInfo.ProjectCode, Project.ProjectInfo.ProjectChildCode, Project.ProjectInfo.BidId, tenderInfo.Item1);
                    result = GetSafeProductionLicense(dwdm, tenderInfo.Item1, ref tenderContent, ref message, ref index);
                }
                // A non-empty result means a lookup failed, and that outranks any licence problems
                // collected in message.
                if (!string.IsNullOrEmpty(result))
                {
                    resp = this.GetResponseInfo("", "安全生产许可证信息接口获取失败" + result, true, null, Common.CheckStatus.Exception);
                    LogHelper.WriteLog("安全生产许可证信息接口获取失败原因：" + result);
                }
                else if (!string.IsNullOrEmpty(message))
                {
                    // Licence problems are reported with IsSuccess false but Normal status, so
                    // SetResponseDetails both prefixes the expiry header and stores the result.
                    resp = this.GetResponseInfo("", message, false, null, Common.CheckStatus.Normal);
                }
                // The report is stamped with the current local time in yyyy-MM-dd HH:mm:ss form.
                resp.TenderContent = "安全生产许可证信息（接口获取时间" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "）:\r\n" + tenderContent;
            }
            this.SetResponseDetails(resp);
            return resp ?? this.GetResponseInfo("", "通过");
        }

        public override void SetResponseDetails(ResponseInfoDto resp, string accordance = "")
        {
            if (resp != null)
            {
                // Checking responses are excluded so the placeholder text from the first phase is
                // not labelled as an expiry.
                if (!resp.IsSuccess && resp.Status != Common.CheckStatus.Checking)
                {
                    resp.Message = "企业安全生产许可证过期：" + "\r\n" + resp.Message;
                }
                resp.ID = this.CheckItemParamsDto.Guid;
                // Only Normal results mark the item as checked, so Checking and Exception
                // responses leave CheckResultInfo and IsChecked unchanged.
                if (resp.Status == Common.CheckStatus.Normal)
                {
                    this.CheckResultInfo = resp;
                    this.IsChecked = true;
                }
            }
        }

        public override void PopulateResponseData(string infoField, List<UrlCallBackInfoDto> resultInfos, Dictionary<string, object> dicMsg)
        {
            // The payload is expected as data holding a list of enterprise dictionaries, each with
            // its own dataList of page records; any other shape adds nothing to resultInfos.
            if (dicMsg.TryGetValue("data", out object val))
            {
                if (val != null && val is List<object> list)
                {
                    foreach (var dictItem in list.Cast<Dictionary<string, object>>())
                    {
                        var urlCallBackDetails = new List<UrlCallBackDetailDto>();
                        // isExpire is declared per enterprise but not reset per record, so a
                        // record with no parsable effectiveDate keeps the value set by the record
                        // before it.
                        bool isExpire = false;
                        if (dictItem.TryGetValue("dataList", out object dataList))
                        {
                            var dataList2 = dataList as List<object>;
                            if (dataList2 != null)
                            {
                                foreach (var dataList1 in dataList2.Cast<Dictionary<string, object>>())
                                {
                                    if (dataList1.TryGetValue("effectiveDate", out object effectiveDate))
                                    {
                                        string effectiveDate1 = ObjectConvert.ToStringEx(effectiveDate);
                                        // Only the token after the last space is parsed, so a
                                        // value holding a start and an end date separated by a
                                        // space is judged by the end date.
                                        if (!string.IsNullOrEmpty(effectiveDate1) && DateTime.TryParse(effectiveDate1.Split(' ').Last(), out DateTime effectiveDate1Time))
                                        {
                                            isExpire = effectiveDate1Time < DateTime.Now;
                                        }
                                    }

                                    // Only expired records become details; unexpired ones are
                                    // dropped entirely.
                                    if (isExpire)
                                    {
                                        var urlCallBackDetail = new UrlCallBackDetailDto();
                                        if (dataList1.TryGetValue(infoField, out object dataList11))
                                        {
                                            urlCallBackDetail.Message = ObjectConvert.ToStringEx(dataList11);
                                        }
                                        if (dataList1.TryGetValue("pagePicPath", out object dataList12))
                                        {
                                            urlCallBackDetail.PagePicPath = ObjectConvert.ToStringEx(dataList12);
                                        }
                                        if (dataList1.TryGetValue("pageUrl", out object dataList13))
                                        {
                                            urlCallBackDetail.PageUrl = ObjectConvert.ToStringEx(dataList13);
                                        }
                                        urlCallBackDetails.Add(urlCallBackDetail);
                                    }
                                }
                            }
                        }

                        // An enterprise is reported only when it has at least one expired record
                        // and a non-empty enterpriseName.
                        if (urlCallBackDetails.Count > 0 && dictItem.TryGetValue("enterpriseName", out object qymc) && !string.IsNullOrEmpty(ObjectConvert.ToStringEx(qymc)))
                        {
                            var urlCallBackInfo = new UrlCallBackInfoDto
                            {
                                Message = ObjectConvert.ToStringEx(qymc),
                                UrlCallBackDetails = urlCallBackDetails,

                            };
                            if (dictItem.TryGetValue("websitePageDataNum", out object websitePageDataNum))
                            {
                                // The outcome uses isExpire as left by the last record, so it
                                // succeeds when the site reports zero pages or that last record
                                // was not expired; for example, 3 pages and an expired last record
                                // give false.
                                urlCallBackInfo.IsSuccess = ObjectConvert.ToInt(websitePageDataNum) == 0 || !isExpire;
                                if (!urlCallBackInfo.IsSuccess && urlCallBackInfo.UrlCallBackDetails.Count > 0)
                                {
                                    // On failure the enterprise name is prefixed to the first
                                    // detail's message so the reported line names the company.
                                    urlCallBackInfo.UrlCallBackDetails[0].Message = urlCallBackInfo.Message + urlCallBackInfo.UrlCallBackDetails[0].Message;
                                }
                            }
                            resultInfos.Add(urlCallBackInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty string on success and an error text otherwise; Check treats any
        /// non-empty return as an interface failure.
        /// </summary>
        public string GetSafeProductionLicense(string dwdm, string dwmc, ref string tenderContent, ref string message, ref int index)
        {
            string result = string.Empty;
            try
            {
                var api = new FileUpload();
                // GetApiToken reports failure through the ref result, so a non-empty result here
                // ends the lookup before any request is sent.
                var token = api.GetApiToken(ref result);
                if (!string.IsNullOrEmpty(result))
                {
                    return result;
                }
                var newUrl = ConfigurationHelper.Configuration["RENLAVIKConsole:DataApiAddress"] + "ALSATROQyAqscxkzDataApi/v1/GetAqscxkzByDwdm";
                var postDataStr = JsonConvert.SerializeObject(new
                {
                    dwdm = dwdm
                });
                InsertSystemLog(postDataStr, newUrl, "GetAqscxkzByDwdm接口参数", "1");
                // Task.Run with GetResult blocks this synchronous method until the HTTP post
                // finishes.
                var clientResult = Task.Run(() => { return Utils.HttpPost(newUrl, postDataStr, token, "AppAuthorization"); }).GetAwaiter().GetResult();
                InsertSystemLog(clientResult, newUrl, "GetAqscxkzByDwdm接口返回结果", "1");
                Dictionary<string, object> clientResultObj = JsonConverter.ConvertJsonToDictionary(clientResult);
                // If the parsed object is null the comparison fails and the else branch runs; a
                // reply without a code key throws and is handled by the catch below.
                if (clientResultObj?["code"].ToString() == "200")
                {
                    if (clientResultObj != null && clientResultObj.TryGetValue("data", out object val))
                    {
                        if (val is Dictionary<string, object> dic && dic != null)
                        {
                            bool? isExpired = null;
                            string yxjzrq = ObjectConvert.ToStringEx(dic.GetValueOrDefault("yxjzrq"));
                            if (string.IsNullOrEmpty(ObjectConvert.ToStringEx(dic.GetValueOrDefault("aqscxkzbh"))))
                            {
                                message += dwmc + "安全生产许可证号信息缺失;" + "\r\n";
                            }
                            if (string.IsNullOrEmpty(yxjzrq))
                            {
                                message += dwmc + "安全生产许可证有效期信息缺失;" + "\r\n";
                            }
                            else
                            {
                                // The comparison date is the bid data item whose code is
                                // translated for the project type; a value in yyyy-MM-ddTHH:mm:ss
                                // form keeps only the part before T.
                                string BeginDate = Project.GetBidDataByItem(Utils.TranslateCode("CZ01020058", Project.ProjType));
                                if (BeginDate.IndexOf('T') > 0)
                                {
                                    BeginDate = BeginDate.Substring(0, BeginDate.IndexOf('T'));
                                }
                                // The licence counts as expired only when its validity end falls
                                // before that bid date, not before today; an unparsable date
                                // throws and lands in the catch.
                                isExpired = DateTime.Parse(yxjzrq) < DateTime.Parse(BeginDate);
                                if (isExpired.Value)
                                {
                                    message += $"企业名称：{ObjectConvert.ToStringEx(dic.GetValueOrDefault("dwmc"))}安全生产许可证有效期为{yxjzrq}，已失效;" + "\r\n";
                                }
                            }
                            // Status stays blank when no expiry date was present, because
                            // isExpired is then still null.
                            tenderContent += $"{index})企业名称：{ObjectConvert.ToStringEx(dic.GetValueOrDefault("dwmc"))}" + "\r\n" +
                                $"{index}.1）安全生产许可证编号：{ObjectConvert.ToStringEx(dic.GetValueOrDefault("aqscxkzbh"))}" + "\r\n" +
                                $"{index}.2）有效日期：{yxjzrq}" + "\r\n" +
                                $"{index}.3）发证日期：{ObjectConvert.ToStringEx(dic.GetValueOrDefault("fzrq"))}" + "\r\n" +
                                $"{index}.4）许可范围：{ObjectConvert.ToStringEx(dic.GetValueOrDefault("xkfw"))}" + "\r\n" +
                                $"{index}.5）状态：{(isExpired.HasValue ? (isExpired.Value ? "证书已过期" : "有效") : "")}" + "\r\n";
                        }
                    }
                    // index advances on every 200 reply, even one without a data dictionary, so
                    // numbering stays sequential across parties.
                    index++;
                    return "";
                }
                else
                {
                    // The error text joins the reply's message with its serialized error entry.
                    result = string.Concat(clientResultObj != null ? ObjectConvert.ToStringEx(clientResultObj["message"]) : null, JsonConvert.SerializeObject(clientResultObj?["error"]));
                    tenderContent = $"{dwmc}未获取相关信息。";
                    return result;
                }
            }
            catch (Exception ex)
            {
                // The exception message, stack trace and inner exception are all returned, so
                // Check both logs them and shows them in the response.
                result = string.Concat(ex.Message, ex.StackTrace, ex.InnerException?.ToString());
                tenderContent = $"{dwmc}未获取相关信息。";
                return result;
            }
        }
    }
}
