using System.Windows;
using System.Windows.Controls;
using FileVerification.WPF.ViewModel;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPFBase.CustomControls;
using System.Windows.Input;
using System.Windows.Threading;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// 表格化生成子页面
    /// </summary>
    public partial class WordTablesView : WindowBase
    {
        public WordTablesView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Re-raises the wheel as a MouseWheel event on the ScrollViewer and marks the original
        /// handled, so the view scrolls once.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
            var arg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            arg.RoutedEvent = UIElement.MouseWheelEvent;
            arg.Source = sender;
            (sender as ScrollViewer).RaiseEvent(arg);
        }
        #region 重写

        /// <summary>
        /// Closing is handed to the view model's Cancel; the base close is not called, so the view
        /// model decides whether the window closes.
        /// </summary>
        protected override void CloseCommand_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            (this.DataContext as WordTablesViewModel).Cancel();
           
        }
        #endregion
        #region 接口
        /// <summary>
        /// 保存按钮 获得焦点
        /// </summary>
        public void SaveBtnFocused()
        {
            // Moves keyboard focus directly to the confirm button.
            btnConfirm.Focus();
        }
        #endregion
    }
}
