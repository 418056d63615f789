namespace FileVerification.WPFBase
{
    /// <summary>
    /// Names of the table row buttons, shown as their tooltip and used to pick their action.
    /// </summary>
    public static class StyleConstants
    {
        public const string Delete = "Delete";
    }
}
