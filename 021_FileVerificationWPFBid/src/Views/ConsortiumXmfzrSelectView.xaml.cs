/*
 * Dialog code-behind: the close button shuts the window, while confirm shuts it only once
 * cbConsortiumBid has a selected value and otherwise shows a warning and keeps the window open.
 */
using static FileVerification.WPF.Bid.Common.StaticService;
using System.Windows;

namespace FileVerification.WPF.Bid.Views
{
    public partial class ConsortiumXmfzrSelectView
    {
        public ConsortiumXmfzrSelectView()
        {
            InitializeComponent();
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            if (this.cbConsortiumBid.SelectedValue == null)
            {
                MessageBoxService.Warning("请选择联合投标项目负责人！");
                return;
            }
            this.Close();
        }

    }
}
