namespace FileVerification.WPF.Bid.ViewModel.Areas.Jalnolix
{
    /// <summary>Field codes / names of the Jalnolix project fields; each is the field's own name.</summary>
    public static class ProjectInfoKey
    {
        public const string Jalnolix_lhtcyjyxx = "Jalnolix_lhtcyjyxx";
        public const string Jalnolix_lhtcyjyxx2 = "Jalnolix_lhtcyjyxx2";
        public const string Jalnolix_lhtcymcxx = "Jalnolix_lhtcymcxx";
        public const string Jalnolix_lhtcyxx = "Jalnolix_lhtcyxx";
        public const string credit_code = "credit_code";
        public const string investorName = "investorName";
        public const string legalPerson_idcard_number = "legalPerson_idcard_number";
        public const string legalPerson_name = "legalPerson_name";
        public const string main_person_age = "main_person_age";
        public const string main_person_position = "main_person_position";
        public const string main_person_sex = "main_person_sex";
        public const string xmglrxm = "xmglrxm";
    }

    /// <summary>Column keys (by name) of the Jalnolix bidder table rows.</summary>
    public enum TableColumn
    {
        C_investor_name,
        C_correspondence_address,
        C_legalPerson_name,
        C_legalPerson_idcard,
        C_main_person_age,
        C_main_person_position,
        C_main_person_sex,
    }

    /// <summary>Template versions from which the Jalnolix upgrades run.</summary>
    public static class VersionConst
    {
        public const string VERSION_7_3_1 = "7.3.1";
        public const string VERSION_7_3_2 = "7.3.2";
        public const string VERSION_7_4_1 = "7.4.1";
    }

    /// <summary>Open-file filters and file kinds of the Jalnolix reuse import.</summary>
    public static class BidFileConst
    {
        public const string CIASZ_FILE = "*.ciasz";
        public const string CIADZ_FILE = "*.ciadz";
        public const string ALL_FILE = "所有文件|*.*";
        public const string SHORT_NAME_OF_BID_RGZ = ".rgz";
        public const string SHORT_NAME_OF_BID_RHZ = ".rhz";
        public const string SHORT_NAME_OF_TENDER_ZXG = ".zxg";

        /// <summary>The tender file's config type.</summary>
        public static class TENDER_FILE
        {
            public const string SHORT_NAME = "TENDER_FILE";
        }
    }

    /// <summary>Files and folders of a Jalnolix bid file and of the program.</summary>
    public static class FileSystemStructure
    {
        public const string FILE_TENDER_FILE_DATA_CONFIG = "TenderFileDataConfig.xml";
        public const string FILE_OF_DATA_FILE = "DataFile.xml";
        public const string DATA_FOLDER = "Data";
        public const string PROGRAM_DATA_FOLDER = "ProgramData";
        public const string TEMP_FILE_DIR = @"Temp\";
    }

    /// <summary>Root element of a tender file's public information.</summary>
    public static class XmlElementName
    {
        public const string PUBLIC_INFO_START_END_MARK_SET = "PUBLIC_INFO_START_END_MARK_SET";
    }

    /// <summary>XPath of the select nodes in a Jalnolix template config.</summary>
    public class XmlElemXPathStrConst
    {
        public static readonly XmlElemXPathStrConst INSTANCE = new XmlElemXPathStrConst();
        public string TD_PROJECT_NODE => "/root/TD_PROJECT_NODE";
    }

    /// <summary>Bookmarks of the Jalnolix tables edited in Word.</summary>
    public static class ProjectWordUniformBookmark
    {
        public const string BOOKMARK_五_B = "五_B";
    }

    /// <summary>Messages of the Jalnolix screens.</summary>
    public static class BusinessMessage
    {
        public const string BussMsg_008 = "所选文件不是本工具生成的投标文件，无法参考数据！";
    }

    /// <summary>Flag values (as numbers) of IsCheckBox, IsUpdateTableTitle and Identity.</summary>
    public enum IsCheckBox
    {
        No = 0,
        Yes = 1,
    }

    /// <summary>Field kinds (ValidateInfo.Type, by name).</summary>
    public enum DataType
    {
        CheckBox,
    }

    /// <summary>Field code of the project name.</summary>
    public static class Mk
    {
        public const string I_Name = "I_Name";
    }

    /// <summary>Config attribute holding the template version.</summary>
    public static class Att
    {
        public const string Att_Ver = "Ver";
    }

    /// <summary>Id of bid table 8 (other projects).</summary>
    public static class Str
    {
        public const string _8 = "8";
    }
}
