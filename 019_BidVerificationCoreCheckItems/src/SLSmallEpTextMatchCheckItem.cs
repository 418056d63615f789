/*
 * Checks that the bid's main text contains the small and medium enterprise declaration letter,
 * unless the tender data shows no whole-project or lot reservation. When Ext1 is set, two bid-data
 * flags are read, and any value other than "是" and "项目整体/标段预留" returns an automatic pass.
 * Otherwise the configured Pattern is searched for within the category's pages. The bid's other
 * requirements and the names of all Item6 entries are then added to the result.
 */
using BidVerificationCore.Base;
using RENLAVIK.ModelsDto;
using Common;
namespace BidVerificationCore.CheckItems
{
    /// <summary>
    ///九、小册企业声明函（从新体系新增的）
    /// </summary>  
    public class SLSmallEpTextMatchCheckItem : CheckItem
    {
        public SLSmallEpTextMatchCheckItem()
        {

        }

        public SLSmallEpTextMatchCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
        {
        }


        public override ResponseInfoDto Check()
        {
            // When Ext1 is empty, the flags are never read and the text search always runs.
            if (!string.IsNullOrEmpty(CheckItemParamsDto.Ext1))
            {
                var SmallFlag = Project.GetBidDataByItem(Utils.TranslateCode(CheckItemParamsDto.Ext1, Project.ProjType));
                var wholeFlag = Project.GetBidDataByItem(Utils.TranslateCode("CZ01010175", Project.ProjType));
                // Both flags must match to reach the search: for example, SmallFlag "是" with any
                // other wholeFlag value still takes this pass branch.
                if (SmallFlag != "是" || wholeFlag != "项目整体/标段预留")
                {
                    ResponseInfoDto responseInfoDto1 = GetResponseInfo("", "通过", true);
                    responseInfoDto1.TenderContent = "本项目招标文件不采用整体/标段预留，此条默认通过。";
                    responseInfoDto1.BidContent = "根据招标文件，此条不适用。";
                    SetResponseDetails(responseInfoDto1, "", true);
                    return responseInfoDto1;
                }
            }

            var pageNumbers = GetPageNumbersForCategory(CheckItemParamsDto.CategoryRange);


            // The Item1 of the first entry with Item5 set is both the search term and the name
            // shown in the failure message.
            var tender = Project.GetTenderInfos(Project.TenderMainBody, Project.ProjType).FirstOrDefault(c => c.Item5);
            // A null PDF operator falls back to a new ResponseInfoDto, so the assignments below
            // still have an object to fill.
            var smallResult = Project.TenderMainTextPdfOperate?.ContainTextHighlight(CheckItemParamsDto.Pattern, new List<string>() { tender.Item1 }, pageNumbers: pageNumbers) ?? new ResponseInfoDto();
            if (!smallResult.IsSuccess)
            {
                smallResult.Message = tender.Item1 + "为中小企业, 在投标正文中未找到中小企业声明函;";
            }


            string k = Project.GetBidDataByItem(Utils.TranslateCode("CZ01020029", Project.ProjType));
            smallResult.BidContent = $"招标文件投标人须知的其他要求:{k}";
            var smallEnterprises = Project.GetTenderInfos(Project.TenderMainBody, Project.ProjType).Where(c => c.Item6).Select(c => c.Item1);
            // The += keeps any TenderContent the search already set and adds the Item6 names,
            // joined with "、".
            smallResult.TenderContent += "中小企业：\r\n" + string.Join("、", smallEnterprises);
            SetResponseDetails(smallResult, smallResult.Message, true);
            return smallResult ?? new ResponseInfoDto();
        }
    }
}
