namespace FileVerification.Fenreno.ZcbGclqd
{
    /// <summary>
    /// Project and export file types of the bill window MainWindow_Zcb: the project is saved as a
    /// .zcbgl archive and exported as a .pkg package (the forms EZcbFileInfo.CreateProject reads).
    /// </summary>
    public static class AppConfig
    {
        public const string ProjectExt = ".zcbgl";
        public const string Filter = "工程量清单项目(*.zcbgl)|*.zcbgl";
        public const string ExportExt = ".pkg";
        public const string ExportFilterZb = "招标工程量清单(*.pkg)|*.pkg";
        public const string ExportFilterSh = "审核工程量清单(*.pkg)|*.pkg";
    }
}
