/*
 * Prepares a project info tab, either for the plain project view or for a tab created at runtime.
 * Without a tab parameter it loads the data at once. With one, it takes its title and ids from the
 * parameter and loads data only when the tab is flagged to show the page.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Model;

namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa
{
    public class ProjectInfoTextViewModel_IxreRa : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_IxreRa(IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(messageBoxService, windowManager)
        {

        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="projectEditInfo"></param>
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
        {
            if (param == null)
            {
                LoadData(projectEditInfo, isShowSelect);
                return;
            }
            base.DisplayName = param.TabName;
            TabId = param.TabId;
            //根据pid，获取对应的数据
            Pid = param.TabId;
            //标段信息页面，需要显示基本信息,此处是动态创建的VM,所以必须需要主动加载数据
            if (param.IsShowPage)
            {
                LoadData(projectEditInfo, isShowSelect);
            }
        }

    }
}
