using System.Collections.Generic;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Common;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sj
{
    /// <summary>Field codes (WordFieldName) the Sj price screen sums; each code is the field's own name.</summary>
    public static class NumberInfoField
    {
        public const string WORD_BM_ZHSTJEWC = "WORD_BM_ZHSTJEWC";
        public const string WORD_BM_ZHSTJEBC = "WORD_BM_ZHSTJEBC";
        public const string WORD_BBJTBBJ_WC = "WORD_BBJTBBJ_WC";
        public const string WORD_BBJTBBJ_BC = "WORD_BBJTBBJ_BC";
        public const string WORD_BM_TBBJ_PERCENT = "WORD_BM_TBBJ_PERCENT";
    }

    /// <summary>Project-info ids the Sj price screen recalculates (matched by their names).</summary>
    public enum EnumText
    {
        招标工程量清单,
    }

    /// <summary>Config attribute naming the Sj template version folder.</summary>
    public static class MyConsts
    {
        public const string BidderTemplateFilePath = "BidderTemplateFilePath";
    }

    /// <summary>Id (Code) of the Sj consortium table.</summary>
    public static class TenderTableIdConst
    {
        public const string ID_00000008B3484BF68EC54B2E83E873F8 = "00000008B3484BF68EC54B2E83E873F8";
    }

    /// <summary>Names of the Sj tender tables.</summary>
    public static class TenderTableNameConst
    {
        public const string BidAmountTable = "BidAmountTable";
    }

    /// <summary>BidType values of a bid-amount row.</summary>
    public static class BidType
    {
        public const string LocalBid = "LocalBid";
        public const string ExportBid = "ExportBid";
        public const string HKBid = "HKBid";
    }

    /// <summary>ExcelRead value of a column left out of the Word table.</summary>
    public static class ExcelIsRead
    {
        public const string No = "No";
    }

    /// <summary>TypeInword of a column that holds an Excel yes/no result.</summary>
    public static class TypeInWord
    {
        public const string Excel = "Excel";
    }

    /// <summary>TableType of the Sj summary tables.</summary>
    public static class TableFromType
    {
        public const string TabRyhz = "TabRyhz";
        public const string TabBjmxb = "TabBjmxb";
    }

    /// <summary>Date field types (ValidateInfo.Type, lower-cased) and the formats they print in.</summary>
    public static class TempC
    {
        public const string DateType = "date";
        public const string DateType_yyyyMMdd = "date_yyyymmdd";
        public const string DateType_yyyyMM = "date_yyyymm";
    }
}

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sj.VmBuss
{
    public partial class WordEditVmBuss_Sj
    {
        /// <summary>Word table of a user-form bidder table (see SituationTable.Build).</summary>
        public WordDataTable getUserFormSqsqrTable(ProjectTable tb, TableValidate tableValidate, IList<ValidateInfo> validateList)
        {
            return SituationTable.Build(tb, tableValidate, validateList);
        }

        /// <summary>
        /// Writes a field value set in the checkbox-table editor to the caches and the document,
        /// with the fields linked to it.
        /// </summary>
        private void UpdateProjectInfo(BidderFileInfo prjFileInfo, ProjectNumberInfo projectInfo)
        {
            if (projectInfo == null || string.IsNullOrEmpty(projectInfo.WordFieldName))
                return;
            var updateFields = new Dictionary<string, string>();
            updateFields[projectInfo.WordFieldName] = projectInfo.Value;
            StaticObj.WordTextFieldValueCache.AddOrUpdate(projectInfo.WordFieldName, projectInfo.Value, (k, v) => projectInfo.Value);
            LinkValueChanged(prjFileInfo, projectInfo.WordFieldName, projectInfo.Value, updateFields);
            ViewModelExtensions.GetVM<WordEditViewModel>(false)?.WordEditView?.UpdateWordFieldText(prjFileInfo, updateFields);
        }
    }
}
