/*
 * Reloads default data for the primary-evaluation table in the Sj project-info view. It works in
 * one of two modes: against the live current project, which also refreshes the Word editor, or
 * against the edit-session lists, which does not.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Common;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace FileVerification.WPF.ViewModel.Areas.Sj
{
    public class ProjectInfoTextViewModel_Sj : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_Sj(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(messageBoxService, windowManager)
        {

        }

        /// <summary>
        /// Only the id "ID_PrimaryEvaluateTable_SJ" maps to a table. Any other id leaves
        /// projectTable null, and the call then does nothing.
        /// </summary>
        public void ReloadTableDefaultData(string id, bool liveUpdate = false)
        {
            ProjectTable projectTable = null;
            if(liveUpdate)
            {
                if (id == "ID_PrimaryEvaluateTable_SJ")
                {
                    projectTable = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Code == "PrimaryEvaluateTable");
                }
                if (projectTable != null)
                {
                    // Live mode takes the table and values from CurrentProjectInfo, rebuilds its
                    // defaults from the XML config, and then applies format values and validation.
                    ProjectFileManager.Instance.ReloadTableDefaultData(CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ProjectInfoList, projectTable);
                    ProjectInfoManager.SetTableFormatValue(projectTable, CurrentProjectInfo.ProjectInfoList, CurrentProjectInfo.ValidateList);
                    WordEditViewModel wordEditViewModel = GetVM<WordEditViewModel>(false);
                    // Prepares the Word table only for this table's Id, pushes the shared table
                    // cache into the view, and reloads edit info, in that order.
                    wordEditViewModel.WordEditBuss.PrepareWordTable(CurrentProjectInfo, new List<string> { projectTable.Id });
                    wordEditViewModel.WordEditView.UpdateTable(StaticObj.WordTableCache);
                    wordEditViewModel.WordEditView.ReloadEditInfo(false);
                }
            }
            else
            {
                if (id == "ID_PrimaryEvaluateTable_SJ")
                {
                    projectTable = ProjectEditInfo.AllProjectTableList.FirstOrDefault(x => x.Code == "PrimaryEvaluateTable");
                }
                if (projectTable != null)
                {
                    // Non-live mode uses the edit session's full table and number lists and leaves
                    // the Word editor untouched.
                    ProjectFileManager.Instance.ReloadTableDefaultData(CurrentProjectInfo.XElementConfig, ProjectEditInfo.AllProjectNumberList, projectTable);
                    ProjectInfoManager.SetTableFormatValue(projectTable, ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.ValidateList);
                }
            }
        }
    }
}
