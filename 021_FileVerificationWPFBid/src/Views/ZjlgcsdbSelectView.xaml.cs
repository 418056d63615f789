/*
 * Code-behind for a WindowBase selection dialog: Cancel closes at once, while Confirm closes only
 * after a value is chosen in cbConsortiumBid.
 */
using System.Windows.Controls;
using FileVerification.WPFBase.CustomControls;
using System.Windows;
using static FileVerification.WPF.Bid.Common.StaticService;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// ZjlgcsdbSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class ZjlgcsdbSelectView : WindowBase
    {
        public ZjlgcsdbSelectView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 取消按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 确认按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // With no selection, a warning asks the user whether their unit leads the consortium
            // or is a member of it. The return then keeps the window open.
            if (cbConsortiumBid.SelectedValue == null){
                MessageBoxService.Warning("请选择本单位是联合体的牵头单位还是成员单位！");
                return;
            }
            this.Close();
        }
    }
}
