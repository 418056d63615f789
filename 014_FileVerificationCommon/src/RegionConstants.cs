// Constant classes that region files name and nothing else defines. No writer elsewhere fixes
// their values, so each value is the member's own name.

namespace FileVerification.Common.Cpm
{
    /// <summary>
    /// Names read by Areas/QuavoVel/VmBuss/MainVmBuss_QuavoVel.cs.
    /// </summary>
    public static class WordBookmarkAttribute
    {
        /// <summary>
        /// Each value equals its name, so a lookup with one of these keys matches only an entry
        /// named exactly like the member, for example "SBHName".
        /// </summary>
        public const string W83HSHDJValue = "W83HSHDJValue";
        public const string DBBBH = "DBBBH";
        public const string SBHNumber = "SBHNumber";
        public const string W83DBBH = "W83DBBH";
        public const string W83ZBBH = "W83ZBBH";
        public const string SBHName = "SBHName";
        public const string SBH = "SBH";
        public const string SBHBeishu = "SBHBeishu";
        public const string HWBH = "HWBH";
        public const string FZSC = "FZSC";
        public const string ZBBH = "ZBBH";
        public const string TBMoney = "TBMoney";
    }

    /// <summary>
    /// Names read by Areas/QuavoVel/VmBuss/MainVmBuss_QuavoVel.cs.
    /// </summary>
    public static class DefaultCXKeys
    {
        /// <summary>
        /// Keys are compared as text; changing a value changes what a lookup finds.
        /// </summary>
        public const string SerialNoSmall = "SerialNoSmall";
        public const string SerialNoEdit = "SerialNoEdit";
        public const string AssessMoneyCapital = "AssessMoneyCapital";
    }

    /// <summary>
    /// Names read by Areas/QuavoVel/VmBuss/MainVmBuss_QuavoVel.cs.
    /// </summary>
    public static class DefaultInitProjectInfo
    {
        public const string AttachProject = "AttachProject";
        public const string BidSectionName = "BidSectionName";
        public const string BidSection = "BidSection";
        public const string ProjectNumber = "ProjectNumber";
        public const string LMBC = "LMBC";
    }

    /// <summary>
    /// Names read by Areas/QuavoVel/VmBuss/MainVmBuss_QuavoVel.cs.
    /// </summary>
    public static class BaseConstant
    {
        /// <summary>
        /// The values differ in kind. "a" + FileExtension_zip gives "a.zip", but "a" +
        /// FileExtension_txb gives "aFileExtension_txb", because only the zip and tb entries hold
        /// dotted extensions.
        /// </summary>
        public const string FileExtension_zip = ".zip";
        public const string FileExtension_gysw = "FileExtension_gysw";
        public const string XML_ATTRIBUTE_ALIAS = "XML_ATTRIBUTE_ALIAS";
        public const string BundleBidFileName = "BundleBidFileName";
        public const string FileExtension_tb = ".tb";
        public const string XML_NODE_ROOT = "XML_NODE_ROOT";
        public const string FileExtension_txb = "FileExtension_txb";
        /// <summary>
        /// Holds the same string as FileNameConst.TempDir. Used as a path, it names a relative
        /// directory called TempDir.
        /// </summary>
        public const string TempDir = "TempDir";
    }

    /// <summary>
    /// Names read by Areas/QuavoVel/VmBuss/MainVmBuss_QuavoVel.cs.
    /// </summary>
    public static class DefaultProjectTableDefineAttribute
    {
        public const string GoodsTable = "GoodsTable";
        public const string SectionTable = "SectionTable";
        public const string AssessStandardTable = "AssessStandardTable";
    }

    /// <summary>
    /// Names read by Areas/QuavoVel/VmBuss/MainVmBuss_QuavoVel.cs.
    /// </summary>
    public static class ProjectTableSystemKeys
    {
        /// <summary>
        /// The key carries no prefix, so any other table key with the same text is
        /// indistinguishable from it.
        /// </summary>
        public const string TableRowRequestDel = "TableRowRequestDel";
    }
}

