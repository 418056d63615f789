// Stand-in for DevExpress.Xpf.Spreadsheet (not served): the spreadsheet control as a plain WPF
// control holding an in-memory workbook. Nothing is drawn or edited.
using System;
using System.Windows.Controls;
using DevExpress.Spreadsheet;
using DevExpress.XtraSpreadsheet;

namespace DevExpress.Xpf.Spreadsheet
{
    public delegate void SpreadsheetCellEventHandler(object sender, SpreadsheetCellEventArgs e);
    public delegate void SpreadsheetCellCancelEventHandler(object sender, SpreadsheetCellCancelEventArgs e);

    public class SpreadsheetControl : Control
    {
        public IWorkbook Document { get; } = new Workbook();
        public Worksheet ActiveWorksheet => Document.Worksheets.ActiveWorksheet;
        public CellRange Selection { get; set; }
        public bool ReadOnly { get; set; }
        public bool LoadDocument(string fileName) => Document.LoadDocument(fileName);
        public bool LoadDocument(string fileName, DocumentFormat format) => Document.LoadDocument(fileName, format);
        public void SaveDocument(string fileName) => Document.SaveDocument(fileName);
        public void SaveDocument(string fileName, DocumentFormat format) => Document.SaveDocument(fileName, format);
        public void SaveDocument() { }
        public void SaveDocumentAs() { }
        public event System.ComponentModel.CancelEventHandler DocumentClosing;
        public event RowsChangingEventHandler RowsRemoving;
        public event SpreadsheetCellEventHandler CellValueChanged;
        public event SpreadsheetCellCancelEventHandler CellBeginEdit;
        public event EventHandler SelectionChanged;
    }
}
