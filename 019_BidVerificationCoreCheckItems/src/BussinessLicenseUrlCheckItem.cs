/*
 * Checks the bidding companies' business licences, either through a URL-based check or through an
 * internal data API queried once per company. Check chooses the path by InternalIntf. On the
 * external path, the first call only sets Init and reports an unchecked status, and later calls
 * run UrlCheck. On the internal path, each company's unit code is resolved and passed to the
 * public GetInternalLicense overload, which builds up messages, tender content and a running index
 * through ref parameters. SetResponseDetails then tags the result with the item Guid and caches
 * successful results, while the protected overload checks a company-table JSON against names,
 * credit codes, safety licences and qualifications.
 */
using System;
using System.Collections.Generic;
using BidVerificationCore.Base;
using Common;
using RENLAVIK.Repository;
using RENLAVIK.ModelsDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace BidVerificationCore.CheckItems;

/// <summary>
/// 营业执照查验
/// </summary>
public class BussinessLicenseUrlCheckItem : UrlCheckItem
{
    public BussinessLicenseUrlCheckItem() { }

    /// <summary>
    /// Hands the parameters and project to the UrlCheckItem base, which exposes them to Check as
    /// CheckItemParamsDto and Project.
    /// </summary>
    public BussinessLicenseUrlCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
    {
    }

    public override ResponseInfoDto Check()
    {
        // This default pass result is what comes back when the tools setting skips the API
        // lookups, or when every lookup returns no error and no discrepancy text.
        ResponseInfoDto resp = GetResponseInfo("", "通过", true);

        if (!InternalIntf)
        {
            // The external check takes two steps: the first call only flips Init and reports
            // Uncheck, so the caller must call Check again to get UrlCheck's result.
            if (!Init)
            {
                this.Init = true;
                resp = GetResponseInfo("", "检查中...", false, null, CheckStatus.Uncheck);
            }
            else
            {
                resp = UrlCheck();
            }
        }
        else
        {
            var bidCertificateLevel = Project.GetBidCertificateLevel(Project.BidMainBody, Project.ProjType);
            var tenderCertificateLevel = Project.GetTenderCertificateLevel(Project.TenderMainBody, Project.ProjType);
            var bidlevel = Project.GetCertificateLevel(bidCertificateLevel.Select(c => (c.Item1, c.Item2)).ToList());
            // Each tuple's Item1 is the company name, and it is used below both to look up the
            // unit code and as the name compared against the API response.
            var companyInfos = Project.GetTenderInfos(Project.TenderMainBody, Project.ProjType);
            // The bid opening time may carry a time part; a value shaped like yyyy-MM-ddTHH:mm:ss
            // is cut to yyyy-MM-dd at the T, but a T at position 0 is left alone because the test
            // is greater than zero.
            var kbsj = Project.GetBidDataByItem(Utils.TranslateCode("CZ01020058", Project.ProjType));
            if (kbsj.IndexOf('T') > 0)
            {
                kbsj = kbsj.Substring(0, kbsj.IndexOf('T'));
            }
            var resstr = "";
            var tenderContent = "";

            var err = "";
            int index = 1;


            // When the RENLAVIKConsole:Tools setting converts to true, no API call is made and
            // resp stays the default pass, though TenderContent is still filled in below with an
            // empty body.
            if (!ObjectConvert.ToBool(ConfigurationHelper.Configuration["RENLAVIKConsole:Tools"]))
            {
                foreach ((string, string, string, string, bool, bool) item in companyInfos)
                {
                    // The unit code is found by project code, child code, bid id and company name,
                    // and it becomes the dwdm posted to the GetQyxx endpoint.
                    var dwdm = RENLAVIK.Repository.SwbDataUtils.GetBidderDwdm(Project.ProjectInfo.ProjectCode, Project.ProjectInfo.ProjectChildCode, Project.ProjectInfo.BidId, item.Item1);

                    // The ref arguments carry state across companies: tenderContent is appended
                    // to, resstr collects discrepancy text, and index numbers the entries 1), 2)
                    // and so on in call order.
                    err = GetInternalLicense(dwdm, item.Item1, kbsj, ref tenderContent, ref resstr, ref index);
                }

                if (!string.IsNullOrEmpty(err))
                {
                    // An API failure is reported with status Error but IsSuccess true, so
                    // SetResponseDetails adds no prefix and does not cache it as a checked result.
                    resp = GetResponseInfo("", "营业执照接口获取失败:" + err, true, null, CheckStatus.Error);
                    LogHelper.WriteLog("营业执照接口获取失败原因：" + err);
                }
                else if (!string.IsNullOrEmpty(resstr))
                {
                    // Discrepancies give IsSuccess false with status Success, so
                    // SetResponseDetails prefixes the abnormal-status heading and also caches the
                    // response and marks the item checked.
                    resp = GetResponseInfo("", resstr, false, null, CheckStatus.Success);
                }
            }

            // The current local time is stamped into the header so that the shown licence data
            // records when it was fetched.
            resp.TenderContent = "营业执照信息（接口获取时间" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "）:\r\n" + tenderContent;


            List<int> PageNumbers = GetPageNumbersForCategory(CheckItemParamsDto.CategoryRange);
            // Only the first page of the category range is attached, and an empty page list would
            // make the indexer throw.
            resp.CheckDetails = new List<CheckDetailDto>() { new CheckDetailDto() { Page = PageNumbers[0], Text = "" } };
        }
        SetResponseDetails(resp);
        // If UrlCheck returned null, SetResponseDetails does nothing and a fresh pass result is
        // returned instead.
        return resp ?? GetResponseInfo("", "通过", true);
    }

