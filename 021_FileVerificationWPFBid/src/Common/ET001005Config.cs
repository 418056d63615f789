namespace FileVerification.WPF.Bid.Common
{
    /// <summary>
    /// Word field names of the ET001005 template that the bid program's views read. No file fixes the
    /// value, so it holds its own name.
    /// </summary>
    public static class ET001005Config
    {
        public const string ProjNameCode = "ProjNameCode";
    }
}
