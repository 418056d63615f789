/*
 * Checks a bidder's licence or qualification certificates according to CheckItemParamsDto.Ext2,
 * and can fetch live qualification data from a remote API. When InternalIntf is false, the "资质证书"
 * kind passes outright and every other kind defers to the base UrlCheckItem.Check. When
 * InternalIntf is true and the "RENLAVIKConsole:Tools" setting is false, Check collects the bid's
 * required certificate levels and the tenderers, then calls the string-returning
 * GetInternalLicense once per tenderer. That call builds up a shared report text, a failure
 * message and a running number through ref parameters. An API error yields a manual-check result,
 * a collected message yields a failing result, and otherwise the check passes; the report becomes
 * the result's TenderContent.
 */
using Common;
using RENLAVIK.ModelsDto;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BidVerificationCore.Base;
using RENLAVIK.Repository;

namespace BidVerificationCore.CheckItems;

/// <summary>
/// 所有资质证书检查项
/// </summary>
public class LicenseCheckItem : UrlCheckItem
{
    /// <summary>
    /// Assigned only in the constructor, and only when Ext2 names the matching licence kind;
    /// otherwise it stays null.
    /// </summary>
    private SafeProductionLicenseUrlCheckItem _safeProductionLicenseUrlCheckItem;
    private BussinessLicenseUrlCheckItem _bussinessLicenseUrlCheckItem;

    /// <summary>
    /// The two Ext2 tests are exclusive, so at most one sub-check item is obtained, through the
    /// project-wide cache in CreateCheckItem.
    /// </summary>
    public LicenseCheckItem(CheckItemParamsDto checkItemParamsDto, ProjectBase project) : base(checkItemParamsDto,
        project)
    {
        if (checkItemParamsDto.Ext2 == "安全生产许可证")
        {
            _safeProductionLicenseUrlCheckItem =
                (SafeProductionLicenseUrlCheckItem)CreateCheckItem(typeof(SafeProductionLicenseUrlCheckItem));
        }

        if (checkItemParamsDto.Ext2 == "营业执照")
        {
            _bussinessLicenseUrlCheckItem = 
                (BussinessLicenseUrlCheckItem)CreateCheckItem(typeof(BussinessLicenseUrlCheckItem));
        }
    }

    /// <summary>
    /// Returns the instance stored in Project.GlobalCheckItems under the type's simple name, or
    /// builds one through Activator with this item's CheckItemParamsDto and Project and stores it.
    /// Later callers in the same project therefore share one instance, which keeps the parameters
    /// of whoever created it first. The type needs a constructor taking those two arguments, or
    /// Activator throws.
    /// </summary>
    private CheckItem CreateCheckItem(Type type)
    {
        CheckItem checkItem;
        var typeName = type.Name;
        if (Project.GlobalCheckItems.ContainsKey(typeName))
        {
            checkItem = Project.GlobalCheckItems[typeName];
        }
        else
        {
            checkItem = (CheckItem)Activator.CreateInstance(type, CheckItemParamsDto, Project);
            Project.GlobalCheckItems.Add(typeName, checkItem);
        }

        return checkItem;
    }

