/*
 * Code-behind for a WindowBase window that re-raises mouse-wheel input from a nested ScrollViewer
 * and routes the window's close command to WordTablesViewModel.Cancel instead of the base handler.
 * It also exposes a method that puts focus on the confirm button. The close override casts
 * DataContext, so DataContext must be a WordTablesViewModel or closing throws.
 */
using System.Windows.Controls;
using OpenLetterModel = FileVerification.Model;
using FileVerification.Common;
using System.Windows.Input;
using FileVerification.WPF.Bid.ViewModel;
using System.Windows.Interop;
using FileVerification.WPFBase.CustomControls;
using System.Windows;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// WordTablesView.xaml 的交互逻辑
    /// </summary>
    public partial class WordTablesView : WindowBase
    {
        public WordTablesView()
        {
            InitializeComponent();
        }
        #region 辅助函数
         

        /// <summary>
        /// dg中嵌套了一个ScrollViewer 导致默认事件不会被触发 这里引发事件重新执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Copies device, time and delta into a new args object. It can then be raised as
            // MouseWheel from this ScrollViewer and bubble to the ScrollViewer's ancestors.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = Control.MouseWheelEvent;
            eventArg.Source = sender;
            ((ScrollViewer)sender).RaiseEvent(eventArg);
        }

        #endregion

        #region 重写
        /// <summary>
        /// 重写窗口关闭命令
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void CloseCommand_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            ((WordTablesViewModel)base.DataContext).Cancel();
        }
        #endregion

        #region 函数
        /// <summary>
        /// 保存按钮模拟选中
        /// </summary>
        public void SaveBtnFocused()
        {
            // Public so outside code can move keyboard focus to the confirm button. Focus has no
            // effect if the button cannot take focus.
            this.btnConfirm.Focus();
        }
        #endregion
    }
}
