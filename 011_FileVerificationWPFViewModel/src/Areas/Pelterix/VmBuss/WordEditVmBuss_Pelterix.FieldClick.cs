/*
 * Handles a click on a tagged field in the Word editor of a bid file and routes it to the matching
 * editor. Table tags open a modal `WordTablesViewModel` for that table. Any other tag is resolved
 * to a validation rule in `prjFileInfo.ValidateList` and to its project entry. The field must then
 * pass the hidden-entry link check and `IsFieldCanEdit`, after which it is dispatched by the
 * rule's `Type` to a modal dialog, an inline editor element or a person picker. Check box fields
 * are instead toggled in place: they rebuild a change dictionary, update the shared `StaticObj`
 * caches, run commands and linked updates, and push all changes to Word in one call.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FileVerification.WPF.ViewModel.Word;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModel.Areas.Pelterix;
using FileVerification.WPF.ViewModel.Areas.Pelterix.VmBuss;

namespace FileVerification.WPF.ViewModel.Areas.Pelterix.VmBuss
{
    /// <summary>
    /// 下修招标编辑VmBuss
    /// </summary>
    public partial class WordEditVmBuss_Pelterix : WordeEditVmBussBase
    {
        /// <summary>
        /// Word单个表格编辑按钮点击
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="prjFileInfo">标段文件数据</param>
        /// <param name="fieldCode">标记NodeID</param>
        /// <param name="fieldRangeText">所有标记NodeID的Text</param>
        /// <param name="allFieldRangeText">所有标记NodeID的Text</param>
        /// <param name="currentDocUrl">当前显示文档URL</param>
        /// <param name="prjInfoTextVmT">项目信息框ViewModel</param>    
        /// <param name="wordEditView">Word编辑器View</param>    
        /// <param name="wordOperate">Word接口</param>         
        /// <param name="afterFieldClick">点击后执行事件</param>    
        /// <returns></returns>
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The `as` cast yields null when the caller passes another view model type; the result
            // is only used as the target of the command invocations in the check box branch.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            // A null or empty tag cannot match any table or rule, so the click is ignored before
            // any lookup.
            if (string.IsNullOrEmpty(fieldCode)) return false;

            // Each table case creates a fresh table view model, builds edit data from the file,
            // and initialises it with a group name plus the tag itself, then shows it modally. It
            // returns true whatever the dialog result was.
            switch (fieldCode)
            {
                case "prjTableTagInfoBDList":
                    var wordTableBDListVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                    var editInfoBD = prjFileInfo.GetEditInfo();
                    wordTableBDListVm.Init(editInfoBD, "ProjectBasicInfo", "prjTableTagInfoBDList", "");
                    WindowManager.ShowDialog(wordTableBDListVm);
                    return true;
                case "prjTableTagGXRSInfoList":
                    var wordTableGXRSListVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                    var editInfoGXRS = prjFileInfo.GetEditInfo();
                    wordTableGXRSListVm.Init(editInfoGXRS, "ProjectBasicInfo", "prjTableTagGXRSInfoList", "");
                    WindowManager.ShowDialog(wordTableGXRSListVm);
                    return true;
                case "prjTableTagDYR01RYPBB3":
                    var wordTableDYR01RYPBB3Vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                    var editInfoDYR01RYPBB3 = prjFileInfo.GetEditInfo();
                    wordTableDYR01RYPBB3Vm.Init(editInfoDYR01RYPBB3, "ProjectBasicInfo", "prjTableTagDYR01RYPBB3", "");
                    WindowManager.ShowDialog(wordTableDYR01RYPBB3Vm);
                    return true;
                case "prjTableTagDYR02RYPBB1":
                    var wordTableDYR02RYPBB1Vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                    var editInfoDYR02RYPBB1 = prjFileInfo.GetEditInfo();
                    wordTableDYR02RYPBB1Vm.Init(editInfoDYR02RYPBB1, "ProjectBasicInfo", "prjTableTagDYR02RYPBB1", "");
                    WindowManager.ShowDialog(wordTableDYR02RYPBB1Vm);
                    return true;
                case "prjTableTagDYR03RYPBB2":
                    var wordTableDYR03RYPBB2Vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                    var editInfoDYR03RYPBB2 = prjFileInfo.GetEditInfo();
                    wordTableDYR03RYPBB2Vm.Init(editInfoDYR03RYPBB2, "ProjectBasicInfo", "prjTableTagDYR03RYPBB2", "");
                    WindowManager.ShowDialog(wordTableDYR03RYPBB2Vm);
                    return true;
                // Same pattern as the cases above, but this table is initialised under the
                // "CostInfo" group instead of "ProjectBasicInfo".
                case "prjTableTagConSafeCostList":
                    var wordTableConSafeCostListVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                    var editInfoConSafeCostList = prjFileInfo.GetEditInfo();
                    wordTableConSafeCostListVm.Init(editInfoConSafeCostList, "CostInfo", "prjTableTagConSafeCostList", "");
                    WindowManager.ShowDialog(wordTableConSafeCostListVm);
                    return true;
                // Initialised under the "Safig" group.
                case "prjTableTagPaySafeCost":
                    var wordTablePaySafeCostVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                    var editInfoPaySafeCost = prjFileInfo.GetEditInfo();
                    wordTablePaySafeCostVm.Init(editInfoPaySafeCost, "Safig", "prjTableTagPaySafeCost", "");
                    WindowManager.ShowDialog(wordTablePaySafeCostVm);
                    return true;
            }

            // This tag is checked separately from the switch. It opens the "prjTableTagBDYQList"
            // table, whose name differs from the clicked tag.
            if (fieldCode == Constants.C_BID_TAG_BDYQ)
            {
                var wordTableBDYQVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                var editInfoBDYQ = prjFileInfo.GetEditInfo();
                wordTableBDYQVm.Init(editInfoBDYQ, "ProjectBasicInfo", "prjTableTagBDYQList", "");
                WindowManager.ShowDialog(wordTableBDYQVm);
                return true;
            }

            // The clicked tag is mapped to its source field code before matching, and the first
            // matching rule wins. With no match the method falls through to the final return
            // false.
            var validate = prjFileInfo.ValidateList.FirstOrDefault(p => p.FieldCode == FormatHelper.GetSourceFieldCode(fieldCode));
            if (validate != null)
            {
                // `info` stays null when no project entry has the rule's ID; the `PreceTextEdit`
                // case guards against this explicitly.
                ProjectNumberInfo info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.ID == validate.ID);
                // A rule whose `IsEnabled` holds this exact value is never editable from a click.
                if (validate.IsEnabled == "Pelterix-gczphbtgywj01") return false;

                // 只读项：项目级只读需要判断 且如果字段是只读的 走默认逻辑都不能编辑
                if (info != null && info.IsHide)
                {
                    // A hidden entry with a link is editable only when the linked entry's value
                    // matches the rule's `LinkValue`. The match can be exact or via either side's
                    // ',' or '|' list. Example: linked value "A|B" with `LinkValue` "B" passes.
                    // Linked value "C" with `LinkValue` "A,B" shows "…为A或且B时…" and returns false.
                    // If the linked entry is not found, the check is skipped.
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        ProjectNumberInfo linkInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.ID == info.LinkID);
                        if (linkInfo != null && linkInfo.Value != validate.LinkValue)
                        {
                            if (string.IsNullOrEmpty(linkInfo.Value) || !( linkInfo.Value.Split(',', '|').Contains(validate.LinkValue) ||
                                validate.LinkValue.Split(',', '|').Contains(linkInfo.Value) ))
                            {
                                var linkValueText = string.Join("或且", validate.LinkValue.Split(',', '|').Where(p => !string.IsNullOrEmpty(p)));
                                MessageBoxService.Warning("当【" + linkInfo.Name + "】为" + linkValueText + "时，该值才能编辑");
                                return false;
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath)) return false;
                }

                // This is the last editability gate, and it applies to every rule type below.
                if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate)) return false;

                switch (validate.Type)
                {
                    // Edits the text in a modal dialog. After OK, the field shows `info.Value`, or
                    // the cached empty placeholder for its Word field name when the value is
                    // empty. The same value is stored in the text cache under the range text
                    // before `afterFieldClick` runs. The method returns false even after OK.
                    case "PreceTextEdit":
                        if (info == null) return false;
                        var preceTextEditVm = ViewModelExtensions.GetVM<WordTextEditViewModel>(true);
                        preceTextEditVm.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                        if (WindowManager.ShowDialog(preceTextEditVm) == true)
                        {
                            // Example: with `info.Value` "" and no placeholder cached for the
                            // field name, `GetValueOrDefault` gives null, and that null is written
                            // to the field and the cache.
                            var wordValue = string.IsNullOrEmpty(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (key, oldValue) => wordValue);

                            afterFieldClick();
                        }
                        return false;
                    case "TextEdit":
                    case "TextAreaEdit":
                        // Inline editors return false at once. Value changes arrive later through
                        // the callback, which routes them into `LinkValueChanged` for dependent
                        // fields.
                        wordEditView.ShowEditElement(FieldEditElementType.TextBox, new WordEditorViewModel(validate, info, valueChanageAction: (validateInfo, projectNumberInfo) => { LinkValueChanged(prjFileInfo, validateInfo, projectNumberInfo); }));
                        return false;
                    case "DateEdit":
                        wordEditView.ShowEditElement(FieldEditElementType.DateEditor, new WordEditorViewModel(validate, info, valueChanageAction: (validateInfo, projectNumberInfo) => { LinkValueChanged(prjFileInfo, validateInfo, projectNumberInfo); }));
                        return false;
                    case "NumberEdit":
                    case "MoneyEdit":
                        wordEditView.ShowEditElement(FieldEditElementType.Number, new WordEditorViewModel(validate, info, valueChanageAction: (validateInfo, projectNumberInfo) => { LinkValueChanged(prjFileInfo, validateInfo, projectNumberInfo); }));
                        return false;
                    // Rules of this type do nothing on click and never reach the `IsCheckBox`
                    // branch below.
                    case "CheckBoxEdit":
                        return false;
                    case "Select":
                        // The option list is found by the entry's ID. If none exists, null is
                        // passed to the combobox editor.
                        var selectList1 = prjFileInfo.SelectList.FirstOrDefault(p => p.ID == info.ID);
                        wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, selectList1, (validateInfo, projectNumberInfo) => { LinkValueChanged(prjFileInfo, validateInfo, projectNumberInfo); }));
                        return false;
                    case "PersonSelect":
                        // The single entry is wrapped in a one-item collection for the person
                        // dialog.
                        var personInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.ID == info.ID);
                        ThreadSafeObservableCollection<ProjectNumberInfo> infos = new ThreadSafeObservableCollection<ProjectNumberInfo>
                        {
                            personInfo
                        };
                        var wordPrjInfoVm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                        wordPrjInfoVm.Init(personInfo.Name, infos);
                        // After OK, the field texts are rebuilt and the whole document is redrawn
                        // from the shared caches. The redraw happens only when the file at
                        // `BaseDir` + `currentDocUrl` is a Word file. True is returned after OK,
                        // false after cancel.
                        if (WindowManager.ShowDialog(wordPrjInfoVm) == true)
                        {
                            PrepareWordFieldText(prjFileInfo);
                            if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                            {
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            }
                            return true;
                        }
                        return false;
                }
                // Only rule types not handled by the switch reach this point, because every switch
                // case returns.
                if (validate.IsCheckBox == "Y")
                {
                    string content;

                    #region 多个复选框特殊处理
                    // A tag without '-' is a single field whose options are shown in a combobox
                    // editor rather than toggled.
                    if (!fieldCode.Contains("-"))
                    {
                        var select = prjFileInfo.SelectList.FirstOrDefault(p => p.ID == info.ID);
                        wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, select, (validateInfo, projectNumberInfo) => { LinkValueChanged(prjFileInfo, validateInfo, projectNumberInfo); }));
                        return false;
                    }
                    content = string.Empty;
                    // 选中其他选项会把选中的传回来 以-隔开
                    var values = fieldCode.Split('-');
                    bool isOtherChange = false;
                    var changeDict = new Dictionary<string, string>();
                    // 选中的为其他项 如 需要其它选项->需要
                    if ((values[0] == validate.WordFieldName) && (values.Length == 1 || values[1] == "True"))
                    {
                        // 如果存在 字段名 - True的情况则不处理
                        bool isNot = validate.IsRequired == "Y" || !allFieldRangeText.Contains(values[0] + "-False");
                        info.Value = info.Value == "True" ? (isNot ? "False" : "") : "True";
                        // The check or uncheck glyph is keyed by the trimmed range text, both in
                        // the batch sent to Word and in the shared check box cache.
                        changeDict.AddOrUpdate(fieldRangeText.Trim(), info.Value == "True" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "True" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (key, oldValue) => info.Value == "True" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                        isOtherChange = true;
                    }
                    else if ((values[0] == validate.WordFieldName) && (values.Length == 1 || values[1] == "False"))
                    {
                        // 如果存在 字段名 - False的情况则不处理
                        bool isNot = validate.IsRequired == "Y" || !allFieldRangeText.Contains(values[0] + "-True");
                        info.Value = info.Value == "False" ? (isNot ? "True" : "") : "False";
                        changeDict.AddOrUpdate(fieldRangeText.Trim(), info.Value == "False" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "False" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (key, oldValue) => info.Value == "False" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                        isOtherChange = true;
                    }

                    if (values.Length > 1)
                    {
                        // For ordinary options, clicking the selected option clears it. Example:
                        // value "A" and click on "Name-B" gives "B"; clicking "Name-B" again gives
                        // "".
                        if (!isOtherChange)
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
                        // Every range of the document is re-synced to the new value. A plain range
                        // equal to the field name receives the value as text. A range "Name-X"
                        // gets the check glyph only when X equals the value, so options behave as
                        // a radio group.
                        foreach (string range in allFieldRangeText)
                        {
                            // In the toggle case the clicked range is skipped, leaving the glyph
                            // set by the toggle branch in place.
                            if (isOtherChange && range == fieldCode) continue;
                            if (range == fieldCode.Split('-')[0])
                            {
                                changeDict.AddOrUpdate(range, info.Value);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(range, info.Value, (key, oldValue) => info.Value);
                            }
                            else if (range.Split('-')[0] == values[0])
                            {
                                if (range.Split('-')[1] == info.Value)
                                {
                                    content = Constants.WORD_CHECK;
                                }
                                else
                                {
                                    content = Constants.WORD_UNCHECK;
                                }
                                changeDict.AddOrUpdate(range, content);
                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(range, content, (key, oldValue) => content);
                            }
                        }
                    }
                    // `CommandName` may list several commands separated by '|'. Each is invoked on
                    // the project info view model with the entry's ID and true.
                    // `CommandInfoChanged` then receives the field name and the same change
                    // dictionary.
                    if (!string.IsNullOrEmpty(validate.CommandName))
                    {
                        foreach (string commandName in validate.CommandName.Split('|'))
                        {
                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, commandName, null, null, null, new object[] { info.Id, true });
                        }
                        CommandInfoChanged(prjFileInfo, validate.WordFieldName, changeDict);
                    }

                    // Dependent fields are updated for the clicked field and option, and their
                    // changes are collected into the same dictionary.
                    LinkValueChanged(prjFileInfo, values[0], values[1], changeDict);
                    #region 处理招标文件预览表格的隐藏
                    // IDs of preview tables whose content changed and therefore need to be
                    // re-rendered.
                    List<string> refreshTableIDs = new List<string>();

                    // When this field is not "True", the rows of the standard table are cleared so
                    // it appears empty in the preview. A table that already has no rows is left
                    // untouched.
                    if (info.WordFieldName == Constants.C_BID_TAG_BDYQ && info.Value != "True")
                    {
                        var standardTable = prjFileInfo.ProjectTableList.FirstOrDefault(p => p.ID == Constants.C_CONST_bgsp_PreceStandard);
                        if (standardTable != null && standardTable.TabRows.Count > 0)
                        {
                            standardTable.TabRows.Clear();
                            refreshTableIDs.Add(standardTable.Id);
                        }
                    }
                    if (refreshTableIDs.Count > 0)
                    {
                        // The cleared tables are rebuilt into the table cache before the view is
                        // refreshed from it.
                        PrepareWordTable(prjFileInfo, refreshTableIDs);
                        /// 界面更新表格信息
                        wordEditView.UpdateTable(StaticObj.WordTableCache);
                    }
                    #endregion
                    /// 设置标记值
                    wordEditView.UpdateWordFieldText(prjFileInfo, changeDict);

                    // All field and check box changes collected above are written to Word in one
                    // update, and true is returned.
                    return true;
                    #endregion
                }

                // Rules that are not check boxes and have no known type fall back to the combobox
                // editor with the entry's option list.
                var select2 = prjFileInfo.SelectList.FirstOrDefault(p => p.ID == info.ID);
                wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, select2, (validateInfo, projectNumberInfo) => { LinkValueChanged(prjFileInfo, validateInfo, projectNumberInfo); }));
                return false;

            }
            // Reached when no validation rule matches the clicked tag.
            return false;
        }
    }
}
