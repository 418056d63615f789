namespace FileVerification.WPF.ViewModel.Areas.IxreRa
{
    /// <summary>
    /// Hidden-string stand-in: this region's obfuscator string table. No string is decoded; GetString
    /// returns null for every id, so titles and messages read from it are empty.
    /// </summary>
    public static class StringDefine
    {
        public static string GetString(int id)
        {
            return null;
        }
    }

    /// <summary>
    /// Messages PrimaryEvaluateTableViewModel_IxreRa publishes to the evaluation table view once it is
    /// loaded; each holds its own name.
    /// </summary>
    public static class UploadCommonData
    {
        public const string 明细评估_溯源_主体JzsfzzTableView = "明细评估_溯源_主体JzsfzzTableView";
        public const string 明细评估_审查_主体JzsfzzTableView = "明细评估_审查_主体JzsfzzTableView";
    }

    /// <summary>
    /// Word field of the organisation's registration number (WordEditVmBuss_IxreRa looks for it in the
    /// field text); it holds its own name.
    /// </summary>
    public static class Global
    {
        public const string ORG_REGISTNUM = "ORG_REGISTNUM";
    }
}
