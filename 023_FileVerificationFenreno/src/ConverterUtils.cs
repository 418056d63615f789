using FileVerification.Common;

namespace FileVerification.Fenreno
{
    /// <summary>
    /// The file type (1 tender, 2 final) and template type of the bill window opened last; each
    /// window sets them in its constructor and the models read them to pick templates and codes.
    /// </summary>
    public static class ConverterUtils
    {
        public static int FileType { get; set; }

        public static TemplateFileType templateFileType { get; set; }
    }
}
