/*
 * Keeps linked tables of a bid-document project consistent as the user adds, deletes and edits
 * rows. The add and bulk-add handlers look at the first tab in ProjectTabList and, for three
 * bookmark groups, open a selection dialog instead of the default add. The delete handler blocks
 * removal of a row whose key cell value is still referenced by another table in the same bookmark
 * group. The tab-switch save pushes renamed key values into dependent tables found by Code, and a
 * selection handler changes a cell's Type when a category is picked.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa
{
    /// <summary>
    /// 工程施工_建筑市发证质
    /// </summary>
    public class ProjectSpecializedViewModel_IxreRa : ProjectSpecializedViewModel
    {
        /// <summary>
        ///  重写父类构造
        /// </summary>
        public ProjectSpecializedViewModel_IxreRa(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// 重写父类方法 TabPage_AddButtonClick
        /// </summary>
        /// <returns></returns>
        public override void TabPage_AddButtonClick(object param)
        {
            // With no tabs loaded the click does nothing at all, not even a refresh.
            if (ProjectTabList.Count > 0)
            {
                // Only the first tab decides the branch; a tab with this bookmark but exactly this
                // Code fails the test and takes the default add below.
                if (ProjectTabList[0].Bookmark == "xm_012_rl_lhttbqk" && ProjectTabList[0].Code != "2001030190") //联合体投标情况表
                {
                    ConsortiumBidSelectViewModel viewModel = GetNewVM<ConsortiumBidSelectViewModel>(true);
                    // The third argument is false here and true in the bulk handler; that flag is
                    // the only difference between the two calls.
                    viewModel.Init(ProjectEditInfo, param.ToString(), false);
                    WindowManager.ShowDialog(viewModel);
                }
                else if (ProjectTabList[0].Bookmark == "x_type_dlrf" && ProjectTabList[0].Code != "2001030A") //代理人员及其主要业绩_多选按钮
                {
                    ParentChildTableSelectViewModel viewModel = GetNewVM<ParentChildTableSelectViewModel>(true);
                    // The table id and cell key passed here are the same pair that the delete
                    // check for x_khjbzhxx reads, so rows picked in this dialog are the ones that
                    // check later protects.
                    viewModel.Init(ProjectEditInfo, param.ToString(), false, "x_khjbzhxx", "28ad97db-cb3f-40b6-8004-4b3fe30c2d74", "x_type_dlrf");
                    WindowManager.ShowDialog(viewModel);
                }
                else if (ProjectTabList[0].Bookmark == "x_title_sgdw" && ProjectTabList[0].Code != "2001030112")
                {
                    ParentChildTableSelectViewModel viewModel = GetNewVM<ParentChildTableSelectViewModel>(true);
                    // Same pattern as above, using the table id and cell key that the x_shjlqk
                    // delete check reads.
                    viewModel.Init(ProjectEditInfo, param.ToString(), false, "x_shjlqk", "183b018b-5e8b-4fe8-8b72-c3f53116e7f5", "x_title_sgdw");
                    WindowManager.ShowDialog(viewModel);
                }
                else
                {
                    // Every other bookmark, and each excluded Code, uses the shared default add.
                    OnProjectTabAdd(param);
                }
                // RefreshTable runs after whichever branch was taken, including the default add,
                // so the grid shows the dialog's result or the new row.
                RefreshTable();
            }
        }

        /// <summary>
        /// 重写父类方法 TabPage_AddBulkButtonClick
        /// </summary>
        /// <returns></returns>
        public override void TabPage_AddBulkButtonClick(object param)
        {
            // Same empty-list guard as the single add: no tabs means no action.
            if (ProjectTabList.Count > 0)
            {
                if (ProjectTabList[0].Bookmark == "xm_012_rl_lhttbqk" && ProjectTabList[0].Code != "2001030190") //联合体投标情况表
                {
                    ConsortiumBidSelectViewModel viewModel = GetNewVM<ConsortiumBidSelectViewModel>(true);
                    viewModel.Init(ProjectEditInfo, param.ToString(), true);
                    WindowManager.ShowDialog(viewModel);
                    // ShowDialog is modal, so the refresh runs only after the user closes the
                    // dialog.
                    RefreshTable();
                }
                else if (ProjectTabList[0].Bookmark == "x_type_dlrf" && ProjectTabList[0].Code != "2001030A") //代理人员及其主要业绩_多选按钮
                {
                    ParentChildTableSelectViewModel viewModel = GetNewVM<ParentChildTableSelectViewModel>(true);
                    viewModel.Init(ProjectEditInfo, param.ToString(), true, "x_khjbzhxx", "28ad97db-cb3f-40b6-8004-4b3fe30c2d74", "x_type_dlrf");
                    WindowManager.ShowDialog(viewModel);
                    RefreshTable();
                }
                else if (ProjectTabList[0].Bookmark == "x_title_sgdw" && ProjectTabList[0].Code != "2001030112")
                {
                    ParentChildTableSelectViewModel viewModel = GetNewVM<ParentChildTableSelectViewModel>(true);
                    // Like the other two bookmarks, this one passes true from the bulk button, and
                    // RefreshTable follows the dialog.
                    viewModel.Init(ProjectEditInfo, param.ToString(), true, "x_shjlqk", "183b018b-5e8b-4fe8-8b72-c3f53116e7f5", "x_title_sgdw");
                    WindowManager.ShowDialog(viewModel);
                    RefreshTable();
                }
                else
                {
                    // The fallback goes to the base bulk handler, and no RefreshTable is called
                    // from this class on that path.
                    base.TabPage_AddBulkButtonClick(param);
                }
            }
        }

        /// <summary>
        /// 重写父类方法 TabPage_DelButtonClick
        /// </summary>
        /// <returns></returns>
        public override void TabPage_DelButtonClick(object param)
        {
            // param is expected to be a JSON object holding at least tableId and rowId; a missing
            // key makes the dictionary indexer throw KeyNotFoundException before any check runs.
            var param1 = JsonHelper.Deserialize<Dictionary<string, string>>(param.ToString());
            var tableId = param1["tableId"];

            // 投标单位基本情况表：数据被同类表引用时不允许删除
            if (tableId == "x_tbdw")
            {
                // curTable is looked up inside the bookmark group, and the scan below skips it, so
                // only the other tables of that group are searched for references.
                var tb = ProjectEditInfo.AllProjectTableList.Where(t => t.Bookmark == "xm_012_rl_lhttbqk");
                var curTable = tb.FirstOrDefault(t => t.Id == tableId);
                var curRowId = curTable.TabRows.FirstOrDefault(a => a.RowId == param1["rowId"]);
                // The deleted row's value in this cell is the key compared against the other
                // tables, e.g. a row holding "A" is blocked if any other table in the group has a
                // matching cell containing "A".
                var curTabRowTyshxydm = curRowId.TabRows["25cd2bfe-3e95-44d5-add6-5bdefde64f23"].Value;
                var canOut = true;
                // 判断表中的数据是否使用
                foreach (var pTable in tb)
                {
                    // The inner break only leaves the innermost loop, so canOut is checked again
                    // at each outer level to stop the whole scan at the first match.
                    if (!canOut)
                        break;
                    // Tables whose TabRows is null are skipped, so they never block a delete.
                    if (pTable != curTable && pTable.TabRows != null)
                    {
                        foreach (var row in pTable.TabRows)
                        {
                            if (!canOut)
                                break;
                            foreach (var tabRow in row.TabRows)
                            {
                                // A cell counts as a reference when its Name is in the
                                // ORGANIZATIONCODENAMES collection and its Value equals the
                                // deleted row's key.
                                if (FileVerification.EnvironmentUtil.BaseEnv.BaseEnv.ORGANIZATIONCODENAMES.Contains(tabRow.Value.Name) && tabRow.Value.Value == curTabRowTyshxydm)
                                {
                                    canOut = false;
                                    break;
                                }
                            }
                        }
                    }
                }
                // A found reference shows a warning and returns early, so
                // base.TabPage_DelButtonClick is never reached and the row stays.
                if (!canOut)
                {
                    MessageBoxService.Warning("投标单位基本情况表被使用，不能删除!");
                    return;
                }
            }

            // 开户基本账户信息：数据被同类表引用时不允许删除
            if (tableId == "x_khjbzhxx")
            {
                // Same reference check for x_khjbzhxx rows, scanning the x_type_dlrf group and
                // keyed by the cell the add dialog for that group uses.
                var tb = ProjectEditInfo.AllProjectTableList.Where(t => t.Bookmark == "x_type_dlrf");
                var curTable = tb.FirstOrDefault(t => t.Id == tableId);
                var curRowId = curTable.TabRows.FirstOrDefault(a => a.RowId == param1["rowId"]);
                var curTabRowTyshxydm = curRowId.TabRows["28ad97db-cb3f-40b6-8004-4b3fe30c2d74"].Value;
                var canOut = true;
                // 判断表中的数据是否使用
                foreach (var pTable in tb)
                {
                    if (!canOut)
                        break;
                    if (pTable != curTable && pTable.TabRows != null)
                    {
                        foreach (var row in pTable.TabRows)
                        {
                            if (!canOut)
                                break;
                            foreach (var tabRow in row.TabRows)
                            {
                                // Here a cell is a reference only when its Name is exactly 开户银行名称
                                // and its Value matches.
                                if (tabRow.Value.Name == "开户银行名称" && tabRow.Value.Value == curTabRowTyshxydm)
                                {
                                    canOut = false;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (!canOut)
                {
                    MessageBoxService.Warning("基本账户信息被使用，不能删除!");
                    return;
                }
            }

            // 最近三年企业获得的社会奖励：数据被同类表引用时不允许删除
            if (tableId == "x_shjlqk")
            {
                // Same reference check for x_shjlqk rows, scanning the x_title_sgdw group.
                var tb = ProjectEditInfo.AllProjectTableList.Where(t => t.Bookmark == "x_title_sgdw");
                var curTable = tb.FirstOrDefault(t => t.Id == tableId);
                var curRowId = curTable.TabRows.FirstOrDefault(a => a.RowId == param1["rowId"]);
                var curTabRowTyshxydm = curRowId.TabRows["183b018b-5e8b-4fe8-8b72-c3f53116e7f5"].Value;
                var canOut = true;
                // 判断表中的数据是否使用
                foreach (var pTable in tb)
                {
                    if (!canOut)
                        break;
                    if (pTable != curTable && pTable.TabRows != null)
                    {
                        foreach (var row in pTable.TabRows)
                        {
                            if (!canOut)
                                break;
                            foreach (var tabRow in row.TabRows)
                            {
                                // The match here needs the cell Name 奖励描述 together with an equal
                                // Value.
                                if (tabRow.Value.Name == "奖励描述" && tabRow.Value.Value == curTabRowTyshxydm)
                                {
                                    canOut = false;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (!canOut)
                {
                    MessageBoxService.Warning("最近三年企业获得的社会奖励情况被使用，不能删除!");
                    return;
                }
            }

            // The base delete runs for any tableId other than the three checked ones, and for
            // those three only when no reference was found.
            base.TabPage_DelButtonClick(param);
        }

        /// <summary>
        /// 切换前做的事情数据保存
        /// </summary>
        public override void TableTabSwitchSave()
        {
            #region 投标单位数组
            // Only the tab currently shown (TabId) is synchronised; rows of other tabs keep any
            // pending changes until their own switch.
            if (TabId == "x_tbdw") //投标单位基本情况表
            {
                var tb = ProjectEditInfo.AllProjectTableList.Where(t => t.Id == TabId).FirstOrDefault();
                if (tb != null)
                {
                    // A row counts as changed when Value differs from OldValue; each such old
                    // value is replaced in the dependent tables first and OldValue is reset
                    // afterwards, so reversing that order would lose the value being searched for.
                    // ToList fixes the changed set before anything is written.
                    foreach (var yPrrow in tb.TabRows.Where(a => a.TabRows["25cd2bfe-3e95-44d5-add6-5bdefde64f23"].Value != a.TabRows["25cd2bfe-3e95-44d5-add6-5bdefde64f23"].OldValue).ToList())
                    {
                        //原投标单位名称值
                        var oldTyshxydmValue = yPrrow.TabRows["25cd2bfe-3e95-44d5-add6-5bdefde64f23"].OldValue;
                        //变更后投标单位名称值
                        var value = yPrrow.TabRows["25cd2bfe-3e95-44d5-add6-5bdefde64f23"].Value;
                        // Only the first table with this Code that has at least one row is
                        // updated; tables with no rows are skipped.
                        var y_waxyhy = ProjectEditInfo.AllProjectTableList.Where(t => t.Code == "2001030178" && t.TabRows.Count > 0).FirstOrDefault();
                        if (y_waxyhy != null)
                        {
                            //变更- 工程名称关联 = 投标单位名称选项：变更前值替换
                            foreach (var inRow in y_waxyhy.TabRows.Where(x => x.TabRows["296a2ac9-d26c-409d-885f-cfd1be4b86a4"].Value == oldTyshxydmValue).ToList())
                            {
                                // Worked case: OldValue "A" and Value "B" turn every cell "A" in
                                // this column of the dependent table into "B", and other values
                                // stay as they are.
                                inRow.TabRows["296a2ac9-d26c-409d-885f-cfd1be4b86a4"].Value = value;
                            }
                        }
                        var a_xmsgaqjx = ProjectEditInfo.AllProjectTableList.Where(t => t.Code == "2001030200" && t.TabRows.Count > 0).FirstOrDefault();
                        if (a_xmsgaqjx != null)
                        {
                            //变更- 工程名称关联 = 投标单位名称选项：变更前值替换
                            foreach (var inRow in a_xmsgaqjx.TabRows.Where(x => x.TabRows["0008706c-5075-4a31-a97a-7fbc3fa51a76"].Value == oldTyshxydmValue).ToList())
                            {
                                // Same replacement in the second dependent table, in its own
                                // linked column.
                                inRow.TabRows["0008706c-5075-4a31-a97a-7fbc3fa51a76"].Value = value;
                            }
                        }
                        var a_xmqtyzygc = ProjectEditInfo.AllProjectTableList.Where(t => t.Code == "2001030194" && t.TabRows.Count > 0).FirstOrDefault();
                        if (a_xmqtyzygc != null)
                        {
                            //变更- 工程名称关联 = 投标单位名称选项：变更前值替换
                            foreach (var inRow in a_xmqtyzygc.TabRows.Where(x => x.TabRows["baf5986b-542f-44de-8bb8-3ec3bfad2560"].Value == oldTyshxydmValue).ToList())
                            {
                                // Third dependent table; all three are updated from the same old
                                // and new pair before OldValue is reset.
                                inRow.TabRows["baf5986b-542f-44de-8bb8-3ec3bfad2560"].Value = value;
                            }
                        }
                        //变更后把原值置为当前值
                        yPrrow.TabRows["25cd2bfe-3e95-44d5-add6-5bdefde64f23"].OldValue = yPrrow.TabRows["25cd2bfe-3e95-44d5-add6-5bdefde64f23"].Value;
                    }
                }
            }
            #endregion
            #region 开户基本账户信息
            // Account-info rows follow the same rename flow, with two dependent tables instead of
            // three.
            if (TabId == "x_khjbzhxx")
            {
                var tb = ProjectEditInfo.AllProjectTableList.Where(t => t.Id == TabId).FirstOrDefault();
                if (tb != null)
                {
                    // Changed rows are found and reset exactly as in the region above, keyed by
                    // the x_khjbzhxx cell.
                    foreach (var yPrrow in tb.TabRows.Where(a => a.TabRows["28ad97db-cb3f-40b6-8004-4b3fe30c2d74"].Value != a.TabRows["28ad97db-cb3f-40b6-8004-4b3fe30c2d74"].OldValue).ToList())
                    {
                        //原值
                        var oldTyshxydmValue = yPrrow.TabRows["28ad97db-cb3f-40b6-8004-4b3fe30c2d74"].OldValue;
                        //变更后值
                        var value = yPrrow.TabRows["28ad97db-cb3f-40b6-8004-4b3fe30c2d74"].Value;
                        // First table with this Code and at least one row; it is left alone if
                        // none exists.
                        var y_waxyhy = ProjectEditInfo.AllProjectTableList.Where(t => t.Code == "2001030179" && t.TabRows.Count > 0).FirstOrDefault();
                        if (y_waxyhy != null)
                        {
                            //变更前值替换
                            foreach (var inRow in y_waxyhy.TabRows.Where(x => x.TabRows["23ee08f9-0104-401c-ae46-9badbf1648f7"].Value == oldTyshxydmValue).ToList())
                            {
                                inRow.TabRows["23ee08f9-0104-401c-ae46-9badbf1648f7"].Value = value;
                            }
                        }
                        // Second dependent table, matched on its own linked column.
                        var a_xmsgaqjx = ProjectEditInfo.AllProjectTableList.Where(t => t.Code == "2001030201" && t.TabRows.Count > 0).FirstOrDefault();
                        if (a_xmsgaqjx != null)
                        {
                            //变更前值替换
                            foreach (var inRow in a_xmsgaqjx.TabRows.Where(x => x.TabRows["90ca30ba-51bd-4cfa-ab40-b52eca84148c"].Value == oldTyshxydmValue).ToList())
                            {
                                inRow.TabRows["90ca30ba-51bd-4cfa-ab40-b52eca84148c"].Value = value;
                            }
                        }
                        //变更后把原值置为当前值
                        yPrrow.TabRows["28ad97db-cb3f-40b6-8004-4b3fe30c2d74"].OldValue = yPrrow.TabRows["28ad97db-cb3f-40b6-8004-4b3fe30c2d74"].Value;
                    }

                }
            }
            #endregion


        }

        /// <summary>
        /// 资质类别改变
        /// </summary>
        /// <param name="rowId"></param>
        /// <param name="selectValue"></param>
        public void ChangeZjlgcsdbZCLB(string rowId, string selectValue)
        {
            // The row is always looked up in the x_khjbzhxx table, whatever tab is currently
            // shown.
            var tb = ProjectEditInfo.AllProjectTableList.Where(t => t.Id == "x_khjbzhxx").FirstOrDefault();
            if (tb != null)
            {
                // An unknown rowId or a missing table leaves everything unchanged and skips the
                // refresh.
                var row = tb.TabRows.Where(a => a.RowId == rowId).FirstOrDefault();
                if (row != null)
                {
                    // Each listed category sets the same cell's Type to 选择; an unlisted value
                    // leaves that Type as it was.
                    switch (selectValue)
                    {
                        case "施工总承包":
                            row.TabRows["90412e1e-472c-4bf9-87b7-563547c15148"].Type = "选择";
                            break;
                        case "施工总承包甲级":
                            row.TabRows["90412e1e-472c-4bf9-87b7-563547c15148"].Type = "选择";
                            break;
                        case "施工总承包乙级":
                            row.TabRows["90412e1e-472c-4bf9-87b7-563547c15148"].Type = "选择";
                            break;
                        case "施工总承包丙级":
                            row.TabRows["90412e1e-472c-4bf9-87b7-563547c15148"].Type = "选择";
                            break;
                        case "施工总承包丁级":
                            row.TabRows["90412e1e-472c-4bf9-87b7-563547c15148"].Type = "选择";
                            break;
                        case "专业承包":
                            row.TabRows["90412e1e-472c-4bf9-87b7-563547c15148"].Type = "选择";
                            break;
                        case "专业承包一级":
                            row.TabRows["90412e1e-472c-4bf9-87b7-563547c15148"].Type = "选择";
                            break;
                        case "专业承包二级":
                            row.TabRows["90412e1e-472c-4bf9-87b7-563547c15148"].Type = "选择";
                            break;
                        case "专业承包二级甲":
                            row.TabRows["90412e1e-472c-4bf9-87b7-563547c15148"].Type = "选择";
                            break;
                        case "专业承包二级乙":
                            row.TabRows["90412e1e-472c-4bf9-87b7-563547c15148"].Type = "选择";
                            break;
                        case "专业承包三级":
                            row.TabRows["90412e1e-472c-4bf9-87b7-563547c15148"].Type = "选择";
                            break;
                        case "专业分包":
                            row.TabRows["90412e1e-472c-4bf9-87b7-563547c15148"].Type = "选择";
                            break;
                        case "劳务分包":
                            row.TabRows["90412e1e-472c-4bf9-87b7-563547c15148"].Type = "选择";
                            break;
                        case "不分等级":
                            row.TabRows["90412e1e-472c-4bf9-87b7-563547c15148"].Type = "选择";
                            break;
                        // An unmatched selection changes nothing but still reaches the refresh
                        // below.
                        default:
                            break;
                    }
                    // The refresh runs for any found row, whether or not the switch changed the
                    // Type.
                    RefreshTable();
                }
            }
        }

    }
}
