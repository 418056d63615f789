/*
 * Specializes project tab editing for one area by overriding the add, bulk-add, delete and
 * tab-switch save handlers of the base project view model. When the first project tab has bookmark
 * "3808" and a code other than "32138", adds go through a consortium bid selection dialog instead
 * of the base add path. Deletes from table "3732" are refused while the row's "3284" value still
 * appears in an organization-code cell of another "3808" table. On tab switch from "3732", each
 * changed "3284" value is copied into matching cells of four other tables.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.TalnoVia
{
    /// <summary>
    /// Holds no state of its own and works on ProjectTabList, ProjectEditInfo, TabId and
    /// WindowManager from the base class.
    /// </summary>
    public class ProjectSpecializedViewModel_TalnoVia : ProjectSpecializedViewModel
    {
        public ProjectSpecializedViewModel_TalnoVia(
                        IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// With an empty ProjectTabList nothing happens, not even a refresh. Otherwise the first
        /// tab alone decides the path, and the table is refreshed after either path.
        /// </summary>
        public override void TabPage_AddButtonClick(object param)
        {
            if (ProjectTabList.Count > 0)
            {
                if (ProjectTabList[0].Bookmark == "3808" && ProjectTabList[0].Code != "32138")
                {
                    ShowConsortiumBidSelectView(param, false);
                }
                else
                {
                    OnProjectTabAdd(param);
                }

                RefreshTable();
            }
        }

        /// <summary>
        /// Unlike the single add, the fallback hands control entirely to the base bulk add, and
        /// RefreshTable runs here only after the dialog path.
        /// </summary>
        public override void TabPage_AddBulkButtonClick(object param)
        {
            if (ProjectTabList.Count > 0)
            {
                if (ProjectTabList[0].Bookmark == "3808" && ProjectTabList[0].Code != "32138")
                {
                    // Passing true marks the dialog as a bulk add, where the single add passes
                    // false.
                    ShowConsortiumBidSelectView(param, true);
                    RefreshTable();
                }
                else
                {
                    base.TabPage_AddBulkButtonClick(param);
                }
            }
        }

        /// <summary>
        /// Creates a new selection view model and gives it the project being edited, the button
        /// parameter as text and the bulk flag. It then shows the dialog modally, so the caller's
        /// refresh runs only after the dialog closes.
        /// </summary>
        private void ShowConsortiumBidSelectView(object param, bool cs)
        {
            ConsortiumBidSelectViewModel vm =
                                GetNewVM<ConsortiumBidSelectViewModel>(true);
            vm.Init(ProjectEditInfo, param.ToString(), cs);
            WindowManager.ShowDialog(vm);
        }

        public override void TabPage_DelButtonClick(object param)
        {
            // param is expected to be a JSON object with "tableId" and, for table "3732",
            // "rowId" keys.
            var hastId = JsonHelper.Deserialize<Dictionary<string, string>>(param.ToString());
            // A missing "tableId" key throws here, before any check runs.
            var tableId = hastId["tableId"];
            //联合投标协议书制作-相关内容删除，要进行提示
            if (tableId == "3732")
            {
                var listTable = ProjectEditInfo.
                                        AllProjectTableList.
                                        Where(t => t.Bookmark == "3808");

                // The deleted row's table is looked up only among the "3808" tables.
                var testTable = listTable.FirstOrDefault(t => t.Id == tableId);

                // options is the "3284" cell of the row being deleted, and the other tables are
                // searched for this value.
                var options = testTable.TabRows.FirstOrDefault(
                                a => a.RowId == hastId["rowId"]).TabRows["3284"].Value;

                // The flag stays true until a match is found. The checks at the top of both loops
                // and the inner break then stop all three loops at the first match.
                var CheckUnionA = true;
                foreach (var t in listTable)
                {
                    if (CheckUnionA == false)
                    {
                        break;
                    }
                    // The table holding the row is skipped, so only references from other "3808"
                    // tables block the delete.
                    if (t != testTable)
                    {
                        if (t.TabRows != null)
                        {
                            foreach (var r in t.TabRows)
                            {
                                if (CheckUnionA == false)
                                {
                                    break;
                                }
                                foreach (var p in r.TabRows)
                                {
                                    // If the deleted row holds "A1" and another "3808" table has a
                                    // cell whose name is in ORGANIZATIONCODENAMES with value "A1",
                                    // the delete is refused.
                                    if (BaseEnv.ORGANIZATIONCODENAMES.Contains(p.Value.Name) && p.Value.Value == options)
                                    {
                                        CheckUnionA = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // On a match the warning is shown and the base delete is never reached.
                if (!CheckUnionA)
                {
                    base.MessageBoxService.Warning("无法删除所在的联合体牵头人！");
                    return;
                }
            }
            base.TabPage_DelButtonClick(param);
        }

        /// <summary>
        /// The base method is not called, so for tabs other than "3732" this save does nothing.
        /// </summary>
        public override void TableTabSwitchSave()
        {
            if (TabId == "3732")
            {
                //获取表格
                var tab = this.ProjectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == TabId);
                if (tab != null)
                {
                    //获取有变化的对应
                    var list = tab.TabRows.Where(x => x.TabRows["3284"].Value != x.TabRows["3284"].OldValue).ToList();
                    // The list holds only rows whose "3284" Value differs from OldValue. ToList
                    // takes this snapshot before OldValue is reset below.
                    foreach (var item in list)
                    {

                        var oldTyshxydmValue = item.TabRows["3284"].OldValue;
                        var newTyshxydmValue = item.TabRows["3284"].Value;
                        //联合体许诺书-附件一、二、四表格内相应的“统一社会信用代码”进行改变。
                        var b = this.ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "32162" && t.TabRows.Count > 0);
                        if (b != null)
                        {
                            // Changing "X" to "Y" rewrites every "X" in column "5074" to "Y" and
                            // leaves rows holding other codes unchanged.
                            foreach (var xNew in b.TabRows.Where(x => x.TabRows["5074"].Value == oldTyshxydmValue).ToList())
                            {
                                xNew.TabRows["5074"].Value = newTyshxydmValue;
                            }
                        }

                        //投标函（正副本）
                        var c = this.ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "32186" && t.TabRows.Count > 0);
                        if (c != null)
                        {
                            foreach (var xNew in c.TabRows.Where(x => x.TabRows["6530"].Value == oldTyshxydmValue).ToList())
                            {
                                xNew.TabRows["6530"].Value = newTyshxydmValue;
                            }
                        }

                        //法定代表人身份证明书（正副本）
                        var d = this.ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "32210" && t.TabRows.Count > 0);
                        if (d != null)
                        {
                            foreach (var xNew in d.TabRows.Where(x => x.TabRows["5622"].Value == oldTyshxydmValue).ToList())
                            {
                                xNew.TabRows["5622"].Value = newTyshxydmValue;
                            }
                        }

                        //授权委托书（正副本）
                        var e = this.ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "32234" && t.TabRows.Count > 0);
                        if (e != null)
                        {
                            foreach (var xNew in e.TabRows.Where(x => x.TabRows["7260"].Value == oldTyshxydmValue).ToList())
                            {
                                xNew.TabRows["7260"].Value = newTyshxydmValue;
                            }
                        }
                        // Setting OldValue to the current value makes this row drop out of the
                        // changed-row filter on the next save, so the same code is not propagated
                        // twice; a later edit starts a fresh old/new pair.
                        item.TabRows["3284"].OldValue = newTyshxydmValue;
                    }
                }
            }
        }
    }
}
