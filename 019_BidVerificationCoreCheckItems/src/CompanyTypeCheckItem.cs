/*
 * Checks that a tender's declared enterprise size matches the size worked out from its operating
 * revenue and total assets. The check runs only when the bid data item named by Ext1 is 是;
 * otherwise it passes without comparing anything. On a mismatch, the expected size is highlighted
 * in the tender PDF.
 */
using BidVerificationCore.Base;
using Common;
using RENLAVIK.ModelsDto;

namespace BidVerificationCore.CheckItems
{
    public class CompanyTypeCheckItem : CheckItem
    {
        public CompanyTypeCheckItem() : base() { }

        public CompanyTypeCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project) { }
        public override ResponseInfoDto Check()
        {
            //判断是否需要检查
            if (!(Project.GetBidDataByItem(CheckItemParamsDto.Ext1) == "是"))
            {
                //不检查
                var responseInfo = GetResponseInfo(CheckItemParamsDto.CheckItemName, "通过", true);
                SetResponseDetails(responseInfo, "");
                return responseInfo;
            }
            // Three fixed tender column codes supply the declared type, the revenue and the
            // assets; revenue and assets are converted with ObjectConvert.ToDecimal.
            var companyType = Project.GetTenderDataByColumn("CT0102004605");
            var operatingRevenue = Project.GetTenderDataByColumn("CT0102004603");
            var totalAssets = Project.GetTenderDataByColumn("CT0102004604");
            var tenderResult = CheckCompanyType(Common.ObjectConvert.ToDecimal(operatingRevenue), Common.ObjectConvert.ToDecimal(totalAssets), companyType);
            SetResponseDetails(tenderResult, "");
            return tenderResult ?? new ResponseInfoDto();
        }

        /// <summary>
        /// 检查投标人行业类型
        /// </summary>
        /// <param name="operatingRevenue"></param>
        /// <param name="totalAssets"></param>
        /// <param name="companyType"></param>
        /// <returns></returns>
        private ResponseInfoDto? CheckCompanyType(decimal operatingRevenue, decimal totalAssets, string companyType)
        {
            var shouldBe = "";
            // Conditions are tried in order, so medium wins over small. Revenue 7000 and assets
            // 6000 give 中型企业; revenue 1000 and assets 400 give 小型企业; revenue 200 gives 微型企业.
            // Revenue or assets of 80000 or more, with neither below 300, match no branch and
            // leave shouldBe empty.
            if (operatingRevenue >= 6000 && operatingRevenue < 80000 && totalAssets >= 5000 && totalAssets < 80000)
            {
                shouldBe = "中型企业";
            }
            else if (operatingRevenue >= 300 && operatingRevenue < 80000 && totalAssets >= 300 && totalAssets < 80000)
            {
                shouldBe = "小型企业";
            }
            else if (operatingRevenue < 300 || totalAssets < 300)
            {
                shouldBe = "微型企业";
            }
            if (companyType != shouldBe)
            {
                // The highlight covers the category's pages. Without a tender PDF reader the
                // result is 异常.
                var pageNums = GetPageNumbersForCategory(CheckItemParamsDto.CategoryRange);
                var responseInfo = Project.TenderMainTextPdfOperate?.HighlightText(CheckItemParamsDto.Pattern, shouldBe, pageNums);
                if (responseInfo != null)
                {
                    return responseInfo;
                }
                return GetResponseInfo("", "异常", false);
            }

            return GetResponseInfo("", "通过", true);
        }
    }
}
