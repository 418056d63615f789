/*
 * Customizes the project table editor for one area by overriding the base view model's add,
 * bulk-add, delete and tab-switch hooks. When the first tab is a consortium agreement table,
 * adding rows goes through a modal member-selection dialog instead of the generic add path.
 * Deleting from the table with id "uboardRaised" is refused if its member code still appears in
 * another consortium table. Switching away from that table pushes changed member codes into four
 * qualification tables, matched by table code, all within the shared
 * ProjectEditInfo.AllProjectTableList.
 */
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex
{
    /// <summary>
    /// Relies on the base class for ProjectTabList, ProjectEditInfo, TabId, RefreshTable and the
    /// message box and window services passed through the constructor.
    /// </summary>
    public class ProjectSpecializedViewModel_RalvaDex : ProjectSpecializedViewModel
    {
        public ProjectSpecializedViewModel_RalvaDex(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager) { }

        public override void TabPage_AddButtonClick(object param)
        {
            // With no tabs loaded the click does nothing, so ProjectTabList[0] is only read when
            // it exists.
            if (ProjectTabList.Count > 0)
            {
                // Consortium agreement tables open the member picker instead of adding a blank
                // row, except the table coded "RalvaDex_1_3_11", which uses the normal add path.
                if (ProjectTabList[0].Bookmark == "标段联合投标协议书" && ProjectTabList[0].Code != "RalvaDex_1_3_11")
                {
                    ShowConsortiumBidDialog(param, false);
                }
                else
                {
                    OnProjectTabAdd(param);
                }
                // Refreshes after either branch, since both the dialog and OnProjectTabAdd may
                // change rows.
                this.RefreshTable();
            }
        }

        public override void TabPage_AddBulkButtonClick(object param)
        {
            if (ProjectTabList.Count > 0)
            {
                // Uses the same table test as the single-add handler, but opens the dialog in
                // batch mode.
                if (ProjectTabList[0].Bookmark == "标段联合投标协议书" && ProjectTabList[0].Code != "RalvaDex_1_3_11")
                {
                    ShowConsortiumBidDialog(param, true);
                    // Only the dialog path refreshes here; the base bulk-add path is called
                    // without an extra refresh.
                    this.RefreshTable();
                }
                else
                {
                    base.TabPage_AddBulkButtonClick(param);
                }
            }
        }

        public override void TabPage_DelButtonClick(object param)
        {
            // param is a JSON object that must carry the keys "tableId" and "rowId"; a missing key
            // makes the dictionary indexer throw.
            Dictionary<string, string> hastId = JsonHelper.Deserialize<Dictionary<string, string>>(param.ToString());
            string tableId = hastId["tableId"];
            if (tableId == "uboardRaised")
            {
                IEnumerable<ProjectTable> orgs = ProjectEditInfo.AllProjectTableList.Where(t => t.Bookmark == "标段联合投标协议书");
                ProjectTable org = orgs.FirstOrDefault(t => t.Id == tableId);
                // This is the code of the member being deleted, read from the "ry_0" cell of the
                // clicked row.
                string zhId = org.TabRows.FirstOrDefault(a => a.RowId == hastId["rowId"]).TabRows["ry_0"].Value;
                bool isCanDel = true;
                // Scans every other consortium table for a cell whose Name is one of the
                // organization-code names and whose Value equals that code. The first hit clears
                // isCanDel, which stops all three loops.
                foreach (var tableOrg in orgs)
                {
                    if (!isCanDel)
                    {
                        break;
                    }
                    if (tableOrg != org && tableOrg.TabRows != null)
                    {
                        foreach (var tableOrgRow in tableOrg.TabRows)
                        {
                            if (!isCanDel)
                            {
                                break;
                            }
                            foreach (var item in tableOrgRow.TabRows)
                            {
                                if (BaseEnv.ORGANIZATIONCODENAMES.Contains(item.Value.Name) && item.Value.Value == zhId)
                                {
                                    isCanDel = false;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (!isCanDel)
                {
                    // Warns and returns before the base delete runs, so the row is kept.
                    this.MessageBoxService.Warning("牵头人无法移除！");
                    return;
                }
            }
            // Rows in any other table, and rows whose code is not referenced elsewhere, fall
            // through to the normal delete.
            base.TabPage_DelButtonClick(param);
        }

        private void ShowConsortiumBidDialog(object tableId, bool isBatch)
        {
            // The dialog receives the whole project and the clicked table id, and isBatch selects
            // single or bulk picking.
            var vm = GetNewVM<ConsortiumBidSelectViewModel>(true);
            vm.Init(ProjectEditInfo, tableId.ToString(), isBatch);
            WindowManager.ShowDialog(vm);
        }

        public override void TableTabSwitchSave()
        {
            // Only the "uboardRaised" table triggers propagation; switching away from any other
            // tab does nothing here.
            if (TabId == "uboardRaised")
            {
                ProjectTable BiDLHTPTable = ProjectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == TabId);
                if (BiDLHTPTable != null)
                {
                    // Rows with a stored OldValue that differs from "ry_0" are the ones changed
                    // since the last save; only those are carried into the qualification tables.
                    List<ProjectSpecializedRowInfo> rows = BiDLHTPTable.TabRows.Where(x => !string.IsNullOrEmpty(x.TabRows["ry_0"].OldValue) && x.TabRows["ry_0"].Value != x.TabRows["ry_0"].OldValue).ToList();
                    // For example, a row with OldValue "A" and Value "B" rewrites every "ry_1"
                    // cell equal to "A" in the first table coded lhtp_zzscbdqtlhttycy_ to "B". It
                    // does the same for every matching "ry_5" cell in the three tables below. Only
                    // the first table per code that has rows is updated.
                    foreach (var row in rows)
                    {
                        string oldTyshxydmValue = row.TabRows["ry_0"].OldValue;
                        string tyshxydmValue = row.TabRows["ry_0"].Value;
                        //更新标段——资质审查——标段牵头人及其他提供资质的联合体成员
                        ProjectTable safySafeguardProduceBefore = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "lhtp_zzscbdqtlhttycy_" && t.TabRows.Count > 0);
                        if (safySafeguardProduceBefore != null)
                        {
                            var zzrows = safySafeguardProduceBefore.TabRows.Where(x => x.TabRows["ry_1"].Value == oldTyshxydmValue).ToList();
                            foreach (var zzrow in zzrows)
                            {
                                zzrow.TabRows["ry_1"].Value = tyshxydmValue;
                            }
                        }
                        //更新资格审查——隶属施工总承包企业的专业分包企业审核
                        ProjectTable safySafeguardProducePlan = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "lhtp_lszgcbqyzyfbqyshqkb_" && t.TabRows.Count > 0);
                        if (safySafeguardProducePlan != null)
                        {
                            var zzrows = safySafeguardProducePlan.TabRows.Where(x => x.TabRows["ry_5"].Value == oldTyshxydmValue).ToList();
                            foreach (var zzrow in zzrows)
                            {
                                zzrow.TabRows["ry_5"].Value = tyshxydmValue;
                            }
                        }
                        //更新资格审查——隶属施工总承包企业的专业分包企业自有机械设备情况表
                        ProjectTable majorDangerProjectProduceSceneManageSG = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "lhtp_lszgcbqyzyfbqyzyjxsbqkb_" && t.TabRows.Count > 0);
                        if (majorDangerProjectProduceSceneManageSG != null)
                        {
                            var zzrows = majorDangerProjectProduceSceneManageSG.TabRows.Where(x => x.TabRows["ry_5"].Value == oldTyshxydmValue).ToList();
                            foreach (var zzrow in zzrows)
                            {
                                zzrow.TabRows["ry_5"].Value = tyshxydmValue;
                            }
                        }
                        //更新资格审查——隶属专业承包人的劳务分包企业审核情况
                        ProjectTable majorDangerProjectProducePublicityManage = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "lhtp_lszyfbqylwfbqyshqkb_" && t.TabRows.Count > 0);
                        if (majorDangerProjectProducePublicityManage != null)
                        {
                            var zzrows = majorDangerProjectProducePublicityManage.TabRows.Where(x => x.TabRows["ry_5"].Value == oldTyshxydmValue).ToList();
                            foreach (var zzrow in zzrows)
                            {
                                zzrow.TabRows["ry_5"].Value = tyshxydmValue;
                            }
                        }
                        // Clearing OldValue drops the row from the filter above, so a later switch
                        // does not apply the same rename again.
                        row.TabRows["ry_0"].OldValue = null;//清空历史记录，
                    }
                }
            }
        }

        /// <summary>
        /// Switches the editor type of column "ry_2" in the given row of table4401 according to the
        /// chosen category. The value is cleared first, so a value picked under the old editor does
        /// not remain.
        /// </summary>
        public void ChangeZjlgcsdbZCLB(string rowId, string selectValue)
        {
            ProjectTable table4401 = ProjectEditInfo.AllProjectTableList.FirstOrDefault(x => x.Id == "table4401");//标段、专业——专家库人员类别
            if (table4401 != null)
            {
                ProjectSpecializedRowInfo row = table4401.TabRows.FirstOrDefault(x => x.RowId == rowId);
                if (row != null)
                {
                    // Any other selectValue leaves ry_2 unchanged but still refreshes; a missing
                    // table or row makes the call do nothing.
                    if (selectValue == "专家(含联合体牵头人专家)")
                    {
                        row.TabRows["ry_2"].Value = "";
                        row.TabRows["ry_2"].Type = "ComboBox";
                    }
                    else if (selectValue == "代表(不含联合体牵头人代表)")
                    {
                        row.TabRows["ry_2"].Value = "";
                        row.TabRows["ry_2"].Type = "I_SearchList";
                    }
                    RefreshTable();
                }
            }
        }

    }
}