    public override ResponseInfoDto Check()
    {
        // Starts as a pass, so every branch that sets nothing, including the Tools-flag case,
        // returns success.
        ResponseInfoDto checkResult = GetResponseInfo("", "通过", true, null, CheckStatus.Success, "");
        if (InternalIntf == false)
        {
            if (CheckItemParamsDto.Ext2 == "资质证书")
            {
                checkResult = GetResponseInfo("", "通过", true, null, CheckStatus.Success, "");
            }
            else
            {
                checkResult = base.Check();
            }
        }
        else
        {
            // A true "RENLAVIKConsole:Tools" setting skips the whole remote lookup and leaves the
            // default pass in place.
            if (ObjectConvert.ToBool(ConfigurationHelper.Configuration["RENLAVIKConsole:Tools"]) == false)
            {
                var standardCertificateLevel = Project.GetBidCertificateLevel(Project.BidMainBody, Project.ProjType);
                var companyInfos = Project.GetTenderInfos(Project.TenderMainBody, Project.ProjType);
                var kbsj = Project.GetBidDataByItem(Utils.TranslateCode("CZ01020058", Project.ProjType));//开标时间
                // Keeps only the date part of an ISO-style value: "yyyy-MM-ddTHH:mm:ss" becomes
                // "yyyy-MM-dd". Because the test is IndexOf > 0, a 'T' at position 0 is left as
                // is.
                if (kbsj.IndexOf('T') > 0) { kbsj = kbsj.Substring(0, kbsj.IndexOf('T')); }
                string message = "";
                string tenderContent = "";
                string returnMsg = "";
                // One-based counter that numbers tenderers in the report. GetInternalLicense
                // advances it through ref, so the second tenderer is numbered 2.
                int index = 1;
                foreach (var item in companyInfos)
                {
                    // Item1 of each tenderer tuple, together with the project code, child code and
                    // bid id, resolves that tenderer's dwdm for the API query.
                    string dwdm = SwbDataUtils.GetBidderDwdm(Project.ProjectInfo.ProjectCode, Project.ProjectInfo.ProjectChildCode, Project.ProjectInfo.BidId, item.Item1);

                    // tenderContent, message and index are passed by ref so that each tenderer's
                    // output appends to the same values. returnMsg receives the call's error text,
                    // which is empty on success.
                    returnMsg = GetInternalLicense(dwdm, item.Item1, kbsj, standardCertificateLevel, ref tenderContent, ref message, ref index);
                }

                // An API error takes precedence over any requirement message; it produces
                // ManualCheck with the pass flag still true, and the error is also logged.
                if (!string.IsNullOrEmpty(returnMsg))
                {
                    checkResult = GetResponseInfo("", "资质信息接口获取失败:" + returnMsg, true, null, CheckStatus.ManualCheck, "");

                    LogHelper.WriteLog($"资质信息接口获取失败原因：{returnMsg}");
                }
                else if (!string.IsNullOrEmpty(message))
                {
                    checkResult = GetResponseInfo("", message, false);
                }

                // TenderContent is set in every outcome of this branch, headed by the local time
                // of the lookup.
                checkResult.TenderContent =
                    $"资质信息（接口获取时间{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}）:\r\n" + tenderContent ;
                SetResponseDetails(checkResult);

            }
        }

        // Falls back to a fresh pass if base.Check or GetResponseInfo produced null.
        return checkResult??GetResponseInfo("", "通过", true, null, CheckStatus.Success, "");
    }

