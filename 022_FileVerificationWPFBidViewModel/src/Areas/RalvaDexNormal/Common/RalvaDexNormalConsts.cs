namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormal
{
    /// <summary>
    /// Word field names and bookmarks of the bidder tables this region's word edit builds. WORD_CHECK and
    /// WORD_UNCHECK are the shared check marks.
    /// </summary>
    public static class Constants
    {
        public static string WORD_CHECK => FileVerification.Common.Entities.Constants.WORD_CHECK;
        public static string WORD_UNCHECK => FileVerification.Common.Entities.Constants.WORD_UNCHECK;

        /// <summary>Joins a check-box field name and its option ("A-2"), as the check-box fields are named.</summary>
        public const string FIELD_TABLECELL_HEADERFLAG = FileVerification.Common.Entities.Constants.WORD_CHECK_SEPARATOR;

        public const string BIDDER_NAME = "BIDDER_NAME";
        public const string BIDDER_CODE = "BIDDER_CODE";
        public const string BIDDER_IS_LEADER = "BIDDER_IS_LEADER";

        public const string BOOKMARK_BIDDERTABLE_BASEINFO = "投标单位信息";
        public const string BOOKMARK_BIDDERTABLE_LEADER = "BOOKMARK_BIDDERTABLE_LEADER";
        public const string BOOKMARK_BIDDERTABLE_ITEMDIRECTOR = "BOOKMARK_BIDDERTABLE_ITEMDIRECTOR";
        public const string BOOKMARK_BIDDERTABLE_CONTROLLER = "BOOKMARK_BIDDERTABLE_CONTROLLER";
        public const string BOOKMARK_BIDDERTABLE_PRICE = "BOOKMARK_BIDDERTABLE_PRICE";
    }

    /// <summary>File and folder names of this region's bid package.</summary>
    public static class EbidConsts
    {
        public const string BID_ATTR_FILE_NAME = "BidAttr.xml";
        public const string SIGN_ATTR_FILE_NAME = "SignAttr.xml";
        public const string UN_ZIP_TEMP_FOLDER_NAME = @"Temp\";
        public const string CORE_PATH_NAME = @"\Core\";
        public const string CREATE_FILE_INFO_XML_PATH_NAME = @"\CreateFileInfo\";
        public const string UPLOAD_BIDDER_FILE_FOLDER_NAME = "BidderFile";
        public const string UPLOAD_SUPPLEMENT_BID_FOLDER_NAME = "SupplementBid";
        public const string UPLOAD_BLIND_BID_FOLDER_NAME = "BlindBid";
        public const string UPLOAD_BLIND_Pdf_BID_FOLDER_NAME = "BlindBidPdf";

        /// <summary>File format versions from which the invitation-code and packing steps apply.</summary>
        public const string EBID_V_2020_7_17 = "2020.7.17";
        public const string EBID_V_2021_3_11 = "2021.3.11";
    }

    /// <summary>Names the bid package gives its files, and the invitation-code field.</summary>
    public static class Business_RalvaDexNormalEbid
    {
        public const string EBID_ATTR_BIDFILE_NAME = "_BidAttr.xml";
        public const string EBID_SIGN_DETAIL_NAME = "_SignAttr.xml";
        public const string EBID_ATT_FILE = "Attachment.zip";
        public const string PROJECT_INF_EXC_SIGN_CODE_LIST = "PROJECT_INF_EXC_SIGN_CODE_LIST";
    }

    /// <summary>Names and extensions of the attachment task files (the .ebd files packed as 7z).</summary>
    public static class RalvaDexNormalFileConsts
    {
        public const string AFFIX_TASKS7_NAME = "_AffixTasks7";
        public const string AFFIX_TASKS7_EBD_7Z_NAME = ".ebd.7z";
        public const string TENDER_AFFIXES_EBD = ".ebd";
    }

    /// <summary>Tables of this region's bid files that the checks name.</summary>
    public static class TableVersionConstRalvaDexNormal
    {
        /// <summary>Id of a table.</summary>
        public class TableInfo
        {
            public TableInfo(string id)
            {
                Id = id;
            }

            public string Id { get; }
        }

        public static readonly TableInfo 投标人声明部分_一_投标人声明 = new TableInfo("投标人声明部分_一_投标人声明");
    }

    /// <summary>ProjectNumberInfo.Domain of the parameters taken over from the tender.</summary>
    public static class DomainType
    {
        public const string TenderNumber = "TenderNumber";
    }

    /// <summary>ProjectTable.SpecialType of the tables shown as tabs.</summary>
    public static class SpecialType
    {
        public const string Tab = "Tab";
    }

    /// <summary>
    /// Hidden-string stand-in: the obfuscator's string table that MainVmBuss_RalvaDexNormal calls as
    /// SettingsHelper.GetString(n). The strings are not decoded: every call returns null, so the score
    /// and table-name matches that need them find nothing.
    /// </summary>
    public static class SettingsHelper
    {
        /// <summary>Returns null: the hidden string is not decoded.</summary>
        public static string GetString(int index)
        {
            return null;
        }
    }
}

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormal
{
    /// <summary>Element, attribute and XPath names of the RalvaDexNormal template config; each holds its own name.</summary>
    public static class StringHelper
    {
        public const string NodeProjectBuildingCheckingPublishConfig = "NodeProjectBuildingCheckingPublishConfig";
        public const string NodeBidder = "NodeBidder";
        public const string AttributeIsTender = "AttributeIsTender";
        public const string SelectValueString = "SelectValueString";
    }
}
