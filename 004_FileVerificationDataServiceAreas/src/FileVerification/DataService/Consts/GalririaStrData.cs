namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Jalnolix/DataGenerateService_Jalnolix.4.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class GalririaStrData
    {
        public const string zzgj = "zzgj";
        public const string cpu = "cpu";
        public const string mac = "mac";
        public const string cip = "cip";
        public const string zzsj = "zzsj";
        public const string cdatetime = "cdatetime";
        public const string Order = "Order";
        public const string JG2018V_Code = "JG2018V_Code";
    }
}
