using System.ComponentModel;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// Names and texts the technical-bid chapter editor (JsbContentEditOldViewModel) uses:
    /// property names it raises, its messenger code, column types, the attachment folder and its
    /// prompts. (The chapter-title prefixes are in Common.StaticClass.)
    /// </summary>
    public static class StaticClass
    {
        /// <summary>Change arguments of the properties it raises.</summary>
        public static class NotifyCode
        {
            public static readonly PropertyChangedEventArgs TabId = new PropertyChangedEventArgs("TabId");
            public static readonly PropertyChangedEventArgs Table = new PropertyChangedEventArgs("JsbTable");
            public static readonly PropertyChangedEventArgs List = new PropertyChangedEventArgs("JsbList");
            public static readonly PropertyChangedEventArgs SelectChapter = new PropertyChangedEventArgs("SelectChapter");
        }

        /// <summary>Messenger names published on the event aggregator.</summary>
        public static class MessengerCode
        {
            public const string SCHEMA_TREE_ADD_TABLE = "SCHEMA_TREE_ADD_TABLE";
        }

        /// <summary>Column types whose cells hold files kept under the attachment folder.</summary>
        public static class ValidState
        {
            public const string ImageType = "Picture";
            public const string FileType = "File";
        }

        /// <summary>Folders under the bid file's base directory.</summary>
        public static class PathInfo
        {
            /// <summary>Attachments of a row are kept in BidImageFileUploadPath/RowId.</summary>
            public const string BidImageFileUploadPath = "Resource";
        }

        /// <summary>Prompts shown by the editor.</summary>
        public static class WindowMessage
        {
            public const string DeleteOperate = "确定要删除吗?";
            public const string DeleteRemind = "请先勾选要删除的章节！";
            public const string Content = "未找到要操作的章节！";
            public const string JsbNameEmpty = "章节名称不能为空！";
            public const string CanNotRetuenImageBack = "以上附件在内容中未被引用，保存后将无法恢复，是否继续？";
            public const string ConfirmQuit = "内容已修改，是否保存？";
        }
    }
}
