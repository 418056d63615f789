namespace FileVerification.WPF.ViewModel.Areas.Sj.VmBuss
{
    /// <summary>
    /// The way a project is opened; CheckAndVerifyFileBuss_Sj compares the project's version with Tender.
    /// </summary>
    public enum ProjectOpenType
    {
        Tender
    }

    /// <summary>
    /// Files of a project folder that MainVmBuss_Sj saves and reads back: the config the project is
    /// opened with (as ProjectFileManager names it) and its data archive.
    /// </summary>
    public static class EnvironmentInfo
    {
        public const string ConfigFileName = @"\" + FileVerification.Business.Consts.FILE_SRC_XML;
        public const string ArchiveFileName = @"\" + FileVerification.Business.Consts.FILE_SRC_XML_DATA;
    }
}
