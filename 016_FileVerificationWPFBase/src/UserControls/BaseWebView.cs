/*
 * Hosts a Miniblink WebView inside a WinForms UserControl and exposes it through WebBrowser. The
 * constructor turns on double-buffered painting, then creates the view and binds it to this
 * control.
 */
using Kyozy.MiniblinkNet;
using System.Windows.Forms;

namespace FileVerification.WPFBase.UserControls
{
    public partial class BaseWebView : UserControl
    {
        private WebView _webView = null;
        public WebView WebBrowser
        {
            get { return _webView; }
        }

        public BaseWebView()
        {
            InitializeComponent();

            //最关键是这两行，可以消除闪烁
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();

            AddWebControl();

        }

        private void AddWebControl()
        {            
            _webView = new WebView();
            //绑定窗体句柄　这样窗口关闭的时候　才能自动销毁浏览器
            _webView.Bind(this, false);            
        }

        /// <summary>
        /// Disposes only the designer components; the bound WebView is not touched here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
