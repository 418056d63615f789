// Stand-in for Microsoft.Office.Interop.Word (not served): the COM interfaces and enumerations the
// parts name. No implementation ships here; an instance only comes from Word through COM.
namespace Microsoft.Office.Interop.Word
{
    public enum WdExportFormat { wdExportFormatPDF = 17, wdExportFormatXPS = 18 }
    public enum WdExportOptimizeFor { wdExportOptimizeForPrint = 0, wdExportOptimizeForOnScreen = 1 }
    public enum WdExportRange { wdExportAllDocument = 0, wdExportSelection = 1, wdExportCurrentPage = 2, wdExportFromTo = 3 }
    public enum WdExportItem { wdExportDocumentContent = 0, wdExportDocumentWithMarkup = 7 }
    public enum WdExportCreateBookmarks { wdExportCreateNoBookmarks = 0, wdExportCreateHeadingBookmarks = 1, wdExportCreateWordBookmarks = 2 }

    public interface Application
    {
        bool Visible { get; set; }
        Documents Documents { get; }
    }

    public interface Documents
    {
        Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog);
    }

    public interface _Document
    {
        Bookmarks Bookmarks { get; }
        void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAfterExport,
            WdExportOptimizeFor OptimizeFor, WdExportRange Range, int From, int To, WdExportItem Item,
            bool IncludeDocProps, bool KeepIRM, WdExportCreateBookmarks CreateBookmarks, bool DocStructureTags,
            bool BitmapMissingFonts, bool UseISO19005_1, ref object FixedFormatExtClassPtr);
        void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public interface Document : _Document { }

    public interface Bookmarks
    {
        Bookmark get_Item(object Index);
    }

    public interface Bookmark
    {
        Range Range { get; }
    }

    public interface Range
    {
        InlineShapes InlineShapes { get; }
    }

    public interface InlineShapes
    {
        /// <summary>
        /// The optional arguments are taken by value here; the Word interop declares them as ref
        /// object.
        /// </summary>
        InlineShape AddPicture(string FileName, object LinkToFile, object SaveWithDocument, object Range);
    }

    public interface InlineShape
    {
        float Width { get; set; }
        float Height { get; set; }
    }
}
