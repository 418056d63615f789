// Stand-in for the DevExpress WinForms editors (PanelControl, LabelControl) that 005_ClientDLL's
// frmAuthList uses. DevExpress is not served; the controls derive from real System.Windows.Forms
// controls and their own members hold values only.
using System.ComponentModel;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }
}

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }

    public class PanelControl : System.Windows.Forms.Panel, ISupportInitialize
    {
        public new Controls.BorderStyles BorderStyle { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class LabelControl : System.Windows.Forms.Label
    {
        public LabelControl()
        {
            Appearance = new AppearanceObject();
        }

        public AppearanceObject Appearance { get; private set; }
        public LabelAutoSizeMode AutoSizeMode { get; set; }
        public new Controls.BorderStyles BorderStyle { get; set; }
    }
}
