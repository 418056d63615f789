// Stand-in for the DSOFramer ActiveX control (AxDSOFramer.AxFramerControl) and its interop enums
// (namespace DSOFramer): members hold values; no Office document is hosted or shown.
namespace DSOFramer
{
    public enum dsoActivationPolicy
    {
        dsoKeepUIActiveOnAppDeactive = 1
    }

    public enum dsoFrameHookPolicy
    {
        dsoResetNow = 2
    }
}

namespace AxDSOFramer
{
    using System.Windows.Forms;

    public class AxFramerControl : Control
    {
        public DSOFramer.dsoActivationPolicy ActivationPolicy { get; set; }

        public DSOFramer.dsoFrameHookPolicy FrameHookPolicy { get; set; }

        public bool Menubar { get; set; }

        public bool Titlebar { get; set; }

        /// <summary>The opened file, or null when none is open.</summary>
        public string DocumentFullName { get; private set; }

        /// <summary>No document object is hosted: always null.</summary>
        public object ActiveDocument => null;

        public void Open(object document)
        {
            this.DocumentFullName = document?.ToString();
        }

        public void Close()
        {
            this.DocumentFullName = null;
        }

        public void Save()
        {
        }

        public void Activate()
        {
        }
    }
}
