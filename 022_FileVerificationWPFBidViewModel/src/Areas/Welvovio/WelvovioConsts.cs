using System.Collections.Generic;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Welvovio
{
    /// <summary>Values and column headers of the Welvovio answer tables.</summary>
    public static class Tags
    {
        /// <summary>Yes as written in a flag field (a cell value is lower-cased before it is compared).</summary>
        public const string Yes = "yes";
        public const string Ok = "是";
        /// <summary>TypeInword of a file-appendix column (printed as yes or no).</summary>
        public const string FileAppendix = "FileAppendix";
        public const string TaskName = "TaskName";
        public const string AnswerValue = "AnswerValue";
        public const string AnswerType = "AnswerType";
        public const string FileName = "FileName";
        public const string Memo = "Memo";
    }

    /// <summary>Date column kinds of the Welvovio tables (compared by name, lower-cased).</summary>
    public enum ColTypes
    {
        DateTime,
        ShortDate,
        MonthDate,
    }

    /// <summary>Print formats of the Welvovio date columns.</summary>
    public static class ConfigurationSetting
    {
        public const string SingleDate = "yyyy年MM月dd日";
        public const string SingleShortDate = "yyyy-MM-dd";
        public const string MonthDate = "yyyy年MM月";
    }

    /// <summary>Table types (ProjectTable.TableType) of the Welvovio declaration tables.</summary>
    public static class TempleteFileType
    {
        public const string DeclarationItem = "DeclarationItem";
        public const string IntroduceCompany = "IntroduceCompany";
        public const string OpenTable = "OpenTable";
    }

    /// <summary>Cell data kinds (TypeInword, by name) of the Welvovio tables.</summary>
    public enum DataType
    {
        Image,
    }
}

namespace FileVerification.WPF.Bid.ViewModel.Areas.Welvovio.VmBuss
{
    public partial class WordEditVmBuss_Welvovio
    {
        /// <summary>Word table of the consistency-deviation table (see SituationTable.Build).</summary>
        public WordDataTable GetYzxpl(ProjectTable tb, TableValidate tableValidate, IList<ValidateInfo> validateList)
        {
            return SituationTable.Build(tb, tableValidate, validateList);
        }
    }
}
