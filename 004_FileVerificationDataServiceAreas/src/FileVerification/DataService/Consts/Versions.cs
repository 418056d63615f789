namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by PelterixZgys/DataGenerateService_PelterixZgys.GenerateFile.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class Versions
    {
        public const string Ver_20230601 = "Ver_20230601";
    }
}
