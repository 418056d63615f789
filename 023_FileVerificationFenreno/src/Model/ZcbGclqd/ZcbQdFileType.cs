namespace FileVerification.Fenreno.Model.ZcbGclqd
{
    /// <summary>
    /// Values of EZcbFileInfo.FileType beyond the tender (1) and final (2) bills that windows are
    /// opened with.
    /// </summary>
    public static class ZcbQdFileType
    {
        /// <summary>Smart-construction bid bill: its provisional sums cannot be added or removed.</summary>
        public const int 智能建造投标工程量 = 3;
    }
}
