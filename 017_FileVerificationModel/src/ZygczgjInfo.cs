namespace FileVerification.Model
{
    /// <summary>
    /// One specialist-works (专业工程暂估价) row read from a bill file: numbers and names as the file
    /// gives them, prices and total in decimal.
    /// </summary>
    public class ZygczgjInfo
    {
        public string Idx { get; set; }
        public string Name { get; set; }
        public string PrjType { get; set; }
        public string FbType { get; set; }
        public string FbPerson { get; set; }
        public decimal BhsPrice { get; set; }
        public decimal Zzs { get; set; }
        public decimal HsPrice { get; set; }
        public decimal Total { get; set; }
        public string Remark { get; set; }
    }
}
