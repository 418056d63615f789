using System.ComponentModel;
using FileVerification.Common;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// Tab of the contract revision fields that the TorreTec rules add to the project-info screens
    /// (UnusualBuss_Gt); name and id stay fixed so a second call finds the tab already there.
    /// </summary>
    public static class ProjectInfoTabName
    {
        public const string HtXg = "合同修订";
    }

    public static class ProjectInfoTabId
    {
        public const string HtXg = "HtXg";
    }

    /// <summary>
    /// Attribute names of a table item in the project XML (UnusualBuss_Gt).
    /// </summary>
    public static class WordXmlPrjItemAttrName
    {
        public const string MarkName = "markName";
        public const string TableDataType = "tableDataType";
        public const string TableDefalultDataType = "tableDefalultDataType";
    }

    /// <summary>
    /// Project-folder names of the TorreTec checklist: the bid folder that holds the checklist
    /// documents (the same "工標" folder TorreTecManager.HasChbDoc looks in) and the form-field file
    /// that keeps the checklist data.
    /// </summary>
    public static class BaseStringConstant
    {
        public const string PrjHtBidDirectory = "工標";
        public const string GtChbDataFile = "港務備查文件_必保留勿刪.doc";
    }

    /// <summary>
    /// Key of the switch-word dictionary that stands for one whole document (GtZbInfoViewModel).
    /// </summary>
    public static class TempDocType
    {
        public const string SingleDoc = "SingleDoc";
    }

    /// <summary>
    /// Value of ValidateInfo.IsEnabled for a field that is not in use (WordTextEditViewModel).
    /// </summary>
    public static class BindValidateEnum
    {
        public const string NotUse = "false";
    }

    /// <summary>
    /// Shared prompts of the word edit dialogs.
    /// </summary>
    public static class SharedField
    {
        public enum FileVerification
        {
            [Description("{0}（还可输入{1}个汉字或{2}个字符）")]
            HasLimitLength
        }

        public static class WordTables
        {
            public const string Hasmodify = "数据已修改，是否保存？";
        }
    }

    public static class EnumDesc
    {
        public static string GetEnumDesc(System.Enum value)
        {
            return EnumHelper.GetEnumDescription(value);
        }
    }

    /// <summary>
    /// Prompt texts of the preview dialogs (ZbtzsPreviewViewModel).
    /// </summary>
    public static class Resources
    {
        public static class SystemTips
        {
            public const string MessageOpenFolder = "文件已保存，是否打开所在文件夹？";
        }

        /// <summary>
        /// Flag texts of the field definitions (IsEnabled, IsCheckBox), the area field type and the
        /// supplementary-tender field with its yes value (MainVmBuss_PelterixZgys).
        /// </summary>
        public const string StrYes = "true";
        public const string StrNo = "false";
        public const string StrArea = "area";
        public const string StrIsSupplementTenderProjectCode = "StrIsSupplementTenderProjectCode";
        public const string StrIsSupplementTenderY = "是";
    }

    /// <summary>
    /// Template kinds (the type attribute of the template configuration, BidderFileInfo.TemplateTypeStr)
    /// whose scale fields ProjectInfoTextViewModel computes. The sources hold no other trace of the
    /// values, so each is its own name.
    /// </summary>
    public static class TemplateName
    {
        public const string ZSTemplate = "ZSTemplate";
        public const string SWTemplate = "SWTemplate";
        public const string SBtemplate = "SBtemplate";
        public const string JLTemplate = "JLTemplate";
    }

    /// <summary>
    /// Table names of the project data that ProjectInfoTextViewModel looks up; as above, the value
    /// is the name itself.
    /// </summary>
    public static class MarkName
    {
        public const string ContractorClassification = "ContractorClassification";
    }
}
