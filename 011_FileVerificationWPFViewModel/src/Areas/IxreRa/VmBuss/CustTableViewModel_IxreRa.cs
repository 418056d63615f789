/*
 * Extends the base customer table view model with an action that adds a row and a confirmation
 * step that saves. AddQtyyRow finds a project table by id and builds a new row with one cell for
 * each column, copying that column's settings. It numbers the "xh" cell and presets the "cplx"
 * cell, then refreshes the table. Confirm asks the user first. On acceptance, ConfirmAction runs
 * on the UI dispatcher: it saves the project, rebuilds the Word tables and field text, updates the
 * Word view and closes the dialog with a true result.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using static FileVerification.WPF.ViewModelBase.BaseViewModel;
using FileVerification.WPF.ViewModelBase.Common;
using System.Data;
using FileVerification.Business.Interface;
using System.Windows;
namespace FileVerification.WPF.ViewModel.Areas.IxreRa.VmBuss
{
    public class CustTableViewModel_IxreRa : CustTableViewModel
    {
        public CustTableViewModel_IxreRa(IWindowManager windowManager, IMessageBoxService messageBoxService)
           : base(windowManager, messageBoxService)
        {
        }

        public void AddQtyyRow(String rowIndx)
        {
            // The argument is matched against the table Id, and the method returns without change
            // when no table matches.
            var pt= PrjEditInfo.AllProjectTableList.FirstOrDefault(x => x.Id == rowIndx);
            if (pt == null)
            {
                return;
            }

            if (pt.TabRows == null)
            {
                // Creates the row collection on demand so the first row can be added to a table
                // that has none yet.
                pt.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }
           
            ProjectSpecializedRowInfo psri = new ProjectSpecializedRowInfo();
            // A new GUID gives each added row its own id.
            psri.RowId = Guid.NewGuid().ToString();


            ObservableDictionary<String, ProjectSpecializedInfo> td = new ObservableDictionary<string, ProjectSpecializedInfo>();
            foreach (var x in pt.TabColumns)
            {
                ProjectSpecializedInfo psi = new ProjectSpecializedInfo();
                psi.Name = x.Name;
                psi.Id = x.Id;
                psi.IsUpdateLinkBookMarkContent = x.IsUpdateLinkBookMarkContent;
                psi.LinkBookMarkName = x.LinkBookMarkName;
                psi.IsColumnNameNumberIncrement = x.IsColumnNameNumberIncrement;
                psi.IsSummaryColumn = x.IsSummaryColumn;
                psi.WordHorizontalAlignment = x.WordHorizontalAlignment;
                psi.WordShowIdx = x.WordShowIdx;

                if(x.Id== "xh")
                {
                    // The sequence number is the largest existing "xh" value plus one, and
                    // DefaultIfEmpty makes an empty table start at 1. With rows 1, 2 and 5, the
                    // new row gets "6".
                    psi.Value = (pt.TabRows.Select(r => FileVerification.Common.Helper.ToInt(r.TabRows["xh"]?.Value)).DefaultIfEmpty().Max() + 1).ToString();
                }
                else if (x.Id == "cplx")
                {
                    psi.Value = "契约";
                }



                td.Add(x.Id, psi);
            }

            psri.TabRows = td;
            pt.TabRows.Add(psri);

            // Refreshes the table so the view shows the added row.
            RefreshTable(true);
        }



        public override void Confirm()
        {
            base.ShowSubBaseForm(NoticeConfirmAction, "你确认修改完成了吗？");
        }


        private void NoticeConfirmAction()
        {
            // Invoke runs the save and close synchronously on the UI thread, which the Word view
            // and window calls require.
            Application.Current.Dispatcher.Invoke(ConfirmAction);
        }

        private void ConfirmAction()
        {

            List<string> msgs;
            List<string> msgs2;
            // The messages returned in msgs are passed on to PrepareWordFieldText below.
            StaticObj.MainBuss.SaveProjectInfo(CurrentProjectInfo, this.PrjEditInfo, out msgs, out msgs2);
            var wordEditVM = GetVM<WordEditViewModel>(false); 

            wordEditVM.WordEditBuss.PrepareWordTable(CurrentProjectInfo, this.ProjectTableList.Select(x => x.Id).ToList());
            wordEditVM.WordEditBuss.PrepareWordFieldText(CurrentProjectInfo, msgs);
            wordEditVM.WordEditView.UpdateAllWord(CurrentProjectInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
            // The dialog result is set before closing so the caller reads true.
            this.WindowDialogResult = true;
            TryCloseAsync(true);

        }


    }
}
