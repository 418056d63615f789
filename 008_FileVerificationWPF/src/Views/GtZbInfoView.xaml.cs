/*
 * Code-behind for a WindowBase window; its constructor only calls InitializeComponent, so all
 * behaviour comes from the XAML.
 */
using FileVerification.Common;
using FileVerification.WPFBase.CustomControls;
using System.Windows;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// GtZbInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class GtZbInfoView : WindowBase
    {
        public GtZbInfoView()
        {
            InitializeComponent();
        }
    }
}
