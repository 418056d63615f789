using Common.Interface;
using foxit.pdf;
using RENLAVIK.ModelsDto;
using System.Collections.Generic;

namespace PDFOperate
{
    /// <summary>
    /// 一个PDF文件的文本操作：打开文件，检查时调用 PdfHighlighter、PdfSignature、PdfBookmarkExtractor，Save 时把标注存到 saveFilePath
    /// </summary>
    public class PdfOperate : IPDFOperate
    {
        private readonly PDFDoc _pdfDocument;

        private readonly string _saveFilePath;

        public PdfOperate(string filePath, string saveFilePath = "")
        {
            // The document is opened and loaded once here, and every check below works on this
            // same instance, so annotations added by one check remain in place for the later
            // checks and for Save.
            _pdfDocument = new PDFDoc(filePath);
            _pdfDocument.Load(null);
            // An empty or null save path makes Save write nothing, so an instance opened only for
            // reading never touches the disk.
            _saveFilePath = saveFilePath;
        }

        public BookmarkInfoDto GetBookmarks()
        {
            return PdfBookmarkExtractor.GetBookmarks(_pdfDocument);
        }

        public ResponseInfoDto HighlightText(string pattern, string compareText, List<int> pageRange)
        {
            return PdfHighlighter.HighlightText(_pdfDocument, pattern, compareText, pageRange);
        }

        public ResponseInfoDto NumberCompareHighlightText(string pattern, string compareText, List<int> pageRange, bool lessThan = true)
        {
            return PdfHighlighter.NumberCompareHighlightText(_pdfDocument, pattern, compareText, pageRange, lessThan);
        }

        public ResponseInfoDto CompareText(string oringalText, List<int> pageRange)
        {
            return PdfHighlighter.CompareText(_pdfDocument, oringalText, pageRange);
        }

        /// <summary>
        /// 所给页码中有页面即通过
        /// </summary>
        public ResponseInfoDto ContentExists(List<int> pageRange)
        {
            return PdfHighlighter.ContentExists(_pdfDocument, string.Empty, pageRange);
        }

        public ResponseInfoDto ContentIsEmpty(string pattern, List<int> pageRange)
        {
            return PdfHighlighter.ContentIsEmpty(_pdfDocument, pattern, pageRange);
        }

        public ResponseInfoDto ContainTextHighlight(string pattern, List<string> compareText, MatchMode matchMode = MatchMode.exact, List<int> pageNumbers = null)
        {
            return PdfHighlighter.ContainTextHighlight(_pdfDocument, pattern, compareText, matchMode, pageNumbers);
        }

        public string GetMatchedText(string startText, string endText, List<int> pageRange)
        {
            return PdfHighlighter.GetMatchedText(_pdfDocument, startText, endText, pageRange);
        }

        public ResponseInfoDto CheckSignature(List<string> names, string kbsj, string checkName)
        {
            return PdfSignature.CheckSignature(_pdfDocument, names, kbsj, checkName);
        }

        public void Save()
        {
            // Highlights added by the checks reach a file only through this call. Save must come
            // before Dispose, because it uses the loaded document.
            if (!string.IsNullOrEmpty(_saveFilePath))
            {
                _pdfDocument.SaveAs(_saveFilePath, (int)PDFDoc.SaveFlags.e_SaveFlagNoOriginal);
            }
        }

        public void Dispose()
        {
            // Releases the loaded document. No method of this instance can be used afterwards,
            // including Save.
            _pdfDocument.Dispose();
        }
    }
}
