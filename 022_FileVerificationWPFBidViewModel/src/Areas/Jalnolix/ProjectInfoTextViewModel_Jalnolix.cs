/*
 * Area-specific project overview text tab. Init copies the tab name and ids from a
 * ProjectInfoTabParam and loads the data. ReLoadTechReview rebuilds the Word view and the tab
 * items for one template id. ZcjzsLevelChanged sets one project number field's Type from another
 * field's value. That Type is written both on the number entry and on its matching ValidateList
 * entry, so the two stay in agreement.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using FileVerification.Common;
using System.Runtime.CompilerServices;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Jalnolix
{
    /// <summary>
    /// 工程概况
    /// </summary>
    public class ProjectInfoTextViewModel_Jalnolix : ProjectInfoTextViewModel
    {


        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProjectInfoTextViewModel_Jalnolix(IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="projectEditInfo"></param>
        /// <param name="param"></param>
        /// <param name="isShowSelect"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
        {
            // With no tab parameter the data is loaded at once, and the tab name and ids are left
            // as they were.
            if (param == null)
            {
                LoadData(projectEditInfo, isShowSelect);
                return;
            }

            this.DisplayName = param.TabName;
            this.TabId = param.TabId;
            // Pid receives the same value as TabId.
            this.Pid = param.TabId;
            // When IsShowPage is false, only the tab name and ids are set and no data is loaded.
            if (param.IsShowPage)
            {
                this.LoadData(projectEditInfo, isShowSelect);
            }
        }

        /// <summary>
        /// 重新加载技术评审表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReLoadTechReview(string id)
        {

            // The project's Word template list is reloaded first. The Word view then loads the
            // single template id and refills every field from the value caches held in StaticObj.
            ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);

            var vm = GetVM<WordEditViewModel>(false);
            vm.LoadWordTemplateList(new List<string>() { id });
            vm.WordEditView.UpdateAllWord(
                CurrentProjectInfo.ValidateList,
                StaticObj.WordTextFieldValueCache,
                StaticObj.WordCheckBoxValueCache,
                StaticObj.WordTextFieldEmptyValueCache,
                null,
                StaticObj.DiabledWordFields,
                StaticObj.SyncCanEditWordFieldDict);

            // After the Word view, the project info tab items are recreated and LimitVisible is
            // applied again with a null argument.
            var projectInfoViewModel = GetVM<ProjectInfoViewModel>(false);
            projectInfoViewModel.CreateTabItem(true);

            //限制显示
            LimitVisible(null);
        }

        /// <summary>
        /// 招标控制级数改变时
        /// </summary>
        /// <param name="id"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ZcjzsLevelChanged(string id)
        {
            var djCode = "GLS_WhetherZbddj";
            var zyCode = "GLS_WhetherZbddy";

            // Both fields are looked up by WordFieldName in the full number list. The validation
            // entry is then matched by the Id of the second field.
            var djInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == djCode);
            var zyInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == zyCode);

            var validate = ProjectEditInfo.ValidateList.FirstOrDefault(x => x.Id == zyInfo.Id);
            // Value "200" sets Type "1" on both entries and "220" sets "0". Any other value leaves
            // both Types unchanged.
            if (djInfo.Value == "200")
            {
                zyInfo.Type = "1";
                validate.Type = "1";
            }

            if (djInfo.Value == "220")
            {
                zyInfo.Type = "0";
                validate.Type = "0";
            }
        }
    }
}
