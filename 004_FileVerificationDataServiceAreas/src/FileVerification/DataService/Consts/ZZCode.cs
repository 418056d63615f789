namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Valnovo/DataGenerateService_Valnovo.GenerateFile.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class ZZCode
    {
        public const string PSZZ = "PSZZ";
        public const string ZBWEPSZZ = "ZBWEPSZZ";
    }
}
