namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Welvovio/CheckAndVerifyFileService_Welvovio.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class CheckAndVerifyFileResult
    {
        public const string Correct = "Correct";
    }
}
