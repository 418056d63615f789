using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss
{
    /// <summary>
    /// Adds nothing to the base table view model. It exists so the IxreRa area has its own type.
    /// </summary>
    public class CustTableViewModel_IxreRa : CustTableViewModel
    {
        public CustTableViewModel_IxreRa(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        { }
    }
}
