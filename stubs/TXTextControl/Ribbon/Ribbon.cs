// Stand-in for TX Text Control (not served): the WinForms ribbon types the editors name. Plain
// WinForms controls; members hold values only, no built-in items are made.
using System.Collections.Generic;
using System.Windows.Forms;

namespace TXTextControl.Windows.Forms.Ribbon
{
    public enum IconTextRelation { LargeIconLabeled, SmallIconLabeled, SmallIconOnly }

    public class RibbonToolTip
    {
        public string Title { get; set; }
        public string Description { get; set; }
    }

    public class Ribbon : TabControl
    {
        public bool HasApplicationMenu { get; set; }
    }

    public class RibbonTab : TabPage
    {
        readonly Dictionary<string, Control> items = new Dictionary<string, Control>();
        public List<RibbonGroup> RibbonGroups { get; } = new List<RibbonGroup>();
        /// <summary>
        /// The dictionary is never filled, so this always gives null; the real tab returns its
        /// built-in item.
        /// </summary>
        public Control FindItem(System.Enum item) => items.TryGetValue(item.ToString(), out var c) ? c : null;
    }

    public class RibbonFormattingTab : RibbonTab
    {
        public enum RibbonItem { FontName, FontSize, Bold, TXITEM_EditingGroup, TXITEM_FontGroup, TXITEM_FontName, TXITEM_FontSize, TXITEM_Paste, TXITEM_StylesGroup }
    }

    public class RibbonInsertTab : RibbonTab
    {
        public enum RibbonItem { TXITEM_PagesGroup, TXITEM_TablesGroup, TXITEM_InsertImage, TXITEM_InsertFile }
    }

    public class RibbonProofingTab : RibbonTab { }

    public class RibbonGroup : Control
    {
        public List<Control> RibbonItems { get; } = new List<Control>();
        public Control DialogBoxLauncher { get; } = new Control();
        public System.Drawing.Image SmallIcon { get; set; }
        public System.Drawing.Image LargeIcon { get; set; }
    }

    public class RibbonButton : Control
    {
        public IconTextRelation DisplayMode { get; set; }
        public System.Drawing.Image SmallIcon { get; set; }
        public System.Drawing.Image LargeIcon { get; set; }
        public RibbonToolTip ToolTip { get; } = new RibbonToolTip();
    }

    public class RibbonSplitButton : RibbonButton
    {
        public List<Control> DropDownItems { get; } = new List<Control>();
        public event System.EventHandler ButtonClick;
    }

    public class RibbonComboBox : ComboBox
    {
        public RibbonToolTip ToolTip { get; } = new RibbonToolTip();
    }
}
