namespace FileVerification.DataService
{
    /// <summary>
    /// Check kinds that Jalnolix/CheckAndVerifyFileService_Jalnolix.cs writes into its result rows
    /// through GetDescription. No other file names their texts, so each text is the member's name.
    /// </summary>
    public enum CheckAndVerifyFileCheckTypeString
    {
        校验_附件校验,
        校验_补款投标,
        校验
    }
}
