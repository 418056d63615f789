/*
 * Project-information tab page whose Init either loads its data directly or first takes its name
 * and ids from a tab parameter. ReLoadTechReview reloads the word templates and pushes cached
 * field values into the Word editor before rebuilding the tab items.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System.Collections.Generic;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.Common;
using Microsoft.JScript;
using ClientDLL;
using System.Windows.Controls;
using FileVerification.WPF.Bid.ViewModel.Areas.FjJl.VmBuss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Welvovio
{
    /// <summary>
    ///     左侧项目信息填写页面ＤＶＭ交互对象
    /// </summary>
    public class ProjectInfoTextViewModel_Welvovio : ProjectInfoTextViewModel
    {
        #region 构造函数



        public ProjectInfoTextViewModel_Welvovio(IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(messageBoxService, windowManager)
        {

        }
        #endregion

        #region 初始化加载

        /// <summary>
        /// 初始化时要加载的数据
        /// </summary>
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
        {
            // With no parameter, the data loads and the tab identity is left as it was. With a
            // parameter, TabId fills both TabId and Pid, and the data loads only when IsShowPage
            // is true.
            if (param == null)
            {
                LoadData(projectEditInfo, isShowSelect);
                return;
            }

            this.DisplayName = param.TabName;
            this.TabId = param.TabId;
            this.Pid = param.TabId;

            if (param.IsShowPage)
            {
                LoadData(projectEditInfo, isShowSelect);
            }
        }
        #endregion

        /// <summary>
        /// The order matters: the project's template list is reloaded first so that
        /// LoadWordTemplateList can find id. All cached field, checkbox and disabled-field values
        /// are then pushed into the whole document, the tabs are rebuilt, and visibility limits are
        /// applied last.
        /// </summary>
        public void ReLoadTechReview(string id)
        {
            ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);
            this.GetVM<WordEditViewModel>().LoadWordTemplateList(new List<string> { id });
            this.GetVM<WordEditViewModel>().WordEditView.UpdateAllWord(CurrentProjectInfo.ValidateList,
                StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null,
                 StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
            GetVM<ProjectInfoViewModel>().CreateTabItem(true);
            LimitVisible(null);
        }
    }
}
