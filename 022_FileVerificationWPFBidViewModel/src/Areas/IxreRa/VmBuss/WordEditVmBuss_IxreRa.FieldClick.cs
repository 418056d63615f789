/*
 * Handles a click on a field in the Word editor for this area by deciding which editor to open and
 * how to write the result back into the document and the shared caches in StaticObj. Bidder and
 * consortium codes, and codes in Env_IxreRa.ZrjzsInfoFields, open table dialogs. Any other code is
 * looked up in ValidateList by its source code and must pass the enabled flag, the hidden-link
 * rule and IsFieldCanEdit. It then goes to a dialog for a type-linked group, to a dialog or inline
 * editor chosen by validate.Type, or to an in-place checkbox toggle. The method returns true only
 * when a table dialog was shown, a type-linked dialog was confirmed, or a dashed checkbox code was
 * toggled; the inline editors report their changes through OnModelPropertyChanged.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.IxreRa;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Word;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;

namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss
{
    public partial class WordEditVmBuss_IxreRa : WordeEditVmBussBase
    {
        /// <summary>
        /// Routes one field click to its editor and returns true only on the paths that finish
        /// their own update here. The Text and radio branches and every inline editor end by
        /// returning false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The as-cast yields null when T is not ProjectInfoTextViewModel. The result is only
            // passed on to change callbacks and used as the target for command invocation.
            var prjInfoTextVm = (prjInfoTextVmT as ProjectInfoTextViewModel);
            // An empty code has no field to edit, so the click is ignored.
            if (string.IsNullOrEmpty(fieldCode))
                return false;
            // Consortium fields count here only when the file accepts a consortium and the code
            // also exists in ProjectInfoList. Otherwise they fall through to the generic lookup
            // below.
            if (BaseEnv.BidderInfoFields.Contains(fieldCode) || (prjFileInfo.IsAcceptConsortium && BaseEnv.LhtInfoFields.Contains(fieldCode) && prjFileInfo.ProjectInfoList.Any(p => string.Equals(p.Code, fieldCode))))
            {
                var wordTablesViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                var editInfo = prjFileInfo.GetEditInfo(true);
                // The dialog title and the XML table layout name select the bidder-information
                // table set.
                wordTablesViewModel.Init(editInfo, "投标人信息", "BidderInfoWordTables.xml");
                WindowManager.ShowDialog(wordTablesViewModel);
                return true;
            }
            if (Env_IxreRa.ZrjzsInfoFields.Contains(fieldCode))
            {
                var wordTablesViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                var editInfo = prjFileInfo.GetEditInfo(true);
                // Same dialog flow as the bidder table, but with the area's own layout file.
                wordTablesViewModel.Init(editInfo, "续建方案", "IxreRaBml_ZrjzsWordTables.xml");
                WindowManager.ShowDialog(wordTablesViewModel);
                return true;
            }
            // The normalized code is used for the ValidateList, ProjectInfoList and SelectList
            // lookups, while the editors still receive the raw fieldCode and fieldRangeText.
            var code = FormatHelper.GetSourceFieldCode(fieldCode);
            var validate = prjFileInfo.ValidateList.FirstOrDefault((ValidateInfo p) => string.Equals(p.Code, code));
            if (validate != null)
            {
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault((ProjectNumberInfo p) => p.Code == validate.Code);
                // A validation entry with IsEnabled "0" makes the field read-only.
                if (validate.IsEnabled == "0")
                    return false;
                // A hidden field with a link or an XML node path is editable only when its link
                // condition holds. A hidden field with an XML path but no LinkID is always
                // refused.
                if (info != null && info.IsHide && (!string.IsNullOrEmpty(info.LinkID) ||
                                                    !string.IsNullOrEmpty(validate.XmlNodePath)))
                {
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        var projectNumberInfo =
                            prjFileInfo.ProjectInfoList.FirstOrDefault((ProjectNumberInfo p) =>
                                p.Code == info.LinkID);
                        // Warns only when the linked value is set and matches LinkValue neither
                        // whole nor as a member on either side of a ',' or '|' split. For example,
                        // LinkValue "1,2" and linked value "2" pass, while "3" warns.
                        if (projectNumberInfo != null && !string.IsNullOrEmpty(projectNumberInfo.Value) &&
                            projectNumberInfo.Value != validate.LinkValue &&
                            !projectNumberInfo.Value.Split(',', '|').Contains(validate.LinkValue) &&
                            !validate.LinkValue.Split(',', '|').Contains(projectNumberInfo.Value))
                        {
                            // The option "0" is left out of the message. For example, LinkValue
                            // "0|1|2" is shown as "1或2".
                            var value2 = string.Join("或",
                                validate.LinkValue.Split(',', '|').Where((string p) => p != "0"));
                            MessageBoxService.Warning("请使“" + projectNumberInfo.Name + "”为“" + value2 + "”！");
                            return false;
                        }
                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        return false;
                    }
                }
                // Checks the separate LinkID/LinkValue dependency even when the field is not
                // hidden.
                if (!IsFieldCanEdit(prjFileInfo, code, validate))
                    return false;
                // A TypeLinkId means the click edits the whole group of project entries whose
                // LinkID equals that id, in one dialog.
                if (!string.IsNullOrEmpty(validate.TypeLinkId))
                {
                    var projectInfos =
                        new ThreadSafeObservableCollection<ProjectNumberInfo>(prjFileInfo.ProjectInfoList
                            .Where((ProjectNumberInfo p) => p.LinkID == validate.TypeLinkId).ToList());
                    var wordProjectInfoViewModel = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                    wordProjectInfoViewModel.Init(validate.Name, projectInfos);
                    bool? num = WindowManager.ShowDialog(wordProjectInfoViewModel);
                    // Counts only an explicit true from the dialog; null and false are both
                    // treated as cancel.
                    if ((num.GetValueOrDefault() == true) & num.HasValue)
                    {
                        // Field texts are rebuilt before the full document refresh so that
                        // UpdateAllWord reads the new caches. The refresh is skipped when the
                        // current file is not a Word file.
                        PrepareWordFieldText(prjFileInfo);
                        if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                        {
                            wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache,
                                StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null,
                                StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                        }
                        return true;
                    }
                    return false;
                }
                switch (validate.Type)
                {
                    case "Text":
                    {
                        // Without a ProjectNumberInfo there is no value to edit, so the click is
                        // dropped.
                        if (info == null) return false;
                        var vm = ViewModelExtensions.GetVM<WordTextEditViewModel>(true);
                        vm.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                        bool? num2 = WindowManager.ShowDialog(vm);
                        if ((num2.GetValueOrDefault() == true) & num2.HasValue)
                        {
                            // An empty value is replaced by the cached placeholder for the Word
                            // field name. GetValueOrDefault gives null when no placeholder is
                            // cached.
                            var wordValue =
                                string.IsNullOrEmpty(info.Value)
                                    ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName)
                                    : info.Value;
                            // The document and the text cache are both updated with the same key
                            // and value, so later UpdateAllWord calls redraw the same text.
                            // afterFieldClick runs only after a confirmed edit.
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue,
                                (string s, string s1) => wordValue);
                            afterFieldClick();
                        }

                        break;
                    }
                    // List, date and money fields open an inline editor element. Its change
                    // delegate forwards the edited validate/info pair to OnModelPropertyChanged,
                    // together with the captured file, document URL and callbacks.
                    case Constants.WORD_LIST:
                        wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor,
                            new WordEditorViewModel(validate, info, null, delegate(ValidateInfo _validate, ProjectNumberInfo _info)
                            {
                                OnModelPropertyChanged(prjFileInfo, _validate, _info, null, currentDocUrl,
                                    prjInfoTextVm, wordEditView, afterFieldClick);
                            }));
                        break;
                    case Constants.WORD_DATE:
                        wordEditView.ShowEditElement(FieldEditElementType.Data,
                            new WordEditorViewModel(validate, info, null, delegate(ValidateInfo _validate, ProjectNumberInfo _info)
                            {
                                OnModelPropertyChanged(prjFileInfo, _validate, _info, null, currentDocUrl,
                                    prjInfoTextVm, wordEditView, afterFieldClick);
                            }));
                        break;
                    case Constants.WORD_MONEY:
                        wordEditView.ShowEditElement(FieldEditElementType.Money,
                            new WordEditorViewModel(validate, info, null, delegate(ValidateInfo _validate, ProjectNumberInfo _info)
                            {
                                OnModelPropertyChanged(prjFileInfo, _validate, _info, null, currentDocUrl,
                                    prjInfoTextVm, wordEditView, afterFieldClick);
                            }));
                        break;
                    case Constants.WORD_RADIO:
                    {
                        // Radio fields are edited through the same single-entry project dialog
                        // used for type-linked groups, with a one-item collection.
                        var radioInfo =
                            prjFileInfo.ProjectInfoList.FirstOrDefault((ProjectNumberInfo p) => p.Code == validate.Code);
                        var projectNumberInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                        projectNumberInfos.Add(radioInfo);
                        var wordProjectInfoViewModel = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                        wordProjectInfoViewModel.Init(radioInfo.Name, projectNumberInfos);
                        bool? flag = WindowManager.ShowDialog(wordProjectInfoViewModel);
                        if ((flag.GetValueOrDefault() == true) & flag.HasValue)
                        {
                            // Same refresh order as the type-linked dialog: rebuild the field
                            // texts first, then redraw the whole Word document.
                            PrepareWordFieldText(prjFileInfo);
                            if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                            {
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache,
                                    StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null,
                                    StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            }
                        }

                        break;
                    }
                    default:
                    {
                        // A checkbox field with no dash in the clicked code opens the checkbox
                        // editor. A dashed code such as "A-x" is one option of group "A" and is
                        // toggled in place.
                        if (validate.IsCheckBox == "1")
                        {
                            if (!fieldCode.Contains("-"))
                            {
                                // The matching SelectList entry is passed to the editor and to the
                                // change callback.
                                var selectInfo = prjFileInfo.SelectList.FirstOrDefault(s => s.Code == code);
                                wordEditView.ShowEditElement(FieldEditElementType.CheckBox,
                                    new WordEditorViewModel(validate, info, selectInfo,
                                        delegate(ValidateInfo _validate, ProjectNumberInfo _info)
                                        {
                                            OnModelPropertyChanged(prjFileInfo, _validate, _info, selectInfo,
                                                currentDocUrl, prjInfoTextVm, wordEditView, afterFieldClick);
                                        }));
                            }
                            else
                            {
                                string value2 = string.Empty;
                                // Because the code contains a dash here, strings has at least two
                                // parts: strings[0] is the group field name and strings[1] is the
                                // option.
                                var strings = fieldCode.Split('-');
                                var flag2 = false;
                                // Collects every range text to checkbox-mark or text change, so
                                // the document is updated in one batch further down.
                                var dictionary = new Dictionary<string, string>();
                                if (strings[0] == validate.WordFieldName)
                                {
                                    // Clicking the "是" option flips the value between "是" and "否",
                                    // and the clicked range is marked checked when the value is
                                    // now "是".
                                    if (strings.Length == 1 || strings[1] == "是")
                                    {
                                        info.Value = (info.Value == "是") ? "否" : "是";
                                        dictionary.AddOrUpdate(fieldRangeText.Trim(), (info.Value == "是") ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), (info.Value == "是") ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (string s, string s1) => (info.Value == "是") ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        flag2 = true;
                                    }
                                }
                                // The "否" option works the same way, mirrored: the clicked range
                                // is checked when the value is now "否". flag2 stops both toggles
                                // from running on the same click.
                                if (!flag2 && strings[0] == validate.WordFieldName)
                                {
                                    if (strings.Length == 1 || strings[1] == "否")
                                    {
                                        info.Value = ((info.Value == "否") ? "是" : "否");
                                        dictionary.AddOrUpdate(fieldRangeText.Trim(), (info.Value == "否") ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), (info.Value == "否") ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (string s, string s1) => (info.Value == "否") ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        flag2 = true;
                                    }
                                }
                                if (strings.Length > 1)
                                {
                                    // Any other option acts like a radio button that can be
                                    // deselected. For example, value "x" and a click on "A-y" give
                                    // "y", while a second click on "A-y" clears the value to "".
                                    if (!flag2)
                                    {
                                        if (info.Value != strings[1])
                                        {
                                            info.Value = strings[1];
                                        }
                                        else
                                        {
                                            info.Value = "";
                                        }
                                    }
                                    foreach (var item in allFieldRangeText)
                                    {
                                        // After a "是"/"否" toggle, the clicked code itself is
                                        // skipped, because the toggle above has already decided
                                        // its mark.
                                        if (flag2 && item == fieldCode)
                                            continue;
                                        // The plain group field, with no dash, receives the option
                                        // text as its displayed value in the text cache.
                                        if (item == fieldCode.Split('-')[0])
                                        {
                                            dictionary.AddOrUpdate(item, strings[1]);
                                            StaticObj.WordTextFieldValueCache.AddOrUpdate(item, strings[1], (string s, string s1) => strings[1]);
                                        }
                                        else if (item.Split('-')[0] == strings[0])
                                        {
                                            // Each sibling option is checked only when its suffix
                                            // equals the new value. For example, value "y" marks
                                            // "A-y" checked and "A-x" unchecked.
                                            value2 = ((item.Split('-')[1] == info.Value) ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                            dictionary.AddOrUpdate(item, value2);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, value2, (string s, string s1) => value2);
                                        }
                                    }
                                }
                                if (!string.IsNullOrEmpty(validate.CommandName))
                                {
                                    // CommandName may list several view-model methods separated by
                                    // '|'. Each is invoked through Caliburn.Micro on prjInfoTextVm
                                    // with the entry id and true, before CommandInfoChanged adds
                                    // its changes to the batch.
                                    var array = validate.CommandName.Split('|');
                                    foreach (var method in array)
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, method, null, null, null, new object[2] { info.Id, true });
                                    }
                                    CommandInfoChanged(prjFileInfo, validate.WordFieldName, dictionary);
                                }
                                // Linked-value changes go into the same dictionary, so the single
                                // UpdateWordFieldText call writes the toggled marks and every
                                // dependent field together.
                                LinkValueChanged(prjFileInfo, strings[0], strings[1], dictionary);
                                wordEditView.UpdateWordFieldText(prjFileInfo, dictionary);
                                return true;
                            }
                        }
                        else
                        {
                            // Non-checkbox types not handled above also open the checkbox editor
                            // element, with their SelectList entry.
                            var selectInfo2 = prjFileInfo.SelectList.FirstOrDefault(s => s.Code == code);
                            wordEditView.ShowEditElement(FieldEditElementType.CheckBox,
                                new WordEditorViewModel(validate, info, selectInfo2,
                                    delegate(ValidateInfo _validate, ProjectNumberInfo _info)
                                    {
                                        OnModelPropertyChanged(prjFileInfo, _validate, _info, selectInfo2,
                                            currentDocUrl, prjInfoTextVm, wordEditView, afterFieldClick);
                                    }));
                        }

                        break;
                    }
                }

                // Reached after a dialog or inline editor has been opened; the change itself is
                // applied by that editor or its callback.
                return false;
            }

            // Codes with no validation entry cannot be edited here.
            return false;
        }

        /// <summary>
        /// Decides whether a field's LinkID dependency is met: a field with no LinkID is always
        /// editable. Otherwise it is editable when any ValidateList entry with that code has a
        /// non-empty project value that LinkValue contains as a substring. For example, LinkValue
        /// "1|2" and linked value "2" give true; an empty or missing linked value gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                // ToList takes a snapshot of the matching entries before the loop, and the first
                // matching value ends the search.
                foreach (var item in prjFileInfo.ValidateList.Where((ValidateInfo p) => p.Code == validate.LinkID)
                             .ToList())
                {
                    var projectNumberInfo =
                        prjFileInfo.ProjectInfoList.FirstOrDefault((ProjectNumberInfo p) => p.Code == item.Code);
                    if (projectNumberInfo != null && !string.IsNullOrEmpty(projectNumberInfo.Value) && validate.LinkValue.Contains(projectNumberInfo.Value))
                    {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }
    }
}
