namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Ralvadex/DataGenerateService_Ralvadex.GenerateFile.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class AttchVersion
    {
        public const string Ver20 = "Ver20";
        public const string Ver40 = "Ver40";
        public const string Ver44 = "Ver44";
        public const string Ver22 = "Ver22";
        public const string Ver10 = "Ver10";
        public const string Ver42 = "Ver42";
        public const string Ver12 = "Ver12";
        public const string Ver24 = "Ver24";
    }
}
