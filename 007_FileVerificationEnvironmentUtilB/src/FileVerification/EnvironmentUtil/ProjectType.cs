namespace FileVerification.EnvironmentUtil
{
    /// <summary>
    /// 项目类型
    /// </summary>
    public static class ProjectType
    {
        /// <summary>
        /// 竞争性比选
        /// </summary>
        public const string JingZhengXing = "竞争性比选";
    }
}
