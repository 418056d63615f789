/*
 * Code-behind for a help window whose four buttons each hand a target string to
 * Helper.ShellExecute, using the open verb and a normal window. Whatever handler the shell has
 * registered opens the target, not this app. Two buttons build a page name from a fixed key plus
 * .shtml, and two pass a fixed URI as it is.
 */
using System.Windows.Controls;
using FileVerification.WPFBase.CustomControls;
using System.Windows;
using FileVerification.Common;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// HelpView.xaml 的交互逻辑
    /// </summary>
    public partial class HelpView : WindowBase
    {
        public HelpView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 使用浏览器打开客户端使用手册
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Browser_Click(object sender, RoutedEventArgs e)
        {

            string FriendUrl = "ClientManual";
            // With the key above, this gives ClientManual.shtml. It is a relative name, so what
            // opens depends on how the shell resolves it.
            string strSendParameter = string.Format("{0}.shtml", FriendUrl);
            Helper.ShellExecute(0, "open", strSendParameter, "", "", (int)Helper.ShowWindowCommands.SW_NORMAL);
        }
        /// <summary>
        /// 使用浏览器打开互助QQ群
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QQ_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as the manual button with a different key, giving WCMAServiceQQ.shtml.
            string FriendUrl = "WCMAServiceQQ";
            string strSendParameter = string.Format("{0}.shtml", FriendUrl);
            Helper.ShellExecute(0, "open", strSendParameter, "", "", (int)Helper.ShowWindowCommands.SW_NORMAL);
        }
        /// <summary>
        /// 让QQ打开添加开发者qq窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QQKF_Click(object sender, RoutedEventArgs e)
        {
            // A custom-scheme URI, so nothing opens unless some program has registered that
            // scheme.
            string strSendParameter = "mqqwpa://im/chat?chat_type=wpa&uin=10000&version=1&src_type=web&web_src=http://clientdownload.example/";
            // Unlike the page buttons, this call and the next pass null instead of empty strings
            // for the two trailing arguments.
            Helper.ShellExecute(0, "open", strSendParameter, null, null, (int)Helper.ShowWindowCommands.SW_NORMAL);

        }
        /// <summary>
        /// 微信开发者加微Add WeChat QR Code
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WxSkpGH_Click(object sender, RoutedEventArgs e)
        {
            Helper.ShellExecute(0, "open", "https://mp.weixin.qq.com/s/example", null, null, (int)Helper.ShowWindowCommands.SW_NORMAL);

        }


    }
}
