using FileVerification.EnvironmentUtil.BaseEnv;

namespace FileVerification.WPF.ViewModelBase
{
    /// <summary>
    /// The folder and file names CheckVmBussBase reads; they are the ones BaseEnv holds
    /// (the region check classes use BaseEnv's names directly).
    /// </summary>
    public static class Config
    {
        public const string System_Default_CalcTempAttributeName = BaseEnv.VersionCode;
        public const string CacheFgDir = BaseEnv.TemplateDir;
        public const string projectsDir = BaseEnv.ProjectIdDir;
        public const string filterFile = BaseEnv.TenderExportFileXml;
        /// <summary>Bill version and data version of the highway bill the bid check names as its own.</summary>
        public const string qdVersion_sg_ggLLm_kbbGy_07 = "sg_ggLLm_kbbGy_07";
        public const string dataVersion_sgzLLm_08 = "sgzLLm_08";
    }
}
