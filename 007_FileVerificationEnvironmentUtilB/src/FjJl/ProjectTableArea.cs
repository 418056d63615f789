namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.FjJl
{
    /// <summary>
    /// Column names and table codes of the supervision bid tables.
    /// </summary>
    public static class ProjectTableArea
    {
        /// <summary>
        /// 序号列，拼接内容时跳过
        /// </summary>
        public const string Xh = "序号";

        /// <summary>
        /// 已承担的未完工项目表（可清空投标人名称答案）
        /// </summary>
        public const string Ycdwwftxm = "FT01050028";

        /// <summary>
        /// 已承担的监理公司未完工项目表（可清空投标人名称答案）
        /// </summary>
        public const string Ycjlgspdwftxm = "FT01050029";
    }
}
