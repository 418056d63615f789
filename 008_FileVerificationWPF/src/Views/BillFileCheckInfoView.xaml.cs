/*
 * Code-behind for the bill file upload check instructions window; it only initializes the XAML
 * layout on WindowBase.
 */
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.CustomControls;
using System.Windows.Controls;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// 清单文件上传检查说明
    /// </summary>
    public partial class BillFileCheckInfoView : WindowBase
    {
        public BillFileCheckInfoView()
        {
            InitializeComponent();
        }
    }
}
