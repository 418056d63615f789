/*
 * Business settings view model that overrides row add, bulk add and row delete on table tabs, plus
 * the save step run before a tab switch. When the first tab has Bookmark
 * Table_Investment_UnionCompany and a Code other than BillList, adding rows opens a
 * ConsortiumBidSelectViewModel dialog instead of the normal add path. Deleting a row from the
 * trust proposer authorization table is refused when its Celln value appears in an
 * organization-code cell of another table with the same bookmark. Before a tab switch, Celln
 * values renamed in that table are copied into the Cell2 cells of the first non-empty BillList
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using System.Windows.Forms;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.Business.DataManager;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.WPF.Bid.ViewModel.Areas.Jalnolix.VmBuss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Jalnolix
{
    /// <summary>
    /// 商务设置
    /// </summary>
    public class ProjectSpecializedViewModel_Jalnolix : ProjectSpecializedViewModel
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProjectSpecializedViewModel_Jalnolix(IMessageBoxService messageBoxService, IWindowManager windowManager)
            :base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// 添加行
        /// </summary>
        /// <param name="param">tableId</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void TabPage_AddButtonClick(object param)
        {
            // With no tabs loaded, nothing is added and the table is not refreshed.
            if (ProjectTabList.Count > 0)
            {
                //联合体投标人条目表
                if (ProjectTabList[0].Bookmark == "Table_Investment_UnionCompany" && ProjectTabList[0].Code != "BillList")
                {
                    // The dialog is opened with singleFlag false here, while the bulk handler
                    // passes true.
                    SetTbTitle(param, false);
                }
                else
                {
                    OnProjectTabAdd(param);
                }

                RefreshTable();
            }
        }

        /// <summary>
        /// 批量添加行
        /// </summary>
        /// <param name="param"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void TabPage_AddBulkButtonClick(object param)
        {
            if (ProjectTabList.Count > 0)
            {
                //联合体投标人条目表
                if (ProjectTabList[0].Bookmark == "Table_Investment_UnionCompany" && ProjectTabList[0].Code != "BillList")
                {
                    // RefreshTable is called here only after the dialog; the base bulk path is
                    // called without it.
                    SetTbTitle(param, true);
                    RefreshTable();
                }
                else
                {
                    base.TabPage_AddBulkButtonClick(param);
                }
            }
        }

        /// <summary>
        /// 删除行
        /// </summary>
        /// <param name="param"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void TabPage_DelButtonClick(object param)
        {
            // param is a JSON object string whose tableId and rowId keys are read below.
            var hastId = JsonHelper.Deserialize<Dictionary<string, string>>(param.ToString());
            //被委托人授权表
            string tableId = hastId["tableId"];
            if (tableId == "GLS_Table_Trust_ProposerAuthorization")
            {
                //行值与业主行名称对应列的值相同的时候，不能预删除改行。
                var tabs = ProjectEditInfo.AllProjectTableList.Where(t => t.Bookmark == "Table_Trust_ProposerAuthorization");
                // The edited table is found by Id among the tables sharing the bookmark. The Celln
                // value of the row being deleted is the value searched for in the other tables.
                var tab = tabs.FirstOrDefault(t => t.Id == tableId);
                string tableHasValue = tab.TabRows.FirstOrDefault(a => a.RowId == hastId["rowId"]).TabRows["Celln"].Value;
                // isTip stays true until a match is found, and each loop checks it so the search
                // stops early once it turns false.
                bool isTip = true;
                foreach (var t in tabs)
                {
                    if (isTip == false)
                    {
                        break;
                    }
                    // The edited table itself is skipped, as are tables whose TabRows is null.
                    if (t != tab && t.TabRows != null)
                    {
                        foreach (var a in t.TabRows)
                        {
                            if (isTip == false)
                            {
                                break;
                            }
                            foreach (var item in a.TabRows)
                            {
                                // A cell matches when its Name is in BaseEnv.ORGANIZATIONCODENAMES
                                // and its value equals the Celln value of the row being deleted.
                                if (BaseEnv.ORGANIZATIONCODENAMES.Contains(item.Value.Name) && item.Value.Value == tableHasValue)
                                {
                                    isTip = false;
                                    break;
                                }
                            }
                        }
                    }
                }
                // On a match the user is warned and the base delete is never called.
                if (!isTip)
                {
                    MessageBoxService.Warning("该行不能删除，因为该受托人在投标人中已牵头！");
                    return;
                }
            }

            base.TabPage_DelButtonClick(param);
        }

        /// <summary>
        /// 设置表头
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetTbTitle(object tableId, bool singleFlag)
        {
            // A new dialog view model is created on each call and shown modally, with the table id
            // passed as a string.
            var dialogView = GetNewVM<ConsortiumBidSelectViewModel>(true);
            dialogView.Init(ProjectEditInfo, tableId.ToString(), singleFlag);
            WindowManager.ShowDialog(dialogView);
        }

        /// <summary>
        /// 条目表切换前调用
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void TableTabSwitchSave()
        {
            // Only the trust proposer authorization tab is synchronised; on any other tab this
            // method does nothing.
            if (TabId=="GLS_Table_Trust_ProposerAuthorization")
            {
                //投标牵头人委托书列表
                var table = ProjectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == TabId);
                // The changed rows are those whose Celln Value differs from OldValue. The query is
                // copied to a list before the loop, because the loop rewrites OldValue.
                if (table != null)
                {
                    //值与修改前不同的行
                    var condition2 = table.TabRows.Where(x => x.TabRows["Celln"].Value != x.TabRows["Celln"].OldValue);
                    //修改了的
                    foreach (var item in condition2.ToList())
                    {
                        //修改前的值
                        var oldTyshxydmValue = item.TabRows["Celln"].OldValue;
                        //修改了的业主名称
                        var ownerName = item.TabRows["Celln"].Value;
                        //被委托人表
                        var smp = ProjectEditInfo.AllProjectTableList.FirstOrDefault(x => x.Code == "BillList" && x.TabRows.Count > 0);
                        // smp is the first BillList table with at least one row. If there is none,
                        // the rename is still marked as handled below.
                        if (smp != null)
                        {
                            // Every row whose Cell2 equals the old value takes the new one. For
                            // example, renaming "A" to "B" turns each Cell2 "A" into "B".
                            foreach (var v in smp.TabRows.Where(x => x.TabRows["Cell2"].Value == oldTyshxydmValue).ToList())
                            {
                                //赋上改变后的名称
                                v.TabRows["Cell2"].Value = ownerName;
                            }
                        }
                        // Setting the old value to the new one marks the rename as handled; the
                        // row is not picked up again on the next switch.
                        item.TabRows["Celln"].OldValue = ownerName;
                    }
                }
            }
        }
    }
}
