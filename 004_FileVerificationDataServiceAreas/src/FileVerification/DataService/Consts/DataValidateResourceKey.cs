namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by KcSj/DataGenerateService_KcSj.5.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class DataValidateResourceKey
    {
        public const string ExportDataCheckYesValue = "ExportDataCheckYesValue";
        public const string ExportDataCheckNoValue = "ExportDataCheckNoValue";
    }
}
