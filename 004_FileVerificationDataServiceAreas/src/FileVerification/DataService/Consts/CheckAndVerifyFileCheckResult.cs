namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Jalnolix/CheckAndVerifyFileService_Jalnolix.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class CheckAndVerifyFileCheckResult
    {
        public const string 验证失败 = "验证失败";
    }
}
