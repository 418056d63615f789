/*
 * Handles a click on a field inside a bid Word document. It decides whether the field may be
 * edited and, if so, which editor to open or which value to toggle. FieldClick first sends bidder
 * and consortium fields to a table dialog. It then resolves the clicked code to a ValidateInfo and
 * its ProjectNumberInfo, applies the enabled, hidden and link checks (IsFieldCanEdit among them),
 * and dispatches on the validate type. Edits go back through the word edit view and are mirrored
 * into the shared caches on StaticObj, keyed by field range text, while hyphenated codes of the
 * form base-option toggle a checkbox group in place without any dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Word;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;


namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss
{
    public partial class WordEditVmBuss_RalvaDex : WordeEditVmBussBase
    {

        /// <summary>
        /// Returns true only after the bidder-table dialog, an accepted multi-bidder dialog, or a
        /// hyphenated checkbox toggle. Every other path returns false, including the inline editors
        /// shown through ShowEditElement and the text dialog. prjInfoTextVmT is used only as the
        /// target of commands in the checkbox path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool FieldClick<T>(
            BidderFileInfo prjFileInfo
            , string fieldCode
            , string fieldRangeText
            , List<String> allFieldRangeText
            , string currentDocUrl
            , T prjInfoTextVmT, IWordEditViewModelService wordEditView
            , IWordOperate wordOperate
            , System.Action afterFieldClick)
        {
            // The as cast yields null when T is not ProjectInfoTextViewModel; the result is read
            // only when a checkbox field carries command names.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;

            if (string.IsNullOrEmpty(fieldCode))
            {
                return false;
            }

            // Bidder fields always open the table dialog. Consortium fields do so only when the
            // project accepts consortiums and at least one project info row has IsLht equal to 1.
            if (BaseEnv.BidderInfoFields.Contains(fieldCode)
                || (prjFileInfo.IsAcceptConsortium == true && BaseEnv.LhtInfoFields.Contains(fieldCode) && prjFileInfo.ProjectInfoList.Any(c => c.IsLht == 1))
                )
            {
                var vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                var prjEditInfo = prjFileInfo.GetEditInfo();
                vm.Init(prjEditInfo, "投标报价书投标股份", "经授权代表姓名", "", 1);

                WindowManager.ShowDialog(vm);
                return true;
            }

            // The clicked code is mapped to its source code before lookup, so the ValidateInfo and
            // ProjectNumberInfo searches below use the mapped code while the editors still receive
            // the raw fieldCode.
            string code = FormatHelper.GetSourceFieldCode(fieldCode);

            // Only the first validate entry with this word field name is used; when none exists
            // the method falls through to return false.
            ValidateInfo validate = prjFileInfo.ValidateList.FirstOrDefault(c => c.WordFieldName == code);

            if (validate != null)
            {
                // The info row must share the code and either carry the validate's TypeLinkId as
                // its Id or have no LinkID; info can be null here.
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(c =>
                   c.Code == code && (c.Id == validate.TypeLinkId || string.IsNullOrEmpty(c.LinkID))
                    );



                // IsEnabled is compared as the string "0", so any other value, including null,
                // leaves the field enabled.
                if (validate.IsEnabled == "0")
                {
                    return false;
                }

                // A hidden info row is editable only while its controlling field holds an allowed
                // value. If the controlling row is missing or its value is empty, the checks below
                // are passed over and editing continues.
                if (info != null && info.IsHide)
                {
                    //判断有没有此类元素
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        var linkInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.Code == info.LinkID);
                        if (linkInfo != null)
                        {
                            if (!string.IsNullOrEmpty(linkInfo.Value))
                            {
                                // The match succeeds when the values are equal or when either one,
                                // split on comma and pipe, contains the other. For example, a link
                                // value of "A" with LinkValue "A|B" passes, while "C" triggers the
                                // warning.
                                if(linkInfo.Value != validate.LinkValue && !linkInfo.Value.Split(',','|').Contains(validate.LinkValue) && !validate.LinkValue.Split(',', '|').Contains(linkInfo.Value))
                                {
                                    // The warning lists only the LinkValue parts that
                                    // Helper.ToBool accepts.
                                    string vals = string.Join("、", validate.LinkValue.Split(',', '|').Where(c => FileVerification.Common.Helper.ToBool(c)));
                                    // The warning names the controlling field and the values that
                                    // would allow editing, and the click is then refused.
                                    MessageBoxService.Warning($"投标文件中字段的显示和隐藏受「{linkInfo.Name}」控制，当其值为「{vals}」时才可点击编辑。");
                                    return false;
                                }
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        // A hidden row without LinkID but with an XmlNodePath cannot be edited at
                        // all.
                        return false;
                    }
                }


                // Even a visible field is refused when its own LinkID rule, checked by
                // IsFieldCanEdit, is not met.
                if (!IsFieldCanEdit(prjFileInfo, code, validate))
                {
                    return false;
                }


                // A TypeLinkId makes every project info row with that Id appear together in one
                // dialog, instead of the type-specific editors below.
                if (!string.IsNullOrEmpty(validate.TypeLinkId))
                {
                    var list = new ThreadSafeObservableCollection<ProjectNumberInfo>(
                        prjFileInfo.ProjectInfoList.Where(c => c.Id == validate.TypeLinkId).ToList());

                    //显示多个投标人数据
                    var vm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                    vm.Init(validate.Name, list);
                    var result = WindowManager.ShowDialog(vm);
                    if (result == true)
                    {
                        // After the dialog is accepted, PrepareWordFieldText runs before the whole
                        // document is refreshed from the validate list and caches. The refresh is
                        // skipped when the current path is not a Word file, yet the method still
                        // returns true.
                        PrepareWordFieldText(prjFileInfo);

                        //刷新单元格数据

                        if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                        {
                            wordEditView.UpdateAllWord(prjFileInfo.ValidateList
                                    , StaticObj.WordTextFieldValueCache
                                    , StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache,
                                    null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                        }
                        return true;
                    }

                    return false;
                }



                // Dispatches on the validate type string; types not listed fall to the default
                // checkbox and select handling.
                switch (validate.Type)
                {
                    case "TextField":
                        var word = ViewModelExtensions.GetVM<WordTextEditViewModel>();
                        word.Init(validate
                            , info.ToolTip
                            , fieldCode
                            , fieldRangeText
                            , info.Value);

                        var result = WindowManager.ShowDialog(word);

                        if (result == true)
                        {
                            // An empty value falls back to the placeholder cached under the
                            // field's word field name. The same text is then written to the
                            // document and to the text cache keyed by the range text.
                            var wordValue = string.IsNullOrEmpty(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                            wordEditView.UpdateWordFieldText(prjFileInfo
                                , fieldRangeText
                                , wordValue);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (a, b) => wordValue);
                            // afterFieldClick runs only here, after an accepted text edit.
                            afterFieldClick();
                        }

                        break;
                    case "DateField":
                    case "DateTimeField":
                        // Date fields open an inline editor rather than a dialog. Its callback
                        // tries to remove the validate entry from the list. If that throws, it
                        // clears the passed row and adds it to the project info list when no row
                        // has its Id, or otherwise clears Value and AcceptValue on the existing
                        // row with that Id.
                        wordEditView.ShowEditElement(FieldEditElementType.DateEditor,
                            new WordEditorViewModel(validate, info, null, (v, p) =>
                            {
                                try
                                {
                                    prjFileInfo.ValidateList.Remove(v);
                                }
                                catch
                                {
                                    if (prjFileInfo.ProjectInfoList.All(c => c.Id != p.Id))
                                    {
                                        p.Value = "";
                                        p.AcceptValue = "";
                                        prjFileInfo.ProjectInfoList.Add(p);
                                    }
                                    else
                                    {
                                        var info = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.Id == p.Id);
                                        if (info != null)
                                        {
                                            info.Value = "";
                                            info.AcceptValue = "";
                                        }
                                    }
                                }
                            }));
                        return false;
                    case "ComboBox":
                        // Combo box fields use the same inline editor path and callback as dates,
                        // only with the combo editor type.
                        wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor,
                            new WordEditorViewModel(validate, info, null, (v, p) =>
                            {
                                try
                                {
                                    prjFileInfo.ValidateList.Remove(v);
                                }
                                catch
                                {
                                    if (prjFileInfo.ProjectInfoList.All(c => c.Id != p.Id))
                                    {
                                        p.Value = "";
                                        p.AcceptValue = "";
                                        prjFileInfo.ProjectInfoList.Add(p);
                                    }
                                    else
                                    {
                                        var info = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.Id == p.Id);
                                        if (info != null)
                                        {
                                            info.Value = "";
                                            info.AcceptValue = "";
                                        }
                                    }
                                }
                            }));
                        return false;
                    case "CheckBoxField":
                    case "CheckBoxList":
                        // Single checkboxes and checkbox lists also reuse that path, with the
                        // checkbox editor type.
                        wordEditView.ShowEditElement(FieldEditElementType.CheckBox,
                            new WordEditorViewModel(validate, info, null, (v, p) =>
                            {
                                try
                                {
                                    prjFileInfo.ValidateList.Remove(v);
                                }
                                catch
                                {
                                    if (prjFileInfo.ProjectInfoList.All(c => c.Id != p.Id))
                                    {
                                        p.Value = "";
                                        p.AcceptValue = "";
                                        prjFileInfo.ProjectInfoList.Add(p);
                                    }
                                    else
                                    {
                                        var info = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.Id == p.Id);
                                        if (info != null)
                                        {
                                            info.Value = "";
                                            info.AcceptValue = "";
                                        }
                                    }
                                }
                            }));
                        return false;
                    case "ProjectInfoField":
                        // Looks up the row by the mapped code alone, ignoring TypeLinkId, and
                        // wraps it in a one-item list for the same dialog used for TypeLinkId
                        // fields.
                        var projectInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.Code == code);
                        var projectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo> { projectInfo };

                        var projectInfoVm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                        projectInfoVm.Init(projectInfo.Name, projectInfoList);
                        var projectInfoResult = WindowManager.ShowDialog(projectInfoVm);
                        if (projectInfoResult == true)
                        {
                            // Accepted edits refresh the document as in the TypeLinkId branch, but
                            // this case breaks out of the switch and ends with false.
                            PrepareWordFieldText(prjFileInfo);

                            if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                            {
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList
                                        , StaticObj.WordTextFieldValueCache
                                        , StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache,
                                        null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            }
                        }

                        break;
                    default:
                        // Other types are treated as checkbox groups when IsCheckBox is the string
                        // "1", and otherwise as selects opened inline.
                        if (validate.IsCheckBox == "1")
                        {
                            // A code without a hyphen is the group itself, so its options come
                            // from the first select entry whose parent word field name is this
                            // field.
                            if (!fieldCode.Contains("-"))
                            {
                                //复选或者下拉框
                                var select = prjFileInfo.SelectList.FirstOrDefault(c => c.ParentWordFieldName == validate.WordFieldName);
                                wordEditView.ShowEditElement(FieldEditElementType.Radio,
                                    new WordEditorViewModel(validate, info, select, (v, p) =>
                                    {
                                        try
                                        {
                                            prjFileInfo.ValidateList.Remove(v);
                                        }
                                        catch
                                        {
                                            if (prjFileInfo.ProjectInfoList.All(c => c.Id != p.Id))
                                            {
                                                p.Value = "";
                                                p.AcceptValue = "";
                                                prjFileInfo.ProjectInfoList.Add(p);
                                            }
                                            else
                                            {
                                                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.Id == p.Id);
                                                if (info != null)
                                                {
                                                    info.Value = "";
                                                    info.AcceptValue = "";
                                                }
                                            }
                                        }
                                    }));
                            }
                            else
                            {
                                // A hyphenated code names one option as base-option, where
                                // values[0] is the group name and values[1] the option suffix.
                                string content1 = string.Empty;
                                string[] values = fieldCode.Split('-');
                                bool isUpdateValues = false;
                                var updateFieldDict = new Dictionary<string, string>();

                                // When the base matches the validate field and the suffix is the
                                // unchecked marker, the group's value flips between the check and
                                // uncheck markers. The glyph derived for the clicked range is
                                // recorded in both the update set and the checkbox cache.
                                if (values[0] == validate.WordFieldName && (values.Length == 1 || values[1] == BuildInfo.WORD_UNCHECK))
                                {
                                    //选中
                                    info.Value = (info.Value == BuildInfo.WORD_UNCHECK) ? BuildInfo.WORD_CHECK : BuildInfo.WORD_UNCHECK;
                                    updateFieldDict.AddOrUpdate(fieldRangeText.Trim(), info.Value == BuildInfo.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == BuildInfo.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (a, b) => info.Value == BuildInfo.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    isUpdateValues = true;
                                }
                                else if (values[0] == validate.WordFieldName && (values.Length == 1 || values[1] == BuildInfo.WORD_CHECK))
                                {
                                    //全部取消
                                    info.Value = (info.Value == BuildInfo.WORD_CHECK) ? BuildInfo.WORD_UNCHECK : BuildInfo.WORD_CHECK;
                                    // Mirrors the first branch for a suffix equal to the checked
                                    // marker, deriving the glyph from the opposite comparison.
                                    updateFieldDict.AddOrUpdate(fieldRangeText.Trim(), info.Value == BuildInfo.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == BuildInfo.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (a, b) => info.Value == BuildInfo.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    isUpdateValues = true;
                                }



                                //获取同组的值
                                if (values.Length > 1)
                                {
                                    // For an ordinary option click, choosing a different option
                                    // selects it and clicking the selected one clears it. For
                                    // example, with info.Value "1", clicking "F-2" sets "2", and
                                    // clicking "F-2" again sets "".
                                    if (!isUpdateValues)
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

                                    // Every range text in the document is revisited so the group
                                    // stays consistent. The bare group name receives the raw value
                                    // in the text cache, and each sibling base-option gets the
                                    // check glyph only if its option equals info.Value. With
                                    // ranges "F", "F-1", "F-2" and value "2", "F" gets "2", "F-1"
                                    // gets unchecked and "F-2" gets checked.
                                    foreach (var fieldText in allFieldRangeText)
                                    {
                                        // After a marker toggle, the clicked range was already
                                        // written above under its trimmed text, so it is skipped
                                        // here.
                                        if (isUpdateValues && fieldText == fieldCode)
                                        {
                                            continue;
                                        }
                                        if (fieldText == fieldCode.Split('-')[0])
                                        {
                                            updateFieldDict.AddOrUpdate(fieldText, info.Value);
                                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldText, info.Value, (a, b) => info.Value);
                                        }
                                        else
                                        {
                                            if (fieldText.Split('-')[0] == values[0])
                                            {

                                                if (fieldText.Split('-')[1] == info.Value)
                                                {
                                                    content1 = Constants.WORD_CHECK;
                                                }
                                                else
                                                {
                                                    content1 = Constants.WORD_UNCHECK;
                                                }

                                                updateFieldDict.AddOrUpdate(fieldText, content1);
                                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldText, content1, (a, b) => content1);
                                            }
                                        }
                                    }
                                }



                                if (!string.IsNullOrEmpty(validate.CommandName))
                                {
                                    // Each pipe-separated command name is invoked through
                                    // Caliburn.Micro as a method on the project info view model,
                                    // receiving the info Id and true. CommandInfoChanged then runs
                                    // once with the accumulated updates.
                                    foreach (var command in validate.CommandName.Split('|'))
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[] { info.Id, true });
                                    }

                                    CommandInfoChanged(prjFileInfo, validate.WordFieldName, updateFieldDict);
                                }

                                // LinkValueChanged runs for every hyphenated click with the group
                                // name, the option suffix and the update dictionary, before that
                                // dictionary is written.
                                LinkValueChanged(prjFileInfo, values[0], values[1], updateFieldDict);

                                // All collected range updates go to the document in a single call.
                                wordEditView.UpdateWordFieldText(prjFileInfo, updateFieldDict);
                                return true;

                            }
                        }
                        else
                        {
                            //复选或者下拉框
                            var select = prjFileInfo.SelectList.FirstOrDefault(c => c.Code == validate.SParentCode);
                            // Without the checkbox flag, the options come from the select entry
                            // whose code equals SParentCode. They are shown in the radio editor
                            // with the same callback as the other inline editors.
                            wordEditView.ShowEditElement(FieldEditElementType.Radio,
                                new WordEditorViewModel(validate, info, select, (v, p) =>
                                {
                                    try
                                    {
                                        prjFileInfo.ValidateList.Remove(v);
                                    }
                                    catch
                                    {
                                        if (prjFileInfo.ProjectInfoList.All(c => c.Id != p.Id))
                                        {
                                            p.Value = "";
                                            p.AcceptValue = "";
                                            prjFileInfo.ProjectInfoList.Add(p);
                                        }
                                        else
                                        {
                                            var info = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.Id == p.Id);
                                            if (info != null)
                                            {
                                                info.Value = "";
                                                info.AcceptValue = "";
                                            }
                                        }
                                    }

                                }));
                            return false;
                        }
                        break;
                }
            }

            // Reached when no validate entry matches, or after a case that breaks out of the
            // switch.
            return false;
        }


        /// <summary>
        ///  判断要编辑的字段（当存在分组验证时）是否可编辑（用于提示用户）
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo,string fieldCode, ValidateInfo validate)
        {
            // Without LinkID the field has no controlling group and is always editable.
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                // Every validate entry whose word field name equals this LinkID is checked, using
                // the project info row that shares its code.
                foreach (var validateInfoLink in prjFileInfo.ValidateList.Where(c => c.WordFieldName == validate.LinkID).ToList())
                {
                    var info = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.Code == validateInfoLink.Code);
                    if (info != null && !string.IsNullOrEmpty(info.Value))
                    {
                        // This is a substring test on the LinkValue string, not a split match;
                        // with LinkValue "1|3", a stored value of "3" allows editing.
                        if (validate.LinkValue.Contains(info.Value))
                        {
                            return true;
                        }
                    }
                }

                // Reached when no controlling row holds a non-empty value found in LinkValue,
                // including when no validate entry matches the LinkID.
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
