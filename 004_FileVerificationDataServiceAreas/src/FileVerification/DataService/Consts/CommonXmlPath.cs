namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Fjjl/DataGenerateService_FjJl.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class CommonXmlPath
    {
        public const string BIDFileOldPath = "BIDFileOldPath";
        public const string XmlSuffix = "XmlSuffix";
    }
}
