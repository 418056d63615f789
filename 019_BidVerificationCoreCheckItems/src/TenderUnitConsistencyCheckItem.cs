/*
 * Flags a bidder whose name equals another party named in the tender data. TenderXmlCheck reads
 * bidder names from the column set by the check parameters. It compares each name, by exact string
 * equality, with the tenderee, agency, design unit and supervision unit. Check adds response
 * details to the result.
 */
using RENLAVIK.ModelsDto;
using System.Collections.Generic;
using System.Linq;

namespace BidVerificationCore.CheckItems
{
    /// <summary>
    /// 投标单位的一致性检查
    /// </summary>
    public class TenderUnitConsistencyCheckItem : UnionTenderCheckItem
    {
        public TenderUnitConsistencyCheckItem()
        {

        }
        public TenderUnitConsistencyCheckItem(CheckItemParamsDto CheckItemParamsDto, BidVerificationCore.Base.ProjectBase project) : base(
            CheckItemParamsDto, project)
        {
        }

        public override ResponseInfoDto Check()
        {
            var responseInfoDto = TenderXmlCheck();

            SetResponseDetails(responseInfoDto, "");
            return responseInfoDto ?? new ResponseInfoDto();
        }

        /// <summary>
        /// Because this method is virtual, a derived class can replace the comparison, and Check
        /// will call that override.
        /// </summary>
        public virtual ResponseInfoDto TenderXmlCheck()
        {
            // A null column result becomes an empty list, so the loop does nothing and the check
            // passes.
            var tenderCompanyList = Project.GetTenderDatasByColumn(CheckItemParamsDto.CheckContent)?.Select(c => c.Value).ToList() ?? new List<string>();
            var tenderCompany = Project.GetBidDataByItemName("招标人");
            var agentCompany = Project.GetBidDataByItemName("招标代理机构");
            var designCompany = Project.GetBidDataByItemName("设计单位");
            var supervisorCompany = Project.GetBidDataByItemName("监理单位");


            var errMsg = "";

            foreach (var item in tenderCompanyList)
            {
                // Matching is exact, with no trimming or parenthesis normalization. The tenderee
                // is tested first, so a name equal to several parties is reported as the tenderee.
                if (item == tenderCompany)
                {
                    errMsg = $"投标单位{item}与招标人相同";
                }
                else if (item == agentCompany)
                {
                    errMsg = $"投标单位{item}与招标代理相同";
                }
                else if (item == designCompany)
                {
                    errMsg = $"投标单位{item}与设计单位相同";
                }
                else if (item == supervisorCompany)
                {
                    errMsg = $"投标单位{item}与监理单位相同";
                }
            }

            // An empty message means no bidder matched any party.
            return string.IsNullOrEmpty(errMsg) ? GetResponseInfo("", "通过", true) : GetResponseInfo("", errMsg, false);
        }
    }
}
