using System.ComponentModel;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel
{
    /// <summary>
    /// Attachment handling of the QuavoVel package (CheckAndVerifyFileBuss_QuavoVel): the configuration version
    /// from which attachments are packed the new way, and the name suffix of the lane-project award copy.
    /// </summary>
    public static class QuavoVelAttachmenttOptConfig
    {
        public const string Config20200630Version = "06.30";
        public const string LaneProjectAward = "LaneProjectAward";
    }

    /// <summary>
    /// Element type of the text content of a primary review rule (MainVmBuss_QuavoVel).
    /// </summary>
    public static class FvConst
    {
        public const string TEXT = "TEXT";
    }

    /// <summary>
    /// Template kinds prepared for the QuavoVel bill-of-quantities import (MainVmBuss_QuavoVel).
    /// </summary>
    public enum BidderFileType
    {
        施组招标清单对应工程量清单施组,
        施组招标清单对应工程量清单施组_二级文件
    }

    /// <summary>
    /// Field validation kind that triggers relinking (MainVmBuss_QuavoVel); 0 is every untyped field.
    /// </summary>
    public enum ValidateType
    {
        施工单位工程项目名称 = 1
    }

    /// <summary>
    /// Tag of the project field the QuavoVel staff summaries are written to.
    /// </summary>
    public enum GetSetPortName
    {
        本专业主要人员
    }

    /// <summary>
    /// Table a QuavoVel project field takes its value from (UseTable); the description is the table name.
    /// </summary>
    public enum TableValueUsePos
    {
        [Description("施工单位")]
        施工单位
    }

    /// <summary>
    /// Table type of the goods/service bid pricing table (WordEditVmBuss_QuavoVel); it holds its own name.
    /// </summary>
    public static class ProjectTableTypes
    {
        public const string D_Template_Goods_ServiceBidPricingTable = "D_Template_Goods_ServiceBidPricingTable";
    }

    /// <summary>
    /// Column keys of the QuavoVel pricing table rows (WordEditVmBuss_QuavoVel); each holds its own name.
    /// </summary>
    public static class FileConstants
    {
        public const string COL_NAME_Code = "COL_NAME_Code";
        public const string COL_NAME_Memo = "COL_NAME_Memo";
        public const string COL_NAME_ProductContentAndFormat_Goods = "COL_NAME_ProductContentAndFormat_Goods";
        public const string COL_NAME_RateTax = "COL_NAME_RateTax";
        public const string COL_NAME_SinglePrice = "COL_NAME_SinglePrice";
        public const string COL_NAME_TotalStructureRemark = "COL_NAME_TotalStructureRemark";
        public const string COL_NAME_TypeBrand = "COL_NAME_TypeBrand";
        public const string COL_NAME_Unit = "COL_NAME_Unit";
        public const string COL_NAME_YourLowestUnitPriceInRMB_Goods = "COL_NAME_YourLowestUnitPriceInRMB_Goods";
    }

    /// <summary>
    /// Bookmark that stands for every node of the catalogue document in a chapter update (MainVmBuss_QuavoVel).
    /// </summary>
    public sealed class WordRippleManager
    {
        public static WordRippleManager Instance { get; } = new WordRippleManager();

        public string AllNodeTypeKey => "AllNodeType";
    }

    /// <summary>
    /// Upgrade of the QuavoVel tender document that MainVmBuss_QuavoVel runs after a template update to
    /// 3.18. The edits of that version are not in the tree (the other regions' TxFileUpdate classes hold
    /// theirs), so the document is left as it is; the caller then refreshes the open documents.
    /// </summary>
    public static class TxFileUpdate_QuavoVel
    {
        public static void UpdateTx_3_18(FileVerification.Model.BidderFileInfo prjFileInfo) { }
    }
}
