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

        // Document types the Sl evaluation screen names its items by (DetailEvaluateViewModel_Sl).
        public const string 水土保持方案 = "水土保持方案";
        public const string 初步设计 = "初步设计";
        public const string 施工图设计 = "施工图设计";
    }
}
