namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Valnovo/DataGenerateService_Valnovo.GenerateFile.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class ReviewArticleTypes
    {
        public const string InitialMaxTitle = "InitialMaxTitle";
        public const string AllJsMinTitle = "AllJsMinTitle";
        public const string InitialMinTitle = "InitialMinTitle";
    }
}
