namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Valnovo/CheckAndVerifyFileService_Valnovo.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class VerificationResult
    {
        public const string PDF_RESULT = "PDF_RESULT";
    }
}
