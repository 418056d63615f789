/*
 * Handles clicks on fields and tables of a Word document being edited, and fills the shared
 * StaticObj caches that the document is rendered from. FieldClick branches on the field code:
 * fixed codes open dialogs and refresh the document, "<field>-<option>" codes toggle a stored
 * value and re-mark the group's boxes, and other codes must pass their validation rule before a
 * dialog or inline editor writes the value back. PrepareWordFieldText and PrepareWordTable clear
 * and rebuild the caches that UpdateAllWord reads, so they run before it. TableClick opens the
 * dialog for a bookmark's table rule. The static builders turn lists into WordDataTable rows with
 * merged cells.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Kc;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Buss;
using FileVerification.WPF.ViewModel.Word;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.Kc.VmBuss
{
    /// <summary>
    /// Specializes the base edit logic for this area's field codes and tables; it declares no
    /// fields of its own, so every state it changes lives in the project data passed in and in the
    /// StaticObj caches.
    /// </summary>
    public class WordEditVmBuss_Kc : WordeEditVmBussBase
    {
        /// <summary>
        /// Both services go straight to the base class, which exposes them here as WindowManager
        /// for dialogs and MessageBoxService for warnings.
        /// </summary>
        public WordEditVmBuss_Kc(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// The result is true after a path that itself refreshed the document from changed data,
        /// and false otherwise. False also covers the text dialog and the inline editors, which
        /// write their value through their own callbacks and then run afterFieldClick.
        /// allFieldRangeText lists the field ranges of the current document and is searched for the
        /// sibling boxes of a checkbox group.
        /// </summary>
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The as-cast yields null when T is another view model; prjInfoTextVm is used only as
            // the target of the rule's CommandName actions.
            ProjectInfoTextViewModel prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            if (string.IsNullOrEmpty(fieldCode))
                return false;

            // Exact codes are matched first; everything else falls to default, which separates
            // checkbox-group codes from rule-driven fields.
            switch (fieldCode)
            {
                // Opens the table dialog for bookmark KC_Zb_Table_RY under parent E.11, then
                // recomputes the E.10 summary text from the project tables and writes it to the
                // project info, the text cache and the document. The case returns true even when
                // no info carries that field name, in which case only the dialog was shown.
                case "NRMS_KCSHCJGFB E.10":
                    {
                        WordTablesViewModel tablesVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                        var editInfo = prjFileInfo.GetEditInfo(true);
                        tablesVm.Init(editInfo, "KC_Zb_Table_RY", "NRMS_KCSHCJGFB E.11", "");
                        WindowManager.ShowDialog(tablesVm);
                        // The summary is recomputed after the dialog closes whatever its result,
                        // so a cancelled dialog still rewrites the field from the current tables.
                        string content_tbqy = Env_Kc.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "NRMS_KCSHCJGFB E.10", true);
                        var tqsx_hd = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "NRMS_KCSHCJGFB E.10");
                        if (tqsx_hd != null)
                        {
                            tqsx_hd.Value = content_tbqy;
                            // Maps the field name to its display value, with a blank value
                            // replaced by the field's empty-value text; at most one info may carry
                            // the field name, since ToDictionary rejects duplicate keys.
                            var valueInfoList = prjFileInfo.ProjectInfoList
                                .Where(p => p.WordFieldName == "NRMS_KCSHCJGFB E.10")
                                .ToDictionary<ProjectNumberInfo, string, string>(p => p.WordFieldName, p => string.IsNullOrWhiteSpace(p.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(p.WordFieldName) : p.Value);
                            // The update lambda's assignment expression evaluates to content, so
                            // the cache entry ends as content whether or not the key already
                            // existed.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate("NRMS_KCSHCJGFB E.10", content_tbqy, (x, y) => y = content_tbqy);
                            // Only the E.10 range is rewritten in the document, not the whole
                            // file.
                            wordEditView.UpdateWordFieldText(prjFileInfo, valueInfoList);
                        }
                        return true;
                    }
                // Mirrors the E.10 case for the KC_Zb_Table_Curve tables under parent E.24; the
                // summary is built from E.11 with the flag false and stored under the E.25 key.
                case "NRMS_KCSHCJGFB E.25":
                    {
                        WordTablesViewModel tablesVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                        var editInfo = prjFileInfo.GetEditInfo(true);
                        tablesVm.Init(editInfo, "KC_Zb_Table_Curve", "NRMS_KCSHCJGFB E.24", "");
                        WindowManager.ShowDialog(tablesVm);
                        string content_ry = Env_Kc.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "NRMS_KCSHCJGFB E.11", false);
                        var ts_hd = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "NRMS_KCSHCJGFB E.25");
                        if (ts_hd != null)
                        {
                            ts_hd.Value = content_ry;
                            var valueInfoList = prjFileInfo.ProjectInfoList
                                .Where(p => p.WordFieldName == "NRMS_KCSHCJGFB E.25")
                                .ToDictionary<ProjectNumberInfo, string, string>(p => p.WordFieldName, p => string.IsNullOrWhiteSpace(p.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(p.WordFieldName) : p.Value);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate("NRMS_KCSHCJGFB E.25", content_ry, (x, y) => y = content_ry);
                            wordEditView.UpdateWordFieldText(prjFileInfo, valueInfoList);
                        }
                        return true;
                    }
                // These four boxes can only be used while the info for
                // KC_C2_C3_ZbBth_CheckBox_Zbhz holds "☑"; otherwise a warning is shown, nothing
                // changes and false is returned.
                case "KC_C21_17_33_CheckBox_Rbzzzb":
                case "KC_C21_17_33_CheckBox_Rbzzzbjfbd":
                case "KC_C21_17_33_CheckBox_Rbzzzbdmfbd":
                case "KC_C21_17_33_CheckBox_Rbzzzbmbbd":
                    {
                        if (prjFileInfo.ProjectInfoList.Any(p => p.WordFieldName == "KC_C2_C3_ZbBth_CheckBox_Zbhz" && p.Value == "☑"))
                        {
                            // The dialog gets a fixed caption and a collection holding the infos
                            // whose field name is E.10.
                            var tb_qyxz = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjFileInfo.ProjectInfoList.Where(p => p.WordFieldName == "NRMS_KCSHCJGFB E.10").ToList());
                            var projectInfoVm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                            projectInfoVm.Init("水泥稳定碎石厂拌", tb_qyxz);
                            // Only an explicit true counts as confirmation; false or null falls
                            // through to break and the method ends with false.
                            bool? dialogResult = WindowManager.ShowDialog(projectInfoVm);
                            if (dialogResult == true)
                            {
                                // Both caches are cleared and rebuilt, with per-info entries only
                                // for the info whose Id is E.10 plus the fixed keys
                                // PrepareWordFieldText sets on every call, before the document is
                                // refreshed from them.
                                PrepareWordFieldText(prjFileInfo, new List<string> { "NRMS_KCSHCJGFB E.10" });
                                // The full refresh runs only when the current document path names
                                // a Word file; the caches are rebuilt either way.
                                if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache,
                                        StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);

                                return true;
                            }
                        }
                        else
                        {
                            MessageBoxService.Warning("未配置试验项");
                            return false;
                        }
                        break;
                    }
                // Same flow for the E.11 info but without the Zbhz precondition: the dialog opens
                // directly, and on confirmation the caches are rebuilt for E.11 and the document
                // refreshed.
                case "KC_C2_C3_ZbBth_CheckBox_XzPdzb":
                case "KC_C2_C3_ZbBth_CheckBox_XzBhhz":
                    {
                        var tb_qyxz = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjFileInfo.ProjectInfoList.Where(p => p.WordFieldName == "NRMS_KCSHCJGFB E.11").ToList());
                        var projectInfoVm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                        projectInfoVm.Init("无侧限抗压强度试验", tb_qyxz);
                        bool? dialogResult = WindowManager.ShowDialog(projectInfoVm);
                        if (dialogResult == true)
                        {
                            PrepareWordFieldText(prjFileInfo, new List<string> { "NRMS_KCSHCJGFB E.11" });
                            if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache,
                                    StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);

                            return true;
                        }
                        break;
                    }
                default:
                    {
                        // Checkbox groups are matched by substring, so
                        // "KC_C2_C3_ZbBth_CheckBox_Zzzb-☑" qualifies; the exact XzPdzb and XzBhhz
                        // codes were already taken by the cases above, so those two reach this
                        // branch only with extra text such as an option suffix.
                        if (fieldCode.Contains("KC_C2_C3_ZbBth_CheckBox_Zzzb") || fieldCode.Contains("KC_C2_C3_ZbBth_CheckBox_Zbhz") || fieldCode.Contains("KC_C2_C3_ZbBth_CheckBox_XzPdzb") || fieldCode.Contains("KC_C2_C3_ZbBth_CheckBox_XzBhhz"))
                        {
                            // The group key is the text before the first '-'. The rule and the
                            // info for that key, and the E.10 info, are dereferenced directly, so
                            // all three must exist.
                            string key = fieldCode.Split('-')[0];
                            var validate = prjFileInfo.ValidateList.FirstOrDefault(v => v.WordFieldName == key);
                            // The rule's Name is the item added to or removed from the E.10 list.
                            string id = validate.Name;
                            var valueInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "NRMS_KCSHCJGFB E.10");
                            var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == key);
                            // The stored list is read split on ',' or '、' and written back joined
                            // with '、', so later reads see each item.
                            List<string> values = valueInfo.Value == "" ? new List<string>() : valueInfo.Value.Split(',', '、').ToList();

                            // A null value counts as unchecked. The list change is decided from
                            // the value before this click: a checked box removes its item, any
                            // other value adds it.
                            if (info.Value == null) info.Value = Constants.WORD_UNCHECK;
                            if (info.Value == "☑") values.Remove(id);
                            else values.Add(id);
                            string content = string.Empty;
                            // Each item is prefixed with '、' and the leading one dropped, e.g. [A,
                            // B] gives "、A、B" and then "A、B"; an empty list stores an empty
                            // string.
                            if (values.Count > 0)
                            {
                                foreach (var item in values)
                                {
                                    content += ("、" + item);
                                }
                                valueInfo.Value = content.Substring(1, content.Length - 1);
                            }
                            else
                            {
                                valueInfo.Value = "";
                            }

                            content = string.Empty;
                            // e2[0] is the group key and e2[1], when present, the option text of
                            // the clicked box. wasChange records that one of the two toggle
                            // branches already flipped the value, so the option branch below must
                            // not change it again.
                            var e2 = fieldCode.Split('-');
                            bool wasChange = false;
                            var cacheValue = new Dictionary<string, string>();
                            // A click on the plain field or its "☑" box flips the value between
                            // "☑" and "", and the clicked range gets the matching check or uncheck
                            // mark in both the local change set and the shared checkbox cache.
                            if (e2[0] == validate.WordFieldName)
                            {
                                if (e2.Length == 1 || e2[1] == "☑")
                                {
                                    info.Value = info.Value == "☑" ? "" : "☑";
                                    Helper.AddOrUpdate(cacheValue, fieldRangeText.Trim(), info.Value == "☑" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "☑" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => y = info.Value == "☑" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    wasChange = true;
                                }
                            }
                            // A click on the WORD_UNCHECK box flips the value between WORD_UNCHECK
                            // and "". That box is drawn checked while the value equals
                            // WORD_UNCHECK, so selecting that option marks its own box.
                            if (!wasChange && e2[0] == validate.WordFieldName)
                            {
                                if (e2.Length == 1 || e2[1] == Constants.WORD_UNCHECK)
                                {
                                    info.Value = info.Value == Constants.WORD_UNCHECK ? "" : Constants.WORD_UNCHECK;
                                    Helper.AddOrUpdate(cacheValue, fieldRangeText.Trim(), info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => y = info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    wasChange = true;
                                }
                            }
                            // For any other option, clicking selects it and clicking it again
                            // clears it: with value "A", "key-B" sets "B" and a second "key-B"
                            // sets "".
                            if (e2.Length > 1)
                            {

                                if (!wasChange)
                                {
                                    if (info.Value != e2[1])
                                    {
                                        info.Value = e2[1];
                                    }
                                    else
                                    {
                                        info.Value = "";
                                    }
                                }
                                // Walks every range in the document: the plain key range shows the
                                // option text, and each "key-<option>" sibling is marked checked
                                // only when its option equals the new value. The clicked range is
                                // skipped after a toggle because it was already marked above. In
                                // this branch the sibling marks go to the text-field cache.
                                foreach (string p in allFieldRangeText)
                                {
                                    if (wasChange && p == fieldCode) continue;

                                    if (p == fieldCode.Split('-')[0])
                                    {
                                        Helper.AddOrUpdate(cacheValue, p, e2[1]);
                                        StaticObj.WordTextFieldValueCache.AddOrUpdate(p, e2[1], (x, y) => y = e2[1]);
                                    }
                                    else if (p.Split('-')[0] == e2[0])
                                    {
                                        content = p.Split('-')[1] == info.Value ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                                        Helper.AddOrUpdate(cacheValue, p, content);
                                        StaticObj.WordTextFieldValueCache.AddOrUpdate(p, content, (x, y) => y = content);
                                    }
                                }
                            }
                            // CommandName holds '|'-separated action names, each invoked on the
                            // view model with the info Id and true; CommandInfoChanged then gets
                            // the group field and the change set before it is written.
                            if (!string.IsNullOrEmpty(validate.CommandName))
                            {
                                foreach (var cmd in validate.CommandName.Split('|'))
                                {
                                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmd, parameters: new object[] { info.Id, true });
                                }
                                CommandInfoChanged(prjFileInfo, validate.WordFieldName, cacheValue);
                            }

                            // Only the ranges collected in cacheValue are rewritten, not the whole
                            // document.
                            wordEditView.UpdateWordFieldText(prjFileInfo, cacheValue);
                            return true;
                        }
                        else
                        {
                            // Ordinary fields: the clicked code is reduced by GetSourceFieldCode
                            // and matched to a rule by WordFieldName or Code; with no rule the
                            // method ends with false.
                            var code = FormatHelper.GetSourceFieldCode(fieldCode);
                            var validate = prjFileInfo.ValidateList.FirstOrDefault(v => v.WordFieldName == code || v.Code == code);
                            if (validate != null)
                            {
                                // The info is found by the rule's Id and may be null; the text
                                // path checks for that before opening its dialog.
                                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validate.Id);
                                if (validate.IsEnabled == Constants.BOOL_FALSE) //判断控件是不是已经禁用
                                    return false;

                                // A hidden field with a LinkID is refused with a warning when the
                                // linked info exists and its value differs from LinkValue and is
                                // empty or unrelated to it. Related means the value's ',' or '|'
                                // parts include LinkValue whole, or LinkValue's parts include the
                                // value whole: LinkValue "A|B" accepts "B", but "B,C" against
                                // "B|C" is refused. A hidden field without LinkID but with an
                                // XmlNodePath is refused silently; one with neither goes on.
                                if (info != null && info.IsHide) //判断控件有没有被隐藏
                                {
                                    if (!string.IsNullOrEmpty(info.LinkID))
                                    {
                                        var validateInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == info.LinkID);
                                        if (validateInfo != null && validateInfo.Value != validate.LinkValue &&
                                            (string.IsNullOrEmpty(validateInfo.Value)
                                            || (!validateInfo.Value.Split(',', '|').Contains(validate.LinkValue) &&
                                                !validate.LinkValue.Split(',', '|').Contains(validateInfo.Value))))
                                        {
                                            // Empty parts are dropped, so LinkValue "A,|B" is
                                            // shown as "A、B".
                                            var linkValues = string.Join("、", validate.LinkValue.Split(',', '|').Where(p => !string.IsNullOrEmpty(p)));
                                            MessageBoxService.Warning($"请先将\"{validateInfo.Name}\"修改为 \"{linkValues}\" 之中的任何一个值");
                                            return false;
                                        }
                                    }
                                    else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                                    {
                                        return false;
                                    }
                                }

                                // The rule's own link condition must hold as well; see
                                // IsFieldCanEdit.
                                if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate))
                                    return false;

                                // Editor callbacks: the chosen value (or the field's empty text) goes
                                // into the document and the cache; a checkbox group also re-marks its
                                // "<field>-<value>" boxes.
                                void FieldValueClicked(ValidateInfo v, ProjectNumberInfo i)
                                {
                                    // A blank value shows the field's empty-value text. The shared
                                    // cache is keyed by the clicked range text, while the empty
                                    // text is looked up by the info's field name.
                                    var wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                    wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                    // afterFieldClick runs only after both the document and the
                                    // cache carry the new value.
                                    afterFieldClick();
                                }
                                // The num, month, date, select and plain combo editors share this
                                // write-back; only the checkbox combo callback does more.
                                void FieldNumClicked(ValidateInfo v, ProjectNumberInfo i) => FieldValueClicked(v, i);
                                void FieldYearMonthClicked(ValidateInfo v, ProjectNumberInfo i) => FieldValueClicked(v, i);
                                void FieldDateClicked(ValidateInfo v, ProjectNumberInfo i) => FieldValueClicked(v, i);
                                void FieldListBoxClicked(ValidateInfo v, ProjectNumberInfo i) => FieldValueClicked(v, i);
                                void CombiefldClicked(ValidateInfo v, ProjectNumberInfo i) => FieldValueClicked(v, i);
                                // Re-marks every "<field>-<option>" range whose text starts with
                                // the info's field name: for value "B", "F-A" is unchecked and
                                // "F-B" checked. The document is touched only if such ranges
                                // exist, and the plain write-back follows either way.
                                void BoolefleldClicked(ValidateInfo v, ProjectNumberInfo i)
                                {
                                    var dictionary = new Dictionary<string, string>();
                                    foreach (var checkBoxField in allFieldRangeText.Where(x => x.Contains("-") && x.StartsWith(i.WordFieldName)))
                                    {
                                        var checkboxValue = checkBoxField.Split('-')[1] == i.Value ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                                        dictionary.AddOrUpdate(checkBoxField, checkboxValue);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(checkBoxField, checkboxValue, (x, y) => y = checkboxValue);
                                    }
                                    if (dictionary.Count > 0)
                                        wordEditView.UpdateWordFieldText(prjFileInfo, dictionary);
                                    FieldValueClicked(v, i);
                                }

                                // Inline editors (num, month, date, datetime, select and the combo
                                // boxes) are only shown here and the method returns false at once;
                                // their callbacks apply the value when the user picks one.
                                switch (validate.Type)
                                {
                                    case "text":
                                        {
                                            // The value is read back from info after the dialog
                                            // closes; this path returns false even on
                                            // confirmation, after updating the field itself and
                                            // running afterFieldClick.
                                            if (info == null) return false;
                                            WordTextEditViewModel selectorVm =
                                                ViewModelExtensions.GetVM<WordTextEditViewModel>();
                                            // Init receives the rule, the info's tooltip, the
                                            // clicked code, the range text and the current value.
                                            selectorVm.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                                            bool? dialogResult = WindowManager.ShowDialog(selectorVm);
                                            if (dialogResult == true)
                                            {
                                                var wordValue = string.IsNullOrWhiteSpace(info.Value)
                                                    ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName)
                                                    : info.Value;
                                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) =>
                                                    y = wordValue);
                                                afterFieldClick();
                                            }

                                            return false;
                                        }
                                    case "num":
                                        // num uses the number picker, month the year-month picker,
                                        // and date and datetime the date editor; each editor gets
                                        // the rule, the info and its callback.
                                        wordEditView.ShowEditElement(FieldEditElementType.NumClickPicker,
                                            new WordEditorViewModel(validate, info, null, FieldNumClicked));
                                        return false;
                                    case "month":
                                        wordEditView.ShowEditElement(FieldEditElementType.YearMonthPicker,
                                            new WordEditorViewModel(validate, info, null, FieldYearMonthClicked));
                                        return false;
                                    case "date":
                                    case "datetime":
                                        wordEditView.ShowEditElement(FieldEditElementType.DateEditor,
                                            new WordEditorViewModel(validate, info, null, FieldDateClicked));
                                        return false;
                                    case "select":
                                        // Options for a select come from the list whose Type
                                        // equals the rule's CheckBoxType, and are null when none
                                        // matches.
                                        var selectInfos = prjFileInfo.SelectList.FirstOrDefault(p => p.Type == validate.CheckBoxType);
                                        wordEditView.ShowEditElement(FieldEditElementType.FieldListBox,
                                            new WordEditorViewModel(validate, info, selectInfos, FieldListBoxClicked));
                                        return false;
                                    // The dialog edits the first info with the rule's field name,
                                    // which must exist since its Name is read; on confirmation
                                    // every cache entry is rebuilt and the document refreshed, and
                                    // true is returned.
                                    case "word":
                                    {
                                        var projects = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == validate.WordFieldName);
                                        var projectNumberInfoList =
                                            new ThreadSafeObservableCollection<ProjectNumberInfo>();
                                        projectNumberInfoList.Add(projects);
                                        var projectInfoVm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                                        projectInfoVm.Init(projects.Name, projectNumberInfoList);
                                        bool? dialogResult = WindowManager.ShowDialog(projectInfoVm);
                                        if (dialogResult == true)
                                        {
                                            PrepareWordFieldText(prjFileInfo);
                                            if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList,
                                                    StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache,
                                                    StaticObj.WordTextFieldEmptyValueCache, null,
                                                    StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);

                                            return true;
                                        }

                                        return false;
                                    }
                                    // Other types: a checkbox rule shows a combo when the code has
                                    // no WORD_SELECT marker and toggles in place when it has one;
                                    // a non-checkbox rule shows a plain combo. Combo options are
                                    // the select list whose Type equals the rule's Type.
                                    default:
                                        {
                                            if (validate.IsCheckBox == Constants.BOOL_TRUE)
                                            {
                                                if (!fieldCode.Contains(Constants.WORD_SELECT))
                                                {
                                                    var selectInfo = prjFileInfo.SelectList.FirstOrDefault(p => p.Type == validate.Type);
                                                    wordEditView.ShowEditElement(FieldEditElementType.FieldComboBox,
                                                        new WordEditorViewModel(validate, info, selectInfo, BoolefleldClicked));
                                                    return false;
                                                }
                                                else
                                                {
                                                    // In-place toggle with the same shape as the
                                                    // checkbox-group branch above, plus the cancel rule,
                                                    // the LinkValueChanged call and follow-up resets for
                                                    // specific fields. values[0] is the field key and
                                                    // values[1] the clicked option.
                                                    string content = string.Empty;
                                                    var values = fieldCode.Split('-');
                                                    // 是否已经切换首值
                                                    bool wasChange = false;
                                                    // cacheValue collects only the ranges changed by
                                                    // this click, for one document update at the end.
                                                    var cacheValue = new Dictionary<string, string>();
                                                    if (values[0] == validate.WordFieldName)
                                                    {
                                                        if (values.Length == 1 || values[1] == "☑")
                                                        {
                                                            //如果一直选是，为了避免文档只有一个单选框被选中，可以取反选
                                                            bool isCanCancle = validate.IsRequired == Constants.BOOL_TRUE
                                                                            || !allFieldRangeText.Contains(values[0]
                                                                            + Constants.WORD_SELECT
                                                                            + Constants.WORD_UNCHECK);
                                                            // Clicking a "☑" box while the value is "☑" sets
                                                            // WORD_UNCHECK when isCanCancle holds and ""
                                                            // otherwise; any other value becomes "☑".
                                                            // isCanCancle holds for a required field, or when
                                                            // the document has no WORD_UNCHECK box for this key.
                                                            info.Value = info.Value == "☑"
                                                                      ? isCanCancle ? Constants.WORD_UNCHECK : ""
                                                                      : "☑";

                                                            Helper.AddOrUpdate(cacheValue, fieldRangeText.Trim(), info.Value == "☑" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "☑" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => y = info.Value == "☑" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                                            wasChange = true;
                                                        }
                                                    }
                                                    if (!wasChange && values[0] == validate.WordFieldName)
                                                    {
                                                        if (values.Length == 1 || values[1] == Constants.WORD_UNCHECK)
                                                        {
                                                            //如果一直选否，为了避免文档只有一个单选框被选中，可以取反选
                                                            bool isCanCancle = validate.IsRequired == Constants.BOOL_TRUE
                                                                            || !allFieldRangeText.Contains(values[0]
                                                                            + Constants.WORD_SELECT
                                                                            + Constants.WORD_CHECK);
                                                            // Mirror rule for the WORD_UNCHECK box: a value of
                                                            // WORD_UNCHECK becomes "☑" when isCanCancle holds
                                                            // and "" otherwise, any other value becomes
                                                            // WORD_UNCHECK, and the clicked box is drawn checked
                                                            // while the value is WORD_UNCHECK.
                                                            info.Value = info.Value == Constants.WORD_UNCHECK
                                                                        ? isCanCancle ? "☑" : ""
                                                                        : Constants.WORD_UNCHECK;

                                                            Helper.AddOrUpdate(cacheValue, fieldRangeText.Trim(), info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => y = info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                                            wasChange = true;
                                                        }
                                                    }
                                                    // LinkValueChanged receives the key, the clicked
                                                    // option text and the change set before the sibling
                                                    // loop runs.
                                                    LinkValueChanged(prjFileInfo, values[0], values[1], cacheValue);
                                                    if (values.Length > 1)
                                                    {
                                                        //已经切换过首值，则略过判断内容的循环
                                                        if (!wasChange)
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
                                                        // Same walk as in the checkbox-group branch, except
                                                        // that sibling marks here go to the checkbox cache.
                                                        foreach (string p in allFieldRangeText)
                                                        {
                                                            if (wasChange && p == fieldCode) continue;

                                                            if (p == fieldCode.Split('-')[0])
                                                            {
                                                                Helper.AddOrUpdate(cacheValue, p, values[1]);
                                                                StaticObj.WordTextFieldValueCache.AddOrUpdate(
                                                                    (p), values[1],
                                                                    (x, y) => y = values[1]);
                                                            }
                                                            else if (p.Split('-')[0] == values[0])
                                                            {
                                                                content =
                                                                    p.Split('-')[1] == info.Value
                                                                        ? Constants.WORD_CHECK
                                                                        : Constants.WORD_UNCHECK;
                                                                Helper.AddOrUpdate(cacheValue, p, content);
                                                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(
                                                                    p, content,
                                                                    (x, y) => y = content);
                                                            }
                                                        }
                                                    }
                                                    // Actions run after the value and marks are settled,
                                                    // so they see the new value; CommandInfoChanged gets
                                                    // the change set before it is written.
                                                    if (!string.IsNullOrEmpty(validate.CommandName))
                                                    {
                                                        foreach (var cmd in validate.CommandName.Split('|'))
                                                        {
                                                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmd, parameters: new object[] { info.Id, true });
                                                        }
                                                        CommandInfoChanged(prjFileInfo, validate.WordFieldName, cacheValue);
                                                    }

                                                    // Once Zbhz is no longer "☑", the four Rbzzzb boxes,
                                                    // which FieldClick only allows while Zbhz is
                                                    // checked, are forced unchecked in the text cache
                                                    // and the change set, and the whole text cache is
                                                    // written to the document.
                                                    if (info.WordFieldName == "KC_C2_C3_ZbBth_CheckBox_Zbhz" && info.Value != "☑")
                                                    {
                                                        StaticObj.WordTextFieldValueCache.AddOrUpdate("KC_C21_17_33_CheckBox_Rbzzzb", Constants.WORD_UNCHECK, (x, y) => y = Constants.WORD_UNCHECK);
                                                        Helper.AddOrUpdate(cacheValue, "KC_C21_17_33_CheckBox_Rbzzzb", Constants.WORD_UNCHECK);
                                                        StaticObj.WordTextFieldValueCache.AddOrUpdate("KC_C21_17_33_CheckBox_Rbzzzbjfbd", Constants.WORD_UNCHECK, (x, y) => y = Constants.WORD_UNCHECK);
                                                        Helper.AddOrUpdate(cacheValue, "KC_C21_17_33_CheckBox_Rbzzzbjfbd", Constants.WORD_UNCHECK);
                                                        StaticObj.WordTextFieldValueCache.AddOrUpdate("KC_C21_17_33_CheckBox_Rbzzzbdmfbd", Constants.WORD_UNCHECK, (x, y) => y = Constants.WORD_UNCHECK);
                                                        Helper.AddOrUpdate(cacheValue, "KC_C21_17_33_CheckBox_Rbzzzbdmfbd", Constants.WORD_UNCHECK);
                                                        StaticObj.WordTextFieldValueCache.AddOrUpdate("KC_C21_17_33_CheckBox_Rbzzzbmbbd", Constants.WORD_UNCHECK, (x, y) => y = Constants.WORD_UNCHECK);
                                                        Helper.AddOrUpdate(cacheValue, "KC_C21_17_33_CheckBox_Rbzzzbmbbd", Constants.WORD_UNCHECK);
                                                        wordEditView.UpdateWordFieldText(prjFileInfo, StaticObj.WordTextFieldValueCache);
                                                    }

                                                    // Unchecking Zzzb also unchecks the MSS and YSS
                                                    // ranges and clears the value of the NRMS_KCFHSB_SW
                                                    // info, but only when that info exists.
                                                    if (info.WordFieldName == "KC_C2_C3_ZbBth_CheckBox_Zzzb" && info.Value != "☑")
                                                    {
                                                        var mmHd = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "NRMS_KCFHSB_SW");
                                                        if (mmHd != null)
                                                        {
                                                            Helper.AddOrUpdate(cacheValue, "NRMS_KCFHSB_MSS", Constants.WORD_UNCHECK);
                                                            Helper.AddOrUpdate(cacheValue, "NRMS_KCFHSB_YSS", Constants.WORD_UNCHECK);
                                                            if (!string.IsNullOrEmpty(mmHd.Value))
                                                            {
                                                                mmHd.Value = "";
                                                            }
                                                        }
                                                    }
                                                    else if (info.WordFieldName == "KC_C21_17_33_CheckBox_Rbzzzb")
                                                    {
                                                        // For Rbzzzb, three specific values put the fixed
                                                        // text into the NRMS_KC_LHQDRY_MBZ range, the
                                                        // NRMS_KC_LHQDRY_ZZFZR range or both; the first
                                                        // value fills both, and any other value changes
                                                        // neither.
                                                        if (info.Value == "庄工匾道")
                                                        {
                                                            Helper.AddOrUpdate(cacheValue, "NRMS_KC_LHQDRY_MBZ", "工作人员");
                                                            Helper.AddOrUpdate(cacheValue, "NRMS_KC_LHQDRY_ZZFZR", "工作人员");
                                                        }
                                                        else if (info.Value == "路基分部匾道")
                                                        {
                                                            Helper.AddOrUpdate(cacheValue, "NRMS_KC_LHQDRY_ZZFZR", "工作人员");
                                                        }
                                                        else if (info.Value == "路面分部匾道")
                                                        {
                                                            Helper.AddOrUpdate(cacheValue, "NRMS_KC_LHQDRY_MBZ", "工作人员");
                                                        }
                                                    }

                                                    // All collected changes go to the document in one
                                                    // call, and true is returned.
                                                    wordEditView.UpdateWordFieldText(prjFileInfo, cacheValue);
                                                    return true;
                                                }
                                            }
                                            else
                                            {
                                                var selectInfo = prjFileInfo.SelectList.FirstOrDefault(p => p.Type == validate.Type);
                                                wordEditView.ShowEditElement(FieldEditElementType.FieldComboBox,
                                                    new WordEditorViewModel(validate, info, selectInfo, CombiefldClicked));
                                                return false;
                                            }
                                        }
                                }
                            }
                        }
                        // Reached when no rule matched the source code.
                        return false;
                    }
            }
            // Reached when a dialog case was not confirmed.
            return false;
        }
        /// <summary>
        /// The table cache is cleared first, so a null file leaves it empty. With no ids every
        /// project table is rebuilt and the attachment table appended; with ids only the matching
        /// tables are rebuilt, through PrepareWordTableByIds, and no attachment table is added.
        /// </summary>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            StaticObj.WordTableCache.Clear();

            if (prjFileInfo == null) return;

            // Null and empty ids both mean a full rebuild.
            if (tableIds == null || tableIds.Count == 0)
            {
                string zz = "KC_Zb_Table_RY";
                string ry = "KC_Zb_Table_Curve";

                var zzTables = new List<ProjectTable>();
                var ryTables = new List<ProjectTable>();

                foreach (var tb in prjFileInfo.ProjectTableList)
                {
                    WordDataTable val = null;
                    // A true version check picks the six-column primary layout with the PSFF
                    // column, false the five-column one.
                    bool fltYbhd = FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, "4.2", false);
                    switch (tb.Pid)
                    {
                        // The three special tables are built from file-wide lists rather than from
                        // tb, so each table with one of these Pids yields its built table.
                        case "NRMS_KCSHCJGB E.10":
                            if (fltYbhd)
                                val = GetKcZbPrimaryTable_NewVersion(prjFileInfo, false);
                            else
                                val = GetKcZbPrimaryTable(prjFileInfo, false);
                            break;
                        case "NRMS_KCSHCJGFB E.25":
                            val = GetKcZbDateilsTable(prjFileInfo);
                            break;
                        case "NRMS_KCSHCJGFB E.9":
                            val = GetKcZbsDateilsTable(prjFileInfo);
                            break;
                        default:
                            // Summary tables and the RY and Curve bookmark tables leave through
                            // continue, which skips the cache step, so none of them enters the
                            // table cache on this path.
                            if (tb.Name.Contains("摘要"))
                                continue;

                            if (tb.Bookmark == zz)
                            {
                                zzTables.Add(tb);
                                continue;
                            }
                            if (tb.Bookmark == ry)
                            {
                                ryTables.Add(tb);
                                continue;
                            }
                            // Remaining tables are built by the base GetNormalTable.
                            val = GetNormalTable(tb, prjFileInfo);
                            break;
                    }

                    // A null table is not cached; otherwise its hidden flag comes from the base
                    // IsTableHide rule.
                    if (val != null)
                    {
                        val.IsHideTable = IsTableHide(tb, prjFileInfo.ProjectInfoList);
                        StaticObj.WordTableCache.Add(val);
                    }
                }
                //处理stfl
                var stflTable = GetAttachFileTable(prjFileInfo);
                // The attachment table is appended after the loop, so it is the last entry of the
                // cache.
                StaticObj.WordTableCache.Add(stflTable);
            }
            else
            {
                PrepareWordTableByIds(prjFileInfo, tableIds);
            }
        }

        /// <summary>
        /// Same dispatch for the tables whose Id is in tableIds, without the summary or bookmark
        /// exclusions and with the hidden flag from LimitVisibleTable. It relies on
        /// PrepareWordTable having just cleared the cache.
        /// </summary>
        private void PrepareWordTableByIds(BidderFileInfo prjFileInfo, List<string> tableIds)
        {
            foreach (var tb in prjFileInfo.ProjectTableList.Where(x => tableIds.Contains(x.Id)))
            {
                WordDataTable val;
                bool fltYbhd = FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, "4.2", false);
                switch (tb.Pid)
                {
                    case "NRMS_KCSHCJGB E.10":
                        if (fltYbhd)
                            val = GetKcZbPrimaryTable_NewVersion(prjFileInfo, false);
                        else
                            val = GetKcZbPrimaryTable(prjFileInfo, false);
                        break;
                    case "NRMS_KCSHCJGFB E.25":
                        val = GetKcZbDateilsTable(prjFileInfo);
                        break;
                    case "NRMS_KCSHCJGFB E.9":
                        val = GetKcZbsDateilsTable(prjFileInfo);
                        break;
                    default:
                        val = GetNormalTable(tb, prjFileInfo);
                        break;
                }
                if (val != null)
                {
                    val.IsHideTable = LimitVisibleTable(tb, prjFileInfo.ProjectInfoList);
                    StaticObj.WordTableCache.Add(val);
                }
            }
        }

        /// <summary>
        /// 文本框参数 输入 赋值
        /// </summary>
        /// <param name="validate"></param>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            // With a LinkID, the field is editable only when some linked rule's info has a
            // non-empty value found inside LinkValue. Linked rules are those whose Id equals
            // LinkID or one of its '|' parts. The test is a substring check, so LinkValue "A|B"
            // accepts "A", "B" and "A|B". No LinkID means editable; a LinkID matching no rule, or
            // only empty values, means not editable.
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                var linkValidates = prjFileInfo.ValidateList.Where(v => v.Id == validate.LinkID || validate.LinkID.Split('|').Contains(v.Id)).ToList();
                foreach (var validateInfoLink in linkValidates)
                {
                    var tqsx_hd = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validateInfoLink.Id);
                    if (tqsx_hd != null && !string.IsNullOrEmpty(tqsx_hd.Value) && validate.LinkValue.Contains(tqsx_hd.Value))
                        return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when a dialog was confirmed, after the view reloads its edit info; the
        /// bookmark "牌照号" opens nothing and returns false.
        /// </summary>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            if (bookMarkName == "牌照号")
                return false;
            bool? dialogResult;
            // The StflFile bookmark opens the attachment upload dialog chosen by the file's
            // template type instead of using a table rule.
            if (bookMarkName == "StflFile")
            {
                var attachmentFileVm = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                dialogResult = WindowManager.ShowDialog(attachmentFileVm);
            }
            else
            {
                // When no table rule matches the full name, only the part before the first '_'
                // is used to find the table rule, tried by WordMark, then BookMark, then Name.
                if (!prjFileInfo.TableValidateList.Any(t => t.WordMark == bookMarkName || t.BookMark == bookMarkName || t.Name == bookMarkName))
                    bookMarkName = bookMarkName.Contains("_") ? bookMarkName.Split(new[] { "_" }, StringSplitOptions.None)[0] : bookMarkName;
                var tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.WordMark == bookMarkName);
                if (tableValidate == null)
                    tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.BookMark == bookMarkName);
                if (tableValidate == null)
                    tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName);
                // No rule, or a disabled rule, ends the click with false without any dialog.
                if (tableValidate == null) return false;
                if (tableValidate.IsEnabled == Constants.BOOL_FALSE) //判断控件是不是已经禁用
                    return false;
                var tablesVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                var editInfo = prjFileInfo.GetEditInfo(true);
                // The switch uses the possibly shortened bookmark name: E.10 and E.11 open fixed
                // table groups, the five primary, curve and PF table codes open the evaluation
                // table view for the rule's PId and Id, and anything else opens the generic tables
                // dialog for the rule.
                switch (bookMarkName)
                {
                    case "NRMS_KCSHCJGFB E.10":
                        tablesVm.Init(editInfo, "KC_Zb_Table_QYXZ", "NRMS_KCSHCJGFB E.12", "");
                        dialogResult = WindowManager.ShowDialog(tablesVm);
                        break;
                    case "NRMS_KCSHCJGFB E.11":
                        tablesVm.Init(editInfo, "KC_Zb_Table_Curve", "NRMS_KCSHCJGFB E.26", "");
                        dialogResult = WindowManager.ShowDialog(tablesVm);
                        break;
                    case "KC_Zb_Table_PF":
                    case "KC_Zb_Table_Curve":
                    case "KC_Zb_Table_Primary":
                    case "KC_SWB_Table_Primary":
                    case "KC_SWB_Table_Curve":
                        var gcView = ViewModelExtensions.GetVM<WordEvaluateTableViewModel>(false);
                        gcView.Init(bookMarkName, tableValidate.PId, tableValidate.Id, null);
                        dialogResult= WindowManager.ShowDialog(gcView);
                        break;
                    default:
                        tablesVm.Init(editInfo, tableValidate.Name, tableValidate.PId, tableValidate.Id);
                        dialogResult = WindowManager.ShowDialog(tablesVm);
                        break;
                }
            }
            if (dialogResult == true)
            {
                // ReloadEditInfo(false) runs only after confirmation, so the view picks up the
                // edited tables.
                wordEditView.ReloadEditInfo(false);
            }
            // A null result from a closed dialog counts as false.
            return dialogResult == true;
        }
        /// <summary>
        /// 设置隐藏规则
        /// </summary>
        /// <param name="tb"></param>
        /// <param name="projectInfoList"></param>
        /// <returns></returns>
        public bool LimitVisibleTable(ProjectTable tb, ThreadSafeObservableCollection<ProjectNumberInfo> projectInfoList)
        {
            bool flag = false;
            if (tb.Id == "KC_Zb_Table_QYXZDH_Lyz")
            {
               if (projectInfoList.FirstOrDefault(o => o.Id == "NRMS_KC_SHCJGFB_QYXZ_SH-Kc_ZB_DYKCS_SNSH").Value != "☑")
                { flag = true; }
            }
            return flag;
        }
        /// <summary>
        /// 文本框文本替换
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="ids"></param>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Both caches are cleared before rebuilding, so entries from earlier calls and clicks
            // are lost; the per-info steps use TryAdd, where the first value for a key wins.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();

            // Zz_JcBg depends only on whether any info has field name NRMS_SJ_SJCX_QYJCXZ,
            // whatever its value.
            string content = "未检";
            if (prjFileInfo.ProjectInfoList.Any(p => p.WordFieldName == "NRMS_SJ_SJCX_QYJCXZ"))
            {
                content = "不需检测";
            }
            StaticObj.WordTextFieldValueCache.TryAdd("Zz_JcBg", content);
            // With ids, only infos whose Id is listed get per-info entries; the fixed keys after
            // the loop are written either way.
            IList<ProjectNumberInfo> infoLists = ids == null ? prjFileInfo.ProjectInfoList : prjFileInfo.ProjectInfoList.Where(p => ids.Contains(p.Id)).ToList();
            foreach (var info in infoLists)
            {
                // An info is skipped when the text cache already has a key equal to its Name, such
                // as Zz_JcBg or a key written by an earlier info.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    // Infos without a rule of the same Id produce no entries.
                    var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(v => v.Id == info.Id);
                    if (validateInfo != null)
                    {
                        if (validateInfo.IsCheckBox == Constants.BOOL_TRUE)
                        {
                            if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                            {
                                // A checkbox rule caches one entry keyed by field name,
                                // WORD_SELECT and the current value, holding that value; a null
                                // value joins as empty text.
                                StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + Constants.WORD_SELECT + info.Value, info.Value);
                            }
                        }
                        // For word fields with an option list, each option whose Value or Idx,
                        // chosen by CheckBoxValueMember, is among the comma-separated parts of the
                        // value is cached under "<field>-<option value>". With value "1,3" matched
                        // by Idx, options 1 and 3 are cached and option 2 is not.
                        if (validateInfo.Type == "word" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                        {
                            var optionInfos = prjFileInfo.SelectList.Where(v => v.Type == validateInfo.CheckBoxType).FirstOrDefault();

                            // With no select list matching CheckBoxType, no option is cached.
                            if (optionInfos != null)
                            foreach (OptionInfo option in optionInfos.OptionList)
                            {
                                string id = validateInfo.WordFieldName + "-" + option.Value;
                                if (!string.IsNullOrEmpty(info.Value))
                                {
                                    if (info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "Value" ? option.Value : option.Idx.ToString()))
                                        StaticObj.WordCheckBoxValueCache.TryAdd(id, option.Value);
                                }
                            }
                        }
                        string tqsxValue = info.Value;
                        // Dates are reformatted only when the value parses with the current
                        // culture; otherwise the raw value is kept, and "2024-03-05" on a date
                        // field becomes 2024年03月05日. Type must be non-null here, since ToLower is
                        // called on it.
                        if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out var date))
                        {
                            tqsxValue = date.ToString("yyyy年MM月dd日");
                        }
                        else if (validateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(info.Value) &&
                                 DateTime.TryParse(info.Value, out var datetime))
                        {
                            // HH is the 24-hour clock, so 14:30 shows as 14时30分.
                            tqsxValue = datetime.ToString("yyyy年MM月dd日 HH时mm分");
                        }
                        else if (validateInfo.Type.ToLower() == "month" && !string.IsNullOrEmpty(info.Value) &&
                                 DateTime.TryParse(info.Value, out var month))
                        {
                            // Month fields show year and month, e.g. 2024-03-05 becomes 2024年03月.
                            tqsxValue = month.ToString("yyyy年MM月");
                        }

                        // The text key is the rule's WordFieldName, else its Code, else the info's
                        // Name.
                        if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, tqsxValue);
                        }
                        else
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, tqsxValue);
                        }

                        // IsInitValueByDefaultValue replaces whatever was just added with the
                        // rule's DefaultValue, even when the info has its own value.
                        if (validateInfo.IsInitValueByDefaultValue)
                        {
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (x, y) => y = validateInfo.DefaultValue);
                        }
                    }
                }
            }
            //获取水泥生产厂拌试验项信息
            content = Env_Kc.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "NRMS_KCSHCJGFB E.10", true);
            // An empty E.10 summary is shown as 未配置; AddOrUpdate lets these fixed keys win over
            // any per-info entry with the same key.
            if (string.IsNullOrEmpty(content))
            {
                content = "未配置";
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate("NRMS_KCSHCJGFB E.10", content, (x, y) => y = content);
            //获取无机结合料稳定材料无侧限抗压强度试验信息
            content = Env_Kc.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "NRMS_KCSHCJGFB E.11", false);
            
            // The E.11 summary, or 免水 when empty, is stored under the E.25 key, the same pairing
            // FieldClick uses for E.25.
            if (string.IsNullOrEmpty(content))
            {
                content = "免水";
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate("NRMS_KCSHCJGFB E.25", content, (x, y) => y = content);

            // The four Rbzzzb boxes are derived from the E.10 value; with no such info or an empty
            // value all four are unchecked.
            var s = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "NRMS_KCSHCJGFB E.10");
            if (s != null && !string.IsNullOrEmpty(s.Value))
            {
                // The E.10 value is matched by substring; for the first check the longer Rbzzzb
                // codes are taken out first so they do not count as the shorter one.
                bool tqsx_hd = s.Value.Replace("KC_C21_17_33_CheckBox_Rbzzzbjfbd", "").Replace("KC_C21_17_33_CheckBox_Rbzzzbdmfbd", "").Replace("KC_C21_17_33_CheckBox_Rbzzzbmbbd", "").Contains("KC_C21_17_33_CheckBox_Rbzzzb");
                // For value "KC_C21_17_33_CheckBox_Rbzzzbjfbd" the stripped text is empty, so
                // Rbzzzb is unchecked while Rbzzzbjfbd below is checked.
                content = tqsx_hd ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(
                                                        "KC_C21_17_33_CheckBox_Rbzzzb",
                                                        content,
                                                        (x, y) => y = content);
                // None of the three longer codes contains another, so a plain substring test is
                // enough for each of them.
                tqsx_hd = s.Value.Contains("KC_C21_17_33_CheckBox_Rbzzzbjfbd");
                content = tqsx_hd ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(
                                                        "KC_C21_17_33_CheckBox_Rbzzzbjfbd",
                                                        content,
                                                        (x, y) => y = content);
                tqsx_hd = s.Value.Contains("KC_C21_17_33_CheckBox_Rbzzzbdmfbd");
                content = tqsx_hd ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(
                                                        "KC_C21_17_33_CheckBox_Rbzzzbdmfbd",
                                                        content,
                                                        (x, y) => y = content);
                tqsx_hd = s.Value.Contains("KC_C21_17_33_CheckBox_Rbzzzbmbbd");
                content = tqsx_hd ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(
                                                        "KC_C21_17_33_CheckBox_Rbzzzbmbbd",
                                                        content,
                                                        (x, y) => y = content);
            }
            else
            {
                // Without an E.10 value each of the four boxes still gets an unchecked mark, so
                // the cache holds a mark for every one.
                content = Constants.WORD_UNCHECK;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(
                                                      "KC_C21_17_33_CheckBox_Rbzzzb",
                                                      content,
                                                      (x, y) => y = content);
                StaticObj.WordTextFieldValueCache.AddOrUpdate(
                                                     "KC_C21_17_33_CheckBox_Rbzzzbjfbd",
                                                     content,
                                                     (x, y) => y = content);
                StaticObj.WordTextFieldValueCache.AddOrUpdate(
                                                     "KC_C21_17_33_CheckBox_Rbzzzbdmfbd",
                                                     content,
                                                     (x, y) => y = content);
                StaticObj.WordTextFieldValueCache.AddOrUpdate(
                                                     "KC_C21_17_33_CheckBox_Rbzzzbmbbd",
                                                     content,
                                                     (x, y) => y = content);
            }
            // XzPdzb and XzBhhz are derived the same way from the E.11 value, each with a plain
            // substring test; neither code contains the other, and an absent or empty value
            // unchecks both.
            var rb = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "NRMS_KCSHCJGFB E.11");
            if (rb != null && !string.IsNullOrEmpty(rb.Value))
            {
                bool tqsx_hd = rb.Value.Contains("KC_C2_C3_ZbBth_CheckBox_XzPdzb");
                content = tqsx_hd ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(
                                                        "KC_C2_C3_ZbBth_CheckBox_XzPdzb",
                                                        content,
                                                        (x, y) => y = content);
                tqsx_hd = rb.Value.Contains("KC_C2_C3_ZbBth_CheckBox_XzBhhz");
                content = tqsx_hd ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(
                                                        "KC_C2_C3_ZbBth_CheckBox_XzBhhz",
                                                        content,
                                                        (x, y) => y = content);
            }
            else
            {
                content = Constants.WORD_UNCHECK;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(
                                                      "KC_C2_C3_ZbBth_CheckBox_XzPdzb",
                                                      content,
                                                      (x, y) => y = content);
                StaticObj.WordTextFieldValueCache.AddOrUpdate(
                                                     "KC_C2_C3_ZbBth_CheckBox_XzBhhz",
                                                     content,
                                                     (x, y) => y = content);
            }
        }
        /// <summary>
        /// Builds the six-column primary evaluation table from the SWB list or the ordinary list.
        /// Row 1 is the header, whose cells take the dictionary keys as their values; each item
        /// then adds one row. Content, PSFF and PSYS cells are merged over rows with equal values,
        /// and PSYS merges also require equal Content and PSFF.
        /// </summary>
        public static WordDataTable GetKcZbPrimaryTable_NewVersion(BidderFileInfo prjinfo, bool isSwb)
        {
            var lists = isSwb ? prjinfo.SwbPrimaryEvaluateInfoList : prjinfo.PrimaryEvaluateInfoList;
            string tableCode = isSwb ? "KC_SWB_Table_Primary" : "KC_Zb_Table_Primary";
            WordDataTable table = new WordDataTable();
            table.MarkName = tableCode;
            int rowIdx = 1;// 当前数据行(第几行)
            table.TableName = tableCode;
            // Widths are indexed by colIdx - 1, so the array must have one entry per column.
            float[] width = new float[] { 80, 80, 100, 100, 200, 150 };
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "TitleNum", "编号" },
                { "Content", "标准要求" },
                { "PSFF", "评定方法" },
                { "PSYS", "频次要求" },
                { "PSBZ", "判断标准" },
                { "周报备注","备注"}
            };
            // CellCount is set again from the header loop, giving the same six.
            table.CellCount = 6;
            var row = new Row();

            Cell cell = new Cell();
            //行首
            int colIdx = 1;// 当前单元格(第几列)
            // Header cells are all centred and placed on row 1.
            foreach (var item in dic)
            {
                cell = new Cell();
                cell.RowIndex = rowIdx;
                cell.ColIndex = colIdx;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = width[colIdx - 1];
                row.Cells.Add(cell);
                colIdx++;
            }
            row.IsHeader = true;
            table.CellCount = colIdx - 1;
            rowIdx++;
            table.Rows.Add(row);

            // A null list leaves only the header row.
            if (lists != null)
            {
                int i = 1;
                foreach (var item in lists)
                {
                    //每一行
                    colIdx = 1;
                    row = new Row();
                    int curRow = rowIdx;

                    // A merge value of -1 marks a row covered by an earlier row of its group;
                    // otherwise it is 1 plus the number of rows with the same values and a greater
                    // Idx. Idx must parse as an integer for the PSFF and PSYS tests.
                    int mergeContent = 0;
                    int mergeType = 0;
                    int mergeFreq = 0;
                    if (i <= lists.Count)
                    {
                        // Content order between Idx strings comes from SortIdxCompare, while PSFF
                        // and PSYS compare Idx as integers.
                        if (lists.Any(x => x.Content == item.Content && x.Idx != item.Idx && FormatHelper.SortIdxCompare(item.Idx, x.Idx, false)))
                        {
                            mergeContent = -1;
                        }
                        else
                        {
                            mergeContent = lists.Count(x => x.Content == item.Content && x.Idx != item.Idx && FormatHelper.SortIdxCompare(x.Idx, item.Idx, false)) + 1;
                        }

                        // With PSFF equal on Idx 1, 2 and 3, row 1 counts two later rows, so
                        // mergeFreq is 3 and its RowSpan 2, while rows 2 and 3 get -1.
                        if (lists.Any(x => x.PSFF == item.PSFF && x.Idx != item.Idx && int.Parse(x.Idx) < int.Parse(item.Idx)))
                        {
                            mergeFreq = -1;
                        }
                        else
                        {
                            mergeFreq = lists.Count(x => x.PSFF == item.PSFF && x.Idx != item.Idx && int.Parse(x.Idx) > int.Parse(item.Idx)) + 1;
                        }
                        if (lists.Any(x => x.PSYS == item.PSYS && x.Idx != item.Idx && int.Parse(x.Idx) < int.Parse(item.Idx) && x.Content == item.Content && x.PSFF == item.PSFF))
                        {
                            mergeType = -1;
                        }
                        else
                        {
                            mergeType = lists.Count(x => x.PSYS == item.PSYS && x.Idx != item.Idx && int.Parse(x.Idx) > int.Parse(item.Idx) && x.Content == item.Content && x.PSFF == item.PSFF) + 1;
                        }
                    }
                    Dictionary<string, string> cellValues = new Dictionary<string, string>
                    {
                        {"TitleNum", item.TitleNum },
                        {"Content", item.Content },
                        {"PSFF", item.PSFF },
                        {"PSYS", item.PSYS },
                        {"PSBZ", item.PSBZ },
                        {"周报备注",item.FileNodeNew }
                    };
                    foreach (var kvp in cellValues)
                    {
                        cell = new Cell();
                        cell.RowIndex = curRow;
                        cell.ColIndex = colIdx;
                        cell.OriginalValue = kvp.Value;
                        cell.Style.Width = width[colIdx - 1];
                        // The column number advances before the merge check, so a skipped cell
                        // still uses up its column and the later cells keep their positions.
                        colIdx++;

                        switch (kvp.Key)
                        {
                            case "Content":
                                // RowSpan is the merge value minus one, the number of extra rows
                                // covered: 0 for a lone row and 2 for the head of a three-row
                                // group; a covered row gets -2 and its cell is left out of the
                                // row.
                                cell.RowSpan = mergeContent - 1;
                                if (cell.RowSpan == -2) continue;
                                break;
                            case "PSFF":
                                cell.RowSpan = mergeFreq - 1;
                                if (cell.RowSpan == -2) continue;
                                break;
                            case "PSYS":
                                cell.RowSpan = mergeType - 1;
                                if (cell.RowSpan == -2) continue;
                                break;
                            default:
                                break;
                        }
                        // PSYS and PSBZ text is left-aligned, other cells centred.
                        cell.Style.HorizontalAlignment = (kvp.Key == "PSYS" || kvp.Key == "PSBZ")
                        ? WdHorizontalAlignment.wdAlignHorizontalLeft
                        : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    rowIdx++;
                    i++;
                    table.Rows.Add(row);
                }
            }
            return table;
        }
        /// <summary>
        /// Older five-column layout of the same table, without the PSFF column; Content merges as
        /// in the new layout, and PSYS merges over rows with equal PSYS alone.
        /// </summary>
        public static WordDataTable GetKcZbPrimaryTable(BidderFileInfo prjinfo, bool isSwb)
        {
            var lists = isSwb ? prjinfo.SwbPrimaryEvaluateInfoList : prjinfo.PrimaryEvaluateInfoList;
            string tableCode = isSwb ? "KC_SWB_Table_Primary" : "KC_Zb_Table_Primary";
            WordDataTable table = new WordDataTable();
            table.MarkName = tableCode;
            int rowIdx = 1;// 当前数据行(第几行)
            table.TableName = tableCode;
            // One width per column, indexed by colIdx - 1.
            float[] width = new float[] { 80, 100, 100, 200, 150 };
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "TitleNum", "编号" },
                { "Content", "标准要求" },
                { "PSYS", "频次要求" },
                { "PSBZ", "判断标准" },
                { "周报备注","备注"}
            };
            table.CellCount = 5;
            var row = new Row();

            Cell cell = new Cell();
            //行首
            int colIdx = 1;// 当前单元格(第几列)
            foreach (var item in dic)
            {
                cell = new Cell();
                cell.RowIndex = rowIdx;
                cell.ColIndex = colIdx;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = width[colIdx - 1];
                row.Cells.Add(cell);
                colIdx++;
            }
            row.IsHeader = true;
            table.CellCount = colIdx - 1;
            rowIdx++;
            table.Rows.Add(row);

            if (lists != null)
            {
                int i = 1;
                foreach (var item in lists)
                {
                    //每一行
                    colIdx = 1;
                    row = new Row();
                    int curRow = rowIdx;

                    int mergeContent = 0;
                    int mergeType = 0;
                    if (i <= lists.Count)
                    {
                        if (lists.Any(x => x.Content == item.Content && x.Idx != item.Idx && FormatHelper.SortIdxCompare(item.Idx, x.Idx, false)))
                        {
                            mergeContent = -1;
                        }
                        else
                        {
                            mergeContent = lists.Count(x => x.Content == item.Content && x.Idx != item.Idx && FormatHelper.SortIdxCompare(x.Idx, item.Idx, false)) + 1;
                        }

                        if (lists.Any(x => x.PSYS == item.PSYS && x.Idx != item.Idx && int.Parse(x.Idx) < int.Parse(item.Idx)))
                        {
                            mergeType = -1;
                        }
                        else
                        {
                            mergeType = lists.Count(x => x.PSYS == item.PSYS && x.Idx != item.Idx && int.Parse(x.Idx) > int.Parse(item.Idx)) + 1;
                        }
                    }
                    Dictionary<string, string> cellValues = new Dictionary<string, string>
                    {
                        {"TitleNum", item.TitleNum },
                        {"Content", item.Content },
                        {"PSYS", item.PSYS },
                        {"PSBZ", item.PSBZ },
                        {"周报备注",item.FileNodeNew }
                    };
                    foreach (var kvp in cellValues)
                    {
                        cell = new Cell();
                        cell.RowIndex = curRow;
                        cell.ColIndex = colIdx;
                        cell.OriginalValue = kvp.Value;
                        cell.Style.Width = width[colIdx - 1];
                        // As in the new layout, the column advances before a merged-away cell is
                        // skipped.
                        colIdx++;

                        switch (kvp.Key)
                        {
                            case "Content":
                                cell.RowSpan = mergeContent - 1;
                                if (cell.RowSpan == -2) continue;
                                break;
                            case "PSYS":
                                cell.RowSpan = mergeType - 1;
                                if (cell.RowSpan == -2) continue;
                                break;
                            default:
                                break;
                        }
                        cell.Style.HorizontalAlignment = (kvp.Key == "PSYS" || kvp.Key == "PSBZ")
                        ? WdHorizontalAlignment.wdAlignHorizontalLeft
                        : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    rowIdx++;
                    i++;
                    table.Rows.Add(row);
                }
            }
            return table;
        }
        /// <summary>
        /// Builds the curve table from articles in group Kc_ZB_Curve, merging only the Name column
        /// over items with equal Name, ordered by integer Idx.
        /// </summary>
        public static WordDataTable GetKcZbDateilsTable(BidderFileInfo prjinfo)
        {
            var lists = prjinfo.TechArticlesList.Where(p => p.Group == "Kc_ZB_Curve").ToList();
            string tableCode = "KC_Zb_Table_Curve";
            WordDataTable table = new WordDataTable();
            table.MarkName = tableCode;
            int rowIdx = 1;// 当前数据行(第几行)
            table.TableName = tableCode;
            // One width per column, indexed by colIdx - 1.
            float[] width = new float[] { 100, 50, 200, 100, 100, 150 };
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "Name", "试验项目" },
                { "TitleNum", "编号" },
                { "Title", "建议检测频率" },
                { "ScoreLow", "参考评分标准(下限)" },
                { "ScoreHeight", "参考评分标准(上限)" },
                {"周报备注","备注" }
            };
            var row = new Row();
            Cell cell = new Cell();
            //行首
            int colIdx = 1;// 当前单元格(第几列)
            foreach (var item in dic)
            {
                cell = new Cell();
                cell.RowIndex = rowIdx;
                cell.ColIndex = colIdx;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = width[colIdx - 1];
                row.Cells.Add(cell);
                colIdx++;
            }
            row.IsHeader = true;
            // CellCount comes from the header dictionary, six columns.
            table.CellCount = dic.Count;
            rowIdx++;
            table.Rows.Add(row);



            if (lists != null)
            {
                int i = 1;
                foreach (var item in lists)
                {
                    //每一行
                    colIdx = 1;
                    row = new Row();
                    int curRow = rowIdx;
                    int mergeContent = 0;
                    if (i <= lists.Count)
                    {
                        // An item with equal Name and a smaller Idx hides this Name cell;
                        // otherwise it spans the later items with that Name. Idx must parse as an
                        // integer.
                        if (lists.Any(x => x.Name == item.Name && int.Parse(x.Idx) < int.Parse(item.Idx)))
                        {
                            mergeContent = -1;
                        }
                        else
                        {
                            mergeContent = lists.Count(x => x.Name == item.Name && int.Parse(x.Idx) > int.Parse(item.Idx)) + 1;
                        }
                    }

                    Dictionary<string, string> cellValues = new Dictionary<string, string>
                {
                    {"Name", item.Name },
                     {"TitleNum", item.TitleNum },
                    {"Title", item.Title },
                    {"ScoreLow", item.ScoreLow },
                    {"ScoreHeight", item.ScoreHeight },
                    {"周报备注",item.FileNodeNew }

                };
                    // The counters advance before the cells are built; curRow keeps this row's
                    // index.
                    i++;
                    rowIdx++;
                    colIdx = 1;
                    foreach (var kvp in cellValues)
                    {
                        //TestDataStandard中的试验项目需要行合并
                        cell = new Cell();
                        cell.RowIndex = curRow;
                        cell.ColIndex = colIdx;
                        cell.OriginalValue = kvp.Value;
                        cell.Style.Width = width[colIdx - 1];
                        // Here the column advances at the end of each cell, so the skip branch
                        // advances it itself to keep the later columns in place.
                        if (kvp.Key == "Name")
                        {
                            cell.RowSpan = mergeContent - 1;
                            if (cell.RowSpan == -2)
                            {
                                colIdx++;
                                continue;
                            }
                        }

                        // Only Title is left-aligned.
                        cell.Style.HorizontalAlignment = kvp.Key == "Title" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                        colIdx++;
                    }
                    table.Rows.Add(row);
                }
            }

            return table;
        }
        /// <summary>
        /// Builds the SWB curve table from TechArticlesListSwb with nine columns. Spans come from
        /// WordDataTable.GetMergeRowSpan over growing sets of properties: Name merges by Title,
        /// PSYS by Title and PSYS, and the two score columns by all four properties.
        /// </summary>
        public static WordDataTable GetKcZbsDateilsSwbTable(BidderFileInfo prjinfo)
        {
            var lists = prjinfo.TechArticlesListSwb;
            string tableCode = "KC_SWB_Table_Curve";
            WordDataTable table = new WordDataTable();
            table.MarkName = tableCode;
            int rowIdx = 1;// 当前数据行(第几行)
            table.TableName = tableCode;
            // One width per column, indexed by colIdx - 1.
            float[] width = new float[] { 100, 200, 100, 100, 80, 300, 100, 100, 100 };
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "Name", "试验项目" },
                { "PSYS", "检测频率" },
                { "ScoreLow", "参考评分标准(下限)" },
                { "ScoreHeight", "参考评分标准(上限)" },
                { "TitleNum", "编号" },
                { "Title", "实测项目" },
                { "PsysMinScore", "最小值扣分" },
                { "PsysMaxScore", "最大值扣分" },
                {"周报备注","备注" }
            };
            var row = new Row();
            Cell cell = new Cell();
            //行首
            int colIdx = 1;// 当前单元格(第几列)
            foreach (var item in dic)
            {
                cell = new Cell();
                cell.RowIndex = rowIdx;
                cell.ColIndex = colIdx;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = width[colIdx - 1];
                row.Cells.Add(cell);
                colIdx++;
            }
            row.IsHeader = true;
            table.CellCount = dic.Count;
            rowIdx++;
            table.Rows.Add(row);

            if (lists != null)
            {
                int i = 1;
                foreach (var item in lists)
                {
                    //每一行
                    colIdx = 1;
                    row = new Row();
                    var curRow = rowIdx;
                    // A span of -1 means the cell is covered by an earlier row and is left out;
                    // any other value is used as RowSpan as returned, without the minus one the
                    // other builders apply.
                    var mergeName = WordDataTable.GetMergeRowSpan(lists, item, new[] { "Title" });
                    var mergePsys = WordDataTable.GetMergeRowSpan(lists, item, new[] { "Title", "PSYS" });
                    var mergeScoreLow = WordDataTable.GetMergeRowSpan(lists, item, new[] { "Title", "PSYS", "ScoreHeight", "ScoreLow" });
                    Dictionary<string, string> cellValues = new Dictionary<string, string>
                {
                    {"Name", item.Name },
                    {"PSYS", item.PSYS },
                    {"ScoreLow", item.ScoreLow },
                    {"ScoreHeight", item.ScoreHeight },
                    {"TitleNum", item.TitleNum },
                    {"Title", item.Title },
                    {"PsysMinScore", item.PsysMinScore },
                    {"PsysMaxScore", item.PsysMaxScore },
                    {"周报备注",item.FileNodeNew }
                };
                    foreach (var kvp in cellValues)
                    {
                        cell = new Cell();
                        cell.RowIndex = curRow;
                        cell.ColIndex = colIdx;
                        cell.OriginalValue = kvp.Value;
                        cell.Style.Width = width[colIdx - 1];
                        // The column advances before the skip, keeping later cells in their
                        // columns.
                        colIdx++;
                        switch (kvp.Key)
                        {
                            case "Name":
                                if (mergeName == -1) continue;
                                cell.RowSpan = mergeName;
                                break;
                            case "PSYS":
                                if (mergePsys == -1) continue;
                                cell.RowSpan = mergePsys;
                                break;
                            case "ScoreLow":
                            case "ScoreHeight":
                                if (mergeScoreLow == -1) continue;
                                cell.RowSpan = mergeScoreLow;
                                break;
                            default:
                                break;
                        }

                        cell.Style.HorizontalAlignment = kvp.Key == "Title" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    rowIdx++;
                    i++;
                    table.Rows.Add(row);
                }
            }
            return table;
        }
        /// <summary>
        /// Builds the PF table from articles whose Group contains Kc_ZBPF_ZYQDJCPF. Name merges
        /// over equal Name ordered with SortIdxCompare, while PSYS, ScoreLow and ScoreHeight share
        /// one span computed from equal PSYS alone, so those three columns merge together.
        /// </summary>
        public static WordDataTable GetKcZbsDateilsTable(BidderFileInfo prjinfo)
        {
            var lists = prjinfo.TechArticlesList.Where(p => p.Group.Contains("Kc_ZBPF_ZYQDJCPF")).ToList();
            string tableCode = "KC_Zb_Table_PF";
            WordDataTable table = new WordDataTable();
            table.MarkName = tableCode;
            int rowIdx = 1;// 当前数据行(第几行)
            table.TableName = tableCode;
            // One width per column, indexed by colIdx - 1.
            float[] width = new float[] { 100, 200, 80, 80, 80, 300, 80, 80, 100 };
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "Name", "试验项目" },
                { "PSYS", "检测频率" },
                { "ScoreLow", "参考评分标准(下限)" },
                { "ScoreHeight", "参考评分标准(上限)" },
                { "TitleNum", "编号" },
                { "Title", "实测项目" },
                { "PsysMinScore", "最小值扣分" },
                { "PsysMaxScore", "最大值扣分" },
                {"周报备注","备注" }
            };
            var row = new Row();
            Cell cell = new Cell();
            //行首
            int colIdx = 1;// 当前单元格(第几列)
            foreach (var item in dic)
            {
                cell = new Cell();
                cell.RowIndex = rowIdx;
                cell.ColIndex = colIdx;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = width[colIdx - 1];
                row.Cells.Add(cell);
                colIdx++;
            }
            row.IsHeader = true;
            table.CellCount = dic.Count;
            rowIdx++;
            table.Rows.Add(row);

            if (lists != null)
            {
                int i = 1;
                foreach (var item in lists)
                {
                    //每一行
                    colIdx = 1;
                    row = new Row();
                    int curRow = rowIdx;
                    // Both spans start at 1, a RowSpan of 0, and are then replaced by the -1 or
                    // count rule.
                    int mergeName = 1;
                    int mergePsys = 1;
                    if (i <= lists.Count)
                    {
                        if (lists.Any(x => x.Name == item.Name && x.Idx != item.Idx && FormatHelper.SortIdxCompare(item.Idx, x.Idx, false)))
                        {
                            mergeName = -1;
                        }
                        else
                        {
                            mergeName = lists.Count(x => x.Name == item.Name && x.Idx != item.Idx && FormatHelper.SortIdxCompare(x.Idx, item.Idx, false)) + 1;
                        }

                        // Idx must parse as an integer for the PSYS test.
                        if (lists.Any(x => x.PSYS == item.PSYS && int.Parse(x.Idx) < int.Parse(item.Idx)))
                        {
                            mergePsys = -1;
                        }
                        else
                        {
                            mergePsys = lists.Count(x => x.PSYS == item.PSYS && int.Parse(x.Idx) > int.Parse(item.Idx)) + 1;
                        }
                    }

                    Dictionary<string, string> cellValues = new Dictionary<string, string>
                    {
                        {"Name", item.Name },
                        {"PSYS", item.PSYS },
                        {"ScoreLow", item.ScoreLow },
                        {"ScoreHeight", item.ScoreHeight },
                        {"TitleNum", item.TitleNum },
                        {"Title", item.Title },
                        {"PsysMinScore", item.PsysMinScore },
                        {"PsysMaxScore", item.PsysMaxScore },
                        {"周报备注",item.FileNodeNew }
                    };
                    foreach (var kvp in cellValues)
                    {
                        //TestDataStandard中的试验项目、检测频率、参考评分标准(下限)、参考评分标准(上限)需要行合并
                        cell = new Cell();
                        cell.RowIndex = curRow;
                        cell.ColIndex = colIdx;
                        cell.OriginalValue = kvp.Value;
                        cell.Style.Width = width[colIdx - 1];
                        if (kvp.Key == "Name")
                        {
                            cell.RowSpan = mergeName - 1;
                            if (cell.RowSpan == -2)
                            {
                                colIdx++;
                                continue;
                            }
                        }
                        else if (kvp.Key == "PSYS" || kvp.Key == "ScoreLow" || kvp.Key == "ScoreHeight")
                        {
                            cell.RowSpan = mergePsys - 1;
                            if (cell.RowSpan == -2)
                            {
                                colIdx++;
                                continue;
                            }
                        }
                        else
                        {
                            // Unmerged columns get RowSpan 0 explicitly.
                            cell.RowSpan = 0;
                        }

                        // The column advances in the skip branches and here, so every cell, kept
                        // or skipped, takes exactly one column.
                        colIdx++;

                        // PSYS and Title are left-aligned, other cells centred.
                        cell.Style.HorizontalAlignment = (kvp.Key == "PSYS" || kvp.Key == "Title") ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    rowIdx++;
                    i++;
                    table.Rows.Add(row);
                }
            }
            return table;
        }
    }
}
