namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// Turns a ResourceWPFBidViewModel text into the text shown in the WPF windows. The program
    /// ships one language only, so the text is shown as it is.
    /// </summary>
    public static class LanguageHelper
    {
        public static string TranslateWPF(string text) => text;
    }
}
