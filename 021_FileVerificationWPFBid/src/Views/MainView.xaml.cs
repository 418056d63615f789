/*
 * Code-behind for the main window, which shows a configured web page in an embedded WebView2
 * control and a toolbar of menu commands. The page address is read from app settings when the
 * window is built, but it is only loaded on the Loaded event, and only when no start file path was
 * supplied. Menu handlers either open external pages through the shell, open modal child windows,
 * or pass work to the window's MainViewModel. A toolbar resize handler switches the buttons
 * between wide and compact widths.
 */
using FileVerification.EnvironmentUtil.BaseEnv;
using System;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.WPF.ViewModelBase;
using System.Threading.Tasks;
using FileVerification.Common;
using System.IO;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// MainView.xaml 的交互逻辑
    /// </summary>
    public partial class MainView : FileVerification.WPFBase.CustomControls.WindowBase
    {
        public MainView()
        {
            // Read before InitializeComponent so the address is ready when Loaded fires;
            // AppSettings returns null if the key is absent.
            _url = ConfigurationManager.AppSettings["PageUrl"];

            InitializeComponent();
            mainWindowWebView.Visibility = System.Windows.Visibility.Visible;
            this.WindowState = WindowState.Maximized;

        }

        #region 菜单点击
        /// <summary>
        /// 退出系统
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void miBiderFile_Click(object sender, RoutedEventArgs e)
        {
            // This handler only moves keyboard focus to the title label.
            lblTitle.Focus();
        }

        /// <summary>
        /// Opens the history entry clicked (its Value is the file path).
        /// </summary>
        private void miHistoryItem_Click(object sender, RoutedEventArgs e)
        {
            // The history entry comes from the clicked element's DataContext, so this only works
            // when the menu item is bound to a KeyValueItem; any other sender is ignored.
            var item = (sender as FrameworkElement)?.DataContext as FileVerification.Model.KeyValueItem;
            if (item != null)
            {
                (this.DataContext as MainViewModel).OpenHistoryFile(item.Value);
            }
        }

        //使用向导
        private void btnUserGuide_Click(object sender, RoutedEventArgs e)
        {
            // ShellExecute with the "Open" verb hands the address to the system's default handler,
            // and null parameters and directory are passed.
            FileVerification.Common.Helper.ShellExecute(0, "Open", "https://help-portal.example/article/43", null, null, (int)FileVerification.Common.Helper.ShowWindowCommands.SW_NORMAL);

        }

        //意见反馈
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string formPageUrl = System.Configuration.ConfigurationManager.AppSettings["FormPageUrl"];
            // The form route is added as a hash fragment, so a base of "X" gives
            // "X#/form/UserForm".
            string url = string.Format("{0}#/form/UserForm", formPageUrl);

            FileVerification.Common.Helper.ShellExecute(0, "Open", url, "", "", (int)FileVerification.Common.Helper.ShowWindowCommands.SW_NORMAL);
        }

        //软件帮助
        private void HelpMenuItem_Click(object sender, RoutedEventArgs e)
        {
            FileVerification.Common.Helper.ShellExecute(0, "Open", "https://help-portal.example/video/jxl7zebgqqqdu0um", null, null, (int)FileVerification.Common.Helper.ShowWindowCommands.SW_NORMAL);
        }

        #endregion

        #region webview加载完成事件
        /// <summary>
        /// Set once in the constructor and read in MetroWindow_Loaded.
        /// </summary>
        private string _url;

        private void CoreWebView2_InitializationCompleted(object sender, Microsoft.Web.WebView2.Core.CoreWebView2InitializationCompletedEventArgs e)
        {
            // Fires once WebView2 setup ends, because MetroWindow_Loaded subscribes to it just
            // before LoadUrl.
            if (e.IsSuccess)
            {
                // Turns off the browser's own shortcut keys and right-click menu so the hosted
                // page acts like part of the app.
                mainWindowWebView.WebView.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;
                mainWindowWebView.WebView.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;
                webBackgroundImage.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                // When setup fails, the background image stays visible in place of the web
                // content.
                webBackgroundImage.Visibility = System.Windows.Visibility.Visible;
            }
        }

        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // A start file path means the app was opened for a particular file, so the web page is
            // not loaded and the completion handler is never attached.
            if (BaseEnv.StartParameter == null || string.IsNullOrEmpty(BaseEnv.StartParameter.FilePath))
            {
                // Subscribing before LoadUrl ensures the initialization result is not missed.
                mainWindowWebView.WebView.CoreWebView2InitializationCompleted += CoreWebView2_InitializationCompleted;
                mainWindowWebView.LoadUrl(_url);
            }
            // This task is not awaited, so the handler returns at once while the text control
            // objects are created and SignatureBase.tx is loaded from the app's base folder on a
            // worker thread.
            Task.Factory.StartNew(() =>
            {
                new FileVerification.WPFBase.UserControls.BaseTextControl();
                using (var tx = new TXTextControl.ServerTextControl())
                {
                    tx.Create();
                    using (var stream =new System.IO.FileStream( System.AppDomain.CurrentDomain.BaseDirectory + "SignatureBase.tx",System.IO.FileMode.Open,System.IO.FileAccess.ReadWrite))
                    {
                        tx.Load(stream, TXTextControl.StreamType.InternalUnicodeFormat);
                        stream.Close();
                    }
                }
            });
        }
        #endregion


        private void mainWindowWebView_IsLoadingChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }


        #region 工程量清单
        private void btnGclqd_Click(object sender, RoutedEventArgs e)
        {

            // A null view model means the click does nothing.
            MainViewModel vm = ViewModelExtensions.GetVM<MainViewModel>(false);
            if (vm != null)
            {
                // When the permission check fails, no window opens.
                if (!vm.CheckPermission())
                {
                    return;
                }

                // The project's template type picks which bill-of-quantities window opens, and
                // each one is given the same first argument of 2.
                if (vm.CurrentProjectInfo.TemplateFileType == TemplateFileType.ZheCheng)
                {
                    Window mWindow = new FileVerification.Fenreno.ZcbGclqd.MainWindow_Zcb(2, vm.CurrentProjectInfo.TemplateFileType);
                    // Making this window the owner keeps the modal child above it, and ShowDialog
                    // blocks until the child closes.
                    mWindow.Owner = this;
                    mWindow.ShowDialog();
                }
                else if (vm.CurrentProjectInfo.TemplateFileType == TemplateFileType.QiTaHangYe)
                {
                    // Only this variant also gets the project name and its current update version.
                    Window mWindow = new FileVerification.Fenreno.MainWindow_Galverio(2, vm.CurrentProjectInfo.TemplateFileType, vm.CurrentProjectInfo.ProjectName, vm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion);
                    mWindow.Owner = this;
                    mWindow.ShowDialog();
                }
                else
                {
                    Window mWindow = new FileVerification.Fenreno.MainWindow(2, vm.CurrentProjectInfo.TemplateFileType);
                    mWindow.Owner = this;
                    mWindow.ShowDialog();
                }
            }
        }

        #endregion

        #region 菜单大小样式改动
        private void ToolBar_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The overflow grid and thumb are template parts, so if the template has not been
            // applied the lookup returns null and the button widths are left as they are.
            if (tbMenu.Template.FindName("OverflowGrid", tbMenu) is FrameworkElement overflowGrid)
            {
                if (tbMenu.HasOverflowItems)
                {
                    overflowGrid.Visibility = Visibility.Visible;
                    if (tbMenu.Template.FindName("toolBarThumb", tbMenu) is FrameworkElement toolBarThumb)
                    {
                        toolBarThumb.Margin = new Thickness(0, 0, 10, 0);
                    }
                }
                else
                {
                    overflowGrid.Visibility = Visibility.Collapsed;
                    if (tbMenu.Template.FindName("toolBarThumb", tbMenu) is FrameworkElement toolBarThumb)
                    {
                        toolBarThumb.Margin = new Thickness(0);
                    }
                }

                // btnOpenBidPro acts as the marker for the current mode, so widths are only reset
                // when the mode actually changes. For example, a 1300-wide menu with the marker at
                // 60 sets every button to 120, and a later resize to 1250 leaves them alone
                // because the marker is no longer below 120.
                if (this.dpMenu.ActualWidth > 1200)
                {
                    if (this.btnOpenBidPro.ActualWidth < 120)
                    {
                        this.btnOpenBidPro.Width = 120;
                        this.btnWordSearch.Width = 120;
                        this.btnOpenBidAttachment.Width = 120;
                        this.btnCheck.Width = 120;
                        this.btCreateTenderFile.Width = 120;
                        this.btnUpdateDY.Width = 120;
                        this.btnQuickPreview.Width = 120;
                        this.btnProjectReuse.Width = 120;
                        this.btnSign.Width = 120;
                        this.btnEncryFileCopy.Width = 120;
                        this.btnGclqd.Width = 120;
                    }
                }
                else
                {
                    // In compact mode most buttons become 60, longer captions get 80, and btnGclqd
                    // gets 90. Shrinking to 1000 while the marker is 120 applies these widths.
                    if (this.btnOpenBidPro.ActualWidth > 60)
                    {
                        this.btnOpenBidPro.Width = 60;
                        this.btnWordSearch.Width = 60;
                        this.btnOpenBidAttachment.Width = 80;
                        this.btnCheck.Width = 60;
                        this.btCreateTenderFile.Width = 80;
                        this.btnUpdateDY.Width = 60;
                        this.btnQuickPreview.Width = 80;
                        this.btnProjectReuse.Width = 60;
                        this.btnSign.Width = 60;
                        this.btnEncryFileCopy.Width = 60;
                        this.btnGclqd.Width = 90;
                    }
                }
            }
        }

        #endregion

        #region 帮助
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {

            // The help window is shown modally without an owner being set.
            HelpView helpview = new HelpView();
            helpview.ShowDialog();
        }

        #endregion
    }
}
