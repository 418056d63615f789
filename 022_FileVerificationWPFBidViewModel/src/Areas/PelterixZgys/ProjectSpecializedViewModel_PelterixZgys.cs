/*
 * Extends ProjectSpecializedViewModel with consortium-member handling for tables bookmarked
 * RowProject. Add and bulk add look at the first entry of ProjectTabList to choose a path: if it
 * is a RowProject row whose code is not tyshxydm, a ConsortiumBidSelectViewModel dialog opens;
 * otherwise the base behaviour runs. Deleting from the RowProject table is refused with a warning
 * when the row's tyshxydm value still appears in organization-code cells of other RowProject
 * tables. On tab switch, changed tyshxydm values in the RowProject table are copied into matching
 * rows of several related tables, and then OldValue is reset.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using Microsoft.JScript;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.PelterixZgys
{
    /// <summary>
    /// 工程造价联合体成员基本情况表GczcbZgysViewModel
    /// </summary>
    public class ProjectSpecializedViewModel_PelterixZgys : ProjectSpecializedViewModel
    {
        public ProjectSpecializedViewModel_PelterixZgys(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {

        }

        /// <summary>
        /// 仅标签页添加 
        /// </summary>
        public override void TabPage_AddButtonClick(object param)
        {
            // With an empty ProjectTabList nothing happens, and only the first entry decides which
            // path runs.
            if (ProjectTabList.Count > 0)
            {
                var rowData = ProjectTabList[0];
                if (rowData.Bookmark == ProjectInfoTableBookmarkConst.RowProject && rowData.Code != ProjectInfoTableCodeConst.tyshxydm)
                {

                    ConsortiumBidSelect(param, false);
                }
                else
                {
                    base.OnProjectTabAdd(param);//向外抛发添加表格消息
                }

                // RefreshTable runs after either branch here, whereas bulk add refreshes only
                // after the dialog path.
                RefreshTable();
            }
        }

        /// <summary>
        /// 批量添加
        /// </summary>
        /// <param name="param"></param>
        public override void TabPage_AddBulkButtonClick(object param)
        {
            if (ProjectTabList.Count > 0)
            {
                var rowData = ProjectTabList[0];
                if (rowData.Bookmark == ProjectInfoTableBookmarkConst.RowProject && rowData.Code != ProjectInfoTableCodeConst.tyshxydm)
                {
                    // Passing true tells the dialog to run in bulk mode, the only difference from
                    // single add.
                    ConsortiumBidSelect(param, true);
                    RefreshTable();
                }
                else
                {
                    // The base handles bulk add on its own, so no RefreshTable follows on this
                    // path.
                    base.TabPage_AddBulkButtonClick(param);
                }

            }
        }

        /// <summary>
        /// 供应商选择
        /// </summary>
        /// <param name="param"></param>
        private void ConsortiumBidSelect(object param, bool isCreateBids)
        {
            var vm = base.GetNewVM<ConsortiumBidSelectViewModel>(true);
            // param is passed on as text, so it must be non-null for ToString to succeed.
            vm.Init(ProjectEditInfo, param.ToString(), isCreateBids);
            // The dialog is modal, so the callers' RefreshTable runs only after it closes.
            base.WindowManager.ShowDialog(vm);
        }

        /// <summary>
        /// 仅表格删除
        /// </summary>
        /// <param name="param"></param>
        public override void TabPage_DelButtonClick(object param)
        {
            // param must be JSON holding at least "tableId", and "rowId" when the table is
            // RowProject, or the indexers throw.
            var hastId = JsonHelper.Deserialize<Dictionary<string, string>>(param.ToString());
            var tableId = hastId["tableId"];

            if (tableId == ProjectInfoTableIdConst.RowProject)//当前是项目工作节信息表，在删除之前需要检查该联合体是否已经存在
            {
                var firstTable = ProjectEditInfo.AllProjectTableList.Where(t => t.Bookmark == ProjectInfoTableBookmarkConst.RowProject).FirstOrDefault(t => t.Id == tableId);
                // ogName is the tyshxydm cell value of the row about to be deleted, found through
                // its rowId in the RowProject table named by tableId.
                var ogName = firstTable.TabRows.FirstOrDefault(r => r.RowId == hastId["rowId"]).TabRows[ProjectInfoTableCodeConst.tyshxydm].Value; ;


                // flag stays true until a matching cell is found, and the checks at the top of the
                // outer loops then stop the remaining scans early.
                bool flag = true;//不能有相同的Value

                foreach (var table in ProjectEditInfo.AllProjectTableList.Where(t => t.Bookmark == ProjectInfoTableBookmarkConst.RowProject))
                {
                    if (!flag)
                    {
                        break;
                    }
                    // The table holding the row itself is skipped, so the row's own value never
                    // blocks its deletion; tables with null TabRows are skipped too.
                    if (table != firstTable && table.TabRows != null)
                    {
                        foreach (var tabrow in table.TabRows)
                        {
                            if (!flag)
                            {
                                break;
                            }
                            foreach (var tabcell in tabrow.TabRows)
                            {

                                // A cell counts only if its Name is in
                                // BaseEnv.ORGANIZATIONCODENAMES and its value equals ogName. For
                                // example, with ogName "A", another RowProject table holding such
                                // a cell with value "A" sets flag false, and the delete is
                                // refused.
                                if (BaseEnv.ORGANIZATIONCODENAMES.Contains(tabcell.Value.Name) && tabcell.Value.Value == ogName)
                                {
                                    flag = false;
                                    break;
                                }



                            }
                        }
                    }
                }

                if (!flag)
                {
                    MessageBoxService.Warning("联合体成员已被使用不能删除");
                    return;
                }
            }
          

            // Reached for every other table, and for RowProject rows whose value is not used
            // elsewhere.
            base.TabPage_DelButtonClick(param);
        }


        /// <summary>
        /// 标签页切换保存数据
        /// </summary>
        public override void TableTabSwitchSave()
        {

            // Only the RowProject tab does any work on switch; any other TabId returns without
            // changes.
            if (TabId == ProjectInfoTableIdConst.RowProject) //当前是项目工作节信息表
            {
            
                var currentTable = ProjectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == TabId);//当前是联合体组成成员节信息表

                if (currentTable != null)
                {

                    // Only rows whose tyshxydm Value differs from OldValue are taken, and ToList
                    // fixes that set before any cells are written. For example, with OldValue "X"
                    // and Value "Y", rows holding "X" in the tables below become "Y".
                    foreach (var rowdata in currentTable.TabRows.Where(x => x.TabRows[ProjectInfoTableCodeConst.tyshxydm].Value != x.TabRows[ProjectInfoTableCodeConst.tyshxydm].OldValue).ToList())
                    {
                        //获取原始数据
                        var oldTyshxydmValue = rowdata.TabRows[ProjectInfoTableCodeConst.tyshxydm].OldValue;
                        
                        //当前数据
                         var  tyshxydmValue = rowdata.TabRows[ProjectInfoTableCodeConst.tyshxydm].Value;


                        //获取营业执照信息表
                        var table0 = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == ProjectInfoTableCodeConst.scsqygfqsj && t.TabRows.Count > 0);//企业法人基本信息
                        // Each target is the first table with that code that has at least one row,
                        // so only that one table per code is updated.
                        if (table0 != null)
                        {
                            foreach (var t in table0.TabRows.Where(x => x.TabRows[ProjectInfoTableCodeConst.tyshxydm].Value == oldTyshxydmValue).ToList())
                            {
                                t.TabRows[ProjectInfoTableCodeConst.tyshxydm].Value = tyshxydmValue;
                                


                            }
                           
                        }

                        //获取安全生产许可信息表
                        var table1 = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == ProjectInfoTableCodeConst.scsqajxkzb && t.TabRows.Count > 0);
                        if (table1 != null)
                        {
                            foreach (var t in table1.TabRows.Where(x => x.TabRows[ProjectInfoTableCodeConst.tyshxydm].Value == oldTyshxydmValue).ToList())
                            {
                                t.TabRows[ProjectInfoTableCodeConst.tyshxydm].Value = tyshxydmValue;



                            }

                        }

                        //获取资质增项证书
                        var table2 = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == ProjectInfoTableCodeConst.scsqajxkzb && t.TabRows.Count > 0);
                        if (table2 != null)
                        {
                            foreach (var t in table2.TabRows.Where(x => x.TabRows[ProjectInfoTableCodeConst.tyshxydm].Value == oldTyshxydmValue).ToList())
                            {
                                t.TabRows[ProjectInfoTableCodeConst.tyshxydm].Value = tyshxydmValue;



                            }

                        }

                        //获取信用信息登记表
                        var table3 = ProjectEditInfo.AllProjectTableList.FirstOrDefault(t => t.Code == ProjectInfoTableCodeConst.xyxxdjb && t.TabRows.Count > 0);
                        // Same propagation as the blocks above: rows whose tyshxydm equals the old
                        // value take the new value.
                        if (table3 != null)
                        {
                            foreach (var t in table3.TabRows.Where(x => x.TabRows[ProjectInfoTableCodeConst.tyshxydm].Value == oldTyshxydmValue).ToList())
                            {
                                t.TabRows[ProjectInfoTableCodeConst.tyshxydm].Value = tyshxydmValue;



                            }

                        }

                        // Setting OldValue to the current Value means the next save sees no
                        // difference, so those rows are not picked up again on the next switch.
                        rowdata.TabRows[ProjectInfoTableCodeConst.tyshxydm].OldValue = tyshxydmValue;//重置为当前值

                    }

                }
            }
        }
    }
}
