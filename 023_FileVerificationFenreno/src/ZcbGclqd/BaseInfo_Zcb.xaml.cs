/*
 * Shows and edits the basic project information of a loaded file. SetDataSource must run first: it
 * binds the info grid and enables the three total fields only for file type 1. After that, any
 * handled text change flags the file as needing a save.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FileVerification.Fenreno.Model.ZcbGclqd;

namespace FileVerification.Fenreno.ZcbGclqd
{
    /// <summary>
    /// BaseInfo_Zcb.xaml 的交互逻辑
    /// </summary>
    public partial class BaseInfo_Zcb : System.Windows.Controls.UserControl
    {
        private EZcbFileInfo _eQdFileInfo;
        public BaseInfo_Zcb()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 滚轮滚动代理
        /// </summary>
        private void ScrollViewer_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Passes the preview wheel input on as a new MouseWheel event raised on the
            // ScrollViewer itself. A fresh args object is built because the incoming one already
            // carries the preview routed event.
            MouseWheelEventArgs tmpargs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);//滚动事件对象
            tmpargs.RoutedEvent = UIElement.MouseWheelEvent;//滚动路由事件
            tmpargs.Source = sender;
            (sender as System.Windows.Controls.ScrollViewer).RaiseEvent(tmpargs);//产生滚动事件
        }

        /// <summary>
        /// 设置数据源
        /// </summary>
        /// <param name="eQdFileInfo"></param> 
        public void SetDataSource(EZcbFileInfo eQdFileInfo)
        {
            // The field is set before the DataContext, so any TextChanged raised by the new
            // bindings finds it non-null.
            _eQdFileInfo = eQdFileInfo;
            prjInfoGrid.DataContext = eQdFileInfo.ProjectQdInfo;

            // File type 1 enables the Zl, Kc and Sj totals, and every other value disables them
            // again. This matters when the control is reused for another file.
            if (_eQdFileInfo.FileType == 1)
            {
                ZlTotal.IsEnabled = true;
                KcTotal.IsEnabled = true;
                SjTotal.IsEnabled = true;
            }
            else
            {
                ZlTotal.IsEnabled = false;
                KcTotal.IsEnabled = false;
                SjTotal.IsEnabled = false;
            }
        }

        private void Info_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Any text change marks the file dirty, including one made by the bindings. This
            // throws if SetDataSource has not been called yet.
            _eQdFileInfo.IsNeedSave = true;
        }
    }
}
