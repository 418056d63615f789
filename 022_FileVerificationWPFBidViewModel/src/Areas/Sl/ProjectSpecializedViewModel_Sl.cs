/*
 * Adapts the project table view model's add, delete and tab-switch behaviour to tables keyed by a
 * unit code in cell "TabCell_4278" of table "TabId_3732". When the first tab is a "projectTable"
 * other than "table_zbgkzxlzz", adding opens the ConsortiumBidSelectViewModel dialog instead of
 * the base add. Deleting a row of "TabId_3732" is refused while another projectTable still holds
 * its code in an organization-code cell. On tab switch, edited codes are copied into matching
 * cells of three other tables, keeping them consistent. A selection handler also toggles whether a
 * cell in "table_fc" is required.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sl
{
    /// <summary>
    /// 专取信息列表视图模型【绍兴专属】
    /// </summary>
    public class ProjectSpecializedViewModel_Sl : ProjectSpecializedViewModel
    {
        public ProjectSpecializedViewModel_Sl(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {

        }

        /// <summary>
        /// 表格标签页添加点击
        /// </summary>
        /// <param name="param"></param>
        public override void TabPage_AddButtonClick(object param)
        {
            // With no tabs nothing happens, not even a refresh.
            if (ProjectTabList.Count > 0)
            {
                // The choice depends only on the first tab. For example, first tab Bookmark
                // "projectTable" with Code "table_hzdwzz" opens the dialog, while Code
                // "table_zbgkzxlzz" takes the base add.
                if (ProjectTabList[0].Bookmark == "projectTable" && ProjectTabList[0].Code != "table_zbgkzxlzz")
                {
                    Add(param);
                }
                else
                {
                    this.OnProjectTabAdd(param);
                }
                // Refreshes after either branch, so rows added by the dialog or by the base call
                // are shown.
                RefreshTable();
            }
        }

        /// <summary>
        ///  批量添加表格行【绍兴专属】
        /// </summary>
        /// <param name="param"></param>
        public override void TabPage_AddBulkButtonClick(object param)
        {
            if (ProjectTabList.Count > 0)
            {
                if (ProjectTabList[0].Bookmark == "projectTable" && ProjectTabList[0].Code != "table_zbgkzxlzz")
                {
                    // Bulk mode opens the same dialog with isbulk true. The other branch leaves
                    // refreshing to the base method.
                    Add(param, true);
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
            // The parameter is a serialized dictionary and must carry "tableId"; for table
            // "TabId_3732" it must also carry "rowId".
            var hastId = param.ToString().Deserialize<Dictionary<string, string>>();
            var tableId = hastId["tableId"];
            if (tableId == "TabId_3732")
            {
                // Only tables bookmarked "projectTable" are searched, and the deleted table is
                // skipped by reference below.
                var tableBookList = ProjectEditInfo.AllProjectTableList.Where(t => t.Bookmark == "projectTable");
                var deltable = tableBookList.FirstOrDefault(t => t.Id == tableId);
                // Reads the code of the row being deleted. If rowId matches no row, this throws.
                var qyName = deltable.TabRows.FirstOrDefault(a => a.RowId == hastId["rowId"]).TabRows["TabCell_4278"].Value;

                var canDel = true;
                // The canDel checks stop the outer loops as soon as one match is found. Tables
                // with null TabRows are passed over.
                foreach (var table in tableBookList)
                {
                    if (!canDel)
                    {
                        break;
                    }
                    if (table != deltable)
                    {
                        if (table.TabRows != null)
                        {
                            foreach (var rowInfo in table.TabRows)
                            {
                                if (!canDel)
                                {
                                    break;
                                }
                                foreach (var tempValue in rowInfo.TabRows)
                                {
                                    // A cell counts only if its Name is in
                                    // BaseEnv.ORGANIZATIONCODENAMES. For example, deleting code
                                    // "A" is blocked if another table has such a cell with Value
                                    // "A".
                                    if (BaseEnv.ORGANIZATIONCODENAMES.Contains(tempValue.Value.Name) && tempValue.Value.Value == qyName)
                                    {
                                        canDel = false;
                                        break;
                                    }
                                }
                            }
                        }

                    }
                }
                if (!canDel)
                {
                    MessageBoxService.Warning("该单位已在联合体分包模块列表中，需删除相关数据再进行操作");

                    // Returning here skips the base delete, so the row stays.
                    return;
                }
            }

            base.TabPage_DelButtonClick(param);
        }

        /// <summary>
        /// 添加方法
        /// </summary>
        /// <param name="param"></param>
        /// <param name="isbulk"></param>
        private void Add(object param, bool isbulk = false)
        {
            // GetNewVM gives a fresh dialog instance each time. Init receives the raw param string
            // and the bulk flag before the modal dialog is shown.
            var con = GetNewVM<ConsortiumBidSelectViewModel>(true);
            con.Init(this.ProjectEditInfo, param.ToString(), isbulk);
            WindowManager.ShowDialog(con);
        }

        /// <summary>
        /// 表格切换时，需要修改数据的表格【绍兴专属】
        /// </summary>
        public override void TableTabSwitchSave()
        {
            // Only the "TabId_3732" tab needs syncing; switching away from other tabs does
            // nothing.
            if (this.TabId == "TabId_3732")
            {
                ProjectTable deltable = ProjectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == this.TabId);
                if (deltable != null)
                {
                    // Picks rows whose code differs from OldValue. Each row is handled once,
                    // because OldValue is set to the current value at the end of the loop.
                    foreach (var item in deltable.TabRows.Where(x =>
                    x.TabRows["TabCell_4278"].Value != x.TabRows["TabCell_4278"].OldValue).ToList())
                    {
                        var oldTyshxydmValue = item.TabRows["TabCell_4278"].OldValue;
                        var tyshxydmValue = item.TabRows["TabCell_4278"].Value;
                        // For each table code only the first table with at least one row is
                        // updated. For example, changing a code "A" to "B" rewrites every
                        // TabCell_5074 equal to "A" in table_hzdwzz as "B", and likewise for
                        // table_gfxzt and table_jsy.
                        var QualificationTable = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "table_hzdwzz" && t.TabRows.Count > 0);
                        if (QualificationTable != null)
                        {
                            // ToList takes the matches before any value is changed, so rewriting
                            // the cell does not disturb the query.
                            foreach (var QualificationTable_a in QualificationTable.TabRows.Where(x => x.TabRows["TabCell_5074"].Value == oldTyshxydmValue).ToList())
                            {
                                QualificationTable_a.TabRows["TabCell_5074"].Value = tyshxydmValue;
                            }
                        }
                        var QualificationTables_SEVEN = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "table_gfxzt" && t.TabRows.Count > 0);
                        if (QualificationTables_SEVEN != null)
                        {
                            foreach (var QualificationTable_a in QualificationTables_SEVEN.TabRows.Where(x => x.TabRows["TabCell_6530"].Value == oldTyshxydmValue).ToList())
                            {
                                QualificationTable_a.TabRows["TabCell_6530"].Value = tyshxydmValue;
                            }
                        }
                        var QualificationTables_NINE = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "table_jsy" && t.TabRows.Count > 0);
                        if (QualificationTables_NINE != null)
                        {
                            foreach (var QualificationTable_a in QualificationTables_NINE.TabRows.Where(x => x.TabRows["TabCell_5622"].Value == oldTyshxydmValue).ToList())
                            {
                                QualificationTable_a.TabRows["TabCell_5622"].Value = tyshxydmValue;
                            }
                        }
                        // Setting OldValue to the current value keeps a later switch from matching
                        // the old code again; the row is picked again only after a new edit.
                        item.TabRows["TabCell_4278"].OldValue = tyshxydmValue;
                    }
                }
            }
        }

        /// <summary>
        /// 绍兴专业分包类型选择发生变化
        /// </summary>
        /// <param name="rowId"></param>
        /// <param name="selectValue"></param>
        public void ChangeZjlgcsdbZCLB(string rowId, string selectValue)
        {
            // The table is found by Id "table_fc". If it or the row is missing, nothing changes
            // and no refresh happens.
            ProjectTable tempTable = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Id == "table_fc");
            if (tempTable != null)
            {
                var row = tempTable.TabRows.FirstOrDefault(x => x.RowId == rowId);
                if (row != null)
                {
                    // Both cases clear TabCell_2866exact. Self-construction makes it required, and
                    // specialised subcontracting makes it optional; any other value leaves the
                    // cell unchanged but still refreshes.
                    switch (selectValue)
                    {
                        case "自行施工":
                            row.TabRows["TabCell_2866exact"].Value = "";
                            row.TabRows["TabCell_2866exact"].Type = "must";
                            break;
                        case "专业分包":
                            row.TabRows["TabCell_2866exact"].Value = "";
                            row.TabRows["TabCell_2866exact"].Type = "normal";
                            break;
                    }

                    this.RefreshTable(); //及时刷新列表数据
                }
            }
        }
    }
}
