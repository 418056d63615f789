// Stand-in for Aspose.Words (paid, not to be used): the document tree as plain nodes holding values.
// Documents opened from a file start empty; nothing is parsed, laid out or converted.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Aspose.Words
{
    public enum NodeType { Any, Document, Section, Body, HeaderFooter, Table, Row, Cell, Paragraph, Run, Shape, BookmarkStart, BookmarkEnd, FieldStart, FieldEnd, SpecialChar, Comment }
    public enum SaveFormat { Unknown, Doc, Docx, Pdf, Text, Png, Jpeg, Html }
    public enum LoadFormat { Auto, Doc, Docx, Html, Text, Rtf }
    public enum HeaderFooterType { HeaderEven, HeaderPrimary, FooterEven, FooterPrimary, HeaderFirst, FooterFirst }
    public enum BreakType { ParagraphBreak, PageBreak, ColumnBreak, SectionBreakContinuous, SectionBreakNewColumn, SectionBreakNewPage, LineBreak }
    public enum LineSpacingRule { AtLeast, Exactly, Multiple }
    public enum ParagraphAlignment { Left, Center, Right, Justify, Distributed }

    public static class ControlChar
    {
        public const string LineBreak = "\v";
        public const string ParagraphBreak = "\r";
        public const string PageBreak = "\f";
        public const string NonBreakingSpace = "\u00a0";
    }

    public class Font
    {
        public string Name { get; set; }
        public double Size { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public System.Drawing.Color Color { get; set; }
    }

    public class Style
    {
        public string Name { get; set; }
        public Font Font { get; } = new Font();
    }

    public class ParagraphFormat
    {
        public Style Style { get; set; } = new Style();
        public ParagraphAlignment Alignment { get; set; }
        public LineSpacingRule LineSpacingRule { get; set; }
        public double LineSpacing { get; set; }
        public double LeftIndent { get; set; }
        public double RightIndent { get; set; }
        public void ClearFormatting() { Alignment = ParagraphAlignment.Left; LineSpacingRule = LineSpacingRule.Multiple; LineSpacing = 12; LeftIndent = RightIndent = 0; }
    }

    public class Bookmark
    {
        public Bookmark(string name) { Name = name; }
        public string Name { get; set; }
        public string Text { get; set; } = "";
    }

    public class BookmarkCollection : IEnumerable<Bookmark>
    {
        readonly List<Bookmark> items = new List<Bookmark>();
        public int Count => items.Count;
        public Bookmark this[string name] => items.FirstOrDefault(b => b.Name == name);
        public Bookmark this[int index] => items[index];
        public IEnumerator<Bookmark> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public class Range
    {
        readonly Node node;
        internal Range(Node node) { this.node = node; }
        public BookmarkCollection Bookmarks { get; } = new BookmarkCollection();
        public string Text => node.GetText();
        public int Replace(string pattern, string replacement) => Replace(pattern, replacement, new Replacing.FindReplaceOptions());
        /// <summary>
        /// This replaces nothing and reports 0, where Aspose.Words returns the number of
        /// replacements made.
        /// </summary>
        public int Replace(string pattern, string replacement, Replacing.FindReplaceOptions options) => 0;
        public int Replace(System.Text.RegularExpressions.Regex pattern, string replacement, Replacing.FindReplaceOptions options) => 0;
    }

    public abstract class Node
    {
        protected Node(DocumentBase doc) { Document = doc; }
        public DocumentBase Document { get; internal set; }
        public abstract NodeType NodeType { get; }
        public CompositeNode ParentNode { get; internal set; }
        public Range Range => new Range(this);
        public virtual string GetText() => "";
        public void Remove() { ParentNode?.RemoveChild(this); }
        public Node NextSibling => ParentNode == null ? null : ParentNode.ChildAfter(this);
        /// <summary>
        /// isCloneChildren is ignored and composite clones share the source's child list.
        /// Aspose.Words makes a separate copy, deep when the flag is true.
        /// </summary>
        public virtual Node Clone(bool isCloneChildren) => (Node)MemberwiseClone();
        public override string ToString() => GetText();
        public string ToString(SaveFormat format) => GetText();
    }

    public class NodeCollection : IEnumerable<Node>
    {
        readonly List<Node> items;
        /// <summary>
        /// This is a snapshot of the children at creation, unlike the live collections of
        /// Aspose.Words.
        /// </summary>
        internal NodeCollection(IEnumerable<Node> items) { this.items = items.ToList(); }
        public int Count => items.Count;
        public Node this[int index] => items[index];
        public Node[] ToArray() => items.ToArray();
        public void Clear() { foreach (var n in items.ToList()) n.Remove(); items.Clear(); }
        public IEnumerator<Node> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public abstract class CompositeNode : Node, IEnumerable<Node>
    {
        internal readonly List<Node> Children = new List<Node>();
        protected CompositeNode(DocumentBase doc) : base(doc) { }
        public Node LastChild => Children.LastOrDefault();
        public bool HasChildNodes => Children.Count > 0;
        public NodeCollection ChildNodes => new NodeCollection(Children);
        public NodeCollection GetChildNodes(NodeType nodeType, bool isDeep) => new NodeCollection(Walk(isDeep).Where(n => nodeType == NodeType.Any || n.NodeType == nodeType));
        public Node GetChild(NodeType nodeType, int index, bool isDeep) => GetChildNodes(nodeType, isDeep).ElementAtOrDefault(index);
        IEnumerable<Node> Walk(bool deep)
        {
            foreach (var c in Children)
            {
                yield return c;
                if (deep && c is CompositeNode cn) foreach (var d in cn.Walk(true)) yield return d;
            }
        }
        public T AppendChild<T>(T node) where T : Node { node.ParentNode?.RemoveChild(node); node.ParentNode = this; Children.Add(node); return node; }
        /// <summary>
        /// Unlike AppendChild, this does not detach the node from a former parent, and a refNode
        /// that is not a child inserts at index 0. Aspose.Words moves the node and throws for such
        /// a refNode.
        /// </summary>
        public T InsertAfter<T>(T node, Node refNode) where T : Node { node.ParentNode = this; Children.Insert(refNode == null ? 0 : Children.IndexOf(refNode) + 1, node); return node; }
        public T InsertBefore<T>(T node, Node refNode) where T : Node { node.ParentNode = this; Children.Insert(refNode == null ? Children.Count : Math.Max(0, Children.IndexOf(refNode)), node); return node; }
        public Node RemoveChild(Node node) { Children.Remove(node); node.ParentNode = null; return node; }
        internal Node ChildAfter(Node n) { int i = Children.IndexOf(n); return i >= 0 && i + 1 < Children.Count ? Children[i + 1] : null; }
        public override string GetText() => string.Concat(Children.Select(c => c.GetText()));
        public IEnumerator<Node> GetEnumerator() => Children.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Children.GetEnumerator();
    }

    public class Run : Node
    {
        public Run(DocumentBase doc) : base(doc) { }
        public Run(DocumentBase doc, string text) : base(doc) { Text = text; }
        public override NodeType NodeType => NodeType.Run;
        public string Text { get; set; } = "";
        public Font Font { get; } = new Font();
        public override string GetText() => Text;
    }

    public class RunCollection : IEnumerable<Run>
    {
        readonly Paragraph owner;
        internal RunCollection(Paragraph owner) { this.owner = owner; }
        IEnumerable<Run> Items => owner.Children.OfType<Run>();
        public int Count => Items.Count();
        public Run this[int index] => Items.ElementAt(index);
        public void Add(Run run) => owner.AppendChild(run);
        public IEnumerator<Run> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Paragraph : CompositeNode
    {
        public Paragraph(DocumentBase doc) : base(doc) { }
        public override NodeType NodeType => NodeType.Paragraph;
        public ParagraphFormat ParagraphFormat { get; } = new ParagraphFormat();
        public RunCollection Runs => new RunCollection(this);
        public override string GetText() => base.GetText() + ControlChar.ParagraphBreak;
    }

    public class Body : CompositeNode
    {
        public Body(DocumentBase doc) : base(doc) { }
        public override NodeType NodeType => NodeType.Body;
        public Paragraph FirstParagraph => Children.OfType<Paragraph>().FirstOrDefault();
        public Paragraph LastParagraph => Children.OfType<Paragraph>().LastOrDefault();
        public IEnumerable<Paragraph> Paragraphs => Children.OfType<Paragraph>();
        public IEnumerable<Tables.Table> Tables => Children.OfType<Tables.Table>();
        public void EnsureMinimum() { if (FirstParagraph == null) AppendChild(new Paragraph(Document)); }
    }

    public class HeaderFooter : CompositeNode
    {
        public HeaderFooter(DocumentBase doc, HeaderFooterType type) : base(doc) { HeaderFooterType = type; }
        public override NodeType NodeType => NodeType.HeaderFooter;
        public HeaderFooterType HeaderFooterType { get; }
        public bool IsHeader => HeaderFooterType == HeaderFooterType.HeaderPrimary || HeaderFooterType == HeaderFooterType.HeaderFirst || HeaderFooterType == HeaderFooterType.HeaderEven;
    }

    public class HeaderFooterCollection : IEnumerable<HeaderFooter>
    {
        readonly Section owner;
        internal HeaderFooterCollection(Section owner) { this.owner = owner; }
        IEnumerable<HeaderFooter> Items => owner.Children.OfType<HeaderFooter>();
        public int Count => Items.Count();
        public HeaderFooter this[HeaderFooterType type] => Items.FirstOrDefault(h => h.HeaderFooterType == type);
        public HeaderFooter this[int index] => Items.ElementAt(index);
        public void Add(HeaderFooter hf) => owner.AppendChild(hf);
        public void Clear() { foreach (var h in Items.ToList()) h.Remove(); }
        public IEnumerator<HeaderFooter> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Section : CompositeNode
    {
        public Section(DocumentBase doc) : base(doc) { }
        public override NodeType NodeType => NodeType.Section;
        /// <summary>
        /// A section without a body gets one appended on read, where Aspose.Words returns null.
        /// </summary>
        public Body Body => Children.OfType<Body>().FirstOrDefault() ?? AppendChild(new Body(Document));
        public HeaderFooterCollection HeadersFooters => new HeaderFooterCollection(this);
    }

    public class SectionCollection : IEnumerable<Section>
    {
        readonly DocumentBase owner;
        internal SectionCollection(DocumentBase owner) { this.owner = owner; }
        IEnumerable<Section> Items => owner.Children.OfType<Section>();
        public int Count => Items.Count();
        public Section this[int index] => Items.ElementAt(index);
        public void Add(Section section) => owner.AppendChild(section);
        public void Clear() { foreach (var s in Items.ToList()) s.Remove(); }
        public void RemoveAt(int index) => this[index].Remove();
        public Section[] ToArray() => Items.ToArray();
        public IEnumerator<Section> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class DocumentBase : CompositeNode
    {
        protected DocumentBase() : base(null) { Document = this; }
    }
}
