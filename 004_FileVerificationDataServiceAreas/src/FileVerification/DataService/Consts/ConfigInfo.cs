namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by PelterixZgys/CheckAndVerifyFileService_PelterixZgys.cs, QuavoVel/DataGenerateService_QuavoVel.GenerateFileBid.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class ConfigInfo
    {
        public const string WorkDirectoryName = "WorkDirectoryName";
        public const string PriceFileDirectoryName = "PriceFileDirectoryName";
        public const string TbbZbxxmbFileName = "TbbZbxxmbFileName";
        public const string TbbFileName = "TbbFileName";
        public const string Priceth_dwmc_ID = "Priceth_dwmc_ID";
        public const string PriceLineBreakCode1 = "PriceLineBreakCode1";
        public const string ProjectCodePrefix = "ProjectCodePrefix";
        public const string JGSequenceInXml = "JGSequenceInXml";
        public const string JGCodeInXml = "JGCodeInXml";
        public const string NumberInXml = "NumberInXml";
        public const string CodeInXml = "CodeInXml";
        public const string AttributeNameInXml = "AttributeNameInXml";
    }
}
