// Stand-in for DevExpress.Xpf.Spreadsheet (not served): the spreadsheet control as a plain WPF
// control holding a workbook (DevExpress.Office's stand-in) that it loads from and saves to a file.
// Nothing is drawn or edited, so its cell, row and selection events are never raised.
using System;
using System.IO;
using System.Windows.Controls;
using DevExpress.Spreadsheet;
using DevExpress.XtraSpreadsheet;

namespace DevExpress.Xpf.Spreadsheet
{
    public delegate void SpreadsheetCellEventHandler(object sender, SpreadsheetCellEventArgs e);
    public delegate void SpreadsheetCellCancelEventHandler(object sender, SpreadsheetCellCancelEventArgs e);

    public class SpreadsheetControl : Control
    {
        string fileName; // the file last loaded or saved, which SaveDocument() writes
        public IWorkbook Document { get; } = new Workbook();
        public bool LoadDocument(string fileName)
        {
            bool loaded = Document.LoadDocument(fileName);
            this.fileName = fileName;
            return loaded;
        }
        // Writes the file last loaded or saved; with none yet, asks for one as SaveDocumentAs does.
        public void SaveDocument()
        {
            if (fileName == null) SaveDocumentAs();
            else Document.SaveDocument(fileName);
        }
        public void SaveDocumentAs()
        {
            string ext = fileName == null ? ".xlsx" : Path.GetExtension(fileName);
            var dialog = new Microsoft.Win32.SaveFileDialog { Filter = "Excel表|*" + ext, DefaultExt = ext, FileName = Path.GetFileName(fileName ?? "") };
            if (dialog.ShowDialog() != true) return;
            Document.SaveDocument(dialog.FileName);
            fileName = dialog.FileName;
        }
        public event System.ComponentModel.CancelEventHandler DocumentClosing;
        public event RowsChangingEventHandler RowsRemoving;
        public event SpreadsheetCellEventHandler CellValueChanged;
        public event SpreadsheetCellCancelEventHandler CellBeginEdit;
    }
}
