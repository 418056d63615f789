/*
 * Handles a click on a field in the Word editor and decides which edit, if any, follows. A fixed
 * set of field codes is handled first, by opening table or project-info dialogs. Any other code is
 * mapped to its ValidateInfo and ProjectNumberInfo, checked for being enabled, link-visible and
 * editable, and then dispatched by validation type to a text dialog, an inline editor, or in-place
 * checkbox toggling. Edits flow through prjFileInfo, the StaticObj text, checkbox, empty-value and
 * table caches, and the wordEditView calls that redraw the document. Inline editors get a shared
 * callback that writes the chosen value back, and afterFieldClick runs after each single text
 * write.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Sl;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModel.Word;

namespace FileVerification.WPF.ViewModel.Areas.Sl.VmBuss
{
    public partial class WordEditVmBuss_Sl : WordeEditVmBussBase
    {
        /// <summary>
        /// Returns true on the paths that finish an edit here: table dialogs, confirmed
        /// project-info dialogs and checkbox toggles. It returns false when the click is refused,
        /// cancelled or handed to an inline editor, and also after the text dialog even when that
        /// dialog wrote a value. The type argument is used only through the cast to
        /// ProjectInfoTextViewModel, which is the target of the command invocations in the checkbox
        /// path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The as cast yields null rather than throwing when the argument is of another type.
            ProjectInfoTextViewModel prjInfoTextVm =  prjInfoTextVmT as ProjectInfoTextViewModel;
            // Plain concatenation, so BaseDir must already end with a separator or currentDocUrl
            // must start with one.
            string sourceDocPath = prjFileInfo.BaseDir + currentDocUrl;
            // An empty or null code matches no field, so nothing opens.
            if (string.IsNullOrEmpty(fieldCode))
            {
                return false;
            }
            #region
            // Field codes handled in this switch skip the ValidateInfo lookup below; only the
            // default case falls through to it.
            switch (fieldCode) 
            {
                // Opens the table editor for the table bound to this field; the dialog result is
                // ignored and the click always counts as handled.
                case Am.BaseInfo.FIELDCODE_BLZKXMC:
                    {
                        WordTablesViewModel child = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                        ProjectEditInfo editInfo = prjFileInfo.GetEditInfo();
                        child.Init(editInfo, Am.BaseInfo.FIELDNAME_BLZKXMC, An.Table.BJFW, "");
                        base.WindowManager.ShowDialog(child, null, null);
                        return true;
                    }
                case Am.BaseInfo.FIELDCODE_ZLXM:
                    {
                        WordTablesViewModel child = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                        ProjectEditInfo editInfo = prjFileInfo.GetEditInfo();
                        child.Init(editInfo, Am.BaseInfo.FIELDNAME_ZLXM, An.Table.ZLJGCLXX, "");
                        base.WindowManager.ShowDialog(child, null, null);
                        return true;
                    }
                // This field can only be edited once the bidder information exists:
                // ProjectInfoList must still hold one of the two detail fields, and the text cache
                // must hold one of the two expected values.
                case Am.BaseInfo.FIELDCODE_XGWDBH:
                    {
                        if (prjFileInfo.ProjectInfoList.Any(x => Equals(x.WordFieldName, Am.BaseInfo.FIELDCODE_ZZSMC) || Equals(x.WordFieldName, Am.BaseInfo.FIELDCODE_ZBR)))
                        {
                            // Checks the cached display values, not ProjectInfoList, so it depends
                            // on what has already been pushed to the text cache.
                            if (StaticObj.WordTextFieldValueCache.Any(x => x.Value == Am.BaseInfo.FIELDNAME_JSY || x.Value == An.Table.FBF))
                            {
                                WordTablesViewModel child = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                                ProjectEditInfo editInfo = prjFileInfo.GetEditInfo();
                                child.Init(editInfo, Am.BaseInfo.FIELDNAME_XGWDBH, An.Table.XGJTBDWXXXXXX, "");
                                // The field value is rebuilt from the project tables and written
                                // into the open document before the dialog is shown.
                                string tableContent = Env_Sl.GetContent(prjFileInfo.ProjectTableList, Am.BaseInfo.FIELDCODE_XGWDBH);
                                prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == Am.BaseInfo.FIELDCODE_XGWDBH).Value = tableContent;
                                // Only the entries named after this one field code go into the
                                // dictionary; ToDictionary throws if ProjectInfoList holds two
                                // entries with that name.
                                Dictionary<string, string> fieldTexts = prjFileInfo.ProjectInfoList.Where(x => x.WordFieldName == Am.BaseInfo.FIELDCODE_XGWDBH).ToDictionary(x => x.WordFieldName, x => x.Value);
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldTexts);
                                base.WindowManager.ShowDialog(child, null, null);
                                // After the modal dialog closes, the document is refreshed by path
                                // through wordOperate, with the table cache included, rather than
                                // through wordEditView as in the other branches.
                                if (FileHelper.IsWordFile(sourceDocPath))
                                {
                                    wordOperate.UpdateAllWord(sourceDocPath, prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, true);
                                }
                                return true;
                            }
                            else
                            {
                                // Refused when neither expected value is in the text cache.
                                base.MessageBoxService.Warning("【表：投标单位信息表】的【078】投标总承包商名称或其【079】名称名称尚未填写。"); 
                                return false;
                            }
                        }
                        else
                        {
                            // Refused when neither detail field is left in ProjectInfoList.
                            base.MessageBoxService.Warning("【表：投标单位信息表】的【078】投标总承包商名称或其【079】名称细化字段已经被删除。");
                            return false;
                        }
                    }
                // Same pattern as the first two cases, for the ZHCB table.
                case Am.BaseInfo.FIELDCODE_ZHCB:
                    {
                        WordTablesViewModel child = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                        ProjectEditInfo editInfo = prjFileInfo.GetEditInfo();
                        child.Init(editInfo, Am.BaseInfo.FIELDNAME_ZHCB, An.Table.ZHCBBBPGHZ, "");
                        base.WindowManager.ShowDialog(child, null, null);
                        return true;
                    }
                // Nine related attachment fields share one editor: all entries with the
                // FIELDCODE_XXZSZ field name are shown together in a project-info dialog.
                case Am.Table.六张附表1:
                case Am.Table.六张附表2:
                case Am.Table.六张附表3:
                case Am.Table.六张附表4:
                case Am.Table.六张附表5:
                case Am.Table.六张附表6:
                case Am.Table.六张附表7:
                case Am.Table.六张附表8:
                case Am.Table.六张附表9:
                    {
                        // Without any XXZSZ entry, the click is refused with a warning.
                        if (prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == Am.BaseInfo.FIELDCODE_XXZSZ))
                        {
                            // The collection holds the same ProjectNumberInfo objects as
                            // ProjectInfoList, not copies.
                            ThreadSafeObservableCollection<ProjectNumberInfo> view = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjFileInfo.ProjectInfoList.Where(x => Equals(x.WordFieldName, Am.BaseInfo.FIELDCODE_XXZSZ)).ToList());
                            var child = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                            child.Init(An.Table.XXZCODE, view);
                            bool? dialogResult = base.WindowManager.ShowDialog(child, null, null);
                            if (dialogResult == true)
                            {
                                // On confirm, the XGWDBH text is rebuilt from the tables and
                                // PrepareWordFieldText runs before the redraw reads the StaticObj
                                // caches.
                                string tableContent = Env_Sl.GetContent(prjFileInfo.ProjectTableList, Am.BaseInfo.FIELDCODE_XGWDBH);
                                prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == Am.BaseInfo.FIELDCODE_XGWDBH).Value = tableContent;
                                PrepareWordFieldText(prjFileInfo);
                                sourceDocPath = prjFileInfo.BaseDir + currentDocUrl;
                                if (FileHelper.IsWordFile(sourceDocPath))
                                {
                                    // The table cache argument is null here, where the XGWDBH
                                    // branch passes StaticObj.WordTableCache.
                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                                }
                                return true;
                            }
                        }
                        else
                        {
                            base.MessageBoxService.Warning("【表：投标单位信息表】的【078】投标总承包商名称或其【079】名称细化字段已经被删除。");
                            return false;
                        }
                        // Reached when the dialog is cancelled; nothing is redrawn.
                        return false;
                    }
                // These two fields are never edited directly; a click always shows a warning and
                // is refused.
                case Am.BaseInfo.FIELDCODE_STFWDTLXXX:
                case Am.BaseInfo.FIELDCODE_QTLXJJ:
                    {
                        base.MessageBoxService.Warning("【表：设计团队工作人员信息表】尚未填写。");
                        return false;
                    }
                default:
                    {
                        break;
                    }
            }
            #endregion
            // Maps the clicked code to the code stored on ValidateInfo. The first match wins if
            // several share it, and no match ends the method with false.
            string code = FormatHelper.GetSourceFieldCode(fieldCode);
            ValidateInfo validate = prjFileInfo.ValidateList.FirstOrDefault(x => x.FieldCode == code);
            if (validate != null)
            {
                // info may be null; only some of the type branches below check for that.
                ProjectNumberInfo info = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.Id == validate.MappingID);
                // IsEnabled is a string flag compared with the exact text False.
                if (validate.IsEnabled == "False")
                {
                    return false;
                }
                // A hidden field can still be edited when it is linked to another field whose
                // value allows it; hidden fields with neither a link nor an XmlNodePath pass on.
                if (info != null && info.IsHide) 
                {
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        ProjectNumberInfo srcInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.Id == info.LinkID);
                        if (srcInfo != null && srcInfo.Value != validate.LinkValue)
                        {
                            var linkValues = validate.LinkValue.Split(new char[] { ',', '|' });
                            // Editing is allowed when the source value is one of the LinkValue
                            // parts, or when LinkValue is one of the source value parts. Example:
                            // with LinkValue A|B, a source value of B passes; a source value of C,
                            // or an empty one, shows a warning listing A、B and refuses the click.
                            if (string.IsNullOrEmpty(srcInfo.Value) || (!srcInfo.Value.Split(new char[] { ',', '|' }).Contains(validate.LinkValue) && !linkValues.Contains(srcInfo.Value))) 
                            {
                                // Empty parts are dropped, so a trailing comma in LinkValue adds
                                // no blank name.
                                var names = string.Join("、", validate.LinkValue.Split(new char[] { ',', '|' }).Where(x => !string.IsNullOrEmpty(x)));
                                base.MessageBoxService.Warning("字段" + srcInfo.Name + "为" + names + "时该字段才能被编辑！");
                                return false;
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath)) 
                    {
                        // A hidden field with no link but bound to an XML node is refused without
                        // a message.
                        return false;
                    }


                }

                // Runs after the hidden-field checks, so it only sees fields that passed them.
                if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate))
                {
                    return false;
                }
                // What the inline editors do on confirm: the value, or the field's empty
                // placeholder, goes to the clicked range and the text cache, as after the text
                // dialog below.
                System.Action<ValidateInfo, ProjectNumberInfo> trySelectAction = (v, i) =>
                {
                    // The placeholder is looked up by the info's field name, while the text cache
                    // is keyed by the clicked range text.
                    var selectedValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                    wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, selectedValue);
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, selectedValue, (id, oldText) => selectedValue);
                    afterFieldClick();
                };
                // Types handled in this switch return inside it; only the default case reaches the
                // IsCheckBox handling below.
                switch (validate.Type)
                {
                    // Needs info for the tooltip and current value; a missing info refuses the
                    // click.
                    case Am.Type.String:
                        {
                            if (info == null)
                            {
                                return false;
                            }
                            var wordTextEditViewModel = ViewModelExtensions.GetVM<WordTextEditViewModel>();
                            wordTextEditViewModel.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                            bool? dialogResult = base.WindowManager.ShowDialog(wordTextEditViewModel, null, null);
                            if (dialogResult == true)
                            {
                                // Same write-back as trySelectAction, but it reads info.Value
                                // after the dialog has closed.
                                var wordValue = string.IsNullOrWhiteSpace(info.Value) == true ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (id, oldText) => wordValue);
                                afterFieldClick();
                            }
                            // Returns false even after a confirmed edit; the document and cache
                            // were already updated above.
                            return false;
                        }
                    // The inline editors return false at once; their result arrives later through
                    // trySelectAction.
                    case Am.Type.InputRadio:
                    case Am.Type.InputCheckbox:
                        {
                            wordEditView.ShowEditElement(FieldEditElementType.CheckboxWithText, new WordEditorViewModel(validate, info, null, trySelectAction));
                            return false;
                        }
                    case Am.Type.Word:
                        {
                            wordEditView.ShowEditElement(FieldEditElementType.Word, new WordEditorViewModel(validate, info, null, trySelectAction));
                            return false;
                        }
                    case Am.Type.Date:
                    case Am.Type.DateTime:
                        {
                            wordEditView.ShowEditElement(FieldEditElementType.DateEditor, new WordEditorViewModel(validate, info, null, trySelectAction));
                            return false;
                        }
                    // The option list is the SelectInfo whose id equals the field's mapping id; it
                    // is null when none matches.
                    case Am.Type.Combobox:
                        {
                            SelectInfo select = prjFileInfo.SelectList.FirstOrDefault(x => x.Id == validate.MappingID);
                            wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, select, trySelectAction));
                            return false;
                        }
                    // Edits only the mapped entry, through the same project-info dialog as the
                    // attachment fields, with its Name as the first Init argument.
                    case Am.Type.Checkbox:
                        {
                            var word = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.Id == validate.MappingID);
                            var container = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                            container.Add(word);
                            var child = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                            child.Init(word.Name, container);
                            bool? dialogResult = base.WindowManager.ShowDialog(child, null, null);
                            if (dialogResult == true)
                            {
                                // On confirm, the full document is redrawn, as in the
                                // attachment-field branch.
                                PrepareWordFieldText(prjFileInfo);
                                if (FileHelper.IsWordFile(sourceDocPath))
                                {
                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                                }                  
                                return true;
                            }
                            return false;
                           
                        }

                    // Every other type, including unknown ones, goes on to the IsCheckBox
                    // handling.
                    default: break;
                }
                // Checkbox fields whose code carries the combination marker are toggled here in
                // place; the others get the checkbox editor.
                if (validate.IsCheckBox == "True")
                {
                    if (fieldCode.Contains(Am.SplitFlag.Combination))
                    {
                        string content = string.Empty;
                        // The code is read as a field name followed by an option. Example: X-A
                        // gives X and A, while a code with no dash gives only X.
                        string[] values = fieldCode.Split('-');
                        bool isProcessed = false;
                        Dictionary<string, string> dictText = new Dictionary<string, string>();
                        // Yes/No style: the option is Yes, No or missing, and the click cycles
                        // info.Value among Yes, No and empty.
                        if (values[0] == validate.WordFieldName)
                        {
                            if (values.Length == 1 || values[1] == Am.BaseInfo.WordFieldValue_Yes)
                            {
                                // isRequired is true when the field is required or when the
                                // document has no companion range made of the name plus the
                                // 七张附表_大写数字0 suffix. Clicking a field already set to Yes gives No
                                // when it is required and empty otherwise; any other value becomes
                                // Yes. Example: value Yes, not required, companion range present:
                                // the value becomes empty and the box is unchecked.
                                bool isRequired = validate.IsRequired == "True" || !allFieldRangeText.Contains(values[0] + Am.BaseInfo.七张附表_大写数字0);
                                info.Value = info.Value == Am.BaseInfo.WordFieldValue_Yes ? isRequired ? Am.BaseInfo.WordFieldValue_No : "" : Am.BaseInfo.WordFieldValue_Yes;
                                // The clicked range is checked only if the new value is Yes; the
                                // same mark goes to dictText for the document and to the checkbox
                                // cache.
                                dictText.AddOrUpdate(fieldRangeText.Trim(), info.Value == Am.BaseInfo.WordFieldValue_Yes ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Am.BaseInfo.WordFieldValue_Yes ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (id, oldText) => info.Value == Am.BaseInfo.WordFieldValue_Yes ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                isProcessed = true;
                            }
                            else if (values[1] == Am.BaseInfo.WordFieldValue_No)
                            {
                                // Mirror of the Yes branch for No, using the ShiDangZheng suffix
                                // to look for the companion range.
                                bool isRequired = validate.IsRequired == "True" || !allFieldRangeText.Contains(values[0] + Am.ZZBlank.WordFieldValue_ShiDangZheng);
                                info.Value = info.Value == Am.BaseInfo.WordFieldValue_No ? isRequired ? Am.BaseInfo.WordFieldValue_Yes : "" : Am.BaseInfo.WordFieldValue_No;
                                dictText.AddOrUpdate(fieldRangeText.Trim(), info.Value == Am.BaseInfo.WordFieldValue_No ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Am.BaseInfo.WordFieldValue_No ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (id, oldText) => info.Value == Am.BaseInfo.WordFieldValue_No ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                isProcessed = true;
                            }
                        }

                        // Ids of tables whose rows are cleared below; they are rebuilt and redrawn
                        // together near the end.
                        List<string> updateTableIds = new List<string>();
                        if (values.Length > 1)
                        {
                            // Options not handled above act as radio buttons: clicking the
                            // selected option clears the value, and any other option selects it.
                            // Example: with value A, a click on X-A gives empty and a click on X-B
                            // gives B.
                            if (!isProcessed)
                            {
                                if (info.Value != values[1])
                                {
                                    info.Value = values[1];
                                }
                                else
                                {
                                    info.Value = "";
                                }
                            }
                            // Every range of the same field is redrawn from the new value, so the
                            // other options of a radio group become unchecked.
                            foreach (string fieldRange in allFieldRangeText)
                            {
                                // When the click was already handled as Yes/No, the clicked range
                                // keeps the mark set above.
                                if (!isProcessed || fieldRange != fieldCode)
                                {
                                    // This is the bare field range without an option suffix. It
                                    // receives the stored option text itself, not a check mark.
                                    if (fieldRange == fieldCode.Split('-')[0])
                                    {
                                        dictText.AddOrUpdate(fieldRange, info.Value);
                                        StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRange, info.Value, (id, oldText) => info.Value);
                                    }
                                    else if (fieldRange.Split('-')[0] == values[0])
                                    {
                                        // A sibling option range is checked only if its suffix
                                        // equals the new value.
                                        if (fieldRange.Split('-')[1] == info.Value)
                                        {
                                            content = Constants.WORD_CHECK;
                                        }
                                        else
                                        {
                                            content = Constants.WORD_UNCHECK;
                                        }
                                        dictText.AddOrUpdate(fieldRange, content);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRange, content, (id, oldText) => content);
                                    }
                                    // When info is the 开工条件 field and not Yes, dependent ranges
                                    // are reset: the first four attachment ranges are unchecked,
                                    // and the later ones and XGWDBH get their empty placeholder.
                                    // Each reset happens only for ranges listed in
                                    // allFieldRangeText.
                                    if (info.WordFieldName == Am.ZZ7.开工条件
                                        && info.Value != Am.BaseInfo.WordFieldValue_Yes)
                                    {
                                        if (fieldRange == Am.Table.六张附表1
                                            || fieldRange == Am.Table.六张附表2
                                            || fieldRange == Am.Table.六张附表3
                                            || fieldRange == Am.Table.六张附表4)
                                        {
                                            dictText.AddOrUpdate(fieldRange, Constants.WORD_UNCHECK);
                                            // The cache is set to unchecked as well, as dictText
                                            // pushes unchecked to the document.
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRange, Constants.WORD_UNCHECK, (id, oldText) => Constants.WORD_UNCHECK);
                                        }
                                        else if (fieldRange == Am.Table.六张附表6
                                       || fieldRange == Am.Table.六张附表7
                                       || fieldRange == Am.Table.六张附表8
                                       || fieldRange == Am.Table.六张附表9
                                       || fieldRange == Am.BaseInfo.FIELDCODE_XGWDBH)
                                        {
                                            // TryGetValue leaves empty null when no placeholder is
                                            // cached, and that null is what goes to dictText.
                                            StaticObj.WordTextFieldEmptyValueCache.TryGetValue(fieldRange, out string empty);
                                            dictText.AddOrUpdate(fieldRange, empty);
                                        }
                                        if (fieldRange == Am.BaseInfo.FIELDCODE_XGWDBH)
                                        {
                                            string tableContent = Env_Sl.GetContent(prjFileInfo.ProjectTableList, Am.BaseInfo.FIELDCODE_XGWDBH);
                                            prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == Am.BaseInfo.FIELDCODE_XGWDBH).Value = tableContent;
                                            // Overrides the placeholder set just above with the
                                            // field name text, and empties the ProjInfo table so
                                            // that it is redrawn with no rows.
                                            dictText.AddOrUpdate(Am.BaseInfo.FIELDCODE_XGWDBH, Am.BaseInfo.FIELDNAME_XGWDBH);
                                            var table = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.WordTableName == Am.Table.ProjInfo);
                                            if (table != null && table.TabRows.Count > 0)
                                            {
                                                table.TabRows.Clear();
                                                updateTableIds.Add(table.Id);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Each command named in CommandName, separated by '|', is invoked on the
                        // text view model with the field id and true; CommandInfoChanged then
                        // receives dictText.
                        if (!string.IsNullOrEmpty(validate.CommandName))
                        {
                            foreach (string commandName in validate.CommandName.Split('|'))
                            {
                                Caliburn.Micro.Action.Invoke(prjInfoTextVm, commandName, null, null, null, new object[] { info.Id, true });
                            }
                            CommandInfoChanged(prjFileInfo, validate.WordFieldName, dictText);
                        }
                        // Runs on every combination click, after any commands, with the field name
                        // and the option text.
                        LinkValueChanged(prjFileInfo, values[0], values[1], dictText);
                        // When 开工条件批示 is not Yes and the SFHQKGTJPS entry exists, the two ZBSMFJ
                        // checkboxes are unchecked and that entry's value is cleared.
                        if (info.WordFieldName == Am.ZZ7.开工条件批示
                            && info.Value != Am.BaseInfo.WordFieldValue_Yes)
                        {
                            ProjectNumberInfo info7 = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.Id == An.Cbpgh.SFHQKGTJPS);
                            if (info7 != null)
                            {
                                dictText.AddOrUpdate(An.Cbpgh.ZBSMFJ清单, Constants.WORD_UNCHECK);
                                dictText.AddOrUpdate(An.Cbpgh.ZBSMFJ图纸, Constants.WORD_UNCHECK);
                                if (!string.IsNullOrEmpty(info7.Value))
                                {
                                    info7.Value = "";
                                }
                            }
                        }
                        // Each team table is tied to a switch field: 勘察单位驻场 not being Yes empties
                        // SurTeamWorker, and FIELDCODE_ZHCB not being Yes empties
                        // DesignTeamworker.
                        if (info.WordFieldName == Am.ZZ7.勘察单位驻场 
                            && info.Value != Am.BaseInfo.WordFieldValue_Yes)
                        {
                            var table = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.WordTableName == Am.Table.SurTeamWorker);
                            if (table != null && table.TabRows.Count > 0)
                            {
                                table.TabRows.Clear();
                                updateTableIds.Add(table.Id);
                            }
                        }
                        else if (info.WordFieldName == Am.BaseInfo.FIELDCODE_ZHCB && info.Value != Am.BaseInfo.WordFieldValue_Yes)
                        {
                            var table = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.WordTableName == Am.Table.DesignTeamworker);
                            if (table != null && table.TabRows.Count > 0)
                            {
                                table.TabRows.Clear();
                                updateTableIds.Add(table.Id);
                            }
                        }
                        // Tables are rebuilt into the table cache and redrawn only when at least
                        // one was cleared.
                        if (updateTableIds.Count > 0)
                        {
                            PrepareWordTable(prjFileInfo, updateTableIds);
                            wordEditView.UpdateTable(StaticObj.WordTableCache);
                        }
                        // All collected range texts go to the document in one call, after any
                        // table redraw.
                        wordEditView.UpdateWordFieldText(prjFileInfo, dictText);
                        return true;
                    }
                    else
                    {
                        // Checkbox fields without the combination marker open the checkbox editor
                        // with the mapped option list.
                        SelectInfo target = prjFileInfo.SelectList.FirstOrDefault(x => x.Id == validate.MappingID);
                        wordEditView.ShowEditElement(FieldEditElementType.Checkbox, new WordEditorViewModel(validate, info, target, trySelectAction));
                        return false;
                    }
                }
                else
                {
                    // Non-checkbox fields of any type not handled above also fall back to the
                    // checkbox editor.
                    SelectInfo target = prjFileInfo.SelectList.FirstOrDefault(x => x.Id == validate.MappingID);
                    wordEditView.ShowEditElement(FieldEditElementType.Checkbox, new WordEditorViewModel(validate, info, target, trySelectAction));
                    return false;
                }
            }
            // No ValidateInfo matched the code, so the click is ignored.
            return false;
        }
    }
}
