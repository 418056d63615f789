// Stand-in for DevExpress appearance types (DevExpress.Utils) as 005_ClientDLL's frmAuthList sets them.
// DevExpress is not served; these members hold values only.
using System.Drawing;

namespace DevExpress.Utils
{
    public enum WordWrap { Default, Wrap, NoWrap }

    public enum HorzAlignment { Default, Near, Center, Far }

    public class TextOptions
    {
        public WordWrap WordWrap { get; set; }
        public HorzAlignment HAlignment { get; set; }
    }

    public class AppearanceOptions
    {
        public bool UseTextOptions { get; set; }
    }

    public class AppearanceObject
    {
        public AppearanceObject()
        {
            TextOptions = new TextOptions();
            Options = new AppearanceOptions();
        }

        public Color ForeColor { get; set; }
        public TextOptions TextOptions { get; private set; }
        public AppearanceOptions Options { get; private set; }
    }
}
