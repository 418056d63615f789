/*
 * Handles a click on a field in the Word editor and returns whether the click was fully handled
 * here. A first switch on the raw field code handles special fields: it opens modal dialogs
 * (WordTablesViewModel or WordProjectInfoViewModel) and refreshes the document from the shared
 * StaticObj caches. Codes not handled there are resolved to a validation entry, then pass enabled,
 * hidden-link and edit-permission checks before a second switch on validate.Type. That switch
 * opens a text dialog, an inline editor, a project selection dialog, or runs the checkbox/radio
 * toggle logic. Inline editors return false at once and do their work later in callbacks, while
 * the toggle path gathers changed field texts, updates the shared caches and pushes the texts to
 * the view in one call.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.QuavoVel;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Word;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss
{
    #region 标段编辑-Word编辑逻辑

    /// <summary>
    /// 医疗器械类项目标段-Word编辑逻辑 处理类
    /// </summary>
    public partial class WordEditVmBuss_QuavoVel : WordeEditVmBussBase
    {
        /// <summary>
        /// The JIT is told not to inline this override, so it always keeps its own stack frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The `as` cast gives null when T is not ProjectInfoTextViewModel. The result is only
            // used as the target of Caliburn action invocations in the checkbox path.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            // The path is BaseDir and currentDocUrl joined directly, with no separator added, so
            // BaseDir must already end with one. It is only used by the IsWordFile checks that
            // come before rewriting the document.
            var wordPath = prjFileInfo.BaseDir + currentDocUrl;

            // A null or empty code is rejected before any lookup, so none of the switches below
            // ever see it.
            if (string.IsNullOrEmpty(fieldCode))
            {
                return false;
            }
            switch (fieldCode)
            {
                #region 特殊功能

                //投标文件名称
                case "tbwjmcg":
                    {
                        // The dialog is skipped when the "tbbh_dj" entry's value is "/". If no
                        // such entry exists, FirstOrDefault yields null, which is not "/", so the
                        // dialog still opens.
                        if (prjFileInfo.ProjectInfoList.Where(a => a.WordFieldName == "tbbh_dj").Select(a => a.Value).FirstOrDefault() == "/")
                        {
                            return false;
                        }
                        WordTablesViewModel vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                        // GetEditInfo(true) builds the edit data the table dialog works on. The
                        // dialog result is not read, so the method returns true however the dialog
                        // is closed.
                        var editInfo = prjFileInfo.GetEditInfo(true);
                        vm.Init(editInfo, "投标文件", "", "");
                        var ret = WindowManager.ShowDialog(vm, null, null);
                        return true;
                    }
                //采购项目编号
                case "caigoubh":
                    {
                        WordTablesViewModel vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                        var edit = prjFileInfo.GetEditInfo(true);
                        // Unlike the branch above, this check reads from the edit info's
                        // AllProjectNumberList, not ProjectInfoList. It expects a "tbbh_dj" entry
                        // to be present there.
                        if (edit.AllProjectNumberList.FirstOrDefault(a => a.WordFieldName == "tbbh_dj").Value == "/")
                        {
                            return false;
                        }
                        vm.Init(edit, "采购项目编号", "", "");
                        var ret = WindowManager.ShowDialog(vm, null, null);
                        return true;
                    }
                case "gczjbhg":
                    {
                        // At least one project entry must have a value other than "/". Otherwise a
                        // warning is shown and false is returned.
                        if (prjFileInfo.ProjectInfoList.Any(a => a.Value != "/"))
                        {
                            // At least one cache key must contain "yd", matched case-insensitively
                            // (so "YDx" would qualify). Otherwise a different warning is shown and
                            // false is returned.
                            if (StaticObj.WordTextFieldValueCache.Any(kvp => kvp.Key.IndexOf("yd", StringComparison.OrdinalIgnoreCase) >= 0))
                            {
                                WordTablesViewModel vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                                var editInfo = prjFileInfo.GetEditInfo(true);
                                vm.Init(editInfo, "工作用章", "", "");

                                #region 代码解耦

                                // The gczjbhg content is built from the project tables. It is then
                                // written in turn to the matching info entry, to the text cache
                                // and to the view, all before the dialog opens. The info entry
                                // must exist, because its Value is assigned directly.
                                var content_pjbhg = Env_QuavoVel.GetContent(prjFileInfo.ProjectTableList, "gczjbhg");
                                prjFileInfo.ProjectInfoList.FirstOrDefault(a => a.WordFieldName == "gczjbhg").Value = content_pjbhg;
                                var fieldValues = prjFileInfo.ProjectInfoList.Where(a => a.WordFieldName == "gczjbhg").ToDictionary(a => a.WordFieldName, a => a.Value);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate("gczjbhg", content_pjbhg, (key, oldValue) => content_pjbhg);
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldValues);
                                // The dialog result is discarded. After the dialog closes, the
                                // file on disk is rewritten from every shared cache, including
                                // WordTableCache, through wordOperate with the final flag true.
                                _ = WindowManager.ShowDialog(vm, null, null);
                                if (FileHelper.IsWordFile(wordPath))
                                {
                                    wordOperate.UpdateAllWord(wordPath, prjFileInfo.ValidateList,
                                        StaticObj.WordTextFieldValueCache,
                                        StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, true);
                                }

                                #endregion

                                return true;
                            }
                            else
                            {
                                MessageBoxService.Warning("已设置工作用章，无需再次点击！");
                                return false;
                            }
                        }
                        else
                        {
                            MessageBoxService.Warning("请先选择标段信息！");
                            return false;
                        }
                    }
                //保函（保证金缴纳证明）
                case "bh":
                    {
                        WordTablesViewModel vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                        var editInfo = prjFileInfo.GetEditInfo(true);
                        // Same dialog flow as the other table dialogs, but with "gczbhdwqc" as the
                        // extra initialisation argument. The result is ignored and true is
                        // returned.
                        vm.Init(editInfo, "保函", "gczbhdwqc", "");
                        var ret = WindowManager.ShowDialog(vm, null, null);
                        return true;
                    }
                // These eleven codes share one branch: choose project entries in a dialog, then
                // refresh the whole document.
                case "tbwj1_bhfwd":
                case "tbwj2_bhfwe":
                case "tbwj3_bhfwf":
                case "tbwj6_bhfwi":
                case "tbwj7_bhfwj":
                case "tbwj8_bhfwk":
                case "tbwj9_bhfwl":
                case "tbwj10_bhfwm":
                case "tbwj12_bhfws":
                case "tbwj13_bhfwt":
                case "tbwj14_bhfwu":
                    {
                        if (prjFileInfo.ProjectInfoList.Any(a => a.Value != "/"))
                        {
                            // Only entries whose BidderValue is not "/" are offered. They are
                            // copied into a new collection, so the dialog does not work on
                            // ProjectInfoList itself.
                            var tempList = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjFileInfo.ProjectInfoList.Where(a => a.BidderValue != "/").ToList());
                            WordProjectInfoViewModel vm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                            vm.Init("保函", tempList);
                            var ret = WindowManager.ShowDialog(vm, null, null);
                            // ShowDialog returns a nullable bool, and only an explicit true
                            // continues. A false or null result falls through to return false.
                            if (ret == true)
                            {
                                PrepareWordFieldText(prjFileInfo);
                                wordPath = prjFileInfo.BaseDir + currentDocUrl;
                                if (FileHelper.IsWordFile(wordPath))
                                {
                                    // This refresh goes through the view's UpdateAllWord with a
                                    // null table cache. The gczjbhg branch instead rewrites the
                                    // file through wordOperate and includes WordTableCache.
                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                                }
                                return true;
                            }
                        }
                        else
                        {
                            MessageBoxService.Warning("请先选择标段信息！");
                        }
                        return false;
                    }
                #endregion

                // These two codes never reach validation. They always show a warning telling the
                // user to set the related options elsewhere first, then return false.
                case "bidpbzjje":
                case "bidpszfzjje":
                    {
                        MessageBoxService.Warning("请先在【标书类型信息】中选择对应保证金担保类型,保证金担保比例和缴费单位！");
                        return false;
                    }

                // Any code not matched above continues to the validation-driven handling below.
                default:
                    break;
            }

            #region 模板交互 and 常规 逻辑处理

            // Lookups use the normalised code. Later checks (the "tbwjmcg" test, the "标段编号" test,
            // Split('-') and IsFieldCanEdit) still use the raw fieldCode.
            string code = FormatHelper.GetSourceFieldCode(fieldCode);
            // A field with no validation entry cannot be edited, so the click is refused.
            var validate = prjFileInfo.ValidateList.FirstOrDefault(a => a.WordFieldName == code);
            if (validate == null)
            {
                return false;
            }
            // info may be null here. The Input branch guards against that, while the editor
            // branches pass info on as is.
            var info = prjFileInfo.ProjectInfoList.FirstOrDefault(a => a.WordFieldName == validate.WordFieldName);

            // IsEnabled is compared as a string, so only the exact text "false" disables the
            // field. Any other value, including null, counts as enabled.
            if (validate.IsEnabled == "false")
            {
                return false;
            }
            #region 依据一些选项不可编辑的特殊逻辑 and 串标校验
            if (info != null && info.IsHide)
            {
                if (!string.IsNullOrEmpty(info.LinkID))
                {
                    // For a hidden field with a LinkID, the click is blocked when the linked entry
                    // exists, differs from LinkValue, and is either empty or unrelated. Unrelated
                    // means neither value, split on ',' or '|', contains the other. Example:
                    // LinkValue "a|b" with linked value "b" is allowed, while linked value "c" is
                    // blocked.
                    var info1 = prjFileInfo.ProjectInfoList.FirstOrDefault(a => a.WordFieldName == info.LinkID);
                    //字段关联，用于屏蔽页面某输入框
                    if (info1 != null && info1.Value != validate.LinkValue
                        && (string.IsNullOrEmpty(info1.Value)
                        || (!info1.Value.Split(',', '|').Contains(validate.LinkValue) && !validate.LinkValue.Split(',', '|').Contains(info1.Value))
                        ))
                    {
                        // The warning lists the non-blank parts of LinkValue joined with a
                        // full-width comma. For example, "a|b" is shown as "a，b".
                        var content1 = string.Join("，", validate.LinkValue.Split(',', '|').Where(a => !string.IsNullOrWhiteSpace(a)));
                        MessageBoxService.Warning("请先关联 " + info1.Name + " 为 " + content1);
                        return false;
                    }
                }
                else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                {
                    //依据的是xml模板路径节点，则不应该让输入
                    return false;
                }
            }
            // A final per-field permission check, given the raw code and the validation entry. Any
            // refusal ends the click with false.
            if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate))
            {
                return false;
            }
            #endregion

            #endregion

            // The remaining handling depends on the field's input type string from its validation
            // entry.
            switch (validate.Type) //输入的方式  
            {
                case "Input":
                    {
                        //验证是否满足
                        if (prjFileInfo.ProjectInfoList.Where(a => a.WordFieldName == "bidjc").Select(a => a.Value).FirstOrDefault() == "/" && fieldCode == "tbwjmcg")
                        {
                            // This runs only when "bidjc" is "/" and the raw code is "tbwjmcg". A
                            // "bidjjlx" entry must then exist, and a value other than "/" stops
                            // the edit with a warning.
                            if (prjFileInfo.ProjectInfoList.FirstOrDefault(a => a.WordFieldName == "bidjjlx").Value != "/")
                            {
                                MessageBoxService.Warning("未指定投标人简称！");
                                return false;
                            }
                        }
                        // A text field needs its info entry, because the dialog is filled from
                        // info.ToolTip and info.Value.
                        if (info == null) return false;
                        // The editor is obtained with GetVM, not the GetNewVM used elsewhere, and
                        // is re-initialised with the current field's data before each show.
                        WordTextEditViewModel vm = ViewModelExtensions.GetVM<WordTextEditViewModel>();
                        vm.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);

                        #region 弹框外逻辑替换
                        var ret = WindowManager.ShowDialog(vm, null, null);
                        if (ret == true)
                        {
                            // If the edited value is blank, the text shown falls back to the
                            // empty-value cache entry for the field name. Caliburn's
                            // GetValueOrDefault returns null when that key is absent.
                            var wordValue1 = string.IsNullOrWhiteSpace(info.Value) ? Caliburn.Micro.ExtensionMethods.GetValueOrDefault<string, string>(StaticObj.WordTextFieldEmptyValueCache, info.WordFieldName) : info.Value;
                            // The view and WordTextFieldValueCache are both keyed by
                            // fieldRangeText, the clicked range, not by the field name.
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue1);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue1, (key, oldValue) => wordValue1);
                            // The edit panel is only reloaded for field names listed in
                            // TenderNeedReloadEditCodes.
                            if (Env_QuavoVel.TenderNeedReloadEditCodes.Contains(validate.WordFieldName))
                            {
                                wordEditView.ReloadEditInfo(false);
                            }
                            // The after-click callback runs only when the dialog was confirmed.
                            afterFieldClick();
                        }
                        // Input always returns false, even after a confirmed edit. The view has
                        // already been updated directly above.
                        return false;
                        #endregion
                    }
                case "TextList":
                case "PicList":
                    {
                        #region 编辑框
                        // Two stages: a TableEditUp editor opens first, and its commit opens an
                        // InputDownRow editor. That editor's commit re-prepares field text and
                        // reloads the edit info. The method returns before either editor commits.
                        wordEditView.ShowEditElement(FieldEditElementType.TableEditUp, new WordEditorViewModel(validate, info, null, (a, b) =>
                        {
                            wordEditView.ShowEditElement(FieldEditElementType.InputDownRow,
                            new WordEditorViewModel(validate, info, null,
                            (c, d) =>
                            {
                                PrepareWordFieldText(prjFileInfo);
                                wordEditView.ReloadEditInfo(false);
                            }));
                        }));
                        return false;
                        #endregion
                    }
                // Same as the second stage of the list editors, shown directly as an InputDownRow
                // editor.
                case "PayList":
                    {
                        wordEditView.ShowEditElement(FieldEditElementType.InputDownRow,
                            new WordEditorViewModel(validate, info, null,
                            (a, b) =>
                            {
                                PrepareWordFieldText(prjFileInfo);
                                wordEditView.ReloadEditInfo(false);
                            }));
                        return false;
                    }
                // Plain text fields open a TextDownRow editor whose commit only runs the
                // after-click callback.
                case "/":
                case "Text":
                    {
                        wordEditView.ShowEditElement(FieldEditElementType.TextDownRow,
                            new WordEditorViewModel(validate, info, null, (a, b) => afterFieldClick()));
                        return false;
                    }

                #region 标段选择框

                //模板替换项目和简称
                case "Word":
                    {
                        // Unlike the ProjectList branch, this dialog is shown without Init. On
                        // confirmation the file is rewritten through wordOperate without the table
                        // cache. True is returned whether or not the dialog was confirmed.
                        WordProjectInfoViewModel vm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                        var ret = WindowManager.ShowDialog(vm, null, null);
                        if (ret == true)
                        {
                            PrepareWordFieldText(prjFileInfo);
                            if (FileHelper.IsWordFile(wordPath))
                            {
                                wordOperate.UpdateAllWord(wordPath, prjFileInfo.ValidateList,
                                    StaticObj.WordTextFieldValueCache,
                                    StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, true);
                            }
                        }
                        return true;
                    }
                case "ListSelect":
                    {
                        // The option list is the SelectList row whose Columns equals the field
                        // name. It may be null when there is none.
                        var ddd = prjFileInfo.SelectList.FirstOrDefault(a => a.Columns == validate.WordFieldName);
                        wordEditView.ShowEditElement(FieldEditElementType.ListSelectDownRow,
                            new WordEditorViewModel(validate, info, ddd, (x, y) => afterFieldClick()));
                        return false;
                    }
                case "ProjectList":
                    {
                        // The entry with the same field name is wrapped alone in a collection, and
                        // its Name is the dialog title. The entry must exist, because its Name is
                        // read directly.
                        var projectNumber = prjFileInfo.ProjectInfoList.FirstOrDefault(a => a.WordFieldName == validate.WordFieldName);
                        var projectNumbers = new ThreadSafeObservableCollection<ProjectNumberInfo> { projectNumber };
                        WordProjectInfoViewModel vm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                        vm.Init(projectNumber.Name, projectNumbers);
                        var ret = WindowManager.ShowDialog(vm, null, null);
                        if (ret == true)
                        {
                            #region 逻辑解耦

                            PrepareWordFieldText(prjFileInfo);
                            if (FileHelper.IsWordFile(wordPath))
                            {
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache,
                                    StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            }
                            // Only a confirmed dialog re-prepares field text, refreshes the view
                            // and returns true.
                            return true;

                            #endregion
                        }
                        // A cancelled or closed dialog leaves the document untouched.
                        return false;
                    }
                #endregion

                #region 单选框 / 多选框 逻辑

                default:
                    {
                        // IsCheckBox "0" selects the single-choice path. Any other value opens the
                        // multi-select editor in the else branch.
                        if (validate.IsCheckBox == "0")
                        {
                            // Raw codes without "标段编号" open a SelectDownRow editor whose commit
                            // calls Env_QuavoVel.TridAddress with the chosen value. Codes that
                            // contain it are toggled in place below.
                            if (!fieldCode.Contains("标段编号"))
                            {
                                var ddd = prjFileInfo.SelectList.FirstOrDefault(a => a.Columns == validate.WordFieldName);
                                wordEditView.ShowEditElement(FieldEditElementType.SelectDownRow,
                                    new WordEditorViewModel(validate, info, ddd, (x, y) =>
                                    {
                                        Env_QuavoVel.TridAddress(x, prjFileInfo);
                                    }));
                                return false;
                            }
                            else
                            {
                                /// 标段编号的逻辑
                                var content = string.Empty;
                                // The code is split into "name-option" on '-'. For example, "x-1"
                                // gives values[0]="x" and values[1]="1". A code without '-' has
                                // length 1 and is handled as a single box.
                                var values = fieldCode.Split('-');

                                #region prepare filed value data

                                // tempDict1 collects each range text to its new text for this
                                // click and is pushed to the view in one call at the end.
                                // singleClick records that one of the two toggle blocks below has
                                // already handled the click.
                                Dictionary<string, string> tempDict1 = new Dictionary<string, string>();
                                var singleClick = false;
                                #endregion
                                // First toggle block: the code is the bare field name, or its
                                // option part is "/".
                                if (values[0] == validate.WordFieldName)
                                {
                                    if (values.Length == 1 || values[1] == "/")
                                    {
                                        // isAdd is true when the field is not required (IsRequired
                                        // "0") or when the document has no "<name>_reverse" range.
                                        var isAdd = validate.IsRequired == "0" || !allFieldRangeText.Contains(values[0] + "_reverse");
                                        // Trace: "/" becomes "√" if isAdd, else "". Any other
                                        // value becomes "/".
                                        info.Value = info.Value == "/" ? (isAdd ? "√" : "") : "/";
                                        // The box is written checked when the new value is "/",
                                        // both into tempDict1 and into the shared checkbox cache,
                                        // keyed by the trimmed range text.
                                        tempDict1.AddOrUpdate(fieldRangeText.Trim(), info.Value == "/" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "/" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (key, oldValue) => info.Value == "/" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        singleClick = true;
                                    }
                                }


                                // Second toggle block, used only if the first did not fire. Since
                                // the first block already takes bare codes, this one is reached
                                // for an option part of "√".
                                if (!singleClick && values[0] == validate.WordFieldName)
                                {
                                    if (values.Length == 1 || values[1] == "√")
                                    {
                                        // Mirror of the first block, using a "<name>_change" range
                                        // instead of "_reverse".
                                        var isAdd = validate.IsRequired == "0" || !allFieldRangeText.Contains(values[0] + "_change");
                                        // Trace: "√" becomes "/" if isAdd, else "". Any other
                                        // value becomes "√". The box is then checked when the new
                                        // value is "√".
                                        info.Value = info.Value == "√" ? (isAdd ? "/" : "") : "√";
                                        tempDict1.AddOrUpdate(fieldRangeText.Trim(), info.Value == "√" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "√" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (key, oldValue) => info.Value == "√" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        singleClick = true;
                                    }
                                }
                                #region 同项显示隐藏 联动变量赋值


                                // Collects the ids of project tables whose rows are cleared, so
                                // they can be rebuilt and redrawn after the loop.
                                var wordValue = new List<string>();
                                // Linked updates run only for "name-option" codes, for example
                                // "x-1" split into "x" and "1".
                                if (values.Length > 1)
                                {
                                    if (!singleClick)
                                    {
                                        // Radio behaviour: clicking the selected option clears it.
                                        // Example: with Value "1", clicking "x-1" gives "" and
                                        // clicking "x-2" gives "2".
                                        if (info.Value != values[1])
                                        {
                                            info.Value = values[1];

                                        }
                                        else
                                        {
                                            info.Value = "";
                                        }
                                    }

                                    #region 逻辑解耦
                                    // Every range text in the document is checked, so all boxes
                                    // and texts tied to the same field name follow the new value.
                                    foreach (var item in allFieldRangeText)
                                    {
                                        // The clicked range was already written by a toggle block,
                                        // so it is not overwritten here.
                                        if (singleClick && item == fieldCode)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            // A range equal to the bare name gets the new value as
                                            // text. Any other range that splits to the same name
                                            // must contain '-', so its option part is safe to
                                            // read. That range is checked when its option part
                                            // equals the new value. Example: ranges "x-1" and
                                            // "x-2" with Value "2" give x-2 checked and x-1
                                            // unchecked.
                                            if (item == fieldCode.Split('-')[0])
                                            {
                                                tempDict1.AddOrUpdate(item, info.Value);
                                                // e.g. 1-1  
                                                StaticObj.WordTextFieldValueCache.AddOrUpdate(item, info.Value, (key, oldValue) => info.Value);
                                            }
                                            else if (item.Split('-')[0] == values[0])
                                            {
                                                // e.g. 1-0  1-1                          
                                                if (item.Split('-')[1] == info.Value)
                                                {
                                                    content = Constants.WORD_CHECK;
                                                }
                                                else
                                                {
                                                    content = Constants.WORD_UNCHECK;
                                                }

                                                tempDict1.AddOrUpdate(item, content);
                                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, content, (key, oldValue) => content);
                                            }
                                            #region 保证金是否工程类，是kv=valuetext，否envstr
                                            // While "bidpbzjcllx" holds a value other than "/",
                                            // each loop item is also checked against the fixed
                                            // code groups below.
                                            if (info.WordFieldName == "bidpbzjcllx" && info.Value != "/")
                                            {
                                                // These six ranges get an unchecked entry in
                                                // tempDict1. In the cache, an existing key's new
                                                // value is whatever
                                                // Env_QuavoVel.AddWordCheckBoxValue returns, which
                                                // is not necessarily WORD_UNCHECK.
                                                if (item == "tbwj9_bhfwl" || item == "tbwj10_bhfwm" || item == "tbwj12_bhfws" || item == "tbwj13_bhfwt" || item == "tbwj7_bhfwj" || item == "tbwj8_bhfwk")
                                                {
                                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, Constants.WORD_UNCHECK, Env_QuavoVel.AddWordCheckBoxValue);
                                                    tempDict1.AddOrUpdate(item, Constants.WORD_UNCHECK);
                                                }
                                                // These five ranges get a text built from idx in
                                                // tempDict1 only, not in the shared text cache.
                                                if (item == "tbwj1_bhfwd" || item == "tbwj2_bhfwe" || item == "tbwj3_bhfwf"
                                                    || item == "tbwj6_bhfwi" || item == "gczjbhg")
                                                {
                                                    string idx = "";
                                                    switch (item)
                                                    {
                                                        case "tbwj1_bhfwd":
                                                            idx = "";
                                                            break;
                                                        case "tbwj2_bhfwe":
                                                            idx = "";
                                                            break;
                                                        case "tbwj3_bhfwf":
                                                            idx = "";
                                                            break;
                                                        case "tbwj6_bhfwi":
                                                            idx = "";
                                                            break;
                                                        case "tbwj7_bhfwj":
                                                        case "tbwj8_bhfwk":
                                                            idx = "";
                                                            break;
                                                        default:
                                                            idx = "";
                                                            // For "gczjbhg", the project table of that name has
                                                            // its rows cleared when it has any, and its id is
                                                            // queued so the table is rebuilt below.
                                                            var table = prjFileInfo.ProjectTableList.FirstOrDefault(a => a.WordFieldName == "gczjbhg");
                                                            if (table != null && table.TabRows.Count > 0)
                                                            {
                                                                table.TabRows.Clear();
                                                                wordValue.Add(table.Id);
                                                            }
                                                            break;
                                                    }
                                                    var fieldText = "" + idx + "";
                                                    tempDict1.AddOrUpdate(item, fieldText);
                                                }
                                            }
                                            #endregion
                                        }
                                    }
                                    #endregion
                                }

                                // CommandName may hold several names separated by '|'. Each is
                                // invoked through Caliburn.Micro's Action.Invoke on prjInfoTextVm
                                // with the arguments info.Id and true, and CommandInfoChanged then
                                // receives the collected texts.
                                if (!string.IsNullOrEmpty(validate.CommandName))
                                {
                                    string[] dg = validate.CommandName.Split('|');
                                    foreach (var item in dg)
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, item, null, null, null, new object[] { info.Id, true });
                                    }
                                    CommandInfoChanged(prjFileInfo, validate.WordFieldName, tempDict1);
                                }
                                // A bare code passes the current value as the link value, while an
                                // option code passes its option part.
                                LinkValueChanged(prjFileInfo, values[0], values.Length > 1 ? values[1] : info.Value, tempDict1);
                                if (validate.WordFieldName == "bid_bh")
                                {
                                    // For "bid_bh", the text is the BidderValue of the first entry
                                    // whose value is "/", or null if there is none.
                                    var value = prjFileInfo.ProjectInfoList.Where(a => a.Value == "/").Select(a => a.BidderValue).FirstOrDefault();
                                    tempDict1.AddOrUpdate("bid_bh", value);
                                }
                                else
                                if (info.WordFieldName == "bidjjlx" && info.Value != "/")
                                {
                                    // Choosing a "bidjjlx" value other than "/" unchecks two
                                    // related boxes and clears any "bid_bh" value.
                                    var info2 = prjFileInfo.ProjectInfoList.FirstOrDefault(a => a.WordFieldName == "bid_bh");
                                    if (info2 != null)
                                    {
                                        tempDict1.AddOrUpdate("bidbh_qk_fh", Constants.WORD_UNCHECK);
                                        tempDict1.AddOrUpdate("bidbh_qk_bb", Constants.WORD_UNCHECK);
                                        if (!string.IsNullOrEmpty(info2.Value))
                                        {
                                            info2.Value = "";
                                        }
                                    }
                                }
                                else if (info.WordFieldName == "bid_bh")
                                {
                                    // The "bid_bh" value decides which "bidybjcl_" boxes are set.
                                    // The literal "checked" is written here, not
                                    // Constants.WORD_CHECK.
                                    if (info.Value == "0018_jghj")
                                    {
                                        tempDict1.AddOrUpdate("bidybjcl_jggrf", "checked");
                                        tempDict1.AddOrUpdate("bidybjcl_jgdwf", "checked");
                                    }
                                    else if (info.Value == "0018_jghf")
                                    {
                                        tempDict1.AddOrUpdate("bidybjcl_jgdwf", "checked");
                                    }
                                    else if (info.Value == "00018_jyq")
                                    {
                                        tempDict1.AddOrUpdate("bidybjcl_jggrf", "checked");
                                    }
                                }
                                #endregion

                                #region 数量行 数据读取

                                // For "progq", "bidqk_23" and "bidqk_2wei", a value other than "/"
                                // clears that table's rows if it has any and queues its id for
                                // rebuilding.
                                if (info.WordFieldName == "progq" && info.Value != "/")
                                {
                                    var table = prjFileInfo.ProjectTableList.FirstOrDefault(a => a.WordFieldName == "progq");
                                    if (table != null && table.TabRows.Count > 0)
                                    {
                                        table.TabRows.Clear();
                                        wordValue.Add(table.Id);
                                    }
                                }
                                else if (info.WordFieldName == "bidqk_23" && info.Value != "/")
                                {
                                    var table = prjFileInfo.ProjectTableList.FirstOrDefault(a => a.WordFieldName == "bidqk_23");
                                    if (table != null && table.TabRows.Count > 0)
                                    {
                                        table.TabRows.Clear();
                                        wordValue.Add(table.Id);
                                    }
                                }
                                else if (info.WordFieldName == "bidqk_2wei" && info.Value != "/")
                                {
                                    var table = prjFileInfo.ProjectTableList.FirstOrDefault(a => a.WordFieldName == "bidqk_2wei");
                                    if (table != null && table.TabRows.Count > 0)
                                    {
                                        table.TabRows.Clear();
                                        wordValue.Add(table.Id);
                                    }
                                }
                                // Queued tables are re-prepared from their now-empty rows, then
                                // the view redraws them from WordTableCache.
                                if (wordValue.Count > 0)
                                {
                                    PrepareWordTable(prjFileInfo, wordValue);
                                    wordEditView.UpdateTable(StaticObj.WordTableCache);
                                }

                                #endregion

                                #region 弹框外逻辑替换

                                // All collected range texts reach the view in one call, and the
                                // toggle path reports the click as handled.
                                wordEditView.UpdateWordFieldText(prjFileInfo, tempDict1);
                                return true;

                                #endregion
                            }

                        }
                        else
                        {
                            #region 逻辑解耦
                            // Multi-select fields open the option list; the choice is written into
                            // the document when the editor commits.
                            var ddd = prjFileInfo.SelectList.FirstOrDefault(a => a.Columns == validate.WordFieldName);
                            // The multi-select editor applies the chosen value through
                            // ApplyEditorValue on commit, which also receives the view and the
                            // after-click callback.
                            wordEditView.ShowEditElement(FieldEditElementType.SelectDownRow,
                            new WordEditorViewModel(validate, info, ddd, (x, y) => ApplyEditorValue(prjFileInfo, wordEditView, afterFieldClick)));
                            #endregion
                        }
                        // Inline editor paths return false because their changes are applied
                        // later, in the editors' callbacks.
                        return false;
                    }
                #endregion
            }
        }
    }
    #endregion
}
