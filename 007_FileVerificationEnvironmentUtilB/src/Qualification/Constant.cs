namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.JaltaLin
{
    /// <summary>
    /// Separators used when joining qualification rows into one sentence.
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// 行之间的分隔符
        /// </summary>
        public const string XZChar = "、";

        /// <summary>
        /// 表之间的分隔符
        /// </summary>
        public const string ChangChar = "，";
    }
}