    private ResponseInfoDto GetInternalLicense(IDictionary<(string, string, string), (string, string)> standardCertificateLevel,
        IList<(string Dwmc, string ZlbhToken)> companyInfos, string filePath)
    {
        // 解析json
        string txt = "";

        if (string.IsNullOrEmpty(txt))
        {
            return GetResponseInfo("", "通过", true, null, CheckStatus.Success, "");
        }

        List<string> resultMsgs = new List<string>();
        var dict = JsonConverter.ConvertJsonToDictionary(txt);
        List<string> matchedComany = new List<string>();
        if (dict != null && dict.TryGetValue("pdfinfo", out object pdfinfoValue))
        {
            var pdfinfoList = pdfinfoValue as List<object>;
            if (pdfinfoList != null)
            {
                foreach (var pdfinfoItem in pdfinfoList)
                {
                    var pdfDict = pdfinfoItem as Dictionary<string, object>;
                    if (pdfDict != null && pdfDict.TryGetValue("qyjbxx", out object qyjbxxValue))
                    {
                        var qyjbxxList = qyjbxxValue as List<object>;
                        if (qyjbxxList != null)
                        {
                            if (CheckItemParamsDto.Ext2 == "营业执照")
                            {
                                for (var i = 0; i < qyjbxxList.Count; i++)
                                {
                                    var qyjbxx = qyjbxxList[i] as Dictionary<string, object>;
                                    if (qyjbxx != null)
                                    {
                                        if (qyjbxx.TryGetValue("dwmc", out object dwmcValue))
                                        {
                                            var item = companyInfos.FirstOrDefault(c => c.Dwmc == dwmcValue.ToString());
                                            if (item.Dwmc != null || item.ZlbhToken != null)
                                            {
                                                matchedComany.Add(dwmcValue.ToString() ?? "");
                                                if (qyjbxx.TryGetValue("xydm", out object xydm) &&
                                                    item.ZlbhToken != xydm.ToString())
                                                {
                                                    resultMsgs.Add(
                                                        $"{dwmcValue.ToString()}的企业机构代码不一致，《投标企业基本情况表》显示{xydm.ToString()}，投标文件显示{item.ZlbhToken}");
                                                }
                                            }
                                        }
                                    }
                                }

                                var noMatchedCompany = companyInfos.Where(c => !matchedComany.Contains(c.Dwmc))
                                    .Select(c => c.Dwmc);
                                if (noMatchedCompany.Count() > 0)
                                {
                                    resultMsgs.Add(
                                        $"《投标企业基本情况表》未包含{string.Join("、", string.Join("、", noMatchedCompany))}的信息");
                                }
                            }

                            if (CheckItemParamsDto.Ext2 == "安全生产许可证")
                            {
                                if (pdfDict.TryGetValue("aqscxkz", out object aqscxkzValue))
                                {
                                    var aqscxkzList = aqscxkzValue as List<object>;
                                    if (aqscxkzList != null)
                                    {
                                        foreach (var aqscxkzItem in aqscxkzList)
                                        {
                                            var aqscxkz = aqscxkzItem as Dictionary<string, object>;
                                            if (aqscxkz != null)
                                            {
                                                if (aqscxkz.TryGetValue("aqscxkzt", out object aqscxkztValue) &&
                                                    aqscxkz.TryGetValue("xkzbh", out object xkzbhValue))
                                                {
                                                    if (aqscxkztValue.ToString() != "有效")
                                                    {
                                                        resultMsgs.Add($"安全生产许可证{xkzbhValue.ToString()}{aqscxkztValue.ToString()}");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            if (CheckItemParamsDto.Ext2 == "资质证书")
                            {
                                if (pdfDict.TryGetValue("qyzzqk", out object qyzzqkValue))
                                {
                                    var qyzzqkList = qyzzqkValue as List<object>;
                                    if (qyzzqkList != null)
                                    {
                                        List<(string zzlb, string zzdj)> companyStandardCertificateLevel = new List<(string zzlb, string zzdj)>();
                                        foreach (var qyzzqkItem in qyzzqkList)
                                        {
                                            var qyzzqk = qyzzqkItem as Dictionary<string, object>;
                                            if (qyzzqk != null)
                                            {
                                                if (qyzzqk.TryGetValue("zzlb_desc", out object zzlbValue) &&
                                                    qyzzqk.TryGetValue("zzdj_desc", out object zzdjValue))
                                                {
                                                    companyStandardCertificateLevel.Add((ObjectConvert.ToStringEx(zzlbValue),
                                                        ObjectConvert.ToStringEx(zzdjValue)));
                                                }
                                            }
                                        }

                                        foreach (var item in standardCertificateLevel)
                                        {
                                            var count = companyStandardCertificateLevel.Where(c =>
                                                c.zzlb.Contains(item.Key.Item1) && c.zzdj.Contains(item.Key.Item2)).Count();
                                            if (count == 0)
                                            {
                                                resultMsgs.Add($"投标企业资质等级要求{string.Join("、", string.Join("、", item.Key.Item3 + item.Key.Item2))}不满足要求");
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

        if (resultMsgs.Count != 0)
        {
            return GetResponseInfo("", string.Join("\r\n", resultMsgs), false);
        }
        else
        {
            return GetResponseInfo("", "通过", true, null, CheckStatus.Success, "");
        }
    }

    /// <summary>
    /// Queries the qualification API for one tenderer (dwdm), appends a numbered section to
    /// tenderContent and may append to message. It returns error text, or "" when the call got a
    /// "200" code. bidCertificateLevel holds the requirements. Only whether tenderCertificateLevel
    /// is null matters here, and licenseTitle switches the report to matching by zzlbbs. Check
    /// passes neither of these, so its calls take the default path.
    /// </summary>
    protected string GetInternalLicense(string dwdm,
        string dwmc,
        string kbsj,
        IList<(string zzlb, string zzdj, string zzlbbs)> bidCertificateLevel,   //获取资质要求参数
        ref string tenderContent,
        ref string message, ref int index,
        IList<(string dwmc, string zzlb, string zzdj, string zzlbbs)> tenderCertificateLevel = null, //标书的资质参数
        string licenseTitle = null  //页面提取的资质参数
    )
    {
        var returnMessage = string.Empty;

        #region 根据token，dwdm，获取资质信息接口

        try
        {
            // iIndex keeps the number before the increment: with index 1, this section is numbered
            // 1 and the caller's index becomes 2.
            var iIndex = index++;
            tenderContent += $"{iIndex})企业名称：{dwmc}\r\n";

            FileUpload fileUpload = new FileUpload();
            // GetApiToken reports failure through returnMessage. A non-empty value aborts with
            // that text after the tenderer header has already been written.
            var token = fileUpload.GetApiToken(ref returnMessage);
            if (!string.IsNullOrEmpty(returnMessage))
            {
                return returnMessage;
            }
            
            // Plain concatenation, so the configured DataApiAddress must end with a path
            // separator.
            string newUrl = ConfigurationHelper.Configuration["RENLAVIKConsole:DataApiAddress"] + "ALSATROQyzzDataApi/v2/GetQyZzqk";
            // Request body is the JSON object {"vshydm": dwdm}.
            string postDataStr = Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                vshydm = dwdm
            });

            // Both the request and the raw response are written to the system log, before and
            // after the call.
            InsertSystemLog(postDataStr, newUrl, "GetQyZzqk接口参数", "1");
            // Blocks on the async POST. GetAwaiter().GetResult() rethrows the original exception
            // rather than an AggregateException, and the catch below handles it.
            var result = Task.Run(() => Utils.HttpPost(newUrl, postDataStr, token, "AppAuthorization")).GetAwaiter().GetResult();
            InsertSystemLog(result, newUrl, "GetQyZzqk接口返回结果", "1");


            var response = JsonConverter.ConvertJsonToDictionary(result);
            // With a null response the null-conditional chain gives null, which is not "200", so
            // control goes to the else branch.
            if (response?["code"].ToString() == "200")
            {
                if (response.TryGetValue("data", out object dataValue))
                {
                    if (dataValue != null)
                    {
                        var dataList = dataValue as List<object>;
                        if (dataList != null)
                        {
                            // Entries that are not dictionaries become empty dictionaries so the
                            // projection never hits a failed cast. Only entries whose Zzlb text
                            // starts with "1040" are kept and mapped to named tuple fields.
                            var certificateLevels = dataList
                                .Select(rc => rc as Dictionary<string, object> ?? new Dictionary<string, object>())
                                .Where(item => ObjectConvert.ToStringEx(item.GetValueOrDefault("Zzlb")).StartsWith("1040"))
                                .Select(item =>
                                    (
                                        zzlb: ObjectConvert.ToStringEx(item.GetValueOrDefault("Zzlb_desc")),
                                        zzdj: ObjectConvert.ToStringEx(item.GetValueOrDefault("Zzdj_desc")),
                                        zzlbbs: ObjectConvert.ToStringEx(item.GetValueOrDefault("PromptTagDesc")),
                                        zzzsbh: ObjectConvert.ToStringEx(item.GetValueOrDefault("Zzzsbh")),
                                        fzrq: ObjectConvert.ToStringEx(item.GetValueOrDefault("Pzrq")),
                                        fzjgjzrq: ObjectConvert.ToStringEx(item.GetValueOrDefault("Yxrq")),
                                        fzjg: ObjectConvert.ToStringEx(item.GetValueOrDefault("Fzjgmc")),
                                        zzlbtoken: ObjectConvert.ToStringEx(item.GetValueOrDefault("zzxlDesc"))
                                    ))
                                .ToList();

                            // Keeps certificates whose zzlb + zzlbtoken appears inside some
                            // requirement's zzlb. For example, zzlb "A" with zzlbtoken "B" matches
                            // a requirement whose zzlb contains "AB". The query is deferred and
                            // runs again at each later use.
                            var groupedCertificateLevel = certificateLevels
                                .Where(c => bidCertificateLevel.Any(bc => bc.zzlb.Contains(c.zzlb + c.zzlbtoken)));

                            // 如果标书的资质没有在资质中找到，会提示未找到满足的招标资质
                            if (tenderCertificateLevel != null)
                            {
                                // Requirements are grouped by zzlbs; one group is enough. A group
                                // is met when each of its requirements has a matched certificate
                                // whose zzlb + zzdj lies inside the requirement's zzlb, and whose
                                // level index in Constant.CCertificateLevel is not greater than
                                // the required level's index. With no requirements there are no
                                // groups, so the message is appended.
                                if (!bidCertificateLevel.GroupBy(c => c.zzlbbs).Any(
                                        c => c.All(o =>
                                                groupedCertificateLevel.Any(tmp =>
                                                    o.zzlb.Contains(tmp.zzlb + tmp.zzdj) && !(Constant.CCertificateLevel.IndexOf(Project.GetLevel(tmp.zzdj)) > Constant.CCertificateLevel.IndexOf(Project.GetLevel(o.zzdj)))  //特级大于一级要显示
                                                )
                                            )
                                        )
                                    )
                                {
                                    message += "未找到满足招标要求的资质";
                                }
                            }

                            // 文件解析的时候提取的资质名称参数，如果资质证书名称与提取的标识一致，将显示该资质，主要用于非建筑工程的一些证书
                            if (licenseTitle != null)
                            {
                                // Notes, for each matched certificate, a non-empty zzlbbs that
                                // occurs in the extracted licence title.
                                foreach (var item in groupedCertificateLevel.Where(c =>
                                             !string.IsNullOrEmpty(c.zzlbbs) && licenseTitle.Contains(c.zzlbbs)))
                                {
                                    message += $"{dwmc}企业资质{item.zzlb}{item.zzdj}标识为{item.zzlbbs}。\r\n";
                                }
                            }

                            // When some requirement has no matched certificate, and no
                            // licenseTitle was given, a company holding any "特级" certificate has
                            // all of its filtered certificates listed instead of only the matches.
                            // With no requirements at all, All is true and nothing is widened.
                            if (bidCertificateLevel.All(c =>
                                    groupedCertificateLevel.Any(bc => c.zzlb.Contains(bc.zzlb + bc.zzlbtoken))) == false &&
                                licenseTitle == null) //如果有要求资质数据，就判断资质要求信息满足，否则就展示资质信息
                            {
                                // 表明存在特级资质，显示全部资质
                                if (certificateLevels.Any(c => c.zzdj == "特级"))
                                {
                                    groupedCertificateLevel = certificateLevels;
                                }
                            }

                            // Count forces the deferred query. With no match, the section gets a
                            // single "not found" line.
                            if (groupedCertificateLevel.Count() == 0)
                            {
                                tenderContent += $"未找到满足招标要求的资质。\r\n";
                            }
                            else
                            {
                                tenderContent += string.Join("",
                                    groupedCertificateLevel.OrderBy(c => c.zzlbbs).Select((c, i) =>
                                        $"{iIndex}.{i + 1}）资质证书号：{c.zzzsbh}\r\n" +
                                        $"{iIndex}.{i + 1}.1）资质类别：{c.zzlb}\r\n" +
                                        $"{iIndex}.{i + 1}.2）资质等级：{c.zzdj}\r\n" +
                                        $"{iIndex}.{i + 1}.3）发证日期：{c.fzrq}\r\n" +
                                        $"{iIndex}.{i + 1}.4）发证有效期：{c.fzjgjzrq}\r\n" +
                                        $"{iIndex}.{i + 1}.5）发证机关：{c.fzjg}\r\n" +
                                        (licenseTitle == null ? "" : $"{iIndex}.{i + 1}.6）资质标识：{c.zzlbbs}\r\n")
                                    ));
                            }
                        }
                    }
                }

                // A "200" code counts as success even when data is missing or not a list; the
                // section then holds only its header.
                return "";
            }
            else
            {
                // The API's "message" value becomes the error text, and a null response yields "".
                // In both cases the report records that nothing was found.
                returnMessage = (response != null ? ObjectConvert.ToStringEx(response["message"]) : null) ?? "";
                tenderContent += $"未查询到相关信息。\r\n";
                return returnMessage;
            }
        }
        catch (Exception ex)
        {
            // The exception message, stack trace and inner exception are joined into one string,
            // which Check then shows in its manual-check message.
            returnMessage = ex.Message + ex.StackTrace + ex.InnerException?.ToString();
            tenderContent += $"未查询到相关信息。\r\n";
            return returnMessage;
        }
        #endregion
    }
}
