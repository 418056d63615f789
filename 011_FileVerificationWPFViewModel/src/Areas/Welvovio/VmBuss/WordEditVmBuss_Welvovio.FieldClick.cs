/*
 * Handles a click on a Word field in the bid-file editor. It resolves the clicked field code to
 * its validation entry and project-info entry, and refuses clicks on disabled, hidden or
 * non-editable fields. It then dispatches on the entry's type. Text and table types open modal
 * dialogs and write the result back. Select, date and choice-column types hand an inline editor to
 * the view, with a callback to ApplyEditorValue. Linked checkbox codes are toggled in place: every
 * changed field's content goes into one dictionary, is mirrored into the shared StaticObj caches
 * and is written to the document in a single call.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Word;
using System.Windows.Documents;
using FileVerification.Common;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using FileVerification.Common.Entities;
using Newtonsoft.Json.Linq;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using Ciac.EbidFile;

namespace FileVerification.WPF.ViewModel.Areas.Welvovio.VmBuss
{
    public partial class WordEditVmBuss_Welvovio : WordeEditVmBussBase
    {
        /// <summary>
        /// Returns true for the 估价表 dialog, a confirmed table edit and a completed checkbox toggle,
        /// and false on every other path. afterFieldClick is run directly only after a confirmed
        /// text edit; elsewhere it is only captured in the inline editors' commit callbacks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl,
           T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The cast yields null for any other T. The result is used only as the target of the
            // Caliburn actions named by CommandName.
            ProjectInfoTextViewModel prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            // An empty code matches nothing, so nothing is shown.
            if (string.IsNullOrEmpty(fieldCode))
            {
                return false;
            }

            // A 估价表 table-cell code skips the validation lookup and opens a fresh
            // WordTablesViewModel for the file's edit info. True is returned whatever the dialog
            // result.
            if (fieldCode == Constants.BS_TABLECELL_PREFIX + "估价表" && fieldCode == Constants.BS_TABLECELL_PREFIX + "估价表")
            {
                var vmDic = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                var info = prjFileInfo.GetEditInfo();
                vmDic.Init(info, "预算表", "预算表明细表", "");
                this.WindowManager.ShowDialog(vmDic);
                return true;
            }

            // Only the source code from FormatHelper is matched against WordFieldName. The raw
            // fieldCode is still used below for the editability check, option parsing, the
            // equality checks in the option loop and the branch that resets 开票信息 rows.
            var code = FormatHelper.GetSourceFieldCode(fieldCode);
            ValidateInfo validate = prjFileInfo.ValidateList.FirstOrDefault(m => m.WordFieldName == code);
            // 报价表 需特殊处理 
            if (code == Constants.BS_TABLECELL_PREFIX + "报价表")
            {
                // Several 报价表 entries share one WordFieldName, so the one kept is the entry whose
                // IDValueDic values hold the Id of the 投标文件 project info. When that info is
                // absent, the id is null and validate normally ends up null, which returns false
                // at the end.
                string tjzbhxrInfoId = prjFileInfo.ProjectInfoList.Where(m => m.WordFieldName == Constants.BS_PrjInfoName + "投标文件").Select(m => m.Id).FirstOrDefault();
                validate = prjFileInfo.ValidateList.FirstOrDefault(m => m.WordFieldName == Constants.BS_TABLECELL_PREFIX + "报价表" && m.IDValueDic != null && m.IDValueDic.Values.Contains(tjzbhxrInfoId));
            }

            // A click on a field with no validation entry does nothing and returns false.
            if (validate != null)
            {
                // info is matched by NameID and may be null; only the text case checks it, and the
                // other editors receive it as it is.
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(m => m.NameID == validate.NameID);

                // IsEnabled is compared as a string, so any value other than "false", null
                // included, lets the click through.
                if (validate.IsEnabled == "false") // 被禁用了 Word域不能操作了
                {
                    return false;
                }

                // Hidden info with a LinkID is editable only while its linked entry agrees with
                // LinkValue. Hidden info without a LinkID is refused when it has an XmlNodePath.
                // Hidden info with neither goes on.
                if (info != null && info.IsHide)
                {
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        // A missing linked entry skips the warning. Equal values, or one value
                        // appearing among the other's ',' or '|' parts, also count as agreement.
                        ProjectNumberInfo pinfo = prjFileInfo.ProjectInfoList.FirstOrDefault(m => m.NameID == info.LinkID);
                        // 比如是否实施被移动到了投标报价表中，所以有选择项才可操作
                        if (pinfo != null && pinfo.Value != validate.LinkValue && (string.IsNullOrEmpty(pinfo.Value) || !(pinfo.Value.Split(new char[] { ',', '|' }).Contains(validate.LinkValue)
                               || validate.LinkValue.Split(new char[] { ',', '|' }).Contains(pinfo.Value))))
                        {
                            // Example: LinkValue "A|B" with pinfo.Value "C" fails both part tests,
                            // so the warning names A、B. A pinfo.Value of "B" matches a part and
                            // passes.
                            var linkNames = string.Join("、", validate.LinkValue.Split(new char[] { ',', '|' }).Where(m => !string.IsNullOrEmpty(m)));
                            this.MessageBoxService.Warning("不可修改，请确保" + pinfo.Name + "为" + linkNames + "(联动关联)。");
                            return false;
                        }
                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        return false;
                    }
                }
                // The base editability check runs only after the hidden and link checks, and it
                // gets the raw fieldCode.
                if (!base.IsFieldCanEdit(prjFileInfo, fieldCode, validate))
                {
                    return false;
                }
                // Every case listed returns, so only types not listed here reach the checkbox
                // handling below.
                switch (validate.Type)
                {
                    case "文本":
                        {
                            // The dialog needs info for its tooltip and current value, so a text
                            // field without info is ignored.
                            if (info == null) return false;
                            var vm = ViewModelExtensions.GetVM<WordTextEditViewModel>();
                            vm.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                            var rest = WindowManager.ShowDialog(vm);
                            if (rest == true)
                            {
                                // When the dialog leaves info.Value empty, the placeholder cached
                                // under info.WordFieldName is written instead.
                                var wordValue = string.IsNullOrEmpty(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                                // The cache is keyed by the untrimmed range text, and an existing
                                // key is overwritten. The table path passes this cache to
                                // UpdateAllWord.
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (a, b) => wordValue);
                                afterFieldClick();
                            }

                        }
                        // Returns false even after a saved edit, because the document and the
                        // callback were already handled above.
                        return false;
                    case "可选文本":
                    case "下拉文本":
                        // The dropdown, list, date and choice-column editors are shown inline; the
                        // value chosen is written into the document when the editor commits, so
                        // these paths return false. A dropdown or list takes the select list named
                        // by its type, as the project-info grid (BaseModelGrid) does.
                        wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type), (vd, pd) => ApplyEditorValue(prjFileInfo, wordEditView, afterFieldClick)));
                        return false;
                    // A list editor takes the select list matched by type, like the dropdown case.
                    case "文件类别":
                        wordEditView.ShowEditElement(FieldEditElementType.ListBox, new WordEditorViewModel(validate, info, prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type), (vd, pd) => ApplyEditorValue(prjFileInfo, wordEditView, afterFieldClick)));
                        return false;
                    case "日期":
                    case "时间":
                        // Date and time editors get no select list.
                        wordEditView.ShowEditElement(FieldEditElementType.DateEditor, new WordEditorViewModel(validate, info, null, (vd, pd) => ApplyEditorValue(prjFileInfo, wordEditView, afterFieldClick)));
                        return false;
                    // Attachment fields open no editor.
                    case "附件":
                        return false;
                    case "选择列":
                        // Unlike the dropdown and list cases, the choice column's select list is
                        // matched by NameID.
                        SelectInfo sinfo = prjFileInfo.SelectList.FirstOrDefault(m => m.NameID == validate.NameID);
                        wordEditView.ShowEditElement(FieldEditElementType.ChoiceCol, new WordEditorViewModel(validate, info, sinfo, (vd, pd) => ApplyEditorValue(prjFileInfo, wordEditView, afterFieldClick)));
                        return false;
                    case "表格":
                        {
                            // The table is edited through its parent entry, found by ParentPId,
                            // wrapped as the only item of a collection for
                            // WordProjectInfoViewModel.
                            ProjectNumberInfo pinfo = prjFileInfo.ProjectInfoList.FirstOrDefault(m => m.Id == validate.ParentPId);

                            var objsinfo = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                            objsinfo.Add(pinfo);
                            var vm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                            vm.Init(pinfo.Name, objsinfo);

                            var rest = WindowManager.ShowDialog(vm);
                            if (rest == true)
                            {
                                // PrepareWordFieldText runs before UpdateAllWord, which reads the
                                // StaticObj caches, so the whole document is refreshed from the
                                // state after the dialog.
                                this.PrepareWordFieldText(prjFileInfo, null);
                                // The document path is BaseDir and currentDocUrl joined by plain
                                // concatenation. For a non-Word document the refresh is skipped,
                                // but true is still returned.
                                if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                                {
                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                                }
                                return true;
                            }

                            return false;
                        }
                }

                // IsCheckBox is compared as a string, like IsEnabled.
                if (validate.IsCheckBox == "true")
                {
                    // Without the link-name marker, the field gets an inline checkbox editor whose
                    // select list is matched by NameID. Codes with the marker are toggled directly
                    // below.
                    if (!fieldCode.Contains(Constants.BS_CheckBoxLinkName))
                    {
                        SelectInfo celinfo = prjFileInfo.SelectList.FirstOrDefault(m => m.NameID == validate.NameID);

                        wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, celinfo, (vd, pd) => ApplyEditorValue(prjFileInfo, wordEditView, afterFieldClick)));
                        return false;
                    }
                    string content = string.Empty;
                    // The code has the form "field-option". values[0] is the field name and
                    // values[1] is the option text, such as "真" or "假". When the code has no '-',
                    // values[1] does not exist, and the LinkValueChanged call below passes the
                    // entry value instead.
                    var values = fieldCode.Split(new char[] { '-' });

                    // exchangeCheck records that the 真/假 toggle handled the click. It then skips
                    // the generic option assignment and removes the clicked code from the sibling
                    // loop.
                    bool exchangeCheck = false;

                    // Collects every field-to-content change so the document is written once at
                    // the end. CommandInfoChanged and LinkValueChanged receive it to add their own
                    // changes.
                    var dicwordContent = new Dictionary<string, string>();

                    if (values[0] == validate.WordFieldName)
                    {
                        if (values.Length == 1 || values[1] == "真")
                        {
                            // isPass allows a checked 真 to flip to 假 when the field is required or
                            // the document has no ".0" sibling. Otherwise it is cleared to "".
                            // Example: a field X that is not required and whose document contains
                            // "X.0" goes from "真" to "", not to "假". Any other value becomes "真".
                            bool isPass = validate.IsRequired == "true" || !allFieldRangeText.Contains(values[0] + ".0");
                            info.Value = info.Value == "真" ? (isPass ? "假" : "") : "真";

                            // The clicked range is checked exactly when the value is now 真. The
                            // trimmed range text is the key in both the dictionary and the cache.
                            dicwordContent.AddOrUpdate(fieldRangeText.Trim(), info.Value == "真" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);

                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "真" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (a, b) => info.Value == "真" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                            exchangeCheck = true; //交换选中状态
                        }
                    }

                    // Mirrors the 真 branch using the ".1" sibling. A code without '-' always takes
                    // the first branch, so this one runs only for "-假" codes.
                    if (!exchangeCheck && values[0] == validate.WordFieldName)
                    {
                        if (values.Length == 1 || values[1] == "假")
                        {
                            bool isPass = validate.IsRequired == "true" || !allFieldRangeText.Contains(values[0] + ".1");
                            info.Value = info.Value == "假" ? (isPass ? "真" : "") : "假";

                            dicwordContent.AddOrUpdate(fieldRangeText.Trim(), info.Value == "假" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);

                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "假" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (a, b) => info.Value == "假" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                            exchangeCheck = true; //交换选中状态
                        }
                    }
                    // 需同时修改相同选项的其他值
                    if (values.Length > 1)
                    {
                        //修改当前选项的值
                        if (!exchangeCheck)
                        {
                            // For any other option text, clicking selects that option or clears it
                            // when it is already selected. Example: "X-B" with info.Value "B"
                            // becomes "".
                            if (info.Value != values[1])
                            {
                                info.Value = values[1];
                            }
                            else
                            {
                                info.Value = ""; // 取消选中
                            }
                        }

                        //修改对应文本框
                        foreach (var field in allFieldRangeText)
                        {
                            // 说明：如果进入到 exchangeCheck=true的 if，跳过当前复选框，设置其它值即可。
                            if (exchangeCheck && field == fieldCode)
                                continue;

                            // 如果是文本的话
                            if (field == fieldCode.Split(new char[] { '-' })[0])
                            {
                                // A range whose text is the bare field name mirrors the choice as
                                // text, so it receives info.Value itself.
                                dicwordContent.AddOrUpdate(field, info.Value);

                                StaticObj.WordTextFieldValueCache.AddOrUpdate(field, info.Value, (a, b) => info.Value);
                            }
                            // 如果是选中域的话
                            else if (field.Split(new char[] { '-' })[0] == values[0])
                            {
                                // Only fields containing '-' reach here, because the bare name is
                                // caught above, so index 1 exists. With value "B", "X-B" is
                                // checked and "X-A" is unchecked.
                                if (field.Split(new char[] { '-' })[1] == info.Value)
                                {
                                    content = Constants.WORD_CHECK;
                                }
                                else
                                {
                                    content = Constants.WORD_UNCHECK;
                                }
                                dicwordContent.AddOrUpdate(field, content);

                                // content is shared with the lambda and reused later for the 开票信息
                                // rows.
                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(field, content, (a, b) => content);
                            }
                        }
                    }

                    //针对对应的域进行命令触发的更新，支持多个Id值
                    if (!string.IsNullOrEmpty(validate.CommandName))
                    {
                        // Each '|'-separated name is invoked as a Caliburn action on the
                        // project-info view model, with info.Id and true. CommandInfoChanged then
                        // adds its changes to the same dictionary.
                        foreach (var id in validate.CommandName.Split('|'))
                        {
                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, id, null, null, null, new object[] { info.Id, true });//直接更新页面的联动信息
                        }
                        CommandInfoChanged(prjFileInfo, validate.WordFieldName, dicwordContent);
                    }

                    // For a bare code, the new value is passed instead of the option text.
                    LinkValueChanged(prjFileInfo, values[0], values.Length > 1 ? values[1] : info.Value, dicwordContent);

                    // Ids of tables whose rows are cleared below; they are rebuilt before
                    // UpdateTable runs.
                    List<string> updateTableWConfigIds = new List<string>();

                    // Clicking a 投标信息 cell or a 开票资料 row resets every 开票信息 row field in the
                    // document.
                    if (validate.WordFieldName == Constants.BS_TABLECELL_PREFIX + "投标信息" || fieldCode.Split(new char[] { '-' })[0] == Constants.BS_TABLEROW_PREFIX + "开票资料")
                    {
                        foreach (string fieldText in allFieldRangeText)
                        {
                            if (fieldText.Contains(Constants.BS_TABLEROW_PREFIX + "开票信息"))
                            {
                                // "0" is the default when no empty placeholder is cached for 开票信息.
                                content = "0";
                                if (StaticObj.WordTextFieldEmptyValueCache.ContainsKey(Constants.BS_TABLEROW_PREFIX + "开票信息"))
                                {
                                    content = StaticObj.WordTextFieldEmptyValueCache[Constants.BS_TABLEROW_PREFIX + "开票信息"];
                                }
                                dicwordContent.AddOrUpdate(fieldText, content);
                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldText, content, (a, b) => content);
                            }
                        }
                    }

                    // The dependent-field rules form an else-if chain, so at most one of them
                    // applies per click, chosen by info.WordFieldName.
                    if (info.WordFieldName == Constants.BS_ProjectName_Key && info.Value != "真") //投标人名称为空时，清空接受联合体为否
                    {
                        // The consortium value is cleared only when it is set, and both of its
                        // option keys are then unchecked.
                        var tjzbhxrInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(m => m.WordFieldName == Constants.BS_isConsortium_Key);
                        if (tjzbhxrInfo != null && !string.IsNullOrEmpty(tjzbhxrInfo.Value)) //如果投标人名称为空时，接受联合体修改为空
                        {
                            tjzbhxrInfo.Value = "";
                            dicwordContent.AddOrUpdate(Constants.BS_isConsortiumFalse_Key, Constants.WORD_UNCHECK);
                            dicwordContent.AddOrUpdate(Constants.BS_isConsortiumTure_Key, Constants.WORD_UNCHECK);
                        }
                    }
                    else if (info.WordFieldName == Constants.BS_PrjOpenBidPlaceName && info.Value != "真") //是否不开标会议现场答疑 选择否时 不开标有现场会议答疑的 promit
                    {
                        // A non-empty prompt table has its rows removed, and its id is queued for
                        // the table refresh below.
                        var promit = prjFileInfo.ProjectTableList.FirstOrDefault(m => m.Name == Constants.BS_IsOpenBidPlacePromitName);
                        if (promit != null && promit.TabRows.Count > 0) //如果当前是否有不开标会议现场答疑的 promit  和接受是否清空
                        {
                            promit.TabRows.Clear();
                            updateTableWConfigIds.Add(promit.Id);
                        }
                    }
                    else if (info.WordFieldName == Constants.BS_ProjectAnswerTime && info.Value != "真") //是否不开标会议现场答疑 选择否时 不开标有现场会议答疑的 promit
                    {
                        // Same as the rule above, for the answer-time prompt table.
                        var promit = prjFileInfo.ProjectTableList.FirstOrDefault(m => m.Name == Constants.BS_ProjectAnswerPlaceTimePromitName);
                        if (promit != null && promit.TabRows.Count > 0) //如果当前是否有不开标会议现场答疑的 promit  和接受是否清空
                        {
                            promit.TabRows.Clear();
                            updateTableWConfigIds.Add(promit.Id);
                        }
                    }
                    else if (info.WordFieldName == Constants.BS_LinkCheckField_Key)
                    {
                        // The link target follows the field: it is checked when the value is 真 and
                        // unchecked otherwise.
                        if (info.Value == "真")
                        {
                            FileVerification.Common.Helper.AddOrUpdate(dicwordContent, Constants.BS_LinkCheckTarget_Key, Constants.WORD_CHECK);
                        }
                        else
                        {
                            FileVerification.Common.Helper.AddOrUpdate(dicwordContent, Constants.BS_LinkCheckTarget_Key, Constants.WORD_UNCHECK);
                        }
                    }
                    else if (info.WordFieldName == Constants.BS_ReverseCheckField_Key)
                    {
                        // The reverse target is the opposite of the field: it is checked unless
                        // the value is 真.
                        if (info.Value != "真")
                        {
                            FileVerification.Common.Helper.AddOrUpdate(dicwordContent, Constants.BS_ReverseCheckTarget_Key, Constants.WORD_CHECK);
                        }
                        else
                        {
                            FileVerification.Common.Helper.AddOrUpdate(dicwordContent, Constants.BS_ReverseCheckTarget_Key, Constants.WORD_UNCHECK);
                        }
                    }
                    else if (info.WordFieldName == Constants.BS_isConsortium_Key)
                    {
                        // Y checks both keys, N checks only the False key and N2 only the True
                        // key. Nothing is unchecked here, and any other value adds nothing.
                        if (info.Value == Constants.BS_isConsortium_Y)
                        {
                            FileVerification.Common.Helper.AddOrUpdate(dicwordContent, Constants.BS_isConsortiumTure_Key, Constants.WORD_CHECK);
                            FileVerification.Common.Helper.AddOrUpdate(dicwordContent, Constants.BS_isConsortiumFalse_Key, Constants.WORD_CHECK);
                        }
                        else if (info.Value == Constants.BS_isConsortium_N)
                        {
                            FileVerification.Common.Helper.AddOrUpdate(dicwordContent, Constants.BS_isConsortiumFalse_Key, Constants.WORD_CHECK);
                        }
                        else if (info.Value == Constants.BS_isConsortium_N2)
                        {
                            FileVerification.Common.Helper.AddOrUpdate(dicwordContent, Constants.BS_isConsortiumTure_Key, Constants.WORD_CHECK);
                        }

                    }

                    // 评分办法
                    var isLess2024 = FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, "4.2.4324.0622", false);
                    // Runs when the scoring-table field was clicked and SortIdxCompare returns
                    // true for the current update version against the fixed version string. It
                    // then regenerates the table and refreshes the queued tables, which may be
                    // refreshed a second time just below.
                    if (info.WordFieldName == Constants.BS_ProjectCommitEvalScoringTableKey && isLess2024)
                    {
                        // 重生成 投标人其它商务条款评审
                        GetJzcgTable(prjFileInfo, null);
                        // 更新对应的Word列表
                        PrepareWordTable(prjFileInfo, updateTableWConfigIds);
                        wordEditView.UpdateTable(StaticObj.WordTableCache);
                    }

                    // Tables are rebuilt only when a rule above cleared prompt rows.
                    if (updateTableWConfigIds.Count > 0)
                    {
                        // 更新对应的Word列表
                        PrepareWordTable(prjFileInfo, updateTableWConfigIds);
                        wordEditView.UpdateTable(StaticObj.WordTableCache);
                    }

                    // The single document write for every collected change. It runs after the
                    // table refreshes.
                    wordEditView.UpdateWordFieldText(prjFileInfo, dicwordContent);

                    return true;
                }
                else
                {
                    // A non-checkbox entry of a type the switch does not handle also gets the
                    // inline checkbox editor, with its select list matched by NameID.
                    SelectInfo sinfo = prjFileInfo.SelectList.FirstOrDefault(m => m.NameID == validate.NameID);
                    wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, sinfo, (vd, pd) => ApplyEditorValue(prjFileInfo, wordEditView, afterFieldClick)));
                    return false;
                }
            }
            // Reached when no validation entry matched the clicked code.
            return false;
        }
    }
}
