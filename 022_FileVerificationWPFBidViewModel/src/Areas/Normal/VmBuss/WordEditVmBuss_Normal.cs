/*
 * Fills shared static caches on StaticObj from a BidderFileInfo and handles clicks on fields and
 * table bookmarks in a Word document. The caches hold text values, checkbox marks, empty-value
 * placeholders and tables, keyed by Word field name. PrepareWordFieldText and PrepareWordTable
 * clear their caches and refill them from the project items and their validate rules. FieldClick
 * finds the validate rule for a clicked field and checks whether it may be edited. It then opens a
 * modal dialog or an inline editor, writes the result both to the document (through
 * IWordEditViewModelService) and to the caches, and calls afterFieldClick. After a dialog that may
 * change several items, FieldClick calls PrepareWordFieldText again before repainting the whole
 * document, so every cache reflects the new values.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Word;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Normal.VmBuss
{
    /// <summary>
    /// Implementation of the Word edit logic for the Normal area. Every method reads the
    /// BidderFileInfo passed to it and writes to the static caches on StaticObj, so those caches
    /// carry state from one call to the next.
    /// </summary>
    public class WordEditVmBuss_Normal : WordeEditVmBussBase
    {
        /// <summary>
        /// Both services go to the base class; this class uses them later through WindowManager for
        /// modal dialogs and MessageBoxService for warnings.
        /// </summary>
        public WordEditVmBuss_Normal(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// For each project item that has a validate rule with the same Id, it caches an
        /// empty-value placeholder, checkbox keys, the formatted value and an optional default.
        /// Entries are keyed by WordFieldName, else by Code, else by the item's Name. When ids is
        /// null every item is processed; otherwise only items whose Id appears in ids.
        /// </summary>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Only the text and checkbox caches are cleared. WordTextFieldEmptyValueCache is not
            // cleared here; this method only overwrites it one entry at a time.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();
            IList<ProjectNumberInfo> infos;
            if (ids == null)
            {
                infos = prjFileInfo.ProjectInfoList;
            }
            else
            {
                // An empty ids list selects no items, so both caches end up empty. Ids with no
                // matching item are ignored.
                infos = prjFileInfo.ProjectInfoList.Where(x => ids.Contains(x.Id)).ToList();
            }

            foreach (var info in infos)
            {
                // The guard tests info.Name, but entries are usually keyed by WordFieldName or
                // Code. It therefore skips an item only when some earlier entry used that same
                // text as its key.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    // An item with no validate rule of the same Id gets no cache entries at all.
                    var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(v => v.Id == info.Id);
                    if (validateInfo != null)
                    {
                        if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // Stores a placeholder, built by wrapping validateInfo.Name in angle
                            // brackets, for this field name. AddOrUpdate replaces an older
                            // placeholder under the same key, so it follows the rule's current
                            // Name.
                            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, "<" + validateInfo.Name + "为空>", (x, y) => y = "<" + validateInfo.Name + "为空>");
                        }

                        if (validateInfo.IsCheckBox == Constants.YES
                            && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // A single checkbox is keyed by field name, a dash and the current
                            // value; for example, field "Agree" with value "V" gives "Agree-V".
                            // TryAdd keeps the first entry if the key already exists.
                            StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + "-" + info.Value, info.Value);
                        }

                        // With no select list matching CheckBoxType, no option is cached.
                        if (validateInfo.Type == "CHECKBOXLIST" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                        {
                            // The options come from the first select list whose Type equals the
                            // rule's CheckBoxType.
                            var selectInfo = prjFileInfo.SelectList.Where(v => v.Type == validateInfo.CheckBoxType).FirstOrDefault();
                            if (selectInfo != null)
                            foreach (var option in selectInfo.OptionList)
                            {
                                var key = validateInfo.WordFieldName + "-" + option.Value;
                                // info.Value is read as a comma-separated selection. Each option
                                // is compared by its Value, or by its Idx when CheckBoxValueMember
                                // is not "Value". For example, with Idx matching and a value of
                                // "1,3", the options with Idx 1 and 3 get keys of the form
                                // "Field-<option Value>".
                                if (!string.IsNullOrEmpty(info.Value) && info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "Value" ? option.Value : option.Idx.ToString()))
                                {
                                    // The value stored is the whole selection string, not the
                                    // single option's value.
                                    StaticObj.WordCheckBoxValueCache.TryAdd(key, info.Value);
                                }
                            }
                        }

                        // Dates are reformatted using the current culture's standard patterns: "D"
                        // is the long date, "d" the short date, and "f" the long date with short
                        // time. Empty values and values that don't parse are cached unchanged.
                        var value = info.Value;
                        // Type is lower-cased before comparing, so "DATE" and "date" both match
                        // here.
                        if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out var date))
                        {
                            value = date.ToString("D");
                        }
                        else if (validateInfo.Type.ToLower() == "ldate" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out date))
                        {
                            value = date.ToString("d");
                        }
                        else if (validateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out date))
                        {
                            value = date.ToString("f");
                        }

                        if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // When the rule has no WordFieldName, the key falls back to Code, or
                            // to the item's Name if Code is null. TryAdd means the first item
                            // cached under a key wins.
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, value);
                        }
                        else
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, value);
                        }

                        // The default value overrides whatever was cached above, using AddOrUpdate
                        // rather than TryAdd, under the same key.
                        if (validateInfo.IsInitValueByDefaultValue)
                        {
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (x, y) => y = validateInfo.DefaultValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds WordTableCache. A table is added only when it has a table validate rule with
        /// the same Id and GetNormalTable returns non-null for it. When tableIds is given, only
        /// tables whose Id is listed are considered; the two branches differ only in this filter.
        /// </summary>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // The cache is cleared before the early return. A file with a null or empty
            // ProjectTableList therefore leaves the cache empty rather than holding tables from an
            // earlier call.
            StaticObj.WordTableCache.Clear();
            var tables = prjFileInfo.ProjectTableList;
            if (tables == null || tables.Count == 0) return;

            if (tableIds == null)
            {
                foreach (var tb in tables)
                {
                    // A table without a matching validate entry is never cached.
                    var tv = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Id == tb.Id);

                    if (tv != null)
                    {
                        var table = GetNormalTable(tb, prjFileInfo);

                        if (table != null)
                        {
                            StaticObj.WordTableCache.Add(table);
                        }
                    }
                }
            }
            else
            {
                foreach (var tb in tables.Where(x => tableIds.Contains(x.Id)))
                {
                    var tv = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Id == tb.Id);

                    if (tv != null)
                    {
                        var table = GetNormalTable(tb, prjFileInfo);

                        if (table != null)
                        {
                            StaticObj.WordTableCache.Add(table);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The clicked field code is normalised with FormatHelper.GetSourceFieldCode and matched
        /// against each rule's WordFieldName or Code. Editing is then checked: disabled rules,
        /// hidden items with unmet links and IsFieldCanEdit can each refuse it. An editor is chosen
        /// in this order: the linked-items dialog, an editor by Type, an inline toggle for
        /// dash-suffixed checkbox codes, and finally the default checkbox editor. Inline editors
        /// apply changes later in their callbacks, so those paths return false at once. The method
        /// returns true only when the linked dialog is confirmed or a checkbox toggle has been
        /// applied directly.
        /// </summary>
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The generic argument is cast with as. It is used to invoke command names and, in the
            // SELECT/RADIO callback, to find the "_Ex" companion item.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            if (string.IsNullOrEmpty(fieldCode)) return false;
            var code = FormatHelper.GetSourceFieldCode(fieldCode);
            // The first rule whose WordFieldName or Code equals the normalised code is used. A
            // field with no matching rule falls through to the final return false.
            var validate = prjFileInfo.ValidateList.FirstOrDefault(v => v.WordFieldName == code || v.Code == code);
            if (validate != null)
            {
                // info can be null here; the TEXT case returns false when it is.
                ProjectNumberInfo info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validate.Id);

                if (validate.IsEnabled == Constants.NO)
                {
                    return false;
                }

                // A hidden item with a LinkID is refused only when its linked item has a value
                // that disagrees with the rule's LinkValue. A hidden item with no LinkID but with
                // an XmlNodePath is always refused.
                if(info != null && info.IsHide)
                {
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        var linkUncheckedInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == info.LinkID);
                        // The values agree if they are equal, or if either one appears in the
                        // other's list when split on ',' or '|'. Example: a linked value of "A|B"
                        // with LinkValue "B" passes, while a linked value of "C" with LinkValue
                        // "A,B" raises the warning. An empty linked value never raises the
                        // warning.
                        if (linkUncheckedInfo != null && !string.IsNullOrEmpty(linkUncheckedInfo.Value) && linkUncheckedInfo.Value != validate.LinkValue && 
                            !linkUncheckedInfo.Value.Split(new []{ ',', '|' }).Contains(validate.LinkValue) && !validate.LinkValue.Split(new[] { ',', '|' }).Contains(linkUncheckedInfo.Value))
                        {
                            // The options named in the warning are LinkValue split on both
                            // separators, with empty parts dropped, joined by Constants.COMMA.
                            var selected = string.Join(Constants.COMMA, validate.LinkValue.Split(new[] { ',', '|' }).Where(x => !string.IsNullOrEmpty(x)));
                            MessageBoxService.Warning("请先全选{" + linkUncheckedInfo.Name + "}中的{" + selected + "}!");

                            return false;
                        }
                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        return false;
                    }
                }

                var canEdit = this.IsFieldCanEdit(prjFileInfo, fieldCode, validate);
                if (!canEdit)
                    return false;

                // A rule with a TypeLinkId is edited in one modal dialog that lists both the item
                // with the rule's Id and the item with the TypeLinkId.
                if (!string.IsNullOrEmpty(validate.TypeLinkId))
                {
                    var docNos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjFileInfo.ProjectInfoList.Where(x => x.Id == validate.Id || x.Id == validate.TypeLinkId).ToList());

                    var wordPrjVm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                    wordPrjVm.Init(validate.Name, docNos);
                    // ShowDialog returns a nullable bool; only an explicit true counts as
                    // confirmation.
                    var r = WindowManager.ShowDialog(wordPrjVm);

                    if (r == true)
                    {
                        // After confirmation all text and checkbox caches are rebuilt. Only when
                        // BaseDir plus currentDocUrl is a Word file is every field repainted from
                        // the caches, together with the disabled-field and sync dictionaries.
                        PrepareWordFieldText(prjFileInfo);
                        if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                        {
                            wordEditView.UpdateAllWord(prjFileInfo.ValidateList,
                                StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache,StaticObj.WordTextFieldEmptyValueCache, null,
                                diabledWordFields: StaticObj.DiabledWordFields,
                                syncCanEditWordFieldDict: StaticObj.SyncCanEditWordFieldDict);
                        }

                        return true;
                    }

                    return false;

                }

                switch (validate.Type)
                {
                    // The TEXT case reads info.Value after the modal editor closes. An empty value
                    // is replaced by the placeholder stored under the item's WordFieldName, and
                    // both the document and the text cache are updated under fieldRangeText.
                    case "TEXT":
                        if (info == null) return false;
                        var wordTextEditViewModel = ViewModelExtensions.GetVM<WordTextEditViewModel>();
                        wordTextEditViewModel.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                        var showDialogResult = WindowManager.ShowDialog(wordTextEditViewModel);
                        if (showDialogResult == true)
                        {
                            var wordValue = string.IsNullOrEmpty(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                            afterFieldClick();
                        }
                        return false;
                    case "SELECT":
                    case "RADIO":
                        // The SELECT and RADIO cases show an inline radio editor. Its callback
                        // first runs the rule's commands, then writes the chosen value, or the
                        // empty placeholder, to the document and to the text cache.
                        wordEditView.ShowEditElement(FieldEditElementType.RadioBox, new WordEditorViewModel(validate, info, null, (v, i) =>
                        {
                            Dictionary<string, string> Dict = new Dictionary<string, string>();
                            // Each '|'-separated command name is invoked as a Caliburn.Micro
                            // action on the project-info view model, with the item Id and true as
                            // arguments. CommandInfoChanged then receives Dict before Dict is
                            // written to the document.
                            if (!string.IsNullOrEmpty(v.CommandName))
                            {
                                foreach (var cmd in v.CommandName.Split('|'))
                                {
                                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmd, null, null, null, new object[] { info.Id, true });
                                }

                                CommandInfoChanged(prjFileInfo, v.WordFieldName, Dict);
                            }

                            var wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                            // A companion item whose WordFieldName is this field plus "_Ex" is
                            // written in the same batch; for example, clicking "Mode" also
                            // refreshes "Mode_Ex" with its current value.
                            var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == fieldRangeText + "_Ex");
                            if (exInfo != null)
                            {
                                var wordValueEx = exInfo.Value;
                                Helper.AddOrUpdate(Dict, fieldRangeText, wordValue);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                Helper.AddOrUpdate(Dict, exInfo.WordFieldName, wordValueEx);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, wordValueEx, (x, y) => y = wordValueEx);
                                wordEditView.UpdateWordFieldText(prjFileInfo, Dict);
                            }
                            else
                            {
                                Helper.AddOrUpdate(Dict, fieldRangeText, wordValue);

                                wordEditView.UpdateWordFieldText(prjFileInfo, Dict);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                            }

                            afterFieldClick();
                        }));

                        return false;
                    case "TEXTAREA":
                        // The TEXTAREA case writes the editor's value as it is, with no
                        // empty-placeholder fallback.
                        wordEditView.ShowEditElement(FieldEditElementType.TextArea, new WordEditorViewModel(validate, info, null, (v, i) =>
                        {
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, i.Value);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, i.Value, (x, y) => y = i.Value);
                            afterFieldClick();
                        }));
                        return false;
                    case "date":
                    case "ldate":
                        // The "date" and "ldate" cases match Type exactly in lower case. The value
                        // is converted with Helper.ToDateTime, then formatted with "d" for ldate
                        // and "D" otherwise, the same patterns PrepareWordFieldText caches.
                        wordEditView.ShowEditElement(FieldEditElementType.DateEditor, new WordEditorViewModel(validate, info, null, (v, i) =>
                        {
                            Dictionary<string, string> Dict = new Dictionary<string, string>();
                            var content = "";
                            if (!string.IsNullOrEmpty(info.Value))
                            {
                                if (v.Type == "ldate")
                                {
                                    content = Helper.ToDateTime(i.Value).ToString("d");
                                }
                                else
                                {
                                    content = Helper.ToDateTime(i.Value).ToString("D");
                                }

                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, content, (x, y) => y = content);
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, content);
                            }
                            else
                            {
                                // When the value is empty, the document shows the placeholder
                                // built from validate.Name; this branch does not change the text
                                // cache.
                                Helper.AddOrUpdate(Dict, fieldRangeText, "<" + validate.Name + "为空>");
                                wordEditView.UpdateWordFieldText(prjFileInfo, Dict);
                            }

                            afterFieldClick();
                        }));
                        return false;
                    case "CHECKBOXLIST":
                        // The CHECKBOXLIST case edits the item sharing the rule's WordFieldName,
                        // using the same dialog as linked rules. On confirmation it rebuilds the
                        // caches and repaints the document; it returns false either way.
                        var checkBoxListInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == validate.WordFieldName);
                        var checkBoxListInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                        checkBoxListInfos.Add(checkBoxListInfo);
                        var checkBoxListVm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                        checkBoxListVm.Init(checkBoxListInfo.Name, checkBoxListInfos);
                        var checkBoxListResult = WindowManager.ShowDialog(checkBoxListVm);
                        if (checkBoxListResult == true)
                        {
                            PrepareWordFieldText(prjFileInfo);
                            if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                            {
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList,
                                    StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null,
                                    diabledWordFields: StaticObj.DiabledWordFields,
                                    syncCanEditWordFieldDict: StaticObj.SyncCanEditWordFieldDict);
                            }
                        }

                        return false;
                }

                // For other types flagged IsCheckBox, a field code without "-" opens the checkbox
                // editor. A code of the form "Field-Suffix" is toggled inline with no dialog.
                if (validate.IsCheckBox == Constants.YES)
                {
                    if (!fieldCode.Contains("-"))
                    {
                        // The editor's options are taken from the select list whose Type equals
                        // the rule's Type.
                        var select = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);

                        wordEditView.ShowEditElement(FieldEditElementType.CheckBox,
                            new WordEditorViewModel(validate, info, select, (v, i) =>
                            {
                                if (!string.IsNullOrEmpty(v.CommandName))
                                {
                                    foreach (var cmd in v.CommandName.Split('|'))
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmd, null, null, null, new object[] { i.Id, true });
                                    }
                                }

                                var dict = new Dictionary<string, string>();
                                var value = i.Value;
                                var wordValue = string.IsNullOrEmpty(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                Helper.AddOrUpdate(dict, fieldRangeText, wordValue);
                                // Every document field that contains "-" and starts with the
                                // item's WordFieldName is treated as a sibling option. Only the
                                // option whose second dash segment equals the item's value is
                                // checked. Example: for fields "Pay-Cash" and "Pay-Card" with
                                // value "Card", only "Pay-Card" is checked.
                                foreach (var f in allFieldRangeText.Where(x => x.Contains("-") && x.StartsWith(i.WordFieldName)))
                                {
                                    var checkboxValue = "";
                                    if (f.Split('-')[1] == info.Value)
                                    {
                                        checkboxValue = Constants.WORD_CHECK;
                                    }
                                    else
                                    {
                                        checkboxValue = Constants.WORD_UNCHECK;
                                    }

                                    Helper.AddOrUpdate(dict, f, checkboxValue);
                                    // The cache takes the check or uncheck mark, whether or not the key is new.
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(f, checkboxValue, (x, y) => y = checkboxValue);
                                }

                                // LinkValueChanged receives dict before it is written, so any
                                // entries it adds go out in the same document update.
                                LinkValueChanged(prjFileInfo, i.WordFieldName, value, dict);
                                wordEditView.UpdateWordFieldText(prjFileInfo, dict);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                afterFieldClick();
                            }));

                        return false;
                    }

                    // values[0] is the field name and values[1] the suffix after the first dash.
                    // Because this path requires "-" in the code, values always has at least two
                    // parts.
                    var values = fieldCode.Split('-');
                    var content = string.Empty;
                    var isSignleCheckBox = false;
                    var dictSingle = new Dictionary<string, string>();
                    if (values[0] == validate.WordFieldName)
                    {
                        if (values.Length == 1 || values[1] == Constants.WORD_CHECK)
                        {
                            info.Value = info.Value == Constants.WORD_CHECK ? Constants.WORD_UNCHECK : Constants.WORD_CHECK;
                            // When the suffix is WORD_CHECK, the stored value flips between
                            // WORD_CHECK and WORD_UNCHECK. The mark written matches the new stored
                            // value.
                            Helper.AddOrUpdate(dictSingle, fieldRangeText.Trim(), info.Value == Constants.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => y = info.Value == Constants.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                            isSignleCheckBox = true;
                        }
                    }

                    if (!isSignleCheckBox && values[0] == validate.WordFieldName)
                    {
                        if (values.Length == 1 || values[1] == Constants.WORD_UNCHECK)
                        {
                            // When the suffix is WORD_UNCHECK, the stored value also flips. Here
                            // the mark written is WORD_CHECK when the stored value is
                            // WORD_UNCHECK, and WORD_UNCHECK otherwise. isSignleCheckBox keeps
                            // this block from running after the one above.
                            info.Value = info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                            Helper.AddOrUpdate(dictSingle, fieldRangeText.Trim(), info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => y = info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                            isSignleCheckBox = true;
                        }
                    }

                    // For an option click, clicking the option already selected clears the value,
                    // and clicking another option selects it. For example, with value "A",
                    // clicking "Field-A" gives "" and clicking "Field-B" gives "B".
                    if (values.Length > 1)
                    {
                        if (!isSignleCheckBox)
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

                        foreach (var f in allFieldRangeText)
                        {
                            // For a single checkbox the clicked field is skipped here, because its
                            // mark was already written above under the trimmed fieldRangeText.
                            if (isSignleCheckBox && f == fieldCode)
                                continue;
                            // The plain field named values[0] gets the raw value in the text
                            // cache. Each "values[0]-x" field is checked only when x equals that
                            // value.
                            if (f == fieldCode.Split('-')[0])
                            {
                                Helper.AddOrUpdate(dictSingle, f, info.Value);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(f, info.Value, (x, y) => y = info.Value);
                            }
                            else if (f.Split('-')[0] == values[0])
                            {
                                if (f.Split('-')[1] == info.Value)
                                {
                                    content = Constants.WORD_CHECK;
                                }
                                else
                                {
                                    content = Constants.WORD_UNCHECK;
                                }

                                Helper.AddOrUpdate(dictSingle, f, content);
                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(f, content, (x, y) => y = content);
                            }
                        }
                    }

                    // Commands run only after every mark has been computed, each called with the
                    // item Id; CommandInfoChanged can then add related fields to dictSingle.
                    if (!string.IsNullOrEmpty(validate.CommandName))
                    {
                        foreach (var cmd in validate.CommandName.Split('|'))
                        {
                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmd, null, null, null, new object[] { info.Id, true });
                        }

                        CommandInfoChanged(prjFileInfo, validate.WordFieldName, dictSingle);
                    }

                    // values[1] is the clicked suffix, which may differ from the value that
                    // results after toggling.
                    LinkValueChanged(prjFileInfo, values[0], values[1], dictSingle);
                    wordEditView.UpdateWordFieldText(prjFileInfo, dictSingle);

                    // The change has already been applied to the document, so this path reports
                    // true.
                    return true;
                }

                // For all remaining types the checkbox editor is shown, with options from the
                // select list matching the rule's Type. Commands here are invoked with i.Value,
                // where the other callbacks pass an Id.
                var select2 = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, select2, (v, i) =>
                {
                    if (!string.IsNullOrEmpty(v.CommandName))
                    {
                        foreach (var cmd in v.CommandName.Split('|'))
                        {
                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmd, null, null, null, new object[] { i.Value, true });
                        }
                    }

                    var wordValue = string.IsNullOrEmpty(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                    wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                    afterFieldClick();
                }));
                return false;
            }

            return false;
        }

        /// <summary>
        /// A rule with a LinkID is editable only when at least one linked item has a non-empty
        /// value found in LinkValue. LinkID is matched as a whole and also split on '|'. The test
        /// uses string Contains, so a LinkValue of "10" also accepts a value of "1". A rule with no
        /// LinkID is always editable.
        /// </summary>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                var validateInfoLinks = prjFileInfo.ValidateList.Where(v => v.Id == validate.LinkID || validate.LinkID.Split('|').Contains(v.Id)).ToList();
                foreach (var validateInfoLink in validateInfoLinks)
                {
                    // Linked rules with no matching project item are ignored; if no linked item
                    // qualifies, the result is false.
                    var validateInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validateInfoLink.Id);

                    if (validateInfo != null)
                    {
                        if (!string.IsNullOrEmpty(validateInfo.Value) && validate.LinkValue.Contains(validateInfo.Value))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks up the table rule for a clicked bookmark by WordMark first, then BookMark, then
        /// Name, and opens the table editor for it. The method returns true whenever the dialog was
        /// shown, whatever its result. It returns false when no rule matches or the rule is
        /// disabled.
        /// </summary>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {

            // Suffixes after "@_" and "&nbsp;" are stripped so that repeated or decorated
            // bookmarks resolve to the same table.
            if (bookMarkName.Contains("@_"))
            {
                // Anything after "@_" and then after "&nbsp;" is dropped; for example, "Staff@_2"
                // becomes "Staff".
                bookMarkName = bookMarkName.Split(new[] { "@_" }, StringSplitOptions.None)[0];
            }
            bookMarkName = bookMarkName.Contains("&nbsp;") ? bookMarkName.Split(new string[] { "&nbsp;" }, StringSplitOptions.None)[0] : bookMarkName;
            var v = prjFileInfo.TableValidateList.FirstOrDefault(t => t.WordMark == bookMarkName);

            if (v == null)
            {
                v = prjFileInfo.TableValidateList.FirstOrDefault(t => t.BookMark == bookMarkName);
            }

            if (v == null)
            {
                v = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName);
            }

            if (v == null || v.IsEnabled == Constants.NO)
            {
                return false;
            }

            var wordTablesViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
            var editInfo = prjFileInfo.GetEditInfo();
            // The dialog receives the edit info from GetEditInfo together with the rule's Name,
            // PId and Id.
            wordTablesViewModel.Init(editInfo, v.Name, v.PId, v.Id);

            var result = WindowManager.ShowDialog(wordTablesViewModel);
            if (result == true)
            {
                // The edit info is reloaded only when the dialog returns an explicit true.
                wordEditView.ReloadEditInfo(false);
            }

            return true;
        }
    }
}
