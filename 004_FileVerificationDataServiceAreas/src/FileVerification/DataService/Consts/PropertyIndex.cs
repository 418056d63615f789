namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Valnovo/CheckAndVerifyFileService_Valnovo.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class PropertyIndex
    {
        public const string BIFangWu = "BIFangWu";
        public const string JiaGeSheet = "JiaGeSheet";
        public const string YiGeSheet = "YiGeSheet";
        public const string BingGeSheet = "BingGeSheet";
        public const string DingGeSheet = "DingGeSheet";
        public const string WuGeSheet = "WuGeSheet";
    }
}
