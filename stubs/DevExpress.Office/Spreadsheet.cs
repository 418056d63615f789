// Stand-in for DevExpress.Spreadsheet (not served): a workbook model that holds cell values in
// memory. No formulas, formats or files are processed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Spreadsheet
{
    public enum DocumentFormat { Undefined, Xlsx, Xls, Csv, Text }

    public class CellValue
    {
        readonly object value;
        public CellValue(object value) { this.value = value; }
        public static readonly CellValue Empty = new CellValue(null);
        public bool IsEmpty => value == null || (value is string s && s.Length == 0);
        public double NumericValue => value is double d ? d : 0d;
        public object ToObject() => value;
        public override string ToString() => value == null ? "" : Convert.ToString(value);
        public static implicit operator CellValue(string v) => new CellValue(v);
        public static implicit operator CellValue(double v) => new CellValue(v);
        public static implicit operator CellValue(int v) => new CellValue((double)v);
        public static implicit operator CellValue(decimal v) => new CellValue((double)v);
        public static implicit operator CellValue(bool v) => new CellValue(v);
        public static implicit operator CellValue(DateTime v) => new CellValue(v);
        public static CellValue FromObject(object v) => new CellValue(v);
    }

    public class CellRange : IEnumerable<Cell>
    {
        internal readonly Worksheet Sheet;
        public CellRange(Worksheet sheet, int top, int left, int bottom, int right)
        { Sheet = sheet; TopRowIndex = top; LeftColumnIndex = left; BottomRowIndex = bottom; RightColumnIndex = right; }
        public int TopRowIndex { get; }
        public int LeftColumnIndex { get; }
        public int BottomRowIndex { get; }
        public int RightColumnIndex { get; }
        public int RowCount => BottomRowIndex - TopRowIndex + 1;
        public System.Drawing.Color FillColor { get; set; }
        public int ColumnCount => RightColumnIndex - LeftColumnIndex + 1;
        public Worksheet Worksheet => Sheet;
        public virtual CellValue Value { get => this.FirstOrDefault()?.Value ?? CellValue.Empty; set { foreach (var c in this) c.Value = value; } }
        public Cell this[int row, int column] => Sheet.Cells[TopRowIndex + row, LeftColumnIndex + column];
        public Cell this[int index] => this[index / ColumnCount, index % ColumnCount];
        public IEnumerator<Cell> GetEnumerator()
        {
            for (int r = TopRowIndex; r <= BottomRowIndex; r++)
                for (int c = LeftColumnIndex; c <= RightColumnIndex; c++)
                    yield return Sheet.Cells[r, c];
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Cell : CellRange
    {
        CellValue value = CellValue.Empty;
        public Cell(Worksheet sheet, int row, int column) : base(sheet, row, column, row, column) { }
        public int RowIndex => TopRowIndex;
        public int ColumnIndex => LeftColumnIndex;
        public override CellValue Value { get => value; set => this.value = value ?? CellValue.Empty; }
        public string Formula { get; set; }
        public bool Protected { get; set; }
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
        internal int LastRow => cells.Count == 0 ? -1 : cells.Values.Max(c => c.RowIndex);
        internal int LastColumn => cells.Count == 0 ? -1 : cells.Values.Max(c => c.ColumnIndex);
    }

    public class Row : CellRange
    {
        public Row(Worksheet sheet, int index) : base(sheet, index, 0, index, 16383) { Index = index; }
        public int Index { get; }
        public new Cell this[int column] => Sheet.Cells[Index, column];
        public bool Visible { get; set; } = true;
        public double Height { get; set; }
    }

    public class Column : CellRange
    {
        public Column(Worksheet sheet, int index) : base(sheet, 0, index, 1048575, index) { Index = index; }
        public int Index { get; }
        public new Cell this[int row] => Sheet.Cells[row, Index];
        public bool Visible { get; set; } = true;
        public double Width { get; set; }
    }

    public class RowCollection : IEnumerable<Row>
    {
        readonly Worksheet sheet;
        internal RowCollection(Worksheet sheet) { this.sheet = sheet; }
        public Row this[int index] => new Row(sheet, index);
        public int LastUsedIndex => sheet.Cells.LastRow;
        public void Insert(int index) { }
        public void Insert(int index, int count) { }
        public void Remove(int index) { }
        public void Remove(int index, int count) { }
        public IEnumerator<Row> GetEnumerator() { for (int i = 0; i <= sheet.Cells.LastRow; i++) yield return this[i]; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ColumnCollection : IEnumerable<Column>
    {
        readonly Worksheet sheet;
        internal ColumnCollection(Worksheet sheet) { this.sheet = sheet; }
        public Column this[int index] => new Column(sheet, index);
        public int LastUsedIndex => sheet.Cells.LastColumn;
        public void Insert(int index) { }
        public void Remove(int index) { }
        public IEnumerator<Column> GetEnumerator() { for (int i = 0; i <= sheet.Cells.LastColumn; i++) yield return this[i]; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Worksheet
    {
        public Worksheet(string name) { Name = name; Cells = new CellCollection(this); Rows = new RowCollection(this); Columns = new ColumnCollection(this); }
        public string Name { get; set; }
        public int Index { get; internal set; }
        public CellCollection Cells { get; }
        public RowCollection Rows { get; }
        public ColumnCollection Columns { get; }
        public CellRange SelectedCell { get; set; }
        public CellRange Selection { get => SelectedCell; set => SelectedCell = value; }
        public bool Visible { get; set; } = true;
        public CellRange Range(string reference) => new CellRange(this, 0, 0, 0, 0);
        public CellRange this[string reference] => Range(reference);
        public Cell this[int row, int column] => Cells[row, column];
    }

    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        readonly List<Worksheet> items = new List<Worksheet>();
        public int Count => items.Count;
        public Worksheet this[int index] => items[index];
        public Worksheet this[string name] => items.FirstOrDefault(w => w.Name == name);
        public Worksheet ActiveWorksheet { get; set; }
        public Worksheet Add() => Add("Sheet" + (items.Count + 1));
        public Worksheet Add(string name) { var w = new Worksheet(name) { Index = items.Count }; items.Add(w); if (ActiveWorksheet == null) ActiveWorksheet = w; return w; }
        public Worksheet Insert(int index, string name) { var w = new Worksheet(name); items.Insert(index, w); return w; }
        public void Remove(Worksheet sheet) => items.Remove(sheet);
        public void RemoveAt(int index) => items.RemoveAt(index);
        public bool Contains(string name) => items.Any(w => w.Name == name);
        public IEnumerator<Worksheet> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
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
        public int StartIndex { get; set; }
        public int Count { get; set; }
    }
    public delegate void ColumnsChangingEventHandler(object sender, ColumnsChangingEventArgs e);

    public class RowsChangingEventArgs : System.ComponentModel.CancelEventArgs
    {
        public int StartIndex { get; set; }
        public int Count { get; set; }
    }
    public delegate void RowsChangingEventHandler(object sender, RowsChangingEventArgs e);

    public interface IWorkbook : IDisposable
    {
        event ActiveSheetChangedEventHandler ActiveSheetChanged;
        event ColumnsChangingEventHandler ColumnsRemoving;
        event ColumnsChangingEventHandler ColumnsInserting;
        event SheetRenamingEventHandler SheetRenaming;
        event EventHandler SelectionChanged;
        WorksheetCollection Worksheets { get; }
        bool LoadDocument(string fileName);
        bool LoadDocument(string fileName, DocumentFormat format);
        bool LoadDocument(System.IO.Stream stream, DocumentFormat format);
        void SaveDocument(string fileName);
        void SaveDocument(string fileName, DocumentFormat format);
        void BeginUpdate();
        void EndUpdate();
    }

    public class Workbook : IWorkbook
    {
        public event ActiveSheetChangedEventHandler ActiveSheetChanged;
        public event ColumnsChangingEventHandler ColumnsRemoving;
        public event ColumnsChangingEventHandler ColumnsInserting;
        public event SheetRenamingEventHandler SheetRenaming;
        public event EventHandler SelectionChanged;
        public WorksheetCollection Worksheets { get; } = new WorksheetCollection();
        public bool LoadDocument(string fileName) => LoadDocument(fileName, DocumentFormat.Undefined);
        public bool LoadDocument(string fileName, DocumentFormat format) { if (Worksheets.Count == 0) Worksheets.Add(); return true; }
        public bool LoadDocument(System.IO.Stream stream, DocumentFormat format) { if (Worksheets.Count == 0) Worksheets.Add(); return true; }
        public void SaveDocument(string fileName) { }
        public void SaveDocument(string fileName, DocumentFormat format) { }
        public void BeginUpdate() { }
        public void EndUpdate() { }
        public void Dispose() { }
    }
}

namespace DevExpress.XtraSpreadsheet
{
    public class SpreadsheetCellEventArgs : EventArgs
    {
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public DevExpress.Spreadsheet.Worksheet Worksheet { get; set; }
        public DevExpress.Spreadsheet.Cell Cell { get; set; }
        public DevExpress.Spreadsheet.CellValue OldValue { get; set; }
        public DevExpress.Spreadsheet.CellValue Value { get; set; }
    }

    public class SpreadsheetCellCancelEventArgs : SpreadsheetCellEventArgs
    {
        public bool Cancel { get; set; }
    }
}
