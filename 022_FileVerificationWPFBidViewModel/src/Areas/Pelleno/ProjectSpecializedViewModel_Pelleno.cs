/*
 * Overrides the add, bulk-add, delete and tab-switch-save actions of the specialized tables tab.
 * When the first tab is a bidder table and its code is not "liantifangtoubiao", both add actions
 * open a ConsortiumBidSelectViewModel dialog instead of the normal add. Deleting a row from the
 * table "建设单位联合体投标表1.1" is refused when its "tenderername" value also appears in an
 * organization-code field of another bidder table. Saving that table copies each changed
 * "tenderername" to matching "biddername" cells of the "specialtybidderlist" table.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelleno
{
    /// <summary>
    /// Pelleno variant of the specialized tables tab, which manages bidder and consortium tables.
    /// </summary>
    public class ProjectSpecializedViewModel_Pelleno : ProjectSpecializedViewModel
    {
        public ProjectSpecializedViewModel_Pelleno(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// 一人多表和多人多表
        /// </summary>
        /// <param name="param"></param>
        public override void TabPage_AddButtonClick(object param)
        {
            // With an empty ProjectTabList the click does nothing, and no refresh follows.
            if (ProjectTabList.Count > 0)
            {
                // Only the first tab decides the path; Bookmark holds the enum's integer value as
                // text, so it is compared with ToString of the cast enum.
                if (ProjectTabList[0].Bookmark == ((int)BillBookmarkEnum.BidderTable).ToString() && ProjectTabList[0].Code != "liantifangtoubiao")
                {
                    Conortium_AddButtonClick(param, false);
                }
                else
                {
                    OnProjectTabAdd(param);
                }
                // In the single add, the table is refreshed after both branches.
                RefreshTable();
            }
        }
        /// <summary>
        /// 一人多表和多人多表
        /// </summary>
        /// <param name="param"></param>
        public override void TabPage_AddBulkButtonClick(object param)
        {
            if (ProjectTabList.Count > 0)
            {
                if (ProjectTabList[0].Bookmark == ((int)BillBookmarkEnum.BidderTable).ToString() && ProjectTabList[0].Code != "liantifangtoubiao")
                {
                    Conortium_AddButtonClick(param, true);
                    // In bulk add, RefreshTable is called here only on the dialog branch; the
                    // other branch calls only the base method.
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
            // param must be a JSON object string that holds the ParamKeyConst.TabId key and, for
            // the table checked below, the rowId key.
            var hastId = JsonHelper.Deserialize<Dictionary<string, string>>(param.ToString());
            var tableId = hastId[ParamKeyConst.TabId];
            // Only this table gets the reference check; rows of every other table go straight to
            // the base delete.
            if (tableId == "建设单位联合体投标表1.1")
            {
                var tableInfos = ProjectEditInfo.AllProjectTableList.Where(t => t.Bookmark == ((int)BillBookmarkEnum.BidderTable).ToString());
                var tableInfo = tableInfos.FirstOrDefault(t => t.Id == tableId);
                // The value whose use elsewhere blocks deletion is the "tenderername" cell of the
                // row being deleted.
                var specializedRowInfo = tableInfo.TabRows.FirstOrDefault(a => a.RowId == hastId[ParamKeyConst.rowId]).TabRows["tenderername"].Value;
                // isSetTrue stays true until a reference is found; the first match clears it, and
                // the checks at the top of each loop end the outer loops.
                bool isSetTrue = true;
                foreach (var table in tableInfos)
                {
                    if (!isSetTrue)
                    {
                        break;
                    }
                    // The object cast compares references, so the table being deleted from never
                    // counts as referencing itself; tables with null TabRows are skipped.
                    if ((object)table != tableInfo && table.TabRows != null)
                    {
                        foreach (var specializedInfo in table.TabRows)
                        {
                            if (!isSetTrue)
                            {
                                break;
                            }
                            foreach (var value in specializedInfo.TabRows)
                            {
                                // Example: deleting a row whose tenderername is "X" is refused
                                // when another bidder table has a cell that is named in
                                // ORGANIZATIONCODENAMES and holds "X".
                                if (BaseEnv.ORGANIZATIONCODENAMES.Contains(value.Value.Name) && value.Value.Value == specializedRowInfo)
                                {
                                    isSetTrue = false;
                                    break;
                                }
                            }
                        }
                    }
                }
                if (!isSetTrue)
                {
                    MessageBoxService.Warning("此行被引用，不能删除！");
                    return;
                }
            }
            base.TabPage_DelButtonClick(param);
        }

        /// <summary>
        /// 投标确认人
        /// </summary>
        /// <param name="tabParam"></param>
        /// <param name="isBulk"></param>
        private void Conortium_AddButtonClick(object tabParam, bool isBulk)
        {
            // GetNewVM(true) obtains a new dialog view model, and Init passes it the edit data,
            // the raw tab parameter string and the bulk flag.
            var vm = GetNewVM<ConsortiumBidSelectViewModel>(true);
            vm.Init(ProjectEditInfo, tabParam.ToString(), isBulk);
            // ShowDialog returns only once the dialog is closed, so the caller's RefreshTable runs
            // after any changes made in it.
            WindowManager.ShowDialog(vm);
        }

        /// <summary>
        /// 保存表
        /// </summary>
        public override void TableTabSwitchSave()
        {
            // Tab switches away from any other table save nothing here.
            if (this.TabId == "建设单位联合体投标表1.1")
            {
                var table = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Id == TabId);
                if (table != null)
                {
                    // A row counts as renamed when Value and OldValue of its "tenderername" cell
                    // differ; ToList takes a snapshot before the loop changes OldValue.
                    foreach (var a in table.TabRows.Where(x => x.TabRows["tenderername"].Value != x.TabRows["tenderername"].OldValue).ToList())
                    {
                        var oldTyshxydmValue = a.TabRows["tenderername"].OldValue;
                        var tyshxydmValue = a.TabRows["tenderername"].Value;
                        //模型数据
                        var modelData = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "specialtybidderlist" && t.TabRows.Count > 0);
                        if (modelData != null)
                        {
                            // Example: when "A" is renamed to "B", every "biddername" cell holding
                            // "A" becomes "B". With no such table, OldValue is still updated.
                            foreach (var item in modelData.TabRows.Where(x => x.TabRows["biddername"].Value == oldTyshxydmValue).ToList())
                            {
                                item.TabRows["biddername"].Value = tyshxydmValue;
                            }                            
                        }
                        // Setting OldValue to the current value marks the rename as carried over, so a later save does
                        // not repeat it.
                        a.TabRows["tenderername"].OldValue = tyshxydmValue;
                    }
                }
            }
        }


    }
}
