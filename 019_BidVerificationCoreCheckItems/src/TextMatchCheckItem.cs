/*
 * Passes by default unless Ext1 names a reservation item set to 是 and the reservation status is
 * whole-project/section reservation. Otherwise it highlights the expected text in the configured
 * PDF pages and attaches the details from a search for the management-organisation heading in a
 * fixed section.
 */
using BidVerificationCore.Base;
using Common;
using RENLAVIK.ModelsDto;


namespace BidVerificationCore.CheckItems
{
    // 检查投标文件是否包含【xxx】（固定格式）：和招标文件格式xxx比较
    public class TextMatchCheckItem : CheckItem
    {
        public TextMatchCheckItem() { }
        public TextMatchCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project) { }

        public override ResponseInfoDto Check()
        {
            // With Ext1 empty, the reservation gate is skipped and the text check always runs.
            if (!string.IsNullOrEmpty(CheckItemParamsDto.Ext1))
            {
                var isbl = Project.GetBidDataByItem(Common.Utils.TranslateCode(CheckItemParamsDto.Ext1, Project.ProjType));
                var gstatus = Project.GetBidDataByItem(Common.Utils.TranslateCode("CZ01010175", Project.ProjType));

                // Both conditions must hold; any other combination returns a pass with an
                // explanatory note.
                bool blVerify = isbl == "是" && gstatus == "项目整体/标段预留";
                if (!blVerify)
                {
                    ResponseInfoDto rsu = GetResponseInfo("", "通过", true);
                    rsu.TenderContent = "本项目招标文件不采用整体/标段预留，此条默认通过。";
                    this.SetResponseDetails(rsu, "", true);
                    return rsu;

                }
            }
            // 获取单个分类的页码列表
            var categoryPageNumbers = this.GetPageNumbersForCategory(CheckItemParamsDto.CategoryRange);
            // The management-organisation search is limited to the pages of this named section,
            // independent of CategoryRange.
            var targetRange = this.GetPageNumbersForCategory("第一节 投标人情况及技术标编制说明");
            string bidContent = Project.GetTenderDataByColumn(Common.Utils.TranslateCode(CheckItemParamsDto.CheckContent, Project.ProjType));
            // When no tender data exists for the code, CheckContent itself is used as the literal
            // text to find.
            if (string.IsNullOrEmpty(bidContent))
            {
                bidContent = CheckItemParamsDto.CheckContent;
            }
            var titlePR = Project.TenderMainTextPdfOperate?.HighlightText(CheckItemParamsDto.Pattern, bidContent, categoryPageNumbers);
            var technicalPR = Project.TenderMainTextPdfOperate?.HighlightText("项目组织管理机构", "项目组织管理机构", targetRange);
            // The title result takes its details from the management-organisation highlight. A
            // missing PDF operator makes either result null, and then an empty result is returned.
            if (titlePR == null || technicalPR == null)
            {
                return new ResponseInfoDto();
            }
            // Only CheckDetails come from the second highlight; the pass or fail state stays that
            // of the title search.
            titlePR.CheckDetails = technicalPR.CheckDetails;
            this.SetResponseDetails(titlePR, bidContent, false);
            return titlePR ?? new ResponseInfoDto();
        }
    }


}
