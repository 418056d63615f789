namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// Kinds of clause tables that MembersBidViewModel looks up by ProjectTable.Id. No file in
    /// the tree states the id of the bidder table; 1 is this class's own choice.
    /// </summary>
    public static class SystemConstant
    {
        public enum ClauseType
        {
            Bidder = 1,
        }
    }
}
