// Stand-in for Aspose.Words (paid, not to be used): Document, DocumentBuilder and the options the
// parts pass. A document opened from a path or stream starts as one empty section; Save writes the
// plain text the tree holds.
using System;
using System.IO;
using System.Linq;

namespace Aspose.Words
{
    public class Document : DocumentBase
    {
        public Document() { AppendChild(new Section(this)).Body.EnsureMinimum(); }
        public Document(string fileName) : this() { }
        public Document(string fileName, Loading.LoadOptions loadOptions) : this(fileName) { }
        public Document(Stream stream) : this() { }
        public Document(Stream stream, Loading.LoadOptions loadOptions) : this() { }
        public override NodeType NodeType => NodeType.Document;
        public SectionCollection Sections => new SectionCollection(this);
        /// <summary>
        /// This is always one page, unlike Aspose.Words, which counts pages after layout.
        /// </summary>
        public int PageCount => 1;
        public RevisionCollection Revisions { get; } = new RevisionCollection();
        /// <summary>
        /// Compare adds no revisions here, while Aspose.Words records the differences as revisions
        /// of this document.
        /// </summary>
        public void Compare(Document document, string author, DateTime dateTime) { }
        public void Compare(Document document, string author, DateTime dateTime, Comparing.CompareOptions options) { }
        public void Save(string fileName) => File.WriteAllText(fileName, GetText());
        public void Save(string fileName, SaveFormat saveFormat) => File.WriteAllText(fileName, GetText());
        public void Save(string fileName, Saving.SaveOptions saveOptions) => File.WriteAllText(fileName, GetText());
        public void Save(Stream stream, SaveFormat saveFormat) { var b = System.Text.Encoding.UTF8.GetBytes(GetText()); stream.Write(b, 0, b.Length); }
        public void Save(Stream stream, Saving.SaveOptions saveOptions) => Save(stream, SaveFormat.Unknown);
        /// <summary>
        /// This is a shallow copy: the clone shares its child list with the source, so edits to one
        /// show in both. In Aspose.Words, Clone copies the whole tree.
        /// </summary>
        public new Document Clone() => (Document)MemberwiseClone();
        public Document ExtractPages(int index, int count) => index < PageCount && count > 0 ? Clone() : new Document();
    }

    public class RevisionGroup
    {
        public string Text { get; set; }
    }

    public class Revision
    {
        internal RevisionCollection Owner;
        public DateTime DateTime { get; set; }
        public Node ParentNode { get; set; }
        public RevisionGroup Group { get; set; }
        public void Accept() => Owner?.Items.Remove(this);
    }

    public class RevisionCollection : System.Collections.Generic.IEnumerable<Revision>
    {
        internal readonly System.Collections.Generic.List<Revision> Items = new System.Collections.Generic.List<Revision>();
        public int Count => Items.Count;
        public Revision this[int index] => Items[index];
        public void AcceptAll() => Items.Clear();
        public void RejectAll() => Items.Clear();
        public System.Collections.Generic.IEnumerator<Revision> GetEnumerator() => Items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => Items.GetEnumerator();
    }

    public class DocumentBuilder
    {
        readonly Document document;
        Tables.Table table;
        Tables.Row row;
        public DocumentBuilder() : this(new Document()) { }
        public DocumentBuilder(Document doc) { document = doc; }
        public Document Document => document;
        public Font Font { get; } = new Font();
        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();
        public Tables.CellFormat CellFormat { get; } = new Tables.CellFormat();
        public Tables.RowFormat RowFormat { get; } = new Tables.RowFormat();
        Body CurrentBody => (document.Sections.LastOrDefault() ?? document.AppendChild(new Section(document))).Body;
        public Tables.Table StartTable() { table = CurrentBody.AppendChild(new Tables.Table(document)); row = null; return table; }
        public Tables.Cell InsertCell()
        {
            if (table == null) StartTable();
            if (row == null) row = table.AppendChild(new Tables.Row(document));
            var cell = row.AppendChild(new Tables.Cell(document));
            cell.CellFormat.Width = CellFormat.Width;
            cell.AppendChild(new Paragraph(document));
            return cell;
        }
        public Tables.Row EndRow() { var r = row; row = null; return r; }
        public Tables.Table EndTable() { var t = table; table = null; row = null; return t; }
        public Tables.Row DeleteRow(int tableIndex, int rowIndex)
        {
            var t = CurrentBody.Tables.ElementAtOrDefault(tableIndex);
            var r = t?.Rows.ElementAtOrDefault(rowIndex);
            r?.Remove();
            return r;
        }
        Paragraph CurrentParagraph => (row?.LastChild as Tables.Cell)?.LastParagraph ?? CurrentBody.LastParagraph ?? CurrentBody.AppendChild(new Paragraph(document));
        public void Write(string text) => CurrentParagraph.AppendChild(new Run(document, text));
        public Paragraph InsertParagraph() => CurrentBody.AppendChild(new Paragraph(document));
        public void InsertBreak(BreakType breakType) => Write(breakType == BreakType.LineBreak ? ControlChar.LineBreak : ControlChar.PageBreak);
        public Drawing.Shape InsertImage(byte[] imageBytes) => CurrentParagraph.AppendChild(new Drawing.Shape(document));
        public void StartBookmark(string name) { }
        public void EndBookmark(string name) { }
        /// <summary>
        /// This is always false and the cursor stays put. Aspose.Words moves to the bookmark and
        /// returns true when it exists.
        /// </summary>
        public bool MoveToBookmark(string name) => false;
        public void MoveTo(Node node) { }
    }
}

