namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by TalnoVia/DataGenerateService_TalnoVia.GenerateFileBid.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class FormConstant
    {
        public const string SaveXmlFileName = "SaveXmlFileName";
        public const string SaveXmlNodePath = "SaveXmlNodePath";
        public const string EditionNode = "EditionNode";
    }
}
