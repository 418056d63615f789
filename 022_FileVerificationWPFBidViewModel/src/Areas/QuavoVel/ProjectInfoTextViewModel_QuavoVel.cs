/*
 * Quavo-specific variant of the project info text tab. Init sets the tab's identity from an
 * optional ProjectInfoTabParam and decides whether to load data now. ZcjzsLevelChanged reads one
 * numeric field's value and sets the Type label on a second field and on that field's validation
 * entry. In live mode it works on CurrentProjectInfo. Otherwise it works on ProjectEditInfo and
 * then asks the ProjectInfoViewModel to rebuild its tab items.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Common;
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System.Windows;

namespace FileVerification.WPF.Bid.ViewModel.Areas.QuavoVel
{
    public class ProjectInfoTextViewModel_QuavoVel : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_QuavoVel(IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(messageBoxService, windowManager)
        {
        }
        /// <summary>
        /// With a null param, data loads at once and DisplayName, TabId and Pid are left unchanged.
        /// Otherwise those three take the tab's name and id, and data loads only when IsShowPage is
        /// true, so a hidden tab gets its identity but no data.
        /// </summary>
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param,bool isShowSelect)
        {
            if (param == null)
            {
                LoadData(projectEditInfo, isShowSelect);
                return;
            }

            this.DisplayName = param.TabName;
            this.TabId = param.TabId;
            Pid = param.TabId;
            if (param.IsShowPage)
            {
                LoadData(projectEditInfo, isShowSelect);
            }
        }

        /// <summary>
        /// 直接修改造价专业金额
        /// </summary>
        /// <param name="liveUpdate">是否是当前正在编辑的章节(0表采控件直接修改)</param>
        public void ZcjzsLevelChanged(string id, bool liveUpdate = false)
        {
            // The live path searches CurrentProjectInfo.ProjectInfoList and ValidateList. The
            // other path searches ProjectEditInfo.AllProjectNumberList and ValidateList, then
            // rebuilds the tabs.
            if (liveUpdate)
            {
                string djCode = "_Z0k0U6CU5z3o0L0_9ea53854-a52c-433f-a983-2e5e7da29d20";//对应的单价列
                string zyCode = "_Z0k0U6CU5z6y0I0_ecdb7c21-408c-4a11-a538-1c536ba773d7";//对应的造价专业指数 1为建安 0为市政
                var zyInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == djCode);
                var otherZyInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == zyCode);
                // The validation entry is matched by the target field's Id, so the field and its
                // validation entry end up with the same Type.
                var validateInfo = CurrentProjectInfo.ValidateList.FirstOrDefault(x => x.Id == otherZyInfo.Id);
                // The value is compared as a string: "1" gives 市政建设工程 and "0" gives 房屋建筑与装饰工程. Any
                // other value, including an empty one, leaves both Types as they were.
                if (zyInfo.Value == "1")
                {
                    otherZyInfo.Type = "市政建设工程";
                    validateInfo.Type = "市政建设工程";
                }
                if (zyInfo.Value == "0")
                {
                    otherZyInfo.Type = "房屋建筑与装饰工程";
                    validateInfo.Type = "房屋建筑与装饰工程";
                    return;
                }
            }
            else//非采控件
            {
                string djCode = "_Z0k0U6CU5z3o0L0_9ea53854-a52c-433f-a983-2e5e7da29d20";//对应的单价列
                string zyCode = "_Z0k0U6CU5z6y0I0_ecdb7c21-408c-4a11-a538-1c536ba773d7";//对应的造价专业指数 1为建安 0为市政
                var zyInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == djCode);
                var otherZyInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == zyCode);
                var validateInfo = ProjectEditInfo.ValidateList.FirstOrDefault(x => x.Id == otherZyInfo.Id);
                if (zyInfo.Value == "1")
                {
                    otherZyInfo.Type = "市政建设工程";
                    validateInfo.Type = "市政建设工程";
                }
                if (zyInfo.Value == "0")
                {
                    otherZyInfo.Type = "房屋建筑与装饰工程";
                    validateInfo.Type = "房屋建筑与装饰工程";
                }
                // GetVM(false) fetches the ProjectInfoViewModel, whose CreateTabItem(true)
                // rebuilds the tab items after the non-live change.
                GetVM<ProjectInfoViewModel>(false).CreateTabItem(true);
            }
        }
    }
}
