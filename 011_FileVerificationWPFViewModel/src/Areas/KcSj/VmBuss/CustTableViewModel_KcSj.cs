/*
 * Adds rows to a project table in the editor and saves edits, pushing them into the Word view.
 * AddQtyyRow builds a row whose cells follow the chosen table's column settings, then redraws the
 * table. Confirm saves the project and regenerates the Word tables and field text from that save.
 * It then closes the dialog with a positive result.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using static FileVerification.WPF.ViewModelBase.BaseViewModel;

namespace FileVerification.WPF.ViewModel.Areas.KcSj.VmBuss
{
    public class CustTableViewModel_KcSj : CustTableViewModel
    {
        public CustTableViewModel_KcSj(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// Finds the table whose Id equals rowIndx and appends one row with a cell per column; an
        /// unknown id leaves everything unchanged.
        /// </summary>
        public void AddQtyyRow(string rowIndx)
        {
            var table = PrjEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == rowIndx);
            if (table == null)
                return;
            // A table with no rows yet gets an empty collection, so the first row can be added and
            // numbered.
            if (table.TabRows == null)
            {
                table.TabRows = new Common.ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }
            var rowInfo = new ProjectSpecializedRowInfo();
            // Each row gets a fresh GUID as its identity, independent of its position.
            rowInfo.RowId = Guid.NewGuid().ToString();
            var tabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();
            foreach (var column in table.TabColumns)
            {
                var columnInfo = new ProjectSpecializedInfo();
                columnInfo.Name = column.Name;
                columnInfo.Id = column.Id;
                columnInfo.IsUpdateLinkBookMarkContent = column.IsUpdateLinkBookMarkContent;
                columnInfo.LinkBookMarkName = column.LinkBookMarkName;
                columnInfo.IsColumnNameNumberIncrement = column.IsColumnNameNumberIncrement;
                columnInfo.IsSummaryColumn = column.IsSummaryColumn;
                columnInfo.WordHorizontalAlignment = column.WordHorizontalAlignment;
                columnInfo.WordShowIdx = column.WordShowIdx;
                if (column.Id == "1")
                {
                    // Column "1" acts as a sequence number, one more than the largest existing
                    // value: values 1, 2 and 5 give "6", and an empty table gives "1".
                    columnInfo.Value = (table.TabRows.Select(x => (x.TabRows["1"]?.Value).ToInt()).DefaultIfEmpty(0).Max() + 1).ToString();
                }
                else if (column.Id == "2")
                {
                    // Column "2" starts at "0"; other columns keep no value.
                    columnInfo.Value = "0";
                }
                tabRows.Add(column.Id, columnInfo);
            }
            rowInfo.TabRows = tabRows;
            table.TabRows.Add(rowInfo);
            // Redraws the table so the added row appears.
            RefreshTable(true);
        }

        public override void Confirm()
        {
            ShowSubBaseForm(() =>
            {
                // Dispatcher.Invoke runs the whole save-and-update on the UI thread and blocks the
                // caller until it finishes.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Both lists are filled by SaveProjectInfo, so the save must run before any
                    // step that reads them.
                    List<String> BeforeAllInValidBookmarkXCols;
                    List<String> AfterAllInValidBookmarkXCols;
                    StaticObj.MainBuss.SaveProjectInfo(this.CurrentProjectInfo, PrjEditInfo, out BeforeAllInValidBookmarkXCols,
                out AfterAllInValidBookmarkXCols);

                    WordEditViewModel wordEditViewModel = GetVM<WordEditViewModel>(false);

                    wordEditViewModel.WordEditBuss.PrepareWordTable(this.CurrentProjectInfo, ProjectTableList.Select(a => a.Id).ToList());
                    // Field text is rebuilt from the list captured before saving.
                    wordEditViewModel.WordEditBuss.PrepareWordFieldText(this.CurrentProjectInfo, BeforeAllInValidBookmarkXCols);
                    wordEditViewModel.WordEditView.UpdateAllWord(CurrentProjectInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache,
                        StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache,
                        StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);

                    // The dialog result is set before closing so the caller sees a confirmed
                    // close.
                    this.WindowDialogResult = true;
                    this.TryCloseAsync(true);
                });
            });
        }
    }
}
