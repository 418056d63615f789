/*
 * Extends ProjectInfoTextViewModel with its own Init, which hides the base Init rather than
 * overriding it, so calls made through a base-typed reference still run the base version. With no
 * tab parameter, data loads directly; otherwise the tab's name and id are copied onto the view
 * model first.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;

namespace FileVerification.WPF.Bid.ViewModel.Areas.PelterixZgys
{
    public class ProjectInfoTextViewModel_PelterixZgys : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_PelterixZgys(IMessageBoxService messageBoxService, IWindowManager windowManager)
        : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// 标签页初始化
        /// </summary>
        /// <param name="projectEditInfo"></param>
        /// <param name="param"></param>
        /// <param name="isShowSelect"></param>
        public new void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
        {
            //第一次进入，还没有标签节
            if (param == null)
            {
                LoadData(projectEditInfo, isShowSelect);//非标签页数据加载
            }
            else
            {
                DisplayName = param.TabName;//标签名称
                TabId = param.TabId;//信息表Id
                // Pid and TabId both get param.TabId, so the two stay equal for a tab created
                // here.
                Pid = param.TabId;//主键id
                // When IsShowPage is false, only the tab identity is set and no data is loaded.
                if (param.IsShowPage)//显示该标签页面
                {
                    LoadData(projectEditInfo, isShowSelect);//非标签页数据加载
                }
            }
        }
    }
}
