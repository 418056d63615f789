/*
 * Looks for other bidders whose project leader name and ID both equal those of the current tender
 * company. The caller must fill the ProjectLeaders list before calling Check. Check skips the
 * entry for the first tender company and reports the first other company that matches. The tender
 * content lists every entry, including the company's own.
 */
using BidVerificationCore.Base;
using RENLAVIK.ModelsDto;
using System.Collections.Generic;
using System.Linq;

namespace BidVerificationCore.CheckItems
{
    /// <summary>
    /// 投标负责人
    /// </summary>
    public class ProjectLeaderCheckItem : CheckItem
    {
        /// <summary>
        /// 项目负责人
        /// </summary>
        public List<(string companyName, string projectLeader, string projectLeaderId)> ProjectLeaders = new List<(string companyName, string projectLeader, string projectLeaderId)>();


        public ProjectLeaderCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
        {
        }

        public override ResponseInfoDto Check()
        {
            var projectLeaders = ProjectLeaders;
            var projectLeader = Project.ProjectLeader;
            var projectLeaderId = Project.ProjectLeaderID;

            string result = string.Empty;
            foreach (var item in projectLeaders)
            {
                // Entries with the current company's own name are skipped, so the company is never
                // matched against itself.
                if (item.companyName == Project.TenderCompany[0])
                    continue;
                // Both name and ID must be equal. The break stops at the first hit, so the message
                // names at most one company.
                if (item.projectLeader == projectLeader && item.projectLeaderId == projectLeaderId)
                {
                    result += $"{item.companyName}单位法定代表人身份证号码与单位{Project.TenderCompany[0]}一致;\r\n";
                    break;
                }
            }

            var returnItem = string.IsNullOrEmpty(result) ? GetResponseInfo("", "通过") : GetResponseInfo("", result, false);
            returnItem.TenderContent= string.Join("\r\n", projectLeaders.Select(c => $"投标单位：{c.companyName}\r\n　法定代表人：{c.projectLeader}  身份证号码：{c.projectLeaderId}"));
            SetResponseDetails(returnItem, "");
            return returnItem;
        }


    }


}
