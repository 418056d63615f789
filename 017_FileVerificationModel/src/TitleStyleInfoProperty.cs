namespace FileVerification.Model
{
    /// <summary>
    /// Property names of TitleStyleInfo, for its change notices.
    /// </summary>
    internal static class TitleStyleInfoProperty
    {
        /// <summary>
        /// Each value is the Pascal-case TitleStyleInfo property name. A notice with any other text
        /// names no property, so rename both together.
        /// </summary>
        internal const string titleStyleId = "TitleStyleId";
        internal const string titleStyleName = "TitleStyleName";
        internal const string typeFace = "TypeFace";
        internal const string fontSize = "FontSize";
        internal const string fontColor = "FontColor";
        internal const string fontBackgroundColor = "FontBackgroundColor";
        internal const string isFontBold = "IsFontBold";
        internal const string isFontItalic = "IsFontItalic";
        internal const string isTextStrikeout = "IsTextStrikeout";
        internal const string textUnderline = "TextUnderline";
    }
}
