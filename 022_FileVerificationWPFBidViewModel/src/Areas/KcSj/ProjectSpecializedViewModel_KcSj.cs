/*
 * Adjusts project-table editing for this area, working on ProjectEditInfo.AllProjectTableList,
 * which it shares with the base view model. When the first tab is bookmarked "正文" and its code is
 * not "业绩", add and bulk add open a ConsortiumBidSelectViewModel dialog instead of adding rows
 * directly. Deleting a row from table "8" is refused if the row's "714" value appears in an
 * organization-code column of another "正文" table. When the tab is switched, edits to column "714"
 * in table "8" are copied into matching rows of the "建造师", "承诺书" and "总监理" tables.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv;

namespace FileVerification.WPF.Bid.ViewModel.Areas.KcSj
{
    public class ProjectSpecializedViewModel_KcSj : ProjectSpecializedViewModel
    {
        public ProjectSpecializedViewModel_KcSj(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }
        public override void TabPage_AddButtonClick(object param)
        {
            // An empty ProjectTabList makes the click do nothing, including no refresh. Only the
            // first tab decides which path runs.
            if (ProjectTabList.Count > 0)
            {
                if (ProjectTabList[0].Bookmark == "正文" && ProjectTabList[0].Code != "业绩")
                {
                    ShowSelectJointBidInformation(param.ToString());
                }
                else
                {
                    OnProjectTabAdd(param);
                }
                // RefreshTable runs after both the dialog path and the direct add.
                RefreshTable();
            }
        }
        public override void TabPage_AddBulkButtonClick(object param)
        {
            if (ProjectTabList.Count > 0)
            {
                if (ProjectTabList[0].Bookmark == "正文" && ProjectTabList[0].Code != "业绩")
                {
                    ShowSelectJointBidInformation(param.ToString(), true);
                    // Refresh is called only on the dialog path here. The other path leaves it to
                    // the base method.
                    RefreshTable();
                }
                else
                {
                    base.TabPage_AddBulkButtonClick(param);
                }
            }
        }
        public override void TabPage_DelButtonClick(object param)
        {
            // param must be a JSON object with "tableId", and also "rowId" for table "8". A
            // missing key makes the dictionary indexer throw KeyNotFoundException.
            var hastId = JsonHelper.Deserialize<Dictionary<string, string>>(param.ToString());
            var tableId = hastId["tableId"];
            if (tableId == "8")
            {
                // tabs is a lazy query over the "正文" tables and is evaluated again each time it is
                // used. jointBidTable is looked up among these tables by id.
                var tabs = ProjectEditInfo.AllProjectTableList.Where(t => t.Bookmark == "正文");
                var jointBidTable = tabs.FirstOrDefault(t => t.Id == tableId);
                // The "714" value of the row being deleted is the value searched for in the other
                // tables.
                var sxyddm = jointBidTable.TabRows.FirstOrDefault(a => a.RowId == hastId["rowId"]).TabRows["714"].Value;
                //获取所有没被删除的联合体中其他成员单位中的社会信用代码
                //如果等于当前删除的社会信用代码
                //则不允许该删除操作
                var isAllow = true;
                // The isAllow checks at each loop level end the scan at the first match. For
                // example, another "正文" row may have a column whose name is in
                // ORGANIZATIONCODENAMES and whose value equals sxyddm. In that case isAllow
                // becomes false and the delete is refused.
                foreach (var tab in tabs)
                {
                    if (!isAllow)
                    {
                        break;
                    }
                    // Skipping jointBidTable keeps the row being deleted from matching itself.
                    // Tables with null TabRows are also skipped.
                    if (tab != jointBidTable && tab.TabRows != null)
                    {
                        foreach (var tabRow in tab.TabRows)
                        {
                            if (!isAllow)
                            {
                                break;
                            }
                            foreach (var tabCol in tabRow.TabRows)
                            {
                                if (BaseEnv.ORGANIZATIONCODENAMES.Contains(tabCol.Value.Name) &&
                                    tabCol.Value.Value == sxyddm)
                                {
                                    isAllow = false;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (!isAllow)
                {
                    MessageBoxService.Warning("已经存在其他联合体项目中有此单位不能删除!");
                    return;
                }
            }
            // This is reached for tables other than "8", or when no other table holds the value.
            base.TabPage_DelButtonClick(param);
        }
        private void ShowSelectJointBidInformation(object a, bool isBulk = false)
        {
            // The dialog receives ProjectEditInfo, the param text and the bulk flag. Callers
            // refresh after ShowDialog returns.
            var tempVm = GetNewVM<ConsortiumBidSelectViewModel>(true);
            tempVm.Init(ProjectEditInfo, a.ToString(), isBulk);
            WindowManager.ShowDialog(tempVm);
        }
        public override void TableTabSwitchSave()
        {
            // Only table "8" propagates changes. Switching away from other tabs does nothing here.
            if (TabId == "8")
            {
                var mainProjectTable = ProjectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == TabId);
                if (mainProjectTable != null)
                {
                    // Rows whose "714" Value differs from OldValue are the edits not yet
                    // propagated. ToList fixes this set before the loop resets OldValue.
                    var changeProjectRowInfos = mainProjectTable.TabRows.Where(x => x.TabRows["714"].Value !=
                                                                                     x.TabRows["714"].OldValue);
                    foreach (var item in changeProjectRowInfos.ToList())
                    {
                        var oldTyshxydmValue = item.TabRows["714"].OldValue;
                        var newTyshxydmValue = item.TabRows["714"].Value;
                        // Each dependent table is the first one with that code that has rows. If
                        // there is none, that table is skipped.
                        var jzst = ProjectEditInfo.AllProjectTableList
                            .FirstOrDefault(t => t.Code == "建造师" && t.TabRows.Count > 0);
                        if (jzst != null)
                        {
                            // If a row's "714" changes from A to B, every "建造师" row whose "708" is
                            // A becomes B. ToList takes the matches before any are rewritten.
                            foreach (var jz in jzst.TabRows.Where(x => x.TabRows["708"].Value == oldTyshxydmValue).ToList())
                            {
                                jz.TabRows["708"].Value = newTyshxydmValue;
                            }
                        }
                        var cskc = ProjectEditInfo.AllProjectTableList
                            .FirstOrDefault(t => t.Code == "承诺书" && t.TabRows.Count > 0);
                        if (cskc != null)
                        {
                            // This is the same rewrite for the "504" column of "承诺书".
                            foreach (var cs in cskc.TabRows.Where(x => x.TabRows["504"].Value == oldTyshxydmValue).ToList())
                            {
                                cs.TabRows["504"].Value = newTyshxydmValue;
                            }
                        }
                        var zjlsc = ProjectEditInfo.AllProjectTableList
                            .FirstOrDefault(t => t.Code == "总监理" && t.TabRows.Count > 0);
                        if (zjlsc != null)
                        {
                            // This is the same rewrite for the "509" column of "总监理".
                            foreach (var zj in zjlsc.TabRows.Where(x => x.TabRows["509"].Value == oldTyshxydmValue).ToList())
                            {
                                zj.TabRows["509"].Value = newTyshxydmValue;
                            }
                        }

                        // Setting OldValue to the current value marks the change as handled, so the row is not
                        // propagated again on the next switch unless Value changes again.
                        item.TabRows["714"].OldValue = newTyshxydmValue;
                    }
                }
            }
        }
    }
}
