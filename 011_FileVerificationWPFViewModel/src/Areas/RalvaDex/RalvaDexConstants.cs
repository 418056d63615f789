namespace FileVerification.WPF.ViewModel.Areas.RalvaDex
{
    /// <summary>
    /// Element and relation names of the tender bill file BillFileOperator_RalvaDex reads; nothing in
    /// the suite fixes them, so each holds its own name.
    /// </summary>
    public static class XMLConst
    {
        public const string Coo5_work___file_rel_type__undefined__ = "Coo5_work___file_rel_type__undefined__";
        public const string Ie7agpqvw = "Ie7agpqvw";
        public const string NI1_am = "NI1_am";
        public const string NI1_ameu = "NI1_ameu";
        public const string NI1_e = "NI1_e";
        public const string NI1_name = "NI1_name";
        public const string No108vqvw = "No108vqvw";
        public const string Px_leb_lp_ep9e = "Px_leb_lp_ep9e";
        public const string Qucr3rfidojuChYPMgdBKP = "Qucr3rfidojuChYPMgdBKP";
        public const string UMCnsWJPjLlwpcu8 = "UMCnsWJPjLlwpcu8";
        public const string Uzpjq205al = "Uzpjq205al";
        public const string Uzpjq2_repem_orde2htt = "Uzpjq2_repem_orde2htt";
        public const string Uzpjq_repem___em1gyp__c = "Uzpjq_repem___em1gyp__c";
        public const string Y_UxonsKUU7YyEmMlElq = "Y_UxonsKUU7YyEmMlElq";
        public const string _030788M9NWXQI5AdsxWVv = "_030788M9NWXQI5AdsxWVv";
        public const string _1c00000030801 = "_1c00000030801";
        public const string _2LJLNUVWJukG0qTL = "_2LJLNUVWJukG0qTL";
        public const string _2Q5KXUY0TLYAR0S = "_2Q5KXUY0TLYAR0S";
        public const string _30796E5054CL = "_30796E5054CL";
        public const string _30796E5071MA = "_30796E5071MA";
        public const string _3QHGXLT31L757 = "_3QHGXLT31L757";
        public const string _CV31YP8Z22CPPRTMLYVS = "_CV31YP8Z22CPPRTMLYVS";
        public const string _KL3QH8K527NJKZQ = "_KL3QH8K527NJKZQ";
        public const string _KOC16570F217YJ = "_KOC16570F217YJ";
        public const string _VYMYEV5FLVYJTDwy2GKVZ = "_VYMYEV5FLVYJTDwy2GKVZ";
        public const string _gcgaikuang = "_gcgaikuang";
    }

    /// <summary>
    /// Bill-item owner flags and the texts they map to (BillFileOperator_RalvaDex), and the code of the
    /// project table the bill updates; each holds its own name.
    /// </summary>
    public static class GLOBAL_CONST
    {
        public const string FBPERSON_SUPPLIER = "FBPERSON_SUPPLIER";
        public const string FBPERSON_CLIENT = "FBPERSON_CLIENT";
        public const string FBPERSON_FREE = "FBPERSON_FREE";
        public const string Supplier = "Supplier";
        public const string CLIENT = "CLIENT";
        public const string FREE = "FREE";
        public const string PROJECT_TABLE_ZYGCZGJ = "PROJECT_TABLE_ZYGCZGJ";
    }

    /// <summary>
    /// Table and item names WordEditVmBuss_RalvaDex builds the word tables by; each holds its own name,
    /// as the region's other table names (compared with ProjectTable.Name) do.
    /// </summary>
    public static class Define
    {
        public const string 中小企业声明函表格 = "中小企业声明函表格";
        public const string 主要合作机构 = "主要合作机构";
        public const string 主要营业收入情况 = "主要营业收入情况";
        public const string 从业人员表及收入情况表格名称 = "从业人员表及收入情况表格名称";
        public const string 十大客户 = "十大客户";
        public const string 基本情况及获奖情况表格名称 = "基本情况及获奖情况表格名称";
        public const string 小微型企业声明函 = "小微型企业声明函";
        public const string 属于小型微型企业专门信息表名称 = "属于小型微型企业专门信息表名称";
        public const string 汇总列表名称 = "汇总列表名称";
        public const string 福建专标_主要营业收入情况表格名称 = "福建专标_主要营业收入情况表格名称";
        public const string 福建专标_十大客户表格名称 = "福建专标_十大客户表格名称";
        public const string 细分行业 = "细分行业";
        public const string 资金支持情况_无论是否补缺 = "资金支持情况_无论是否补缺";
        public const string 资金支持情况_考虑补缺增加 = "资金支持情况_考虑补缺增加";
    }

    /// <summary>
    /// Tag of a project item whose sub-industry carries no tag (the industry tables are then shown).
    /// </summary>
    public static class 行业TAG
    {
        public const string 无TAG = "无TAG";
    }

    /// <summary>
    /// Bookmarks of the tables built by the ladder check as info and table dictionaries.
    /// </summary>
    public static class LadderVerifyHelper
    {
        public const string Buss_InfoDicBookmark = "Buss_InfoDicBookmark";
        public const string Buss_TableDicBookmark = "Buss_TableDicBookmark";
    }

    /// <summary>
    /// Check entries of CheckAndVerifyFileBuss_RalvaDex: what they show and where they locate.
    /// </summary>
    public static class WordLocationConst
    {
        public const string 折现比率 = "折现比率";
        public const string 会议纪要参会人员表名称 = "会议纪要参会人员表名称";
    }

    /// <summary>
    /// Template version from which an XYBJYLBJCN attachment is no longer packed; it is written as the
    /// region's other version marks are ("1.356").
    /// </summary>
    public static class OperatorNoConfig
    {
        public const string VERSION_1_450 = "1.450";
    }

    /// <summary>
    /// Table whose contacts' ID numbers CheckAndVerifyFileBuss_RalvaDex checks.
    /// </summary>
    public static class InfoCheckConfig
    {
        public const string SPECIALIZED_PSGH = "SPECIALIZED_PSGH";
    }

    /// <summary>
    /// Config nodes MainVmBuss_RalvaDex reads the technical evaluation from.
    /// </summary>
    public static class InitConfig
    {
        public const string ConfigNode_TechEvaluateRelyOn = "ConfigNode_TechEvaluateRelyOn";
        public const string ConfigNode_TechEvaluateItem = "ConfigNode_TechEvaluateItem";
    }

    /// <summary>
    /// The config file a project is opened with, under its base folder (as ProjectFileManager names it).
    /// </summary>
    public static class FilePathHelper
    {
        public const string OpenConfigFile = FileVerification.Business.Consts.FILE_SRC_XML;
    }

    /// <summary>
    /// Template version from which a file is a standard contract text (no contract is assembled).
    /// </summary>
    public static class FileVerificationConmon
    {
        public const string StandardFileVersion = "StandardFileVersion";
    }

    /// <summary>
    /// Template folders a reused file is read against (MainVmBuss_RalvaDex.ReadProjectDataFormFile).
    /// </summary>
    public enum TemplateVersion
    {
        FB,
        DD,
        DDSP
    }

    /// <summary>
    /// Project item id of the branch name (its presence marks a branch project).
    /// </summary>
    public static class ProjectNumberInfoId
    {
        public const string 分部名称 = "分部名称";
    }

    /// <summary>
    /// Tables a project item or table belongs to. A branch import takes the items of tables "3" and
    /// "4" and the tables of these two, so they are 3 and 4.
    /// </summary>
    public enum ProjectBelongTable
    {
        项目规范表 = 3,
        合同段表 = 4
    }

    /// <summary>
    /// Name and grouping of the staff-change items opened from the table bookmarks.
    /// </summary>
    public static class VMessage
    {
        public const string RalvaDex_Ygbg = "RalvaDex_Ygbg";
    }
}
