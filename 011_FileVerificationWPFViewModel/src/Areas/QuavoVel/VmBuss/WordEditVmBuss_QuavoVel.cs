/*
 * Defines a partial view model class that derives from WordeEditVmBussBase and passes its window
 * manager and message box service straight to the base constructor.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss
{
    public partial class WordEditVmBuss_QuavoVel : WordeEditVmBussBase
    {
        public WordEditVmBuss_QuavoVel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        { }
    }
}
