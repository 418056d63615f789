// Stand-in for TX Text Control (document engine, not served): the members only the WinForms
// TextControl has (editing state, bars, events). FontDialog shows WinForms' font dialog for the selection; a right
// click raises TextContextMenuOpening with an empty menu, shown where clicked unless cancelled or left empty;
// Changed is raised when the text changes (TextControl.cs); other members hold values only.
using System;

namespace TXTextControl
{
    /// <summary>
    /// Undo grouping, undo clearing and Find do nothing here; the real control groups the edits
    /// between BeginUndoAction and EndUndoAction into one undo step, and its Find opens a search
    /// dialog.
    /// </summary>
    public class InputFormat
    {
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        public bool? Subscript { get; set; }
        public bool? Superscript { get; set; }
        public string FontName { get; set; }
        public int FontSize { get; set; }
        public System.Drawing.Color TextColor { get; set; }
        public System.Drawing.Color TextBackColor { get; set; }
    }

    public class TextContextMenuEventArgs : EventArgs
    {
        public System.Windows.Forms.ContextMenuStrip TextContextMenu { get; set; }
        public bool Cancel { get; set; }
        public System.Drawing.Point Location { get; set; }
    }

    public class TextFieldEventArgs : EventArgs
    {
        public TextFieldEventArgs(TextField textField) { TextField = textField; }
        public TextField TextField { get; }
    }

    public class TableEventArgs : EventArgs
    {
        public TableEventArgs(Table table) { Table = table; }
        public Table Table { get; }
    }

    public class StatusBar : System.Windows.Forms.Control
    {
        public string ColumnText { get; set; }
        public string LineText { get; set; }
        public string PageText { get; set; }
        public string SectionText { get; set; }
    }

    public partial class TextControl
    {
        public EditMode EditMode { get; set; }
        public InputFormat InputFormat { get; } = new InputFormat();
        public ParagraphFormat ParagraphFormat { get; set; } = new ParagraphFormat();
        public bool DocumentTargetMarkers { get; set; }
        public MiniToolbarButton ShowMiniToolbar { get; set; }
        public StatusBar StatusBar { get; set; }
        public Windows.Forms.Ribbon.Ribbon Ribbon { get; set; }
        public System.Windows.Forms.Control TableControl { get; } = new System.Windows.Forms.Control();
        public System.Drawing.Point ScrollLocation { get; set; }
        public int ZoomFactor { get; set; } = 100;
        /// <summary>
        /// Empty here, unlike TX Text Control, where the edits made before EndUndoAction are undone
        /// as one step.
        /// </summary>
        public void BeginUndoAction(string name) { }
        public void EndUndoAction() { }
        public void ClearUndo() { }
        public void Find() { }
        /// <summary>Shows the font dialog seeded from the selection's font (sizes in twips); on OK the choice is the selection's.</summary>
        public System.Windows.Forms.DialogResult FontDialog()
        {
            var style = (Selection.Bold ? System.Drawing.FontStyle.Bold : 0) | (Selection.Italic ? System.Drawing.FontStyle.Italic : 0)
                | (Selection.Underline != FontUnderlineStyle.None ? System.Drawing.FontStyle.Underline : 0) | (Selection.Strikeout ? System.Drawing.FontStyle.Strikeout : 0);
            using (var dialog = new System.Windows.Forms.FontDialog { ShowColor = true, Color = Selection.ForeColor,
                Font = new System.Drawing.Font(Selection.FontName ?? Font.Name, Selection.FontSize > 0 ? Selection.FontSize / 20f : Font.SizeInPoints, style) })
            {
                var result = dialog.ShowDialog(this);
                if (result != System.Windows.Forms.DialogResult.OK) return result;
                Selection.FontName = dialog.Font.Name;
                Selection.FontSize = (int)Math.Round(dialog.Font.SizeInPoints * 20);
                Selection.Bold = dialog.Font.Bold;
                Selection.Italic = dialog.Font.Italic;
                Selection.Underline = !dialog.Font.Underline ? FontUnderlineStyle.None : Selection.Underline == FontUnderlineStyle.None ? FontUnderlineStyle.Single : Selection.Underline;
                Selection.Strikeout = dialog.Font.Strikeout;
                Selection.ForeColor = dialog.Color;
                return result;
            }
        }
        public bool CanUndo { get; set; }
        public bool CanRedo { get; set; }
        public bool AllowDrag { get; set; }
        public void SectionFormatDialog(int tabIndex) { }
        public event EventHandler Changed;
        public event EventHandler InputPositionChanged;
        public event EventHandler<TableEventArgs> TableCreated;
        public event EventHandler<TableEventArgs> TableDeleted;
        public event EventHandler CharFormatChanged;
        public event EventHandler<TextContextMenuEventArgs> TextContextMenuOpening;
        public event EventHandler<TextFieldEventArgs> TextFieldClicked;

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != System.Windows.Forms.MouseButtons.Right) return;
            var args = new TextContextMenuEventArgs { TextContextMenu = new System.Windows.Forms.ContextMenuStrip(), Location = e.Location };
            TextContextMenuOpening?.Invoke(this, args);
            if (!args.Cancel && args.TextContextMenu.Items.Count > 0) args.TextContextMenu.Show(this, e.Location);
        }
    }
}

namespace TXTextControl
{
    /// <summary>Container the text control keeps in its TableControl; refreshing does nothing here.</summary>
    public class TCContainerCtrl : System.Windows.Forms.Control
    {
        public void RefreshContainer() { }
    }
}
