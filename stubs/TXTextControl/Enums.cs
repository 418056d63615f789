// Stand-in for TX Text Control (document engine, not served): the enumerations the suite names.
namespace TXTextControl
{
    public enum StreamType { InternalFormat, InternalUnicodeFormat, MSWord, OpenXMLFormat, WordprocessingML, RichTextFormat, AdobePDF, HTMLFormat, PlainText, PlainAnsiText, WordProcessingML = WordprocessingML }
    public enum BinaryStreamType { InternalFormat, InternalUnicodeFormat, MSWord, OpenXMLFormat, WordprocessingML, AdobePDF, WordProcessingML = WordprocessingML }
    [System.Flags]
    public enum FindOptions { None = 0, MatchCase = 1, Reverse = 2, NoMessageBox = 4, MatchWholeWord = 8, UseRegularExpressions = 16 }
    [System.Flags]
    public enum HeaderFooterType { Header = 1, Footer = 2, FirstPageHeader = 4, FirstPageFooter = 8, All = 15, HeaderPrimary = Header, ContinuedOddPage = 16 }
    public enum SectionBreakKind { BeginAtNewLine, BeginAtNewPage, NextPage = BeginAtNewPage }
    public enum FontUnderlineStyle { None, Single, Double, Dotted, StickyUnderline, Continuous, DoubleContinuousUnderline, ExtraLong, NoneMail, Bold, Underline = Single }
    public enum HorizontalAlignment { Left, Right, Center, Justify, Centered = Center, Justified = Justify }
    public enum VerticalAlignment { Top, Center, Bottom }
    public enum ChangeKind { InsertedText, DeletedText, FormatChange }
    /// <summary>The change kinds as the editors compare them with TrackedChange.ChangeKind.</summary>
    public static class TrackedChangeKinds
    {
        public const ChangeKind InsertedText = ChangeKind.InsertedText;
        public const ChangeKind DeletedText = ChangeKind.DeletedText;
        public const ChangeKind FormatChange = ChangeKind.FormatChange;
    }
    public enum ListType { None, Bulleted, Numbered, Structured }
    public enum NumberFormat { Arabic, LowerLetters, CapitalLetters, LowerRoman, CapitalRoman }
    public enum AppendSettings { None, StartWithNewSection, StartWithNewParagraph }
    public enum FrameStyle { None, SimpleFrame, DoubleFrame }
    [System.Flags]
    public enum Frame { None = 0, LeftLine = 1, RightLine = 2, TopLine = 4, BottomLine = 8, BoxFrame = 15 }
    public enum MiniToolbarButton { None, EditScaling }
    public enum TabType { LeftTab, RightTab, CenterTab, DecimalTab }
    public enum Direction { Forward, Backward }
    public enum Justification { Left, Right, Center, Justify }
    public enum TableAddPosition { Before, After }
    public enum ImageInsertionMode { AsCharacter, DisplaceText, AboveTheText, BelowTheText }
    public enum ImageSaveMode { SaveAsFileReference, SaveAsData }
    public enum EditMode { Edit, ReadAndSelect, ReadOnly, UsePassword }
    public enum ListFormatCharacter { None, Point, Period, Parenthesis }
    public enum ApplicationFieldFormat { Raw = 0, Text = 1, Unicode = 2, Html = 3, MSWord = 4, MSWordTOC = 5, MSWordTXFormFields = 6, FormattedText = 8, MergeDocument = 9, PrefixCharUpper = 10,
        ASCII = 11, DOTNETAssembly = 12, FFDisplayName = 13, FFE_ACROBAT = 14, FIELD_FORMAT_TEXTBLOCKS = 15, FormattingEnabled = 16, FieldCodes = 20, Heiler = 17, HighEdit = 18, UserDefined = 19 }
}
