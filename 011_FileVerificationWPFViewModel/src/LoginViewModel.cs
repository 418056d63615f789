using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase;
using FileVerification.Model;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// 用户登录视图模型
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// 构造LoginViewModel
        /// </summary>
        /// <param name="windowManager"></param>
        /// <param name="messageBoxService"></param>

        public LoginViewModel(IWindowManager windowManager,
            IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {

        }
    }
}
