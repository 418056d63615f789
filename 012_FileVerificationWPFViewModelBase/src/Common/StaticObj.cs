using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace FileVerification.WPF.ViewModelBase.Common
{
    /// <summary>
    /// Process-wide shared state: every member is static, so all views and checks read and write
    /// the same instances. The field-value caches are concurrent dictionaries. WordTableCache,
    /// DiabledWordFields and SyncCanEditWordFieldDict are plain collections with no locking, so
    /// access from several threads needs outside coordination.
    /// </summary>
    public class StaticObj
    {
        /// <summary>
        /// Stays null until assigned. Unlike UnusualBuss, it gets no default instance.
        /// </summary>
        private static MainVmBussBase _mainBuss;

        /// <summary>
        /// 清单模板主要业务对象
        /// </summary>
        public static MainVmBussBase MainBuss { get => _mainBuss; set => _mainBuss = value; }

        /// <summary>
        /// Starts with a default instance, so reading UnusualBuss before any assignment does not
        /// return null.
        /// </summary>
        private static UnusualBussBase _unusualBuss = new UnusualBussBase();
        /// <summary>
        /// 清单模板单位工程业务对象
        /// </summary>
        public static UnusualBussBase UnusualBuss { get => _unusualBuss; set => _unusualBuss = value; }

        /// <summary>
        /// 清单WORD文档表格库 
        /// </summary>
        public static ConcurrentDictionary<string, string> WordTextFieldValueCache = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// 清单WORD文档表格库 
        /// </summary>
        public static ConcurrentDictionary<string, string> WordCheckBoxValueCache = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// 清单WORD文档表格库 
        /// </summary>
        public static ConcurrentDictionary<string, string> WordTextFieldEmptyValueCache = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// 清单WORD文档表格库 
        /// </summary>
        public static ConcurrentDictionary<string, string> WordRichTextFieldBookmarkCache = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// 清单WORD文档表格库 
        /// </summary>
        public static List<WordDataTable> WordTableCache = new List<WordDataTable>();

        /// <summary>
        /// 需要禁用的域对象
        /// </summary>
        public static List<string> DiabledWordFields = new List<string>();

        /// <summary>
        /// 需要检查的双向关联域对象
        /// </summary>
        public static Dictionary<string, string> SyncCanEditWordFieldDict = new Dictionary<string, string>();

        /// <summary>
        /// Table values by table bookmark name, each a field-to-value dictionary.
        /// </summary>
        public static ConcurrentDictionary<string, Dictionary<string, string>> TableBookmarkNameInfoCache = new ConcurrentDictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Check result of a failed row, as the design region's check service writes it.
        /// </summary>
        public const string Error = "否";

        /// <summary>
        /// Check result of a failed row, as the bill-of-quantities region's check service writes it.
        /// </summary>
        public const string CommonStr = "不通过";

        /// <summary>
        /// Time stamp in an exported archive's name (as the tender side names its copies).
        /// </summary>
        public const string ZipFileTimeFormat = "yyyyMMddHHmmss";

        /// <summary>
        /// Separates a checkbox field code from its option (a code without it is the whole field).
        /// </summary>
        public const string SyncSplitChar = "-";

        /// <summary>
        /// End of the review file's name inside a reused archive's solution folder (MainVmBuss_Sj matches
        /// it against lower-cased names and loads it as XML).
        /// </summary>
        public const string ReviewFileName = "review.xml";

        /// <summary>
        /// Property names the screen models raise change notices for.
        /// </summary>
        public static class PropName
        {
            public const string Items = "Items";
            public const string ProjectEditInfo = "ProjectEditInfo";
        }

        /// <summary>
        /// Name the Glyh bid side stores an imported bill under, and the field its quoted total
        /// goes to.
        /// </summary>
        public const string BILL_DATA_QD_FILE_NAME = "billdata.xml";
        public const string BID_QUOTE = "投标报价";

        /// <summary>Question asked before an attachment row is removed.</summary>
        public const string TipRemoveRowInfo = "确定要删除所选行吗？";
        /// <summary>Window-setting keys handed to IWindowManager.ShowDialog.</summary>
        public const string WindowsPropWidth = "Width";
        public const string WindowsPropHeight = "Height";

        /// <summary>
        /// Files of the Sj bid file: the bid data and its encrypted copy in the working folder
        /// (packed under the second name after the project code), the saved-as document, the
        /// folder the template is unpacked to, and the code prefixes of package one.
        /// </summary>
        public const string BidderFileName = "BidderFileName";
        public const string BidderFileName2 = "BidderFileName2";
        public const string BidderEncryptFileName = "BidderEncryptFileName";
        public const string BidderEncryptFileName2 = "BidderEncryptFileName2";
        public const string BidderSaveAsFileName = "BidderSaveAsFileName";
        public const string HtmlDirName = "HtmlDirName";
        public static readonly string[] PackageOne = { "PackageOne" };

        /// <summary>The IxreRa bid data file in the bid folder, and the label of its open-file filter.</summary>
        public const string BidderDataXmlName = "BidderDataXmlName";
        public const string bidfile = "投标文件";
    }
}
