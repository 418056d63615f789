namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Fjjl/CheckAndVerifyFileService_Fjjl.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class Constant
    {
        public const string ExportSuccess = "ExportSuccess";
        public const string NotQualified = "NotQualified";
        public const string UnQualified = "UnQualified";
        public const string TenderOpeningTimeError = "TenderOpeningTimeError";
        public const string TenderOpeningTimeError1 = "TenderOpeningTimeError1";
        public const string TenderOpeningTimeError3 = "TenderOpeningTimeError3";
        public const string TenderOpeningTimeError4 = "TenderOpeningTimeError4";
        public const string ProjectDetailListID = "ProjectDetailListID";
        public const string CheckDwmc = "CheckDwmc";
        public const string FEISHI = "FEISHI";
    }
}
