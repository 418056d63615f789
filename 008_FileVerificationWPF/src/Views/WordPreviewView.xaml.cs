/*
 * Preview window whose constructor hides textControl1's toolbar right after the XAML components
 * are initialised.
 */
using System.Windows;
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// WordPreviewView.xaml 的交互逻辑
    /// </summary>
    public partial class WordPreviewView : WindowBase
    {
        public WordPreviewView()
        {
            InitializeComponent();
            textControl1.HideTool();
        }
    }
}
