namespace FileVerification.Common
{
    /// <summary>
    /// Text colours of a bill-check row (CheckBillFileDataInfo.ForeGroundColor), as the other regions'
    /// bill checks set them: red for a mismatch, black otherwise.
    /// </summary>
    public static class ColorHelper
    {
        public const string RedForeGroundColor = "Red";
        public const string BlackForeGroundColor = "Black";
    }

    /// <summary>
    /// Bill-check relation names that get their own comparison (BillFileOperator_Jalnolix); each holds
    /// its own name.
    /// </summary>
    public static class DixiangInfoConfig
    {
        public static class ConstText
        {
            public const string ZhaobiaoLeixing = "ZhaobiaoLeixing";
        }
    }
}
