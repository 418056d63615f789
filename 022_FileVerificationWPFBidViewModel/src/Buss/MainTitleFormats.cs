namespace FileVerification.WPF.Bid.ViewModel.Buss
{
    /// <summary>
    /// Main window title formats (MainViewModel.OpenFilePath): {0} is the program version,
    /// {1} the open bid file's path.
    /// </summary>
    public static class MainTitleFormats
    {
        public const string OutZbVersion1 = "投标文件编制工具 V{0}";
        public const string OutZbVersion2 = "投标文件编制工具 V{0} - {1}";
    }
}
