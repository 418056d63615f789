/*
 * Overrides the confirm step to save the project's edits, rebuild the word editor's tables and
 * field text, refresh its view from the shared static caches, and close with a positive result.
 * Confirm passes ActionHelper to ShowSubBaseForm with a saving message, and ActionHelper runs the
 * work on the application dispatcher.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Common;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss
{
    public class CustTableViewModel_RalvaDex : CustTableViewModel
    {
        public CustTableViewModel_RalvaDex(
            IWindowManager windowManager,
            IMessageBoxService messageBoxService
            ) : base(windowManager, messageBoxService)
        { }

        public override void Confirm()
        {
            ShowSubBaseForm(ActionHelper,"正在保存字段...");
        }

        void ActionHelper()
        {
            // Dispatcher.Invoke blocks until ActionHelperSub finishes on the UI thread, so the
            // editor view updates and the close run on that thread.
            Application.Current.Dispatcher.Invoke(ActionHelperSub);
        }

        void ActionHelperSub()
        {
            List<string> selectCusField, entCusField;
            // The selected custom field names returned here feed the field-text preparation below.
            StaticObj.MainBuss.SaveProjectInfo(CurrentProjectInfo, PrjEditInfo, out selectCusField, out entCusField);
            
            var wordEditVm = GetVM<WordEditViewModel>(false);
            wordEditVm.WordEditBuss.PrepareWordTable(CurrentProjectInfo, ProjectTableList.Select(x => x.Id).ToList());
            wordEditVm.WordEditBuss.PrepareWordFieldText(CurrentProjectInfo, selectCusField);
            wordEditVm.WordEditView.UpdateAllWord(
                CurrentProjectInfo.ValidateList,
                StaticObj.WordTextFieldValueCache,
                StaticObj.WordCheckBoxValueCache,
                StaticObj.WordTextFieldEmptyValueCache,
                StaticObj.WordTableCache,
                StaticObj.DiabledWordFields,
                StaticObj.SyncCanEditWordFieldDict);
            
            // The dialog result is set before closing so the caller sees true.
            WindowDialogResult = true;
            TryCloseAsync(true);
        }
    }
}
