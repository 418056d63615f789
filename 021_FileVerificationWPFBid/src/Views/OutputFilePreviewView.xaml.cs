/*
 * Code-behind for the output-file preview control; it numbers grid rows and stops tree items from
 * scrolling themselves into view.
 */
using FileVerification.WPFBase.CustomControls;
using System.Windows.Controls;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// OutputFilePreviewView.xaml 的交互逻辑
    /// </summary>
    public partial class OutputFilePreviewView : UserControl
    {
        public OutputFilePreviewView()
        {
            InitializeComponent();
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row indexes start at zero, so the header shows the first row as 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void TreeViewItemStyle_RequestBringIntoView(object sender, System.Windows.RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled stops parent scroll viewers from jumping to a selected
            // or focused tree item.
            e.Handled = true;
        }
    }
}
