namespace FileVerification.Business
{
    /// <summary>
    /// Naming of the dated backup copies of Tx documents: each name starts with the time stamp in
    /// this format, then one separator (FileManager.ClearUnuseFiles skips both).
    /// </summary>
    public static class TxDocHelper
    {
        public const string PreNameFormat = "yyyyMMddHHmmss";
    }

    /// <summary>
    /// Bid document row of the project table; ProjectTableManager names its column.
    /// </summary>
    public class BidDoc
    {
        public string BidDocName { get; set; }
    }
}
