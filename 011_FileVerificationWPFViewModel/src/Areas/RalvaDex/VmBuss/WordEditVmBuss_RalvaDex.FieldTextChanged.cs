/*
 * Handles a text change in one project field of a Word editing view by running the field's bound
 * commands, rebuilding the whole document when ZbrBegintime or ZbrEndTime changed, and then
 * pushing the new text to the view. Field-name-to-text pairs are collected in helperDict and sent
 * to the view in a single call near the end. The StaticObj caches are shared state that this code
 * both reads and writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Model;
using FileVerification.Business;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.WPF.ViewModelBase.Common;
using System.Windows.Controls;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss
{
    public partial class WordEditVmBuss_RalvaDex:WordeEditVmBussBase
    {
        protected void FieldTextChanged(ProjectNumberInfo info, ValidateInfo v, ProjectNumberInfo i)
        {
            Dictionary<string, string> helperDict = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(v.CommandName))
            {
                // CommandName may hold several method names separated by '|'. For example, "A|B"
                // invokes A and then B on prjInfoTextVm, each with info.Id and true.
                foreach (var commandMethod in v.CommandName.Split('|'))
                {
                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, commandMethod, null, null, null, new object[] { info.Id, true });
                }
                 // No entries have been added to helperDict at this point, so anything
                 // CommandInfoChanged puts into it reaches the view later.
                 wordValueCheckmboxChange.CommandInfoChanged(prjFileInfo,  v.WordFieldName, helperDict);
            }
            switch (v.WordFieldName)
            {
                case "ZbrBegintime":
                case "ZbrEndTime":
                    wordValueCheckmboxChange.PrepareWordFieldText(prjFileInfo, null);
                    // The full document update runs only when wordPath is a Word file.
                    if (FileHelper.IsWordFile(wordPath))
                    {
                        wordOperate.UpdateAllWord(wordPath,
                            prjFileInfo.ValidateList,

                            StaticObj.WordTextFieldValueCache,
                            StaticObj.WordCheckBoxValueCache,
                            StaticObj.WordTextFieldEmptyValueCache,
                           null,
                            StaticObj.DiabledWordFields,
                            StaticObj.SyncCanEditWordFieldDict,
                            true);
                    }
                    break;
            }
            // A blank or whitespace value is replaced by the cached empty-value text for that
            // field.
            string wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
            helperDict.AddOrUpdate(fieldRangeText, wordValue);
            //如果该属性是公式属性，则需要设置缓存值, 
            var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "ElapsedTimeStr-1-end");
            if (exInfo != null)
            {
                helperDict.AddOrUpdate(exInfo.WordFieldName, exInfo.Value);
                // The update lambda returns exInfo.Value, so an existing entry is overwritten.
                StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);
            }
            // This check skips a second identical write when the range name equals the validated
            // field's name.
            if (fieldRangeText != validate.WordFieldName)
            {
                helperDict.AddOrUpdate(validate.WordFieldName, wordValue);
            }
            // The view is updated before the cache and before afterFieldClick runs.
            wordEditView.UpdateWordFieldText(prjFileInfo, helperDict);
            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
            afterFieldClick();
        }
    }
}
