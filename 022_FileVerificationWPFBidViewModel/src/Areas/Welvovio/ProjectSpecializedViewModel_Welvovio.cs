/*
 * Handles adding tab pages, one at a time or in bulk, for project-specific information. When the
 * first tab is bookmark "7.2.5" and has a non-empty Code, both add buttons open a consortium
 * selection dialog instead of the normal add path.
 */
using FileVerification.Business.Interface;
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.Business;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Welvovio
{
    public class ProjectSpecializedViewModel_Welvovio : ProjectSpecializedViewModel
    {
        public ProjectSpecializedViewModel_Welvovio(IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(messageBoxService, windowManager)
        {

        }


        /// <summary>
        /// Does nothing when there are no tabs. Otherwise RefreshTable runs after either branch.
        /// </summary>
        public override void TabPage_AddButtonClick(object param)
        {
            if (ProjectTabList.Count > 0)
            {
                if (ProjectTabList[0].Bookmark == "7.2.5" && ProjectTabList[0].Code != "")
                {
                    this.ShowConsortiumBidSelect(param, false);
                }
                else
                {
                    OnProjectTabAdd(param);
                }
                RefreshTable();

            }
        }

        /// <summary>
        /// RefreshTable is called here only after the dialog path. The normal bulk path is left
        /// entirely to the base method.
        /// </summary>
        public override void TabPage_AddBulkButtonClick(object param)
        {
            if (ProjectTabList.Count > 0)
            {
                if (ProjectTabList[0].Bookmark == "7.2.5" && ProjectTabList[0].Code != "")
                {
                    this.ShowConsortiumBidSelect(param, true);
                    RefreshTable();
                }
                else
                {
                    base.TabPage_AddBulkButtonClick(param);
                }
            }
        }

        /// <summary>
        /// A new view model is created on each call. param must not be null, because it is passed
        /// on through ToString.
        /// </summary>
        private void ShowConsortiumBidSelect(object param, bool isBulk)
        {
            var vm = GetNewVM<ConsortiumBidSelectViewModel>(true);
            vm.Init(ProjectEditInfo, param.ToString(), isBulk);
            base.WindowManager.ShowDialog(vm, null, null);
        }
    }
}
