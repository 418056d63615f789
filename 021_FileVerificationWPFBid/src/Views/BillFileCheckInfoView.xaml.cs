/*
 * Code-behind for the bill file check-info view; it only loads its XAML.
 */
namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// BillFileCheckInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class BillFileCheckInfoView
    {
        public BillFileCheckInfoView()
        {
            InitializeComponent();
        }
    }
}
