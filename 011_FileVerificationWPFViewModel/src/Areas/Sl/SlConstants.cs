namespace FileVerification.WPF.ViewModel.Areas.Sl
{
    /// <summary>
    /// Select types, XML names, evaluation flags and field codes the region's project-info and word
    /// editing read. Name and Choice are the config's attribute and element names; Yes is the value a
    /// ticked item holds (the region stores "是", as MainVmBuss_Sl does); the others hold their own name.
    /// </summary>
    public static class ZJConstant
    {
        public const string Choice = "Choice";
        public const string EpJjfxScoreField = "EpJjfxScoreField";
        public const string EpJjfxScoreField1 = "EpJjfxScoreField1";
        public const string EvaluateField = "EvaluateField";
        public const string EvaluateFlag = "EvaluateFlag";
        public const string Jgdbfsc = "Jgdbfsc";
        public const string Name = "Name";
        public const string PbbfFaZu = "PbbfFaZu";
        public const string Pbbf_Pbbffs_1 = "Pbbf_Pbbffs_1";
        public const string Pbbf_Pbbffs_1_yellow = "Pbbf_Pbbffs_1_yellow";
        public const string Pbbf_Pbbffs_1yg = "Pbbf_Pbbffs_1yg";
        public const string Pbbf_Pbbffs_2 = "Pbbf_Pbbffs_2";
        public const string Pbbf_Pbbffs_3 = "Pbbf_Pbbffs_3";
        public const string Pbbf_Pbbffs_4 = "Pbbf_Pbbffs_4";
        public const string PrjType = "PrjType";
        public const string SgPrcScoreField = "SgPrcScoreField";
        public const string SgPrcScoreField1 = "SgPrcScoreField1";
        public const string Sgjstjpj = "Sgjstjpj";
        public const string StjisgLx = "StjisgLx";
        public const string XMWBPXGF = "XMWBPXGF";
        public const string YCBJFX_A = "YCBJFX_A";
        public const string YCBJFX_Yes = "YCBJFX_Yes";
        public const string Yes = "是";
        public const string ZjKzfs = "ZjKzfs";
        public const string ZtCbdb = "ZtCbdb";
        public const string ZtJjfxScoreField = "ZtJjfxScoreField";
        public const string ZtPbbfFaZu = "ZtPbbfFaZu";
        public const string ZtPbbfFaZu1 = "ZtPbbfFaZu1";
        public const string ZtPbbfLeix = "ZtPbbfLeix";
        public const string ZtSgjsScoreField = "ZtSgjsScoreField";
        public const string ZtYcbjfx = "ZtYcbjfx";
        public const string Zxgf = "Zxgf";
        public const string ZynrShuru = "ZynrShuru";
    }

    /// <summary>
    /// Field codes and names, table names, validate types and values of the region's word fields.
    /// A ticked check box holds "是" and an unticked one "否" (the region's stored values); the others
    /// hold their own name.
    /// </summary>
    public static class Am
    {
        public static class BaseInfo
        {
            public const string FIELDCODE_BLZKXMC = "FIELDCODE_BLZKXMC";
            public const string FIELDCODE_QTLXJJ = "FIELDCODE_QTLXJJ";
            public const string FIELDCODE_STFWDTLXXX = "FIELDCODE_STFWDTLXXX";
            public const string FIELDCODE_XGWDBH = "FIELDCODE_XGWDBH";
            public const string FIELDCODE_XXZSZ = "FIELDCODE_XXZSZ";
            public const string FIELDCODE_ZBR = "FIELDCODE_ZBR";
            public const string FIELDCODE_ZHCB = "FIELDCODE_ZHCB";
            public const string FIELDCODE_ZLXM = "FIELDCODE_ZLXM";
            public const string FIELDCODE_ZZSMC = "FIELDCODE_ZZSMC";
            public const string FIELDNAME_BLZKXMC = "FIELDNAME_BLZKXMC";
            public const string FIELDNAME_JSY = "FIELDNAME_JSY";
            public const string FIELDNAME_XGWDBH = "FIELDNAME_XGWDBH";
            public const string FIELDNAME_ZHCB = "FIELDNAME_ZHCB";
            public const string FIELDNAME_ZLXM = "FIELDNAME_ZLXM";
            public const string WordFieldValue_No = "否";
            public const string WordFieldValue_Yes = "是";
            public const string 七张附表_大写数字0 = "七张附表_大写数字0";
        }

        public static class SplitFlag
        {
            public const string Combination = "Combination";
        }

        public static class Table
        {
            public const string DesignTeamworker = "DesignTeamworker";
            public const string ProjInfo = "ProjInfo";
            public const string SurTeamWorker = "SurTeamWorker";
            public const string 六张附表1 = "六张附表1";
            public const string 六张附表2 = "六张附表2";
            public const string 六张附表3 = "六张附表3";
            public const string 六张附表4 = "六张附表4";
            public const string 六张附表5 = "六张附表5";
            public const string 六张附表6 = "六张附表6";
            public const string 六张附表7 = "六张附表7";
            public const string 六张附表8 = "六张附表8";
            public const string 六张附表9 = "六张附表9";
        }

        public static class Type
        {
            public const string Checkbox = "Checkbox";
            public const string Combobox = "Combobox";
            public const string Date = "Date";
            public const string DateTime = "DateTime";
            public const string InputCheckbox = "InputCheckbox";
            public const string InputRadio = "InputRadio";
            public const string String = "String";
            public const string Word = "Word";
        }

        public static class ZZ7
        {
            public const string 勘察单位驻场 = "勘察单位驻场";
            public const string 开工条件 = "开工条件";
            public const string 开工条件批示 = "开工条件批示";
        }

        public static class ZZBlank
        {
            public const string WordFieldValue_ShiDangZheng = "WordFieldValue_ShiDangZheng";
        }

    }

    /// <summary>
    /// Field and table codes of the preliminary-evaluation and quotation tables; each holds its own name.
    /// </summary>
    public static class An
    {
        public static class Cbpgh
        {
            public const string SFHQKGTJPS = "SFHQKGTJPS";
            public const string ZBSMFJ图纸 = "ZBSMFJ图纸";
            public const string ZBSMFJ清单 = "ZBSMFJ清单";
        }

        public static class Table
        {
            public const string BJFW = "BJFW";
            public const string FBF = "FBF";
            public const string XGJTBDWXXXXXX = "XGJTBDWXXXXXX";
            public const string XXZCODE = "XXZCODE";
            public const string ZHCBBBPGHZ = "ZHCBBBPGHZ";
            public const string ZLJGCLXX = "ZLJGCLXX";
        }

    }

    /// <summary>
    /// Table names and version marks WordEditVmBuss_Sl builds the word tables by; each holds its own name.
    /// </summary>
    public static class SysConstant
    {
        public const string S_TableName_Jsb_BiJiaNumSummary = "S_TableName_Jsb_BiJiaNumSummary";
        public const string S_TableName_Jsb_DetailEvaluate = "S_TableName_Jsb_DetailEvaluate";
        public const string S_TableName_Jsb_GZHZTable = "S_TableName_Jsb_GZHZTable";
        public const string S_TableName_RealName_1 = "S_TableName_RealName_1";
        public const string S_TableName_TableOfJZZB = "S_TableName_TableOfJZZB";
        public const string S_TableName_TableOfPackage1QuotedPriceList = "S_TableName_TableOfPackage1QuotedPriceList";
        public const string S_TableName_TableOfQuotedPriceList = "S_TableName_TableOfQuotedPriceList";
        public const string g_VersionOfSl_New = "g_VersionOfSl_New";
        public const string g_VersionOfUpdate_4_19 = "g_VersionOfUpdate_4_19";
    }

    /// <summary>
    /// Construction-scope and site-type values the project-info screen compares; each holds its own name.
    /// </summary>
    public static class DataConstants
    {
        public const string CONSTRUCTION_SCOPE = "CONSTRUCTION_SCOPE";
        public const string CONSTRUCTION_SCOPE_ANDUKONG = "CONSTRUCTION_SCOPE_ANDUKONG";
        public const string CONSTRUCTION_SCOPE_YUANXIANWUDIAN = "CONSTRUCTION_SCOPE_YUANXIANWUDIAN";
        public const string WEIXING_TYPE_BOTH = "WEIXING_TYPE_BOTH";
        public const string WEIXING_TYPE_GUIDAO = "WEIXING_TYPE_GUIDAO";
        public const string WEIXING_TYPE_NORMAL = "WEIXING_TYPE_NORMAL";
    }

    /// <summary>
    /// Config nodes and attributes of the evaluation data (the config's "Datas"/"Data" elements and
    /// their "Type"/"TitleNum" attributes), the item that marks a supplementary tender, and the section
    /// field and qualification table codes; the last ones hold their own name.
    /// </summary>
    public static class Define
    {
        public const string Datas = "Datas";
        public const string Data = "Data";
        public const string Type = "Type";
        public const string TitleNum = "TitleNum";
        public const string IsSupplementTender = "IsSupplementTender";
        public const string SectionType = "SectionType";
        public const string StandardIdFiledName = "StandardIdFiledName";
        public const string ZzTableCode2 = "ZzTableCode2";
        public const string ZzTableCode3 = "ZzTableCode3";
    }

    /// <summary>
    /// Folders under the program folder: the tender's work copy (DirTemp, as the other regions' checks
    /// use it) and the template files (FileTemplate, where ConfigInfoManager prepares them).
    /// </summary>
    public static class DataManager
    {
        public const string TempTenderDir = @"DirTemp\";
        public const string ProjectFileDir = "FileTemplate";
    }

    /// <summary>
    /// Extensions of the tender data workbook and of the archive copy the check packs.
    /// </summary>
    public static class DataBaseLibrary
    {
        public const string ExcelFileExtenionStrandard = ".xls";
        public const string ArcFileExtenion2007Standard = ".xlsx";
    }

    /// <summary>
    /// Config version up to which the attachment list offers the plain tender types.
    /// </summary>
    public static class UpdateVersionHelper
    {
        public const string BASE_SP_VERSION = "BASE_SP_VERSION";
    }
}

namespace FileVerification.WPF.ViewModel.Areas.Sl.VmBuss
{
    /// <summary>
    /// Bookmarks of the tables WordEditVmBuss_Sl handles apart from the generic ones; each holds its
    /// own name.
    /// </summary>
    public class BookmarkInfo
    {
        public string PrimaryBidderTableMark { get { return "PrimaryBidderTableMark"; } }

        public string AttachTable_JSBjbDetailEvaluate { get { return "AttachTable_JSBjbDetailEvaluate"; } }

        public string AttachTable_JSB_SGanZhuangF_detail { get { return "AttachTable_JSB_SGanZhuangF_detail"; } }

        public string AttachTable_JSB_SGanZhuangH_detail { get { return "AttachTable_JSB_SGanZhuangH_detail"; } }
    }
}
