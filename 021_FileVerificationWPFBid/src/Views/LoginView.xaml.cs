using FileVerification.WPFBase.CustomControls;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// LoginView.xaml 的交互逻辑: the window of LoginViewModel, which holds no members of its own.
    /// </summary>
    public partial class LoginView : WindowBase
    {
        public LoginView()
        {
            InitializeComponent();
        }
    }
}
