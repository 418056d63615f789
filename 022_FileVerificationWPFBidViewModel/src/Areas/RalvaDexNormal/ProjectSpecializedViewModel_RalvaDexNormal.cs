/*
 * Region-specific version of the specialized-table view model that changes how table rows are
 * added, deleted and saved when the user switches tabs. For adding, the first entry in
 * ProjectTabList decides the route. A table with the ZZFZRYXX bookmark whose code is not QYJGRYXX
 * opens a ConsortiumBidSelectViewModel dialog; any other table uses the normal add path. Deleting
 * a row from the QYJGRYXX table is refused while the row's DELETENUM value still appears in an
 * organization-code cell of another ZZFZRYXX table. When the QYJGRYXX tab is saved, each changed
 * DELETENUM value is copied into the key columns of four dependent tables, and the row's OldValue
 * is then cleared.
 */
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using System.Windows;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormal
{
    public class ProjectSpecializedViewModel_RalvaDexNormal : ProjectSpecializedViewModel
    {
        public ProjectSpecializedViewModel_RalvaDexNormal(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }
        #region 其他

        public override void TabPage_AddButtonClick(object param)
        {
            // With an empty ProjectTabList nothing happens, not even a table refresh.
            if (ProjectTabList.Count > 0)
            {
                var temp = ProjectTabList[0];
                // Only the first tab is checked, so it alone decides whether the bid-selection
                // dialog or the plain add is used.
                if (temp.Bookmark == Consts.ZZFZRYXX && temp.Code != Consts.QYJGRYXX)//判断是否多套投标文件表格 
                {
                    // add=false marks a single add. ShowDialog is modal, so RefreshTable runs
                    // after the dialog closes, and it also runs after OnProjectTabAdd.
                    AddBid(param, false);
                }
                else
                {
                    //新增
                    OnProjectTabAdd(param);
                }
                RefreshTable();
            }

        }


        public override void TabPage_AddBulkButtonClick(object param)
        {
            if (ProjectTabList.Count > 0)
            {
                var temp = ProjectTabList[0];
                if (temp.Bookmark == Consts.ZZFZRYXX && temp.Code != Consts.QYJGRYXX)//判断是否多套投标文件表格 
                {
                    // The bulk route passes add=true and refreshes here; in the else branch this
                    // method makes no RefreshTable call of its own.
                    AddBid(param, true);
                    RefreshTable();
                }
                else
                {
                    //批量新增
                    base.TabPage_AddBulkButtonClick(param);
                }
            }
        }

        public override void TabPage_DelButtonClick(object param)
        {
            // param is JSON text. "tableId" must be present, and "rowId" is also read for the
            // QYJGRYXX table; a missing key makes the Dictionary indexer throw.
            var hastId = JsonHelper.Deserialize<Dictionary<string, string>>(param.ToString());
            var tableId = hastId["tableId"];
            //企业管理人员需要特殊处理一下删除逻辑：如果该人员的代码同时存在于其他表格中，则不允许删除
            if (tableId == Consts.QYJGRYXX)
            {
                // The candidates are every table with the ZZFZRYXX bookmark, and the table being
                // edited is found among them by Id.
                var bidsRyAll = ProjectEditInfo.AllProjectTableList.Where(t => t.Bookmark == Consts.ZZFZRYXX);
                var currentQYTable = bidsRyAll.FirstOrDefault(t => t.Id == tableId);
                // delCode is the DELETENUM cell value of the row being deleted; this is the value
                // searched for in the other tables.
                var delCode = currentQYTable.TabRows.FirstOrDefault(a => a.RowId == hastId["rowId"]).TabRows[Consts.DELETENUM].Value;
                bool canDel = true;
                // Every other candidate table, every row and every cell whose Name is in
                // ORGANIZATIONCODENAMES is checked. The first cell equal to delCode sets canDel to
                // false, and the breaks stop the remaining loops.
                foreach (var item in bidsRyAll)
                {
                    if (!canDel) break;

                    if (item != currentQYTable)
                    {
                        if (item.TabRows != null)
                        {
                            foreach (var a in item.TabRows)
                            {
                                if (!canDel) break;
                                foreach (var ab in a.TabRows)
                                {
                                    if (BaseEnv.ORGANIZATIONCODENAMES.Contains(ab.Value.Name) && ab.Value.Value == delCode)
                                    {
                                        canDel = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }



                // A blocked delete shows the warning and returns before the base delete. Allowed
                // deletes, and deletes from any other table, go to base.TabPage_DelButtonClick.
                if (!canDel)
                {
                    MessageBoxService.Warning("该建造师同时存在于资格条件审查表格中，如删除则该建造师将不是投标所在企业的注册建造师，无法删除！");
                    return;
                }
            }

            base.TabPage_DelButtonClick(param);
        }


        private void AddBid(object obj, bool add)
        {
            // The dialog receives the whole ProjectEditInfo, the raw param as a string and the
            // single-or-bulk flag.
            ConsortiumBidSelectViewModel consortiumBidSelectViewModel = GetNewVM<ConsortiumBidSelectViewModel>(true);
            consortiumBidSelectViewModel.Init(ProjectEditInfo, obj.ToString(), add);
            WindowManager.ShowDialog(consortiumBidSelectViewModel);

        }
        #endregion

        #region 联合体

        public override void TableTabSwitchSave()
        {
            // This override does nothing for any tab other than QYJGRYXX.
            if (TabId == Consts.QYJGRYXX)//判断是否是企业管理人员表格
            {
                //注册建造师人员表格
                var qyTable = ProjectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == TabId);
                if (qyTable != null)
                {
                    // A row counts as changed when its DELETENUM value differs from a non-null
                    // OldValue; rows whose OldValue is null are skipped.
                    var rows = qyTable.TabRows.Where(a => a.TabRows[Consts.DELETENUM].OldValue != null && a.TabRows[Consts.DELETENUM].Value != a.TabRows[Consts.DELETENUM].OldValue).ToList();
                    foreach (var item in rows)
                    {
                        // For example, if a row's DELETENUM changed from "A" to "B", every cell
                        // still holding "A" in the four dependent key columns is changed to "B".
                        var oldType = item.TabRows[Consts.DELETENUM].OldValue;
                        var newAgentType = item.TabRows[Consts.DELETENUM].Value;

                        // Each dependent table is the first one with the given Code and at least
                        // one row; other tables with the same Code are not updated.
                        var info = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == Consts.ZZFZRYXX && t.TabRows.Count > 0);
                        if (info != null)
                        {
                            var tbs = info.TabRows.Where(t => t.TabRows[Consts.CJGCZYJLXX].Value == oldType).ToList();
                            foreach (var t in tbs)
                            {
                                t.TabRows[Consts.CJGCZYJLXX].Value = newAgentType;
                            }
                        }

                        var prjEngntTbl =
                            ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == Consts.JZDRYSZB && t.TabRows.Count > 0);
                        if (prjEngntTbl != null)
                        {
                            var tbs = prjEngntTbl.TabRows.Where(t => t.TabRows[Consts.PRJENGNTTBLKEY].Value == oldType).ToList();
                            foreach (var t in tbs)
                            {
                                t.TabRows[Consts.PRJENGNTTBLKEY].Value = newAgentType;
                            }
                        }

                        var engntDes =
                            ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == Consts.GCBGLRYSB && t.TabRows.Count > 0);
                        if (engntDes != null)
                        {
                            var tbs = engntDes.TabRows.Where(t => t.TabRows[Consts.ENGNTDESKEY].Value == oldType).ToList();
                            foreach (var t in tbs)
                            {
                                t.TabRows[Consts.ENGNTDESKEY].Value = newAgentType;
                            }
                        }

                        var engntChmc =
                            ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == Consts.FZRYSB && t.TabRows.Count > 0);
                        if (engntChmc != null)
                        {
                            var tbs = engntChmc.TabRows.Where(t => t.TabRows[Consts.ZBCHMCKEY].Value == oldType).ToList();
                            foreach (var t in tbs)
                            {
                                t.TabRows[Consts.ZBCHMCKEY].Value = newAgentType;
                            }
                        }
                        // Clearing OldValue marks this change as copied, so the filter above skips
                        // the row on later saves until OldValue is set again.
                        item.TabRows[Consts.DELETENUM].OldValue = null; //赋值赋null
                    }
                }
            }
        }
        #endregion
    }
}
