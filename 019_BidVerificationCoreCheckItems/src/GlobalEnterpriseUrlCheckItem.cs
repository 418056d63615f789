/*
 * Runs a web lookup of tender companies as a remote task that Check polls across calls. The first
 * call sets Init and reports Pending. Later calls go to UrlCheck, which requests a token once and
 * caches it on ProjManage, then creates the task. On the calls after that it asks for the task
 * status. Once GetTaskStatus returns true, it fetches the callback data into a Success response.
 * Each call that does not return early writes the item as JSON to a file named by taskCode under
 * the project root.
 */
using BidVerificationCore.Base;
using BidVerificationCore.ProjectManage;
using Common;
using RENLAVIK.ModelsDto;
using Newtonsoft.Json;
using SqlSugar;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static BidVerificationCore.Base.CheckItem;

namespace BidVerificationCore.CheckItems
{
    public class GlobalEnterpriseUrlCheckItem : EnterprisesUrlCheckItem
    {
        /// <summary>
        /// 项目管理类
        /// </summary>
        [JsonIgnore]
        public ProjectManage.ProjectManage ProjManage { get; set; }
        public GlobalEnterpriseUrlCheckItem(ProjectManage.ProjectManage projManage)
        {
            this.ProjManage = projManage;
        }
        /// <summary>
        /// Once IsChecked is set, the stored result is returned and nothing is saved. In the
        /// internal interface nothing runs, and the default response is saved and returned.
        /// </summary>
        public ResponseInfoDto Check(List<string> tenders,string taskCode)
        {
            if (this.IsChecked)
            {
                return this.CheckResultInfo;
            }
            ResponseInfoDto resp = GetResponseInfo();
            if (!this.InternalIntf)
            {
                if (!Init)
                {
                    Init = true;
                    resp = GetResponseInfo("", "检查中...", false, null, CheckStatus.Pending);
                }
                else
                {
                    resp = UrlCheck(tenders, taskCode);
                }

                SetResponseDetails(resp);
            }
            Utils.SaveToFile(Path.Combine(this.ProjManage.RootPath, taskCode), JsonConvert.SerializeObject(this));
            return resp ?? new ResponseInfoDto();
        }

        public List<(string, string, string, string, List<EnterprisePerformance>)> GetParameter(List<string> tenders)
        {
            // Each company becomes one tuple tagged TBDW, with two empty strings and an empty
            // performance list. A null list gives an empty list.
            return tenders?.Select(c => (c, "TBDW", "", "", new List<EnterprisePerformance>())).ToList() ?? new List<(string, string, string, string, List<EnterprisePerformance>)>();
        }
        /// <summary>
        /// 检查投标单位
        /// </summary>
        public ResponseInfoDto UrlCheck(List<string> tenders, string taskCode)
        {
            bool isSuccess = true;
            var token = string.Empty;
            // A token is requested only when none is cached. If GetToken fails, the stored token
            // stays empty and is still passed to the task calls below.
            if (string.IsNullOrEmpty(this.ProjManage.Token) && GetToken(WebUrl, ref token))
            {
                this.ProjManage.Token = token;
            }
            if (!CreateTaskFinished)
            {
                var parameters = GetParameter(tenders);
                // With no companies no task is created. An empty response is returned and
                // CreateTaskFinished stays false, so the next call tries again.
                if (parameters == null || parameters.Count == 0)
                {
                    isSuccess = false;
                    return GetResponseInfo("", "");
                }

                TaskInfoDto taskInof;
                // If creation fails, CreateTaskFinished stays false and this call returns Pending,
                // so the next call tries creation again.
                if (CreateTask(WebUrl, this.ProjManage.Token, parameters, taskCode, out taskInof))
                {
                    CreateTaskFinished = true;
                    CurTaskInfo = taskInof;
                }
            }
            else if (GetTaskStatus(this.WebUrl, taskCode, this.ProjManage.Token, CurTaskInfo))
            {
                isSuccess = false;
                List<UrlCallBackInfoDto> urlCallBackInfo;
                // When the status check passes but the data fetch fails, the call falls through to
                // an empty Success response, which ends the polling with no details.
                if (GetTaskData(this.WebUrl, taskCode, this.ProjManage.Token, "msg", CurTaskInfo, out urlCallBackInfo))
                {
                    // IsSuccess is true only if every callback succeeded, and the callback list is
                    // attached to the response.
                    return GetResponseInfo("", GetFormatTaskInfo(urlCallBackInfo), urlCallBackInfo.All(c => c.IsSuccess), null, CheckStatus.Success, "", urlCallBackInfo);
                }
            }
            return GetResponseInfo("", isSuccess ? "检查中..." : "", false, null, isSuccess ? CheckStatus.Pending : CheckStatus.Success);
        }
    }
}
