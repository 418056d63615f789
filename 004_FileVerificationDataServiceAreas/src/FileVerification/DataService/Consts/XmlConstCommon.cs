namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Fjjl/DataGenerateService_FjJl.cs.
    /// No writer elsewhere fixes these names, so each name is the member's own; date formats,
    /// flags and yes/no texts hold the values the callers format or compare with.
    /// </summary>
    public static class XmlConstCommon
    {
        public const string XmlCPUInfo = "XmlCPUInfo";
        public const string XmlNetworkCardInfo = "XmlNetworkCardInfo";
        public const string XmlDiskInfo = "XmlDiskInfo";
        public const string XmlVersionValue = "XmlVersionValue";
        public const string XmlSendTimeFormatter = "yyyy-MM-dd HH:mm:ss";
        public const string iXmlBid = "iXmlBid";
        public const string iXmlPerformance = "iXmlPerformance";
        public const string iXmlInvoice = "iXmlInvoice";
        public const string XmlDateFormatter = "yyyy-MM-dd";
        public const string XmlRowSortIndex = "XmlRowSortIndex";
        public const string XmlRowIdentfierCode = "XmlRowIdentfierCode";
        public const string XmlBoolTrue = "true";
        public const string XmlBoolFalse = "false";
        public const string XmlADateFormatter = "yyyy-MM-dd HH:mm";
        public const string XmlCellSortIndex = "XmlCellSortIndex";
        public const string XmlCellIdentfierCode = "XmlCellIdentfierCode";
        public const string XmlFileVersion2 = "XmlFileVersion2";
        public const string XmlRowFlagPrefix = "XmlRowFlagPrefix";
    }
}
