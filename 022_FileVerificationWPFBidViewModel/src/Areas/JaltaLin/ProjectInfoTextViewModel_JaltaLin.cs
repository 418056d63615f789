/*
 * Project-information tab for one region that loads its fields and keeps one dependent field's
 * type in step with a level field. Init either loads at once or, when given tab parameters, names
 * the tab and loads only if the page is shown. ZcjzsLevelChanged writes the dependent field's type
 * into both the field list and the validation list. It reads from the live project or from the
 * edit data, depending on its flag.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Model;
using System;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.JaltaLin
{
    public class ProjectInfoTextViewModel_JaltaLin : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_JaltaLin(IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(messageBoxService, windowManager)
        {
            
        }
        /// <summary>
        /// A null param means there is no tab data, so the data loads unconditionally. Otherwise
        /// TabId is also copied to Pid, and a page that is not shown stays unloaded.
        /// </summary>
        public void Init(ProjectEditInfo projectEditInfo,ProjectInfoTabParam param, bool isShowSelect)
        {
            if (param == null)
            {
                LoadData(projectEditInfo, isShowSelect);
            }
            else
            {
                this.DisplayName = param.TabName;
                this.TabId = param.TabId;
                Pid = param.TabId;
                if (param.IsShowPage) LoadData(projectEditInfo, isShowSelect);
            }
        }

        public void ZcjzsLevelChanged(string id, bool liveUpdate = false)
        {
            // With liveUpdate, CurrentProjectInfo's lists are used and the tabs are left alone.
            // Otherwise ProjectEditInfo's lists are used and the tabs are rebuilt afterwards.
            if (liveUpdate)
            {
                const string djCode = "Id_ReGister_Level";
                const string zyCode = "Zcjzs_Dj_Zy";
                ProjectNumberInfo info = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == djCode);
                ProjectNumberInfo zyInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == zyCode);
                // The validation entry is matched to the dependent field by Id, so both records
                // receive the same type value.
                var vInfo = CurrentProjectInfo.ValidateList.FirstOrDefault(x => x.Id == zyInfo.Id);

	            // Only these two level values change the type. Any other value leaves both types
	            // as they were.
	            if (info.Value == "壹级")
	            {
		            zyInfo.Type = "2";
		            vInfo.Type = "2";
	            }
	            if (info.Value == "贰级")
	            {
		            zyInfo.Type = "69";
		            vInfo.Type = "69";
	            }
            }
            else
            {
                const string djCode = "Id_ReGister_Level";
                const string zyCode = "Zcjzs_Dj_Zy";
                ProjectNumberInfo info = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == djCode);
                ProjectNumberInfo zyInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == zyCode);
                var vInfo = ProjectEditInfo.ValidateList.FirstOrDefault(x => x.Id == zyInfo.Id);

                if (info.Value == "壹级")
                {
                    zyInfo.Type = "2";
                    vInfo.Type = "2";
                }
                if (info.Value == "贰级")
                {
                    zyInfo.Type = "69";
                    vInfo.Type = "69";
                }
                // Rebuilds the project info tab items once the types have been updated. The live
                // path skips this step.
                GetVM<ProjectInfoViewModel>().CreateTabItem(true);
            }
        }
    }
}