    public override List<(string, string, string, string, List<EnterprisePerformance>)> GetParameter(string parameterName)
    {
        // Each value of the "单位名称" tender column becomes a tuple with item code "TBDW", empty
        // extras and an empty performance list; a null column lookup yields an empty list.
        var val = Project.GetTenderDatasByColumnName("单位名称")?.Select(c => (c.Value, "TBDW", "", "", new List<EnterprisePerformance>()));

        return val?.ToList() ?? new List<(string Value, string ItemCode, string Ext1, string Ext2, List<EnterprisePerformance> EnterprisePerformances)>();
    }

    public override void SetResponseDetails(ResponseInfoDto resp, string accordance = "")
    {
        if (resp != null)
        {
            // The Uncheck placeholder from the first external call is left unprefixed, and only
            // real failures get the abnormal-status heading.
            if (!resp.IsSuccess && resp.Status != CheckStatus.Uncheck)
            {
                resp.Message = "企业经营状态异常：\r\n" + resp.Message;
            }
            resp.ID = CheckItemParamsDto.Guid;
            // Only Success results are cached and set IsChecked, so Error and Uncheck results
            // leave the earlier cached state as it was.
            if (resp.Status == CheckStatus.Success)
            {
                CheckResultInfo = resp;
                IsChecked = true;
            }
        }
    }

