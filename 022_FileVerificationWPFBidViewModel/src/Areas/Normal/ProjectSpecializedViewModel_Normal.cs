/*
 * Restricts adding a tab on the project-features page to when tabs already exist, and refreshes
 * the table after each add.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Normal
{
    /// <summary>
    /// 项目特征
    /// </summary>
    public class ProjectSpecializedViewModel_Normal : ProjectSpecializedViewModel
    {
        public ProjectSpecializedViewModel_Normal(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {

        }

        public override void TabPage_AddButtonClick(object param)
        {
            // With an empty ProjectTabList the click does nothing. The add and the refresh happen
            // only together, add first.
            if (ProjectTabList.Count > 0)
            {
                this.OnProjectTabAdd(param);
                RefreshTable();

            }
        }
    }
}
