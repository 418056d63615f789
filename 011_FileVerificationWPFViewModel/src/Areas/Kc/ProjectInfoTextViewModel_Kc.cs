/*
 * Kc variant of the project info text view model that adds nothing; its constructor only passes
 * the message box service and window manager to the base.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.ViewModel.Areas.Kc
{
    public class ProjectInfoTextViewModel_Kc: ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_Kc(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }
    }
}
