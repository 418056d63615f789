using Caliburn.Micro;
using FileVerification.Business.Interface;

namespace FileVerification.WPF.ViewModel.Areas.Sl
{
    /// <summary>
    /// Evaluation table of the 市设一级建造师 template (VmBussFactory.CreatePrimaryEvaluateViewModel);
    /// the sources hold no rules of its own for it, so it keeps those of PrimaryEvaluateTableViewModel.
    /// </summary>
    public class PrimaryEvaluateTableViewModel_Sl : PrimaryEvaluateTableViewModel
    {
        public PrimaryEvaluateTableViewModel_Sl(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(messageBoxService, windowManager)
        {
        }
    }
}
