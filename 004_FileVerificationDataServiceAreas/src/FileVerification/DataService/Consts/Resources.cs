namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Kc/CheckAndVerifyFileService_Kc.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class Resources
    {
        public const string CONST_CN_Res = "CONST_CN_Res";
        public const string CONST_Page_Detected_Content = "CONST_Page_Detected_Content";
        public const string CONST_Content_Detected_Title = "CONST_Content_Detected_Title";
    }
}
