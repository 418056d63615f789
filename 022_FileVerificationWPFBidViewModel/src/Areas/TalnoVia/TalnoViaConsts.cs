using System.Collections.Generic;
using System.Linq;
using FileVerification.Business.DataManager;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Common;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.TalnoVia
{
    /// <summary>Values and column headers the TalnoVia bidder tables compare with and print.</summary>
    public static class dataConstBase
    {
        /// <summary>Flag value of IsUpdateTableTitle and Identity; in a yes/no cell it (or shifou_chinese) prints as no.</summary>
        public const string shifou_1 = "1";
        public const string shifou_chinese = "否";
        /// <summary>TypeInword of a yes/no column.</summary>
        public const string Yesorno = "Yesorno";
        /// <summary>Date column types (lower-cased), named by the format they print in.</summary>
        public const string date_360 = "yyyy年mm月dd日";
        public const string datetime = "yyyy-mm-dd";
        public const string nllekyhiy = "yyyy/mm/dd";
        public const string p8_1 = "p8_1";
        public const string zhr_2 = "zhr_2";
        public const string zbjl_3 = "zbjl_3";
        public const string dljtlx_4 = "dljtlx_4";
        public const string p9_1 = "p9_1";
    }

    /// <summary>Field types (ValidateInfo.Type) the TalnoVia field click opens editors for.</summary>
    public static class BidderValidateTypeConstants
    {
        public const string TYPE_TEXTBOX = "TYPE_TEXTBOX";
        public const string TYPE_TEXTBOX_ADDRESS = "TYPE_TEXTBOX_ADDRESS";
        public const string TYPE_TEXTAREA = "TYPE_TEXTAREA";
        public const string TYPE_FILE_MULTI = "TYPE_FILE_MULTI";
        public const string TYPE_FILE_SINGLE = "TYPE_FILE_SINGLE";
        public const string TYPE_IMAGE = "TYPE_IMAGE";
        public const string TYPE_WORD_TABLE = "TYPE_WORD_TABLE";
    }

    /// <summary>Table code of the consortium project-record table (option three, mode one).</summary>
    public static class OpetionThreeMode1
    {
        public static class YlLhtgcdjrw
        {
            public static class CodesJuan18
            {
                public const string title = "CodesJuan18";
            }
        }
    }

    /// <summary>Folders and files, under the application folder, of the TalnoVia main screen.</summary>
    public static class FilePathConfig
    {
        public const string ProjectReuseTempDir = @"Temp\ProjectReuse\";
        public const string BidderValidateConfig = @"Config\BidderValidateConfig.xml";
    }

    /// <summary>Names (TabName) of the TalnoVia input tables.</summary>
    public static class Doc_X99j_004_MainFunction_TalnoVia
    {
        public const string TableName_InputBidderCymdSituationTable = "TableName_InputBidderCymdSituationTable";
        public const string TableName_InputRegisterCapitalTable = "TableName_InputRegisterCapitalTable";
    }

    /// <summary>Extract path of the accompanying-material template.</summary>
    public static class CheckProjectNameAndCodeWordFiled
    {
        public const string 随附资料 = "随附资料";
    }
}

namespace FileVerification.WPF.Bid.ViewModel.Areas.TalnoVia.VmBuss
{
    public partial class WordEditVmBuss_TalnoVia
    {
        /// <summary>Word table of a marked bidder table (see SituationTable.Build).</summary>
        public WordDataTable CreateMarkWordTable(ProjectTable tb, TableValidate tableValidate, IList<ValidateInfo> validateList)
        {
            return SituationTable.Build(tb, tableValidate, validateList);
        }

        /// <summary>
        /// Writes a value set in an inline editor to the field in the open document and the text
        /// cache; an empty value writes the field's placeholder so it stays clickable.
        /// </summary>
        private void UpdateTextAreaFieldWord(ValidateInfo validate, string value)
        {
            string wordValue = value;
            if (string.IsNullOrEmpty(wordValue))
                StaticObj.WordTextFieldEmptyValueCache.TryGetValue(validate.WordFieldName, out wordValue);
            StaticObj.WordTextFieldValueCache.AddOrUpdate(validate.WordFieldName, wordValue, (k, v) => wordValue);
            ViewModelExtensions.GetVM<WordEditViewModel>(false)?.WordEditView?.UpdateWordFieldText(ProjectFileManager.CurrentBidderFileInfo, validate.WordFieldName, wordValue);
        }

        /// <summary>
        /// Marks each option of a checkbox field in the document: checked when the value (options
        /// joined by commas) holds it.
        /// </summary>
        private void UpdateCheckBoxWord(ValidateInfo validate, string value, string fieldRangeText)
        {
            var values = (value ?? "").Split(',');
            var updateFields = new Dictionary<string, string>();
            foreach (var key in StaticObj.WordCheckBoxValueCache.Keys.Where(k => k.StartsWith(validate.WordFieldName + "-")).ToList())
            {
                var mark = values.Contains(key.Substring(validate.WordFieldName.Length + 1)) ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                updateFields[key] = mark;
                StaticObj.WordCheckBoxValueCache.AddOrUpdate(key, mark, (k, v) => mark);
            }
            ViewModelExtensions.GetVM<WordEditViewModel>(false)?.WordEditView?.UpdateWordFieldText(ProjectFileManager.CurrentBidderFileInfo, updateFields);
        }
    }

    /// <summary>Validation filters of the TalnoVia field click.</summary>
    public static class ValidateInfoFilterExtensions
    {
        /// <summary>False for a consortium field (BaseEnv.LhtInfoFields) when the project accepts no consortium.</summary>
        public static bool Filter(this ValidateInfo validate, bool isAcceptConsortium)
        {
            return isAcceptConsortium || !BaseEnv.LhtInfoFields.Contains(validate.WordFieldName);
        }
    }
}
