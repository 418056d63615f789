/*
 * Code-behind for the attachment upload view; its constructor only loads the XAML-defined layout.
 */
namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    ///AttachmentFileUploadView.xaml 的交互逻辑
    /// </summary>
    public partial class AttachmentFileUploadView
    {
        public AttachmentFileUploadView()
        {
            InitializeComponent();
        }
    }
}
