namespace FileVerification.Model
{
    /// <summary>
    /// 配置文件更新版本信息实体
    /// </summary>
    public class UpdateVersionInfo
    {
        /// <summary>
        /// 配置文件强制更新版本
        /// </summary>
        public string ConfigUpdateVersion { get; set; }

        /// <summary>
        /// 当前更新版本
        /// </summary>
        public string CurrentUpdateVersion { get; set; }


        /// <summary>
        /// 配置文件更新最新小版本
        /// </summary>
        public decimal ConfigRichUpdateVersion { get; set; }

        /// <summary>
        /// 当前文件最新小版本
        /// </summary> 
        public decimal CurrentRichUpdateVersion { get; set; }

        /// <summary>
        /// 配置文件强制更新最新小版本
        /// </summary>
        public decimal ConfigMustUpdateVersion { get; set; }

        /// <summary>
        /// 当前文件强制更新最新小版本
        /// </summary>
        public decimal CurrentMustUpdateVersion { get; set; }

        // Members the region parts use that this class did not hold.
        public string HsUpdateVersion { get; set; }
    }
}
