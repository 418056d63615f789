// Stand-in for DevExpress.XtraPrinting and DevExpress.XtraRichEdit (not served): the export options
// and start-up switches the parts set. Members hold values only.
namespace DevExpress.XtraPrinting
{
    public enum TextExportMode { Value, Text }

    public class XlsExportOptions
    {
        public XlsExportOptions() { }
        public XlsExportOptions(TextExportMode textExportMode) { TextExportMode = textExportMode; }
        public TextExportMode TextExportMode { get; set; }
        public string SheetName { get; set; }
    }

    public class XlsxExportOptions
    {
        public XlsxExportOptions() { }
        public XlsxExportOptions(TextExportMode textExportMode) { TextExportMode = textExportMode; }
        public TextExportMode TextExportMode { get; set; }
        public string SheetName { get; set; }
    }
}

namespace DevExpress.XtraPrinting.Native
{
    public static class PrintingSettings
    {
        public static bool UseGdiPlusLineBreakAlgorithm { get; set; }
    }
}

namespace DevExpress.XtraRichEdit
{
    public static class RichEditControlCompatibility
    {
        public static bool UsePrintingSystemPdfExport { get; set; }
    }
}
