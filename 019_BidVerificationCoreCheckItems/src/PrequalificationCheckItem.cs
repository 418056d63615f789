/*
 * Checks whether the project leader's name and ID card number in the tender data match the
 * prequalification application records. If the bid data does not say prequalification is used, the
 * check passes at once with a note. Otherwise, unless the RENLAVIKConsole:Tools setting is true,
 * it loads prequalification rows for the project, child code, bid id and first tender company
 * through SwbDataUtils. It compares each row's leader name and ID column with the tender values
 * and builds both a mismatch message and a side-by-side text. An empty message gives a pass and
 * any text gives a failure; batch projects prefix every text with project code plus child code.
 */
using BidVerificationCore.Base;
using Common;
using RENLAVIK.Repository;
using RENLAVIK.ModelsDto;
using SqlSugar;
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace BidVerificationCore.CheckItems
{
    public class PrequalificationCheckItem : CheckItem
    {
        public PrequalificationCheckItem()
        {
        }

        public PrequalificationCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
        {
        }

        /// <summary>
        /// 检查
        /// </summary>
        /// <returns></returns>
        public override ResponseInfoDto Check()
        {
            string result = string.Empty;
            string tenderContent = string.Empty;
            #region 判断是否采用资格预审
            // The translated code selects a bid data item, and any value other than exactly "是"
            // skips the check with a pass. This includes an empty value.
            if(Project.GetBidDataByItem(Common.Utils.TranslateCode("CZ01020159",Project.ProjType)) != "是")
            {
                var returnInfo=GetResponseInfo("", "通过");
                returnInfo.TenderContent =(Project.ProjectInfo.IsBatchProject? Project.ProjectInfo.ProjectCode+ Project.ProjectInfo.ProjectChildCode : "") + "本项目不采用资格预审。";
                SetResponseDetails(returnInfo, "");
                return returnInfo;
            }
            #endregion
            #region 数据获取
            // When the Tools setting is true, the whole data fetch is skipped. Result and
            // tenderContent both stay empty, so the item passes with no tender content.
            if (!ObjectConvert.ToBool(ConfigurationHelper.Configuration["RENLAVIKConsole:Tools"]))
            {
                string projectLeader = Project.GetTenderDataByColumn(Common.Utils.TranslateCode("CT0102002401", Project.ProjType));
                string leaderId = Project.GetTenderDataByColumn(Common.Utils.TranslateCode("CT0102002414", Project.ProjType));
                // Only the first tender company is queried. The rows stay a lazy sequence, so the
                // Count, All and Where calls below each walk it again.
                var data = SwbDataUtils.GetPrqualification(Project.ProjectInfo.ProjectCode, Project.ProjectInfo.ProjectChildCode, Project.ProjectInfo.BidId, Project.TenderCompany[0]).AsEnumerable();
                // No prequalification rows are reported the same as no
                // prequalification.
                if (data.Count() < 1)
                {
                    tenderContent = (Project.ProjectInfo.IsBatchProject ? Project.ProjectInfo.ProjectCode + Project.ProjectInfo.ProjectChildCode : "") + "本项目不采用资格预审。";
                }
                else
                {

                    string preLeader = projectLeader;
                    string preId = leaderId;
                    var flag = false;
                    // Name and ID are compared separately, and a mismatch in either sets flag. The
                    // shown value is that of the first row that differs; for example, rows "A" and
                    // "B" against a tender leader "A" give preLeader "B". When every row matches,
                    // the tender value is shown on both sides.
                    if (!data.All(c => projectLeader == c["biin_ProjectManager"].ToString()))
                    {
                        flag = true;
                        preLeader = data.Where(c => c["biin_ProjectManager"].ToString() != projectLeader).First()["biin_ProjectManager"].ToString();
                    }
                    if (!data.All(c => leaderId == c["biin_ProjectManagerCardNum"].ToString()))
                    {
                        flag = true;
                        preId = data.Where(c => c["biin_ProjectManagerCardNum"].ToString() != leaderId).First()["biin_ProjectManagerCardNum"].ToString();
                    }
                    if (flag)
                    {
                        result += $"{(Project.ProjectInfo.IsBatchProject ? Project.ProjectInfo.ProjectCode + Project.ProjectInfo.ProjectChildCode : "")}资格预审申请文件的项目负责人姓名：{preLeader}、身份证号码：{preId}与投标文件项目负责人姓名：{projectLeader}、身份证号码：{leaderId}不一致;\r\n";
                    }
                    // In the non-batch case the tender section starts with "2." and the
                    // prequalification section has no prefix.
                    tenderContent = $"{(Project.ProjectInfo.IsBatchProject ? Project.ProjectInfo.ProjectCode + Project.ProjectInfo.ProjectChildCode : "")}资格预审申请文件：\r\n项目负责人{preLeader}({preId})\r\n{(Project.ProjectInfo.IsBatchProject ? Project.ProjectInfo.ProjectCode + Project.ProjectInfo.ProjectChildCode : "2.")}投标文件：\r\n项目负责人{projectLeader}({leaderId})";

                }

            }
            #endregion
            
            // An empty result gives a pass. Otherwise the collected text becomes the message with
            // the failure flag set.
            var returnItem = string.IsNullOrEmpty(result) ? GetResponseInfo("", "通过") : GetResponseInfo("", result, false);
            returnItem.TenderContent = tenderContent;
            SetResponseDetails(returnItem, "");
            return returnItem ?? new ResponseInfoDto();
            
        }
    }
}
