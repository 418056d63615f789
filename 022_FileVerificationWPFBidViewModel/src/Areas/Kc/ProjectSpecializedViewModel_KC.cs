/*
 * Extends the specialized-volume view model to handle consortium member data across linked tables.
 * When the first tab is bookmarked "project_2" and is not the "U_Table_37_table_t" table, add and
 * bulk-add open a consortium selection dialog instead of the normal add. Deleting a row from
 * "project_1" is refused if its "row_code" value appears in an organization-code field of another
 * "project_2" table. On tab switch, edited "project_1" codes are copied into three other tables so
 * their references follow the new value.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Common;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Kc
{
    /// <summary>
    /// 专业分册KC
    /// </summary>
    public class ProjectSpecializedViewModel_Kc : ProjectSpecializedViewModel
    {
        public ProjectSpecializedViewModel_Kc(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// Single add: the consortium dialog opens with isBulk false; any other table uses
        /// OnProjectTabAdd. Both paths refresh afterwards, and nothing happens when there are no
        /// tabs.
        /// </summary>
        public override void TabPage_AddButtonClick(object param)
        {
            if (ProjectTabList.Count > 0)
            {
                // Only the first tab decides the branch, so a table list whose first entry differs
                // takes the ordinary add path.
                if (ProjectTabList[0].Bookmark == "project_2" && ProjectTabList[0].Code != "U_Table_37_table_t")
                {
                    this.BulkAddTable(param, false);
                }
                else
                {
                    OnProjectTabAdd(param);
                }
                RefreshTable();
            }
        }
        /// <summary>
        /// Unlike single add, only the consortium branch refreshes here; the base bulk add is left
        /// to handle its own refresh.
        /// </summary>
        public override void TabPage_AddBulkButtonClick(object param)
        {
            if (ProjectTabList.Count > 0)
            {
                if (ProjectTabList[0].Bookmark == "project_2" && ProjectTabList[0].Code != "U_Table_37_table_t")
                {
                    this.BulkAddTable(param, true);
                    RefreshTable();
                }
                else
                {
                    base.TabPage_AddBulkButtonClick(param);
                }
            }
        }
        /// <summary>
        /// 表格删除
        /// </summary>
        /// <param name="param"></param>
        public override void TabPage_DelButtonClick(object param)
        {
            // The param is a JSON object that must hold "tableId" and "rowId" keys; a missing key
            // throws from the dictionary indexer.
            var hastId = JsonHelper.Deserialize<Dictionary<string, string>>(param.ToString());
            var tableId = hastId["tableId"];
            // Only deletions from "project_1" are checked; other tables go straight to the base
            // delete.
            if (tableId == "project_1")
            {
                // The query is deferred, so it is evaluated again by FirstOrDefault and by the
                // foreach below.
                var samaTables = ProjectEditInfo.AllProjectTableList.Where(t => t.Bookmark == "project_2");
                ProjectTable delTable = samaTables.FirstOrDefault(t => t.Id == tableId);
                // The deleted row's "row_code" value is the code searched for in the other tables.
                var value = delTable.TabRows.FirstOrDefault(a => a.RowId == hastId["rowId"])
                     .TabRows["row_code"].Value;
                // The flag becomes false on the first match, and the checks at each loop level
                // then stop the remaining scanning.
                var result = true;
                foreach (var item in samaTables)
                {
                    if (result == false)
                    {
                        break;
                    }
                    if (item != delTable && item.TabRows != null)
                    {
                        foreach (var row in item.TabRows)
                        {
                            if (result == false)
                            {
                                break;
                            }
                            foreach (var data in row.TabRows)
                            {
                                // Only cells whose Name is listed in BaseEnv.ORGANIZATIONCODENAMES
                                // are compared, so a matching value in another column does not
                                // block the delete.
                                if (BaseEnv.ORGANIZATIONCODENAMES.Contains(data.Value.Name))
                                {
                                    if (data.Value.Value == value)
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                if (result == false)
                {
                    MessageBoxService.Warning("使用了与联合体协议书相同组织机构代码的不允许删除！");
                    return;
                }
            }
            // Reached when the table is not "project_1" or no match was found.
            base.TabPage_DelButtonClick(param);
        }
        /// <summary>
        /// 联合体成员选择
        /// </summary>
        /// <param name="param"></param>
        /// <param name="isBulk"></param>
        private void BulkAddTable(object param, bool isBulk)
        {
            // The dialog receives the whole edit info and the raw param string, and does its own
            // adding; ShowDialog blocks until it closes.
            var selectVM = GetNewVM<ConsortiumBidSelectViewModel>(true);
            selectVM.Init(ProjectEditInfo, param.ToString(), isBulk);
            WindowManager.ShowDialog(selectVM, null, null);
        }
        /// <summary>
        /// 页签切换保存后续操作
        /// </summary>
        public override void TableTabSwitchSave()
        {
            // Runs only when the tab being left is "project_1".
            if (TabId == "project_1")
            {
                ProjectTable proTable = ProjectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == this.TabId);
                if (proTable != null)
                {
                    // A row counts as edited when "row_code" Value differs from OldValue. For
                    // example, OldValue "A" and Value "B" turns every "A" in the three linked
                    // columns below into "B".
                    var dels = proTable.TabRows.Where(x => x.TabRows["row_code"].Value != x.TabRows["row_code"].OldValue).ToList();
                    foreach (var del in dels)
                    {
                        var oldTyshxydmValue = del.TabRows["row_code"].OldValue;
                        var newValue = del.TabRows["row_code"].Value;
                        // Only the first table with this code that has rows is updated. The same
                        // pattern is used for U_Table_19 with "row_code_4" and for U_Table_22 with
                        // "row_code_5".
                        var delFirstTabRows = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "U_Table_37_table_t" && t.TabRows.Count > 0);
                        if (delFirstTabRows != null)
                        {
                            foreach (var firstItem in delFirstTabRows.TabRows.Where(x => x.TabRows["row_code_1"].Value == oldTyshxydmValue).ToList())
                            {
                                firstItem.TabRows["row_code_1"].Value = newValue;
                            }
                        }
                        var delSecondTabRows = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "U_Table_19_table_t" && t.TabRows.Count > 0);
                        if (delSecondTabRows != null)
                        {
                            foreach (var secondItem in delSecondTabRows.TabRows.Where(x => x.TabRows["row_code_4"].Value == oldTyshxydmValue).ToList())
                            {
                                secondItem.TabRows["row_code_4"].Value = newValue;
                            }
                        }
                        var delThirdTabRows = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "U_Table_22_table_t" && t.TabRows.Count > 0);
                        if (delThirdTabRows != null)
                        {
                            foreach (var thirdItem in delThirdTabRows.TabRows.Where(x => x.TabRows["row_code_5"].Value == oldTyshxydmValue).ToList())
                            {
                                thirdItem.TabRows["row_code_5"].Value = newValue;
                            }
                        }
                        // Setting OldValue to the current value ends this row's propagation.
                        del.TabRows["row_code"].OldValue = newValue;
                    }
                }
            }
        }
    }
}
