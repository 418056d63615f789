// Stand-in for Aspose.Words.Tables (paid, not to be used): tables, rows and cells as plain nodes
// with their format values.
using System.Collections.Generic;
using System.Linq;

namespace Aspose.Words.Tables
{
    public enum CellVerticalAlignment { Top, Center, Bottom }
    public enum CellMerge { None, First, Previous }

    public class Shading
    {
        public System.Drawing.Color BackgroundPatternColor { get; set; }
    }

    public class Border
    {
        public System.Drawing.Color Color { get; set; }
    }

    public class BorderCollection
    {
        public System.Drawing.Color Color { get; set; }
        public Border Top { get; } = new Border();
        public Border Bottom { get; } = new Border();
        public Border Left { get; } = new Border();
        public Border Right { get; } = new Border();
    }

    public class CellFormat
    {
        public double Width { get; set; }
        public double TopPadding { get; set; }
        public double BottomPadding { get; set; }
        public CellVerticalAlignment VerticalAlignment { get; set; }
        public CellMerge HorizontalMerge { get; set; }
        public CellMerge VerticalMerge { get; set; }
        public Shading Shading { get; } = new Shading();
        public BorderCollection Borders { get; } = new BorderCollection();
    }

    public class RowFormat
    {
        public bool HeadingFormat { get; set; }
        public double Height { get; set; }
        public BorderCollection Borders { get; } = new BorderCollection();
    }

    public class Cell : CompositeNode
    {
        public Cell(DocumentBase doc) : base(doc) { }
        public override NodeType NodeType => NodeType.Cell;
        public CellFormat CellFormat { get; } = new CellFormat();
        /// <summary>
        /// Appends an empty paragraph when the cell has none; Aspose.Words returns null there.
        /// </summary>
        public Paragraph FirstParagraph => Children.OfType<Paragraph>().FirstOrDefault() ?? AppendChild(new Paragraph(Document));
        public Paragraph LastParagraph => Children.OfType<Paragraph>().LastOrDefault();
        public IEnumerable<Paragraph> Paragraphs => Children.OfType<Paragraph>();
        public void EnsureMinimum() { if (LastParagraph == null) AppendChild(new Paragraph(Document)); }
    }

    public class Row : CompositeNode
    {
        public Row(DocumentBase doc) : base(doc) { }
        public override NodeType NodeType => NodeType.Row;
        public RowFormat RowFormat { get; } = new RowFormat();
        /// <summary>
        /// Returns a new list on each call, where Aspose.Words gives a live collection.
        /// </summary>
        public IList<Cell> Cells => Children.OfType<Cell>().ToList();
    }

    public class Table : CompositeNode
    {
        public Table(DocumentBase doc) : base(doc) { }
        public override NodeType NodeType => NodeType.Table;
        public IList<Row> Rows => Children.OfType<Row>().ToList();
        public Row FirstRow => Rows.FirstOrDefault();
    }
}
