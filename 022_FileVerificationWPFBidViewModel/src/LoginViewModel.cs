/*
 * A login view model that only passes the window manager and message box service on to
 * BaseViewModel and adds no members of its own.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.Bid.ViewModel
{
    public class LoginViewModel : BaseViewModel
    {
        public LoginViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            
        }

    }
}
