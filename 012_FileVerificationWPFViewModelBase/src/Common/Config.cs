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

        /// <summary>
        /// Names the QuavoVel attachment screen reads: the folder and file an imported bidder bill
        /// is kept under, the project's base-info file holding the bill versions (the Sl screen
        /// reads the same 基本信息.xml) and the question asked before a row is removed.
        /// </summary>
        public const string BidderBillDirName = "BidderBill";
        public const string FileName_BidderBillFromBillTbqd = "BidderBillFromBillTbqd.xml";
        public const string XmlBaseInfoFileName = "基本信息.xml";
        public const string DeleteMessage = "确定要删除所选行吗？";
    }
}
