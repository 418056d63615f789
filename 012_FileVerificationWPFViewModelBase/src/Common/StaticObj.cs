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
        /// <summary>Working file of a bid (the signed data file) and the suffix its copy in the package gets.</summary>
        public const string BidBd1FileName = "BidBd1.xml";
        public const string BidderFileEndingStr = "_Bd1.xml";

        /// <summary>Generated Word file of a bid and the suffix its copy in the package gets.</summary>
        public const string BidBd2FileName = "BidBd2.docx";
        public const string BidderEbidFileStr = "_Bd2.docx";

        /// <summary>Folder (under the program folder) that holds the unpacked bid templates.</summary>
        public const string TemplateFileBaseDir = @"Template";

        /// <summary>Folder (under the program folder) where a project's checked files are put together.</summary>
        public const string ScreenWordFileBaseDirName = @"Temp";

        /// <summary>The generated Word file inside a project's check folder.</summary>
        public const string BindBd2FileFullName = @"" + BidBd2FileName;

        /// <summary>Sub-folder of the package staging folder that takes the bid files.</summary>
        public const string BindFilesFileFullName = @"\Files";

        /// <summary>Folder inside a project's check folder where the package is zipped.</summary>
        public const string GenerateEbidDir = "GenerateEbid";

        /// <summary>Signature text of a package: MD5 of the data file, then the stamp and seal certificates.</summary>
        public const string GenerateSignMsg = "MD5={0}\r\nStampCAPubckeyTitle={1}\r\nStampCAPubckeySN={2}\r\nSealCAPubckeyTitle={3}\r\nSealCAPubckeySN={4}";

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

        /// <summary>Field codes of the ValnoVo second-format table rows and consortium agreement.</summary>
        public const string 标段重复项 = "标段重复项";
        public const string 牵头人代理协议_联合协议_成员及分工详细情况 = "牵头人代理协议_联合协议_成员及分工详细情况";
        public const string 联合体协议书 = "联合体协议书";

        /// <summary>
        /// Names the Jalnolix check and package builder read: the price and unit-price files of
        /// the bid, the folders it works in, the template version from which the project-number
        /// check runs, its texts, and the record formats of the package.
        /// </summary>
        public const string ProjectPriceFileName = "ProjectPrice.xml";
        public const string UnitPriceAnalysisFileName = "UnitPriceAnalysis.xml";
        public const string PriceConfigFile = "PriceConfig.xml";
        public const string TemplateDir = "Temp";
        public const string BidWordModelDir = @"Temp\BidderFile\";
        public const string BidderFileCopy = "_Copy.doc";
        public const string ZipTempFile = "ZipTemp";
        public const string SaveZipDir = "SaveZip";
        public const string FileAttachDir = @"\FileAttach";
        public const string ExtraDir = @"\Extra";
        public const string AttachmentFileDown = ".";
        public const string StartSupportProjectNumberVerify = "7.3.1";
        public const string SaveSupportProjectNumberVerifyInfo = "投标文件与报名信息一致性检查";
        public const string SaveSupportProjectNumberErrorInfo = "附表8填写了其他项目，项目名称也须选择其他项目";
        public const string NotSupportProjectNumberErrorInfo = "项目名称选择了其他项目，附表8须填写其他项目";
        public const string Att_LastModifiedBy = "LastModifiedBy";
        public const string Att_Created = "Created";
        public const string Att_Name = "Name";
        public const string Att_Number = "Number";
        /// <summary>Package record: {0} MD5 of the price file, then its modifier, creation time, name and number.</summary>
        public const string GenerateUnEncryptePassword = "<BidderXmlFile key='{0}' modifiedBy='{1}' created='{2}' name='{3}' number='{4}'/>";
        /// <summary>Package record: {0} SHA1 of the package, {1} MAC addresses, {2} disk serials.</summary>
        public const string GenerateHardwareInfo = "<Generate sha1Name='{0}' macAddr='{1}' phyAddr='{2}' />";
    }
}
