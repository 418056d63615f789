/*
 * Compares a tender's total price in the tender XML with its Chinese uppercase amount and with the
 * budget amount from the bill of quantities. It passes only when both match within tolerance;
 * otherwise one message line is added for each mismatch. The response always carries both sources'
 * values and points at the first page of the configured category.
 */
using BidVerificationCore.Base;
using Common;
using RENLAVIK.ModelsDto;

namespace BidVerificationCore.CheckItems
{
    /// <summary>
    /// 工程造价检查
    /// </summary>
    public class BudgetAmountCheckItem : CheckItem
    {
        /// <summary>
        /// 工程造价检查
        /// </summary>
        public BudgetAmountCheckItem() : base() { }

        /// <summary>
        /// 工程造价检查
        /// </summary>
        /// <param name="CheckItemParamsDto"></param>
        /// <param name="project"></param>
        public BudgetAmountCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project) { }

        /// <summary>
        /// 检查投标金额和大写金额是否一致
        /// </summary>
        /// <returns></returns>
        public override ResponseInfoDto Check()
        {
            // Item codes are translated for the project type before each lookup.
            var val1 = Project.GetTenderDataByItem(Common.Utils.TranslateCode("CT01010038", Project.ProjType));
            var val1ChineseAmount = Project.GetTenderDataByItem(Common.Utils.TranslateCode("CT01030041", Project.ProjType));
            var chineseAmount = ChineseAmountConverter.ConvertChineseAmountToDecimal(val1ChineseAmount);
            ResponseInfoDto? responseInfo = null;
            var errMessage = string.Empty;
            if (Math.Abs(chineseAmount - Common.ObjectConvert.ToDecimal(val1)) > 0.01M)
            {
                // For batch projects, each message line starts with the project code followed by
                // the child code.
                errMessage = (Project.ProjectInfo.IsBatchProject ? (Project.ProjectInfo.ProjectCode + Project.ProjectInfo.ProjectChildCode) : "") + "投标XML文件中合计报价与合计报价大写金额不一致;\r\n";
            }

            // A missing BudgetAmount counts as 0, and the tolerance here is tighter than the 0.01
            // above. For example, an XML total of 1000.005 against an uppercase amount and a
            // budget of 1000.00 passes the first test (difference 0.005) but fails this one.
            if (Math.Abs((Project.BudgetAmount ?? 0) - Common.ObjectConvert.ToDecimal(val1)) > 0.001M)
            {
                errMessage += (Project.ProjectInfo.IsBatchProject ? (Project.ProjectInfo.ProjectCode + Project.ProjectInfo.ProjectChildCode) : "") + "投标XML文件中合计报价与工程量清单文件合计报价金额不一致;\r\n";
            }
            if (string.IsNullOrEmpty(errMessage))
            {
                responseInfo = GetResponseInfo("", "通过", true);
            }
            else
            {
                responseInfo = GetResponseInfo("", errMessage, false);
            }

            // In non-batch mode the first line has no prefix and the second line starts with 2.
            responseInfo.TenderContent = $"{(Project.ProjectInfo.IsBatchProject ? (Project.ProjectInfo.ProjectCode + Project.ProjectInfo.ProjectChildCode) : "")}投标xml文件：合计报价{val1}、合计报价大写{val1ChineseAmount}\r\n{(Project.ProjectInfo.IsBatchProject ? (Project.ProjectInfo.ProjectCode + Project.ProjectInfo.ProjectChildCode) : "2.")}投标工程量清单xml文件：合计报价{Project.BudgetAmount}";
            var pageNums = GetPageNumbersForCategory(CheckItemParamsDto.CategoryRange);
            responseInfo.CheckDetails = new List<CheckDetailDto>() { new CheckDetailDto() { Page = pageNums[0], Text = "" } };
            SetResponseDetails(responseInfo, "");
            return responseInfo ?? new ResponseInfoDto();
        }
    }
}
