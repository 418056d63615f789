namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// Folder and file names the tender program uses while packing a generated file
    /// (CheckAndVerifyFileBuss_Normal): the per-project work folder under the program folder, the
    /// archive suffix, the folder of inner Word files and the out-box folder of the package.
    /// </summary>
    public static class LocalApp
    {
        public static class PathConfig
        {
            public const string TempWordFolder = "TempWord";
            public const string ZipFileSuffix = ".zip";
            public const string WordInnerFile = "WordInner";
        }

        public static class FilePath_Name
        {
            public const string PagkageFileOutBoxFile = "OutBox";
        }
    }
}
