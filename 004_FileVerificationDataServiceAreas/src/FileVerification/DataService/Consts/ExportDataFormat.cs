namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by KcSj/DataGenerateService_KcSj.5.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class ExportDataFormat
    {
        public const string LongDateWithoutDash = "LongDateWithoutDash";
        public const string LongDateWithDash = "LongDateWithDash";
    }
}