namespace FileVerification.Common.Logger
{
    /// <summary>
    /// Names read by Areas/KcSj/VmBuss/WordEditVmBuss_KcSj.PrepareWordTable.cs.
    /// </summary>
    public static class TableCon
    {
        /// <summary>
        /// Comparisons by value are case sensitive, so qyryTable matches only the lower-case
        /// spelling.
        /// </summary>
        public const string Other = "Other";
        public const string ZgryTable = "ZgryTable";
        public const string VerifyTable = "VerifyTable";
        public const string Bjmxb = "Bjmxb";
        public const string SqrSituation = "SqrSituation";
        public const string KcOrSjXmrzrTable1 = "KcOrSjXmrzrTable1";
        public const string KcOrSjXmrzrTable2 = "KcOrSjXmrzrTable2";
        public const string LhtcydwzzfgTable = "LhtcydwzzfgTable";
        public const string BidderSqrSituation = "BidderSqrSituation";
        public const string SqrBasicInf = "SqrBasicInf";
        public const string qyryTable = "qyryTable";
    }

    /// <summary>
    /// Names read by Areas/RalvaDex/VmBuss/MainVmBuss_RalvaDex.CheckOtherMustDo.cs.
    /// </summary>
    public static class FileStructureConfigAttName
    {
        /// <summary>
        /// Attribute names here are plain words, so "Name" also equals any other constant whose
        /// value is "Name".
        /// </summary>
        public const string ConfigType = "ConfigType";
        public const string Name = "Name";
    }

    /// <summary>
    /// Names read by Areas/RalvaDex/VmBuss/MainVmBuss_RalvaDex.CheckOtherMustDo.cs.
    /// </summary>
    public static class FileStructureConfigAttValue
    {
        /// <summary>
        /// All six share the Evaluate_ prefix; a prefix test matches every one of them.
        /// </summary>
        public const string Evaluate_General = "Evaluate_General";
        public const string Evaluate_RowItem = "Evaluate_RowItem";
        public const string Evaluate_Tip = "Evaluate_Tip";
        public const string Evaluate_TipContent = "Evaluate_TipContent";
        public const string Evaluate_Tech = "Evaluate_Tech";
        public const string Evaluate_Special = "Evaluate_Special";
    }
}

namespace FileVerification.Common.Utils
{
    /// <summary>
    /// Names read by Areas/RalvaDexNormal/VmBuss/WordEditVmBuss_RalvaDexNormal.DetailTables.cs.
    /// </summary>
    public static class ConstConfig
    {
        /// <summary>
        /// Values are the identifiers themselves, not numbers or table names, so a key read from
        /// configuration must carry the same spelling.
        /// </summary>
        public const string CONST_NUMBER_EvalMethodName = "CONST_NUMBER_EvalMethodName";
        public const string CONST_NUMBER_ZHPF = "CONST_NUMBER_ZHPF";
        public const string SPECIALIZED_TAB_DETAILS = "SPECIALIZED_TAB_DETAILS";
        public const string CONST_PS_DETAIL_TABLE_NAME = "CONST_PS_DETAIL_TABLE_NAME";
        public const string PS_PJFS_PINGWEIINFO = "PS_PJFS_PINGWEIINFO";
        public const string PS_PJFS_CURRENT_ZWDW_PSYS = "PS_PJFS_CURRENT_ZWDW_PSYS";
        public const string PS_PJFS_CURRENT_ZWDW_IDX = "PS_PJFS_CURRENT_ZWDW_IDX";
        public const string PS_PJFS_CURRENT_ZWDW_ZWZYGWZC = "PS_PJFS_CURRENT_ZWDW_ZWZYGWZC";
        public const string PS_PJFS_CURRENT_ZWDW_ZWDWZY_IDX = "PS_PJFS_CURRENT_ZWDW_ZWDWZY_IDX";
        public const string PS_PJFS_OCI_INPUT_TYPE = "PS_PJFS_OCI_INPUT_TYPE";
        public const string PS_RESULT_TABLE_FILTER = "PS_RESULT_TABLE_FILTER";
        public const string CONST_SOURCE_JISUANJIENG = "CONST_SOURCE_JISUANJIENG";
        public const string PS_PJFS_CURRENT_ZWDW_PWH = "PS_PJFS_CURRENT_ZWDW_PWH";
        public const string PS_PJFS_CURRENT_ZWDW_PJBHG = "PS_PJFS_CURRENT_ZWDW_PJBHG";
        public const string CONST_NUMBER_WORD_SHI = "CONST_NUMBER_WORD_SHI";
        public const string PS_PJFS_PWSPHMD = "PS_PJFS_PWSPHMD";
        public const string PS_PJFS_PINGWEIINFO_SUB_NAME = "PS_PJFS_PINGWEIINFO_SUB_NAME";
        public const string PS_PJFS_PINGYUAN = "PS_PJFS_PINGYUAN";
        public const string PS_PJFS_PINGWEIINFO_SUB_NAME_PHSM = "PS_PJFS_PINGWEIINFO_SUB_NAME_PHSM";
        public const string PS_PJFS_PWHZZ = "PS_PJFS_PWHZZ";
    }
}

