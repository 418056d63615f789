namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Jalnolix/DataGenerateService_Jalnolix.GenerateFileBid.cs.
    /// No writer elsewhere fixes these names, so each name is the member's own; date formats,
    /// flags and yes/no texts hold the values the callers format or compare with.
    /// </summary>
    public static class GalririaStrData
    {
        public const string zzgj = "zzgj";
        public const string cpu = "cpu";
        public const string mac = "mac";
        public const string cip = "cip";
        public const string zzsj = "zzsj";
        public const string cdatetime = "yyyy-MM-dd HH:mm:ss";
        public const string Order = "Order";
        public const string JG2018V_Code = "JG2018V_Code";
    }
}
