namespace FileVerification.DataService
{
    /// <summary>
    /// Result text of a failed row that Normal/CheckAndVerifyFileService_Normal.cs writes: the
    /// text the Normal check Buss (011 and 022) stop on.
    /// </summary>
    public static class NotPassType
    {
        public const string notPassed = "失败";
    }
}
