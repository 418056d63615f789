/*
 * Reports whether the tender PDF has content on the pages of the configured category, passing the
 * reader's result through SetResponseDetails.
 */
using BidVerificationCore.Base;
using RENLAVIK.ModelsDto;

namespace BidVerificationCore.CheckItems
{
    /// <summary>
    /// PDF文件存在检查项
    /// </summary>
    public class ConentExistsCheckItem : CheckItem
    {
        public ConentExistsCheckItem() : base() { }

        /// <summary>
        /// PDF文件存在检查项
        /// </summary>
        /// <param name="CheckItemParamsDto"></param>
        /// <param name="project"></param>
        public ConentExistsCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project) { }

        /// <summary>
        /// PDF文件存在检查项
        /// 返回找到的文件名在指定页数中是否存在
        /// </summary>
        /// <returns></returns>
        public override ResponseInfoDto Check()
        {
            var pageNums = GetPageNumbersForCategory(CheckItemParamsDto.CategoryRange);

            // Without a tender PDF reader this is null; SetResponseDetails is still called with
            // it, and an empty response is returned.
            var tenderResult = Project.TenderMainTextPdfOperate?.ContentExists(pageNums);
            SetResponseDetails(tenderResult, "");
            return tenderResult ?? new ResponseInfoDto();
        }
    }
}
