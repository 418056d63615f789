/*
 * Refreshes a project table's default values from a value list chosen by liveUpdate. With
 * liveUpdate, the table is refilled from CurrentProjectInfo.ProjectInfoList and its ValidateList,
 * and the Word edit view then rebuilds the table and reloads its edit info. Without it, the table
 * is refilled from ProjectEditInfo.AllProjectNumberList and its ValidateList, and the Word view is
 * not refreshed. Each branch acts only when projectTable is not null.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.ViewModel.Areas.IxreRa
{
    public class ProjectInfoTextViewModel_IxreRa : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_IxreRa(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(messageBoxService, windowManager)
        {

        }

        public void ReloadTableDefaultData(string id, bool liveUpdate = false)
        {
            ProjectTable projectTable = null;
            if (liveUpdate)
            {
                if (projectTable != null)
                {
                    //使用数据集-刷新页面-值集合用取插件数据刷新的数据
                    ProjectFileManager.Instance.ReloadTableDefaultData(CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ProjectInfoList, projectTable);
                    ProjectInfoManager.SetTableFormatValue(projectTable, CurrentProjectInfo.ProjectInfoList, CurrentProjectInfo.ValidateList);
                    WordEditViewModel wordEditViewModel = GetVM<WordEditViewModel>(false);
                    // PrepareWordTable receives a list holding only this table's Id before the
                    // view updates from the shared StaticObj.WordTableCache.
                    wordEditViewModel.WordEditBuss.PrepareWordTable(CurrentProjectInfo, new System.Collections.Generic.List<string>() { projectTable.Id });
                    wordEditViewModel.WordEditView.UpdateTable(StaticObj.WordTableCache);
                    wordEditViewModel.WordEditView.ReloadEditInfo(false);
                }
            }
            else
            {
                if (projectTable != null)
                {
                    //使用数据集-刷新页面-值集合用取插件数据刷新的数据
                    ProjectFileManager.Instance.ReloadTableDefaultData(CurrentProjectInfo.XElementConfig, ProjectEditInfo.AllProjectNumberList, projectTable);
                    ProjectInfoManager.SetTableFormatValue(projectTable, ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.ValidateList);
                }
            }             
        }
    }
}
