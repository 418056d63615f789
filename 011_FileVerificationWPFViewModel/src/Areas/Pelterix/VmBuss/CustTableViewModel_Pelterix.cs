/*
 * Saves the edited project info for this area and then rebuilds the Word document from it. Confirm
 * hands UpdateWord to ShowSubBaseForm with a saving caption. UpdateWord saves first, because the
 * text field key list that the save returns drives the Word field step. It then fills tables and
 * fields, redraws the document and closes the dialog with a true result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.ViewModel.Areas.Pelterix.VmBuss
{
    public class CustTableViewModel_Pelterix : CustTableViewModel
    {
        public CustTableViewModel_Pelterix(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }

        public override void Confirm()
        {
            //保存当前页信息，并根据表不同做相应的转换更新工作
            //1. 根据输入的字段更新WORD变量并重新生成word文档

            ShowSubBaseForm(UpdateWord, "保存中... ...");

        }

        private void UpdateWord()
        {
            // Runs the whole save-and-rebuild on the WPF UI thread and blocks the caller until it
            // ends, since it touches the Word edit view and closes this window.
            Application.Current.Dispatcher.Invoke(() =>
            {
                List<string> textFieldKeyList = null;
                List<string> checkBoxFieldKeyList = null;

                //1. 把值推送到 StaticObj.TextFieldDict StaticObj.CheckBoxFieldDict 等
                StaticObj.MainBuss.SaveProjectInfo(CurrentProjectInfo,PrjEditInfo, out textFieldKeyList, out checkBoxFieldKeyList);

                var vme = GetVM<WordEditViewModel>(false);
              
                //2. 填充表格数据
                vme.WordEditBuss.PrepareWordTable(CurrentProjectInfo, ProjectTableList.Select(x => x.Id).ToList());

                //3. 填充所有的字段变量值
                vme.WordEditBuss.PrepareWordFieldText(CurrentProjectInfo, textFieldKeyList);

                //4. 重新生成（更新）WORD 表格和文字变量值
                vme.WordEditView.UpdateAllWord(CurrentProjectInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache
                        , StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);

                // Set before closing so the code that opened this dialog reads a true result.
                WindowDialogResult = true;

                this.TryCloseAsync(true);
            });
        }

    }
}
