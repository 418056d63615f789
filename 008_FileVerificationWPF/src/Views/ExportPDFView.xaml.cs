/*
 * Code-behind for the PDF export user control; it only initializes the XAML layout.
 */
using FileVerification.WPF.ViewModel;
using System.Windows.Controls;
namespace FileVerification.WPF.Views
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
