/*
 * Code-behind for a WindowBase dialog whose only logic sets the window height when it loads,
 * depending on whether the bdPrice section is shown.
 */
using System.Windows.Controls;
using FileVerification.WPFBase.CustomControls;
using System.Windows;
using FileVerification.Common;
using FileVerification.Business;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// BidderInfoCheckView.xaml 的交互逻辑
    /// </summary>
    public partial class BidderInfoCheckView : WindowBase
    {
        public BidderInfoCheckView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 界面初始化隐藏的xmal的 Grid 投标厂家信息对比
        ///  bdPrice 是投标文件的投标报价与工程量清单对比
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Visibility is read only here, so showing or hiding bdPrice later does not resize the
            // window.
            if (bdPrice.Visibility == Visibility.Visible)
            {
                this.Height = 478;
            }
            else {
                this.Height = 304;
            }
        }
    }


}
