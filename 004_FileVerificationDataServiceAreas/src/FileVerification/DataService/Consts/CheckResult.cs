namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by KcSj/CheckAndVerifyFileService_KcSj.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class CheckResult
    {
        public const string Error = "Error";
    }
}
