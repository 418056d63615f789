namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// Enumerations of the bidder member screen (MembersBidViewModel).
    /// </summary>
    public static class Enums
    {
        /// <summary>
        /// ProjectTable.TabType of the bidder detail tables whose rows the screen reads:
        /// Table_N is type N.
        /// </summary>
        public enum ProjectTableType
        {
            Table_7 = 7,
            Table_8 = 8,
            Table_9 = 9
        }
    }
}
