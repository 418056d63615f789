namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by FileVerification/DataService/ConfigInfoService.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class GlobalConst
    {
        public const string FileOfProjectConfig = "FileOfProjectConfig";
        public const string HistoryFileOfConfig = "HistoryFileOfConfig";
        public const string RefeDocListConfigPath = "RefeDocListConfigPath";
    }
}
