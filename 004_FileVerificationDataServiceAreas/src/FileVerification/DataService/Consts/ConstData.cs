namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Valnovo/CheckAndVerifyFileService_Valnovo.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class ConstData
    {
        public const string UserConfigFolderName = "UserConfigFolderName";
        public const string LoadFileName = "LoadFileName";
        public const string BidLoadFileName = "BidLoadFileName";
        public const string BidLoadPdfFileName = "BidLoadPdfFileName";
    }
}
