namespace FileVerification.WPF.Bid.Common
{
    /// <summary>
    /// XML names the bid program's views write. Word import builds its content in a "Content" element, as
    /// JsbContentEditView does.
    /// </summary>
    public static class XmlDefine
    {
        public const string ImportFromWord_HtmlNode = "Content";
    }
}