    /// <summary>
    /// 系统内部校核-内部系统数据
    /// </summary>
    protected ResponseInfoDto GetInternalLicense(IDictionary<(string 证书名称, string 证书等级, string 资质类型), (string 证书等级, string 证书等级编码)> standardCertificateLevel, IList<(string 企业名称, string 社会信用代码)> companyInfos, string filePath)
    {
        var js = Project.CompanyTableInfo != null ? Project.CompanyTableInfo : "";
        List<string> errs = new List<string>();

        // A bid section with no company table passes outright, carrying ErrMessage.
        if (string.IsNullOrEmpty(Project.CompanyTableInfo))
        {
            //当前标段没有企业信息表，跳过该项检查
            return GetResponseInfo(ErrMessage, "通过", true);
        }

        // The JSON is expected to hold a "pdfinfo" list whose entries are dictionaries that may
        // contain "qyjbxx", "aqscxkz" and "qyzzqk" lists; any other shape is skipped silently and
        // ends in a pass.
        var json = JsonConverter.ConvertJsonToDictionary(js);

        List<string> matchedComany = new List<string>();
        if (json != null && json.TryGetValue("pdfinfo", out object pdfinfo))
        {
            if (pdfinfo is List<object> contentList)
            {
                foreach (var item in contentList)
                {
                    var itemDict = item as Dictionary<string, object>;
                    if (itemDict != null && itemDict.TryGetValue("qyjbxx", out object qyjbxx))
                    {
                        var qyjbxxList = qyjbxx as List<object>;
                        if (qyjbxxList != null)
                        {

                            // Ext2 chooses which of the three checks runs, and the name check only
                            // runs when an entry has a qyjbxx list.
                            if (CheckItemParamsDto.Ext2 == "营业执照")
                            {
                                for (int i = 0; i < qyjbxxList.Count; i++)
                                {
                                    var currentItem = qyjbxxList[i] as Dictionary<string, object>;
                                    if (currentItem != null && currentItem.TryGetValue("dwmc", out object dwmc))
                                    {
                                        (string 企业名称, string 社会信用代码) currentCompany = companyInfos.FirstOrDefault(c => c.企业名称 == dwmc.ToString());
                                        if (currentCompany.Item1 != null || currentCompany.Item2 != null)
                                        {
                                            matchedComany.Add(dwmc.ToString());
                                            // 2. 检查每个企业是否存在（假设我们需要验证信用代码和企业名称匹配）
                                            if (currentItem.TryGetValue("xydm", out object xydm) && currentCompany.Item2 != xydm.ToString())
                                            {
                                                errs.Add($"{dwmc.ToString()}的企业机构代码不一致，《投标企业基本情况表》显示{xydm.ToString()}，投标文件显示{currentCompany.Item2}");
                                            }
                                        }
                                    }
                                }
                                // matchedComany builds up across all pdfinfo entries, but this
                                // check runs after each entry; for example, with bidders A and B
                                // and a table listing only A, the message names B as missing.
                                var unMatchedCompany = companyInfos.Where(c => !matchedComany.Contains(c.企业名称)).Select(c => c.企业名称);
                                if (unMatchedCompany.Count() > 0)
                                {
                                    errs.Add($"《投标企业基本情况表》未包含{String.Join("、", new[] { String.Join("、", unMatchedCompany) })}的信息");
                                }
                            }

                            //检查是否有效

                            if (CheckItemParamsDto.Ext2 == "安全生产许可证")
                            {
                                if (itemDict.TryGetValue("aqscxkz", out object aqscxkz))
                                {
                                    var qyjbxxListScxkz = aqscxkz as List<object>;
                                    if (qyjbxxListScxkz != null)
                                    {
                                        foreach (var itemScxkz in qyjbxxListScxkz)
                                        {
                                            if (itemScxkz is Dictionary<string, object> scxkzItem)
                                            {
                                                if (scxkzItem.TryGetValue("aqscxkzt", out object aqscxkzt) && scxkzItem.TryGetValue("xkzbh", out object xkzbh))
                                                {

                                                    // Any status text other than "有效" is recorded as the
                                                    // licence number followed directly by that status.
                                                    if (aqscxkzt.ToString() != "有效")
                                                    {
                                                        errs.Add("安全生产许可证" + xkzbh.ToString() + aqscxkzt.ToString());



                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            if (CheckItemParamsDto.Ext2 == "资质证书")
                            {
                                //检查是否有效
                                if (itemDict.TryGetValue("qyzzqk", out object qyzzqk))
                                {
                                    var qyzzqkList = qyzzqk as List<object>;
                                    if (qyzzqkList != null)
                                    {
                                        List<(string 证书类别, string 证书等级)> zzlb = new List<(string 证书类别, string 证书等级)>();
                                        foreach (var itemScxkz in qyzzqkList)
                                        {
                                            if (itemScxkz is Dictionary<string, object> scxkzItem)
                                            {
                                                // Only rows with both a category and a grade
                                                // description are collected, converted through
                                                // ToStringEx.
                                                if (scxkzItem.TryGetValue("zzlb_desc", out object aqscxkzt) && scxkzItem.TryGetValue("zzdj_desc", out object zzdj))
                                                {
                                                    zzlb.Add((ObjectConvert.ToStringEx(aqscxkzt), ObjectConvert.ToStringEx(zzdj)));
                                                }
                                            }
                                        }

                                        foreach (var standard in standardCertificateLevel)
                                        {

                                            // Matching is by substring: a requirement is met when
                                            // some collected category contains the required
                                            // certificate name and its grade contains the required
                                            // level, and each unmet requirement adds its own line.
                                            if (zzlb.Where(c => c.证书类别.Contains(standard.Key.证书名称) && c.证书等级.Contains(standard.Key.证书等级)).Count() == 0)
                                            {
                                                errs.Add("投标企业资质等级要求" + String.Join("、", new[] { standard.Key.证书等级 + standard.Key.证书名称 }) + "不满足要求");

                                            }
                                        }

                                    }
                                }
                            }

                        }
                    }

                }
            }
        }

        if (errs.Count() > 0)
        {
            // All collected errors are joined with CRLF into a single Error response.
            return GetResponseInfo(ErrMessage, string.Join("\r\n", errs), false, null, CheckStatus.Error);
        }
        else
        {
            return GetResponseInfo(ErrMessage, "通过", true);
        }
    }

    /// <summary>
    /// 登记状态
    /// </summary>
    /// <param name="kbsj">开标时间</param>
    /// <returns></returns>
    public string GetInternalLicense(string dwdm, string dwmc, string kbsj, ref string tenderContent, ref string message, ref int index)
    {
        string errMessage = string.Empty;
        try
        {
            FileUpload sh = new FileUpload();
            // A token is fetched first, and any error text from that step ends the lookup before
            // the request is sent.
            var token = sh.GetApiToken(ref errMessage);
            if (!string.IsNullOrEmpty(errMessage))
            {
                return errMessage;
            }
            // The endpoint is the configured DataApiAddress with the GetQyxx path appended, so the
            // setting must end with a path separator.
            string newUrl = ConfigurationHelper.Configuration["RENLAVIKConsole:DataApiAddress"] + "ALSATROQyzzDataApi/v2/GetQyxx";
            var postDataToken = new { dwdm = dwdm };
            string postDataStr = Newtonsoft.Json.JsonConvert.SerializeObject(postDataToken);
            // The request body and the raw response are both logged to the system log under the
            // interface names.
            InsertSystemLog(postDataStr, newUrl, "GetQyxx接口参数", "1");
            // The async-free HttpPost is run on the thread pool and waited on synchronously, which
            // blocks the calling thread until the response arrives.
            var result = System.Threading.Tasks.Task.Run(() => Utils.HttpPost(newUrl, postDataStr, token, "AppAuthorization")).GetAwaiter().GetResult();
            InsertSystemLog(result, newUrl, "GetQyxx接口返回结果", "1");
            var qyxxDic = JsonConverter.ConvertJsonToDictionary(result);
            // A null parse result short-circuits to null and falls to the else branch, while a
            // dictionary without "code" makes the indexer throw and lands in the catch.
            if (qyxxDic?["code"].ToString() == "200")
            {
                if (qyxxDic != null && qyxxDic.TryGetValue("data", out object data))//data字典
                {
                    if (data is Dictionary<string, object> qyxxData && qyxxData != null)
                    {
                        string yzzxkssj = "";
                        string message1 = "";
                        // Each empty field adds its label; for example, a missing credit code and
                        // legal representative give "…营业执照缺失信息：统一社会信用代码、法定代表人姓名；".
                        if (string.IsNullOrEmpty(ObjectConvert.ToStringEx(qyxxData.GetValueOrDefault("dwmc"))))
                        {
                            message1 += "单位名称、";
                        }
                        if (string.IsNullOrEmpty(ObjectConvert.ToStringEx(qyxxData.GetValueOrDefault("yyzzzch"))))
                        {
                            message1 += "统一社会信用代码、";
                        }
                        if (string.IsNullOrEmpty(ObjectConvert.ToStringEx(qyxxData.GetValueOrDefault("fr_xm"))))
                        {
                            message1 += "法定代表人姓名、";
                        }
                        if (!string.IsNullOrEmpty(message1))
                        {
                            message += dwmc + "营业执照缺失信息：" + message1.TrimEnd('、') + "；";
                        }
                        // The bidder name from the tender data must equal the API's dwmc exactly,
                        // including any spacing.
                        if (dwmc != Common.ObjectConvert.ToStringEx(qyxxData.GetValueOrDefault("dwmc")))
                        {
                            message += dwmc + "营业执照中单位名称为" + Common.ObjectConvert.ToStringEx(qyxxData.GetValueOrDefault("dwmc")) + "，不一致；\r\n";

                        }
                        bool? sfgq = null;
                        if (!string.IsNullOrEmpty(yzzxkssj))
                        {
                            sfgq = DateTime.Parse(yzzxkssj) < DateTime.Parse(kbsj);
                            if (sfgq.Value)
                            {
                                message += $"企业名称：{Common.ObjectConvert.ToStringEx(qyxxData.GetValueOrDefault("dwmc"))}营业执照有效期为{yzzxkssj}，已失效。;\r\n";

                            }
                        }

                        // With index 2, the entry reads "2)企业名称：…", then "2.1）统一社会信用代码：…" and
                        // "2.2）法定代表人姓名：…", each on its own line.
                        var tenderString = string.Join("\r\n", new[] { $"{index})企业名称：{Common.ObjectConvert.ToStringEx(qyxxData.GetValueOrDefault("dwmc"))}\r\n{index}.1）统一社会信用代码：{Common.ObjectConvert.ToStringEx(qyxxData.GetValueOrDefault("yyzzzch"))}\r\n{index}.2）法定代表人姓名：{Common.ObjectConvert.ToStringEx(qyxxData.GetValueOrDefault("fr_xm"))}\r\n" });
                        tenderContent += tenderString;

                    }
                }
                // The index advances on every code-200 response, even when no data dictionary came
                // back, so the numbering can skip values.
                index += 1;
                return errMessage;
            }
            else
            {
                errMessage = dwmc + (qyxxDic != null ? Common.ObjectConvert.ToStringEx(qyxxDic["message"]) : null);
                // A failure replaces tenderContent rather than appending to it, which discards
                // entries already built for earlier companies.
                tenderContent = "未获取相关信息。";
                return errMessage;
            }
        }
        catch (Exception ex)
        {
            // The returned error joins the company name, the exception message, the stack trace
            // and the inner exception into one string.
            errMessage = dwmc + ex.Message + ex.StackTrace + ex.InnerException;
            tenderContent = "未获取相关信息。";
            return errMessage;
        }
    }

    /// <summary>
    /// Follows the same token, post and log steps as the lookup above, but posts a fixed anonymous
    /// object to the getQueryDataCxbh endpoint and does not use ztdm.
    /// </summary>
    public string GetInternalLicenseStatus(string ztdm, string ztmc, ref string message)
    {
        string errMessage = string.Empty;
        try
        {
            FileUpload sh = new FileUpload();
            var token = sh.GetApiToken(ref errMessage);
            if (!string.IsNullOrEmpty(errMessage))
            {
                return errMessage;
            }
            string newUrl = ConfigurationHelper.Configuration["RENLAVIKConsole:DataApiAddress"] + "ALSATROAcademiaDataApi/v1/academial/getQueryDataCxbh";
            var postDataToken = new
            {
                bidder = "示例施工单位",
                social_credit_code = "910000000000000000",
                version_no = " YY01000000010101",
                label = "0"
            };
            string postDataStr = Newtonsoft.Json.JsonConvert.SerializeObject(postDataToken);
            InsertSystemLog(postDataStr, newUrl, "getQueryDataCxbh接口参数", "1");
            var result = System.Threading.Tasks.Task.Run(() => Utils.HttpPost(newUrl, postDataStr, token, "AppAuthorization")).GetAwaiter().GetResult();
            InsertSystemLog(result, newUrl, "getQueryDataCxbh接口返回结果", "1");
            var responseDic = JsonConverter.ConvertJsonToDictionary(result);
            // A code-200 response leaves message unchanged, so the method then returns whatever
            // the caller passed in.
            if (responseDic?["code"].ToString() == "200")
            {
            }
            else
            {
                // The first element of the "error" list supplies bizCode and bizMsg; a missing key
                // or a different shape throws and is handled by the catch.
                var error = (responseDic["error"] as List<object>)[0] as Dictionary<string, object>;
                errMessage = ztmc + " 错误代码：" + Common.ObjectConvert.ToStringEx(error["bizCode"]) + ";错误原因：" + Common.ObjectConvert.ToStringEx(error["bizMsg"]);
                message = errMessage;
            }
        }
        catch (Exception ex)
        {
            errMessage = ztmc + ex.Message + ex.StackTrace + ex.InnerException;
            message = errMessage;
        }
        // A token failure returns earlier with errMessage, while every other path returns the ref
        // message.
        return message;
    }



}
