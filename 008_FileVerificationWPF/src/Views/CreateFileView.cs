/*
 * Code-behind for the new-file dialog, a WindowBase whose constructor only loads its XAML-defined
 * content.
 */
using FileVerification.WPF.ViewModelBase;
using System.Windows;
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// 新建文件导航对话框
    /// </summary>
    public partial class CreateFileView : WindowBase
    {
        public CreateFileView()
        {
            InitializeComponent();
        }
    }
}
