using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FileVerification.Fenreno.Model;

namespace FileVerification.Fenreno
{
    /// <summary>
    /// 项目信息
    /// </summary>
    public partial class BaseInfo : UserControl
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public BaseInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 定义向外层传递鼠标滚动时间- 控制主Scrollviwer滚动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Scrollviwer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The wheel event is re-raised as a plain MouseWheelEvent on this ScrollViewer's parent so it
            // bubbles to the outer scroll viewer, letting the main view scroll while the pointer
            // is over this page.
            var eventArg =
                new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
                {
                    RoutedEvent = MouseWheelEvent,
                    Source = sender
                };
            var iss = (ScrollViewer)sender;
            var parent = iss.Parent as UIElement;
            if (parent != null)
            {
                e.Handled = true;
                parent.RaiseEvent(eventArg);
            }
        }

        /// <summary>
        /// Set by SetDataSource; edits are flagged on it, so the page must be given a data source
        /// before any text changes.
        /// </summary>
        private Fenreno.Model.EQdFileInfo _eQdFileInfo;
        /// <summary>
        /// 设置实体
        /// </summary>
        /// <param name="eQdFileInfo"></param>
        public void SetDataSource(Fenreno.Model.EQdFileInfo eQdFileInfo)
        {
            _eQdFileInfo = eQdFileInfo;
            // Fields bind to ProjectQdInfo, while the edit flag lives on the parent info object
            // kept above.
            prjInfoGrid.DataContext = eQdFileInfo.ProjectQdInfo;
        }

        private void FieldTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any text edit marks the whole file as needing a save; nothing here clears the flag.
            _eQdFileInfo.IsNeedSave = true;
        }
    }
}
