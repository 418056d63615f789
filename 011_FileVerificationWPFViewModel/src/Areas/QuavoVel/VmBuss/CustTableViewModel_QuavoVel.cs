/*
 * Applies the customer-table edits to the Word view when the user confirms. Confirm hands
 * PrepareInfo to the base form logic. PrepareInfo runs on the UI thread and first saves the
 * project edits. It then rebuilds the Word tables and field text through the Word edit view model
 * and redraws every Word field from the shared StaticObj caches. Finally it closes the dialog with
 * a true result.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss
{
    public class CustTableViewModel_QuavoVel : CustTableViewModel
    {

        public CustTableViewModel_QuavoVel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {

        }

        public override void Confirm()
        {
            base.ShowSubBaseForm(this.PrepareInfo, CustTableViewModel.HEIGHT);

        }

        private void PrepareInfo()
        {
            // Dispatcher.Invoke runs the block synchronously on the UI thread, so the view updates
            // and the dialog close happen there even if PrepareInfo is called from another thread.
            System.Windows.Application.Current.Dispatcher.Invoke(() => {

                // 回填属性
                List<string> editedProjectTable;
                List<string> deletedProjectTable;
                // The save must come first because its editedProjectTable output feeds
                // PrepareWordFieldText below.
                StaticObj.MainBuss.SaveProjectInfo(this.CurrentProjectInfo, this.PrjEditInfo, out editedProjectTable, out deletedProjectTable);

                WordEditViewModel wordEditVM = this.GetVM<WordEditViewModel>();                
                // The Word tables are built from the Id of each entry in ProjectTableList.
                wordEditVM.WordEditBuss.PrepareWordTable(this.CurrentProjectInfo, (from m in this.ProjectTableList select m.Id).ToList<string>());
                wordEditVM.WordEditBuss.PrepareWordFieldText(this.CurrentProjectInfo, editedProjectTable);
                wordEditVM.WordEditView.UpdateAllWord(this.CurrentProjectInfo.ValidateList,                    
                    StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache,
                    StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);


                // The result is set before closing so that whoever reads WindowDialogResult after
                // the close sees true.
                this.WindowDialogResult = true;
                this.TryCloseAsync(true);

            });
        }

    }
}
