/*
 * Sets up a project information tab. When no tab parameter is given, data loads directly.
 * Otherwise the tab's name and id are copied onto the view model, with the id also stored as Pid,
 * and data loads only when IsShowPage is true. Hidden tabs therefore keep their name and id but
 * stay empty.
 */
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using Caliburn.Micro;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormalZgys
{
    public class ProjectInfoTextViewModel_RalvaDexNormalZgys : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_RalvaDexNormalZgys(IMessageBoxService messageBoxService, Caliburn.Micro.IWindowManager windowManager) :base(messageBoxService,windowManager)
        {
        }

        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect) 
        {
            if (param == null)
            {
                this.LoadData(projectEditInfo, isShowSelect);
                return;
            }

            this.DisplayName = param.TabName;
            this.TabId = param.TabId;

            this.Pid = param.TabId;
            // A hidden page stops here, after its name and id are set, so its data is never
            // loaded.
            if (param.IsShowPage == false)
            {
                return;
            }

            this.LoadData(projectEditInfo, isShowSelect);
        }
    }
}
