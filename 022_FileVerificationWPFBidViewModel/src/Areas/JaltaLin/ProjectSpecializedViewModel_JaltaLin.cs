/*
 * Adds 联合体协议 handling on top of the standard project tab editor. Add and bulk-add clicks open a
 * ConsortiumBidSelectViewModel dialog instead of the normal add when the first tab carries the
 * 联合体协议 bookmark but not its code. Deleting a row from the 联合体协议 table is refused with a warning
 * when its column C value still appears in an organization-code cell of another table with that
 * bookmark. On a tab-switch save, edits to column C values in that table are copied into the
 * matching cells of four other tables, so their references follow the new value.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Common;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;

namespace FileVerification.WPF.Bid.ViewModel.Areas.JaltaLin {
    /// <summary>
    /// Tab list, edit info and the standard add, delete and bulk-add behavior come from the base
    /// class; only the 联合体协议 cases are overridden here.
    /// </summary>
    public class ProjectSpecializedViewModel_JaltaLin : ProjectSpecializedViewModel {
        public ProjectSpecializedViewModel_JaltaLin(IMessageBoxService messageBoxService,
            IWindowManager windowManager)
            : base(messageBoxService,
                windowManager) {
        }

        public override void TabPage_AddButtonClick(object param) {
            // With no tabs the click does nothing, not even a refresh.
            if (ProjectTabList.Count > 0) {
                // Only the first tab is checked. It must carry the 联合体协议 bookmark but have a
                // different code, so the 联合体协议 table itself falls back to the normal add.
                if (ProjectTabList[0].Bookmark == ViewModelConstants.联合体协议 &&
                    ProjectTabList[0].Code != ProjectTabCode.联合体协议) {
                    EditConsortium(param, false);
                }
                else {
                    OnProjectTabAdd(param);
                }

                // Runs after either branch. ShowDialog is modal, so this refresh comes only after
                // the dialog has closed.
                RefreshTable();
            }
        }

        public override void TabPage_AddBulkButtonClick(object param) {
            if (ProjectTabList.Count > 0) {
                if (ProjectTabList[0].Bookmark == ViewModelConstants.联合体协议 &&
                    ProjectTabList[0].Code != ProjectTabCode.联合体协议) {
                    EditConsortium(param, true);
                    RefreshTable();
                }
                else {
                    // Unlike the single add, no RefreshTable call follows the base bulk add here.
                    base.TabPage_AddBulkButtonClick(param);
                }
            }
        }

        private void EditConsortium(object param, bool isBulk) {
            // The dialog gets the shared ProjectEditInfo, the param text and the bulk flag, and
            // ShowDialog blocks until it closes.
            var vm = GetNewVM<ConsortiumBidSelectViewModel>(true);
            vm.Init(ProjectEditInfo,
                param.ToString(),
                isBulk);
            WindowManager.ShowDialog(vm);
        }

        public override void TabPage_DelButtonClick(object param) {
            // param holds JSON whose table and row ids are read through the
            // ViewModelConstants.TableId and RowId keys.
            var hastId = JsonHelper.Deserialize<Dictionary<string, string>>(param.ToString());
            var tableId = hastId[ViewModelConstants.TableId];
            if (tableId == ProjectTabCode.联合体协议) {
                var table = ProjectEditInfo.AllProjectTableList
                    .Where(t => t.Bookmark == ViewModelConstants.联合体协议)
                    .FirstOrDefault(t => t.Id == tableId);
                var row = table.TabRows
                    .FirstOrDefault(a => a.RowId == hastId[ViewModelConstants.RowId]);
                // The column C value of the row being deleted is the value searched for in the
                // other 联合体协议-bookmarked tables.
                var xybh = row.TabRows[ViewModelConstants.ExcelCol_C].Value;
                // inuse starts true and turns false as soon as a match is found. False ends every
                // loop early and blocks the delete.
                var inuse = true;
                foreach (var item in ProjectEditInfo.AllProjectTableList.Where(t => t.Bookmark == ViewModelConstants.联合体协议)) {
                    if (!inuse) break;
                    if (item == table) continue;
                    if (item.TabRows == null) continue;
                    foreach (var tableRow in item.TabRows) {
                        if (!inuse) break;
                        foreach (var x in tableRow.TabRows) {
                            // Only cells whose Name is listed in BaseEnv.ORGANIZATIONCODENAMES
                            // count. For example, deleting a row with C = X is refused if another
                            // bookmarked table has such a cell holding X.
                            if (BaseEnv.ORGANIZATIONCODENAMES.Contains(x.Value.Name) &&
                                x.Value.Value == xybh) {
                                inuse = false;
                                break;
                            }
                        }
                    }
                }
                if (!inuse) {
                    MessageBoxService.Warning(EnvironmentUtil.AppHelps.HelpLogger.Logger.Message.RemoveJointProtocolFail);
                    return;
                }
            }
            // Rows of other tables, and 联合体协议 rows with no match, go through the base delete.
            base.TabPage_DelButtonClick(param);
        }

        public override void TableTabSwitchSave() {
            // Only leaving the 联合体协议 tab triggers this propagation; other tabs save nothing here.
            if (TabId == ViewModelConstants.联合体协议) {
                var lhtxyTable =
                    ProjectEditInfo
                        .AllProjectTableList
                        .FirstOrDefault(a => a.Id == TabId);
                if (lhtxyTable != null) {
                    // Only rows whose column C Value differs from its OldValue are handled. ToList
                    // takes them as a fixed list before any cell is changed.
                    foreach (var lhyxyRow in lhtxyTable
                        .TabRows
                        .Where(x => x.TabRows[ViewModelConstants.ExcelCol_C].Value !=
                                    x.TabRows[ViewModelConstants.ExcelCol_C].OldValue)
                        .ToList()) {
                        var oldTyshxydmValue =
                            lhyxyRow.TabRows[ViewModelConstants.ExcelCol_C].OldValue;
                        var newTyshxydmValue =
                            lhyxyRow.TabRows[ViewModelConstants.ExcelCol_C].Value;

                        // Each target is the first table with the given code that has rows. In
                        // column D, every cell equal to the old value gets the new one; for
                        // example, OldValue A and Value B turn each D cell holding A into B.
                        var zbsqTable =
                            ProjectEditInfo
                                .AllProjectTableList
                                .FirstOrDefault(t => t.Code == ProjectTabCode.监狱企业证明文件 &&
                                                     t.TabRows.Count > 0);
                        if (zbsqTable != null) {
                            foreach (var rowInfo in zbsqTable.TabRows
                                .Where(x => x.TabRows[ViewModelConstants.ExcelCol_D].Value ==
                                            oldTyshxydmValue).ToList()) {
                                rowInfo.TabRows[ViewModelConstants.ExcelCol_D].Value = newTyshxydmValue;
                            }
                        }

                        // The same replacement, done in column AC of the first 资格业绩 table that has
                        // rows.
                        var zbsqTable2 =
                            ProjectEditInfo.AllProjectTableList
                                .FirstOrDefault(t => t.Code == ProjectTabCode.资格业绩 && t.TabRows.Count > 0);
                        if (zbsqTable2 != null) {
                            foreach (var rowInfo in zbsqTable2.TabRows
                                .Where(x => x.TabRows[ViewModelConstants.ExcelCol_AC].Value ==
                                            oldTyshxydmValue).ToList()) {
                                rowInfo.TabRows[ViewModelConstants.ExcelCol_AC].Value = newTyshxydmValue;
                            }
                        }

                        // The same replacement, done in column V of the 小型微型企业证明文件 table.
                        var zbsqTable3 =
                            ProjectEditInfo.AllProjectTableList
                                .FirstOrDefault(t => t.Code == ProjectTabCode.小型微型企业证明文件 &&
                                                     t.TabRows.Count > 0);
                        if (zbsqTable3 != null) {
                            foreach (var rowInfo in zbsqTable3.TabRows
                                .Where(x => x.TabRows[ViewModelConstants.ExcelCol_V].Value ==
                                            oldTyshxydmValue).ToList()) {
                                rowInfo.TabRows[ViewModelConstants.ExcelCol_V].Value = newTyshxydmValue;
                            }
                        }

                        // The same replacement, done in column W of the 残疾人福利性单位声明 table.
                        var zbsqTable4 =
                            ProjectEditInfo.AllProjectTableList
                                .FirstOrDefault(t => t.Code == ProjectTabCode.残疾人福利性单位声明 &&
                                                     t.TabRows.Count > 0);
                        if (zbsqTable4 != null) {
                            foreach (var rowInfo in zbsqTable4.TabRows
                                .Where(x => x.TabRows[ViewModelConstants.ExcelCol_W].Value ==
                                            oldTyshxydmValue).ToList()) {
                                rowInfo.TabRows[ViewModelConstants.ExcelCol_W].Value = newTyshxydmValue;
                            }
                        }

                        // Setting OldValue to the new value marks the change as propagated, so the
                        // same rename is not applied again on the next tab switch.
                        lhyxyRow.TabRows[ViewModelConstants.ExcelCol_C].OldValue = newTyshxydmValue;
                    }
                }
            }
        }
    }
}
