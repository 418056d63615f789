// Stand-in for TX Text Control (document engine, not served): Selection, InputPosition and the
// formatting holders they hand out. A text holder's selection is a part of its text: setting its Text replaces
// that part, and the selection then stands empty after the new text. Other members hold values only.
namespace TXTextControl
{
    public class Selection
    {
        public Selection() { }
        public Selection(int start, int length) { Start = start; Length = length; }
        public int Start { get; set; }
        public int Length { get; set; }
        string text = "";
        internal ITextOwner Owner;
        public string Text
        {
            get => Owner == null ? text : TextEdit.Part(Owner.Text, Start, Length);
            set { if (Owner == null) text = value; else { Start = TextEdit.Replace(Owner, Start, Length, value); Length = 0; } }
        }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public string FontName { get; set; }
        public int FontSize { get; set; }
        public int Baseline { get; set; }
        public FontUnderlineStyle Underline { get; set; }
        public bool Strikeout { get; set; }
        public System.Drawing.Color ForeColor { get; set; }
        public System.Drawing.Color TextBackColor { get; set; }
        public ParagraphFormat ParagraphFormat { get; set; } = new ParagraphFormat();
        public ListFormat ListFormat { get; set; } = new ListFormat();
        public string FormattingStyle { get; set; }
        /// <summary>
        /// The stream type is ignored and plain text comes back, unlike the real selection, which
        /// writes RTF, HTML and so on.
        /// </summary>
        public void Save(out string data, StringStreamType streamType) { data = Text; }
        public void Save(string fileName, StreamType streamType) { System.IO.File.WriteAllText(fileName, Text ?? ""); }
        public void Save(out byte[] data, BinaryStreamType streamType) { data = System.Text.Encoding.UTF8.GetBytes(Text ?? ""); }
        public void Load(string data, StringStreamType streamType) { Text = data; }
        public void Load(byte[] data, BinaryStreamType streamType) { Text = DocumentContent.TextOf(data ?? new byte[0]); }
        public void Load(byte[] data, BinaryStreamType streamType, LoadSettings settings) => Load(data, streamType);
    }

    public enum StringStreamType { RichTextFormat, HTMLFormat, PlainText, CascadingStylesheet, XMLFormat }

    public class ParagraphFormat
    {
        public HorizontalAlignment Alignment { get; set; }
        public int LeftIndent { get; set; }
        public int RightIndent { get; set; }
        public int HangingIndent { get; set; }
        public int Line { get; set; }
        public int LineSpacing { get; set; }
        public int AbsoluteLineSpacing { get; set; }
        public int TopDistance { get; set; }
        public int BottomDistance { get; set; }
        public bool KeepLinesTogether { get; set; }
        public bool KeepWithNext { get; set; }
        public bool PageBreakBefore { get; set; }
        public int WidowOrphanLines { get; set; }
        public int[] TabPositions { get; set; }
        public TabType[] TabTypes { get; set; }
        public Frame Frame { get; set; }
        public FrameStyle FrameStyle { get; set; }
        public int FrameDistance { get; set; }
        public int FrameLineWidth { get; set; }
        public System.Drawing.Color FrameLineColor { get; set; }
        public System.Drawing.Color BackColor { get; set; }
        public Direction Direction { get; set; }
        public Justification Justification { get; set; }
    }

    public class ListFormat
    {
        public ListType Type { get; set; }
        public NumberFormat NumberFormat { get; set; }
        public ListFormatCharacter FormatCharacter { get; set; }
        public int Level { get; set; }
        public char BulletCharacter { get; set; }
        public int BulletSize { get; set; }
        public char CharAfterNumber { get; set; }
        public char CharBeforeNumber { get; set; }
        public int FirstNumber { get; set; }
        public string FontName { get; set; }
        public int HangingIndent { get; set; }
        public int LeftIndent { get; set; }
        public bool RestartNumbering { get; set; }
        public string TextAfterNumber { get; set; }
        public string TextBeforeNumber { get; set; }
    }

    public class InputPosition
    {
        public InputPosition() { }
        public InputPosition(int textPosition) { TextPosition = textPosition; }
        public InputPosition(int page, int line, int column) { Page = page; Line = line; Column = column; }
        public int Page { get; set; }
        public int Line { get; set; }
        public int Column { get; set; }
        public int TextPosition { get; set; }
        public System.Drawing.Point Location { get; set; }
        public int Section { get; set; }
        /// <summary>
        /// Does nothing here, unlike the real control, which scrolls the view to this position.
        /// </summary>
        public void ScrollTo() { }
    }
}
