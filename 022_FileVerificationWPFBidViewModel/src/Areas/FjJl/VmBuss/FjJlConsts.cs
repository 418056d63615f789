namespace FileVerification.WPF.Bid.ViewModel.Areas.FjJl.VmBuss
{
    /// <summary>Field types of the FjJl template, compared by their names (lower-cased).</summary>
    public enum WordExcelOleType
    {
        标题,
    }

    /// <summary>TypeInword of a yes/no column (compared by name).</summary>
    public enum IsAssertType
    {
        bool_,
    }

    /// <summary>RowState values of a table row (compared by name).</summary>
    public enum RowType
    {
        deleted,
    }

    /// <summary>Table file names of the FjJl bid tables (compared by name).</summary>
    public enum DocumentNameType
    {
        Bid_WriteBidTable_SupervisingEngineerTbl,
        Bid_WriteBidTable_BidBookTbl,
    }

    /// <summary>Table kinds of the FjJl bid tables (ProjectTable.TypeId, compared by name).</summary>
    public enum TableNameType
    {
        SpecifiedParameters,
    }

    /// <summary>Text helper of the FjJl tables.</summary>
    public static class C1
    {
        /// <summary>True when text holds the part (null text holds nothing).</summary>
        public static bool CharInclude(string text, string part)
        {
            return text != null && part != null && text.Contains(part);
        }
    }
}

namespace FileVerification.WPF.Bid.ViewModel.Areas.FjJl.VmBuss.Common
{
    /// <summary>Texts the FjJl check writes to and compares with a check row (read as Common.Constants).</summary>
    public static class Constants
    {
        public const string CheckResultFailed = FileVerification.Common.Constant.UnQualified;
    }
}
