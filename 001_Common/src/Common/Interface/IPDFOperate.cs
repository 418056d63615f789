using RENLAVIK.ModelsDto;
using System;
using System.Collections.Generic;

namespace Common.Interface
{
    /// <summary>
    /// 一个PDF文件的文本检索、比对、标注和签章检查
    /// </summary>
    public interface IPDFOperate : IDisposable
    {
        BookmarkInfoDto GetBookmarks();

        ResponseInfoDto HighlightText(string pattern, string compareText, List<int> pageRange);

        ResponseInfoDto NumberCompareHighlightText(string pattern, string compareText, List<int> pageRange, bool lessThan = true);

        ResponseInfoDto CompareText(string oringalText, List<int> pageRange);

        ResponseInfoDto ContentExists(List<int> pageRange);

        ResponseInfoDto ContentIsEmpty(string pattern, List<int> pageRange);

        /// <summary>
        /// This is the only member that can be called without a page list; pageNumbers defaults to
        /// null.
        /// </summary>
        ResponseInfoDto ContainTextHighlight(string pattern, List<string> compareText, MatchMode matchMode = MatchMode.exact, List<int> pageNumbers = null);

        string GetMatchedText(string startText, string endText, List<int> pageRange);

        ResponseInfoDto CheckSignature(List<string> names, string kbsj, string checkName);

        /// <summary>
        /// 保存标注后的文件
        /// </summary>
        void Save();
    }
}
