/*
 * Extends the project-info text view model with an Init that applies the tab settings before
 * loading data, and with a handler that links the "zylx" field to the value of the "djlx" field.
 * "施工总承包" makes "zylx" and its matching validation rule required ("must"), and "联合体承包" makes both
 * "normal". The live path edits only CurrentProjectInfo, while the click path edits
 * ProjectEditInfo and then asks ProjectInfoViewModel to rebuild its tab items.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Model;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sl
{
    /// <summary>
    /// 项目信息文本视图模型【绍兴专属】
    /// </summary>
    public class ProjectInfoTextViewModel_Sl : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_Sl(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// 初始化页面显示内容
        /// </summary>
        /// <param name="projectEditInfo"></param>
        /// <param name="param"></param>
        /// <param name="isShowSelect"></param>
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
        {
            // A null param still loads data, with no tab name or id applied. A non-null param
            // loads only when IsShowPage is set, though the name and ids are always copied.
            if (param != null)
            {
                this.DisplayName = param.TabName;
                this.TabId = param.TabId;
                // Pid gets the same value as TabId.
                this.Pid = param.TabId;

                if (param.IsShowPage)
                {
                    this.LoadData(projectEditInfo, isShowSelect);
                }
            }
            else
            {
                this.LoadData(projectEditInfo, isShowSelect);
            }
        }

        /// <summary>
        /// 专业类型选择发生改变
        /// </summary>
        /// <param name="id"></param>
        /// <param name="liveUpdate">是否动态更新</param>
        public void ZcjzsLevelChanged(string id, bool liveUpdate = false)
        {
            if (liveUpdate)    // 动态更新，只编辑当前项目信息
            {
                string djCode = "djlx";
                string zyCode = "zylx";
                // Both lookups assume the "zylx" and "djlx" fields exist, and that a validation
                // entry shares zylx's Id. A missing one gives null, and the dereference below
                // throws.
                var zyInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == zyCode); // 专业类型信息

                var valid_x = CurrentProjectInfo.ValidateList.FirstOrDefault(x => x.Id == zyInfo.Id);  // 对象关系验证集合对象
                var status = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == djCode);  // 工程特征专业类型数据

                // Any value other than the two handled ones leaves both Type values unchanged.
                if (status.Value == "施工总承包")
                {
                    // 专业类型
                    zyInfo.Type = "must";

                    // 联合体专业验证规则
                    valid_x.Type = "must";
                }
                if (status.Value == "联合体承包")
                {
                    // 专业类型
                    zyInfo.Type = "normal";

                    // 联合体专业验证规则
                    valid_x.Type = "normal";

                    // Leaves the method at once; nothing follows in this branch anyway.
                    return;
                }
            }
            else  // 点击动作
            {
                string djCode = "djlx";
                string zyCode = "zylx";
                // This path reads the project-wide lists in ProjectEditInfo rather than
                // CurrentProjectInfo.
                var status = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == djCode);   // 工程特征专业类型数据
                var zyInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == zyCode);   // 专业类型信息
                var valid_x = ProjectEditInfo.ValidateList.FirstOrDefault(x => x.Id == zyInfo.Id);    // 对象关系验证集合对象

                if (status.Value == "施工总承包")
                {
                    // 专业类型
                    zyInfo.Type = "must";

                    // 联合体专业验证规则
                    valid_x.Type = "must";
                }
                if (status.Value == "联合体承包")
                {
                    // 专业类型
                    zyInfo.Type = "normal";

                    // 联合体专业验证规则
                    valid_x.Type = "normal";
                }
                // Rebuilds the tab items so the changed required flags show on screen; only the
                // click path does this.
                GetVM<ProjectInfoViewModel>(false).CreateTabItem(true);
            }
        }
    }

}
