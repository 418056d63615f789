using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.KcSj.VmBuss
{
    /// <summary>Names (Name) of the KcSj project fields the main screen reads; each is the field's own name.</summary>
    public static class PrjInfoNameConst
    {
        public const string isPersonalBPerson = "isPersonalBPerson";
        public const string gclmc = "gclmc";
        public const string gcbh = "gcbh";
    }

    /// <summary>Names of the KcSj project tables the main screen reads.</summary>
    public static class TableNameConst
    {
        public const string PJSK29 = "PJSK29";
        public const string PJSK4 = "PJSK4";
    }

    /// <summary>Code of the consortium-member table.</summary>
    public static class TableCodeConst
    {
        public const string TableCode_002010 = "002010";
    }

    /// <summary>Values the main screen writes to the bidder-kind and bill-number switch fields.</summary>
    public static class NameConst
    {
        /// <summary>The bidder is a consortium (its member table holds more than one row).</summary>
        public const string PersonalBPerson = "联合体";
        /// <summary>The bidder bids alone.</summary>
        public const string IsPersonalB = "单独投标";
        public const string IsOpen = "1";
        public const string IsOff = "0";
    }

    /// <summary>Field codes the KcSj screens write to.</summary>
    public static class WordExportName
    {
        public const string WORD_BID_WAY = "TaxType";
    }

    /// <summary>Field types (TypeInword) the KcSj tables convert (compared by name, lower-cased).</summary>
    public enum WordVmValidateInfo
    {
        判断,
        日期年月日时分秒,
        日期年月日,
        日期年月,
    }

    public partial class WordEditVmBuss_KcSj
    {
        /// <summary>Word table of a bidder-situation table (see SituationTable.Build).</summary>
        public WordDataTable GetSqrSituation(ProjectTable tb, TableValidate tableValidate, IList<ValidateInfo> validateList)
        {
            return SituationTable.Build(tb, tableValidate, validateList);
        }
    }
}
