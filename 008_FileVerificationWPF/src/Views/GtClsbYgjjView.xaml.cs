/*
 * Code-behind for a WindowBase window whose constructor only builds the content declared in XAML.
 */
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// GtClsbYgjjView.xaml 的交互逻辑
    /// </summary>
    public partial class GtClsbYgjjView : WindowBase
    {
        public GtClsbYgjjView()
        {
            InitializeComponent();
        }
    }
}
