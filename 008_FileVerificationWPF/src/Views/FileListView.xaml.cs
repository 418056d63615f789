/*
 * Code-behind for the file list window; it only initializes the XAML layout on WindowBase.
 */
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// FileListView.xaml 的交互逻辑
    /// </summary>
    public partial class FileListView : WindowBase
    {
        public FileListView()
        {
            InitializeComponent();
        }
    }
}
