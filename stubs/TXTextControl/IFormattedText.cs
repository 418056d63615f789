// Stand-in for TX Text Control (document engine, not served): the shared face of the text holders
// (ServerTextControl, TextControl, HeaderFooter). In the two controls the selection, fields and bookmarks
// are parts of the text (see TextEdit in Fields.cs); a HeaderFooter's members hold values only.
namespace TXTextControl
{
    public interface IFormattedText
    {
        Selection Selection { get; set; }
        TextFieldCollection TextFields { get; }
        ApplicationFieldCollection ApplicationFields { get; }
        DocumentTargetCollection DocumentTargets { get; }
        TableCollection Tables { get; }
        ParagraphCollection Paragraphs { get; }
        LineCollection Lines { get; }
        ImageCollection Images { get; }
    }
}
