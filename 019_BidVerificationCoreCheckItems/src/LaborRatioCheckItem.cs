/*
 * Checks that the labor-cost payment ratio in the tender PDF is not below the ratio required by
 * the bid data. NumberCompareHighlightText is called with its last flag false, where the duration
 * check passes true. When the bid ratio is empty, or there is no PDF operator, the default
 * response is kept.
 */
using BidVerificationCore.Base;
using Common;
using RENLAVIK.ModelsDto;

namespace BidVerificationCore.CheckItems
{
    public class LaborRatioCheckItem : CheckItem
    {
        public LaborRatioCheckItem()
        {
        }

        public LaborRatioCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
        { }

        public override ResponseInfoDto Check()
        {
            var pages = GetPageNumbersForCategory(CheckItemParamsDto.CategoryRange, null);

            var BidContent = Project.GetBidDataByItem(Utils.TranslateCode(CheckItemParamsDto.CheckContent, Project.ProjType));
            var resp = GetResponseInfo();
            if (!string.IsNullOrEmpty(BidContent))
            {
                resp = Project.TenderMainTextPdfOperate?.NumberCompareHighlightText(CheckItemParamsDto.Pattern, BidContent, pages, false) ?? resp;
            }
            if (!resp.IsSuccess)
            {
                // This uses TenderContent from the PDF comparison before the prefix is added
                // below. For example, a tender ratio of 8% against a required 10% gives a message
                // that quotes both values.
                resp.Message = $"{(Project.ProjectInfo.IsBatchProject ? Project.ProjectInfo.ProjectCode + Project.ProjectInfo.ProjectChildCode : "")}投标XML文件中人工费拨付比例({resp.TenderContent})小于招标文件规定比例({BidContent})";
                resp.Accordance = resp.Message;
            }
            // TenderContent and BidContent are rewritten for passes as well as failures. The batch
            // prefix is added only for batch projects.
            resp.TenderContent = (Project.ProjectInfo.IsBatchProject ? Project.ProjectInfo.ProjectCode + Project.ProjectInfo.ProjectChildCode : "") + "投标文件人工费拨付比例" + resp.TenderContent;
            resp.BidContent = "招标文件人工费用拨付占已完成工程价款的比例不得低于" + BidContent;
            SetResponseDetails(resp, "", true);
            return resp??new ResponseInfoDto();
        }
    }
}
