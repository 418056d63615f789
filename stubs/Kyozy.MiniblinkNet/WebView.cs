// Stand-in for Kyozy.MiniblinkNet's WebView (a Miniblink browser bound to a WinForms control). No
// browser engine is here: the members hold the control, the URL and the script-callable objects they
// are given, and nothing is rendered or navigated.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Kyozy.MiniblinkNet
{
    public class WebView : IDisposable
    {
        private readonly List<object> netFuncTargets = new List<object>();

        public WebView()
        {
        }

        public WebView(Control control, bool isTransparent)
        {
            this.Bind(control, isTransparent);
        }

        /// <summary>Raised before a navigation; setting Cancel stops it.</summary>
        public event EventHandler<NavigateEventArgs> OnNavigate;

        public Control Control { get; private set; }

        public string URL { get; private set; }

        /// <summary>Binds the view to a control (its window).</summary>
        public bool Bind(Control control, bool isTransparent = false)
        {
            this.Control = control;
            return control != null;
        }

        public void LoadURL(string url)
        {
            this.URL = url;
        }

        /// <summary>Registers the object's [NetFunc] methods for page script.</summary>
        public void RegisterNetFunc(object target)
        {
            if (target != null && !this.netFuncTargets.Contains(target))
            {
                this.netFuncTargets.Add(target);
            }
        }

        public void Dispose()
        {
            this.netFuncTargets.Clear();
            this.OnNavigate = null;
            this.Control = null;
        }
    }

    public class NavigateEventArgs : EventArgs
    {
        public string URL { get; set; }

        public bool Cancel { get; set; }
    }

    /// <summary>Marks a method that page script may call.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class NetFuncAttribute : Attribute
    {
        public NetFuncAttribute()
        {
        }

        public NetFuncAttribute(string name)
        {
            this.Name = name;
        }

        public string Name { get; }
    }
}
