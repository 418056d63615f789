namespace FileVerification.WPF.ViewModel.Areas.TalnoVia
{
    /// <summary>
    /// Hidden-string stand-in: the obfuscator string table ProjectInfoTextViewModel_TalnoVia calls
    /// (StringHelper.GetString(id)). No string is decoded; GetString returns null for every id.
    /// </summary>
    public static class StringHelper
    {
        public static string GetString(int id)
        {
            return null;
        }
    }
}
