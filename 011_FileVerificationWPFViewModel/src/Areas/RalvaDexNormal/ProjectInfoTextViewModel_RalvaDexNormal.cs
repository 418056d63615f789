/*
 * Subclass of the project info text view model that keeps paired numeric fields in step and
 * reloads one table's default data. Each method works either on the live project
 * (CurrentProjectInfo lists) or on the project edit data (ProjectEditInfo.AllProjectNumberList and
 * related lists), chosen by its liveUpdate flag. SetAqwmRate pairs a field named X with one named
 * X + AppConst.LiveNumberKey and derives one value from the other with a 0.9 factor.
 * ReloadTableDefaultData refreshes the "Table4_upload" table, and on the live path it also pushes
 * the result into the Word editor view.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormal
{
    public class ProjectInfoTextViewModel_RalvaDexNormal : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_RalvaDexNormal(IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(messageBoxService, windowManager)
        {
        }
        /// <summary>
        /// Finds the edited field by projectInfoId and rewrites its partner, rounding to one
        /// decimal place. Nothing happens if either field is missing.
        /// </summary>
        public void SetAqwmRate(object projectInfoId, bool liveUpdate = false)
        {
            if (liveUpdate)
            {
                if (CurrentProjectInfo.ProjectInfoList != null)
                {
                    var prjInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
                    if (prjInfo != null)
                    {
                        // When the live-number field was edited, the base field becomes its value
                        // / 0.9, e.g. 45 gives "50.0". TrimEnd with a char array strips any
                        // trailing characters that occur in the key, not only the key as a whole
                        // string.
                        if (prjInfo.WordFieldName.EndsWith(AppConst.LiveNumberKey))
                        {
                            var aqwmRateInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.TrimEnd(AppConst.LiveNumberKey.ToCharArray()));
                            if (aqwmRateInfo != null)
                            {
                                aqwmRateInfo.Value = (Helper.ToDecimal(prjInfo.Value) / 0.9m).ToString("0.0");
                            }
                        }
                        else
                        {
                            // When the base field was edited, the live-number field becomes its
                            // value * 0.9, e.g. 100 gives "90.0".
                            var aqwmRate = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName + AppConst.LiveNumberKey);
                            if (aqwmRate != null)
                            {
                                aqwmRate.Value = (Helper.ToDecimal(prjInfo.Value) * 0.9m).ToString("0.0");
                            }
                        }
                    }
                }
            }
            else
            {
                // This is the same pairing as above, applied to the project edit number list.
                var prjInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
                if (prjInfo != null)
                {
                    if (prjInfo.WordFieldName.EndsWith(AppConst.LiveNumberKey))
                    {
                        var aqwmRateInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.TrimEnd(AppConst.LiveNumberKey.ToCharArray()));
                        if (aqwmRateInfo != null)
                        {
                            aqwmRateInfo.Value = (Helper.ToDecimal(prjInfo.Value) / 0.9m).ToString("0.0");
                        }
                    }
                    else
                    {
                        var aqwmRate = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName + AppConst.LiveNumberKey);
                        if (aqwmRate != null)
                        {
                            aqwmRate.Value = (Helper.ToDecimal(prjInfo.Value) * 0.9m).ToString("0.0");
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Only ids "TyfbdkcsTable1" and "TyfbdkcsTable2" lead to a table, the one with Code
        /// "Table4_upload". Any other id, or a missing table, leaves everything unchanged.
        /// </summary>
        public void ReloadTableDefaultData(string id, bool liveUpdate = false)
        {
            ProjectTable projectTable = null;
            if (liveUpdate)
            {
                if (id == "TyfbdkcsTable1" || id == "TyfbdkcsTable2")
                {
                    projectTable = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Code == "Table4_upload");
                }
                if (projectTable != null)
                {
                    // Reloads the default data, then applies value formatting. Then the Word
                    // editor is updated from StaticObj.WordTableCache after PrepareWordTable has
                    // run for this table's id, and its edit info is reloaded.
                    ProjectFileManager.Instance.ReloadTableDefaultData(CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ProjectInfoList, projectTable);
                    ProjectInfoManager.SetTableFormatValue(projectTable, CurrentProjectInfo.ProjectInfoList, CurrentProjectInfo.ValidateList);
                    var vm = GetVM<WordEditViewModel>(false);
                    vm.WordEditBuss.PrepareWordTable(CurrentProjectInfo, new List<string>() { projectTable.Id });
                    vm.WordEditView.UpdateTable(StaticObj.WordTableCache);
                    vm.WordEditView.ReloadEditInfo(false);
                }
            }
            else
            {
                if (id == "TyfbdkcsTable1" || id == "TyfbdkcsTable2")
                {
                    projectTable = ProjectEditInfo.AllProjectTableList.FirstOrDefault(x => x.Code == "Table4_upload");
                }
                if (projectTable != null)
                {
                    // The edit path reads the config from CurrentProjectInfo but takes values and
                    // validation from ProjectEditInfo, and it does not touch the Word editor.
                    ProjectFileManager.Instance.ReloadTableDefaultData(CurrentProjectInfo.XElementConfig, ProjectEditInfo.AllProjectNumberList, projectTable);
                    ProjectInfoManager.SetTableFormatValue(projectTable, ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.ValidateList);
                }
            }
        }
    }

}
