namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// Keys of the lists MainViewModel keeps through DataHistoryManager (its name is the key).
    /// </summary>
    public enum DataHistoryType
    {
        /// <summary>Bid documents opened, which also tells a file already open elsewhere.</summary>
        BiddingDocumentHistory
    }
}
