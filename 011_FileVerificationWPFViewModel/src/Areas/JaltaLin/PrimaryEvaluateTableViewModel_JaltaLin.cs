/*
 * Specializes PrimaryEvaluateTableViewModel without adding behaviour; the constructor only passes
 * the message box and window manager services to the base class.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;


namespace FileVerification.WPF.ViewModel.Areas.JaltaLin
{
    public class PrimaryEvaluateTableViewModel_JaltaLin : FileVerification.WPF.ViewModel.PrimaryEvaluateTableViewModel
    {
        public PrimaryEvaluateTableViewModel_JaltaLin(IMessageBoxService messageBoxService, IWindowManager windowMange) : base(messageBoxService, windowMange) { }
    }
}
