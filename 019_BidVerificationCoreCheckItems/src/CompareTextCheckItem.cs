/*
 * Compares a passage taken from the bid PDF's tender-format chapter with the matching chapter of a
 * tender's PDF. It reports whether they agree and attaches the bid passage as the reference text.
 */
using BidVerificationCore.Base;
using Common;
using RENLAVIK.ModelsDto;

namespace BidVerificationCore.CheckItems
{
    /// <summary>
    /// pdf部分文字匹配检查
    /// </summary>
    public class CompareTextCheckItem : CheckItem
    {
        public CompareTextCheckItem() : base() { }

        /// <summary>
        /// pdf部分文字匹配检查
        /// </summary>
        /// <param name="CheckItemParamsDto"></param>
        /// <param name="project"></param>
        public CompareTextCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project) : base(CheckItemParamsDto, project) { }

        /// <summary>
        /// PDF文件对比检查
        /// </summary>
        /// <returns></returns>
        public override ResponseInfoDto Check()
        {
            //只读取投标文件中的章节开始页
            var pageNums = GetPageNumbersForCategory(CheckItemParamsDto.CategoryRange);
            //读取标书章节开始页
            if (CheckItemParamsDto.CategoryRange == "共同投标协议" && Project.GetTenderDataByItemName("是否联合体") != "是")
            {
                // The joint bidding agreement chapter passes without any comparison unless the
                // tender declares a consortium.
                var responen = GetResponseInfo(CheckItemParamsDto.CheckItemName, "通过", true);
                SetResponseDetails(responen, "");
                return responen;
            }
            // The bid pages come from the bid's own bookmarks, passed in explicitly, and are kept
            // apart from the tender pages in pageNums.
            var bidPageNums = GetPageNumbersForCategory("投标文件格式", Project.BidMainTextBookmark);
            // Ext1 and Ext2 go to GetMatchedText together with the bid pages; without a bid reader
            // the passage is empty.
            var expression = Project.BidMainTextPdfOperate?.GetMatchedText(CheckItemParamsDto.Ext1, CheckItemParamsDto.Ext2, bidPageNums) ?? "";
            if (CheckItemParamsDto.CheckItemName == "投标函")
            {
                // For the bid letter, the placeholders for project name, registration number and
                // section number are replaced by spaces before the comparison.
                expression = expression.Replace("（项目名称）", " ").Replace("报建编号", " ").Replace("标段号", " ");
            }
            var result = Project.TenderMainTextPdfOperate?.CompareText(expression, pageNums);
            // Returns an empty response when there is no tender PDF reader.
            if (result == null) return new ResponseInfoDto();
            if (result!.IsSuccess)
            {
                // On success the details become a single entry on the first tender page, or the
                // default value when pageNums is empty.
                result.CheckDetails = new List<CheckDetailDto>() { new CheckDetailDto() { Page = pageNums.FirstOrDefault(), Text = "招标文件与投标文件内容一致" } };
            }
            result.Accordance = "招标内容如下：\r\n" + expression;
            SetResponseDetails(result, "", false);
            return result ?? new ResponseInfoDto();
        }
    }
}
