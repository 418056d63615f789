namespace FileVerification.WPF.Bid.Common
{
    /// <summary>
    /// Markers in the text the editors keep. The indent marker stands for a line break in imported text;
    /// JsbContentEditView turns it into "&lt;br&gt;".
    /// </summary>
    public static class FlowDocumentKey
    {
        public const string IndentChar = "&ensp;";
    }
}