namespace Aspose.Words.Drawing
{
    public enum ImageType { NoImage, Unknown, Emf, Wmf, Pict, Jpeg, Png, Bmp }

    public class ImageData
    {
        public ImageType ImageType { get; set; }
        public bool HasImage => ImageBytes != null;
        public byte[] ImageBytes { get; set; }
        public void Save(Stream stream) { if (ImageBytes != null) stream.Write(ImageBytes, 0, ImageBytes.Length); }
        public void Save(string fileName) => File.WriteAllBytes(fileName, ImageBytes ?? new byte[0]);
    }

    public class Shape : Node
    {
        public Shape(DocumentBase doc) : base(doc) { }
        public override NodeType NodeType => NodeType.Shape;
        public ImageData ImageData { get; } = new ImageData();
        public bool HasImage => ImageData.HasImage;
        public double Width { get; set; }
        public double Height { get; set; }
    }
}

namespace Aspose.Words.Loading
{
    public class LoadOptions
    {
        public LoadOptions() { }
        public LoadOptions(string password) { Password = password; }
        public LoadFormat LoadFormat { get; set; }
        public string Password { get; set; }
        public System.Text.Encoding Encoding { get; set; }
    }
}

namespace Aspose.Words.Saving
{
    public abstract class SaveOptions
    {
        public virtual SaveFormat SaveFormat { get; set; }
    }

    public class ImageSaveOptions : SaveOptions
    {
        public ImageSaveOptions(SaveFormat saveFormat) { SaveFormat = saveFormat; }
        public int PageCount { get; set; } = 1;
        public float Resolution { get; set; } = 96;
        public bool PrettyFormat { get; set; }
        public bool UseAntiAliasing { get; set; }
    }
}

namespace Aspose.Words.Comparing
{
    public enum Granularity { CharLevel, WordLevel }

    public class CompareOptions
    {
        public bool IgnoreDmlUniqueId { get; set; }
        public bool CompareMoves { get; set; }
        public Granularity Granularity { get; set; }
        public bool IgnoreFormatting { get; set; }
        public bool IgnoreCaseChanges { get; set; }
        public bool IgnoreFields { get; set; }
        public bool IgnoreTextboxes { get; set; }
    }
}

namespace Aspose.Words.Layout
{
    public class LayoutCollector
    {
        public LayoutCollector(Document doc) { Document = doc; }
        public Document Document { get; }
        public int GetStartPageIndex(Node node) => 1;
        public int GetEndPageIndex(Node node) => 1;
    }
}

namespace Aspose.Words.Replacing
{
    public enum ReplaceAction { Replace, Skip, Stop }

    public class ReplacingArgs
    {
        public System.Text.RegularExpressions.Match Match { get; set; }
        public Node MatchNode { get; set; }
        public int MatchOffset { get; set; }
    }

    public interface IReplacingCallback
    {
        ReplaceAction Replacing(ReplacingArgs args);
    }

    public class FindReplaceOptions
    {
        public FindReplaceOptions() { }
        public FindReplaceOptions(IReplacingCallback replacingCallback) { ReplacingCallback = replacingCallback; }
        public IReplacingCallback ReplacingCallback { get; set; }
        public bool MatchCase { get; set; }
    }
}
