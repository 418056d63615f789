namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Ralvadex/CheckAndVerifyFileService_Ralvadex.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class VerificationCheckResult
    {
        public const string CheckFailures = "CheckFailures";
        public const string CheckForSuccess = "CheckForSuccess";
    }
}
