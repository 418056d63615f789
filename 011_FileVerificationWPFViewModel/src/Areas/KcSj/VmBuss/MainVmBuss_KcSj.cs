using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.ViewModel.Areas.KcSj.VmBuss
{
    /// <summary>
    /// Main-window business of the 科创器材 template (VmBussFactory.CreateTenderMainBuss); the
    /// sources hold no rules of its own for it, so it keeps those of MainVmBussBase.
    /// </summary>
    public class MainVmBuss_KcSj : MainVmBussBase
    {
        public MainVmBuss_KcSj(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }
    }
}
