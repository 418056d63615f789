namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Jaltalin/DataGenerateService_Jaltalin.6.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class CommonTemplate
    {
        public const string ValidationTemplate = "ValidationTemplate";
        public const string FixContentWordTemplate设置路径为 = "FixContentWordTemplate设置路径为";
        public const string FixContentWordTemplate = "FixContentWordTemplate";
        public const string ValidationTemplate设置路径为 = "ValidationTemplate设置路径为";
    }
}
