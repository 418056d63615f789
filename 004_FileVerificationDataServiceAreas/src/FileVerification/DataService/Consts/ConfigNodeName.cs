namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Pelterix/DataGenerateService_Pelterix.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class ConfigNodeName
    {
        public const string DeveloperID = "DeveloperID";
        public const string SOFTVERSION = "SOFTVERSION";
    }
}
