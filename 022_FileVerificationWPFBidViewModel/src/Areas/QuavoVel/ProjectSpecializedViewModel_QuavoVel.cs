/*
 * Quavo-specific handling for tabular project sections, centred on consortium-bidder tables
 * identified by the APPTableBookMarkName bookmark. Add actions on such a table open a
 * ConsortiumBidSelectViewModel dialog instead of the base add logic. Deleting a row from the
 * bookmark table is refused when another table under that bookmark references the row's bidder
 * value through an organization-code cell. When the tab is switched away from, TableTabSwitchSave
 * copies renamed bidder values into the 联合体成员 column of three dependent tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Common;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase;
using FileVerification.Model;
using System.Windows;

namespace FileVerification.WPF.Bid.ViewModel.Areas.QuavoVel
{
    public class ProjectSpecializedViewModel_QuavoVel : ProjectSpecializedViewModel
    {
        public ProjectSpecializedViewModel_QuavoVel(IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// 新增单个表格
        /// </summary>
        /// <param name="param"></param>
        public override void TabPage_AddButtonClick(object param)
        {
            // Only the first entry of ProjectTabList decides the route, and an empty list does
            // nothing. For a single add, RefreshTable runs after either route.
            if (ProjectTabList.Count > 0)
            {
                if (ProjectTabList[0].Bookmark == ConstStr.APPTableBookMarkName && ProjectTabList[0].Code != "投标人汇总")
                {
                    Gz_ConsortiumAdd(param, false);
                }
                else
                {
                    OnProjectTabAdd(param);
                }
                RefreshTable();
            }
        }

        /// <summary>
        /// 新增多个表格
        /// </summary>
        /// <param name="param"></param>
        public override void TabPage_AddBulkButtonClick(object param)
        {
            // Unlike the single add, RefreshTable is called here only after the dialog route; the
            // base bulk add is called without it.
            if (ProjectTabList.Count > 0)
            {
                if (ProjectTabList[0].Bookmark == ConstStr.APPTableBookMarkName && ProjectTabList[0].Code != "投标人汇总")
                {
                    Gz_ConsortiumAdd(param, true);
                    RefreshTable();
                }
                else
                {
                    base.TabPage_AddBulkButtonClick(param);
                }
            }
        }

        /// <summary>
        /// 删除单个章节
        /// </summary>
        /// <param name="param"></param>
        public override void TabPage_DelButtonClick(object param)
        {
            // The parameter must be JSON holding "tableId" and "rowId". A missing key throws
            // KeyNotFoundException.
            var hastId = JsonHelper.Deserialize<Dictionary<string, string>>(param.ToString());
            string tableId = hastId["tableId"];
            // The reference check runs only when tableId equals the bookmark constant; every other
            // table goes straight to the base deletion.
            if (tableId == ConstStr.APPTableBookMarkName)
            {
                //1.先判断是联合体投标人
                var query = ProjectEditInfo.AllProjectTableList.Where(t => t.Bookmark == ConstStr.APPTableBookMarkName);

                var allTable = query.FirstOrDefault(t => t.Id == tableId);

                // This is the 投标人 value of the row being deleted, and it is the value searched for
                // in the other tables.
                var allThiss = allTable.TabRows.FirstOrDefault(a => a.RowId == hastId["rowId"]).TabRows["投标人"].Value;

                // flag stays true while no reference has been found. On the first match it becomes
                // false, and each enclosing loop checks it and breaks out.
                bool flag = true;

                foreach (var table in query)
                {
                    if (!flag)
                        break;

                    if (table != allTable)
                    {
                        if (table.TabRows != null)
                        {
                            foreach (var tableRowInfo in table.TabRows)
                            {
                                if (!flag)
                                    break;

                                foreach (var tabr in tableRowInfo.TabRows)
                                {
                                    // Only cells whose Name is in BaseEnv.ORGANIZATIONCODENAMES
                                    // count. For example, another table's row holding such a cell
                                    // with value equal to allThiss blocks the delete.
                                    if (BaseEnv.ORGANIZATIONCODENAMES.Contains(tabr.Value.Name) && tabr.Value.Value == allThiss)
                                    {
                                        flag = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // A warning is shown and the method returns, so the row stays. Without a
                // reference, the base deletion runs.
                if (!flag)
                {
                    MessageBoxService.Warning("存在引用关系，无法删除");
                    return;
                }
            }
            base.TabPage_DelButtonClick(param);
        }

        private void Gz_ConsortiumAdd(object param, bool isbulk)
        {
            // GetNewVM(true) yields a dialog model that receives the raw param string and the bulk
            // flag. ShowDialog is modal, so the callers' RefreshTable runs after it closes.
            var vm = GetNewVM<ConsortiumBidSelectViewModel>(true);
            vm.Init(ProjectEditInfo, param.ToString(), isbulk);
            WindowManager.ShowDialog(vm);
        }

        public override void TableTabSwitchSave()
        {
            // Propagation happens only for the consortium bookmark tab, and only if a table with
            // that Id exists.
            if (base.TabId == ConstStr.APPTableBookMarkName)
            {
                //如果是联合体投标人 投标人汇总 需要同步修改汇总
                var allZJB = ProjectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == TabId);
                if (allZJB != null)
                {
                    // Rows whose 投标人 Value differs from OldValue are collected with ToList before
                    // editing. For example, renaming "A" to "B" turns every 联合体成员 cell equal to
                    // "A" in the three tables into "B".
                    foreach (var item in allZJB.TabRows.Where(x => x.TabRows["投标人"].Value != x.TabRows["投标人"].OldValue).ToList())
                    {
                        var oldValue = item.TabRows["投标人"].OldValue;
                        string value = item.TabRows["投标人"].Value;
                        //投标人 成员表格
                        var cyTable = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "投标人组成表" && t.TabRows.Count > 0);
                        if (cyTable != null)
                        {
                            foreach (var tableRowInfo in cyTable.TabRows.Where(x => x.TabRows["联合体成员"].Value == oldValue).ToList())
                            {
                                tableRowInfo.TabRows["联合体成员"].Value = value;
                            }
                        }
                        //分专业联合体报价情况表
                        var zyTable = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "分专业联合体成员报价情况表" && t.TabRows.Count > 0);
                        if (zyTable != null)
                        {
                            foreach (var tableRowInfo in zyTable.TabRows.Where(x => x.TabRows["联合体成员"].Value == oldValue).ToList())
                            {
                                tableRowInfo.TabRows["联合体成员"].Value = value;
                            }
                        }
                        //联合体报价情况汇总表
                        var hzTable = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "联合体成员报价情况汇总表" && t.TabRows.Count > 0);
                        if (hzTable != null)
                        {
                            foreach (var tableRowInfo in hzTable.TabRows.Where(x => x.TabRows["联合体成员"].Value == oldValue).ToList())
                            {
                                tableRowInfo.TabRows["联合体成员"].Value = value;
                            }
                        }
                    }
                }
            }
        }
    }
}
