/*
 * Keeps the project-info text page for this area and recomputes one total field when bid amount
 * fields change. Init loads the page, either plainly or from tab settings. PelterixTbzbjSum totals
 * three fixed consortium bid amount fields and writes the result into the KPZongJiaZH field. It
 * works on the live CurrentProjectInfo list or on ProjectEditInfo.AllProjectNumberList, depending
 * on its liveUpdate flag.
 */
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelterix
{
    /// <summary>
    /// 工程造价部分——工程项目信息表-文本类
    /// </summary>
    public class ProjectInfoTextViewModel_Pelterix : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_Pelterix(IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// 初始化页面
        /// </summary>
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
        {
            // With no tab parameter the page loads right away, and DisplayName, TabId and Pid keep
            // their earlier values.
            if (param == null)
            {
                LoadData(projectEditInfo, isShowSelect);
                return;
            }
            DisplayName = param.TabName;
            TabId = param.TabId;
            // Pid takes the same value as TabId. When IsShowPage is false the tab is labelled but
            // its data is not loaded.
            Pid = param.TabId;
            if (param.IsShowPage)
                LoadData(projectEditInfo, isShowSelect);
        }

        /// <summary>
        /// 工程招标控制价 = 远程模块左侧列表，只读，需要自动运算
        /// </summary>
        public void PelterixTbzbjSum(object textId, bool liveUpdate = false)
        {
            if (textId == null) return;
            if (liveUpdate)
            {
                // The field that raised the change must exist and be flagged IsValueChange, or the
                // total is left untouched.
                var pnf = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == textId.ToString());
                if (pnf == null || !pnf.IsValueChange) return;
                // For example, values "100", "200.5" and "50" add up to 350.5, and that is written
                // as "350.5".
                var tbzbj =
                    CurrentProjectInfo.ProjectInfoList.Where(
                        a => a.WordFieldName == FieldName.FixedConsortiumBidAmountCn ||
                             a.WordFieldName == FieldName.FixedConsortiumBidAmountPeople ||
                             a.WordFieldName == FieldName.FixedConsortiumBidAmountCpp)
                        .Sum(x => x.Value.ToDecimal());
                // The total replaces the KPZongJiaZH value rather than being added to it.
                var gczzcb = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == FieldName.KPZongJiaZH);
                gczzcb.Value = tbzbj.ToString();
            }
            else
            {
                var pnf = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == textId.ToString());
                if (pnf == null || !pnf.IsValueChange) return;
                var tbzbj =
                    ProjectEditInfo.AllProjectNumberList.Where(
                        a => a.WordFieldName == FieldName.FixedConsortiumBidAmountCn ||
                             a.WordFieldName == FieldName.FixedConsortiumBidAmountPeople ||
                             a.WordFieldName == FieldName.FixedConsortiumBidAmountCpp)
                        .Sum(x => x.Value.ToDecimal());
                var gczzcb = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == FieldName.KPZongJiaZH);
                gczzcb.Value = tbzbj.ToString();
            }
        }
    }
}