namespace FileVerification.Common.Enums
{
    /// <summary>
    /// Names read by Areas/TalnoVia/VmBuss/CheckAndVerifyFileBuss_TalnoVia.cs. Fail is the
    /// failure text the TalnoVia and QuavoVel check services write.
    /// </summary>
    public static class ProjectInfoConstants
    {
        /// <summary>
        /// Fail is the only member here whose value is not its name. Check results must carry
        /// exactly the text 不通过 to count as a failure.
        /// </summary>
        public const string Fail = "不通过";
        public const string Check = "Check";
        public const string Bid = "Bid";
        public const string Exception = "Exception";
    }

    /// <summary>
    /// Names read by Areas/TalnoVia/VmBuss/CheckAndVerifyFileBuss_TalnoVia.cs.
    /// </summary>
    public static class WordFieldConstants
    {
        /// <summary>
        /// Values equal the Chinese member names. 项目名称 here holds the same string as
        /// TableFieldNameConstants.项目名称.
        /// </summary>
        public const string 项目编号 = "项目编号";
        public const string 项目名称 = "项目名称";
        public const string 投标函投标保证金支付方式 = "投标函投标保证金支付方式";
        public const string 保证金缴纳情况表 = "保证金缴纳情况表";
    }

    /// <summary>
    /// Names read by Areas/IxreRa/VmBuss/WordEditVmBuss_IxreRa.GetZrjzstdzyrySqrSituation.cs.
    /// </summary>
    public static class DictConstants
    {
        /// <summary>
        /// Upper-case values match only upper-case keys.
        /// </summary>
        public const string REJECTDATAGRIDINEXCELARR = "REJECTDATAGRIDINEXCELARR";
        public const string NUMBER = "NUMBER";
    }

    /// <summary>
    /// Names read by Areas/TalnoVia/VmBuss/CheckAndVerifyFileBuss_TalnoVia.cs.
    /// </summary>
    public static class TableFieldNameConstants
    {
        public const string 标段编号 = "标段编号";
        public const string 项目名称 = "项目名称";
    }

    /// <summary>
    /// Names read by Areas/PelterixZgys/VmBuss/MainVmBuss_PelterixZgys.cs.
    /// </summary>
    public static class ConstFileNameExtension
    {
        /// <summary>
        /// These hold no leading dot; appending one to a file name adds the member name as text.
        /// </summary>
        public const string PrjFileExt = "PrjFileExt";
        public const string PkgFileExt = "PkgFileExt";
    }
}

namespace FileVerification.Common.Update
{
    /// <summary>
    /// Names read by Areas/Sj/VmBuss/MainVmBuss_Sj.cs.
    /// </summary>
    public static class FileNameConst
    {
        /// <summary>
        /// Values equal the names, so a path built from ConfigTemplateName or SjConfigDir is
        /// relative to the working directory.
        /// </summary>
        public const string FileDetailConfig = "FileDetailConfig";
        public const string FileType = "FileType";
        public const string TempDir = "TempDir";
        public const string FileExt = "FileExt";
        public const string BakFileExt = "BakFileExt";
        public const string BidderFileConfig = "BidderFileConfig";
        public const string BakMatchFileExt = "BakMatchFileExt";
        public const string SelrivikExportFileConfig = "SelrivikExportFileConfig";
        public const string ConfigTemplateName = "ConfigTemplateName";
        public const string SjConfigDir = "SjConfigDir";
        public const string A2UpgradeMapper = "A2UpgradeMapper";
        public const string NodeApplication = "NodeApplication";
        public const string NodeFileAdditionalTable = "NodeFileAdditionalTable";
    }

