using FileVerification.BillOfQuantities.Tools;

namespace FileVerification.Service
{
    /// <summary>
    /// Paths of the bill configuration files, relative to the application folder.
    /// </summary>
    public static class QDConsts
    {
        /// <summary>The bill row catalogue (item list) that BillTools.GetBaseQdList reads.</summary>
        public const string GlQdConfigXmlPath = BillTools.TENDER_HISTORY_BASEINFO_GlQdConfig;
    }
}
