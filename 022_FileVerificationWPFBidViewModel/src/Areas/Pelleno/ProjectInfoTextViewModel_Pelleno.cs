/*
 * Switches one project-info field between numeric and text input according to the value of a grade
 * field, and sets up the tab when it is initialised. Init takes the tab's name and ids from the
 * tab parameter and loads data only when the tab is to be shown. ZcjzsLevelChanged finds the grade
 * field and the dependent field by their WordFieldName codes. It then gives the dependent field
 * and its validation entry the same new type. In live mode it edits CurrentProjectInfo; otherwise
 * it edits ProjectEditInfo and then calls CreateTabItem on the ProjectInfoViewModel.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelleno
{
    /// <summary>
    /// Pelleno variant of the project-info text tab, which adds the rule that one qualification
    /// grade decides whether a related field is numeric or text.
    /// </summary>
    public class ProjectInfoTextViewModel_Pelleno : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_Pelleno(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
            
        }

        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
        {
            // With no parameter the data is loaded, but DisplayName, TabId and Pid are left as
            // they were.
            if (param == null)
            {
                LoadData(projectEditInfo, isShowSelect);
                return;
            }
            DisplayName = param.TabName;
            TabId = param.TabId;
            // TabId and Pid both receive param.TabId.
            Pid = param.TabId;
            // A hidden tab keeps its name and ids but gets no data loaded.
            if (param.IsShowPage)
            {
                LoadData(projectEditInfo, isShowSelect);
            }
        }

        /// <summary>
        /// liveUpdate true edits the lists of CurrentProjectInfo in place and does nothing more;
        /// false edits ProjectEditInfo.AllProjectNumberList and ValidateList, then calls
        /// CreateTabItem(true).
        /// </summary>
        public void ZcjzsLevelChanged(string id, bool liveUpdate = false)
        {
            if (liveUpdate)
            {
                string djCode = "CFA_V411_JZFWQY_JZFWQJ";
                string zyCode = "V2.0.C1_1.8_ZCJGJ_ZCJZJZSJ";
                var djInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => (x.WordFieldName) == djCode);
                var zyInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => (x.WordFieldName) == zyCode);
                // The validation entry is matched by the dependent field's Id, so the field and
                // its validator always receive the same type.
                var validate = CurrentProjectInfo.ValidateList.FirstOrDefault(x => x.Id == zyInfo.Id);
                // Example: "甲级" gives both entries "int", "乙级" gives both "text", and any other
                // value leaves both types unchanged.
                if (djInfo.Value == ("甲级"))//初始值为乙级
                {
                    zyInfo.Type = "int";
                    validate.Type = "int";
                }
                else if (djInfo.Value == ("乙级"))
                {
                    zyInfo.Type = "text";
                    validate.Type = "text";
                }
            }
            else
            {
                string djCode = "CFA_V411_JZFWQY_JZFWQJ";
                string zyCode = "V2.0.C1_1.8_ZCJGJ_ZCJZJZSJ";
                var djInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => (x.WordFieldName) == djCode);
                var zyInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => (x.WordFieldName) == zyCode);
                var validate = ProjectEditInfo.ValidateList.FirstOrDefault(x => x.Id == zyInfo.Id);
                if (djInfo.Value == ("甲级"))//初始值为乙级
                {
                    zyInfo.Type = "int";
                    validate.Type = "int";
                }
                else if (djInfo.Value == ("乙级"))
                {
                    zyInfo.Type = "text";
                    validate.Type = "text";
                }
                // GetVM<ProjectInfoViewModel>(false) fetches the project-info view model;
                // CreateTabItem(true) runs only on this non-live path, after both types have been
                // set.
                GetVM<ProjectInfoViewModel>(false).CreateTabItem(true);
            }
        }
    }
}
