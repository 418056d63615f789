/*
 * Changes the specialised-project table page so that adding rows to TabPelterixZyshegongtbzj goes
 * through a consortium bid selection dialog. Deleting a lead row is blocked while another table of
 * that bookmark still refers to its Tyshxydm code. When the user leaves the tab, each changed
 * Tyshxydm code is copied into the rows of four linked tables that hold the old code. OldValue is
 * then updated, so the same change is not copied again.
 */
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelterix
{
    /// <summary>
    /// 工程造价部分——工程项目信息表-文本类-专业工程
    /// </summary>
    public class ProjectSpecializedViewModel_Pelterix : ProjectSpecializedViewModel
    {
        public ProjectSpecializedViewModel_Pelterix(IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(messageBoxService, windowManager)
        {
        }

        public override void TabPage_AddButtonClick(object param)
        {
            // With an empty tab list the click does nothing. The choice of action depends only on
            // the first tab's Bookmark and Code.
            if (ProjectTabList.Count > 0)
            {
                if (ProjectTabList[0].Bookmark == FieldName.TabPelterixZyshegongtbzj && ProjectTabList[0].Code != FieldName.TabZhName)
                {
                    // The dialog is modal, so RefreshTable runs only after it closes. The other
                    // branch adds a normal tab row instead.
                    ChangeConsortiumBid(param, false);
                }
                else
                {
                    OnProjectTabAdd(param);
                }

                RefreshTable();
            }
           
        }

        public override void TabPage_AddBulkButtonClick(object param)
        {
            if (ProjectTabList.Count > 0)
            {
                // Same check as the single add. Here the refresh happens only after the bulk
                // dialog, and the base bulk add handles its own view.
                if (ProjectTabList[0].Bookmark == FieldName.TabPelterixZyshegongtbzj && ProjectTabList[0].Code != FieldName.TabZhName)
                {
                    ChangeConsortiumBid(param, true);
                    RefreshTable();
                    return;
                }
                base.TabPage_AddBulkButtonClick(param);
            }
        }

        public override void TabPage_DelButtonClick(object param)
        {
            // The parameter is a JSON object carrying at least tableId and rowId.
            var hastId = JsonHelper.Deserialize<System.Collections.Generic.Dictionary<string, string>>(param.ToString());
            // The tableId is compared with the bookmark constant itself, so the guard applies only
            // when the table's Id equals that constant.
            var tableId = hastId["tableId"];
            if (tableId == FieldName.TabPelterixZyshegongtbzj)
            {
                // The table being deleted from is found among all tables with that bookmark. The
                // row's Tyshxydm value becomes the code to look for elsewhere.
                var tables = ProjectEditInfo.AllProjectTableList.Where(x => x.Bookmark == FieldName.TabPelterixZyshegongtbzj);
                var t = tables.FirstOrDefault(x => x.Id == tableId);
                string currRowId = t.TabRows.FirstOrDefault(a => a.RowId == hastId["rowId"]).TabRows["Tyshxydm"].Value;

                // flag turns false on the first cell in another table whose Name is in
                // ORGANIZATIONCODENAMES and whose Value equals the deleted row's code. The breaks
                // then stop all three loops.
                bool flag = true;
                foreach (var table in tables)
                {
                    if (!flag) break;
                    if (table == t) continue;
                    if (table.TabRows == null) continue;
                    foreach (var tabRow in table.TabRows)
                    {
                        if (!flag) break;
                        foreach (var rowTab in tabRow.TabRows)
                        {
                            if (BaseEnv.ORGANIZATIONCODENAMES.Contains(rowTab.Value.Name) && rowTab.Value.Value == currRowId)
                            {
                                flag = false;
                                break;
                            }
                        }
                    }
                }
                // When a reference is found, a warning is shown and the row stays. Otherwise the
                // base class deletes it.
                if (!flag)
                {
                    MessageBoxService.Warning("联合体成员已存在次分公司下的工程造价部分，请先到次分公司下删除，再删除牵头人。");
                    return;
                }
            }
            base.TabPage_DelButtonClick(param);
        }

        /// <summary>
        /// 专业工程标段 批量设置
        /// </summary>
        private void ChangeConsortiumBid(object param, bool isBulk)
        {
            // The selection view model receives the raw parameter string and whether this is a
            // bulk add. ShowDialog blocks until the user closes it.
            var vm = GetNewVM<ConsortiumBidSelectViewModel>(true);
            vm.Init(ProjectEditInfo, param.ToString(), isBulk);
            WindowManager.ShowDialog(vm);
        }
        #region 保存前执行

        /// <summary>
        /// 失去焦点，切换标签的时候，会调用该方法，执行保存前的动作
        /// </summary>
        public override void TableTabSwitchSave()
        {
            // Only the TabPelterixZyshegongtbzj tab copies code changes on a tab switch; other
            // tabs do nothing here.
            if (TabId == FieldName.TabPelterixZyshegongtbzj)
            {
                var table = ProjectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == TabId);
                if (table != null)
                {
                    // ToList takes a snapshot of the changed rows before the loop resets OldValue,
                    // which would otherwise remove rows from the Where result while iterating. For
                    // example, a row changed from "A1" to "B2" is picked up because "B2" differs
                    // from its OldValue "A1".
                    foreach (
                        var tabRow in
                            table.TabRows.Where(x => x.TabRows["Tyshxydm"].Value != x.TabRows["Tyshxydm"].OldValue)
                                .ToList())
                    {
                        var oldTyshxydmValue = tabRow.TabRows["Tyshxydm"].OldValue;
                        var newTyshxydmValue = tabRow.TabRows["Tyshxydm"].Value;
                        // Only the first TabJinlisb table that has rows is updated. Its rows whose
                        // Tyshxydm still holds the old code get the new one.
                        var jingliTable =
                            ProjectEditInfo.AllProjectTableList.FirstOrDefault(
                                t => t.Code == FieldName.TabJinlisb && t.TabRows.Count > 0);
                        if (jingliTable != null)
                        {
                            foreach (
                            var tabRow1 in
                                jingliTable.TabRows.Where(
                                    x => x.TabRows["Tyshxydm"].Value == oldTyshxydmValue).ToList())
                            {
                                tabRow1.TabRows["Tyshxydm"].Value = newTyshxydmValue;
                            }
                        }

                        // The same replacement is applied to the first non-empty
                        // TabZhuanyezhijaishibiao table, but matched on its BiduanId column.
                        var zhuanyezhijaishibiao =
                             ProjectEditInfo.AllProjectTableList.FirstOrDefault(
                                 t => t.Code == FieldName.TabZhuanyezhijaishibiao && t.TabRows.Count > 0);
                        if (zhuanyezhijaishibiao != null)
                        {
                            foreach (
                            var tabRow2 in
                                zhuanyezhijaishibiao.TabRows.Where(
                                    x => x.TabRows["BiduanId"].Value == oldTyshxydmValue).ToList())
                            {
                                tabRow2.TabRows["BiduanId"].Value = newTyshxydmValue;
                            }
                        }

                        // In the first non-empty TabJingzizizhengshu table, the code is stored in
                        // the BidTyshxydm column.
                        var jingzizizhengshu =
                            ProjectEditInfo.AllProjectTableList.FirstOrDefault(
                                t => t.Code == FieldName.TabJingzizizhengshu && t.TabRows.Count > 0);
                        if (jingzizizhengshu != null)
                        {
                            foreach (
                            var tabRow3 in
                                jingzizizhengshu.TabRows.Where(
                                    x => x.TabRows["BidTyshxydm"].Value == oldTyshxydmValue).ToList())
                            {
                                tabRow3.TabRows["BidTyshxydm"].Value = newTyshxydmValue;
                            }
                        }

                        // The first non-empty TabChengnuoshu table also keeps the code in
                        // BiduanId.
                        var chengnuoshu =
                           ProjectEditInfo.AllProjectTableList.FirstOrDefault(
                               t => t.Code == FieldName.TabChengnuoshu && t.TabRows.Count > 0);
                        if (chengnuoshu != null)
                        {
                            foreach (
                            var tabRow4 in
                                chengnuoshu.TabRows.Where(
                                    x => x.TabRows["BiduanId"].Value == oldTyshxydmValue).ToList())
                            {
                                tabRow4.TabRows["BiduanId"].Value = newTyshxydmValue;
                            }
                        }

                        // Setting OldValue to the new code marks the change as propagated, so the next save does
                        // not copy it again.
                        tabRow.TabRows["Tyshxydm"].OldValue = newTyshxydmValue;
                    }

                }
            }
        }

        #endregion
    }
}
