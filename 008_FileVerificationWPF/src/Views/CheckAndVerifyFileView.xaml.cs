/*
 * Code-behind for a window that shows check results in the dg_CheckFile grid inside the svCheck
 * scroll viewer. It forwards wheel input to the scroll viewer, lets callers scroll it to the top,
 * numbers the grid rows from 1, and sends a clicked row's WordFieldName to the grid's view model
 * so that field can be located.
 */
using FileVerification.WPFBase.CustomControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FileVerification.WPF.Views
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

        private void svCheck_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The wheel input is raised again on the ScrollViewer itself as a MouseWheel event,
            // with the same device, timestamp and delta, so the viewer handles the scroll.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            eventArg.Source = sender;
            (sender as ScrollViewer).RaiseEvent(eventArg);
        }

        public void ScrollToTop() {
            svCheck.ScrollToTop();
        }

        /// <summary>
        /// Locates the row's field in the document (the row's DataContext is its result).
        /// </summary>
        private void btnLocation_Click(object sender, RoutedEventArgs e)
        {
            var info = (sender as FrameworkElement)?.DataContext as FileVerification.Model.CheckAndVerifyFileInfo;
            // Controls whose DataContext is not a CheckAndVerifyFileInfo are ignored.
            if (info != null)
            {
                (dg_CheckFile.DataContext as FileVerification.WPF.ViewModel.CheckAndVerifyFileViewModel)?.LocateTextFieldWord(info.WordFieldName);
            }
        }

        private void dg_CheckFile_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row is headed 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }
    }
}
