namespace FileVerification.Common
{
    /// <summary>
    /// File extensions the bill-of-quantities import tells apart (023 EQdFileInfo).
    /// </summary>
    public static class ConstStr
    {
        /// <summary>A plain bill data file, imported as it is.</summary>
        public const string ProjectExtNameSql = ".xml";

        /// <summary>A saved (zipped) bill project, as MainWindow saves it (*.glyhqdXM), compared in lower case.</summary>
        public const string ProjectExtNameXml = ".glyhqdxm";

        /// <summary>Bookmark (and table id) of the QuavoVel bidder tables.</summary>
        public const string APPTableBookMarkName = "APPTableBookMarkName";
    }
}
