/*
 * Code-behind for a WindowBase window whose constructor only builds the content declared in its
 * XAML.
 */
using FileVerification.WPFBase.CustomControls;
using System.Windows;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// EmptyWindowView.xaml 的交互逻辑
    /// </summary>
    public partial class EmptyWindowView : WindowBase
    {
        public EmptyWindowView()
        {
            InitializeComponent();
        }
    }
}
