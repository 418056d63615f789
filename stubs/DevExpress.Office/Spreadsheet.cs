// Stand-in for DevExpress.Spreadsheet (not served): a workbook model holding its sheets' names and cell
// values in memory. LoadDocument reads them from an .xlsx/.xls file through NPOI (served), a formula
// cell as its last result; SaveDocument writes the values changed since into that file's workbook,
// leaving the other cells, formulas and formats as they were. Fills are kept in memory only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.SS.UserModel;
using XlWorkbook = NPOI.SS.UserModel.IWorkbook;

namespace DevExpress.Spreadsheet
{
    public class CellValue
    {
        readonly object value;
        internal CellValue(object value) { this.value = value; }
        internal static readonly CellValue Empty = new CellValue(null);
        public bool IsEmpty => value == null || (value is string s && s.Length == 0);
        public double NumericValue => value is double d ? d : 0d;
        internal object ToObject() => value;
        public override string ToString() => value == null ? "" : Convert.ToString(value);
        public static implicit operator CellValue(string v) => new CellValue(v);
        public static implicit operator CellValue(double v) => new CellValue(v);
    }

    public class CellRange : IEnumerable<Cell>
    {
        internal readonly Worksheet Sheet;
        internal CellRange(Worksheet sheet, int top, int left, int bottom, int right)
        { Sheet = sheet; TopRowIndex = top; LeftColumnIndex = left; this.bottom = bottom; this.right = right; }
        readonly int bottom, right;
        public int TopRowIndex { get; }
        public int LeftColumnIndex { get; }
        public int RowCount => bottom - TopRowIndex + 1;
        public System.Drawing.Color FillColor { get; set; }
        public virtual CellValue Value { get => this.FirstOrDefault()?.Value ?? CellValue.Empty; set { foreach (var c in this) c.Value = value; } }
        public IEnumerator<Cell> GetEnumerator()
        {
            for (int r = TopRowIndex; r <= bottom; r++)
                for (int c = LeftColumnIndex; c <= right; c++)
                    yield return Sheet.Cells[r, c];
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Cell : CellRange
    {
        CellValue value = CellValue.Empty;
        internal Cell(Worksheet sheet, int row, int column) : base(sheet, row, column, row, column) { }
        internal int RowIndex => TopRowIndex;
        internal int ColumnIndex => LeftColumnIndex;
        public override CellValue Value { get => value; set => this.value = value ?? CellValue.Empty; }
    }

    public class CellCollection
    {
        readonly Worksheet sheet;
        readonly Dictionary<long, Cell> cells = new Dictionary<long, Cell>();
        internal CellCollection(Worksheet sheet) { this.sheet = sheet; }
        public Cell this[int row, int column]
        {
            get
            {
                long key = ((long)row << 20) | (uint)column;
                if (!cells.TryGetValue(key, out var c)) cells[key] = c = new Cell(sheet, row, column);
                return c;
            }
        }
        internal IEnumerable<Cell> All => cells.Values;
    }

    public class Row : CellRange
    {
        internal Row(Worksheet sheet, int index) : base(sheet, index, 0, index, 16383) { Index = index; }
        internal int Index { get; }
        public Cell this[int column] => Sheet.Cells[Index, column];
    }

    public class RowCollection
    {
        readonly Worksheet sheet;
        internal RowCollection(Worksheet sheet) { this.sheet = sheet; }
        public Row this[int index] => new Row(sheet, index);
    }

    public class Worksheet
    {
        internal Worksheet(string name) { Name = name; Cells = new CellCollection(this); Rows = new RowCollection(this); SelectedCell = Cells[0, 0]; }
        public string Name { get; }
        internal CellCollection Cells { get; }
        public RowCollection Rows { get; }
        /// <summary>
        /// This is always cell A1, whatever is selected, whereas in DevExpress it follows the
        /// selection.
        /// </summary>
        public CellRange SelectedCell { get; }
    }

    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        readonly Workbook book;
        Worksheet active;
        internal WorksheetCollection(Workbook book) { this.book = book; }
        internal List<Worksheet> Items { get; } = new List<Worksheet>();
        public Worksheet this[int index] => Items[index];
        public Worksheet this[string name] => Items.FirstOrDefault(w => w.Name == name);
        // Another sheet made active raises the workbook's ActiveSheetChanged.
        public Worksheet ActiveWorksheet
        {
            get => active;
            set { if (value == active) return; active = value; book.OnActiveSheetChanged(value); }
        }
        public IEnumerator<Worksheet> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
    }

    public class ActiveSheetChangedEventArgs : EventArgs
    {
        public string NewActiveSheetName { get; set; }
    }
    public delegate void ActiveSheetChangedEventHandler(object sender, ActiveSheetChangedEventArgs e);

    public class SheetRenamingEventArgs : System.ComponentModel.CancelEventArgs
    {
    }
    public delegate void SheetRenamingEventHandler(object sender, SheetRenamingEventArgs e);

