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
        /// Property names the screen models raise change notices for.
        /// </summary>
        public static class PropName
        {
            public const string Items = "Items";
            public const string ProjectEditInfo = "ProjectEditInfo";
        }

        /// <summary>
        /// Marker in a text tab's display name for a tab without a word number (ProjectReuseInfoViewModel
        /// leaves such tabs out); it holds its own name.
        /// </summary>
        public const string NullWordNumber = "NullWordNumber";

        /// <summary>
        /// Word field names of the rescue region's qualification, date, tender-sum and upload fields
        /// (WordEditVmBuss_Pelleno) and the prefix of the survey region's load-bearing fields
        /// (WordEditVmBuss_PelterixZgys); each holds its own name.
        /// </summary>
        public const string WT_ZZNR = "WT_ZZNR";
        public const string WT_ZZXX = "WT_ZZXX";
        public const string WT_DATE = "WT_DATE";
        public const string WT_BEFORE_DATE = "WT_BEFORE_DATE";
        public const string WT_SFGFSlsUpload = "WT_SFGFSlsUpload";
        public const string WORD_TENDERSUM_LOT1 = "WORD_TENDERSUM_LOT1";
        public const string WORD_TENDERSUM_LOT2 = "WORD_TENDERSUM_LOT2";
        public const string LOADBAR = "LOADBAR";
    }
}
