/*
 * Handles a custom table settings dialog whose two tab handlers set the project number entry
 * identified by Constant.ProjectNumber_RalvaDexNormal_BJFS to one of two constant values. Each
 * handler then queues that entry's id in PrjEditInfo.NeedReloadWordCatalogIds and runs the
 * validation commands tied to it, then refreshes the table. Confirm saves the project, prepares
 * word tables and field text from the saved result, pushes all caches into the word edit view and
 * closes the dialog with a true result.
 */
using Caliburn.Micro;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormal.VmBuss
{
    /// <summary>
    /// 自定义表格设置VM
    /// </summary>
    public class CustTableViewModel_RalvaDexNormal : CustTableViewModel
    {
        #region 构造函数
        public CustTableViewModel_RalvaDexNormal(IWindowManager windowManager, FileVerification.Business.Interface.IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }
        #endregion

        #region 公有方法
        /// <summary>
        /// 报价质疑tab切换到相应界面。切换tab后未确认前调用，使得word编辑界面切换到相应界面。
        /// </summary>
        /// <param name="tabId"></param>
        public void SetPjz(string tabId)
        {
            // Only the first entry whose WordFieldName matches is changed; if none matches,
            // everything up to RefreshTable is skipped.
            ProjectNumberInfo bjfsInfo = PrjEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == Constant.ProjectNumber_RalvaDexNormal_BJFS);
            if (bjfsInfo != null)
            {
                // The value is set before the commands below are invoked, so they run after the
                // change.
                bjfsInfo.Value = Constant.ProjectNumber_RalvaDexNormal_BJFS_Value_PJZ;
                //搜集需要刷新的目录id。获取当前tab关联的目录id。
                PrjEditInfo.NeedReloadWordCatalogIds.Add(bjfsInfo.Id);
                //执行信息字段设置命令
                ValidateInfo valiInfo = this.CurrentProjectInfo.ValidateList.FirstOrDefault(x=>x.Id == bjfsInfo.Id);
                // Commands run only when a validation entry shares the id and has a non-empty
                // CommandName.
                if (valiInfo != null && !string.IsNullOrEmpty(valiInfo.CommandName))
                {
                    ProjectInfoTextViewModel_RalvaDexNormal projInfotextVM = this.GetNewVM<ProjectInfoTextViewModel_RalvaDexNormal>(true);
                    // The new view model is initialised with the same PrjEditInfo, so its commands
                    // work on the edit state changed above.
                    projInfotextVM.Init(PrjEditInfo, null, false);
                    // CommandName may hold several names separated by '|'; for example "A|B"
                    // yields "A" then "B", invoked in that order.
                    string[] commandNames = valiInfo.CommandName.Split('|');
                    foreach (string commandName in commandNames)
                    {
                        // Each command is invoked by name on the view model with the validation id
                        // and false as its arguments.
                        Caliburn.Micro.Action.Invoke(projInfotextVM, commandName, null, null, null, new object[] { valiInfo.Id, false });
                    }
                }
            }
            // The table is refreshed whether or not the entry or its commands were found.
            this.RefreshTable(false);
        }

        /// <summary>
        /// 报价质疑tab切换到相应界面。切换tab后未确认前调用，使得word编辑界面切换到相应界面。
        /// </summary>
        /// <param name="tabId"></param>
        public void SetDfz(string tabId)
        {
            ProjectNumberInfo bjfsInfo = PrjEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == Constant.ProjectNumber_RalvaDexNormal_BJFS);
            if (bjfsInfo != null)
            {
                // Same steps as SetPjz, differing only in the value assigned.
                bjfsInfo.Value = Constant.ProjectNumber_RalvaDexNormal_BJFS_Value_DFZ;
                //搜集需要刷新的目录id。获取当前tab关联的目录id。
                PrjEditInfo.NeedReloadWordCatalogIds.Add(bjfsInfo.Id);
                //执行信息字段设置命令
                ValidateInfo valiInfo = this.CurrentProjectInfo.ValidateList.FirstOrDefault(x => x.Id == bjfsInfo.Id);
                if (valiInfo != null && !string.IsNullOrEmpty(valiInfo.CommandName))
                {
                    ProjectInfoTextViewModel_RalvaDexNormal projInfotextVM = this.GetNewVM<ProjectInfoTextViewModel_RalvaDexNormal>(true);
                    projInfotextVM.Init(PrjEditInfo, null, false);
                    string[] commandNames = valiInfo.CommandName.Split('|');
                    foreach (string commandName in commandNames)
                    {
                        Caliburn.Micro.Action.Invoke(projInfotextVM, commandName, null, null, null, new object[] { valiInfo.Id, false });
                    }
                }
            }
            this.RefreshTable(false);
        }

        /// <summary>
        /// 确认
        /// </summary>
        public override void Confirm()
        {
            // The work runs under ShowSubBaseForm with the "正在更新" message and is marshalled to the
            // UI dispatcher because it updates the word edit view.
            this.ShowSubBaseForm(() =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    List<string> vldNoNeedReloadIds;
                    List<string> sceShowIds;
                    // The save fills vldNoNeedReloadIds, which is passed on to
                    // PrepareWordFieldText below.
                    StaticObj.MainBuss.SaveProjectInfo(CurrentProjectInfo, PrjEditInfo, out vldNoNeedReloadIds, out sceShowIds);
                    //编辑界面表格准备
                    WordEditViewModel vmWordEdit = this.GetVM<WordEditViewModel>(false);
                    // Tables are prepared for the ids of every row in ProjectTableList.
                    vmWordEdit.WordEditBuss.PrepareWordTable(CurrentProjectInfo, ProjectTableList.Select(x => x.Id).ToList());
                    vmWordEdit.WordEditBuss.PrepareWordFieldText(CurrentProjectInfo, vldNoNeedReloadIds);
                    // Called after both prepare steps, pushing the validation list and the shared
                    // StaticObj caches into the view in one call.
                    vmWordEdit.WordEditView.UpdateAllWord(
                        CurrentProjectInfo.ValidateList,
                        StaticObj.WordTextFieldValueCache,
                        StaticObj.WordCheckBoxValueCache,
                        StaticObj.WordTextFieldEmptyValueCache,
                        StaticObj.WordTableCache,
                        StaticObj.DiabledWordFields,
                        StaticObj.SyncCanEditWordFieldDict
                    );
                    // The dialog result is set before closing so the caller sees true.
                    WindowDialogResult = true;
                    TryCloseAsync(true);
                });
            }, "正在更新");
        }
        #endregion

    }
}
