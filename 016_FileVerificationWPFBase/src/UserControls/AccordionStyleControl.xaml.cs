/*
 * Drives a user control that shows a mask layer when its grid loads and hides it on a left click.
 * It also sizes its canvas hosts to the screen work area and to their expander. It answers two
 * messages that read or set the scroll offset of the ScrollViewer that directly contains it.
 * Messages arrive through Caliburn.Micro's IHandle, whose async entry point runs the synchronous
 * Handle and returns a completed task.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Caliburn.Micro;
using FileVerification.Business.Messenger;
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.WPFBase.UserControls
{
    /// <summary>
    /// AccordionStyleControl.xaml 的交互逻辑
    /// </summary>
    public partial class AccordionStyleControl : UserControl, IHandle<MessengerObj>
    {
        public AccordionStyleControl()
        {
            InitializeComponent();          
        }

        private ThreadSafeObservableCollection<ProjectNumberGroupInfo> _projectNumberGroupList;

        /// <summary>
        /// Plain property over the backing field; assigning it raises no change notification and
        /// does not set DataSourceProperty.
        /// </summary>
        public ThreadSafeObservableCollection<ProjectNumberGroupInfo> ProjectNumberGroupList
        {
            get { return _projectNumberGroupList; }
            set { _projectNumberGroupList = value; }
        }

        //声明依赖属性
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register("DataSource", typeof(ThreadSafeObservableCollection<ProjectNumberGroupInfo>), typeof(AccordionStyleControl), null);


        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            gridMaskLayer.Visibility = Visibility.Visible;
        }


        private void gridMaskLayer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            gridMaskLayer.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Stretches the hosting Canvas to the width of the desktop work area, which excludes the
        /// taskbar.
        /// </summary>
        private void PanelWrapperHost_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as Canvas).Width = SystemParameters.WorkArea.Width;
        }

        private void expander_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A Canvas does not size itself to its children, so its height is copied from the
            // expander each time the expander expands, collapses or resizes.
            var expander = sender as Expander;
            (expander.Parent as Canvas).Height = expander.ActualHeight;
        }

        /// <summary>
        /// Completes synchronously, so Handle's UI work runs on whatever thread invokes this
        /// method.
        /// </summary>
        public System.Threading.Tasks.Task HandleAsync(MessengerObj message, System.Threading.CancellationToken cancellationToken) { Handle(message); return System.Threading.Tasks.Task.CompletedTask; }

        public void Handle(MessengerObj message)
        {
            // The current offset is written back into the same message object. Nothing is written
            // when the direct parent is not a ScrollViewer.
            if (message.Name.ToString() == "GetCurveTableRowCount")
            {
                if (Parent != null && Parent is ScrollViewer)
                {
                    var reports = Parent as ScrollViewer;
                    message.Value = reports.VerticalOffset;                   
                    return;
                }
            }
            else if (message.Name.ToString() == "ToShowCurveTableRowCount")
            {
                double rowcount;
                // Value is parsed as the vertical offset to scroll to; a value that does not parse
                // as a double does nothing.
                if (double.TryParse(message.Value.ToString(), out rowcount))
                {
                    if (Parent != null && Parent is ScrollViewer)
                    {
                        var reports = Parent as ScrollViewer;
                        reports.ScrollToVerticalOffset(rowcount);
                    }
                }
            }
        }
    }
}
