using System.Collections.Generic;
using System.Configuration;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Common;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sl
{
    /// <summary>Marks, folders and packed file names of the Sl bid file.</summary>
    public static class AppConfigInfo
    {
        /// <summary>CheckResult of a failed check row, as the Sl check service writes it (warnings use "○").</summary>
        public const string ErrorMark = "错误";
        public const string CorrectMark = "√";
        /// <summary>Folder, under the bid folder, of the technical-bid pages and their attachments.</summary>
        public const string JsbBasePath = @"Jsb\";
        /// <summary>Folder, under the application folder, the templates are unpacked to.</summary>
        public const string BaseTemplateName = @"Temp\";
        public const string ExcelFileName = "ExcelFileName";
        /// <summary>Names (after the project code) of the bid and opening-list files in the package.</summary>
        public const string TBSaveFileName = "投标文件.xml";
        public const string KBYLBSavFileName = "开标一览表.xml";
    }

    /// <summary>Working folders and files, under the application folder, of the Sl main screen.</summary>
    public static class AppSetting
    {
        public const string TempBidOldmoneyFolderName = "Temp";
        public const string TempTemplateFolderName = @"Temp\";
        public const string WordFieldSameWithOldPath = "WordFieldSameWithOldPath";
    }

    /// <summary>Separator between a checkbox field code and its option.</summary>
    public static class Chars
    {
        public const string BarChar = "-";
    }

    /// <summary>IsCheckBox value of a plain (not checkbox) field.</summary>
    public static class WordBuilder
    {
        public const string BLANK = "";
    }

    /// <summary>Table ids and cell kinds of the Sl bid tables.</summary>
    public static class WordTemplateValidateConstant
    {
        public const string PriceTable = "PriceTable";
        public const string PriceTablePJ = "PriceTablePJ";
        public const string StuffExclusivelyInSL = "StuffExclusivelyInSL";
        public const string BooleanControl = "BooleanControl";
    }

    /// <summary>Word marks and table ids the Sl table builders pick tables by.</summary>
    public static class TableSelectPre
    {
        public static class WordType
        {
            public static class 专业工程
            {
                public const string ZhuanYeGongcheng = "ZhuanYeGongcheng";
            }
        }

        public static class BidderTableId
        {
            public const string BidderSqrSituationTable_001 = "BidderSqrSituationTable_001";
        }
    }

    /// <summary>Field codes (WordFieldName) the Sl check reads; each is the field's own name.</summary>
    public static class WordFielName
    {
        public const string Javeperf = "Javeperf";
        public const string TXHXXLB = "TXHXXLB";
        public const string Zhpgx = "Zhpgx";
    }

    /// <summary>Parent id of the technical-bid tables, and the cache key of the chosen template name.</summary>
    public static class Tag
    {
        public const string JsbZhpgfXy = "JsbZhpgfXy";
        public const string Tag_SelectedTemplateName = "Tag_SelectedTemplateName";
    }

    /// <summary>Field code of the library choice on the attachment screen.</summary>
    public static class CiacJWord
    {
        public const string swcscLibraryId = "swcscLibraryId";
    }

    /// <summary>Code prefix the package check's messages carry.</summary>
    public static class CorrectEbidErrorMessageConfig
    {
        public const string YinPinYingXiang = "YinPinYingXiang";
    }

    /// <summary>Questions the Sl screens ask.</summary>
    public static class MessageBoxInfoMsg
    {
        public const string DeleteInfoHint = "确定要删除所选行吗？";
    }

    /// <summary>Start arguments the Sl screens read (from the program's appSettings).</summary>
    public static class ArgValExtensions
    {
        public static string GetArgVal(this BaseViewModel vm, string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sl.VmBuss
{
    public partial class WordEditVmBuss_Sl
    {
        /// <summary>Word table of a specialised-works table (see SituationTable.Build).</summary>
        public WordDataTable GetZhuanYeGongcheng(ProjectTable tb, TableValidate tableValidate, IList<ValidateInfo> validateList)
        {
            return SituationTable.Build(tb, tableValidate, validateList);
        }
    }
}

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sl
{
    /// <summary>
    /// File names, extensions and version attributes the Sl bid file is opened and packed with; the
    /// tick values are the 是/否 the region stores, the others hold their own name.
    /// </summary>
    public static class Const
    {
        public const string BooleanYes_ZB = "是";
        public const string BooleanNo_ZB = "否";
        public const string Config_fileName = "Config_fileName";
        public const string config_fileName = "config_fileName";
        public const string bidFileExtension = "bidFileExtension";
        public const string bidFileHxExtension = "bidFileHxExtension";
        public const string tbFileExtension_zxtb = ".zxtb";
        public const string versin = "versin";
        public const string sectionBidInfo_version = "sectionBidInfo_version";
        public const string e_version = "e_version";
        public const string projectInfo_Url = "projectInfo_Url";
    }
}
