/*
 * Code-behind for a WindowBase window whose constructor only calls InitializeComponent to build
 * the content declared in XAML.
 */
using FileVerification.Common;
using FileVerification.WPFBase.CustomControls;
using System.Windows;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// ZbtzsPreviewView.xaml 的交互逻辑
    /// </summary>
    public partial class ZbtzsPreviewView : WindowBase
    {
        public ZbtzsPreviewView()
        {
            InitializeComponent();
        }
    }
}
