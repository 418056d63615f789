/*
 * Adds tab setup, a technical review reload and two recalculation handlers to the project info
 * text view model. The handlers work on ProjectEditInfo.AllProjectNumberList. They find each total
 * entry by WordFieldName, sum other entries through Helper.ToDecimal, and store the result back as
 * a string. Totals that a later total reads are recomputed first within each handler.
 * JlCostQuotedPriceConvert runs after chosen stages. Both handlers do nothing unless the
 * triggering entry is found and has IsValueChange set.
 */
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Common;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace FileVerification.WPF.Bid.ViewModel.Areas.KcSj
{
    public class ProjectInfoTextViewModel_KcSj : ProjectInfoTextViewModel
    {
        /// <summary>
        /// Only forwards the message box service and window manager to the base class.
        /// </summary>
        public ProjectInfoTextViewModel_KcSj(IMessageBoxService messageBoxService, Caliburn.Micro.IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }

        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
        {
            // Without a tab parameter, data loads at once and DisplayName, TabId and Pid keep
            // their current values.
            if (param == null)
            {
                LoadData(projectEditInfo, isShowSelect);
                return;
            }
            DisplayName = param.TabName;
            TabId = param.TabId;
            // Pid is set to the same value as TabId.
            Pid = param.TabId;
            // A tab whose IsShowPage is false still gets its name and ids, but no data is loaded
            // into it.
            if (param.IsShowPage)
            {
                LoadData(projectEditInfo, isShowSelect);
            }
        }

        /// <summary>
        /// Refreshes the project's Word template list and then loads only the template with this id
        /// into the WordEditViewModel. It then passes the validation list and the shared StaticObj
        /// caches to the Word view, rebuilds the tab items and reapplies visibility limits.
        /// </summary>
        public void ReLoadTechReview(string id)
        {
            var projectInfo = CurrentProjectInfo;
            ProjectFileManager.Instance.ReloadWordTemplateList(projectInfo);
            var wordViewM = GetVM<WordEditViewModel>(false);
            wordViewM.LoadWordTemplateList(new List<string>() { id });
            wordViewM.WordEditView.UpdateAllWord(projectInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
            var allVM = this.GetVM<ProjectInfoViewModel>(false);
            allVM.CreateTabItem(true);
            LimitVisible(null);
        }

        /// <summary>
        /// Recalculates three totals from the entries they depend on, in order, after a change to
        /// the entry with this id.
        /// </summary>
        public void KcsjSumTbbj(string id)
        {
            if (id == null) { return; }
            // Entries are matched by Id, so an unknown id or an unchanged value leaves every total
            // untouched.
            var projectNumberInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == id.ToString());

            if (projectNumberInfo == null || !projectNumberInfo.IsValueChange)
            {
                return;
            }
            // Adds the four source entries and skips those with a null or empty Value. For
            // example, "1.5", "", "2" and "3" give "6.5" if Helper.ToDecimal reads them as
            // numbers.
            ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45850))
                .Value =
                (from a in ProjectEditInfo.AllProjectNumberList
                 where a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45754) ||
                 a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45778) ||
                 a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45802) ||
                 a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45826)
                 where !string.IsNullOrEmpty(a.Value)
                 select a).Sum(x => Helper.ToDecimal(x.Value)).ToString();

            // The first of these five terms is the total written just above, so that assignment
            // has to run before this one.
            ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45970))
                .Value =
                (from a in ProjectEditInfo.AllProjectNumberList
                 where a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45850) ||
                 a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45874) ||
                 a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45898) ||
                 a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45922) ||
                 a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45946)
                 where !string.IsNullOrEmpty(a.Value)
                 select a).Sum(x => Helper.ToDecimal(x.Value)).ToString();

            // Applies the conversion after both summed totals are up to date.
            JlCostQuotedPriceConvert(TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45664), false);

            // This sum has no empty-value filter, so every matching entry goes through
            // Helper.ToDecimal, including empty ones.
            ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(46090)).Value =
              (from a in ProjectEditInfo.AllProjectNumberList
               where a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45994) ||
               a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(46018) ||
               a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(46042) ||
               a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(46066)
               select a).Sum(x => Helper.ToDecimal(x.Value)).ToString();

            // The grand total adds the two totals written earlier in this call. For example, 10
            // and 4.5 give "14.5".
            ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(46114)).Value =
                (Helper.ToDecimal(ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45970)).Value)
               + Helper.ToDecimal(ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(46090)).Value)).ToString();

            // A separate conversion key follows the grand total.
            JlCostQuotedPriceConvert(TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45694), false);
        }

        /// <summary>
        /// Takes the id as an object and matches it through ToString against each entry's Id.
        /// </summary>
        public void KcsjSjSumTbbj(object textId)
        {
            if (textId == null) { return; }
            var projectNumberInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == textId.ToString());
            if (projectNumberInfo == null || !projectNumberInfo.IsValueChange)
            {
                return;
            }
            // Recomputes the same four-term total as KcsjSumTbbj, but here it runs first, followed
            // by its own conversion key.
            ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(46090))
              .Value =
              (from a in ProjectEditInfo.AllProjectNumberList
               where a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45994) ||
               a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(46018) ||
               a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(46042) ||
               a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(46066)
               select a).Sum(x => Helper.ToDecimal(x.Value)).ToString();

            JlCostQuotedPriceConvert(TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45724), false);

            // The first term is read as stored, because this handler does not recompute it; only
            // KcsjSumTbbj does.
            ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45970))
                .Value =
                (from a in ProjectEditInfo.AllProjectNumberList
                 where a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45850) ||
                 a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45874) ||
                 a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45898) ||
                 a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45922) ||
                 a.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45946)
                 where !string.IsNullOrEmpty(a.Value)
                 select a).Sum(x => Helper.ToDecimal(x.Value)).ToString();

            // The operands are the same as in KcsjSumTbbj in swapped order, and the sum is the
            // same.
            ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(46114)).Value =
                (Helper.ToDecimal(ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(46090)).Value)
                + Helper.ToDecimal(ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45970)).Value)).ToString();

            // Applies the same conversion key that KcsjSumTbbj uses after its grand total.
            JlCostQuotedPriceConvert(TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(45694), false);
        }
    }
}
