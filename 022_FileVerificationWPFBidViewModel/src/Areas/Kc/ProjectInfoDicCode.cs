namespace FileVerification.WPF.Bid.ViewModel.Areas.Kc
{
    /// <summary>
    /// Field codes (WordFieldName) of the Kc survey-fee fields the project-info screen sums; each
    /// code is the field's own name.
    /// </summary>
    public static class ProjectInfoDicCode
    {
        public const string SbkcGcqc = "SbkcGcqc";
        public const string SbkcLzbolen = "SbkcLzbolen";
        public const string SbkcLzboheight = "SbkcLzboheight";
        public const string SbkcLzbowidth = "SbkcLzbowidth";
        public const string Sbkclxbm = "Sbkclxbm";
        public const string SbkcJfbk = "SbkcJfbk";
        public const string SbkcJfbg = "SbkcJfbg";
        public const string SbkcJfbc = "SbkcJfbc";
        public const string SbkcJfbb = "SbkcJfbb";
        public const string Kcdj = "Kcdj";
    }
}
