namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by IxreRa/DataGenerateService_IxreRa.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class XmlDataNodeAttributeName
    {
        public const string id = "id";
        public const string code = "code";
        public const string v = "v";
    }
}
