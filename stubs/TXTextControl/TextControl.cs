// Stand-in for TX Text Control (document engine, not served): TextControl (the WinForms editor). It holds the
// loaded text in memory, its bookmarks, and its selection and fields as parts of that text (see TextEdit); other
// collections are plain values and no document is laid out (pages end at page breaks). Loading and saving go through
// DocumentContent (a document loaded and not changed is saved back as it was; PDF holds the text); each Load
// raises DocumentLoaded when it is done, and a save into a stream replaces what the stream held, as the engine does.
using System;

namespace TXTextControl
{
    public partial class TextControl : System.Windows.Forms.Control, ITextOwner
    {
        public TextControl() { Selection = new Selection(); TextEdit.Own(this); }
        public bool Create() => true;
        string text = "";
        /// <summary>The document's text; a change raises Changed.</summary>
        public override string Text { get => text; set { if (text == (value ?? "")) return; text = value ?? ""; Changed?.Invoke(this, EventArgs.Empty); } }
        Selection selection;
        public Selection Selection { get => selection; set { selection = value; value.Owner = this; } }
        public InputPosition InputPosition { get => new InputPosition(Selection.Start + Selection.Length) { Page = 1 }; set => Select(value.TextPosition, 0); }
        public TextFieldCollection TextFields { get; } = new TextFieldCollection();
        public ApplicationFieldCollection ApplicationFields { get; } = new ApplicationFieldCollection();
        public DocumentTargetCollection DocumentTargets { get; } = new DocumentTargetCollection();
        public DocumentLinkCollection DocumentLinks { get; } = new DocumentLinkCollection();
        public HypertextLinkCollection HypertextLinks { get; } = new HypertextLinkCollection();
        public TrackedChangeCollection TrackedChanges { get; } = new TrackedChangeCollection();
        public TableCollection Tables { get; } = new TableCollection();
        public ParagraphCollection Paragraphs { get; } = new ParagraphCollection();
        public SectionCollection Sections { get; } = new SectionCollection();
        public ImageCollection Images { get; } = new ImageCollection();
        public PageCollection GetPages() => new PageCollection(Text);
        public LineCollection Lines { get; } = new LineCollection();
        public TextCharCollection TextChars { get; } = new TextCharCollection();
        public ParagraphStyleCollection ParagraphStyles { get; } = new ParagraphStyleCollection();
        public event EventHandler DocumentLoaded;
        public int Pages => GetPages().Count;
        public bool IsTrackChangesEnabled { get; set; }
        public string UserNames { get; set; }
        public PageMargins PageMargins { get; set; } = new PageMargins();
        public PageSize PageSize { get; set; } = new PageSize();
        public HeaderFooterCollection HeadersAndFooters => Sections.GetItem().HeadersAndFooters;

        readonly DocumentContent content = new DocumentContent();
        public void Load(string data, StreamType streamType) => Load(data, streamType, null);
        public void Load(string data, StreamType streamType, LoadSettings settings) => Loaded(content.Load(data, streamType));
        public void Load(System.IO.Stream stream, StreamType streamType) => Load(stream, streamType, null);
        public void Load(System.IO.Stream stream, StreamType streamType, LoadSettings settings) => Loaded(content.Load(stream, streamType));
        public void Load(byte[] data, BinaryStreamType streamType) => Load(data, streamType, null);
        public void Load(byte[] data, BinaryStreamType streamType, LoadSettings settings) => Loaded(content.Load(data, streamType));
        public void Load(string data, StringStreamType streamType) => Load(data, streamType, null);
        public void Load(string data, StringStreamType streamType, LoadSettings settings) { content.Forget(); Loaded(data); }
        void Loaded(string text) { TextEdit.Load(this, text, content.Targets, content.Fields, content.Tables); DocumentLoaded?.Invoke(this, EventArgs.Empty); }

        public void Save(string fileName, StreamType streamType) => Save(fileName, streamType, null);
        public void Save(string fileName, StreamType streamType, SaveSettings settings) => System.IO.File.WriteAllBytes(fileName, content.Save(Text, streamType, DocumentTargets, ApplicationFields, Tables));
        public void Save(System.IO.Stream stream, StreamType streamType) => Save(stream, streamType, null);
        public void Save(System.IO.Stream stream, StreamType streamType, SaveSettings settings)
        {
            var bytes = content.Save(Text, streamType, DocumentTargets, ApplicationFields, Tables);
            stream.Write(bytes, 0, bytes.Length);
            if (stream.CanSeek) stream.SetLength(stream.Position);
        }
        public void Save(out byte[] data, BinaryStreamType streamType) => Save(out data, streamType, null);
        public void Save(out byte[] data, BinaryStreamType streamType, SaveSettings settings) => data = content.Save(Text, streamType, DocumentTargets, ApplicationFields, Tables);
        /// <summary>
        /// Gives the plain text for every string format, unlike the real control, which writes RTF,
        /// HTML and so on.
        /// </summary>
        public void Save(out string data, StringStreamType streamType) => data = Text;
        public void Save(out string data, StringStreamType streamType, SaveSettings settings) => data = Text;

        public void Append(string data, StreamType streamType, AppendSettings settings) => Text += new DocumentContent().Load(data, streamType);
        public void Append(byte[] data, BinaryStreamType streamType, AppendSettings settings) => Text += DocumentContent.TextOf(data ?? new byte[0]);
        public void Append(string data, StringStreamType streamType, AppendSettings settings) => Text += data;

        public int Find(string text) => Find(text, 0, FindOptions.None);
        /// <summary>
        /// Only MatchCase is read; Reverse and MatchWholeWord are ignored here, unlike the real
        /// control, which honors them.
        /// </summary>
        public int Find(string text, int start, FindOptions options) =>
            string.IsNullOrEmpty(text) ? -1 : (Text ?? "").IndexOf(text, Math.Max(0, Math.Min(start, (Text ?? "").Length)), (options & FindOptions.MatchCase) != 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
        public void Select(int start, int length) => TextEdit.Select(this, start, length);
        public void SelectAll() => Select(0, (Text ?? "").Length);
        public void Clear() => Text = "";
        /// <summary>
        /// Empty, so nothing is repainted, unlike WinForms' Control.Refresh, which invalidates and
        /// redraws the control.
        /// </summary>
        public override void Refresh() { }
        public bool Undo() => false;
        public bool Redo() => false;
        /// <summary>
        /// Copy, Cut and Paste leave the clipboard and text untouched here, unlike the real editor.
        /// </summary>
        public void Copy() { }
        public void Cut() { }
        public void Paste() { }
    }
}
