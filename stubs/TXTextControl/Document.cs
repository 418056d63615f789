// Stand-in for TX Text Control (document engine, not served): pages, paragraphs, tables, sections,
// images and headers/footers. Nothing is laid out. In a text holder (ServerTextControl, TextControl) the pages are
// its text split after each page break ('\f', a .docx's w:br of type page), the paragraphs its text split at each
// line end, and the tables those its .docx held, whose cells are parts of the text (see TextEdit); the rest, and
// these members of a HeaderFooter, hold values only.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TXTextControl
{
    public class Page
    {
        public int Number { get; set; }
        public int Start { get; set; }
        public int Length { get; set; }
        public int Section { get; set; }
        public System.Drawing.Rectangle Bounds { get; set; }
        public System.Drawing.Size Size { get; set; }
        public System.Drawing.Rectangle TextBounds { get; set; }
        public System.Drawing.Point Shift { get; set; }
    }

    public class PageCollection : IEnumerable<Page>
    {
        readonly List<Page> items = new List<Page>();
        /// <summary>The pages of a text: each ends after its page break, the last at the end of the text.</summary>
        internal PageCollection(string text)
        {
            text = text ?? "";
            var start = 0;
            for (var i = 0; i <= text.Length; i++)
            {
                if (i < text.Length && text[i] != '\f') continue;
                var end = i < text.Length ? i + 1 : i;
                items.Add(new Page { Number = items.Count + 1, Start = start + 1, Length = end - start });
                start = end;
            }
        }
        public int Count => items.Count;
        public Page this[int number] => number >= 1 && number <= items.Count ? items[number - 1] : new Page { Number = number };
        public Page GetItem() => this[1];
        public Page GetItem(int textPosition) => items.LastOrDefault(p => p.Start - 1 <= textPosition) ?? items[0];
        public IEnumerator<Page> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class Paragraph
    {
        public int Start { get; set; }
        public int Length { get; set; }
        public string Text { get; set; } = "";
        public int Line { get; set; }
        public int Number { get; set; }
        public ParagraphFormat Format { get; set; } = new ParagraphFormat();
        public ListFormat ListFormat { get; set; } = new ListFormat();
        public string FormattingStyle { get; set; }
        public int StartLine { get; set; }
        internal ITextOwner Owner;
        public void Select() { if (Owner != null) TextEdit.Select(Owner, Start - 1, Length); }
    }

    public class ParagraphCollection : IEnumerable<Paragraph>
    {
        internal ITextOwner Owner;
        /// <summary>The holder's text split at each line end, numbered from 1, each with its 1-based start.</summary>
        List<Paragraph> Items()
        {
            var items = new List<Paragraph>();
            if (Owner == null) return items;
            var start = 0;
            foreach (var line in (Owner.Text ?? "").Split('\n'))
            {
                items.Add(new Paragraph { Owner = Owner, Number = items.Count + 1, Start = start + 1, Length = line.Length, Text = line });
                start += line.Length + 1;
            }
            return items;
        }
        public int Count => Items().Count;
        public Paragraph this[int number] => Items().ElementAtOrDefault(number - 1);
        public Paragraph GetItem() => Owner == null ? null : GetItem(Owner.Selection.Start);
        public Paragraph GetItem(int textPosition) { var items = Items(); return items.LastOrDefault(p => p.Start - 1 <= textPosition) ?? items.FirstOrDefault(); }
        public IEnumerator<Paragraph> GetEnumerator() => Items().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class TableCellFormat
    {
        public int LeftTextDistance { get; set; }
        public int RightTextDistance { get; set; }
        public int TopTextDistance { get; set; }
        public int BottomTextDistance { get; set; }
        public int LeftBorderWidth { get; set; }
        public int RightBorderWidth { get; set; }
        public int TopBorderWidth { get; set; }
        public int BottomBorderWidth { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public System.Drawing.Color BackColor { get; set; }
        public System.Drawing.Color LeftBorderColor { get; set; }
        public System.Drawing.Color RightBorderColor { get; set; }
        public System.Drawing.Color TopBorderColor { get; set; }
        public System.Drawing.Color BottomBorderColor { get; set; }
    }

    public class TableCell
    {
        public int Row { get; set; }
        public int Column { get; set; }
        public int Start { get; set; }
        string text = "";
        internal ITextOwner Owner;
        internal int length;
        public int Length => Owner == null ? text?.Length ?? 0 : length;
        public string Text
        {
            get => Owner == null ? text : TextEdit.Part(Owner.Text, Start - 1, length);
            set { if (Owner == null) text = value; else TextEdit.Replace(Owner, Start - 1, length, value); }
        }
        public int Width { get; set; }
        public TableCellFormat CellFormat { get; set; } = new TableCellFormat();
        public int Position { get; set; }
        public int RowSpan { get; set; } = 1;
        public void Select() { if (Owner != null) TextEdit.Select(Owner, Start - 1, length); }
    }

    public class TableRow
    {
        public int Row { get; set; }
        public int Height { get; set; }
        public TableCellFormat CellFormat { get; set; } = new TableCellFormat();
        public bool IsHeader { get; set; }
        public int MinimumHeight { get; set; }
    }

    public class TableColumn
    {
        public int Column { get; set; }
        public int Width { get; set; }
        public int Position { get; set; }
        public TableCellFormat CellFormat { get; set; } = new TableCellFormat();
    }

    public class TableCellCollection : IEnumerable<TableCell>
    {
        internal readonly List<TableCell> items = new List<TableCell>();
        public int Count => items.Count;
        /// <summary>
        /// Always null here; TX Text Control returns the cell at the current input position.
        /// </summary>
        public TableCell GetItem() => null;
        public TableCell this[int row, int column] => GetItem(row, column) ?? new TableCell { Row = row, Column = column };
        public TableCell GetItem(int row, int column) => items.Find(c => c.Row == row && c.Column == column);
        public IEnumerator<TableCell> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class TableRowCollection : IEnumerable<TableRow>
    {
        internal readonly List<TableRow> items = new List<TableRow>();
        public int Count => items.Count;
        public TableRow GetItem() => null;
        public TableRow this[int row] => GetItem(row) ?? new TableRow { Row = row };
        public TableRow GetItem(int row) => items.Find(r => r.Row == row);
        /// <summary>
        /// Adds no row yet reports success; TX Text Control inserts rows before or after the
        /// current row.
        /// </summary>
        public bool Add(TableAddPosition position, int count) => true;
        public void Remove() { }
        public void Remove(int row, int count) { }
        public IEnumerator<TableRow> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class TableColumnCollection : IEnumerable<TableColumn>
    {
        internal readonly List<TableColumn> items = new List<TableColumn>();
        public int Count => items.Count;
        public TableColumn GetItem() => null;
        public TableColumn this[int column] => GetItem(column) ?? new TableColumn { Column = column };
        public TableColumn GetItem(int column) => items.Find(c => c.Column == column);
        public IEnumerator<TableColumn> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class Table
    {
        public int ID { get; set; }
        public int Id { get => ID; set => ID = value; }
        public TableCellCollection Cells { get; } = new TableCellCollection();
        public TableRowCollection Rows { get; } = new TableRowCollection();
        public TableColumnCollection Columns { get; } = new TableColumnCollection();
        public void Select() { }
        public void Select(int startRow, int startColumn, int stopRow, int stopColumn) { }
        /// <summary>
        /// Merging and splitting always fail here, whatever CanMergeCells and CanSplitCells hold.
        /// </summary>
        public bool MergeCells() => false;
        public bool CanMergeCells { get; set; }
        public bool CanSplitCells { get; set; }
        public bool SplitCells() => false;
    }

    public class TableCollection : IEnumerable<Table>
    {
        internal readonly List<Table> items = new List<Table>();
        internal ITextOwner Owner;
        public int Count => items.Count;
        /// <summary>The (innermost) table holding the input position.</summary>
        public Table GetItem() => Owner == null ? null
            : items.LastOrDefault(t => t.Cells.Any(c => c.Start - 1 <= Owner.Selection.Start && Owner.Selection.Start <= c.Start - 1 + c.Length));
        public bool CanAdd => true;
        public Table this[int index] => index >= 0 && index < items.Count ? items[index] : null;
        public Table GetItem(int id) => items.Find(t => t.ID == id);
        /// <summary>
        /// Rows and columns are ignored, so the table has no cells; TX Text Control inserts a table
        /// of that size at the input position.
        /// </summary>
        public bool Add(int rows, int columns) { items.Add(new Table { ID = items.Count + 10 }); return true; }
        public bool Add(int rows, int columns, int id) { items.Add(new Table { ID = id }); return true; }
        /// <summary>
        /// Always false here; TX Text Control removes the table at the input position.
        /// </summary>
        public bool Remove() => false;
        public bool Remove(int id) => items.RemoveAll(t => t.ID == id) > 0;
        public IEnumerator<Table> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class PageMargins
    {
        public PageMargins() { }
        public PageMargins(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public class PageSize
    {
        public PageSize() { }
        public PageSize(double width, double height) { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public class SectionFormat
    {
        public PageMargins PageMargins { get; set; } = new PageMargins();
        public PageSize PageSize { get; set; } = new PageSize();
        public bool Landscape { get; set; }
        public int Columns { get; set; }
    }

    public class Line
    {
        public int Number { get; set; }
        public int Start { get; set; }
        public int Length => Text?.Length ?? 0;
        public string Text { get; set; } = "";
        public int Page { get; set; }
        public System.Drawing.Rectangle TextBounds { get; set; }
        public override string ToString() => Text;
    }

    public class LineCollection : IEnumerable<Line>
    {
        readonly List<Line> items = new List<Line>();
        public int Count => items.Count;
        public Line this[int number] => number >= 1 && number <= items.Count ? items[number - 1] : new Line { Number = number };
        public Line GetItem() => this[1];
        /// <summary>
        /// The collection is always empty, and this gives a blank line for any position, where TX
        /// Text Control returns the line holding it.
        /// </summary>
        public Line GetItem(int textPosition) => new Line { Start = textPosition };
        public Line GetItem(System.Drawing.Point location) => new Line();
        public IEnumerator<Line> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class TextChar
    {
        public int Number { get; set; }
        public char Char { get; set; }
        public System.Drawing.Rectangle Bounds { get; set; }
    }

    public class TextCharCollection : IEnumerable<TextChar>
    {
        readonly List<TextChar> items = new List<TextChar>();
        public int Count => items.Count;
        public TextChar GetItem(System.Drawing.Point location, bool nearest) => new TextChar();
        public TextChar GetItem(int textPosition) => new TextChar { Number = textPosition };
        public IEnumerator<TextChar> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class PageNumberField : TextField
    {
        public PageNumberField() { }
        /// <summary>
        /// The start number is ignored here; TX Text Control uses it as the number shown on the
        /// first page.
        /// </summary>
        public PageNumberField(int startNumber, NumberFormat numberFormat) { NumberFormat = numberFormat; }
        public NumberFormat NumberFormat { get; set; }
    }

    public class PageNumberFieldCollection : FieldCollection<PageNumberField> { }

    public class HeaderFooter : IFormattedText
    {
        public HeaderFooterType Type { get; set; }
        public ServerTextControl TextControl { get; } = null;
        public Selection Selection { get; set; } = new Selection();
        public TextFieldCollection TextFields { get; } = new TextFieldCollection();
        public ApplicationFieldCollection ApplicationFields { get; } = new ApplicationFieldCollection();
        public TableCollection Tables { get; } = new TableCollection();
        public ParagraphCollection Paragraphs { get; } = new ParagraphCollection();
        public LineCollection Lines { get; } = new LineCollection();
        public PageNumberFieldCollection PageNumberFields { get; } = new PageNumberFieldCollection();
        public ImageCollection Images { get; } = new ImageCollection();
        public DocumentTargetCollection DocumentTargets { get; } = new DocumentTargetCollection();
        public void Activate() { }
        readonly DocumentContent content = new DocumentContent();
        string text = "";
        public void Load(string data, StreamType streamType) => text = content.Load(data, streamType);
        public void Load(byte[] data, BinaryStreamType streamType) => text = content.Load(data, streamType);
        public void Save(out string data, StringStreamType streamType) { data = text; }
        public void Save(out byte[] data, BinaryStreamType streamType) { data = content.Save(text, streamType); }
    }

    public class FormattingStyle
    {
        public FormattingStyle(string name) { Name = name; }
        public string Name { get; set; }
        public ParagraphFormat ParagraphFormat { get; set; } = new ParagraphFormat();
    }

    public class ParagraphStyle : FormattingStyle
    {
        public ParagraphStyle(string name) : base(name) { }
    }

    public class ParagraphStyleCollection : IEnumerable<ParagraphStyle>
    {
        readonly List<ParagraphStyle> items = new List<ParagraphStyle>();
        public int Count => items.Count;
        public bool Add(ParagraphStyle style) { items.Add(style); return true; }
        public bool Remove(string name) => items.RemoveAll(s => s.Name == name) > 0;
        public ParagraphStyle GetItem(string name) => items.Find(s => s.Name == name);
        public IEnumerator<ParagraphStyle> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class HeaderFooterCollection : IEnumerable<HeaderFooter>
    {
        readonly List<HeaderFooter> items = new List<HeaderFooter>();
        public int Count => items.Count;
        public bool Add(HeaderFooterType type) { items.Add(new HeaderFooter { Type = type }); return true; }
        public void Remove(HeaderFooterType type) => items.RemoveAll(h => (h.Type & type) != 0);
        public HeaderFooter GetItem(HeaderFooterType type) => items.Find(h => h.Type == type);
        public IEnumerator<HeaderFooter> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class Section
    {
        public int Number { get; set; }
        public int Start { get; set; }
        public int Length { get; set; }
        public SectionFormat Format { get; set; } = new SectionFormat();
        public HeaderFooterCollection HeadersAndFooters { get; } = new HeaderFooterCollection();
        public void Select() { }
    }

    public class SectionCollection : IEnumerable<Section>
    {
        readonly List<Section> items = new List<Section> { new Section { Number = 1 } };
        public int Count => items.Count;
        public Section this[int number] => items[System.Math.Max(0, System.Math.Min(items.Count - 1, number - 1))];
        public Section GetItem() => items[0];
        public bool Add(SectionBreakKind kind) { items.Add(new Section { Number = items.Count + 1 }); return true; }
        /// <summary>
        /// The break kind and position are ignored; a section with no text is appended instead of a
        /// break being inserted there.
        /// </summary>
        public bool Add(SectionBreakKind kind, int textPosition) => Add(kind);
        public IEnumerator<Section> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class FrameBase
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public System.Drawing.Size Size { get; set; }
        public System.Drawing.Point Location { get; set; }
        public int TextPosition { get; set; }
        public bool Deleteable { get; set; } = true;
        public object Tag { get; set; }
    }


    public class Image : FrameBase
    {
        public Image() { }
        /// <summary>
        /// The filter index is ignored, and the next constructor reads nothing from its stream; TX
        /// Text Control loads the image from either.
        /// </summary>
        public Image(string fileName, int filterIndex) { FileName = fileName; }
        public Image(System.IO.Stream stream) { }
        public string FileName { get; set; }
        public int HorizontalScaling { get; set; } = 100;
        public int VerticalScaling { get; set; } = 100;
        public int ExportMaxResolution { get; set; }
        public ImageInsertionMode InsertionMode { get; set; }
        public bool Moveable { get; set; } = true;
    }

    public class ImageCollection : IEnumerable<Image>
    {
        readonly List<Image> items = new List<Image>();
        public int Count => items.Count;
        public bool Add(Image image, int textPosition) { items.Add(image); return true; }
        public bool Add(Image image, ImageInsertionMode insertionMode) { items.Add(image); return true; }
        public bool Add(Image image, int page, System.Drawing.Point location, ImageInsertionMode insertionMode) { items.Add(image); return true; }
        public bool Remove(Image image) => items.Remove(image);
        /// <summary>
        /// Always null here; TX Text Control returns the selected image.
        /// </summary>
        public Image GetItem() => null;
        public Image GetItem(int id) => items.Find(i => i.ID == id);
        public IEnumerator<Image> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class LoadSettings
    {
        public ApplicationFieldFormat ApplicationFieldFormat { get; set; }
        public string[] ApplicationFieldTypeNames { get; set; }
        public PageMargins PageMargins { get; set; }
        public PageSize PageSize { get; set; }
    }

    public class SaveSettings
    {
        public int ImageCompressionQuality { get; set; }
        public int ImageExportFilterIndex { get; set; }
        public int ImageMaxResolution { get; set; }
        public ImageSaveMode ImageSaveMode { get; set; }
    }
}
