namespace FileVerification.WPFBase.UserControls
{
    /// <summary>
    /// Texts of CusTextControl's context-menu entries (also matched against the entries the text
    /// control builds itself), the names of its embedded menu images and the XML attribute it reads.
    /// </summary>
    public static class TextResource
    {
        public const string XEIndustryEdition = "IndustryEdition";
        public const string Click = "Click";
        public const string TxTextControlMenuEditAttachment = "编辑附件";
        public const string TxTextControlMenuOpenAttachment = "打开附件";
        public const string TxTextControlDeleteField = "删除域";
        public const string KeepCurLevel = "重置本章节";
        public const string TxTextControlInsertField = "插入域";
        public const string SetSignature = "设置签章";
        public const string ImageSignature = "Signature.png";
        public const string Suggestion = "建议";
        public const string SetCurrentParameter = "设为当前参数";
        public const string ImageCurrentParameter = "CurrentParameter.png";
        public const string TxTextControlSignature = "签章";
        public const string TxTextControlToolbarAddField = "调整表格列宽";
        public const string TableUnBind = "拆分单元格";
        public const string TxTextControlEditMenu = "编辑";
        public const string TxTextControlReplaceMenu = "替换";
        public const string TxTextControlTextBox = "插入文本框";
        public const string AcceptAllFieldChange = "全部接受";
        public const string TxTextControlAddField = "添加章节";
        public const string SelectChange_TrackedChange = "接受所选修订";
        public const string TxTextControlAcceptBookmark = "接受此修订";
        public const string DeleteCurrentPage = "删除当前页";
    }

    /// <summary>
    /// Bookmark suffixes and marks CusTextControl writes around attachment blocks.
    /// </summary>
    public static class CShape
    {
        /// <summary>Suffix of the bookmark that closes an attachment block ("&lt;guid&gt;_End").</summary>
        public const string WordEndBookmarkName = "_End";

        /// <summary>Suffix of footer bookmarks.</summary>
        public const string WordFooterBookmarkName = "_Footer";

        /// <summary>Title text that opens an attachment block.</summary>
        public const string WordTitleSplitMark = "【附件：";
    }

    /// <summary>
    /// Project config attribute and industry name that switch on the construction paste rules.
    /// </summary>
    public static class NodeDefine
    {
        public const string Industry = "IndustryEdition";
        public const string 建设工程Tag = "建设工程";
    }
}
