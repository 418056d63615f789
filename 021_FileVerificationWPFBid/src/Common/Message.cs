namespace FileVerification.WPF.Bid.Common
{
    /// <summary>
    /// Texts the bid program's views show. No file fixes their wording, so each holds its own name.
    /// </summary>
    public static class Message
    {
        public const string ImportFromWord_UsageInstructions = "ImportFromWord_UsageInstructions";
    }
}
