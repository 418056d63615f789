namespace FileVerification.DataService
{
    /// <summary>
    /// Check results written by Ralvadex/CheckAndVerifyFileService_Ralvadex.cs. A failure is the
    /// text the RalvaDex check Buss stops on (BaseEnv.FailStr); the other has no reader, so its
    /// value is the member's own name.
    /// </summary>
    public static class VerificationCheckResult
    {
        public const string CheckFailures = "不通过";
        /// <summary>A failure of the bid check: the text the RalvaDex bid check Buss stops on.</summary>
        public const string BidCheckFailures = "检查失败";
        public const string CheckForSuccess = "CheckForSuccess";
    }
}
