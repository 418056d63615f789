/*
 * Code-behind for the PDF preview window; its one handler keeps tree items from forcing the view
 * to scroll.
 */
using System.Windows.Controls;
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// PDFPreviewView.xaml 的交互逻辑
    /// </summary>
    public partial class PDFPreviewView : WindowBase
    {
        public PDFPreviewView()
        {
            InitializeComponent();
        }

        private void TreeViewItemStyle_RequestBringIntoView(object sender, System.Windows.RequestBringIntoViewEventArgs e)
        {
            // Handling the event suppresses the automatic scroll toward the item that raised it.
            e.Handled = true;
        }
    }
}
