using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Common;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;

namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss
{
    /// <summary>Extension the IxreRa package gives the bid-info log (packed as "$$" + extension + "$$").</summary>
    public static class IxreRaConsts
    {
        public const string iFileVerificationExtension = ".xml";
    }

    /// <summary>Names / field codes of the IxreRa project fields; each is the field's own name.</summary>
    public static class ProjectNumberNames
    {
        public const string IsSupplementTender = "IsSupplementTender";
        public const string IsAcceptConsortium = "IsAcceptConsortium";
        public const string PCC_CHOOSE_MODE = "PCC_CHOOSE_MODE";
        public const string FU_NUB_J = "FU_NUB_J";
        public const string FU_NUB_B = "FU_NUB_B";
    }

    /// <summary>Column kinds of an IxreRa table (ProjectSpecializedInfo.Type, compared by name).</summary>
    public enum CellType
    {
        Td,
    }

    /// <summary>Ids of the IxreRa price-table fields the closing row sums.</summary>
    public static class CheckBox
    {
        public enum ValidateInfoId
        {
            nsph,
            zjqk,
            total_jg,
        }
    }

    public partial class WordEditVmBuss_IxreRa
    {
        /// <summary>Word table of a satisfaction-rating main table (see SituationTable.Build).</summary>
        public WordDataTable GetMydjzbMainTable(ProjectTable tb, TableValidate tableValidate, IList<ValidateInfo> validateList)
        {
            return SituationTable.Build(tb, tableValidate, validateList);
        }

        /// <summary>
        /// Applies a value set in an inline editor: a checkbox field marks each of its options in
        /// the document (checked when the value holds it), another field writes its value; the
        /// linked fields follow, and afterFieldClick runs last.
        /// </summary>
        private void OnModelPropertyChanged(BidderFileInfo prjFileInfo, ValidateInfo validate, ProjectNumberInfo info, SelectInfo selectInfo, string currentDocUrl, object prjInfoTextVm, IWordEditViewModelService wordEditView, Action afterFieldClick)
        {
            if (info == null || string.IsNullOrEmpty(info.WordFieldName))
                return;
            var updateFields = new Dictionary<string, string>();
            if (selectInfo != null && selectInfo.SelectList.Count > 0)
            {
                var values = (info.Value ?? "").Split(',');
                foreach (var option in selectInfo.SelectList)
                {
                    var key = info.WordFieldName + "-" + option.Name;
                    var mark = values.Contains(option.Name) ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                    updateFields[key] = mark;
                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(key, mark, (k, v) => mark);
                }
            }
            else
            {
                updateFields[info.WordFieldName] = info.Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(info.WordFieldName, info.Value, (k, v) => info.Value);
            }
            LinkValueChanged(prjFileInfo, info.WordFieldName, info.Value, updateFields);
            wordEditView?.UpdateWordFieldText(prjFileInfo, updateFields);
            afterFieldClick?.Invoke();
        }
    }
}

namespace FileVerification.WPF.Bid.ViewModel.Properties
{
    /// <summary>
    /// Texts (table and column names) the IxreRa table builders read from the part's resource
    /// file, which is not in the tree: each returns its own key until the texts are supplied.
    /// </summary>
    public static class Resources
    {
        public static string Common_260 => nameof(Common_260);
        public static string Common_261 => nameof(Common_261);
        public static string Common_262 => nameof(Common_262);
        public static string Common_94 => nameof(Common_94);
        public static string WordEditVmBuss_IxreRa_1 => nameof(WordEditVmBuss_IxreRa_1);
        public static string WordEditVmBuss_IxreRa_2 => nameof(WordEditVmBuss_IxreRa_2);
        public static string WordEditVmBuss_IxreRa_3 => nameof(WordEditVmBuss_IxreRa_3);
        public static string WordEditVmBuss_IxreRa_5 => nameof(WordEditVmBuss_IxreRa_5);
        public static string WordEditVmBuss_IxreRa_13 => nameof(WordEditVmBuss_IxreRa_13);
        public static string WordEditVmBuss_IxreRa_20 => nameof(WordEditVmBuss_IxreRa_20);
        public static string WordEditVmBuss_IxreRa_190 => nameof(WordEditVmBuss_IxreRa_190);
        public static string WordEditVmBuss_IxreRa_199 => nameof(WordEditVmBuss_IxreRa_199);
        public static string WordEditVmBuss_WordEditVmBuss_IxreRa_4 => nameof(WordEditVmBuss_WordEditVmBuss_IxreRa_4);
        public static string WordEditVmBuss_WordEditVmBuss_IxreRa_5 => nameof(WordEditVmBuss_WordEditVmBuss_IxreRa_5);
        public static string WordEditVmBuss_WordEditVmBuss_IxreRa_6 => nameof(WordEditVmBuss_WordEditVmBuss_IxreRa_6);
        public static string WordEditVmBuss_WordEditVmBuss_IxreRa_7 => nameof(WordEditVmBuss_WordEditVmBuss_IxreRa_7);
        public static string WordEditVmBuss_WordEditVmBuss_IxreRa_8 => nameof(WordEditVmBuss_WordEditVmBuss_IxreRa_8);
        public static string WordEditVmBuss_WordEditVmBuss_IxreRa_9 => nameof(WordEditVmBuss_WordEditVmBuss_IxreRa_9);
        public static string WordEditVmBuss_WordEditVmBuss_IxreRa_10 => nameof(WordEditVmBuss_WordEditVmBuss_IxreRa_10);
        public static string WordEditVmBuss_WordEditVmBuss_IxreRa_11 => nameof(WordEditVmBuss_WordEditVmBuss_IxreRa_11);
        public static string WordEditVmBuss_WordEditVmBuss_IxreRa_12 => nameof(WordEditVmBuss_WordEditVmBuss_IxreRa_12);
        public static string _3006 => nameof(_3006);
    }
}
