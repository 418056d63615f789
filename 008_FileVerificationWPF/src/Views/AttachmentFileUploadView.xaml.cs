/*
 * Code-behind for an attachment upload window built on WindowBase; it only loads the XAML layout,
 * so behavior comes from markup and bindings.
 */
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.CustomControls;
using System.Windows;
using System.Windows.Controls;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// AttachmentFileUploadView.xaml 的交互逻辑
    /// </summary>
    public partial class AttachmentFileUploadView : WindowBase
    {
        public AttachmentFileUploadView()
        {
            InitializeComponent();
        }
    }
}
