/*
 * Responds to a dropdown change in one specialized-project table by resetting cell "6" of the
 * affected row and then redrawing the tables. On "是" the cell's value is cleared and its type
 * becomes "line"; on "否" both are cleared. The constructor only passes its services to the base
 * view model.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Model;
using System;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.Pelterix
{
    public class ProjectSpecializedViewModel_Pelterix : ProjectSpecializedViewModel
    {
        public ProjectSpecializedViewModel_Pelterix(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        { }

        /// <summary>
        /// 专项表格下拉选项发生改变后导致的其它表格变化
        /// </summary>
        public override void ZcjzsLevelChanged(string rowId, string selectValue)
        {

            // The table is found by a fixed Id; if no table has that Id, the method does nothing.
            ProjectTable projectTable = this._projectEditInfo.AllProjectTableList.FirstOrDefault(x => x.Id == "b67ae290-0d8a-4346-986a-bb3fb4a3c31f");
            if (projectTable != null)
            {
                ProjectSpecializedRowInfo projectSpecializedRowInfo = projectTable.TabRows.FirstOrDefault(x => x.RowId == rowId);
                if (projectSpecializedRowInfo != null)
                {
                    // Any other selection leaves cell "6" as it is, but the table still refreshes.
                    if (selectValue == "否")
                    {
                        projectSpecializedRowInfo.TabRows["6"].Value = "";
                        projectSpecializedRowInfo.TabRows["6"].Type = "";
                    }
                    else if (selectValue == "是")
                    {
                        projectSpecializedRowInfo.TabRows["6"].Value = "";
                        projectSpecializedRowInfo.TabRows["6"].Type = "line";
                    }
                    // Runs only when both the table and the row were found.
                    RefreshTable();
                }
            }
        }
    }
}
