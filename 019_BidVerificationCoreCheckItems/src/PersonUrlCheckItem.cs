/*
 * Runs a person check by polling an external URL service. The first Check call only sets Init and
 * reports "checking". Later calls go through UrlCheck, which creates one remote task per parameter
 * on its first run. On the runs after that, it polls each task's status, fetches its data and
 * stores the result in TaskInfos. Check then folds the per-task responses into one response. The
 * service token is cached on Project and shared.
 */
using RENLAVIK.ModelsDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common;

namespace BidVerificationCore.CheckItems
{
    public class PersonUrlCheckItem : UrlCheckItem
    {
        /// <summary>
        /// Item1 is the remote task, Item2 is true at creation and false once its data has arrived,
        /// and Item3 is the latest response that UrlCheck returns.
        /// </summary>
        public IList<(TaskInfoDto, bool, ResponseInfoDto)> TaskInfos { get; set; } = new List<(TaskInfoDto, bool, ResponseInfoDto)>();


        public PersonUrlCheckItem(CheckItemParamsDto CheckItemParamsDto, Base.ProjectBase project) : base(CheckItemParamsDto, project) { }
        /// <summary>
        /// For the legal-representative pattern, GetParameter pairs each tender company with the
        /// column value at the same index, so there must be at least as many values as companies.
        /// Any other pattern yields one tuple whose third slot holds the single column value.
        /// </summary>
        public override List<(string, string, string, string, List<EnterprisePerformance>)> GetParameter(string parameterName)
        {
            var res = new List<(string, string, string, string, List<EnterprisePerformance>)>();
            if (CheckItemParamsDto.Pattern == "法定代表人姓名")
            {
                var tenderCompanys = Project.TenderCompany;
                var values = Project.GetTenderDatasByColumn(parameterName)?.Select(c => c.Value).ToList() ?? new();
                for (int i = 0; i < tenderCompanys.Count; i++)
                {
                    res.Add((tenderCompanys[i], "TBDW", "", values[i], new List<EnterprisePerformance>()));
                }
            }
            else
            {
                var value = Project.GetTenderDataByColumn(parameterName);
                res.Add(("", "", value, "", new List<EnterprisePerformance>()));
            }
            return res;
        }


        public override ResponseInfoDto Check()
        {
            var responseInfo = GetResponseInfo("", "通过", true, null, CheckStatus.AllPass);
            // With InternalIntf on, no polling happens and the default pass is returned.
            if (!InternalIntf)
            {
                if (!Init)
                {
                    Init = true;
                    responseInfo = GetResponseInfo("", "检查中...", false, null, CheckStatus.Checking);
                }
                else
                {
                    // 轮询等待回调
                    var responseInfos = UrlCheck();
                    // An empty list means no task was created yet, so the check still reports
                    // checking.
                    if (responseInfos != null && responseInfos.Count == 0)
                    {
                        responseInfo = GetResponseInfo("", "检查中...", false, null, CheckStatus.Checking);
                    }
                    else if (responseInfos != null)
                    {
                        // Any task still checking makes the whole response Checking. Otherwise
                        // Status is AllPass even when some task failed, and failure shows only
                        // through IsSuccess and the joined messages. For example, one passed task
                        // and one failed task give IsSuccess false, AllPass, and both messages
                        // joined.
                        responseInfo = new ResponseInfoDto
                        {
                            Message = responseInfos.Any(c => c.Status == CheckStatus.Checking) ? "检查中..." : responseInfos.All(c => c.IsSuccess) ? "通过" : string.Join("\r\n", responseInfos.Select(c => c.Message)),
                            IsSuccess = responseInfos.All(c => c.IsSuccess) ? true : false,
                            Status = responseInfos.Any(c => c.Status == CheckStatus.Checking) ? CheckStatus.Checking : CheckStatus.AllPass
                        };
                    }
                }
            }
            SetResponseDetails(responseInfo, "");
            return responseInfo ?? new ResponseInfoDto();
        }

        public List<ResponseInfoDto> UrlCheck()
        {
            string token = string.Empty;
            // The token is fetched only when Project has none, so all check items on the project
            // reuse it.
            if (string.IsNullOrEmpty(Project.Token) && GetToken(WebUrl, ref token))
            {
                Project.Token = token;
            }
            if (!CreateTaskFinished)
            {
                var parameters = GetParameter(CheckItemParamsDto.Ext1);
                // With no parameters, one pass response is returned. CreateTaskFinished stays
                // false, so GetParameter runs again on the next call.
                if (parameters == null || parameters.Count == 0)
                {
                    var r = GetResponseInfo("", "", true, null, CheckStatus.AllPass);
                    var responsList = new List<ResponseInfoDto> { r };
                    return responsList;
                }
                // 创建待办任务
                foreach (var item in parameters)
                {
                    // One task is created per parameter, each carrying only that parameter.
                    // CreateTaskFinished becomes true
                    // only if at least one creation succeeds; otherwise creation is retried on the
                    // next call.
                    if (CreateTask(WebUrl, Project.Token, new List<(string, string, string, string, List<EnterprisePerformance>)> { item }, CheckItemParamsDto.CheckContent, out var t))
                    {
                        TaskInfos.Add((t, true, GetResponseInfo("", "检查中...", false, null, CheckStatus.Checking)));
                        CreateTaskFinished = true;
                    }
                }
            }
            else
            {
                // 查询任务状态
                for (int i = 0; i < TaskInfos.Count; i++)
                {
                    var item = TaskInfos[i];
                    // 如果任务状态是检查中，就查询检查结果
                    if (GetTaskStatus(WebUrl, CheckItemParamsDto.CheckContent, Project.Token, item.Item1))
                    {
                        if (GetTaskData(WebUrl, CheckItemParamsDto.CheckContent, Project.Token, CheckItemParamsDto.CheckItemName, item.Item1, out var resDatas))
                        {
                            // Data is fetched only when the status call returns true. The stored
                            // response is AllPass, with IsSuccess true only when every returned
                            // result succeeded.
                            item = (item.Item1, false, GetResponseInfo("", GetFormatTaskInfo(resDatas), resDatas.All(c => c.IsSuccess) ? true : false, null, CheckStatus.AllPass, resDatas: resDatas));
                            TaskInfos[i] = item;
                        }
                    }
                }
            }
            return TaskInfos.Select(c => c.Item3).ToList();
        }
    }
}
