namespace FileVerification.WPF.Bid.ViewModel.Areas.JaltaLin
{
    /// <summary>
    /// Names, file names and folder names the bid side of this region compares with. It stands before the
    /// global StringResources namespace for this region's files. File extensions are lower case, as the
    /// import compares them after ToLower.
    /// </summary>
    internal static class StringResources
    {
        /// <summary>
        /// Display texts compared with field values; they are not booleans.
        /// </summary>
        public const string Global_Yes = "是";
        public const string Global_No = "否";
        /// <summary>
        /// These two differ only in case. In an ordinal comparison they are not interchangeable.
        /// </summary>
        public const string Global_YesText = "true";
        public const string Global_Checked = "True";
        public const string Global_Id = "Id";
        public const string Global_NameAttr = "Name";
        public const string Global_FileInfo = "FileInfo";
        /// <summary>
        /// A single backslash, so paths built with it are Windows paths.
        /// </summary>
        public const string Global_FileSeparater = @"\";
        public const string Global_ZbrInfo = "投标人信息";
        public const string Global_ZbrInfoCode = "ZbrInfo";
        public const string Global_IsSupplementTender = "是否补充投标";
        public const string Global_FilePackageType = "PackageType";
        public const string Global_PackageFileInfo = "PackageFileInfo";
        public const string Global_EbiderParaVersion = "EbiderPara";
        public const string Global_NetworkEngine = "NetworkEngine";
        public const string Global_ProjectEvaluationEngine = "ProjectEvaluationEngine";
        /// <summary>
        /// The value reads ProjectReferenceEngine while the member is spelled differently, so
        /// search by value as well as by name.
        /// </summary>
        public const string Global_ProjectReferenceEngive = "ProjectReferenceEngine";
        public const string Global_ProjectReferenceEngineTemplate = "ProjectReferenceEngineTemplate";
        /// <summary>
        /// Lower case, since the import compares after ToLower. An upper-case letter here would
        /// never match.
        /// </summary>
        public const string Global_FileExtension_Bpjg = ".bpjg";
        public const string Global_FileExtension_Sbhzdb = ".sbhzdb";
        public const string Global_FileExtension_Gzbp = ".gzbp";
        public const string Global_FileExtension_Gzbt = ".gzbt";
        public const string Global_FileExtension_Package = ".package";
        public const string Global_FileExtension_TenderPackage = ".tenderpackage";
        public const string ConfigFile_ConfigFile = "config.xml";
        /// <summary>
        /// Lists the same four extensions as the Global_FileExtension constants. Add a new reuse
        /// type to both.
        /// </summary>
        public const string ProjectReuse_FileFilter = "复用文件(*.bpjg;*.sbhzdb;*.gzbp;*.gzbt)|*.bpjg;*.sbhzdb;*.gzbp;*.gzbt";
        /// <summary>
        /// Folder names end in a backslash so callers can append file names directly.
        /// </summary>
        public const string ProjectReuse_TempFolder = @"Temp\";
        /// <summary>
        /// Same text as ConfigFile_ConfigFile but a separate member. Changing one leaves the other.
        /// </summary>
        public const string ProjectReuse_TenderFileConfig = "config.xml";
        public const string ProjectReuse_CheckConfigFile = "CheckConfig.xml";
        public const string ProjectReuse_PackageFolder = @"Package\";
        public const string ProjectReuse_TenderFileFolder = @"TenderFile\";
        public const string ProjectReuse_FormatErrorTip = "文件格式不正确，请选择正确的复用文件！";
        public const string ProjectReuse_ZgysWorkerSpecifiedRequirement = "是否有特定要求";
        public const string ProjectReuse_ZgysWorkerSpecialRequirementContent = "特定要求内容";
        public const string ProjectReuse_ZgysWorkerUnit = "单位";
        public const string ProjectReuse_ZgysConsultTenderFileAndTender = "咨询招标文件及招标";
        public const string ProjectReuse_ZgysConsultTenderFileAndTenderDesc = "咨询招标文件及招标说明";
        public const string ProjectTableGridViewCol_IsAcceptConsortium = "是否接受联合体";
        public const string StPackageType_TenderFileType = "TenderFileType";
        public const string AjaxFileVerHandler_WorkerInfo = "人员信息";
        public const string ZgysValidate_WebProSpecParamLimit = "是否限制参数";
        public const string ZgysValidate_BidAgencyAddress = "招标代理地址";
        public const string ZgysValidate_Addr = "招标人地址";
        public const string VmBuss_Address = "Address";
        public const string VmBuss_BidderInfo = "BidderInfo";
        public const string VmBuss_Version = "Version";
        public const string VmBuss_TenderFile = "TenderFile";
        public const string VmBuss_ValidateZbk = @"ValidateZbk\";
        public const string VmBuss_EbidZip = ".EBID";
        /// <summary>
        /// A search pattern with a wildcard, not a bare extension.
        /// </summary>
        public const string VmBuss_PkgZip = "*.pkg";
    }

    /// <summary>Bookmark, click keys and column letters of the consortium agreement tables.</summary>
    public static class ViewModelConstants
    {
        /// <summary>
        /// Same string as ProjectTabCode.联合体协议, in a separate class.
        /// </summary>
        public const string 联合体协议 = "联合体协议";
        public const string TableId = "tableId";
        public const string RowId = "rowId";
        /// <summary>
        /// Column letters, upper case, including the two-letter AC.
        /// </summary>
        public const string ExcelCol_C = "C";
        public const string ExcelCol_D = "D";
        public const string ExcelCol_V = "V";
        public const string ExcelCol_W = "W";
        public const string ExcelCol_AC = "AC";
    }

    /// <summary>Codes of the tables that refer to a consortium agreement.</summary>
    public static class ProjectTabCode
    {
        public const string 联合体协议 = "联合体协议";
        public const string 监狱企业证明文件 = "监狱企业证明文件";
        public const string 资格业绩 = "资格业绩";
        public const string 小型微型企业证明文件 = "小型微型企业证明文件";
        public const string 残疾人福利性单位声明 = "残疾人福利性单位声明";
    }

    /// <summary>Column keys of the bidder rows, used by name (ToString).</summary>
    public enum SysKey
    {
        /// <summary>
        /// Used by ToString, so renaming a member changes the key text it matches.
        /// </summary>
        投标人名称规范,
        投标人统一社会信用代码,
        投标人单位法定代表人姓名,
        投标人单位法定代表人身份证号,
        投标人全称
    }

    /// <summary>WordMark, BookMark and Name values that sort the prequalification tables into their groups.</summary>
    public static class FZGYS_Helper
    {
        public const string Test = "Test";
        public const string MLBStreet = "MLBStreet";
        public const string Test3 = "Test3";
        public const string Test4 = "Test4";
    }

    /// <summary>ValidateInfo.IsShowInWordTable of a column left out of the Word table.</summary>
    public static class OperaticsConstant
    {
        /// <summary>
        /// Lower-case "false", unlike bool.ToString(), which gives "False".
        /// </summary>
        public const string FALSE = "false";
    }
}
