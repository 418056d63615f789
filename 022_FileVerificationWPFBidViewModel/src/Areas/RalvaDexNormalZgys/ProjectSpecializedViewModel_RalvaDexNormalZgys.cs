/*
 * Specializes the project tab view model for signature tables in three ways. Adding units goes
 * through a consortium selection dialog. Deleting a unit row is blocked while other signature
 * tables still reference its code. Edits to a unit's code are carried into four dependent signing
 * tables when the tab is switched. Add and bulk add choose between the dialog and the base
 * behaviour by checking the first entry of ProjectTabList, while delete and switch-save act only
 * on the table whose id is "Table_Row". All of them work on ProjectEditInfo.AllProjectTableList,
 * whose cells hold both a Value and an OldValue; switch-save compares the two and then aligns
 * them.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormalZgys
{
    /// <summary>
    /// Relies on the base class for ProjectTabList, ProjectEditInfo, TabId, the message box and
    /// window services, and the default add, bulk-add and delete behaviour that the overrides fall
    /// back to.
    /// </summary>
    public class ProjectSpecializedViewModel_RalvaDexNormalZgys : ProjectSpecializedViewModel
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ProjectSpecializedViewModel_RalvaDexNormalZgys(IMessageBoxService messageBoxService,IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// 投标单位具体化表格添加
        /// </summary>
        /// <param name="param"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void TabPage_AddButtonClick(object param)
        {
            // With no tabs, nothing is added and the table is not refreshed.
            if (ProjectTabList.Count > 0)
            {
                //协议的暂不处理联合体
                if (ProjectTabList[0].Bookmark == BookMark.ConstSignature && ProjectTabList[0].Code != Consts.XY_CONST_TABK_QM)
                {
                    // Signature tables other than the XY_CONST_TABK_QM one open the consortium
                    // dialog in single mode; every other table adds a row directly.
                    openConsortiumSelect(param,false);
                }
                else
                {
                    OnProjectTabAdd(param);
                }
                // Runs after either branch; because ShowDialog is modal, the refresh happens only
                // once the dialog has closed, so it reflects whatever the dialog added.
                RefreshTable();
            }
        }

        /// <summary>
        /// 投标单位具体化表格批量添加
        /// </summary>
        /// <param name="param"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void TabPage_AddBulkButtonClick(object param)
        {
            if (ProjectTabList.Count > 0)
            {
                //协议的暂不处理联合体
                if (ProjectTabList[0].Bookmark == BookMark.ConstSignature && ProjectTabList[0].Code != Consts.XY_CONST_TABK_QM)
                {
                    // Same condition as the single add, but the dialog opens in bulk mode, and the
                    // return skips the base bulk add entirely.
                    openConsortiumSelect(param, true);
                    RefreshTable();
                    return;//不弹出选择数量

                }
                base.TabPage_AddBulkButtonClick(param);
            }
        }

        /// <summary>
        /// 打开新增联合体的弹窗
        /// </summary>
        /// <param name="param"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void openConsortiumSelect(object param,bool isBult)
        {
            // A new view model is requested for each click and initialised with the shared
            // ProjectEditInfo, the raw param text and the bulk flag before being shown modally.
            var viewModel = GetNewVM<ConsortiumBidSelectViewModel>(true);
            // 初始化 ViewModel
            viewModel.Init(ProjectEditInfo, param.ToString(), isBult);
            WindowManager.ShowDialog(viewModel);
        }
        /// <summary>
        /// 投标单位具体化表格删除
        /// </summary>
        /// <param name="param"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void TabPage_DelButtonClick(object param)
        {
            // param must be JSON text for a string dictionary holding "tableId", plus "rowId" for
            // the unit table; a missing key throws KeyNotFoundException.
            var hastId = JsonHelper.Deserialize<Dictionary<string, string>>(param.ToString());
            var tableId = hastId["tableId"];
            // Only the "Table_Row" table gets the reference check; any other table goes straight
            // to the base delete.
            if (tableId == "Table_Row")
            {
                //获取签章表格的数据
                var allTable = ProjectEditInfo.AllProjectTableList.Where(t => t.Bookmark == BookMark.ConstSignature);
                var tableObj = allTable.FirstOrDefault(t => t.Id == tableId);
                var deleteRow = tableObj.TabRows.FirstOrDefault(a => a.RowId == hastId["rowId"]);
                // The TableRow_CurrentValue cell holds the code that other signature tables point
                // to; that code is what gets searched for.
                var deleteRowTyshxydm = deleteRow.TabRows["TableRow_CurrentValue"].Value;
                var isNoBd = true;
                //检查单位是否被使用
                foreach (var tableObjItem in allTable)
                {
                    // isNoBd turns false on the first match; the break in the cell loop plus the
                    // checks at the top of the row and table loops then end the whole scan.
                    if (!isNoBd)
                    {
                        break;
                    }
                    if (tableObjItem != tableObj)
                    {
                        if (tableObjItem.TabRows != null)
                        {
                            foreach (var rowItem in tableObjItem.TabRows)
                            {
                                if (!isNoBd)
                                {
                                    break;
                                }
                                foreach (var item in rowItem.TabRows)
                                {
                                    // Only cells whose Name appears in
                                    // BaseEnv.ORGANIZATIONCODENAMES count as references. For
                                    // example, a cell in such a column holding the same code as
                                    // the row being deleted blocks the delete.
                                    if (BaseEnv.ORGANIZATIONCODENAMES.Contains(item.Value.Name))
                                    {
                                        if (item.Value.Value == deleteRowTyshxydm)
                                        {
                                            isNoBd = false;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (!isNoBd)
                {
                    // Warns and returns before the base delete, so the row stays.
                    MessageBoxService.Warning("该单位标段清单已被引用，无法删除。");
                    return;
                }
            }
            base.TabPage_DelButtonClick(param);
        }
        /// <summary>
        /// 切换更新项目表格里的表格内容
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void TableTabSwitchSave()
        {
            // Does nothing unless the current tab is "Table_Row", and never calls the base
            // implementation.
            if (TabId == "Table_Row")
            {
                var table = ProjectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == TabId);
                if (table != null)
                {
                    //修改了的统一社会信用代码
                    foreach (var item in table.TabRows.Where(a => a.TabRows["TableRow_CurrentValue"].Value != a.TabRows["TableRow_CurrentValue"].OldValue).ToList())
                    {
                        // Example: a row whose value changed from "A" to "B" rewrites every "A" in
                        // the matching column of each dependent table to "B". After the OldValue
                        // reset at the end of the loop, the next switch finds Value equal to
                        // OldValue and skips the row.
                        var oldTyshxydmValue = item.TabRows["TableRow_CurrentValue"].OldValue;
                        var tyshxydmValue = item.TabRows["TableRow_CurrentValue"].Value;
                        //更新投标文件签章文件夹的值
                        var tableObj1 = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "XYQM" && t.TabRows.Count > 0);
                        if (tableObj1 != null)
                        {
                            foreach (var item1 in tableObj1.TabRows.Where(x=>x.TabRows["TableRow_2"].Value== oldTyshxydmValue).ToList())
                            {
                                //更新单位的值
                                item1.TabRows["TableRow_2"].Value = tyshxydmValue;
                            }
                        }
                        //更新法定代表人授权签章文件夹的值
                        var tableObj2 = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "SSQR" && t.TabRows.Count > 0);
                        if (tableObj2 != null)
                        {
                            foreach (var item1 in tableObj2.TabRows.Where(x => x.TabRows["TableRow_3"].Value == oldTyshxydmValue).ToList())
                            {
                                //更新单位的值
                                item1.TabRows["TableRow_3"].Value = tyshxydmValue;
                            }
                        }
                        //更新单位管理签章文件夹的值
                        var tableObj3 = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "ZGJLQR" && t.TabRows.Count > 0);
                        if (tableObj3 != null)
                        {
                            foreach (var item1 in tableObj3.TabRows.Where(x => x.TabRows["TableRow_4"].Value == oldTyshxydmValue).ToList())
                            {
                                //更新单位的值
                                item1.TabRows["TableRow_4"].Value = tyshxydmValue;
                            }
                        }
                        //更新单位工程师签章文件夹的值
                        var tableObj4 = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == "GCSQR" && t.TabRows.Count > 0);
                        if (tableObj4 != null)
                        {
                            foreach (var item1 in tableObj4.TabRows.Where(x => x.TabRows["TableRow_5"].Value == oldTyshxydmValue).ToList())
                            {
                                //更新单位的值
                                item1.TabRows["TableRow_5"].Value = tyshxydmValue;
                            }
                        }
                        //变更后重置旧值为当前值,便于做下一次变更判断
                        item.TabRows["TableRow_CurrentValue"].OldValue = tyshxydmValue;
                        
                    }

                }
            }
        }
    }
}
