/*
 * Runs a check against an external web service over several Check passes rather than one blocking
 * call. The first pass only reports that checking has started. Later passes go through UrlCheck,
 * which gets a token when the project has none, creates a remote task for the companies read from
 * the tender data, polls its status on each pass, and once it is finished fetches and formats the
 * per-company results. CreateTaskFinished and CurTaskInfo carry the task from one pass to the
 * next, and the token is kept on the project. Every HTTP call blocks on Task.Run until the reply
 * arrives. CheckQyzzForZTB is a separate qualification call that logs its request and response to
 * the database.
 */
using BidVerificationCore.Base;
using Common;
using RENLAVIK.Models;
using RENLAVIK.ModelsDto;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace BidVerificationCore.CheckItems
{
    public class UrlCheckItem : CheckItem
    {
        #region 变量定义
        /// <summary>
        /// Set once CreateTask succeeds. From then on, UrlCheck polls the existing task instead of
        /// creating a new one.
        /// </summary>
        public bool CreateTaskFinished { get; set; }

        /// <summary>
        /// Base address for every endpoint path below. It falls back to an empty string when the
        /// setting is absent.
        /// </summary>
        protected string WebUrl = ConfigurationHelper.Configuration["RENLAVIKConsole:Url"] ?? "";

        /// <summary>
        /// Holds the task id returned by CreateTask. GetTaskStatus returns false while taskId is
        /// empty.
        /// </summary>
        public TaskInfoDto CurTaskInfo { get; set; } = new TaskInfoDto();


        public UrlCheckItem()
        {
        
        }

        public UrlCheckItem(CheckItemParamsDto CheckItemParamsDto, BidVerificationCore.Base.ProjectBase project) : base(CheckItemParamsDto, project)
        {

        }
        #endregion

        #region 方法定义

        /// <summary>
        /// With InternalIntf set, the item passes at once. Otherwise the first call only sets Init
        /// and returns a checking status, so the caller has to call again, and each later call runs
        /// UrlCheck.
        /// </summary>
        public override ResponseInfoDto Check()
        {
            ResponseInfoDto resp = GetResponseInfo("", "通过", true);
            if (!InternalIntf)
            {
                if (!Init)
                {
                    Init = true;
                    resp = GetResponseInfo("", "检查中...", false, null, CheckStatus.checking);
                }
                else
                {
                    resp = UrlCheck();
                }
            }

            SetResponseDetails(resp);
            // The fallback covers a null response from an overridden UrlCheck, turning it into a
            // plain pass.
            return resp ?? GetResponseInfo("", "通过", true);
        }

        /// <summary>
        /// Decorates failed responses that are finished (status is not checking): ErrorText is
        /// prefixed to the message, and Accordance is set from the parameters plus the optional
        /// extra text. The extra text is dropped when the parameter Accordance is empty. A passed
        /// status stores the response and marks the item checked, even when IsSuccess is false,
        /// because passed here means the remote work is over.
        /// </summary>
        public virtual void SetResponseDetails(ResponseInfoDto? resp, string accordance = "")
        {
            if (resp != null)
            {
                if (!resp.IsSuccess && resp.Status != CheckStatus.checking)
                {
                    if (!string.IsNullOrEmpty(this.CheckItemParamsDto.ErrorText))
                    {
                        resp.Message = this.CheckItemParamsDto.ErrorText + resp.Message;
                    }

                    if (!string.IsNullOrEmpty(this.CheckItemParamsDto.Accordance))
                    {
                        resp.Accordance = this.CheckItemParamsDto.Accordance + (!string.IsNullOrEmpty(accordance) ? accordance : "");
                    }
                }

                if (resp.Status == CheckStatus.passed)
                {
                    CheckResultInfo = resp;
                    IsChecked = true;
                }
            }
        }

        public virtual List<(string companyName, string entType, string certificateType, string certificateValidperiod, List<EnterprisePerformance>)> GetParameter(string parameterName)
        {
            // Each tender value in the named column becomes one company entry, with entType
            // "TBDW", empty certificate fields and no performance data. A null lookup yields an
            // empty list, not null.
            var elCompanys = Project.GetTenderDatasByColumn(parameterName);
            return elCompanys?.Select(c => ((string)c.Value, "TBDW", "", "", new List<EnterprisePerformance>())).ToList() ?? new();
        }

        public virtual ResponseInfoDto UrlCheck()
        {
            // Stays true while a task is being created or is still running. It picks both the
            // message and the status of the fallback response at the end.
            var checking = true;
            //获取TOKEN
            string token = string.Empty;
            // A token is requested only when the project has none. If GetToken fails,
            // Project.Token stays empty and is sent as it is in later calls.
            if (string.IsNullOrEmpty(this.Project.Token) && GetToken(WebUrl, ref token))
            {
                this.Project.Token = token;
            }
            if (!CreateTaskFinished)
            {
                var companys = GetParameter(CheckItemParamsDto.Ext1);
                // With no companies there is nothing to submit, so a successful response is
                // returned without creating a task.
                if (companys == null || companys.Count == 0)
                {
                    checking = false;
                    return GetResponseInfo("", "", true);
                }

                // If creation fails, CreateTaskFinished stays false, so the next pass tries to
                // create the task again while this pass reports checking.
                if (CreateTask(WebUrl, this.Project.Token, companys, CheckItemParamsDto.CheckContent, out TaskInfoDto curTaskInfo))
                {
                    CreateTaskFinished = true;
                    CurTaskInfo = curTaskInfo;
                }
            }
            else if (GetTaskStatus(WebUrl, CheckItemParamsDto.CheckContent, this.Project.Token, CurTaskInfo))
            {
                // GetTaskStatus has judged the task and all its child tasks finished, so from here
                // the result is final rather than checking.
                checking = false; 
                
                //获取任务执行结果信息
                if (GetTaskData(WebUrl, CheckItemParamsDto.CheckContent, this.Project.Token, CheckItemParamsDto.CheckItemName, CurTaskInfo, out List<UrlCallBackInfoDto> resultInfos))
                {
                    // The item succeeds only if every company result succeeded. All is true for an
                    // empty list, so a finished task that yields no usable company data passes.
                    // The raw result list is passed along with the formatted text.
                    return GetResponseInfo("", GetFormatTaskInfo(resultInfos), resultInfos.All(c=> c.IsSuccess), null, CheckStatus.passed, "", resultInfos);
                }
            }
            // Reached while creating or waiting, which reports checking, or after completion when
            // GetTaskData fails, which gives a failed, passed-status response with an empty
            // message.
            return GetResponseInfo("", checking ? "检查中..." : "", false, null, checking ? CheckStatus.checking : CheckStatus.passed);
        }

        public virtual bool GetToken(string url, ref string token)
        {
            // With InternalIntf set, it reports success without touching token. UrlCheck would
            // then store whatever token already held, which is an empty string.
            if (InternalIntf)
            {
                return true;
            }

            bool result = false;
            //提交任务数据
            var apiReturnInfo = JsonConvert.DeserializeObject<Dictionary<string, object>>(Task.Run(() =>
            {
                return Utils.HttpPost(url + "/qbInterface/v1/getToken", JsonConvert.SerializeObject(new { appKey = "<app-key>", apiToken = "<api-token>" }), "", "authorization");
            }).GetAwaiter().GetResult());

            // Success needs both code 200 and a token field. Otherwise the service's msg is logged
            // when present, and false is returned.
            if (apiReturnInfo != null && apiReturnInfo.TryGetValue("code", out object? code) && ObjectConvert.ToInt(code) == 200)
            {
                if (apiReturnInfo.TryGetValue("token", out object? _token))
                {
                    token = _token.ToString() ?? "";
                    result = true;
                }
            }
            else
            if (apiReturnInfo != null && apiReturnInfo.TryGetValue("msg", out object? msg))
            {
                LogHelper.WriteLog("获取Token失败: " + ObjectConvert.ToStringEx(msg));
            }
            return result;
        }

        /// <summary>
        /// 创建
        /// </summary>
        /// <returns></returns>
        public virtual bool CreateTask(string url, string token, List<(string companyName, string entType, string certificateType, string certificateValidperiod, List<EnterprisePerformance>)> companys, string checkContent, out TaskInfoDto curTaskInfo)
        {
            // Each company becomes one task entry, and an empty certificate type is sent as an
            // empty array rather than [""]. The request and the raw reply are both logged. If the
            // data field deserialises to null, an empty TaskInfoDto is kept and true is still
            // returned; taskId then stays empty, so status polling keeps returning false.
            curTaskInfo = new TaskInfoDto();
            bool result = false;
            //提交任务数据
            var postDataStr = JsonConvert.SerializeObject(new
            {
                checkTasks = companys.Select(c => new
                {
                    checkCompanyName = c.Item1,
                    entType = c.Item2,
                    certificateType = string.IsNullOrEmpty(c.Item3) ? Array.Empty<string>() : new string[] { c.Item3 },
                    certificateValidperiod = c.Item4,
                    performanceData = c.Item5
                }),
                taskType = new string[] { checkContent },
            });
            var responseStr = Task.Run(() =>
            {
                return Utils.HttpPost(url + "/qbInterface/v1/createTask", postDataStr, token, "authorization");
            }).GetAwaiter().GetResult();
            LogHelper.WriteLog(postDataStr + "\r\n" + responseStr);
            var apiReturnInfo = JsonConvert.DeserializeObject<Dictionary<string, object>>(responseStr);
            if (apiReturnInfo != null && apiReturnInfo.TryGetValue("code", out object? code) && ObjectConvert.ToInt(code) == 200)
            {
                if (apiReturnInfo.TryGetValue("data", out object? data))
                {
                    curTaskInfo = JsonConvert.DeserializeObject<TaskInfoDto>(data.ToString() ?? "") ?? new TaskInfoDto();
                    result = true;
                }
            }
            else
            if (apiReturnInfo != null && apiReturnInfo.TryGetValue("msg", out object? msg))
            {
                LogHelper.WriteLog("创建任务数据失败: " + ObjectConvert.ToStringEx(msg));
            }

            return result;
        }

        /// <summary>
        /// 获取任务状态
        /// </summary>
        /// <param name="url"></param>
        /// <param name="token"></param>
        public virtual bool GetTaskStatus(string url, string checkContent, string token, TaskInfoDto curTaskInfo)
        {
            // Returns true only for a code 200 reply whose data has a top-level taskStatus that is
            // absent or outside 0, 1, 2 and 4, and no child status in that set. Statuses 1 and 4
            // call ResetTask and report not finished; 0 and 2 report not finished.
            if (string.IsNullOrEmpty(curTaskInfo.taskId))
            {
                return false;
            }
            bool result = false;


            //提交任务数据
            var apiReturnInfo = JsonConverter.ConvertJsonToDictionary(Task.Run(() =>
            {
                return Utils.HttpPost(url + "/qbInterface/v1/getTaskStatus", JsonConvert.SerializeObject(new { taskId = curTaskInfo.taskId, taskType = new string[] { checkContent } }), token, "authorization");
            }).GetAwaiter().GetResult());

            if (apiReturnInfo != null && apiReturnInfo.TryGetValue("code", out object? code) && ObjectConvert.ToInt(code) == 200)
            {
                if (apiReturnInfo.TryGetValue("data", out object? data) && data != null)
                {
                    var codeInfo = (data as Dictionary<string, object>);
                    result = true;
                    if (codeInfo.TryGetValue("taskStatus", out object? taskStatus))
                    {
                        if (taskStatus.ToString() == "1" || taskStatus.ToString() == "4")
                        {
                            // The reset's own result is ignored. Either way the task counts as
                            // unfinished, so later passes keep polling the same taskId.
                            ResetTask(url, checkContent, token, curTaskInfo);
                            result = false;
                        }
                        else if (taskStatus.ToString() == "0" || taskStatus.ToString() == "2")
                        {
                            result = false;
                        }
                    }

                    if (!result)
                    {
                        return result;
                    }
                    //如果任务完成，需要再看一下所有的子任务状态
                    if (codeInfo.TryGetValue("childTasks", out object? childTasks) && childTasks is List<object>)
                    {
                        // result is already true here, so a missing or non-list childTasks leaves
                        // the task finished.
                        var ochildTasks = childTasks as List<object>;
                        result = true;
                        foreach (var item in ochildTasks)
                        {
                            if ((item as Dictionary<string, object>).TryGetValue("childTaskStatus", out object? childTaskStatus))
                            {
                                // A 0 or 2 child only clears result while the loop goes on, so a
                                // later child with 1 or 4 still triggers a reset. For example,
                                // child statuses 3, 2, 4 end in a reset and false.
                                if (childTaskStatus.ToString() == "1" || childTaskStatus.ToString() == "4")
                                {
                                    ResetTask(url, checkContent, token, curTaskInfo);
                                    result = false;
                                    return result;
                                }
                                else if (childTaskStatus.ToString() == "0" || childTaskStatus.ToString() == "2")
                                {
                                    result = false;
                                }
                            }
                        }
                    }
                }
            }
            else if (apiReturnInfo != null && apiReturnInfo.TryGetValue("msg", out object? msg))
            {
                // The request body is rebuilt only so the failing parameters appear in the log.
                string _postDataStr = JsonConvert.SerializeObject(new { taskId = curTaskInfo.taskId, taskType = new string[] { checkContent } });
                LogHelper.WriteLog($"获取任务状态失败: {ObjectConvert.ToStringEx(msg)}，参数：{_postDataStr}");
            }
            return result;
        }

        /// <summary>
        /// Asks the service to reset the task with the same id and task type. It is true only on
        /// code 200.
        /// </summary>
        public virtual bool ResetTask(string url, string checkContent, string token, TaskInfoDto curTaskInfo)
        {
            bool result = false;
            //提交任务数据
            var apiReturnInfo = JsonConverter.ConvertJsonToDictionary(Task.Run(() =>
            {
                return Utils.HttpPost(url + "/qbInterface/v1/resetTask", JsonConvert.SerializeObject(new
                {
                    taskId = curTaskInfo.taskId,
                    taskType = new string[] { checkContent }
                }), token, "authorization");
            }).GetAwaiter().GetResult());

            if (apiReturnInfo != null && apiReturnInfo.TryGetValue("code", out object? code) && ObjectConvert.ToInt(code) == 200)
            {
                result = true;
            }
            else
            if (apiReturnInfo != null && apiReturnInfo.TryGetValue("msg", out object? msg))
            {
                LogHelper.WriteLog("重置任务数据失败: " + checkContent + ObjectConvert.ToStringEx(msg));
            }

            return result;
        }
        /// <summary>
        /// 获取任务数据
        /// </summary>
        /// <returns></returns>
        public virtual bool GetTaskData(string url,string checkContent, string token, string infoField, TaskInfoDto curTaskInfo, out List<UrlCallBackInfoDto> resultInfos)
        {
            // Returns true for any code 200 reply, even one with no data, in which case
            // resultInfos stays empty.
            bool result = false;
            resultInfos = new List<UrlCallBackInfoDto>();
            //提交任务数据
            var apiReturnInfo = JsonConverter.ConvertJsonToDictionary(Task.Run(() =>
            {
                return Utils.HttpPost(url + "/qbInterface/v1/getTaskData", JsonConvert.SerializeObject(new { taskId = curTaskInfo.taskId, taskType = new string[] { checkContent } }), token, "authorization");
            }).GetAwaiter().GetResult());
            if (apiReturnInfo != null && apiReturnInfo.TryGetValue("code", out object? code) && ObjectConvert.ToInt(code) == 200)
            {
                PopulateResponseData(infoField, resultInfos, apiReturnInfo);
                result = true;
            }
            else
            if (apiReturnInfo != null && apiReturnInfo.TryGetValue("msg", out object? msg))
            {
                LogHelper.WriteLog("获取任务数据失败: " + ObjectConvert.ToStringEx(msg));
            }

            return result;
        }

        /// <summary>
        /// 将响应消息填充到结果信息
        /// </summary>
        /// <param name="infoField"></param>
        /// <param name="resultInfos"></param>
        /// <param name="dicMsg"></param>
        public virtual void PopulateResponseData(string infoField, List<UrlCallBackInfoDto> resultInfos, Dictionary<string, object> dicMsg)
        {
            // Expects data to be a list of company dictionaries, each with a dataList of page
            // entries. Each page entry gives a detail whose Message comes from the field named by
            // infoField (UrlCheck passes the check item name), plus its picture path and page URL.
            if (dicMsg.TryGetValue("data", out object? data) && data != null && data is List<object>)
            {
                foreach (Dictionary<string, object> item in data as List<object>)
                {
                    List<UrlCallBackDetailDto> message = new List<UrlCallBackDetailDto>();
                    if (item.TryGetValue("dataList", out object? dataList) && dataList is List<object>)
                    {
                        foreach (var item_ in dataList as List<object>)
                        {
                            UrlCallBackDetailDto urlCallBackDetail = new UrlCallBackDetailDto();
                            if ((item_ as Dictionary<string, object>).TryGetValue(infoField, out object? result1))
                            {
                                urlCallBackDetail.Message = ObjectConvert.ToStringEx(result1);
                            }

                            if ((item_ as Dictionary<string, object>).TryGetValue("pagePicPath", out object? result2))
                            {
                                urlCallBackDetail.PagePicPath = ObjectConvert.ToStringEx(result2);
                            }

                            if ((item_ as Dictionary<string, object>).TryGetValue("pageUrl", out object? result3))
                            {
                                urlCallBackDetail.PageUrl = ObjectConvert.ToStringEx(result3);
                            }
                            message.Add(urlCallBackDetail);
                        }
                    }

                    // A company is kept only if it has at least one detail and a non-empty
                    // enterpriseName. Other entries are dropped silently.
                    if (message.Count > 0 && item.TryGetValue("enterpriseName", out object? enterpriseName) && !string.IsNullOrEmpty(ObjectConvert.ToStringEx(enterpriseName)))
                    {
                        var urlCallBackInfoDto = new UrlCallBackInfoDto() { Message = ObjectConvert.ToStringEx(enterpriseName), UrlCallBackDetails = message };

                        if (item.TryGetValue("websitePageDataNum", out object? websitePageDataNum))
                        {
                            // A websitePageDataNum of 0 marks the company successful, and the
                            // first detail's message is then replaced with the company name. If
                            // the field is missing, IsSuccess is not set here.
                            urlCallBackInfoDto.IsSuccess = ObjectConvert.ToInt(websitePageDataNum) == 0;
                            if (urlCallBackInfoDto.IsSuccess && urlCallBackInfoDto.UrlCallBackDetails.Count > 0)
                            {
                                urlCallBackInfoDto.UrlCallBackDetails[0].Message = urlCallBackInfoDto.Message;
                            }
                        }

                        resultInfos.Add(urlCallBackInfoDto);
                    }
                }
            }
        }

        /// <summary>
        /// Formats each company's details and joins them with CRLF, then joins the company blocks
        /// with CRLF. The company name shows up only where PopulateResponseData copied it into a
        /// detail, and an empty or null list gives an empty string.
        /// </summary>
        public virtual string GetFormatTaskInfo(List<UrlCallBackInfoDto> taskInfos)
        {
            if (taskInfos == null || taskInfos.Count == 0)
            {
                return string.Empty;
            }

            var result = new List<string>();
            foreach (var item in taskInfos)
            {
                var taskInfo = item.Message;
                string messageJoin = "\r\n";
                string joinStr = string.Join(messageJoin, item.UrlCallBackDetails?.Select(c => FormatUrlCallBackDetail(c)) ?? new List<string>());
                result.Add($"{joinStr}");
            }

            return string.Join("\r\n", result);
        }

        public virtual string FormatUrlCallBackDetail(UrlCallBackDetailDto urlCallBackDetail)
        {
            string result = string.Empty;
            if (urlCallBackDetail != null)
            {
                // With a picture path, the message becomes an HTML link, with both the path and
                // the text HTML-encoded. Without one, the message is returned as plain, unencoded
                // text.
                result += (!string.IsNullOrEmpty(urlCallBackDetail.PagePicPath) ? $"<a href=\"{WebUtility.HtmlEncode(urlCallBackDetail.PagePicPath)}\" style=\"font-family: 宋体; font-size: 12px;\">{WebUtility.HtmlEncode(urlCallBackDetail.Message ?? "")}</a>" : urlCallBackDetail.Message ?? "");
            }

            return result;
        }

        /// <summary>
        /// 调用外部接口检查企业资质
        /// </summary>
        /// <returns></returns>
        public string CheckQyzzForZTB(ZzbdParams zzbdParams, out string error)
        {
            // Posts the serialised parameters to the configured CheckQyZzForZTB endpoint and
            // returns the raw reply text. The account and key are passed as query parameters,
            // while the logged URL leaves out the key. The request body is logged before the call
            // and the reply after it, both with Logtype "22".
            error = string.Empty;
            string resultStr = string.Empty;
            try
            {
                var account = ConfigurationHelper.Configuration["AppConfig:AppAccount"];
                var key = ConfigurationHelper.Configuration["AppConfig:AppPassword"];
                var postUrl = ConfigurationHelper.Configuration[$"JGBXMJYPTConfig:QyApiConfig:URL"] + "CheckQyZzForZTB" + "?account=" + account + "&key=" + key;
                var logUrl = ConfigurationHelper.Configuration[$"JGBXMJYPTConfig:QyApiConfig:URL"] + "CheckQyZzForZTB" + "?account=" + account;
                string postDataStr = JsonConvert.SerializeObject(zzbdParams);

                AutoTransfer.Data.SqlServer.OceanBaseDbHelper.GetSqlSugarClient(true, true)
                        .Insertable(new TabZbbKpbqbSystemLog
                        {
                            StackTrace = postDataStr,
                            PostUrl = logUrl,
                            Timeflag = DateTime.Now,
                            Logtype = "22",
                            Bz = "参数"
                        }).ExecuteCommand();

                error = "";
                // error may keep a message set by GetApiToken even when the post succeeds, since
                // nothing below clears it.
                var token = new Common.FileUpload().GetApiToken(ref error);
                var data = System.Text.Encoding.UTF8.GetBytes(postDataStr);
                using (WebClient webClient = new WebClient())
                {
                    webClient.Headers.Add("Content-Type", "application/json");
                    webClient.Headers.Add("Accept", "application/json, text/javascript, */*; q=0.01");
                    webClient.Headers.Add("AppAuthorization", token);
                    var resultBusinessStatusBytes = webClient.UploadData(postUrl, "POST", data); ;
                    resultStr = System.Text.Encoding.UTF8.GetString(resultBusinessStatusBytes);
                }

                AutoTransfer.Data.SqlServer.OceanBaseDbHelper.GetSqlSugarClient(true, true)
                        .Insertable(new TabZbbKpbqbSystemLog
                        {
                            StackTrace = resultStr,
                            PostUrl = logUrl,
                            Timeflag = DateTime.Now,
                            Logtype = "22",
                            Bz = "结果"
                        }).ExecuteCommand();
            }
            catch (Exception ex)
            {
                // resultStr keeps whatever was read before the exception. If only the second log
                // insert fails, the reply is still returned along with this error.
                error = $"调用资质比对接口出现异常，异常信息：{ex.Message}";
            }
            return resultStr;
        }
        #endregion
    }
}
