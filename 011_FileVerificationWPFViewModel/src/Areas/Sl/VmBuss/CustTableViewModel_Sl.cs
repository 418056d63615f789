/*
 * Confirms the customer-table edit by saving the project, rebuilding the Word document's tables
 * and field text, refreshing the Word view from the shared caches, and closing the dialog with a
 * true result. All of this runs inside the callback handed to ShowSubBaseForm.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.Sl.VmBuss
{
    public class CustTableViewModel_Sl : CustTableViewModel
    {
        public CustTableViewModel_Sl(Caliburn.Micro.IWindowManager windowManager, FileVerification.Business.Interface.IMessageBoxService messageBoxService) : base(windowManager, messageBoxService) { }
        public override void Confirm()
        {
            this.ShowSubBaseForm((FileVerification.WPF.ViewModelBase.BaseViewModel.ActionMyNo)(() => 
            {
                // Invoke runs the body synchronously on the WPF UI thread, where the Word view and
                // the window can be updated.
                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    List<string> propTableIdList;
                    List<string> propIdList;
                    // The table ids returned here feed PrepareWordFieldText below, so the save
                    // must come first.
                    FileVerification.WPF.ViewModelBase.Common.StaticObj.MainBuss.SaveProjectInfo(CurrentProjectInfo, this.PrjEditInfo, out propTableIdList, out propIdList);
                    WordEditViewModel wordEditVm = this.GetVM<WordEditViewModel>(false);
                    // Tables are prepared from every entry in ProjectTableList, while field text
                    // uses only the ids the save returned.
                    wordEditVm.WordEditBuss.PrepareWordTable(CurrentProjectInfo, ProjectTableList.Select(x => x.Id).ToList());
                    wordEditVm.WordEditBuss.PrepareWordFieldText(CurrentProjectInfo, propTableIdList);
                    wordEditVm.WordEditView.UpdateAllWord(CurrentProjectInfo.ValidateList, FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache, FileVerification.WPF.ViewModelBase.Common.StaticObj.WordCheckBoxValueCache,
FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldEmptyValueCache, FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTableCache, FileVerification.WPF.ViewModelBase.Common.StaticObj.DiabledWordFields,
FileVerification.WPF.ViewModelBase.Common.StaticObj.SyncCanEditWordFieldDict);
                    // The dialog result is set before closing so the caller sees a confirmed
                    // outcome.
                    this.WindowDialogResult = true;
                    this.TryCloseAsync(true);
                }));
            }), "2638");
        }
    }
}
