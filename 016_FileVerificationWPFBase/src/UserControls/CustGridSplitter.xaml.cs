/*
 * A GridSplitter whose template carries a toggle button: clicking it raises the bubbling OnSplit
 * routed event, flips an expanded flag and swaps which of the two template images, Branch_Left or
 * Branch_Right, is visible. The expanded state lives in _isExpanded and is mirrored in the ToolTip
 * text, "收起" when expanded and "展开" when collapsed. On Loaded that state is read back from the
 * ToolTip, and InitSplitButton picks the arrow images and button size from SplitSide.
 * IsHideSplitButton collapses the button both when it changes and again on Loaded, because
 * template parts can only be found once the template exists.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace FileVerification.WPFBase.UserControls;

/// <summary>
///     拆分图标或展开收起章节树
/// </summary>
public partial class CustGridSplitter : GridSplitter
{
    /// <summary>
    ///     OnSplit路由事件
    /// </summary>
    [Category("Behavior")]
    public static readonly RoutedEvent OnSplitEvent = EventManager.RegisterRoutedEvent(name: "OnSplit",
        RoutingStrategy.Bubble, handlerType: typeof(RoutedEventHandler), typeof(CustGridSplitter));

    /// <summary>
    ///     属性：是否隐藏展开收起图标
    /// </summary>
    public static readonly DependencyProperty IsHideSplitButtonProperty =
        DependencyProperty.Register(name: "IsHideSplitButton", typeof(bool), typeof(CustGridSplitter),
            typeMetadata: new PropertyMetadata(OnIsHideSplitButtonPropertyChanged));

    /// <summary>
    ///     图标位置
    /// </summary>
    public static readonly DependencyProperty SplitSideProperty =
        DependencyProperty.Register(name: "SplitSide", typeof(Dock), typeof(CustGridSplitter),
            typeMetadata: new PropertyMetadata(Dock.Left));

    #region SplitButton

    /// <summary>
    /// Expanded flag exposed through IsExpanded; splitButton_Click and Custom_Loaded keep it in
    /// step with the ToolTip text.
    /// </summary>
    private bool _isExpanded;

    /// <summary>
    ///     展开收起章节树
    /// </summary>
    public CustGridSplitter()
    {
        InitializeComponent();
        // Starts collapsed. Because Custom_Loaded rebuilds the state from this text, a ToolTip of
        // "收起" assigned in XAML after construction makes the splitter start expanded.
        ToolTip = "展开";
        _isExpanded = false;
        Loaded += Custom_Loaded;
    }

    /// <summary>
    ///     展开收起章节树
    /// </summary>
    public event RoutedEventHandler OnSplit
    {
        add => AddHandler(OnSplitEvent, value);
        remove => RemoveHandler(OnSplitEvent, value);
    }

    /// <summary>
    ///     同步隐藏展开收起图标
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    public static void OnIsHideSplitButtonPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
        var custGridSplitter = (CustGridSplitter)obj;
        // Only a true value hides the button; setting the property back to false does not show it
        // again.
        if (args.NewValue is bool && (bool)args.NewValue) custGridSplitter.HideSplitButton();
    }

    /// <summary>
    ///     是否隐藏展开收起图标
    /// </summary>
    public bool IsHideSplitButton
    {
        get => (bool)GetValue(IsHideSplitButtonProperty);

        set => SetValue(IsHideSplitButtonProperty, value);
    }

    /// <summary>
    ///     图标位置
    /// </summary>
    public Dock SplitSide
    {
        get => (Dock)GetValue(SplitSideProperty);

        set => SetValue(SplitSideProperty, value);
    }

    private void Custom_Loaded(object sender, RoutedEventArgs e)
    {
        // Any ToolTip text other than "收起", including no ToolTip at all, gives the collapsed
        // state.
        _isExpanded = ToolTip?.ToString() == "收起";
        InitSplitButton();
        if (_isExpanded)
        {
            // Expanded shows Branch_Right and collapsed shows Branch_Left; which arrow each one
            // draws was set just above by InitSplitButton from SplitSide.
            if (Template.FindName(name: "Branch_Left", this) is Image image1) image1.Visibility = Visibility.Collapsed;
            if (Template.FindName(name: "Branch_Right", this) is Image image2) image2.Visibility = Visibility.Visible;
        }
        else
        {
            if (Template.FindName(name: "Branch_Left", this) is Image image1) image1.Visibility = Visibility.Visible;
            if (Template.FindName(name: "Branch_Right", this) is Image image2) image2.Visibility = Visibility.Collapsed;
        }

        // The property-changed callback can run before the template is applied, so the hide
        // request is applied again here, where template parts can be found.
        if (IsHideSplitButton) HideSplitButton();
    }


    private void splitButton_Click(object sender, RoutedEventArgs e)
    {
        // The event is raised before the state flips, so a handler that reads IsExpanded sees the
        // state from before this click.
        var eventArg = new RoutedEventArgs(OnSplitEvent, this);
        RaiseEvent(eventArg);
        // Toggles the text that Custom_Loaded treats as the source of the expanded state.
        ToolTip = ToolTip.ToString() == "收起" ? "展开" : "收起";
        _isExpanded = !_isExpanded;
        if (_isExpanded)
        {
            if (Template.FindName(name: "Branch_Left", this) is Image image1) image1.Visibility = Visibility.Collapsed;
            if (Template.FindName(name: "Branch_Right", this) is Image image2) image2.Visibility = Visibility.Visible;
        }
        else
        {
            if (Template.FindName(name: "Branch_Left", this) is Image image1) image1.Visibility = Visibility.Visible;
            if (Template.FindName(name: "Branch_Right", this) is Image image2) image2.Visibility = Visibility.Collapsed;
        }
    }   

    /// <summary>
    ///     是否展开
    /// </summary>
    public bool IsExpanded => _isExpanded;

    /// <summary>
    ///     切换展开收起状态
    /// </summary>
    public void RaiseSplit()
    {
        // The click handler never reads sender or the event args, so passing nulls gives the same
        // toggle and event as a real click.
        splitButton_Click(null, null);
    }

    /// <summary>
    ///     隐藏展开收起图标
    /// </summary>
    public void HideSplitButton()
    {
        if (Template.FindName(name: "SplitButton", this) is Button splitButton) splitButton.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    ///     展开收起图标
    /// </summary>
    public void InitSplitButton()
    {
        // If the template has no SplitButton, the images and sizes are left unchanged.
        if (Template.FindName(name: "SplitButton", this) is Button splitButton)
        {
            var branchLeft = Template.FindName(name: "Branch_Left", this) as Image;
            var branchRight = Template.FindName(name: "Branch_Right", this) as Image;
            // Left and Right swap the same pair of horizontal triangles, size the button to the
            // splitter's full width and make it 70 high; Top and Bottom use vertical triangles, 70
            // wide and the full height. For example, Left on a 6-wide splitter gives a 6 by 70
            // button. The size is read from ActualWidth or ActualHeight once, so later resizing
            // does not update it.
            switch (SplitSide)
            {
                case Dock.Left:
                    branchLeft.Source = new BitmapImage(new Uri(uriString: "/FileVerification.Resources;component/Themes/Images/Fourth/右边三角形.png",
                        UriKind.RelativeOrAbsolute));
                    branchRight.Source = new BitmapImage(new Uri(uriString: "/FileVerification.Resources;component/Themes/Images/Fourth/左边三角形.png",
                        UriKind.RelativeOrAbsolute));
                    splitButton.Width = ActualWidth;
                    splitButton.Height = 70;
                    break;
                case Dock.Right:
                    branchLeft.Source = new BitmapImage(new Uri(uriString: "/FileVerification.Resources;component/Themes/Images/Fourth/左边三角形.png",
                        UriKind.RelativeOrAbsolute));
                    branchRight.Source = new BitmapImage(new Uri(uriString: "/FileVerification.Resources;component/Themes/Images/Fourth/右边三角形.png",
                        UriKind.RelativeOrAbsolute));
                    splitButton.Width = ActualWidth;
                    splitButton.Height = 70;
                    break;
                case Dock.Top:
                    branchLeft.Source = new BitmapImage(new Uri(uriString: "/FileVerification.Resources;component/Themes/Images/Fourth/向上三角形.png",
                        UriKind.RelativeOrAbsolute));
                    branchRight.Source = new BitmapImage(new Uri(uriString: "/FileVerification.Resources;component/Themes/Images/Fourth/向下三角形.png",
                        UriKind.RelativeOrAbsolute));
                    splitButton.Width = 70;
                    splitButton.Height = ActualHeight;
                    break;
                case Dock.Bottom:
                    branchLeft.Source = new BitmapImage(new Uri(uriString: "/FileVerification.Resources;component/Themes/Images/Fourth/向下三角形.png",
                        UriKind.RelativeOrAbsolute));
                    branchRight.Source = new BitmapImage(new Uri(uriString: "/FileVerification.Resources;component/Themes/Images/Fourth/向上三角形.png",
                        UriKind.RelativeOrAbsolute));
                    splitButton.Width = 70;
                    splitButton.Height = ActualHeight;
                    break;
                // Reached only for a value outside the four named Dock members; the images keep
                // whatever they had.
                default:
                    return;
            }
        }
    }

    #endregion
}
