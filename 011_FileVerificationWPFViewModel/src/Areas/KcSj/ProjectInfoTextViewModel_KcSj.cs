/*
 * Reloads the default data of the project-info table whose Code is BaseInfo_xh, when the field
 * "产品型号" changes. Its format values are reapplied as well. Live updates work on the current
 * project's lists and also refresh the Word editor. Other updates work on the edit-session lists.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Model;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.KcSj
{
    public class ProjectInfoTextViewModel_KcSj : ProjectInfoTextViewModel
    {
        public ProjectInfoTextViewModel_KcSj(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }

        public void ReloadTableDefaultData(string id, bool liveUpdate = false)
        {
            ProjectTable table = null;
            if (liveUpdate)
            {
                // Only the "产品型号" id picks a table. Any other id leaves table null, and nothing
                // happens.
                if (id == "产品型号")
                {
                    table = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Code == "BaseInfo_xh");
                }
                if (table != null)
                {
                    ProjectFileManager.Instance.ReloadTableDefaultData(CurrentProjectInfo.XElementConfig, CurrentProjectInfo.ProjectInfoList, table);
                    ProjectInfoManager.SetTableFormatValue(table, CurrentProjectInfo.ProjectInfoList, CurrentProjectInfo.ValidateList);

                    // After a live update, the Word table for this one table id is rebuilt from
                    // the project. The Word view is then refreshed from the shared WordTableCache,
                    // in that order.
                    var wordEditViewModel = GetVM<WordEditViewModel>(false);
                    wordEditViewModel.WordEditBuss.PrepareWordTable(CurrentProjectInfo, new List<string>() { table.Id });
                    wordEditViewModel.WordEditView.UpdateTable(ViewModelBase.Common.StaticObj.WordTableCache);
                    wordEditViewModel.WordEditView.ReloadEditInfo(false);
                }
            }
            else
            {
                if (id == "产品型号")
                {
                    table = ProjectEditInfo.AllProjectTableList.FirstOrDefault(x => x.Code == "BaseInfo_xh");
                }
                if (table != null)
                {
                    // Without a live update, the defaults and format values come from the
                    // ProjectEditInfo lists. No Word view is refreshed.
                    ProjectFileManager.Instance.ReloadTableDefaultData(CurrentProjectInfo.XElementConfig, ProjectEditInfo.AllProjectNumberList, table);
                    ProjectInfoManager.SetTableFormatValue(table, ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.ValidateList);
                }
            }

        }
    }
}
