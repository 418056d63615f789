/*
 * Adjusts the row editor when a row's level selection changes: the row's cell "2" is emptied and
 * either disabled or marked required, depending on the chosen value, and the table is redrawn.
 */
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Model;

namespace FileVerification.WPF.ViewModel.Areas.TalnoVia
{
    public class ProjectSpecializedViewModel_TalnoVia : ProjectSpecializedViewModel
    {
        public ProjectSpecializedViewModel_TalnoVia(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }
        public override void ZcjzsLevelChanged(string rowId, string selectValue)
        {
            // Only the table with Id "6" is affected; if it or the row is missing, nothing changes
            // and no refresh happens.
            var row = this._projectEditInfo.AllProjectTableList.FirstOrDefault(x => x.Id == "6");
            if (row != null)
            {
                var row2 = row.TabRows.FirstOrDefault(x => x.RowId == rowId);
                if (row2 != null)
                {
                    if (selectValue == "无")
                    {
                        //清空数值
                        row2.TabRows["2"].Value = "";
                        row2.TabRows["2"].Type = "disabled";
                    }else if (selectValue == "LEVEL_REQUIRED_VALUE")
                    {
                        // The value is cleared here as well, so the now-required cell must be
                        // filled in anew.
                        row2.TabRows["2"].Value = "";
                        row2.TabRows["2"].Type = "required";
                        
                    }
                    // This also runs for any other selectValue, where cell "2" is left unchanged.
                    RefreshTable();
                }
            }
        }
    }
}
