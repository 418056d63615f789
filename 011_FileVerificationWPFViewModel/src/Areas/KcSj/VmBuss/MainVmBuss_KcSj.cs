using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModel.Areas.Normal.VmBuss;

namespace FileVerification.WPF.ViewModel.Areas.KcSj.VmBuss
{
    /// <summary>
    /// Main-window business of the 科创器材 template (VmBussFactory.CreateTenderMainBuss); the
    /// sources hold no rules of its own for it, so it loads and saves as the Normal template does.
    /// </summary>
    public class MainVmBuss_KcSj : MainVmBuss_Normal
    {
        public MainVmBuss_KcSj(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }
    }
}
