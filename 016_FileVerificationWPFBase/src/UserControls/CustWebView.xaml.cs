/*
 * Hosts a WebView2 browser whose Url dependency property drives navigation, keeping browser data
 * in a WebView2Browser folder under the application base directory. The constructor creates that
 * folder when it is absent and adds access rules to it. It then points the control's creation
 * properties at the folder and hooks the initialization, load and unload handlers. After the core
 * browser initializes outside the designer, accelerator keys are turned off and the context menu
 * is trimmed. On load it checks that a WebView2 runtime is present and otherwise prompts the user
 * and opens an install page; on unload it clears saved autofill and password data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using FileVerification.Common;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Microsoft.Win32;

namespace FileVerification.WPFBase.UserControls
{
    /// <summary>
    /// CustWebView.xaml 的交互逻辑
    /// </summary>
    public partial class CustWebView : UserControl
    {
        public static readonly DependencyProperty UrlProperty = DependencyProperty.Register("Url", typeof(string), typeof(CustWebView), new PropertyMetadata(OnUrlPropertyChanged));

        /// <summary>
        /// Setting Url from XAML, code or a binding navigates through this callback.
        /// </summary>
        public static void OnUrlPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            CustWebView view = (CustWebView)obj;
            // A null value leaves the current page in place; a non-null value must parse as an
            // absolute URI, or the Uri constructor throws.
            if (args.NewValue != null)
                view.webView2.Source = new Uri(args.NewValue.ToString());
        }
        /// <summary>
        /// Gives callers direct access to the inner control, for example to reach CoreWebView2
        /// after initialization.
        /// </summary>
        public WebView2 WebView
        {
            get
            {
                return this.webView2;
            }
        }
        public CustWebView()
        {
            InitializeComponent();
            //创建 WebView2 环境，使用自定义用户数据文件夹来存储浏览器缓存信息和用户历史记录等
            //step1 判断文件夹创建

            string userDataFolder = AppDomain.CurrentDomain.BaseDirectory + @"\WebView2Browser";
            //创建文件夹，并同时给文件夹设置指定用户权限
            if (!System.IO.Directory.Exists(userDataFolder))
            {
                // Access rules are added only when the folder is created here; an existing folder
                // keeps whatever permissions it already has.
                System.IO.Directory.CreateDirectory(userDataFolder);
                var dirInfo = new System.IO.DirectoryInfo(userDataFolder);
                var dirSecurity = dirInfo.GetAccessControl();
                // ContainerInherit together with ObjectInherit carries both rules down to the
                // subfolders and files that the browser writes later.
                InheritanceFlags inherits = InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;
                var rules1 = new FileSystemAccessRule(new NTAccount("Authenticated Users"), FileSystemRights.FullControl, inherits, PropagationFlags.None, AccessControlType.Allow);
                var rules = new FileSystemAccessRule(new NTAccount("Everyone"), FileSystemRights.FullControl, inherits, PropagationFlags.None, AccessControlType.Allow);
                dirSecurity.AddAccessRule(rules1);
                dirSecurity.AddAccessRule(rules);
                // Writes the combined rule set back to disk; nothing before this line changes the
                // folder's permissions.
                dirInfo.SetAccessControl(dirSecurity);
            }
            // Must be set before the core browser is created, because the user data folder is
            // fixed once the WebView2 environment exists.
            webView2.CreationProperties = new Microsoft.Web.WebView2.Wpf.CoreWebView2CreationProperties() { UserDataFolder = userDataFolder };
            webView2.CoreWebView2InitializationCompleted += WebView2_CoreWebView2InitializationCompleted;
            // Removing each handler before adding it keeps it attached only once.
            this.Loaded -= this.Loaded1;
            this.Loaded += this.Loaded1;
            this.Unloaded -= CustWebView_Unloaded;
            this.Unloaded += CustWebView_Unloaded;

        }

        private void WebView2_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            // When initialization fails, the browser keeps its default settings and its full
            // context menu.
            if (e.IsSuccess)
            {
                if (!DesignerProperties.GetIsInDesignMode(this))
                {
                    webView2.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
                    webView2.CoreWebView2.ContextMenuRequested += CoreWebView2_ContextMenuRequested;
                }
            }
        }

        private void CoreWebView2_ContextMenuRequested(object sender, Microsoft.Web.WebView2.Core.CoreWebView2ContextMenuRequestedEventArgs e)
        {
            var menuList = e.MenuItems;
            // When an item labelled "检查" is present, only the view source, save as, print and
            // developer tools entries are removed, matched by their names. Any other menu is
            // emptied entirely, leaving nothing to show.
            if (menuList.Any(x => x.Label == "检查"))
            {
                var viewsource = menuList.FirstOrDefault(x => x.Name == "view_source");
                if (viewsource != null)
                {
                    menuList.Remove(viewsource);
                }


                var savepage = menuList.FirstOrDefault(x => x.Name == "save_as");
                if (savepage != null)
                {
                    menuList.Remove(savepage);
                }

                var print1 = menuList.FirstOrDefault(x => x.Name == "print");
                if (print1 != null)
                {
                    menuList.Remove(print1);
                }

                var inspectionid = menuList.FirstOrDefault(x => x.Name == "developer_tools");
                if (inspectionid != null)
                {
                    menuList.Remove(inspectionid);
                }
            }
            else
            {
                menuList.Clear();
            }
        }

        private void CustWebView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (webView2.CoreWebView2 != null)
            {
                // The cleared window runs from one year before now to one month before now.
                // Entries from the most recent month are kept.
                var startTime = DateTime.Now.AddYears(-1);
                var endTime = DateTime.Now.AddMonths(-1);
                Microsoft.Web.WebView2.Core.CoreWebView2BrowsingDataKinds kinds = Microsoft.Web.WebView2.Core.CoreWebView2BrowsingDataKinds.GeneralAutofill | Microsoft.Web.WebView2.Core.CoreWebView2BrowsingDataKinds.PasswordAutosave;
                // The task is started and not awaited, so unloading continues at once.
                webView2.CoreWebView2.Profile.ClearBrowsingDataAsync(kinds, startTime, endTime);
            }
        }


        private void Loaded1(object sender, RoutedEventArgs e)
        {
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                // The install check is skipped when this control instance is itself named
                // "webView2".
                if ((this.Name != "webView2"))
                {
                    if (!QueryBrowserVersion())
                    {
                        //不安装检查，先提示安装WebView2
                        MessageBox.Show("请安装WebView2组件，安装完成后继续操作！");
                        // Opens the runtime install page in a normal window once the message box
                        // is closed.
                        FileVerification.Common.Helper.ShellExecute(0, "https://go.microsoft.com/fwlink/p/?LinkId=2124703", "", null, null, (int)FileVerification.Common.Helper.ShowWindowCommands.SW_NORMAL);
                    }
                }
            }
        }

        public void LoadUrl(string url)
        {
            // Navigates directly without going through the Url property, so Url keeps its earlier
            // value.
            webView2.Source = new Uri(url);
        }

        /// <summary>
        /// 查询浏览器版本号
        /// </summary>
        /// <returns>true 已安装 反之 false</returns>
        private bool QueryBrowserVersion()
        {
            bool result = false;
            try
            {
                // Any exception from this query counts as no runtime installed; the returned
                // version string itself is never used.
                var currentWebView2Version = CoreWebView2Environment.GetAvailableBrowserVersionString();
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }
    }
}
