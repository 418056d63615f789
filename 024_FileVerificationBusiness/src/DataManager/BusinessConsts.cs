namespace FileVerification.Business
{
    /// <summary>
    /// File names and XML attribute names of a project archive (ProjectFileManager, ConfigInfoManager) and
    /// names the bid side compares with. Where the data service that writes the archive names a file or
    /// attribute (BaseDataWriteService, the view models saving config.xml) the value is that name; the others
    /// hold their own name.
    /// </summary>
    public static class Consts
    {
        public const string CJGCZYJLXX = "CJGCZYJLXX";
        public const string ColuValue = "ColuValue";
        public const string Colu_2 = "Colu_2";
        public const string DELETENUM = "DELETENUM";
        public const string ENGNTDESKEY = "ENGNTDESKEY";
        public const string FILE_EXTENSION = ".bill";
        public const string FILE_SRC_BACK = "FILE_SRC_BACK";
        public const string FILE_SRC_BID_WORD = "FILE_SRC_BID_WORD";
        public const string FILE_SRC_TEMPLATE1 = "FILE_SRC_TEMPLATE1";
        public const string FILE_SRC_USERED_DIR = "FILE_SRC_USERED_DIR";
        public const string FILE_SRC_XML = "config.xml";
        public const string FILE_SRC_XML_DATA = "FileInfo.xml";
        public const string FZRYSB = "FZRYSB";
        public const string GCBGLRYSB = "GCBGLRYSB";
        public const string JZDRYSZB = "JZDRYSZB";
        public const string NoticeFengKuai = "NoticeFengKuai";
        public const string NoticeFourStrs = "NoticeFourStrs";
        public const string NoticeOneStrs = "NoticeOneStrs";
        public const string NoticeThreeStrs = "NoticeThreeStrs";
        public const string NoticeTowStrs = "NoticeTowStrs";
        public const string NoticeZhangKuai = "NoticeZhangKuai";
        public const string PRJENGNTTBLKEY = "PRJENGNTTBLKEY";
        public const string QYJGRYXX = "QYJGRYXX";
        public const string XML_ATRRIBUTE_CONFIGNAME = "备标投标器模板号";
        public const string XML_ATRRIBUTE_CREATESOFTVERSION = "CreateSoftVersion";
        public const string XML_ATRRIBUTE_INSUTRY = "industryName";
        public const string XML_ATRRIBUTE_ISCUSTEDIT = "IsCustEditTemplate";
        public const string XML_ATRRIBUTE_ISEDITVISIBLE = "XML_ATRRIBUTE_ISEDITVISIBLE";
        public const string XML_ATRRIBUTE_ISNORMALTYPE = "XML_ATRRIBUTE_ISNORMALTYPE";
        public const string XML_ATRRIBUTE_MUSTVERSION = "XML_ATRRIBUTE_MUSTVERSION";
        public const string XML_ATRRIBUTE_NEWINSUTRY = "XML_ATRRIBUTE_NEWINSUTRY";
        public const string XML_ATRRIBUTE_RICHVERSION = "XML_ATRRIBUTE_RICHVERSION";
        public const string XML_ATRRIBUTE_TEMPLATENAME = "XML_ATRRIBUTE_TEMPLATENAME";
        public const string XML_ATRRIBUTE_TEMPLATETYPE = "模板号";
        public const string XML_ATRRIBUTE_TYPE = "自定义模板类型";
        public const string XML_ATRRIBUTE_URL = "XML_ATRRIBUTE_URL";
        public const string XML_ATRRIBUTE_VERSION = "标准版本号";
        public const string XML_NODEPATH_BASEINFOTABLE = "XML_NODEPATH_BASEINFOTABLE";
        public const string ZBCHMCKEY = "ZBCHMCKEY";
        public const string ZZFZRYXX = "ZZFZRYXX";
        /// <summary>Code of the signature table the bid side keeps out of the specialized tables (the code the other regions test).</summary>
        public const string XY_CONST_TABK_QM = "32138";
        /// <summary>Grades of the asset qualification field (甲级, 乙级) and the validate types they switch the drainage field to.</summary>
        public const string Amj1 = "甲级";
        public const string Ayi2 = "乙级";
        public const string ValidateJs = "ValidateJs";
        public const string ValidateAllow = "ValidateAllow";
    }

    /// <summary>
    /// Name, temporary suffix and password of the encrypted history file (DataHistoryManager).
    /// Nothing in the suite fixes them, so the name and password hold their own name.
    /// </summary>
    public static class FileConstant
    {
        public const string Cg_Encrypt = "Cg_Encrypt";
        public const string Cg_Filename = "Cg_Filename";
        public const string TempFile_Suffix = ".tmp";
    }

    /// <summary>
    /// Node names of the base-information configuration and the text of a ticked box (ProjectInfoManager).
    /// The node names hold their own name.
    /// </summary>
    public static class BaseConstants
    {
        public const string BX_NODE = "BX_NODE";
        public const string SECTION_NODE = "SECTION_NODE";
        public const string TRUE = "true";
    }

    /// <summary>
    /// Type id of the manual-document template configuration (ConfigInfoManager); it holds its own name.
    /// </summary>
    public static class SysPreDefine
    {
        public const string TemplateConfigTypeId = "TemplateConfigTypeId";
    }

    /// <summary>
    /// Keys, reply code and JSON templates of the cost-platform posts (TorreTecManager). No other file fixes
    /// them: keys and code hold their own name, each template is an empty JSON object the callers fill.
    /// </summary>
    public static class ConstManager
    {
        public const string FSKeyZbjsxx = "FSKeyZbjsxx";
        public const string FSKey_YljxViewUrlList = "FSKey_YljxViewUrlList";
        public const string FSKey_YljxXgptAttachList = "FSKey_YljxXgptAttachList";
        public const string GTSendInfoTemplate = "{}";
        public const string GtAcceptCode = "GtAcceptCode";
        public const string TbqdwjTemplate = "{}";
        public const string YgjjSbDataTemplate = "{}";
    }

    /// <summary>
    /// JSON property names of the contract and price posts (TorreTecManager); each holds its own name, but
    /// JgJsonData, the key BuildHtPayload writes.
    /// </summary>
    public static class JsonKeys
    {
        public const string Attachs = "Attachs";
        public const string HtDoc = "HtDoc";
        public const string IsFinalVersion = "IsFinalVersion";
        public const string Jbxx = "Jbxx";
        public const string JgJsonData = "content";
        public const string JosnTemplateType = "JosnTemplateType";
        public const string Xmmc = "Xmmc";
    }

    /// <summary>
    /// File names, under the project folder, of the files the cost-platform posts read (TorreTecManager);
    /// each holds its own name.
    /// </summary>
    public static class TemplateFileNameMapping
    {
        public const string BidderHtDoc = "BidderHtDoc";
        public const string BidderInfoXml = "BidderInfoXml";
        public const string JgJsonPath = "JgJsonPath";
    }

    /// <summary>
    /// Font name the contract table cells are set to (TorreTecManager); it holds its own name.
    /// </summary>
    public static class ColHandlerCommon
    {
        public const string COL_HANDLER_COLUMN_NAME61953 = "COL_HANDLER_COLUMN_NAME61953";
    }

    /// <summary>
    /// Base-information file, under the application folder, that keeps the tenderers and agents
    /// (ProjectInfoManager.SaveZbrAndZbdlInfo); the same file the environment names as
    /// TenderBaseInfoConfigXmlPath.
    /// </summary>
    public static class ViewConstants
    {
        public const string CONFIG_DATA_XML_PATHS = @"TenderDocument\招标书基础信息.xml";
    }
}
