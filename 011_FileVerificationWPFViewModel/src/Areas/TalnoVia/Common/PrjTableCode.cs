namespace FileVerification.WPF.ViewModel.Areas.TalnoVia
{
    /// <summary>
    /// Table codes (and their bookmarks) of the TalnoVia documents (WordEditVmBuss_TalnoVia). The attachment
    /// table is the 附件列表 bookmark WordeEditVmBussBase.GetAttachFileTable writes; the others hold their own name.
    /// </summary>
    public static class PrjTableCode
    {
        public const string ProjectSpecialized = "ProjectSpecialized";
        public const string ZzContent = "ZzContent";
        public const string Table7a = "Table7a";
        public const string Table7b = "Table7b";
        public const string TableAttachFiles = "附件列表";
    }
}