    public class ColumnsChangingEventArgs : System.ComponentModel.CancelEventArgs
    {
    }
    public delegate void ColumnsChangingEventHandler(object sender, ColumnsChangingEventArgs e);

    public class RowsChangingEventArgs : System.ComponentModel.CancelEventArgs
    {
    }
    public delegate void RowsChangingEventHandler(object sender, RowsChangingEventArgs e);

    public interface IWorkbook
    {
        event ActiveSheetChangedEventHandler ActiveSheetChanged;
        event ColumnsChangingEventHandler ColumnsRemoving;
        event ColumnsChangingEventHandler ColumnsInserting;
        event SheetRenamingEventHandler SheetRenaming;
        event EventHandler SelectionChanged;
        WorksheetCollection Worksheets { get; }
        bool LoadDocument(string fileName);
        void SaveDocument(string fileName);
    }

    public class Workbook : IWorkbook
    {
        XlWorkbook book; // the workbook last read or written, into which SaveDocument writes the changed values
        // A new workbook holds one empty sheet, as the loaded one replaces.
        public Workbook()
        {
            Worksheets = new WorksheetCollection(this);
            Worksheets.Items.Add(new Worksheet("Sheet1"));
            Worksheets.ActiveWorksheet = Worksheets[0];
        }
        public event ActiveSheetChangedEventHandler ActiveSheetChanged;
        /// <summary>
        /// None of these four events is ever raised here, whereas DevExpress raises them as columns
        /// are removed or inserted, a sheet is renamed or the selection moves.
        /// </summary>
        public event ColumnsChangingEventHandler ColumnsRemoving;
        public event ColumnsChangingEventHandler ColumnsInserting;
        public event SheetRenamingEventHandler SheetRenaming;
        public event EventHandler SelectionChanged;
        public WorksheetCollection Worksheets { get; }
        internal void OnActiveSheetChanged(Worksheet sheet) => ActiveSheetChanged?.Invoke(this, new ActiveSheetChangedEventArgs { NewActiveSheetName = sheet?.Name });

        public bool LoadDocument(string fileName)
        {
            using (var stream = File.OpenRead(fileName)) book = WorkbookFactory.Create(stream);
            Worksheets.Items.Clear();
            for (int i = 0; i < book.NumberOfSheets; i++)
            {
                ISheet xlSheet = book.GetSheetAt(i);
                var sheet = new Worksheet(xlSheet.SheetName);
                foreach (IRow row in xlSheet)
                    foreach (ICell cell in row)
                        sheet.Cells[cell.RowIndex, cell.ColumnIndex].Value = Read(cell);
                Worksheets.Items.Add(sheet);
            }
            Worksheets.ActiveWorksheet = Worksheets.Items.Count == 0 ? null : Worksheets[book.ActiveSheetIndex];
            return true;
        }

        // A new file is written as .xls where its name says so and as .xlsx otherwise; a loaded one
        // keeps the form it was read in.
        public void SaveDocument(string fileName)
        {
            if (book == null)
                book = Path.GetExtension(fileName).Equals(".xls", StringComparison.OrdinalIgnoreCase) ? new NPOI.HSSF.UserModel.HSSFWorkbook() : (XlWorkbook)new NPOI.XSSF.UserModel.XSSFWorkbook();
            foreach (Worksheet sheet in Worksheets)
            {
                ISheet xlSheet = book.GetSheet(sheet.Name) ?? book.CreateSheet(sheet.Name);
                foreach (Cell cell in sheet.Cells.All)
                {
                    ICell xlCell = xlSheet.GetRow(cell.RowIndex)?.GetCell(cell.ColumnIndex);
                    CellValue old = xlCell == null ? CellValue.Empty : Read(xlCell);
                    if (old.IsEmpty && cell.Value.IsEmpty || Equals(old.ToObject(), cell.Value.ToObject()))
                        continue;
                    xlCell = xlCell ?? (xlSheet.GetRow(cell.RowIndex) ?? xlSheet.CreateRow(cell.RowIndex)).CreateCell(cell.ColumnIndex);
                    if (cell.Value.IsEmpty) xlCell.SetBlank();
                    else if (cell.Value.ToObject() is double d) xlCell.SetCellValue(d);
                    else xlCell.SetCellValue(cell.Value.ToString());
                }
            }
            using (var stream = File.Create(fileName)) book.Write(stream);
        }

        static CellValue Read(ICell cell)
        {
            switch (cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType)
            {
                case CellType.Numeric: return DateUtil.IsCellDateFormatted(cell) ? new CellValue(cell.DateCellValue) : new CellValue(cell.NumericCellValue);
                case CellType.String: return cell.StringCellValue;
                case CellType.Boolean: return new CellValue(cell.BooleanCellValue);
                default: return CellValue.Empty;
            }
        }
    }
}

namespace DevExpress.XtraSpreadsheet
{
    public class SpreadsheetCellEventArgs : EventArgs
    {
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
    }

    public class SpreadsheetCellCancelEventArgs : SpreadsheetCellEventArgs
    {
        public bool Cancel { get; set; }
    }
}
