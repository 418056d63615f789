using TXTextControl;

namespace FileVerification.WPFBase.Word
{
    /// <summary>
    /// The font and paragraph format of a text position, kept while the text there is retyped and
    /// set back afterwards.
    /// </summary>
    public class CusParagraphFormat
    {
        public string FontName { get; set; }

        public int FontSize { get; set; }

        public bool Bold { get; set; }

        public ParagraphFormat ParagraphFormat { get; set; }
    }
}
