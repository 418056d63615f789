namespace FileVerification.WPF.Bid.ViewModel.Areas.Normal.VmBuss
{
    /// <summary>
    /// Folder and file names the Normal area's file check (CheckAndVerifyFileBuss_Normal) builds
    /// its paths from. The working folder of a bid file is
    /// BaseDirectory + BidderWorking + ProjectID, the project folder (BidderFileInfo.BaseDir);
    /// names starting with a separator are appended to a folder path that has none at its end.
    /// </summary>
    public static class Constant
    {
        public const string SeparatorChar = "\\";
        /// <summary>Under the application directory: the templates (TemplateFileName + ".docx").</summary>
        public const string ConfigDirectory = "Config\\";
        /// <summary>Under the application directory: one working folder per project, the project folder.</summary>
        public const string BidderWorking = "Projects\\";
        /// <summary>The unpacked bid files (listed as "BidderZipDir\name").</summary>
        public const string BidderZipDir = "\\BidderZipDir";
        public const string BidderZipTempDir = "\\BidderZipTemp";
        public const string BidderFileName = "\\BidderFile.xml";
        public const string BidderXMLFileDir = "BidderXML";
        public const string GenerateDirectory = "\\Generate\\";
        public const string AttachmentDirectory = "\\Attachment";
    }

    /// <summary>
    /// Name of the bid data file the Normal area packs with the bid: the bid template's file in the
    /// project folder, which the check generates.
    /// </summary>
    public static class ParserFileHelper
    {
        public const string EbidFileName = "BidderEbid.xml";
    }
}
