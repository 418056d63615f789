/*
 * Code-behind for a WindowBase window that only loads its XAML and adds no handlers or overrides
 * of its own.
 */
using System.Windows.Controls;
using FileVerification.WPFBase.CustomControls;
using System.Windows;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// WordProjectInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class WordProjectInfoView : WindowBase
    {
        public WordProjectInfoView()
        {
            InitializeComponent();
        }

    }
}
