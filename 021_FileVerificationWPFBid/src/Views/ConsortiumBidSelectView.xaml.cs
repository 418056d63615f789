/*
 * Dialog for choosing a consortium bid, with cancel and confirm buttons that close the window.
 */
using static FileVerification.WPF.Bid.Common.StaticService;
using System.Windows;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// ConsortiumBidSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class ConsortiumBidSelectView
    {
        public ConsortiumBidSelectView()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // Confirm closes the window only when the combo box has a selection; otherwise a
            // warning is shown and the window stays open.
            if (this.cbConsortiumBid.SelectedValue == null)
            {
                MessageBoxService.Warning("未选择工程量清单");
                return;
            }
            this.Close();
        }
    }
}
