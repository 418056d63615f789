/*
 * Subclasses PrimaryEvaluateTableViewModel without adding behaviour and passes the message box
 * service and window manager to the base constructor.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Model;

namespace FileVerification.WPF.ViewModel.Areas.PelterixZgys
{
    public class PrimaryEvaluateTableViewModel_PelterixZgys : PrimaryEvaluateTableViewModel
    {
        public PrimaryEvaluateTableViewModel_PelterixZgys(IMessageBoxService messageBoxService, IWindowManager windowMange) : base(messageBoxService, windowMange)
        {

        }
    }
}
