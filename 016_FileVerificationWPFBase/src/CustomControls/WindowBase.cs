/*
 * Provides a borderless base window for WPF. It removes the system title bar, exposes dependency
 * properties for a templated caption, icon and border, and wires close, maximize and minimize
 * routed commands to handlers on the window itself. Once the native window exists, a message hook
 * blocks system sizing and non-client double-clicks while ReSizeDisabled is true. On Loaded it
 * caps the height to the screen's working area, shrinks an oversized width and moves an oversized
 * window to the working area's top-left corner. Minimizing and closing hand activation to another
 * window so the application does not stay in the background.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using FileVerification.WPFBase.Core;
using FileVerification.Common;
using Screen = System.Windows.Forms.Screen;

namespace FileVerification.WPFBase.CustomControls
{
    /// <summary>
    /// window窗口的基类
    /// </summary>
    public class WindowBase : Window
    {
        /// <summary>
        /// Defaults to a pack URI for the logo image in the FileVerification.WPFBase assembly;
        /// FIconSize and CaptionHeight below default to 20 and 26.
        /// </summary>
        public static readonly DependencyProperty FIconProperty =
            DependencyProperty.Register("FIcon", typeof(string), typeof(WindowBase), new PropertyMetadata("/FileVerification.WPFBase;component/Theme/Images/Logo.png"));

        public static readonly DependencyProperty FIconSizeProperty =
            DependencyProperty.Register("FIconSize", typeof(double), typeof(WindowBase), new PropertyMetadata(20.0));

        public static readonly DependencyProperty CaptionHeightProperty =
            DependencyProperty.Register("CaptionHeight", typeof(double), typeof(WindowBase), new PropertyMetadata(26.0));

        /// <summary>
        ///     修改头部背景的依赖属性
        /// </summary>
        public static readonly DependencyProperty HeaderBackgroundProperty =
            DependencyProperty.Register("HeaderBackground", typeof(Brush), typeof(WindowBase),
                new PropertyMetadata(null));

        /// <summary>
        ///     修改标题区域背景色的依赖属性
        /// </summary>
        public static readonly DependencyProperty CaptionBackgroundProperty =
            DependencyProperty.Register("CaptionBackground", typeof(Brush), typeof(WindowBase),
                new PropertyMetadata(null));

        /// <summary>
        ///     修改标题区域前景色的依赖属性
        /// </summary>
        public static readonly DependencyProperty CaptionForegroundProperty =
            DependencyProperty.Register("CaptionForeground", typeof(Brush), typeof(WindowBase),
                new PropertyMetadata(null));

        /// <summary>
        ///     修改头部背景模板的依赖属性
        /// </summary>
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(ControlTemplate), typeof(WindowBase),
                new PropertyMetadata(null));

        /// <summary>
        ///     窗口是否允许最大化的依赖属性
        /// </summary>
        public static readonly DependencyProperty MaxboxEnableProperty =
            DependencyProperty.Register("MaxboxEnable", typeof(bool), typeof(WindowBase),
                new PropertyMetadata(true));

        /// <summary>
        ///     窗口是否允许最小化的依赖属性
        /// </summary>
        public static readonly DependencyProperty MinboxEnableProperty =
            DependencyProperty.Register("MinboxEnable", typeof(bool), typeof(WindowBase),
                new PropertyMetadata(true));

        /// <summary>
        ///     窗口是否允许关闭的依赖属性
        /// </summary>
        public static readonly DependencyProperty CloseboxEnableProperty =
            DependencyProperty.Register("CloseboxEnable", typeof(bool), typeof(WindowBase),
                new PropertyMetadata(true));

        /// <summary>
        ///     窗口四周边框颜色依赖属性
        /// </summary>
        public static readonly DependencyProperty WindowBoderColorProperty =
            DependencyProperty.Register("WindowBoderColor", typeof(Brush), typeof(WindowBase),
                new PropertyMetadata(null));

        /// <summary>
        /// 执行完成后的事件
        /// </summary>
        public Action AfterDataObjChanged;
        /// <summary>
        /// The CLR wrappers only forward to GetValue and SetValue, so XAML bindings and styles that
        /// set the dependency properties directly never pass through them.
        /// </summary>
        public string FIcon
        {
            get { return (string)GetValue(FIconProperty); }
            set { SetValue(FIconProperty, value); }
        }

        public double FIconSize
        {
            get { return (double)GetValue(FIconSizeProperty); }
            set { SetValue(FIconSizeProperty, value); }
        }

        public double CaptionHeight
        {
            get { return (double)GetValue(CaptionHeightProperty); }
            set { SetValue(CaptionHeightProperty, value); }
        }

        public Brush HeaderBackground
        {
            get { return (Brush)GetValue(HeaderBackgroundProperty); }
            set { SetValue(HeaderBackgroundProperty, value); }
        }

        public Brush CaptionBackground
        {
            get { return (Brush)GetValue(CaptionBackgroundProperty); }
            set { SetValue(CaptionBackgroundProperty, value); }
        }

        public Brush CaptionForeground
        {
            get { return (Brush)GetValue(CaptionForegroundProperty); }
            set { SetValue(CaptionForegroundProperty, value); }
        }

        public ControlTemplate Header
        {
            get { return (ControlTemplate)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public bool MaxboxEnable
        {
            get { return (bool)GetValue(MaxboxEnableProperty); }
            set { SetValue(MaxboxEnableProperty, value); }
        }

        public bool MinboxEnable
        {
            get { return (bool)GetValue(MinboxEnableProperty); }
            set { SetValue(MinboxEnableProperty, value); }
        }

        public bool CloseboxEnable
        {
            get { return (bool)GetValue(CloseboxEnableProperty); }
            set { SetValue(CloseboxEnableProperty, value); }
        }

        public Brush WindowBoderColor
        {
            get { return (Brush)GetValue(WindowBoderColorProperty); }
            set { SetValue(WindowBoderColorProperty, value); }
        }

        /// <summary>
        /// Every change runs OnDataObjPropertyChanged, which fires AfterDataObjChanged; no default
        /// value is given, so DataObj starts as null.
        /// </summary>
        public static readonly DependencyProperty DataObjProperty = DependencyProperty.Register("DataObj",
            typeof(object), typeof(WindowBase),
            new FrameworkPropertyMetadata(OnDataObjPropertyChanged));

        public object DataObj
        {
            get { return GetValue(DataObjProperty); }
            set { SetValue(DataObjProperty, value); }
        }

        /// <summary>
        /// 在模态窗口的初始化时进行赋值，可以直接将VM赋值给.View以免在VM的构造函数中无法获得View的情况
        /// </summary>
        public static void OnDataObjPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Writing back the value the property already holds raises no second change, so the
            // callback does not recurse.
            var tempObj = (WindowBase)@obj;
            tempObj.DataObj = args.NewValue;
            // Subscribers run after every change, including a change to null; without a subscriber
            // nothing further happens.
            if (tempObj.AfterDataObjChanged != null)
            {
                tempObj.AfterDataObjChanged();
            }
        }

        /// <summary>
        /// 关闭窗口命令
        /// </summary>
        public ICommand CloseWindowCommand { get; protected set; }
        /// <summary>
        /// 最大化窗口命令
        /// </summary>
        public ICommand MaximizeWindowCommand { get; protected set; }
        /// <summary>
        /// 最小化窗口命令
        /// </summary>
        public ICommand MinimizeWindowCommand { get; protected set; }

        /// <summary>
        /// Size measured when Loaded fires, before any clamping, and used there to decide whether
        /// to shrink and reposition the window.
        /// </summary>
        private double _loadedWidth;
        private double _loadedHeight;

        public WindowBase()
        {
            //去掉window的标题栏
            WindowStyle = WindowStyle.None;
            //弹出位置为屏幕中心
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            //尝试设置WindowBaseStyle
            object style = TryFindResource("WindowBase");
            // If no resource with key WindowBase is in scope when the constructor runs, the window
            // keeps its default style.
            if (style != null)
            {
                Style = style as Style;
            }

            // 绑定窗口命令
            this.CloseWindowCommand = new RoutedUICommand();
            this.MaximizeWindowCommand = new RoutedUICommand();
            this.MinimizeWindowCommand = new RoutedUICommand();

            // Each window creates its own command instances, which BindCommand pairs with the
            // handlers below; a command assigned later through the protected setters is not part
            // of this binding.
            ControlExtession.BindCommand(this, CloseWindowCommand, CloseCommand_Execute);
            ControlExtession.BindCommand(this, MaximizeWindowCommand, MaximizeCommand_Execute);
            ControlExtession.BindCommand(this, MinimizeWindowCommand, MinimizeCommand_Execute);

            this.Loaded += new RoutedEventHandler(WindowBase_Loaded);
            // After closing, the owner is activated so focus returns to it; windows without an
            // Owner skip this.
            this.Closed += (o, e) =>
            {
                Window closedWindow = o as Window;
                if (closedWindow != null && closedWindow.Owner != null)
                {
                    closedWindow.Owner.Activate();
                }
            };

            //设置最小化宽高
            this.MinHeight = 50;
            // Lower limits of 50 by 100 keep the borderless window from being sized down until it
            // can no longer be grabbed.
            this.MinWidth = 100;
        }

        public static readonly RoutedEvent WindowCloseEvent =
            EventManager.RegisterRoutedEvent("WindowClose", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(WindowBase));

        public event RoutedEventHandler WindowClose;
        /// <summary>
        /// Subscribers to WindowClose receive the command's arguments and can set Handled to keep
        /// the window open; if none sets it, Close runs.
        /// </summary>
        protected virtual void CloseCommand_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            // 转发到外部事件，允许绑定代码处理窗口关闭
            if (WindowClose != null)
                WindowClose(sender, e);
            // 如果命令没有被转发代码处理，自动执行关闭动作
            if (!e.Handled)
                Close();
        }
        /// <summary>
        /// 最大化事件
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        private void MaximizeCommand_Execute(object a, ExecutedRoutedEventArgs b)
        {
            // The working area comes from the screen containing the window's top-left point, in
            // device pixels from Windows Forms.
            var screen = System.Windows.Forms.Screen.GetWorkingArea(new System.Drawing.Point((int)Left, (int)Top));
            var l = SystemHelper.DeviceToLogicalUnits(new Rect(0, 0, 0, screen.Height));
            // MaxHeight is set before toggling so a maximized borderless window is limited to the
            // working area height plus 10 instead of the full screen; e.g. a 1040-pixel working
            // area at a one-to-one conversion gives 1050.
            MaxHeight = l.Height + 10;
            // The same command toggles: Maximized goes back to Normal, and any other state,
            // including Minimized, becomes Maximized.
            this.WindowState = this.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            b.Handled = true;
        }

        /// <summary>
        /// 最小化事件
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        private void MinimizeCommand_Execute(object a, ExecutedRoutedEventArgs b)
        {
            // Handled is set right after minimizing so the routed command stops here; the
            // remaining steps only choose which window to activate.
            this.WindowState = WindowState.Minimized;
            b.Handled = true;

            //为了解决使用这个窗口作为子窗口，最小化后，主窗口处于后台且点击没有反应的情况
            //避免另一种可能性：this通过为WindowOwner指定。这种方式无法指定。这里通过查找树方式来寻找，如果都未找到，则直接查找所有隶属当前应用程序的window
            if (this.Parent != null && this.Parent is Window)
            {
                ((Window)this.Parent).Activate();
                return;
            }
            if (this.Owner != null)
            {
                this.Owner.Activate();
                return;
            }

            Window mainWindowOrParent = ControlHelper.GetParent<Window>(this);
            if (mainWindowOrParent != null)
            {
                mainWindowOrParent.Activate();
                return;
            }

            // Last resort is the application's main window, skipped when this window is itself the
            // main window; if no candidate matches, no window is activated.
            Window tryMainWindow = Application.Current.MainWindow;
            if (tryMainWindow != null && tryMainWindow != this)
            {
                tryMainWindow.Activate();
                return;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseLeftButtonDown(e);
                // Dragging starts only when the event's source is a WindowBase, so presses
                // originating on child elements keep their own behaviour; any exception from the
                // base handler or DragMove is ignored.
                if (e.Source != null && e.Source is WindowBase)
                    DragMove();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 不允许调整窗口大小
        /// </summary>
        public static readonly DependencyProperty ReSizeDisabledProperty =
           DependencyProperty.Register("ReSizeDisabled", typeof(bool), typeof(WindowBase), new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Read by the message hook on every sizing system command and non-client double-click, so
        /// a change takes effect at once without re-adding the hook.
        /// </summary>
        public bool ReSizeDisabled
        {
            get { return (bool)GetValue(ReSizeDisabledProperty); }
            set { SetValue(ReSizeDisabledProperty, value); }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // The hook is attached here because the HwndSource exists only after the native window
            // is created; if the visual has no HwndSource, no hook is added and resizing is not
            // restricted.
            PresentationSource source = PresentationSource.FromVisual(this);

            HwndSource headerSrc = source as HwndSource;

            if (headerSrc != null)
            {
                headerSrc.AddHook(new HwndSourceHook(HeaderSrc_WebHook));
            }
        }

        /// <summary>
        /// Always returns zero; setting handled is what stops the default processing of a message.
        /// </summary>
        private IntPtr HeaderSrc_WebHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            const int WM_NCLBUTTONDBLCLK = 0x00A3;
            const int WM_SYSCOMMAND = 0x112;
            const int SC_SIZE = 0xF000;

            switch (msg)
            {
                case WM_SYSCOMMAND:
                    {
                        // The system uses the low four bits of wParam, so they are masked off
                        // before comparing with SC_SIZE; e.g. 0xF002 becomes 0xF000.
                        int sysCmd = wParam.ToInt32() & 0xFFF0;

                        if (sysCmd == SC_SIZE)
                        {
                            if (ReSizeDisabled == true)
                            {
                                handled = true;
                            }
                        }

                        break;
                    }
                case WM_NCLBUTTONDBLCLK:
                    {
                        // A non-client double-click is swallowed while resizing is disabled, so it
                        // cannot change the window's size.
                        if (ReSizeDisabled == true)
                        {
                            handled = true;
                        }
                        break;
                    }
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// 窗口初始化完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            WindowInteropHelper h = new WindowInteropHelper(this);
            BorderHelper.SetWindowNoBorder(h.Handle); //恢复边框消失的问题		  
            // ActualWidth and ActualHeight are read here, after the first layout pass, so they
            // hold the measured size rather than unset values.
            _loadedWidth = this.ActualWidth;
            _loadedHeight = this.ActualHeight;

            // Unlike the maximize command, the screen is found from the window handle, which picks
            // the monitor holding the largest part of the window.
            System.Drawing.Rectangle workingArea = Screen.FromHandle(new WindowInteropHelper(this).Handle).WorkingArea;
            //定义画布的最大尺寸
            var l = SystemHelper.DeviceToLogicalUnits(new Rect(0, 0, 0, workingArea.Height));
            // Same cap as in MaximizeCommand_Execute, applied at load so a tall window cannot
            // exceed the working area height plus 10.
            MaxHeight = l.Height + 10;

            // The working area width is converted to logical units. Example: a 1920 wide area gives 1970, and a
            // loaded width of 2000 is cut to 1930.
            var width = SystemHelper.DeviceToLogicalUnits(new Rect(0, 0, workingArea.Width, 0)).Width + 50;
            if (_loadedWidth > width)
            {
                // The new width is 40 below the limit, which is 10 more than the logical
                // working-area width.
                Width = width - 40;
            }
            // A window that reached either limit is moved to the working area's top-left corner;
            // e.g. a loaded height of 1100 against a MaxHeight of 1050 moves it even when its
            // width fits.
            if (_loadedHeight >= MaxHeight || _loadedWidth >= width)
            {
                Top = workingArea.Top;
                Left = workingArea.Left;
            }
        }
    }
}
