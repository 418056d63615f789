/*
 * Adds a summing step to the base project-info tab view model. Init takes the tab name and id from
 * an optional tab parameter, then loads the page data. KcSumTbbj first totals a group of fields
 * into Sbkclxbm. It then totals Sbkclxbm with three more fields into SbkcJfbb, and finally calls
 * the base JlCostQuotedPriceConvert for Kcdj. The live-update path edits
 * CurrentProjectInfo.ProjectInfoList, and the other path edits
 * ProjectEditInfo.AllProjectNumberList.
 */
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Kc
{
    /// <summary>
    /// 投标文件-基本情况视图模型
    /// </summary>
    public class ProjectInfoTextViewModel_Kc: ProjectInfoTextViewModel
    {

        /// <summary>
        /// Passes both services unchanged to the base class and adds no state of its own.
        /// </summary>
        public ProjectInfoTextViewModel_Kc(IMessageBoxService messageBoxService, IWindowManager windowManager) :base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// 初始化界面数据
        /// </summary>
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param,bool isShowSelect)
        {
            // With no tab parameter, the data loads at once and DisplayName, TabId and Pid keep
            // their current values.
            if (param == null)
            {
                LoadData(projectEditInfo,isShowSelect);
                return;
            }
            DisplayName = param.TabName;
            TabId = param.TabId;
            // Pid gets the tab id too, so both hold the same value after this call.
            Pid = param.TabId;
            // When IsShowPage is false, only the tab identity is set and no data is loaded.
            if (param.IsShowPage)
                LoadData(projectEditInfo,isShowSelect);
        }

        /// <summary>
        /// 汇总勘察相关字段到合计字段，并重新计算价格
        /// 如果为实时更新数据，只改变界面对象的Value属性
        /// 否则改变集合对象的Value属性
        /// </summary>
        /// <param name="id"></param>
        /// <param name="liveUpdate">是否实时更新</param>
        public void KcSumTbbj(string id, bool liveUpdate = false)
        {
            if (liveUpdate)
            {
                // Only entries with a non-empty Value join the sum, so a blank field is left out
                // rather than read as zero; for example, 2, blank and 3.5 give 5.5.
                var vm = CurrentProjectInfo.ProjectInfoList.Where(a => a.WordFieldName == ProjectInfoDicCode.SbkcGcqc || a.WordFieldName == ProjectInfoDicCode.SbkcLzbolen || a.WordFieldName == ProjectInfoDicCode.SbkcLzboheight || a.WordFieldName == ProjectInfoDicCode.SbkcLzbowidth)
                                                                .Where(y => !string.IsNullOrEmpty(y.Value));
                var vmTotal = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == ProjectInfoDicCode.Sbkclxbm);
                // If every field in the group is blank, the total keeps its previous value instead
                // of being reset to zero.
                if (vm.Count() > 0)
                    vmTotal.Value = vm.Sum(x => Helper.ToDecimal(x.Value)).ToString();
                // This group includes Sbkclxbm, so it must run after the first sum to use the
                // fresh total; with Sbkclxbm 5.5, SbkcJfbk 4 and the others blank, SbkcJfbb
                // becomes 9.5.
                var kcjljrws = CurrentProjectInfo.ProjectInfoList.Where(a => a.WordFieldName == ProjectInfoDicCode.Sbkclxbm || a.WordFieldName == ProjectInfoDicCode.SbkcJfbk || a.WordFieldName == ProjectInfoDicCode.SbkcJfbg || a.WordFieldName == ProjectInfoDicCode.SbkcJfbc)
                                                                 .Where(y => !string.IsNullOrEmpty(y.Value));
                var kcjljrwsTotal = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == ProjectInfoDicCode.SbkcJfbb);
                if (kcjljrws.Count() > 0)
                    kcjljrwsTotal.Value = kcjljrws.Sum(x => Helper.ToDecimal(x.Value)).ToString();

                // Runs only after both totals are written and passes liveUpdate on.
                JlCostQuotedPriceConvert(ProjectInfoDicCode.Kcdj, liveUpdate);
            }
            else
            {
                // Does the same two-step summing as the live path, applied to
                // ProjectEditInfo.AllProjectNumberList.
                var lxbm = ProjectEditInfo.AllProjectNumberList.Where(a => a.WordFieldName == ProjectInfoDicCode.SbkcGcqc || a.WordFieldName == ProjectInfoDicCode.SbkcLzbolen || a.WordFieldName == ProjectInfoDicCode.SbkcLzboheight || a.WordFieldName == ProjectInfoDicCode.SbkcLzbowidth)
                                                              .Where(y => !string.IsNullOrEmpty(y.Value));
                var lxbmTotal = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == ProjectInfoDicCode.Sbkclxbm);
                if (lxbm.Count() > 0)
                    lxbmTotal.Value = lxbm.Sum(x => Helper.ToDecimal(x.Value)).ToString();
                var kcjljrws = ProjectEditInfo.AllProjectNumberList.Where(a => a.WordFieldName == ProjectInfoDicCode.Sbkclxbm || a.WordFieldName == ProjectInfoDicCode.SbkcJfbk || a.WordFieldName == ProjectInfoDicCode.SbkcJfbg || a.WordFieldName == ProjectInfoDicCode.SbkcJfbc)
                                                                .Where(y => !string.IsNullOrEmpty(y.Value));
                var kcjljrwsTotal = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == ProjectInfoDicCode.SbkcJfbb);
                if (kcjljrws.Count() > 0)
                    kcjljrwsTotal.Value = kcjljrws.Sum(x => Helper.ToDecimal(x.Value)).ToString();

                JlCostQuotedPriceConvert(ProjectInfoDicCode.Kcdj, liveUpdate);
            }
        }

    }
}
