/*
 * Code-behind for the window that creates a bid file; its only handler opens a help tip explaining
 * that the file is a zip package holding bid content and seals.
 */
using FileVerification.WPFBase.CustomControls;
using System.Windows;
using FileVerification.WPFBase.UserControls;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// CreateFileView.xaml 的交互逻辑
    /// </summary>
    public partial class CreateFileView : WindowBase
    {
        public CreateFileView()
        {
            InitializeComponent();
        }

        private void mnuCreateFileHelp_Click(object sender, RoutedEventArgs e)
        {
            // Shows a 600 by 400 tip dialog with no owner, describing the package's contents.
            TipMessage.Show("“工” 文件是电子标书文件，该文件是一个zip结构文件，包含标书信息，文件全局名称编码，主体电子标书、附件文件、印章信息。", "“工”文件说明", 600, 400, null);
        }
    }
}
