/*
 * Code-behind for a WindowBase dialog built around the dg_CheckFile grid. It numbers rows as they
 * load, passes mouse-wheel input from a nested ScrollViewer up the visual tree, and lets callers
 * reset the grid's scroll position.
 */
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.WPFBase;
using FileVerification.WPFBase.CustomControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// CheckAndVerifyFileView.xaml 的交互逻辑
    /// </summary>
    public partial class CheckAndVerifyFileView : WindowBase
    {
        public CheckAndVerifyFileView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 自动编号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void dg_CheckFile_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row shows 1. The header is set each time a row
            // container loads, so a reused row gets its new number.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        /// <summary>
        /// dg_CheckFile 中嵌套了一个ScrollViewer 导致默认事件不会被触发 这里引发事件重新执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A new args object copies the device, time and wheel delta. This lets the input be
            // raised again as MouseWheel, with this ScrollViewer as its source, and bubble to its
            // ancestors.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = Control.MouseWheelEvent;
            eventArg.Source = sender;
            ((ScrollViewer)sender).RaiseEvent(eventArg);
        }


        /// <summary>
        /// 将dg_CheckFile滚动条移动到顶部
        /// </summary>
        public void ScrollToTop()
        {
            var scrollViewers = ControlHelper.FindVisualChildren<ScrollViewer>(dg_CheckFile);
            // Does nothing when the helper finds no ScrollViewer, for example before the grid's
            // template is built. Otherwise only the first one returned is scrolled.
            if (scrollViewers != null && scrollViewers.Count > 0)
            {
                scrollViewers[0].ScrollToTop();
            }
        }
    }
}
