namespace FileVerification.EnvironmentUtil.BaseEnv
{
    /// <summary>
    /// Column names and text pieces shared by the qualification tables of the bidder file.
    /// </summary>
    public static class BidderTableCode_Env
    {
        /// <summary>
        /// 年份列，拼接资质内容时跳过
        /// </summary>
        public const string Year = "年份";

        /// <summary>
        /// 人员资质等级中去掉的文字
        /// </summary>
        public const string SplitDeterminedQualifications = "级";
    }
}
