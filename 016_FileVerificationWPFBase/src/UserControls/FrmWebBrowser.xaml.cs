/*
 * A window that wraps a WebBrowser control. It calls EnvironmentTool.SetIE with 标准ie9 before
 * InitializeComponent, and Navigate loads a URL that must be absolute.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using FileVerification.Common;


namespace FileVerification.WPFBase.UserControls
{
    /// <summary>
    /// FrmWebBrowser.xaml 的交互逻辑
    /// </summary>
    public partial class FrmWebBrowser : System.Windows.Window
    {

        public FrmWebBrowser()
        {
            FileVerification.Common.EnvironmentTool.SetIE(EnvironmentTool.IeVersion.标准ie9);
            InitializeComponent();
        }
        /// 导航   
        public void Navigate(string url)
        {
            Uri uri = new Uri(url);
            webBrowser.Navigate(uri);
        }

    }
}
