/*
 * Sets up a project info tab view model and switches the input type of one project field based on
 * the value of another. Init takes tab metadata from an optional tab parameter and decides whether
 * to load data. ZcjzsLevelChanged reads the "zz_growup_class" field and then sets the type of the
 * "zz_management_class" field and of its validation entry to the same value. It works on either
 * the current project info or the edit info.
 */
namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex
{
    using System;
    using System.Linq;
    using Caliburn.Micro;
    using Common;
    using Model;
    using Business.Interface;

    public class ProjectInfoTextViewModel_RalvaDex : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_RalvaDex(IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(messageBoxService, windowManager)
        {
           
        }

        /// <summary>
        /// With no param, data always loads and the tab metadata is left alone; otherwise the
        /// metadata is copied first and data loads only when IsShowPage is set.
        /// </summary>
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
        {
            if (param == null)
            {
                LoadData(projectEditInfo, isShowSelect);
                return;
            }

            DisplayName = param.TabName;
            TabId = param.TabId;
            // Pid receives the same value as TabId.
            Pid = param.TabId;
            if (param.IsShowPage)
            {
                LoadData(projectEditInfo, isShowSelect);
            }


        }

        /// <summary>
        /// When liveUpdate is true, CurrentProjectInfo's lists are changed in place. When false,
        /// ProjectEditInfo's full lists are changed and the ProjectInfoViewModel's CreateTabItem is
        /// then called.
        /// </summary>
        public void ZcjzsLevelChanged(string id,bool liveUpdate=false)
        {
            if (liveUpdate)
            {
                string djCode = "zz_growup_class";
                string zyCode = "zz_management_class";
                var selParent = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == djCode);
                var zyInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == zyCode);
                // The validation entry is found by the field's Id, so the field and its validation
                // always receive the same type.
                var validate = CurrentProjectInfo.ValidateList.FirstOrDefault(x => x.Id == zyInfo.Id);
                // These are two separate checks; a value that matches neither leaves both types
                // unchanged.
                if (selParent.Value == "一级注册建造师")
                {
                    zyInfo.Type = "Select";
                    validate.Type = "Select";
                }
                if (selParent.Value == "二级注册建造师")
                {
                    zyInfo.Type = "SelectText";
                    validate.Type = "SelectText";
                }
            }
            else
            {
                string djCode = "zz_growup_class";
                string zyCode = "zz_management_class";
                var selParent = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == djCode);
                var zyInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == zyCode);
                var validate = ProjectEditInfo.ValidateList.FirstOrDefault(x => x.Id == zyInfo.Id);
                if (selParent.Value == "一级注册建造师")
                {
                    zyInfo.Type = "Select";
                    validate.Type = "Select";
                }
                if (selParent.Value == "二级注册建造师")
                {
                    zyInfo.Type = "SelectText";
                    validate.Type = "SelectText";
                }
                // Only this branch calls CreateTabItem.
                GetVM<ProjectInfoViewModel>(false).CreateTabItem(true);
            }

        }
    }
}
