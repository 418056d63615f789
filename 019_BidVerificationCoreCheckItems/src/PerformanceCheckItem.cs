/*
 * Checks a tender's project performance records. When InternalIntf is off it defers to the
 * inherited URL check. When it is on, and the tools configuration switch is off, it reads the
 * performance table from the tender XML and queries an enterprise performance API once per tender
 * company, and each call appends its findings to one shared tenderContent string passed by ref. It
 * then builds a PartialPass response that shows the requirement text and the API findings.
 * GetParameter and PopulateResponseData serve the inherited URL flow: the first turns table rows
 * into request parameters, and the second maps returned check reasons back onto those rows.
 */
using RENLAVIK.ModelsDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Common;

namespace BidVerificationCore.CheckItems
{
    public class PerformanceCheckItem : UrlCheckItem
    {
        public PerformanceCheckItem(CheckItemParamsDto CheckItemParamsDto, Base.ProjectBase project) : base(CheckItemParamsDto, project)
        {
        }

        public override ResponseInfoDto Check()
        {
            // The requirement text comes from bid data by item name. When it is empty, the
            // response stays the default pass, with only the not-applicable bid content set below.
            var tenderPerformance = Project.GetBidDataByItemName("业绩要求");
            var responseInfo = GetResponseInfo("", "通过", true, null, CheckStatus.AllPass);
            if (!InternalIntf)
            {
                responseInfo = base.Check();
            }
            else
            {
                // When this configuration flag converts to true, no local check runs and the
                // default AllPass response is returned as it is.
                if (!ObjectConvert.ToBool(ConfigurationHelper.Configuration["RENLAVIKConsole:Tools"]))
                {
                    // This is set before the requirement test, so a tender without a performance
                    // requirement still reports this content.
                    responseInfo.BidContent = "根据招标文件，此条不适用。";
                    if (!string.IsNullOrEmpty(tenderPerformance))
                    {
                        var textList = GetTenderPerformance(Project.TenderMainBody);
                        var checkItemPageNumbers = GetPageNumbersForCategory(CheckItemParamsDto.CategoryRange, null);
                        var tenderInfos = Project.GetTenderInfos(Project.TenderMainBody, Project.ProjType);
                        string tenderMessage = "";
                        // The header lists every tender company and the query time; each
                        // GetEnterpriseProjects call appends its numbered project blocks after it.
                        string tenderContent = $"投标单位名称{string.Join("、", Project.TenderCompany)}（接口获取时间：{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}）：\r\n";
                        string failMsg = "";
                        foreach (var item in tenderInfos)
                        {
                            // failMsg is reassigned on every pass, so only the last company's
                            // result decides the PartialPass branch below. item.Item2 is sent to
                            // the API as the organization code.
                            failMsg = GetEnterpriseProjects(item.Item2, textList.Select(c => c.ContractCode).ToList(), ref tenderContent, ref tenderMessage);
                        }
                        if (!string.IsNullOrEmpty(failMsg))
                        {
                            responseInfo = GetResponseInfo("", failMsg ?? "", true, null, CheckStatus.PartialPass);
                            LogHelper.WriteLog(failMsg ?? "");
                        }
                        // This replaces the response built above, including the PartialPass set on
                        // failure. If TenderMainTextPdfOperate is null, the response built above is kept.
                        responseInfo = Project.TenderMainTextPdfOperate?.HighlightText(CheckItemParamsDto.Pattern, CheckItemParamsDto.Pattern, checkItemPageNumbers) ?? responseInfo;
                        // The status is forced to PartialPass whatever the API returned, so this
                        // path never reports a full pass.
                        responseInfo.Status = CheckStatus.PartialPass;
                        responseInfo.TenderContent = tenderContent ?? "";
                        responseInfo.BidContent = "招标文件业绩要求：" + tenderPerformance;
                    }
                }
            }
            SetResponseDetails(responseInfo, "");
            return responseInfo;
        }

