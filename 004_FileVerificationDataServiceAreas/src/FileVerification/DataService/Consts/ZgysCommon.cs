namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by PelterixZgys/DataGenerateService_PelterixZgys.GenerateFile.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class ZgysCommon
    {
        public const string XM_6 = "XM_6";
        public const string XM_7 = "XM_7";
        public const string XM_8 = "XM_8";
    }
}
