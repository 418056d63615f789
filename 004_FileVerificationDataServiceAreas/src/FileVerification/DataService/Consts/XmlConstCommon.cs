namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Fjjl/DataGenerateService_FjJl.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class XmlConstCommon
    {
        public const string XmlCPUInfo = "XmlCPUInfo";
        public const string XmlNetworkCardInfo = "XmlNetworkCardInfo";
        public const string XmlDiskInfo = "XmlDiskInfo";
        public const string XmlVersionValue = "XmlVersionValue";
        public const string XmlSendTimeFormatter = "XmlSendTimeFormatter";
        public const string iXmlBid = "iXmlBid";
        public const string iXmlPerformance = "iXmlPerformance";
        public const string iXmlInvoice = "iXmlInvoice";
        public const string XmlDateFormatter = "XmlDateFormatter";
        public const string XmlRowSortIndex = "XmlRowSortIndex";
        public const string XmlRowIdentfierCode = "XmlRowIdentfierCode";
        public const string XmlBoolTrue = "XmlBoolTrue";
        public const string XmlBoolFalse = "XmlBoolFalse";
        public const string XmlADateFormatter = "XmlADateFormatter";
        public const string XmlCellSortIndex = "XmlCellSortIndex";
        public const string XmlCellIdentfierCode = "XmlCellIdentfierCode";
        public const string XmlFileVersion2 = "XmlFileVersion2";
        public const string XmlRowFlagPrefix = "XmlRowFlagPrefix";
    }
}