        /// <summary>
        /// Every tender value gets the same shared list of performance rows. For example, two
        /// column values yield two tuples that point at one list. A missing column gives an empty
        /// list rather than null.
        /// </summary>
        public override List<(string, string, string, string, List<EnterprisePerformance>)> GetParameter(string parameterName)
        {
            var textList = GetTenderPerformance(Project.TenderMainBody);
            var enterprisePerformances = textList.Select(c => new EnterprisePerformance
            {
                projectName = c.Item1,
                employer = c.Item3,
                contractAmount = c.Item5,
                contractDate = c.Item6,
            }).ToList();
            var values = Project.GetTenderDatasByColumn(parameterName);
            return values?.Select(c => (c.Value, "TBDW", "", "", enterprisePerformances)).ToList() ?? new();
        }
        // 项目名称	项目编号	发包人名称	工程规模	合同金额（万元）	合同签订日期	项目开竣工日期
        protected IList<(string ProjectName, string ContractCode, string Employer, string Scale, string ContractAmount, string ContractDate, string ProjectSchedule)> GetTenderPerformance(XElement tenderMainBody)
        {
            var datatable = tenderMainBody.Descendants("数据表子目").FirstOrDefault(c => c.Attribute("数据表名称")?.Value == "项目业绩");
            var res = datatable?.Descendants("数据行子目").Select(c => (
                c.Elements("数据列子目").FirstOrDefault(o => o.Attribute("数据列名称")?.Value == "项目名称")?.Value ?? string.Empty,
                c.Descendants("数据列子目").FirstOrDefault(o => o.Attribute("数据列名称")?.Value == "项目编号")?.Value ?? string.Empty,
                c.Descendants("数据列子目").FirstOrDefault(o => o.Attribute("数据列名称")?.Value == "发包人名称")?.Value ?? string.Empty,
                c.Descendants("数据列子目").FirstOrDefault(o => o.Attribute("数据列名称")?.Value == "工程规模")?.Value ?? string.Empty,
                c.Descendants("数据列子目").FirstOrDefault(o => o.Attribute("数据列名称")?.Value == "合同金额（万元）")?.Value ?? string.Empty,
                c.Descendants("数据列子目").FirstOrDefault(o => o.Attribute("数据列名称")?.Value == "合同签订日期")?.Value ?? string.Empty,
                c.Descendants("数据列子目").FirstOrDefault(o => o.Attribute("数据列名称")?.Value == "项目开竣工日期")?.Value ?? string.Empty)).ToList();
            return res ?? new();
        }

