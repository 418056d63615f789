namespace FileVerification.WPF.ViewModel.Areas.Welvovio
{
    /// <summary>
    /// Sub-table a review table change concerns (DetailEvaluateViewModel_Welvovio).
    /// </summary>
    public enum SubTableSourceType
    {
        评标办法
    }

    /// <summary>
    /// Published to the technical review sub-tables when their data was reloaded.
    /// </summary>
    public class SubTablePublishEvent
    {
        public SubTableSourceType UpdateSubControlType { get; set; }
    }

    /// <summary>
    /// Published to the business review sub-tables when their data was reloaded.
    /// </summary>
    public class SubTableSwbPublishEvent
    {
        public SubTableSourceType UpdateSubControlType { get; set; }
    }

    /// <summary>
    /// Messages the Welvovio primary review table sends its view; each holds its own name.
    /// </summary>
    public static class StaticConfig
    {
        public const string EventAggregatorKey_PrimaryEvaluate = "EventAggregatorKey_PrimaryEvaluate";
        public const string EventAggregatorKey_SwbPrimaryEvaluate = "EventAggregatorKey_SwbPrimaryEvaluate";
    }

    /// <summary>
    /// Field type of the Welvovio business-bid fields that get no default value (MainVmBuss_Welvovio).
    /// </summary>
    public static class ValueTypeConstants
    {
        public const string ValueType_YeTou = "ValueType_YeTou";
    }

    /// <summary>
    /// Field names and marks of the Welvovio documents (WordEditVmBuss_Welvovio). The ticked-box and yes
    /// values, the option separator and the value-member name are the ones the other regions use; field
    /// names hold their own name.
    /// </summary>
    public static class FileVerificationConstants
    {
        public const string BOOLEAN_TRUE = "true";
        public const string WORD_TRUE = "是";
        public const string BAR_WITH_SPACE = "-";
        public const string UI_TYPE_CHECKBOX = "checkbox";
        public const string UI_VALUE_MEMBER_VALUE = "Value";
        public const string FIELD_EBID_FILE_DBFS = "FIELD_EBID_FILE_DBFS";
        public const string FIELD_EBID_FILE_DBFSYONENUMBER = "FIELD_EBID_FILE_DBFSYONENUMBER";
        public const string FIELD_EBID_FILE_DBFSYTWONUMBER = "FIELD_EBID_FILE_DBFSYTWONUMBER";
        public const string FIELD_EBID_FILE_SXWSTBSWH = "FIELD_EBID_FILE_SXWSTBSWH";
        public const string FIELD_EBID_IS_HUBEI_PROVINCE = "FIELD_EBID_IS_HUBEI_PROVINCE";
        public const string WORD_CHECK_N = "WORD_CHECK_N";
        public const string WORD_CHECK_O = "WORD_CHECK_O";
        public const string WORD_FIELD_FFB1 = "WORD_FIELD_FFB1";
        public const string WORD_FIELD_PEL2 = "WORD_FIELD_PEL2";
    }
}
