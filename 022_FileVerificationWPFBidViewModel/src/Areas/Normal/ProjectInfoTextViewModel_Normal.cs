/*
 * Sets up a project-info text tab. Init either loads data straight away or first takes its tab
 * identity from a ProjectInfoTabParam.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Normal
{
    public class ProjectInfoTextViewModel_Normal : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_Normal(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(
            messageBoxService, windowManager)
        {
        }

        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
        {
            // With no param, data loads at once, and DisplayName, TabId and Pid keep their
            // existing values.
            if (param == null) {
                LoadData(projectEditInfo, isShowSelect);
                return;
            }
            this.DisplayName = param.TabName;
            this.TabId = param.TabId;
            // Pid and TabId both take the same tab id.
            Pid = param.TabId;
            // With a param but IsShowPage false, the tab gets its identity but no data is loaded.
            if (param.IsShowPage)
            {
                LoadData(projectEditInfo, isShowSelect);
            }
        }
    }
}
