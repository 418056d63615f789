/*
 * Declares a view model that adds nothing of its own: its behaviour comes from
 * DetailEvaluateViewModel_RalvaDex, and its constructor only forwards its two services.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModel.Areas.RalvaDex;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// [福建省招标商务标详细评审标准]
    /// </summary>
    public class DetailEvaluateSwbTableViewModel : DetailEvaluateViewModel_RalvaDex
    {
        public DetailEvaluateSwbTableViewModel(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(windowManager, messageBoxService)
        {
        }
    }
}
