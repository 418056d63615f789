namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by RalvaDexNormalZgys/CheckAndVerifyFileService_RalvaDexNormalZgys.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class AppNormalConfig
    {
        public const string ProjectDataPath = "ProjectDataPath";
        public const string SettingFileName = "SettingFileName";
    }
}
