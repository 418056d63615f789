namespace FileVerification.DataService
{
    /// <summary>
    /// Result text of a failed row that Jalnolix/CheckAndVerifyFileService_Jalnolix.cs writes: the
    /// text the Jalnolix check Buss (011 and 022) stop on.
    /// </summary>
    public static class CheckAndVerifyFileCheckResult
    {
        public const string 验证失败 = "不完整";
    }
}
