namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Jalnolix/CheckAndVerifyFileService_Jalnolix.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class CheckAndVerifyFileCheckTypeString
    {
        public const string 校验_附件校验 = "校验_附件校验";
        public const string 校验_补款投标 = "校验_补款投标";
        public const string 校验 = "校验";
    }
}
