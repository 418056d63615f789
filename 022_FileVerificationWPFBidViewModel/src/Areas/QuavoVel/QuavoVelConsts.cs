using System.Collections.Generic;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.QuavoVel
{
    /// <summary>Element and attribute names of the QuavoVel bidder bill file; each is its own name.</summary>
    public static class BIDDER
    {
        public const string BIDCOMPILEFEERATE = "BIDCOMPILEFEERATE";
        public const string PROJECTSUMMARY = "PROJECTSUMMARY";
        public const string PROJECTSUMMARY_PROJECTNAME = "PROJECTSUMMARY_PROJECTNAME";
        public const string FLTable = "FLTable";
        public const string FLTableBody = "FLTableBody";
        public const string TOTAL = "TOTAL";
        public const string TOTAL_ALLMONEY = "TOTAL_ALLMONEY";
        public const string TOTAL_COMPTEPRICETAXRATETEXT = "TOTAL_COMPTEPRICETAXRATETEXT";
        public const string TOTAL_FAIRTOTAL = "TOTAL_FAIRTOTAL";
        public const string TOTAL_MEASUREGROUPTEXT = "TOTAL_MEASUREGROUPTEXT";
        public const string TOTAL_MEASUREITEMTOTAL = "TOTAL_MEASUREITEMTOTAL";
        public const string TOTAL_NORMFEEGROUPTEXT = "TOTAL_NORMFEEGROUPTEXT";
        public const string TOTAL_OTHERITEMGROUPTEXT = "TOTAL_OTHERITEMGROUPTEXT";
        public const string TOTAL_PROFESSMEASUREGROUPTEXT = "TOTAL_PROFESSMEASUREGROUPTEXT";
        public const string TOTAL_TAXTEXT = "TOTAL_TAXTEXT";
        public const string TOTAL_TOTALOTHER = "TOTAL_TOTALOTHER";
        public const string TOTAL_TOTALOTHERROW = "TOTAL_TOTALOTHERROW";
        public const string TOTAL_TOTALOTHERROW_CONTENT = "TOTAL_TOTALOTHERROW_CONTENT";
        public const string TOTAL_TOTALOTHERROW_NAME = "TOTAL_TOTALOTHERROW_NAME";
    }

    /// <summary>Bookmarks of the QuavoVel bid tables.</summary>
    public static class BookMarkType
    {
        public const string BM_中以文对照表 = "中以文对照表";
        public const string BM_主要材料明细清单表 = "主要材料明细清单表";
        public const string CB_第二章BookMark = "第二章";
    }

    /// <summary>Bookmarks and field identities the QuavoVel edit screens switch on.</summary>
    public static class BidWordMarkName
    {
        public const string 管理局及厂家 = "管理局及厂家";
        public const string 合格供应商 = "合格供应商";
        public const string 生命周期安全文件 = "生命周期安全文件";
        public const string 供应商基本信息 = "供应商基本信息";
        public const string 附件 = "附件";
        public const string RequirementsOfCert = "RequirementsOfCert";
        public const string SafetyRequirements = "SafetyRequirements";
        public const string IsSafetyProofreadingOrAttestation = "IsSafetyProofreadingOrAttestation";
    }

    /// <summary>Print formats of the QuavoVel date columns.</summary>
    public static class WordDateTimeFormat
    {
        public const string Fmt_yyyyMMdd = "yyyy年MM月dd日";
        public const string Fmt_yyyyMM = "yyyy年MM月";
        public const string Fmt_yyyy = "yyyy年";
    }

    /// <summary>Codes of the QuavoVel price and consortium tables.</summary>
    public static class TableDefineConstant
    {
        public const string BaojiaCode = "BaojiaCode";
        public const string ConsortiumInfoTable = "ConsortiumInfoTable";
    }

    /// <summary>Files and nodes of a QuavoVel reuse package.</summary>
    public static class FileAttribute
    {
        public const string YLwb3_GYSw = "YLwb3_GYSw";
        public const string NFormSelect = "NFormSelect";
    }

    /// <summary>Name of the assessed-goods table.</summary>
    public static class DefaultInitProjectTableModelDefine
    {
        public const string AssessGoodsName = "AssessGoodsName";
    }

    /// <summary>Config type of the QuavoVel bid file template.</summary>
    public static class FilePath
    {
        public const string SecondBidFile = "SecondBidFile";
    }

    /// <summary>Parent id of the technical-deviation tables.</summary>
    public static class TemplateFileName
    {
        public const string 技规偏离 = "技规偏离";
    }

    /// <summary>Names the table editor opens the QuavoVel tables under.</summary>
    public static class ProjEditTable
    {
        public const string 供应商基本信息 = "供应商基本信息";
    }
}

namespace FileVerification.WPF.Bid.ViewModel.Areas.QuavoVel.VmBuss
{
    public partial class WordEditVmBuss_QuavoVel
    {
        /// <summary>Code of the bill-notes table refreshed after a bill import.</summary>
        public const string NotePageBoqCode = "NotePageBoqCode";

        /// <summary>Word table of a chapter-style composite table (see SituationTable.Build).</summary>
        public WordDataTable getBidderSqrNotValiadteTable(ProjectTable tb, TableValidate tableValidate, IList<ValidateInfo> validateList)
        {
            return SituationTable.Build(tb, tableValidate, validateList);
        }
    }

    /// <summary>
    /// Upgrades of the QuavoVel bid document that the main screen runs after a template update.
    /// The edits of these versions are not in the tree (the other regions' TxFileUpdate classes
    /// hold theirs), so each leaves the bid document as it is.
    /// </summary>
    public static class TxFileUpdate_QuavoVel
    {
        public static void UpdateBidTx_3_9(BidderFileInfo prjFileInfo) { }
        public static void UpdateBidTx_3_11(BidderFileInfo prjFileInfo) { }
        public static void UpdateBidTx_3_15(BidderFileInfo prjFileInfo) { }
        public static void UpdateBidTx_3_17(BidderFileInfo prjFileInfo) { }
        public static void UpdateBidTx_3_18(BidderFileInfo prjFileInfo) { }
        public static void UpdateBidTx_3_18_3_98(BidderFileInfo prjFileInfo) { }
        public static void UpdateBidTx_3_21_4_02(BidderFileInfo prjFileInfo) { }
    }
}

namespace FileVerification.WPF.Bid.ViewModel.Areas.QuavoVel
{
    /// <summary>Word marks of the QuavoVel composite tables; each holds its own name.</summary>
    public static class TableType
    {
        public const string CompositeTable = "CompositeTable";
        public const string CompositeTableChater = "CompositeTableChater";
    }
}
