/*
 * Code-behind for a user control whose constructor calls Cryptographer.CheckCode and then
 * InitializeComponent. It declares no other members.
 */
using FileVerification.EnvironmentUtil;
using System.Windows;
using System.Windows.Controls;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// PermissionVerifyCode.xaml 的交互逻辑
    /// </summary>
    public partial class PermissionVerifyCode : UserControl
    {
        public PermissionVerifyCode()
        {
            Cryptographer.CheckCode();
            InitializeComponent();
        }
    }
}
