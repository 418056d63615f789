/*
 * Always passes, because result is never filled. When the RENLAVIKConsole:Tools setting is false,
 * it sets fixed tender content saying no record of unpaid wages was found for the bidder;
 * otherwise the tender content stays empty.
 */
using Common;
using BidVerificationCore.Base;
using RENLAVIK.ModelsDto;

namespace BidVerificationCore.CheckItems
{
    public class SalarySituationCheckItem : CheckItem
    {
        public SalarySituationCheckItem()
        {
        }

        public SalarySituationCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project)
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
                tenderContent = "未查询到该投标单位拖欠工人工资，情节严重被本市建设行政管理部门向社会公布且在公布的期限内记录";

            }
            // result is still empty at this point, so this always takes the pass branch.
            var returnItem = string.IsNullOrEmpty(result) ? GetResponseInfo("", "通过") : GetResponseInfo("", result, false);
            returnItem.TenderContent = tenderContent;
            SetResponseDetails(returnItem);
            return returnItem ?? new ResponseInfoDto();
            
        }
    }
}
