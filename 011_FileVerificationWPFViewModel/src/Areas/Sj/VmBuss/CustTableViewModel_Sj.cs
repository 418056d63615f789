/*
 * View model for a customer table screen. AddQtyyRow appends a row to one of the project's tables,
 * builds one cell per column and refreshes the view. Confirm runs Run under ShowSubBaseForm. Run
 * saves the project, prepares Word tables and field text through WordEditViewModel, pushes the
 * cached values into the Word view and closes the dialog with a true result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase;
using System.Windows.Controls;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.Model;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.Sj.VmBuss
{
    public class CustTableViewModel_Sj : CustTableViewModel
    {
        public CustTableViewModel_Sj(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }


        /// <summary>
        /// 添加 对应行的 数量列
        /// </summary>
        /// <param name="rowIndx"></param>
        public void AddQtyyRow(string rowIndx)
        {
            // Rows are found by table Id; an unknown Id returns without changing anything.
            ProjectTable rowTable = PrjEditInfo.AllProjectTableList.FirstOrDefault(x => x.Id == rowIndx);
            if (rowTable == null)
                return;
            // A table with no rows yet gets an empty collection, so the numbering below starts
            // from zero.
            if (rowTable.TabRows == null)
                rowTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            ProjectSpecializedRowInfo addRow = new ProjectSpecializedRowInfo();
            addRow.RowId = Guid.NewGuid().ToString();
            ObservableDictionary<string, ProjectSpecializedInfo> rows = new ObservableDictionary<string, ProjectSpecializedInfo>();
            // Each column becomes one cell keyed by the column Id, copying the column's Word
            // bookmark, summary, alignment and order settings so the new row matches its table.
            foreach (var col in rowTable.TabColumns)
            {
                var colInfo = new ProjectSpecializedInfo();
                colInfo.Name = col.Name;
                colInfo.Id = col.Id;
                colInfo.IsUpdateLinkBookMarkContent = col.IsUpdateLinkBookMarkContent;
                colInfo.LinkBookMarkName = col.LinkBookMarkName;
                colInfo.IsColumnNameNumberIncrement = col.IsColumnNameNumberIncrement;
                colInfo.IsSummaryColumn = col.IsSummaryColumn;
                colInfo.WordHorizontalAlignment = col.WordHorizontalAlignment;
                colInfo.WordShowIdx = col.WordShowIdx;
                // The new number is the highest existing Col_No plus one. For example, rows
                // numbered 1 and 3 give 4, and an empty table gives 0 + 1 = 1 through
                // DefaultIfEmpty(0).
                if (col.Id == "Col_No")
                {
                    //序号默认 递增
                    colInfo.Value = (rowTable.TabRows.Select(x => (x.TabRows["Col_No"]?.Value).ToInt()).DefaultIfEmpty(0).Max() + 1).ToString();
                }
                else if (col.Id == "Col_NecessaryIdx")
                {
                    //必要性 默认 否 
                    colInfo.Value = "否";
                }
                rows.Add(col.Id, colInfo);
            }
            addRow.TabRows = rows;
            rowTable.TabRows.Add(addRow);
            // The row is added to the table before RefreshTable runs, so the refresh already
            // includes it.
            RefreshTable(true);
        }

        /// <summary>
        /// 确认
        /// </summary>
        public override void Confirm()
        {
            ShowSubBaseForm(Run, "校验");
        }


        private void Run()
        {

            // Dispatcher.Invoke runs the whole body synchronously on the UI thread.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                List<string> wordFieldNames;
                List<string> checkBoxNames;
                // Saving comes first because it fills wordFieldNames, which PrepareWordFieldText
                // needs below.
                StaticObj.MainBuss.SaveProjectInfo(CurrentProjectInfo, PrjEditInfo, out wordFieldNames, out checkBoxNames);
                WordEditViewModel wordView = this.GetVM<WordEditViewModel>(false);
                // Tables and field text are prepared before UpdateAllWord, which then reads them
                // from the StaticObj caches.
                wordView.WordEditBuss.PrepareWordTable(CurrentProjectInfo, ProjectTableList.Select(x => x.Id).ToList()
                );
                wordView.WordEditBuss.PrepareWordFieldText(CurrentProjectInfo, wordFieldNames);

                wordView.WordEditView.UpdateAllWord(CurrentProjectInfo.ValidateList,
                                                            StaticObj.WordTextFieldValueCache,
                                                            StaticObj.WordCheckBoxValueCache,
                                                            StaticObj.WordTextFieldEmptyValueCache,
                                                            StaticObj.WordTableCache,
                                                            StaticObj.DiabledWordFields,
                                                           StaticObj.SyncCanEditWordFieldDict);
                // WindowDialogResult is set before TryCloseAsync, so the caller sees a confirmed
                // result.
                WindowDialogResult = true;
                TryCloseAsync(true);
            });
        }
    }
}
