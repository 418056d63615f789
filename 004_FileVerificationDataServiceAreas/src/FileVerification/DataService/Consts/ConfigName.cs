namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by FileVerification/DataService/EvaluateDataService.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class ConfigName
    {
        public const string DefaultInfos_Zjynl_PsbzFlgc = "DefaultInfos_Zjynl_PsbzFlgc";
        public const string DefaultInfos_Zjynl_PsbzSwbgc = "DefaultInfos_Zjynl_PsbzSwbgc";
        public const string Insert = "Insert";
        public const string Open = "Open";
    }
}
