/*
 * Checks that each small or medium enterprise in the tender has a value for the figure named by
 * the item. When some have none, it runs ContentIsEmpty for the pattern on the category's PDF
 * pages and rewrites the message to name those enterprises. If Ext1 names a bid item, the check
 * runs only when that item is "是" and the reservation setting is "项目整体/标段预留". Otherwise a response
 * built from the item name is returned.
 */
using BidVerificationCore.Base;
using Common;
using RENLAVIK.ModelsDto;
using System.Linq;

namespace BidVerificationCore.CheckItems
{
    public class ContentIsEmptyCheckItem : SmallEpTextMatchCheckItem
    {
        public ContentIsEmptyCheckItem() { }
        public ContentIsEmptyCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project) {

        }

        public override ResponseInfoDto Check()
        {
            if (!string.IsNullOrEmpty(this.CheckItemParamsDto.Ext1))
            {
                var Item = Project.GetBidDataByItem(this.CheckItemParamsDto.Ext1);
                var jzsy = Project.GetBidDataByItem(Utils.TranslateCode("CZ01010175", Project.ProjType));
                if (Item != "是" || jzsy != "项目整体/标段预留")
                {
                    var response = GetResponseInfo(CheckItemParamsDto.CheckItemName);
                    SetResponseDetails(response, "", true);
                    return response;
                }
            }

            var smallEps = GetSmallEps(Project.TenderMainBody, Project.ProjType);
            var resp = GetResponseInfo();
            // The column tested depends on the item name: Item2 for 营业收入, Item3 for 资产总额, and
            // Item4 for any other name. Enterprises with an empty value in that column are
            // collected.
            var smallEpsTemp = smallEps.Where(c => string.IsNullOrEmpty(CheckItemParamsDto.CheckItemName == "营业收入" ? c.Item2 : (CheckItemParamsDto.CheckItemName == "资产总额" ? c.Item3 : c.Item4)));
            if (smallEpsTemp.Any()) {
                var pages = GetPageNumbersForCategory(CheckItemParamsDto.CategoryRange, null);
                resp = Project.TenderMainTextPdfOperate?.ContentIsEmpty(CheckItemParamsDto.Pattern, pages);
                // The PDF result's message is replaced. Each enterprise tuple is written with its
                // ToString and the tuples are joined by commas.
                resp.Message = string.Join(",", smallEpsTemp) + "中小企业，在投标XML文件中缺失该单位的" + CheckItemParamsDto.CheckItemName + "。";
            }
            SetResponseDetails(resp, resp.Message, true);
            return resp??new ResponseInfoDto();
        }
    }
}
