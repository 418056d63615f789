/*
 * Extends the base project-info text view model with tab setup and a summing step. Init either
 * loads data at once when no tab parameter is given, or copies the tab's name and id from the
 * parameter and loads only if the tab is shown. SjSumTbbj reacts to a changed number field: it
 * totals four fixed fields, writes the total into the WORD_BM_TBBJ_PERCENT field, then calls
 * JlCostQuotedPriceConvert. The liveUpdate flag chooses the list it works on:
 * CurrentProjectInfo.ProjectInfoList or ProjectEditInfo.AllProjectNumberList.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sj
{
    public class ProjectInfoTextViewModel_Sj : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_Sj(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }

        public void Init(ProjectEditInfo projectEditInfo,
            ProjectInfoTabParam param, bool isShowSelect)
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

            // Pid takes the same value as TabId.
            Pid = param.TabId;
            // When IsShowPage is false, only the tab identity is set and no data is loaded.
            if (param.IsShowPage)
            {
                LoadData(projectEditInfo, isShowSelect);
            }
        }

        public void SjSumTbbj(object textId, bool liveUpdate = false)
        {
            // A null id ends the call with nothing changed.
            if (textId == null)
            {
                return;
            }
            ProjectNumberInfo bqhjNumberInfo;
            if (liveUpdate)
            {
                bqhjNumberInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == textId.ToString());
                // Nothing is recomputed unless a field with this id exists and reports
                // IsValueChange; ids are compared after ToString.
                if (bqhjNumberInfo == null || !bqhjNumberInfo.IsValueChange)
                {
                    return;
                }
                var numbers = CurrentProjectInfo.ProjectInfoList.Where(a => new[] { NumberInfoField.WORD_BM_ZHSTJEWC, NumberInfoField.WORD_BM_ZHSTJEBC, NumberInfoField.WORD_BBJTBBJ_WC, NumberInfoField.WORD_BBJTBBJ_BC }
                                                                  .Contains(a.WordFieldName));

                var bmjNumberInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == NumberInfoField.WORD_BM_TBBJ_PERCENT);
                // Every field whose WordFieldName is one of the four is converted with
                // Helper.ToDecimal and added; values 10, 20.5, 0 and 5 give 35.5.
                var sum = numbers.Sum(x => Helper.ToDecimal(x.Value));
                bmjNumberInfo.Value = sum.ToString();
                JlCostQuotedPriceConvert(EnumText.招标工程量清单, liveUpdate);
            }
            else
            {
                // Same steps as the live branch, applied to ProjectEditInfo.AllProjectNumberList.
                bqhjNumberInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == textId.ToString());
                if (bqhjNumberInfo == null || !bqhjNumberInfo.IsValueChange)
                {
                    return;
                }
                var numbers = ProjectEditInfo.AllProjectNumberList.Where(a => new[] { NumberInfoField.WORD_BM_ZHSTJEWC, NumberInfoField.WORD_BM_ZHSTJEBC, NumberInfoField.WORD_BBJTBBJ_WC, NumberInfoField.WORD_BBJTBBJ_BC }
                                         .Contains(a.WordFieldName));

                var bmNumber = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == NumberInfoField.WORD_BM_TBBJ_PERCENT);
                var sum = numbers.Sum(x => Helper.ToDecimal(x.Value));
                bmNumber.Value = sum.ToString();
                JlCostQuotedPriceConvert(EnumText.招标工程量清单, liveUpdate);
            }
        }
    }
}
