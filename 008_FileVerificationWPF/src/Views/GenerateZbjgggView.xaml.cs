/*
 * Code-behind for a WindowBase window; the constructor only calls InitializeComponent to build its
 * XAML content.
 */
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// GenerateZbjgggView.xaml 的交互逻辑
    /// </summary>
    public partial class GenerateZbjgggView : WindowBase
    {
        public GenerateZbjgggView()
        {
            InitializeComponent();
        }
    }
}
