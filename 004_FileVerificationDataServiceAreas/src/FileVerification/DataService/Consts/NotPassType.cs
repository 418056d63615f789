namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Normal/CheckAndVerifyFileService_Normal.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class NotPassType
    {
        public const string notPassed = "notPassed";
    }
}
