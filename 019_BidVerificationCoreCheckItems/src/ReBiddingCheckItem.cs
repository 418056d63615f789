/*
 * Fails when the first tender company was the winner of an earlier round of this project and gave
 * up, causing a new tender. It also lists the winning unit of each earlier round. Both queries go
 * through SwbDataUtils and are skipped when the RENLAVIKConsole:Tools setting is true, which
 * leaves a pass with empty content.
 */
using BidVerificationCore.Base;
using Common;
using RENLAVIK.Repository;
using RENLAVIK.ModelsDto;
using System;
using System.Data;
using System.Linq;

namespace BidVerificationCore.CheckItems
{
    public class ReBiddingCheckItem : CheckItem
    {
        public ReBiddingCheckItem()
        {
        }

        public ReBiddingCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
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
            if (!ObjectConvert.ToBool(ConfigurationHelper.Configuration["RENLAVIKConsole:Tools"]))
            {
                #region 获取数据
                var data = SwbDataUtils.GetReBidding(Project.ProjectInfo.ProjectCode, Project.ProjectInfo.ProjectChildCode, Project.ProjectInfo.BidId, Project.TenderCompany[0]).AsEnumerable();
                // Any row at all for this company counts as having given up a previous award, and
                // this alone makes the check fail.
                if (data.Count() > 0)
                {

                    result += Project.TenderCompany[0] + "单位为本项目前次招标的中标单位，但放弃中标资格导致招标人重新招标";
                }
                // The history query uses only the project and child code, so it does not depend on
                // which company is being checked.
                data = SwbDataUtils.GetReBiddingInfo(Project.ProjectInfo.ProjectCode, Project.ProjectInfo.ProjectChildCode).AsEnumerable();
                if (data.Count() == 0)
                {
                    tenderContent = "此项目无重新招标记录";
                }
                else if (!data.Any(c=>!string.IsNullOrEmpty(c["dwmc"].ToString())))
                {
                    tenderContent += "此项目有重新招标，但无中标单位。";
                }
                else
                {
                    // i counts every row, including rows with no winner, so round numbers follow
                    // row position. For example, rows X, empty, Y give "第1次" X and "第3次" Y.
                    for (var i = 0; i < data.Count(); i++)
                    {
                        // ElementAt walks the sequence again for each index.
                        var row = data.ElementAt(i);
                        if (!string.IsNullOrEmpty(ObjectConvert.ToStringEx(row["dwmc"])))
                        {
                            tenderContent += $"第{i + 1}次招标：中标单位：{row["dwmc"].ToString()}\r\n";

                        }
                    }

                }
                #endregion
            }
            

            var returnItem = string.IsNullOrEmpty(result) ? GetResponseInfo("", "通过") : GetResponseInfo("", result, false);
            returnItem.TenderContent = tenderContent;
            SetResponseDetails(returnItem);
            return returnItem ?? new ResponseInfoDto();

        }

    }
}
