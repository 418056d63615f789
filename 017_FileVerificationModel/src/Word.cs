using System.Collections.Generic;
using FileVerification.Common;

namespace FileVerification.Model
{
    #region 写入Word文档使用
    /// <summary>
    /// 更新的Word文档信息
    /// </summary>
    public class WordFilePara
    {
        /// <summary>
        /// 文档操作方式
        /// </summary>
        public WordFileOperate Operate { get; set; }
        /// <summary>
        /// 书签名称
        /// </summary>
        public string BookmarkName { get; set; }
        /// <summary>
        /// 旧的书签名称
        /// </summary>
        public string OldBookmarkName { get; set; }
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 父级书签名称
        /// </summary>
        public string ParentBookmark { get; set; }
        /// <summary>
        /// 排在其之前的书签
        /// </summary>
        public List<string> BeforeBookmark { get; set; }
    }

    /// <summary>
    /// 更新的Word文档信息
    /// </summary>
    public class WordUpdateInfo
    {
        /// <summary>
        /// 模板地址
        /// </summary>
        public string SourcePath { get; set; }
        /// <summary>
        /// 目标地址
        /// </summary>
        public string TargetPath { get; set; }
        /// <summary>
        /// 需要更新的书签
        /// </summary>
        public List<string> UpdateBookmarks { get; set; }

        /// <summary>
        /// The list is created here so callers can add bookmarks at once without a null check.
        /// BeforeBookmark in WordFilePara has no such initialisation and may be null.
        /// </summary>
        public WordUpdateInfo()
        {
            UpdateBookmarks = new List<string>();
        }
    }
    #endregion
}
