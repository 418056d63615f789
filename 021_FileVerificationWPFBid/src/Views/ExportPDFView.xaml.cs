/*
 * Code-behind for the PDF export user control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// ExportPDFView.xaml 的交互逻辑
    /// </summary>
    public partial class ExportPDFView : UserControl
    {
        public ExportPDFView()
        {
            InitializeComponent();
        }
    }
}
