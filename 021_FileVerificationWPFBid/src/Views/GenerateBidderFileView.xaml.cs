/*
 * Code-behind for a WindowBase dialog whose only logic closes the window from its Cancel button.
 */
using System.Windows.Controls;
using FileVerification.WPFBase.CustomControls;
using System.Windows;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// GenerateBidderFileView.xaml 的交互逻辑
    /// </summary>
    public partial class GenerateBidderFileView : WindowBase
    {
        public GenerateBidderFileView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes directly, without setting a dialog result.
            this.Close();
        }
    }
}
