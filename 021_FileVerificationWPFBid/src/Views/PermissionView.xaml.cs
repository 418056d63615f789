using FileVerification.WPFBase.CustomControls;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// PermissionView.xaml 的交互逻辑: the user centre (login, activation, account), one tab per panel.
    /// </summary>
    public partial class PermissionView : WindowBase
    {
        public PermissionView()
        {
            InitializeComponent();
        }
    }
}