    /// <summary>
    /// Names read by Areas/Sj/VmBuss/MainVmBuss_Sj.cs.
    /// </summary>
    public static class TenderFieldNameConst
    {
        /// <summary>
        /// IsSupplementTender also appears in WordFieldNameConst with the same value, so both read
        /// the same field.
        /// </summary>
        public const string IsSupplementTender = "IsSupplementTender";
        public const string ProjectUid = "ProjectUid";
        public const string IsAssociateADProject = "IsAssociateADProject";
        public const string IsAddition = "IsAddition";
        public const string BidType = "BidType";
        public const string IsSubmit = "IsSubmit";
    }

    /// <summary>
    /// Names read by Areas/Sj/VmBuss/MainVmBuss_Sj.cs.
    /// </summary>
    public static class TenderFieldValueConst
    {
        /// <summary>
        /// Flags are single upper-case letters; "y" or "n" do not match.
        /// </summary>
        public const string Y = "Y";
        public const string N = "N";
    }

    /// <summary>
    /// Names read by Areas/Jalnolix/VmBuss/MainVmBuss_Jalnolix.cs, Areas/Sj/VmBuss/MainVmBuss_Sj.cs.
    /// </summary>
    public static class VersionConst
    {
        /// <summary>
        /// Values are identifiers, not version numbers. Only equality is meaningful, since ordinal
        /// order mixes the upper-case and mixed-case spellings.
        /// </summary>
        public const string VERSION_7_3_1 = "VERSION_7_3_1";
        public const string VERSION_7_3_2 = "VERSION_7_3_2";
        public const string VERSION_7_4_1 = "VERSION_7_4_1";
        public const string Version1_11_0 = "Version1_11_0";
        public const string Version1_13_0 = "Version1_13_0";
        public const string Version1_14_0 = "Version1_14_0";
    }

    /// <summary>
    /// Names read by Areas/Sj/VmBuss/MainVmBuss_Sj.cs.
    /// </summary>
    public static class NodeAttNameConst
    {
        /// <summary>
        /// The value keeps the member's spelling, ApplictionType.
        /// </summary>
        public const string ApplictionType = "ApplictionType";
        public const string NodeType = "NodeType";
        public const string Id = "Id";
    }

    /// <summary>
    /// Names read by Areas/Sj/VmBuss/MainVmBuss_Sj.cs.
    /// </summary>
    public static class WordFieldNameConst
    {
        public const string IsSupplementTender = "IsSupplementTender";
    }
}

namespace FileVerification.Common.Tree
{
    /// <summary>
    /// Names read by Areas/RalvaDex/VmBuss/MainVmBuss_RalvaDex.cs, Areas/Jalnolix/PrimaryEvaluateTableViewModel.cs.
    /// </summary>
    public static class ConstString
    {
        /// <summary>
        /// Only UpdateType_ebid and UpdateType_ssl hold dotted extensions. UpdateType_zip and
        /// UpdateType_rar hold their own names, so extension tests against them match literal text
        /// only.
        /// </summary>
        public const string BidderInfoXml = "BidderInfoXml";
        public const string TempUnzipPathSuff = "TempUnzipPathSuff";
        public const string UpdateType_zip = "UpdateType_zip";
        public const string UpdateType_rar = "UpdateType_rar";
        public const string ProjectData = "ProjectData";
        public const string UpdateType_ebid = ".ebid";
        public const string TechTempalteDir = "TechTempalteDir";
        public const string CachedKeyXmlName = "CachedKeyXmlName";
        public const string UpdateType_ssl = ".ssl";
        public const string SslTemplateDir = "SslTemplateDir";
        public const string NoFile = "NoFile";
    }
}
