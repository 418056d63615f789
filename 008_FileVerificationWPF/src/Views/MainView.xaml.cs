/*
 * Hosts the main window, which shows a remote home page in an embedded browser and launches
 * external sites, dialogs and child windows from menu buttons. The login state is taken from the
 * user info that AuthorityHlp reads (the dog). It is refreshed when the window loads and again
 * when a hooked window message with wParam 7 arrives. Each refresh is queued onto the UI
 * dispatcher and updates BaseEnv.CurrentUser together with the MainViewModel user name. Browser
 * navigation is limited to data: URLs and URLs containing remoteUrl. Other http and https links
 * are handed to the shell instead of being followed in the embedded browser.
 */
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.WPF.Common;
using FileVerification.WPF.ViewModel;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.UserControls;
using Kyozy.MiniblinkNet;
using Microsoft.JScript;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using Point = System.Windows.Point;
using ShowWindowCommands = FileVerification.Common.Helper.ShowWindowCommands;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// MainView.xaml 的交互逻辑
    /// </summary>
    public partial class MainView : WindowBase
    {
        /// <summary>
        /// Read once per window. It is both the home page address and the substring that
        /// NavigaReqeust uses to decide which navigations stay inside the embedded browser.
        /// </summary>
        private string remoteUrl = ConfigurationManager.AppSettings["remoteUrl"];

        /// <summary>
        /// Sequential layout for WM_COPYDATA payloads. lpData is marshalled as a null-terminated
        /// ANSI string and cbData holds its byte count.
        /// </summary>
        public struct CopyDataStruct
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }
        public const int WM_COPYDATA = 0x004A;//定义系统内部消息常量  
        /// <summary>
        /// One shared instance, so every hooked refresh request goes through the same RunDelay
        /// queue.
        /// </summary>
        DelayTask delayTask = new DelayTask(1000);
        /// <summary>
        /// Zero means the title's original left margin has not been captured yet.
        /// MainView_SizeChanged fills it on the first resize.
        /// </summary>
        private double titleMarginLeft;
        public MainView()
        {
            // Both handlers are attached before the window is shown. This way the first browser
            // Load and any early navigation are already handled.
            InitializeComponent();
            this.webView.Load += Wb_Load;
            webView.WebBrowser.OnNavigate += NavigaReqeust;
            this.WindowState = WindowState.Maximized;
        }

        private void lbShortVideoUpload_MouseDown(object sender, RoutedEventArgs e)
        {
            Helper.ShellExecute(0, "open", System.Configuration.ConfigurationManager.AppSettings["ShortVideoUploadUrl"], null, null, (int)ShowWindowCommands.SW_NORMAL);
        }

        /// <summary>
        /// 打开我的收藏--市场信息价
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpenPriceFileBook_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var filter = "Excel文件(.xls*)|*.xls*";
                var fileDialog = new OpenFileDialog()
                {
                    Filter = filter,
                };
                if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The chosen path is checked again against the same filter string used by the
                    // dialog.
                    if (!FileHelper.CheckExtension(fileDialog.FileName, fileDialog.Filter))
                    {
                        MessageBoxX.Warning("上传附件格式不是符合条件的附件格式！", null);
                        return;
                    }
                    string url = ConfigurationManager.AppSettings["serverUrl"];
                    string fileName = fileDialog.FileName;
                    int indexof = fileName.IndexOf("\\");
                    // The local path is percent-encoded and placed after '#' in the server URL.
                    // For example, C:\a b.xls becomes C:%5Ca%20b.xls under the JScript encodeURI
                    // rules.
                    string fileNamePath = url + "#" + GlobalObject.encodeURI(fileName);
                    Process pro = new Process();
                    pro.StartInfo.FileName = "iexplore.exe";    //使用的http协议进程   
                    pro.StartInfo.Arguments = fileNamePath;
                    pro.Start();    //启动进程
                }
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, and the user sees no message. This also applies
                // when the browser process cannot be started.
                LogHelper.WriteLog(ex.StackTrace);
            }
        }

        /// <summary>
        /// 打开市场信息价网站
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPriceBook_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //网站路径
                string url = ConfigurationManager.AppSettings["PriceInfoWeb"];
                Process pro = new Process();
                pro.StartInfo.FileName = "iexplore.exe";	//使用的http协议进程   
                pro.StartInfo.Arguments = url;
                pro.Start();    //启动进程
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(ex.StackTrace);
            }
        }

        private void btnRefeDoc_Click(object sender, RoutedEventArgs e)
        {
            string webUrl = ConfigurationManager.AppSettings["helpWeb"];
            string urlParams = string.Format("http://{0}", webUrl);
            Helper.ShellExecute(0, "open", urlParams, "", "", (int)ShowWindowCommands.SW_NORMAL);
        }

        private void btnCustomTemplate_Click(object sender, RoutedEventArgs e)
        {
            CustomTemplate.AppBootstrapper.Show(false);
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The HWND exists only once the source is initialized, so the message hook can be
            // attached no earlier than this override.
            IntPtr handle = (PresentationSource.FromVisual(this) as HwndSource).Handle;
            HwndSource source = HwndSource.FromHwnd(handle);
            source.AddHook(WndProc);
        }

        protected IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                // For message 537, handled is set only when wParam is 7. Any other wParam leaves
                // handled as WPF passed it in.
                case 537:

                    int parameter = wParam.ToInt32();  //消息类型

                    if (parameter == 7)   //7 更新登录状态
                    {
                        //处理接收到的数据  
                        delayTask.RunDelay(() =>
                        {
                            RefreshLoginInfo();
                        });
                        handled = true;
                    }
                    break;
                default:
                    // Unhandled messages go on to normal WPF processing. The return value matters
                    // only when handled is true.
                    handled = false;
                    break;

            }
            return IntPtr.Zero;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The home page is loaded here only when no startup file path was given. Wb_Load also
            // calls LoadHomePage once the browser control reports its load.
            if (BaseEnv.StartParameter == null || string.IsNullOrEmpty(BaseEnv.StartParameter.FilePath))
            {
                LoadHomePage();
            }
            // Started on a worker task, but RefreshLoginInfo itself posts its work back to the UI
            // dispatcher.
            Task.Factory.StartNew(() => RefreshLoginInfo());
            // PreLoad.docx is opened only when the control is loaded, initialised and laid out
            // with a positive width. Otherwise the step is skipped for this load.
            if (txPreLoad.IsLoaded && txPreLoad.IsControlLoaded && txPreLoad.ActualWidth > 0)
            {
                txPreLoad.LoadFile(AppDomain.CurrentDomain.BaseDirectory + "Resources\\PreLoad.docx");
            }
        }

        /// <summary>
        /// 在浏览器中打开主页
        /// </summary>
        private void LoadHomePage()
        {
            Task.Factory.StartNew(() =>
            {
                // LoadURL is marshalled onto the browser control's thread with BeginInvoke, so the
                // worker task does not wait for it.
                webView.BeginInvoke(new Action(() => webView.WebBrowser.LoadURL(remoteUrl)));
            });
        }

        /// <summary>
        /// 根据加密狗中的用户信息刷新登录状态和权限
        /// </summary>
        private void RefreshLoginInfo()
        {
            // Runs at Background priority on the UI thread, because the body changes the view
            // model and the global BaseEnv.CurrentUser.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new CustomDelegate.DelegateNonParmAndNonReturn(() =>
            {
                string errorMessage = null;
                Dictionary<string, object> dogUserInfo = new Dictionary<string, object>();
                // When the dog read succeeds, its UserName is used for a server login with an
                // empty password. An empty or null login result counts as success.
                if (AuthorityHlp.ReadDogUserInfo(dogUserInfo, ref errorMessage))
                {
                    string userName = dogUserInfo["UserName"].ToString();
                    bool loginFlag = false;
                    try
                    {
                        string loginResult = ClientDLL.Buss.V1.ServiceClient.Login(userName, "", false, "", null, ref loginFlag, false, true);
                        if (string.IsNullOrEmpty(loginResult))
                        {
                            ViewModelExtensions.GetVM<MainViewModel>(false).CurrentUserName = userName;
                            BaseEnv.CurrentUser = new LoginUserInfo { UserName = userName };
                            // Permissions are rebuilt from scratch on each successful refresh.
                            // Each item in accredit["Data"] is a dictionary stored under its Code
                            // value, and the first item wins on duplicates. With items {Code:A}
                            // and {Code:A, Name:X}, only the first is kept under A.
                            BaseEnv.CurrentUser.Permissions.Clear();
                            Dictionary<string, object> accredit = ClientDLL.Buss.V1.ServiceClient.GetAccredit();
                            if (accredit.ContainsKey("Data"))
                            {
                                foreach (object item in (ArrayList)accredit["Data"])
                                {
                                    foreach (KeyValuePair<string, object> pair in (Dictionary<string, object>)item)
                                    {
                                        if (pair.Key == "Code" && !BaseEnv.CurrentUser.Permissions.ContainsKey(pair.Value.ToString()))
                                        {
                                            BaseEnv.CurrentUser.Permissions.Add(pair.Value.ToString(), (Dictionary<string, object>)item);
                                        }
                                    }
                                }
                            }
                            // The early return keeps the new user. A failed login message, a
                            // thrown exception or a failed dog read all fall through to the reset
                            // below.
                            return;
                        }
                        StaticService.MessageBoxService.Warning("登录失败：" + loginResult);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog("登录失败：" + ex);
                    }
                }
                else if (BaseEnv.CurrentUser != null)
                {
                    // Logout is called only when the dog read fails while a user is still set.
                    // Both paths then clear the name and user.
                    AuthorityHlp.Logout();
                }
                ViewModelExtensions.GetVM<MainViewModel>(false).CurrentUserName = "";
                BaseEnv.CurrentUser = null;
            }));
        }

        /// <summary>
        /// 窗口大小变化时避免标题与用户名重叠
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The design margin is captured on the first resize. If that margin is 0, the capture
            // repeats each time with the same effect.
            if (titleMarginLeft == 0)
            {
                titleMarginLeft = lblTitle.Margin.Left;
            }
            Point userNamePoint = lblUserName.TransformToAncestor(this).Transform(new Point(0, 0));
            Point titlePoint = lblTitle.TransformToAncestor(this).Transform(new Point(0, 0));
            // The title is shifted left by its original margin once its position plus that margin
            // reaches the right edge of the user name. For example, margin 200 and title X 100
            // give 300, which against a user name at X 250 with width 80 (330) drops the margin to
            // 0.
            if (titleMarginLeft + titlePoint.X <= userNamePoint.X + lblUserName.ActualWidth)
            {
                lblTitle.Margin = new Thickness(0, lblTitle.Margin.Top, lblTitle.Margin.Right, lblTitle.Margin.Bottom);
            }
            else
            {
                lblTitle.Margin = new Thickness(titleMarginLeft, lblTitle.Margin.Top, lblTitle.Margin.Right, lblTitle.Margin.Bottom);
            }
        }

        #region 菜单相关逻辑

        private void MenuItem_Click_Exit(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 点击菜单项时伪聚焦菜单，以解决当菜单项名称为空时顶部拖拽区域影响菜单的情况
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbMain_Click(object sender, RoutedEventArgs e)
        {
            lblTitle.Focus();
        }

        /// <summary>
        /// Opens the history entry clicked (its Value is the file path).
        /// </summary>
        private void miHistoryItem_Click(object sender, RoutedEventArgs e)
        {
            // The clicked element's DataContext must be a KeyValueItem. Other senders or data
            // contexts are ignored.
            var item = (sender as FrameworkElement)?.DataContext as FileVerification.Model.KeyValueItem;
            if (item != null)
            {
                ViewModelExtensions.GetVM<MainViewModel>(false).OpenHistoryFile(item.Value);
            }
        }

        private void dpMenu_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //通过更改dockpanel的大小实现菜单隐藏以后，布局的变化

            //这是一个菜单隐藏后的就恢复工具栏的位置
            var OverflowTool = tbMenu.Template.FindName("OverflowGrid", tbMenu) as FrameworkElement;
            if (OverflowTool != null)
            {
                if (tbMenu.HasOverflowItems == true)
                {
                    OverflowTool.Visibility = Visibility.Visible;
                    var grd = tbMenu.Template.FindName("MainPanelBorder", tbMenu) as FrameworkElement;
                    if (grd != null)
                    {
                        // The 10-unit right margin leaves room for the visible overflow button,
                        // and the margin is reset to 0 when the button is hidden.
                        grd.Margin = new Thickness(0, 0, 10, 0);
                    }
                }
                else
                {
                    OverflowTool.Visibility = Visibility.Collapsed;
                    var grd = tbMenu.Template.FindName("MainPanelBorder", tbMenu) as FrameworkElement;
                    if (grd != null)
                    {
                        grd.Margin = new Thickness(0);
                    }
                }

            }

        }

        /// <summary>
        /// 浏览器控件加载完成后打开主页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Wb_Load(object sender, EventArgs e)
        {
            LoadHomePage();
        }

        private void NavigaReqeust(object a, NavigateEventArgs b)
        {
            // The check is a plain substring match on remoteUrl. A data: URL or any URL that
            // contains remoteUrl keeps loading in place, and every other URL is cancelled.
            if (!b.URL.StartsWith("data:") && !b.URL.Contains(remoteUrl))
            {
                b.Cancel = true;
                // Only absolute http or https URLs are reopened through the shell. Other schemes
                // and relative URLs are simply dropped.
                if (IsWebUrl(b.URL))
                {
                    Helper.ShellExecute(0, "open", b.URL, null, null, (int)ShowWindowCommands.SW_NORMAL);
                }
            }
        }

        private static bool IsWebUrl(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
        #endregion

        private void btnZhongbiaoSubmit_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = ViewModelExtensions.GetVM<MainViewModel>(false);
            if (viewModel != null)
            {
                // The dialog is chosen by the current project's template type. ShenYangBidDocument
                // also passes the project name and update version, ZcbDocument uses its own
                // window, and every other type uses the default window. Each dialog is modal and
                // owned by this window.
                if (viewModel.CurrentProjectInfo.TemplateFileType == TemplateFileType.ShenYangBidDocument)
                {

                    Window window = new Fenreno.MainWindow_Galverio(1, viewModel.CurrentProjectInfo.TemplateFileType,
                        viewModel.CurrentProjectInfo.ProjectName,
                        viewModel.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion);
                    window.Owner = this;
                    window.ShowDialog();
                }else if(viewModel.CurrentProjectInfo.TemplateFileType == TemplateFileType.ZcbDocument)
                {
                    Window window = new Fenreno.ZcbGclqd.MainWindow_Zcb(1,viewModel.CurrentProjectInfo.TemplateFileType);
                    window.Owner = this;
                    window.ShowDialog();
                }else
                {
                    Window window = new Fenreno.MainWindow(1, viewModel.CurrentProjectInfo.TemplateFileType);
                    window.Owner = this;
                    window.ShowDialog();
                }
            }
        }
        
        private void webBrowerPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            
        }

        private void btnStanRate_Click(object sender, RoutedEventArgs e)
        {
            // Only the exact setting value "1" selects the internal host. A missing or different
            // value opens the public one.
            if (ConfigurationManager.AppSettings["StanRateInner"] == "1")
            {
                Helper.ShellExecute(0, "open", @"http://stdrate.example:8344/html/index.aspx", null, null, (int)ShowWindowCommands.SW_NORMAL);
                return;
            }
            Helper.ShellExecute(0, "open", @"http://stdrate-public.example:8344/html/index.aspx", null, null, (int)ShowWindowCommands.SW_NORMAL);
        }
    }
}
