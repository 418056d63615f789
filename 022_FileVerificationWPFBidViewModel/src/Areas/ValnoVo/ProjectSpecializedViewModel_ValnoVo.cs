/*
 * Customizes project tab editing for this area by overriding the add, bulk add, delete and
 * tab-switch save handlers. When the first tab is a "顺序" table whose Code is not "NotTys", adding
 * opens a bidder-selection dialog; otherwise it falls back to the normal add path. Deleting a row
 * of table "3732" is refused if that row's column-1 value appears in an organization-code cell of
 * another "顺序" table. Saving table "3732" carries each changed column-1 value into the matching
 * cells of the GSJH, FZR, QTR and BIPP tables. Every handler reads or changes the shared
 * ProjectEditInfo.AllProjectTableList.
 */
namespace FileVerification.WPF.Bid.ViewModel.Areas.ValnoVo
{
    using Caliburn.Micro;
    using FileVerification.Business.Interface;
    using FileVerification.Common;
    using FileVerification.EnvironmentUtil.BaseEnv;
    using FileVerification.Model;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    ///  水利 专属ViewModel
    /// </summary>
    /// <seealso cref="FileVerification.WPF.Bid.ViewModel.ProjectSpecializedViewModel" />
    public class ProjectSpecializedViewModel_ValnoVo : ProjectSpecializedViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectSpecializedViewModel_ValnoVo"/> class.
        /// </summary>
        /// <param name="messageBoxService">The message box service.</param>
        /// <param name="windowManager">The window manager.</param>
        public ProjectSpecializedViewModel_ValnoVo(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// Adds the tab 的按钮. 此处判断是否添加联合体排序行，如果是投标项目表且已存在联合体排序行，则提示不允许添加联合体
        /// </summary>
        /// <param name="param">与此同时列表传递的参数.</param>
        public override void TabPage_AddButtonClick(object param)
        {
            // With no tabs the click does nothing, not even a refresh.
            if (ProjectTabList.Count > 0)
            {
                // Only the first tab decides the route, whichever tab the user is on.
                if (ProjectTabList[0].Bookmark == "顺序" && ProjectTabList[0].Code != "NotTys")
                {
                    //选择投标单位
                    ConsortiumBidSelect(param, false);
                }
                else
                {
                    //投标项目表
                    OnProjectTabAdd(param);
                }
                // The refresh runs after either branch, so rows added by the dialog or by
                // OnProjectTabAdd show up.
                RefreshTable();
            }
        }

        /// <summary>
        /// Adds the tab page bulk button click.
        /// </summary>
        /// <param name="param">与此同时列表传递的参数.</param>
        public override void TabPage_AddBulkButtonClick(object param)
        {
            if (ProjectTabList.Count > 0)
            {
                // Same test as the single add; only the bulk flag passed to the dialog differs.
                if (ProjectTabList[0].Bookmark == "顺序" && ProjectTabList[0].Code != "NotTys")
                {
                    //选择投标单位
                    ConsortiumBidSelect(param, true);
                    RefreshTable();
                    // Returning here skips the base bulk add, so the new rows come only from the
                    // dialog.
                    return;
                }
                // For any other first tab the base handler does the bulk add; no refresh is called
                // here.
                base.TabPage_AddBulkButtonClick(param);
            }
        }

        /// <summary>
        /// Shared by both add handlers; isBulk is the only difference between them.
        /// </summary>
        private void ConsortiumBidSelect(object param, bool isBulk)
        {
            var m = GetNewVM<ConsortiumBidSelectViewModel>(true);
            // Init runs before ShowDialog, so the dialog opens already holding the project data,
            // the raw parameter string and the bulk flag.
            m.Init(ProjectEditInfo, param.ToString(), isBulk);
            // ShowDialog is modal, so the caller's RefreshTable runs only after the dialog closes.
            WindowManager.ShowDialog(m);
        }

        /// <summary>
        /// Deletes the tab的按钮 此处判断是否删除投标项目表，如果已删除排序行，则提示不允许删除投标项目表
        /// </summary>
        /// <param name="param">与此同时列表传递的参数.</param>
        public override void TabPage_DelButtonClick(object param)
        {
            var hastId = JsonHelper.Deserialize<Dictionary<string, string>>(param.ToString());
            // The parameter must be JSON carrying "tableId" and, for table 3732, "rowId"; a
            // missing key throws.
            var tableId = hastId["tableId"];
            // Only table "3732" gets the reference check; deletes from other tables go straight to
            // the base handler.
            if (tableId == "3732")
            {
                // The query is lazy and is evaluated again by the foreach below.
                var list = ProjectEditInfo.AllProjectTableList.Where(t => t.Bookmark == "顺序");
                // entity is the table the row is being deleted from, looked up among the "顺序"
                // tables by its id.
                var entity = list.FirstOrDefault(t => t.Id == tableId);
                // dm is the column-1 value of the row being deleted; it is the value searched for
                // in the other tables.
                var dm = entity.TabRows.FirstOrDefault(a => a.RowId == hastId["rowId"]).TabRows["水利项目投标信息表-2-11-A-j-row-3-column-1"].Value;
                var canDelete = true;
                // Example: the row holds X in column-1, and another "顺序" table has a cell whose
                // Name is in ORGANIZATIONCODENAMES with value X; canDelete becomes false and the
                // warning is shown.
                foreach (var item in list)
                {
                    if (!canDelete)
                        break;
                    // The table being deleted from is skipped, so its own cells never block the
                    // delete; tables with null rows are skipped too.
                    if (item != entity && item.TabRows != null)
                    {
                        foreach (var row in item.TabRows)
                        {
                            // Both loops stop as soon as one match is found.
                            if (!canDelete)
                                break;
                            foreach (var td in row.TabRows)
                            {
                                if (BaseEnv.ORGANIZATIONCODENAMES.Contains(td.Value.Name) && td.Value.Value == dm)
                                {
                                    canDelete = false;
                                    break;
                                }
                            }
                        }
                    }
                }
                // Returning here means the base delete is never called, so nothing is removed.
                if (!canDelete)
                {
                    MessageBoxService.Warning("已存在相关表格数据，不可删除!");
                    return;
                }
            }
            base.TabPage_DelButtonClick(param);
        }

        /// <summary>
        /// Tables the tab switch save.
        /// </summary>
        public override void TableTabSwitchSave()
        {
            // Only the tab with id "3732" propagates changes; saves on other tabs do nothing here.
            if (TabId == "3732")
            {
                //排序表
                var table = ProjectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == TabId);
                if (table != null)
                {
                    // A row counts as changed when column-1 Value differs from OldValue. Example:
                    // OldValue A and Value B rewrite every dependent cell holding A to B.
                    foreach (var item in table.TabRows.Where(x => x.TabRows["水利项目投标信息表-2-11-A-j-row-3-column-1"].Value != x.TabRows["水利项目投标信息表-2-11-A-j-row-3-column-1"].OldValue).ToList())
                    {
                        //相关投标人表对应值修改
                        var oldTyshxydmValue = item.TabRows["水利项目投标信息表-2-11-A-j-row-3-column-1"].OldValue;
                        var tyshxydmValue = item.TabRows["水利项目投标信息表-2-11-A-j-row-3-column-1"].Value;
                        // Only the first GSJH table that has rows is updated; tables with no rows
                        // are passed over.
                        var tableGSJH = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "GSJH" && t.TabRows.Count > 0);
                        if (tableGSJH != null)
                        {
                            // The dependent column differs per table: column-6 in GSJH, column-8
                            // in FZR, column-14 in QTR and column-16 in BIPP.
                            foreach (var tr in tableGSJH.TabRows.Where(x => x.TabRows["水利项目投标信息表-2-11-A-j-row-3-column-6"].Value == oldTyshxydmValue).ToList())
                            {
                                tr.TabRows["水利项目投标信息表-2-11-A-j-row-3-column-6"].Value = tyshxydmValue;
                            }
                        }
                        // Same carry-over for FZR, matched on column-8.
                        var tableFZR = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "FZR" && t.TabRows.Count > 0);
                        if (tableFZR != null)
                        {
                            foreach (var tr in tableFZR.TabRows.Where(x => x.TabRows["水利项目投标信息表-2-11-A-j-row-3-column-8"].Value == oldTyshxydmValue).ToList())
                            {
                                tr.TabRows["水利项目投标信息表-2-11-A-j-row-3-column-8"].Value = tyshxydmValue;
                            }
                        }
                        // Same carry-over for QTR, matched on column-14.
                        var tableQTR = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "QTR" && t.TabRows.Count > 0);
                        if (tableQTR != null)
                        {
                            foreach (var tr in tableQTR.TabRows.Where(x => x.TabRows["水利项目投标信息表-2-11-A-j-row-3-column-14"].Value == oldTyshxydmValue).ToList())
                            {
                                tr.TabRows["水利项目投标信息表-2-11-A-j-row-3-column-14"].Value = tyshxydmValue;
                            }
                        }
                        // Same carry-over for BIPP, matched on column-16.
                        var tableBIPP = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "BIPP" && t.TabRows.Count > 0);
                        if (tableBIPP != null)
                        {
                            foreach (var tr in tableBIPP.TabRows.Where(x => x.TabRows["水利项目投标信息表-2-11-A-j-row-3-column-16"].Value == oldTyshxydmValue).ToList())
                            {
                                tr.TabRows["水利项目投标信息表-2-11-A-j-row-3-column-16"].Value = tyshxydmValue;
                            }
                        }
                        // Setting OldValue to the current value means the next save sees no
                        // change, so the carry-over is not repeated.
                        item.TabRows["水利项目投标信息表-2-11-A-j-row-3-column-1"].OldValue = tyshxydmValue;
                    }
                }
            }
        }
    }
}
