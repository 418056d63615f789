/*
 * Code-behind for a UserControl that does nothing but load its XAML; any behaviour must come from
 * the markup or its data context.
 */
using System.Windows.Controls;
using FileVerification.WPFBase.CustomControls;
using System.Windows;
using FileVerification.WPFBase;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Interop;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// GenerateView.xaml 的交互逻辑
    /// </summary>
    public partial class GenerateView : UserControl
    {
        public GenerateView()
        {            
            InitializeComponent();
        }
    }
}