        /// <summary>
        /// Builds a dictionary keyed by (projectName, employer, contractAmount, contractDate) from
        /// the callback data, then adds one message for each tender table row whose key matches.
        /// </summary>
        public override void PopulateResponseData(string infoField, List<UrlCallBackInfoDto> resultInfos, Dictionary<string, object> dicMsg)
        {
            Dictionary<(string, string, string, string), String> dict = new();
            if (dicMsg.TryGetValue("data", out var dataObj) && dataObj != null && dataObj is List<object>)
            {
                // Each element of data, and of dataList below, must be a Dictionary<string,
                // object>, or the cast in the foreach throws.
                foreach (Dictionary<string, object> data in dataObj as List<object>)
                {
                    if (data.TryGetValue("dataList", out var dataListObj))
                    {
                        var dataListArray = dataListObj as List<object>;
                        if (dataListArray != null)
                        {
                            foreach (Dictionary<string, object> dataList in dataListArray)
                            {
                                // Entries that lack any of these five keys are skipped entirely.
                                if (dataList.TryGetValue("checkreason", out var checkreason) &&
                                    dataList.TryGetValue("contractDate", out var contractDate) &&
                                    dataList.TryGetValue("employer", out var employer) &&
                                    dataList.TryGetValue("contractAmount", out var contractAmount) &&
                                    dataList.TryGetValue("projectName", out var projectName)) // 获取检查结果

                                {
                                    // For a repeated key, the first reason is kept, unless the
                                    // stored reason is the literal not-found text, which a later
                                    // reason replaces. For example, if a key arrives first with
                                    // that text and then with another reason, the second reason is
                                    // stored.
                                    if (dict.TryGetValue((ObjectConvert.ToStringEx(projectName), ObjectConvert.ToStringEx(employer), ObjectConvert.ToStringEx(contractAmount), ObjectConvert.ToStringEx(contractDate)), out var failedReasons))
                                    {
                                        if (ObjectConvert.ToStringEx(failedReasons) == "未找到该项目")
                                        {
                                            dict[(ObjectConvert.ToStringEx(projectName), ObjectConvert.ToStringEx(employer), ObjectConvert.ToStringEx(contractAmount), ObjectConvert.ToStringEx(contractDate))] = ObjectConvert.ToStringEx(checkreason);
                                        }
                                    }
                                    else
                                    {
                                        dict.Add((ObjectConvert.ToStringEx(projectName), ObjectConvert.ToStringEx(employer), ObjectConvert.ToStringEx(contractAmount), ObjectConvert.ToStringEx(contractDate)), ObjectConvert.ToStringEx(checkreason));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Results follow the order of the tender table, not the order of the API. Rows without
            // a match add nothing, and duplicate rows add the same message again.
            var tenderPerformances = GetTenderPerformance(Project.TenderMainBody);
            foreach (var item in tenderPerformances)
            {
                if (dict.TryGetValue((item.ProjectName, item.Employer, item.ContractAmount, item.ContractDate), out var failedReasons))
                {
                    UrlCallBackInfoDto urlCallBackInfoDto = new()
                    {
                        Message = failedReasons
                    };
                    resultInfos.Add(urlCallBackInfoDto);
                }
            }
        }


        /// <summary>
        /// Returns an empty string on success and an error text otherwise. It also appends either
        /// the matched projects or a failure note to tenderContent.
        /// </summary>
        public string GetEnterpriseProjects(string yyzzzch, List<string> projectCode, ref string tenderContent, ref string message)
        {
            string failMsg = string.Empty;
            try
            {
                FileUpload fileUpload = new FileUpload();
                var token = fileUpload.GetApiToken(ref failMsg);
                // When fetching the token fails, the method returns before tenderContent is
                // touched.
                if (!string.IsNullOrEmpty(failMsg))
                {
                    return failMsg;
                }
                string newUrl = ConfigurationHelper.Configuration["RENLAVIKConsole:EnterprisePerformanceApiAddress"] + "GetGQYjInfo";

                string postDataStr = Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    type = 1,
                    orgcode = yyzzzch,
                    level = 1,
                    projectId = ""
                });
                InsertSystemLog(postDataStr, newUrl, "GetGQYjInfo接口参数", "1");

                // Blocks the caller until the HTTP post completes, because Check is synchronous.
                var result = Task.Run(() => Utils.HttpPost(newUrl, postDataStr, token, "AppAuthorization")).GetAwaiter().GetResult(); // 获取检查结果
                InsertSystemLog(result, newUrl, "GetGQYjInfo接口返回结果", "1");
                var bidInfo = JsonConverter.ConvertJsonToDictionary(result);
                // Only the code "200" counts as success. Any other code falls through to the
                // failure text below.
                if (bidInfo?["code"].ToString() == "200")
                {
                    if (bidInfo != null && bidInfo.TryGetValue("data", out var dataObj) && dataObj != null)
                    {
                        var dataList = dataObj as List<object>;
                        if (dataList != null)
                        {
                            // index counts only matched records, so the numbering stays
                            // continuous. For example, if three records come back and the second
                            // does not match, the output holds blocks 1.1 and 1.2.
                            int index = 1;
                            for (int i = 0; i < dataList.Count; i++)
                            {
                                var data = dataList[i] as Dictionary<string, object> ?? new();
                                // A record matches when either its contract number or its project
                                // number appears among the project numbers from the tender table.
                                if (projectCode.Contains(ObjectConvert.ToStringEx(data.GetValueOrDefault("htbh"))) || projectCode.Contains(ObjectConvert.ToStringEx(data.GetValueOrDefault("xmbh"))))
                                {
                                    tenderContent += $"1.{index}）项目编号：{ObjectConvert.ToStringEx(data.GetValueOrDefault("xmbh"))}\r\n" +
                                                    $"1.{index}.1）项目名称：{ObjectConvert.ToStringEx(data.GetValueOrDefault("xmmc"))}\r\n" +
                                                     $"1.{index}.2）合同编号：{ObjectConvert.ToStringEx(data.GetValueOrDefault("htbh"))}\r\n" +
                                                       $"1.{index}.3）合同名称：{ObjectConvert.ToStringEx(data.GetValueOrDefault("htmc"))}\r\n" +
                                                        $"1.{index}.4）发包人名称：{ObjectConvert.ToStringEx(data.GetValueOrDefault("fbdw"))}\r\n" +
                                                         $"1.{index}.5）工程规模：{ObjectConvert.ToStringEx(data.GetValueOrDefault("jsgm"))}\r\n" +
                                                          $"1.{index}.6）合同金额：{ObjectConvert.ToStringEx(data.GetValueOrDefault("htje"))}\r\n" +
                                      $"1.{index}.7）项目竣工日期：{ObjectConvert.ToStringEx(data.GetValueOrDefault("lvwcrq"))}\r\n" +
                                      $"1.{index}.8）数据等级：{ObjectConvert.ToStringEx(data.GetValueOrDefault("xmdatalevel"))}\r\n";
                                    index++;
                                }

                            }
                            // The no-performance line is written only when the API list is empty,
                            // not when records arrive and none of them match.
                            if (dataList.Count == 0)
                                tenderContent += $"无企业类似项目业绩。\r\n";
                        }
                        else
                            tenderContent += $"无企业类似项目业绩。\r\n";
                    }
                    else
                        tenderContent += $"无企业类似项目业绩。\r\n";
                    return String.Empty;
                }
            // On a non-success code, the API's message becomes the returned failure text.
            failMsg = (bidInfo == null ? null : ObjectConvert.ToStringEx(bidInfo["message"])) ?? "";
            tenderContent += $"接口调用失败{failMsg}，无法获取企业类似项目业绩。\r\n";
            return failMsg;
            }
            catch (Exception e)
            {
                // The exception message, stack trace and inner exception together form the failure
                // text, which is both appended and returned.
                failMsg = e.Message + e.StackTrace + e.InnerException?.ToString();
                tenderContent += $"接口调用失败{failMsg}，无法获取企业类似项目业绩。\r\n";
                return failMsg;
            }
        }
    }
}
