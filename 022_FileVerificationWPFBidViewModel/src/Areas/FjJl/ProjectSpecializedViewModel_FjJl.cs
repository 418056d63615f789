using Caliburn.Micro;
using FileVerification.Business.Interface;

namespace FileVerification.WPF.Bid.ViewModel.Areas.FjJl
{
    /// <summary>
    /// 项目特征 of the FjJl region, which VmBussFactory names and no file held; the FjJl files
    /// give it no behaviour of its own, so the tabs work as the base class does.
    /// </summary>
    public class ProjectSpecializedViewModel_FjJl : ProjectSpecializedViewModel
    {
        public ProjectSpecializedViewModel_FjJl(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }
    }
}
