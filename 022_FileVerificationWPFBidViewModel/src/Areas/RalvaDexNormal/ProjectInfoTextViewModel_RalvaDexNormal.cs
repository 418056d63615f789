/*
 * Region-specific version of the project info text view model that sets up a tab's identity and
 * data, and ties the validation type of one project field to the value of another. Init copies the
 * tab name and id from the tab parameter and then loads the page data. ZcjzsLevelChanged finds the
 * grade field and the drainage field by their WordFieldName. It sets the Type of the drainage
 * field, and of its matching validation entry, from the grade value. It works on either the live
 * project info or the edit info, depending on its flag.
 */
using FileVerification.Model;
using System;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using System.Windows;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormal
{
    public class ProjectInfoTextViewModel_RalvaDexNormal : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_RalvaDexNormal(
            Business.Interface.IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// 初始化页面
        /// </summary>
        /// <param name="projectEditInfo"></param>
        /// <param name="param"></param>
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
        {
            // With no tab parameter, data loads at once and DisplayName, TabId and Pid keep
            // whatever values they already had.
            if (param == null)
            {
                LoadData(projectEditInfo, isShowSelect);
                return;
            }
            DisplayName = param.TabName;
            TabId = param.TabId;
            // Pid takes the same TabId value as TabId, so both identify this tab.
            Pid = param.TabId;
            // When a parameter is given, the tab identity is always set, but data loads only if
            // IsShowPage is true.
            if (param.IsShowPage)
            {
                LoadData(projectEditInfo, isShowSelect);
            }
        }

        /// <summary>
        /// liveUpdate selects the source lists: true uses CurrentProjectInfo's ProjectInfoList and
        /// ValidateList, false uses ProjectEditInfo's AllProjectNumberList and ValidateList and
        /// then rebuilds the tabs.
        /// </summary>
        public void ZcjzsLevelChanged(string id, bool liveUpdate = false)
        {
            //实时动态，直接全局赋值
            if (liveUpdate)
            {
                const string djCode = "资产专业等级"; //等级code
                const string zyCode = "排水资质"; //排水资质code 
                //找到资产等级
                var zczyjb = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == djCode);
                //找到排水专业
                var zyInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == zyCode);
                // The validation entry is matched by the drainage field's Id, so the field's Type
                // and its validation record's Type are changed together.
                var zyResultType = CurrentProjectInfo.ValidateList.FirstOrDefault(x => x.Id == zyInfo.Id);
                //甲级排水急需要权限
                if (zczyjb.Value == Consts.Amj1)
                {
                    // A grade value equal to neither Amj1 nor Ayi2 leaves both Type values as they
                    // were.
                    zyInfo.Type = Consts.ValidateJs;
                    zyResultType.Type = Consts.ValidateJs;
                }
                //乙级下切换到了甲级排水的逻辑
                if (zczyjb.Value == Consts.Ayi2)
                {
                    zyInfo.Type = Consts.ValidateAllow;
                    zyResultType.Type = Consts.ValidateAllow;
                    return;
                }
            }
            else
            {
                const string djCode = "资产专业等级"; //等级code
                const string zyCode = "排水资质"; //排水资质code 
                //找到资产等级
                var zczyjb = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == djCode);
                //找到排水专业
                var zyInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == zyCode);
                var zyResultType = ProjectEditInfo.ValidateList.FirstOrDefault(x => x.Id == zyInfo.Id);
                //甲级排水急需要权限
                if (zczyjb.Value == Consts.Amj1)
                {
                    zyInfo.Type = Consts.ValidateJs;
                    zyResultType.Type = Consts.ValidateJs;
                }

                //乙级下切换到了甲级排水的逻辑
                if (zczyjb.Value == Consts.Ayi2)
                {
                    zyInfo.Type = Consts.ValidateAllow;
                    zyResultType.Type = Consts.ValidateAllow;
                }

                // Only this non-live path asks ProjectInfoViewModel to rebuild its tab items with
                // CreateTabItem(true); the live path changes the types without rebuilding tabs.
                GetVM<ProjectInfoViewModel>(false).CreateTabItem(true);

            }
        }
    }
}
