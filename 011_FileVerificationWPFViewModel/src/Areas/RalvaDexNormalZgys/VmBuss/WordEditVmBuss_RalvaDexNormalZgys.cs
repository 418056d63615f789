/*
 * Fills the shared StaticObj caches that this area's Word document is populated from, and reacts
 * to clicks on the document's text fields and table bookmarks. The two Prepare methods clear and
 * refill the text, checkbox and table caches from a BidderFileInfo. The click handlers open a
 * modal dialog or an inline editor for the clicked item. When the edit is committed, they write
 * the new values both into the open document through IWordEditViewModelService and into the same
 * caches, so a later full refresh shows them. The scoring table is built as rows and cells
 * carrying explicit row and column indices and spans.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDexNormalZgys;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormalZgys.VmBuss
{
    /// <summary>
    /// Area-specific override of WordeEditVmBussBase. It uses the base's WindowManager for dialogs
    /// and MessageBoxService for warnings.
    /// </summary>
    public class WordEditVmBuss_RalvaDexNormalZgys : WordeEditVmBussBase
    {
        public WordEditVmBuss_RalvaDexNormalZgys(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// 准备WORD的文本域值，格式为：{标签名，值}
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="ids"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Only the value cache and the checkbox cache are cleared.
            // WordTextFieldEmptyValueCache is written with AddOrUpdate below and keeps entries
            // from earlier calls; the editors read it as the placeholder when a value is blank.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();
            // A null ids list takes every project info; otherwise only infos whose Id is listed
            // are taken. An empty list therefore selects no infos, but the two Zz content fields
            // at the end are still written.
            IList<ProjectNumberInfo> prjInfoList = ids == null ? prjFileInfo.ProjectInfoList : (IList<ProjectNumberInfo>)prjFileInfo.ProjectInfoList.Where(x => ids.Contains(x.Id)).ToList();
            foreach (var info in prjInfoList)
            {
                // Each info is paired with its rule by Id. An info without a rule adds nothing to
                // any cache.
                var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(v => v.Id == info.Id);
                if (validateInfo != null)
                {
                    //提取word文本域名称
                    if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        // Placeholder text for a blank field, built from the rule's Name: a rule
                        // named X gives "@[ X ]".
                        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, "@[ " + validateInfo.Name + " ]", (x, y) => "@[ " + validateInfo.Name + " ]");
                    }

                    //提取word复选框配置值以及选中的值
                    if (validateInfo.IsCheckBox == Constants.IsCheckBox_Yes && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        // Plain checkbox fields are keyed as WordFieldName-Value: field F with
                        // value Y gives key "F-Y" mapped to "Y". TryAdd keeps the first entry when
                        // two infos produce the same key.
                        StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + "-" + info.Value, info.Value);
                    }

                    // Radio rules mark each option of the select list whose Type equals
                    // CheckBoxType when that option appears in the stored value.
                    if (validateInfo.Type == Constants.PrjInfoType_SelectRadio && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                    {
                        var selectInfo = prjFileInfo.SelectList.Where(v => v.Type == validateInfo.CheckBoxType).FirstOrDefault();
                        // With no select list matching CheckBoxType, no option is cached.
                        if (selectInfo != null)
                        foreach (var option in selectInfo.OptionList)
                        {
                            var key = validateInfo.WordFieldName + "-" + option.Value;
                            if (!string.IsNullOrEmpty(info.Value))
                            {
                                // The stored value is a comma-separated selection and is only
                                // examined when not empty. With CheckBoxValueMember "0" it is
                                // compared to option values, otherwise to option Idx. Value "A,C"
                                // over options A, B, C caches "F-A" and "F-C" for field F but not
                                // "F-B".
                                var arr = info.Value.Split(',');
                                if (validateInfo.CheckBoxValueMember == "0" ? arr.Contains(option.Value) : arr.Contains(option.Idx.ToString()))
                                {
                                    StaticObj.WordCheckBoxValueCache.TryAdd(key, option.Value);
                                }
                            }
                        }
                    }

                    // val starts as the raw value and is replaced only when a date-typed value
                    // parses.
                    var val = info.Value;

                    // The type is compared in lower case. A parsable date value is rewritten as
                    // yyyy年MM月dd日; empty or unparsable values are kept exactly as entered.
                    if (validateInfo.Type.ToLower() == Constants.PrjInfoType_Date && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out var datetime))
                    {
                        val = datetime.ToString("yyyy年MM月dd日");
                    }
                    else if (validateInfo.Type.ToLower() == Constants.PrjInfoType_Month && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out var datetime1))
                    {
                        // Month values drop the day and are written as yyyy年MM月.
                        val = datetime1.ToString("yyyy年MM月");
                    }
                    else if (validateInfo.Type.ToLower() == Constants.PrjInfoType_Year && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out var datetime2))
                    {
                        // Year values keep only the year, as yyyy年.
                        val = datetime2.ToString("yyyy年");
                    }

                    // Cache key: the Word field name when set, else the rule's Code, else the
                    // info's Name. TryAdd means the first info to claim a key keeps it.
                    if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, val);
                    }
                    else
                    {
                        StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, val);
                    }
                    // Rules flagged IsInitValueByDefaultValue overwrite the entry just cached
                    // under the same key with DefaultValue, even when the info has its own value.
                    if (validateInfo.IsInitValueByDefaultValue) StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (s1, s2) => { return validateInfo.DefaultValue; });
                }
            }

            //提取子节点值
            var content = Env_RalvaDexNormalZgys.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, EbidConstants.TableField_Zzneirongbc, true);
            // GetZzContent builds the single-package content from the project tables, with true as
            // its last argument here and false for the multi-package call below. An empty result
            // is replaced by a blank-marker text, so the field is never written empty.
            if (string.IsNullOrEmpty(content))
            {
                content = "   以下空白";
            }
            // AddOrUpdate lets this entry replace anything an info rule cached under the same key.
            StaticObj.WordTextFieldValueCache.AddOrUpdate(EbidConstants.PrjInfoFieldZzContent, content, (x, y) => content);

            // Same pattern for the multi-package content, with its own table field and its own
            // blank-marker text.
            content = Env_RalvaDexNormalZgys.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, EbidConstants.TableField_ZzneirongbcMultiPackage, false);
            if (string.IsNullOrEmpty(content))
            {
                content = "           （以下空白）";
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate(EbidConstants.PrjInfoFieldZzContentMultiPackage, content, (s, s1) => content);
        }

        /// <summary>
        /// 准备WORD的表格
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="tableIds"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // The cache is cleared before the null check, so a null file leaves no tables cached.
            StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null)
            {
                return;
            }

            // Null or empty tableIds rebuilds every table. Otherwise only the listed tables are
            // rebuilt, into a cache that was just cleared.
            if (tableIds == null || tableIds.Count == 0)
            {
                var tableNameTabAsaleDocPath = EbidConstants.WordBookMark_Bidder_ValnoVoDetailPanfenType;
                var normalTableList = new List<ProjectTable>();
                foreach (var prjTable in prjFileInfo.ProjectTableList)
                {
                    // Tables with the scoring-table bookmark are not converted by GetNormalTable.
                    // The scoring table is built once by GetDetailEvaluateTable_ValnoVo below.
                    if (prjTable.Bookmark == tableNameTabAsaleDocPath)
                    {
                        normalTableList.Add(prjTable);
                    }
                    else
                    {
                        // GetNormalTable may return null; such tables are left out of the cache.
                        WordDataTable wt = GetNormalTable(prjTable, prjFileInfo);
                        if (wt != null) StaticObj.WordTableCache.Add(wt);
                    }
                }

                // On the full path the scoring table is built whether or not a table with that
                // bookmark was found above.
                var wordDataTable = GetDetailEvaluateTable_ValnoVo(prjFileInfo);
                if (wordDataTable != null) StaticObj.WordTableCache.Add(wordDataTable);

                // The attachment table is built with an empty second argument and added on every
                // full rebuild.
                var wordDataTable1 = GetAttachFileTable(prjFileInfo, "");
                StaticObj.WordTableCache.Add(wordDataTable1);
            }
            else
            {
                // Partial path: only tables whose Id is listed are rebuilt. Here the scoring table
                // is recognised by Name rather than by Bookmark.
                foreach (var pt in prjFileInfo.ProjectTableList.Where(x => tableIds.Contains(x.Id)))
                {
                    if (pt.Name == EbidConstants.TableName_PerTabbpfxlb)
                    {
                        var evateTable = GetDetailEvaluateTable_ValnoVo(prjFileInfo);
                        if (evateTable != null) StaticObj.WordTableCache.Add(evateTable);
                    }
                    else
                    {
                        WordDataTable wt = GetNormalTable(pt, prjFileInfo);
                        if (wt != null)
                        {
                            // Only this path sets IsHideTable. IsTableHide runs after
                            // GetNormalTable, so rows it clears on the ProjectTable shape later
                            // rebuilds, while this WordDataTable is flagged hidden.
                            wt.IsHideTable = IsTableHide(pt, prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(wt);
                        }
                    }
                }
            }

        }
        /// <summary>
        /// 处理文本域的点击
        /// </summary>
        /// <param name="allFieldRangeText">所有word文本域书签的集合</param>
        /// <param name="currentDocUrl"></param>
        /// <returns></returns>
        /// <remarks>
        /// fieldCode为空时，视为没有编辑权限
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // prjInfoTextVm is used only inside the editor callbacks, to run rule commands and to
            // find "-Price" companion infos. A T that is not a ProjectInfoTextViewModel leaves it
            // null.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            // Return value: true for the two Zz dialogs, a confirmed radio dialog and an
            // option-box toggle. Every other path returns false, including the inline editors,
            // which apply their changes later through callbacks.
            if (string.IsNullOrEmpty(fieldCode))
            {
                return false;
            }

            // The Zz content fields are not project infos. They open the table editor on the Zz
            // content table with its own bookmark format, and the dialog result is not examined.
            if (fieldCode == EbidConstants.PrjInfoFieldZzContent)
            {
                WordTablesViewModel docVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                var projEditInfo = prjFileInfo.GetEditInfo(true);
                docVm.Init(projEditInfo, EbidConstants.TableField_Zzneirongbc, EbidConstants.WordBookMark_File_format_03, "");
                this.WindowManager.ShowDialog(docVm);
                return true;
            }

            else if (fieldCode == EbidConstants.PrjInfoFieldZzContentMultiPackage)
            {
                // Multi-package variant: same editor, opened on the Zz content table name with the
                // multi-package bookmark format.
                WordTablesViewModel docVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                var projEditInfo = prjFileInfo.GetEditInfo(true);
                docVm.Init(projEditInfo, EbidConstants.TableName_Zzneirong, EbidConstants.WordBookMark_zhengzhipiaoqian_format_ggeng, "");
                this.WindowManager.ShowDialog(docVm);
                return true;
            }
            // The clicked field code is mapped back to its source code, then matched against both
            // WordFieldName and Code. The first rule matching either one is used.
            var code = FormatHelper.GetSourceFieldCode(fieldCode);
            var validate = prjFileInfo.ValidateList.FirstOrDefault(v => v.WordFieldName == code || v.Code == code);
            if (validate != null)
            {
                // info is the project value sharing the rule's Id; only some branches below test
                // it for null.
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validate.Id);
                // Rules disabled with Constants.No refuse every click.
                if (validate.IsEnabled == Constants.No) return false;
                // A hidden info is editable only through its link: if it names a linked info, that
                // info's value must agree with the rule's LinkValue.
                if (info != null && info.IsHide)
                {
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        var linkedPrjInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == info.LinkID);
                        // Values agree when they are equal, or when either one, split on ',' or
                        // '|', contains the other. With LinkValue "1|2", a linked value of "2"
                        // passes, while "3" shows a warning listing "1 或者 2" and refuses the
                        // click. An empty linked value refuses unless LinkValue equals it.
                        if (linkedPrjInfo != null && linkedPrjInfo.Value != validate.LinkValue)
                        {
                            if (string.IsNullOrEmpty(linkedPrjInfo.Value) || (!linkedPrjInfo.Value.Split(',', '|').Contains(validate.LinkValue) && !validate.LinkValue.Split(',', '|').Contains(linkedPrjInfo.Value)))
                            {
                                var linkValues = string.Join(" 或者 ", validate.LinkValue.Split(',', '|').Where(x => !string.IsNullOrEmpty(x)));
                                MessageBoxService.Warning("请先设置 【" + linkedPrjInfo.Name + "】，为 【" + linkValues + "】");
                                return false;
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        // A hidden info with no link but with an XmlNodePath is never editable
                        // here. One with neither a link nor a path goes on.
                        return false;
                    }
                }

                // The base class's IsFieldCanEdit has the last say before a type-specific editor
                // opens.
                if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate))
                {
                    return false;
                }

                // Types with a dedicated editor return inside the switch. Any other type falls
                // through to the checkbox and text handling below.
                switch (validate.Type)
                {
                    case Constants.PrjInfoType_Artic:
                        // Modal text editor. On OK, the document and the cache get the info's
                        // value, or the placeholder when the value is blank. The method returns
                        // false whether or not the dialog was confirmed.
                        if (info == null) return false;
                        var dialog = ViewModelExtensions.GetVM<WordTextEditViewModel>(true);
                        dialog.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                        var dialogResult = this.WindowManager.ShowDialog(dialog);
                        if (dialogResult == true)
                        {
                            var wordValue = string.IsNullOrWhiteSpace(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (s1, s2) => { return wordValue; });

                            //刷新工程信息模块
                            afterFieldClick();
                        }
                        return false;

                    case Constants.PrjInfoType_Number:
                    case Constants.PrjInfoType_Money:
                        // ShowEditElement shows an inline editor, and the lambda runs when the
                        // user commits, after FieldClick has already returned false. v is the rule
                        // and i the info handed back by the editor.
                        wordEditView.ShowEditElement(FieldEditElementType.Number, new FileVerification.WPF.ViewModel.Word.WordEditorViewModel(validate, info, null, (v, i) =>
                        {
                            Dictionary<string, string> allvalue = new Dictionary<string, string>();
                            if (!string.IsNullOrEmpty(v.CommandName))
                            {
                                // CommandName holds view-model method names separated by '|'. Each
                                // one is invoked on prjInfoTextVm through Caliburn.Micro with the
                                // info Id and true. CommandInfoChanged then gets allvalue, so it
                                // can add further fields to the same update.
                                foreach (string cmd in v.CommandName.Split('|')) Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmd, null, null, null, new object[] { info.Id, true });
                                CommandInfoChanged(prjFileInfo, v.WordFieldName, allvalue);
                            }

                            var wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;

                            // An info whose field name is this bookmark plus "-Price" is written
                            // in the same batch. Bookmark "X" pulls in "X-Price", so both fields
                            // change together.
                            var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == fieldRangeText + "-Price");
                            if (exInfo != null)
                            {
                                allvalue.AddOrUpdate(fieldRangeText, wordValue);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => { return wordValue; });

                                allvalue.AddOrUpdate(exInfo.WordFieldName, exInfo.Value);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => { return exInfo.Value; });

                                wordEditView.UpdateWordFieldText(prjFileInfo, allvalue);
                            }
                            else
                            {
                                allvalue.AddOrUpdate(fieldRangeText, wordValue);
                                wordEditView.UpdateWordFieldText(prjFileInfo, allvalue);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => { return wordValue; });
                            }

                            afterFieldClick();
                        }));
                        return false;

                    // Combo edits write the raw value, with no placeholder substitution and no
                    // commands.
                    case Constants.PrjInfoType_SelectCombo:
                        wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new FileVerification.WPF.ViewModel.Word.WordEditorViewModel(validate, info, null, (v, i) =>
                        {
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, i.Value);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, i.Value, (s1, s2) => { return i.Value; });
                            afterFieldClick();
                        }));
                        return false;

                    // Date and month share one editor; the month type is formatted without the
                    // day.
                    case Constants.PrjInfoType_Date:
                    case Constants.PrjInfoType_Month:
                        wordEditView.ShowEditElement(FieldEditElementType.DateTime, new FileVerification.WPF.ViewModel.Word.WordEditorViewModel(validate, info, null, (v, i) =>
                        {
                            Dictionary<string, string> allvalue = new Dictionary<string, string>();
                            if (!string.IsNullOrEmpty(v.CommandName))
                            {
                                foreach (string cmd in v.CommandName.Split('|')) Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmd, null, null, null, new object[] { info.Id, true });
                                CommandInfoChanged(prjFileInfo, v.WordFieldName, allvalue);
                            }

                            var dateContent = "";
                            // The emptiness test uses the info captured at click time, while the
                            // formatting uses the value the editor hands back. A blank value puts
                            // the rule's "@[ Name ]" placeholder into the document and leaves the
                            // text cache as it was.
                            if (!string.IsNullOrEmpty(info.Value))
                            {
                                if (v.Type == Constants.PrjInfoType_Month)
                                {
                                    dateContent = Helper.ToDateTime(i.Value).ToString("yyyy年MM月");
                                }
                                else
                                {
                                    dateContent = Helper.ToDateTime(i.Value).ToString("yyyy年MM月dd日");
                                }
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, dateContent, (x, y) => { return dateContent; });
                                allvalue.AddOrUpdate(fieldRangeText, dateContent);
                                wordEditView.UpdateWordFieldText(prjFileInfo, allvalue);
                            }
                            else
                            {
                                allvalue.AddOrUpdate(fieldRangeText, "@[ " + validate.Name + " ]");
                                wordEditView.UpdateWordFieldText(prjFileInfo, allvalue);
                            }
                            afterFieldClick();
                        }));
                        return false;

                    //所属行业
                    case Constants.PrjInfoType_Industry:
                        // Industry uses a multi-select combo fed with the select list whose Type
                        // equals the rule's CheckBoxType. The committed value is written only to
                        // the document, not to WordTextFieldValueCache.
                        var selectedInfo = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.CheckBoxType);
                        wordEditView.ShowEditElement(FieldEditElementType.CheckComboxEditor, new FileVerification.WPF.ViewModel.Word.WordEditorViewModel(validate, info, selectedInfo, (v, i) =>
                        {
                            var allvalue = new ConcurrentDictionary<string, string>();
                            var wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                            allvalue.AddOrUpdate(fieldRangeText, wordValue, (x, y) => { return wordValue; });
                            wordEditView.UpdateWordFieldText(prjFileInfo, allvalue);
                            afterFieldClick();
                        }));
                        return false;

                    case Constants.PrjInfoType_SelectRadio:
                        // Radio fields open a modal dialog on the one info bound to this field
                        // name. A radio change can switch several option boxes at once, so on OK
                        // all text and checkbox caches are rebuilt and the whole document is
                        // refreshed.
                        var prjExp = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == validate.WordFieldName);
                        WordProjectInfoViewModel firstViewModel = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                        var tBC = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                        tBC.Add(prjExp);
                        firstViewModel.Init(prjExp.Name, tBC);

                        dialogResult = this.WindowManager.ShowDialog(firstViewModel);
                        if (dialogResult == true)
                        {
                            // Called without ids, so every info is rebuilt, not just the edited
                            // one.
                            PrepareWordFieldText(prjFileInfo);
                            // The full document refresh runs only when the current document path
                            // is a Word file.
                            if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                            {
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            }

                            return true;
                        }
                        return false;

                    default:
                        break;
                }

                // The remaining checkbox rules split on whether the clicked bookmark is the
                // field's text itself (no '-') or one of its option boxes (name-option).
                if (validate.IsCheckBox == Constants.IsCheckBox_Yes)
                {
                    if (!fieldCode.Contains("-"))
                    {
                        // The text part of a checkbox rule opens a text-and-check editor, fed with
                        // the select list whose Type equals the rule's Type.
                        var selectedInfo = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                        wordEditView.ShowEditElement(FieldEditElementType.TextAndCheck, new FileVerification.WPF.ViewModel.Word.WordEditorViewModel(validate, info, selectedInfo, (v, i) =>
                        {
                            if (!string.IsNullOrEmpty(v.CommandName))
                            {
                                foreach (string cmd in v.CommandName.Split('|')) Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmd, null, null, null, new object[] { i.Id, true });
                            }

                            Dictionary<string, string> allvalue = new Dictionary<string, string>();
                            var newValue = i.Value;
                            var wordValue = string.IsNullOrEmpty(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                            allvalue.AddOrUpdate(fieldRangeText, wordValue);
                            // Each option bookmark of this field is re-marked: "F-A" and "F-B" for
                            // field "F". A box is checked when its suffix equals info.Value, the
                            // object the editor was built with.
                            foreach (var fieldText in allFieldRangeText.Where(x => x.Contains("-") && x.StartsWith(i.WordFieldName)))
                            {
                                var checkboxValue = fieldText.Split('-')[1] == info.Value ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                                allvalue.AddOrUpdate(fieldText, checkboxValue);
                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldText, newValue, (s1, s2) => { return checkboxValue; });
                            }
                            // LinkValueChanged lets dependent fields add entries to the same batch
                            // before it is written to the document.
                            LinkValueChanged(prjFileInfo, i.WordFieldName, newValue, allvalue);
                            wordEditView.UpdateWordFieldText(prjFileInfo, allvalue);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (s1, s2) => { return wordValue; });
                            afterFieldClick();
                        }));
                        return false;
                    }
                    else
                    {
                        // fieldCode contains '-' here, so values has at least two parts: values[0]
                        // is the field name and values[1] the option.
                        var values = fieldCode.Split('-');
                        var content = string.Empty;
                        bool isHandled = false;

                        Dictionary<string, string> allvalue = new Dictionary<string, string>();

                        // Clicking the Yes box toggles. A value other than Yes becomes Yes. Yes
                        // becomes No when the rule is required or there is no No box for this
                        // field, and is cleared otherwise. With both boxes present on a
                        // non-required field, two clicks go Yes, then empty; without a No box they
                        // go Yes, then No.
                        if (values[0] == validate.WordFieldName && (values.Length == 1 || values[1] == Constants.CheckValue_Yes))
                        {
                            var val = validate.IsRequired == Constants.IsRequired_Yes || !allFieldRangeText.Contains(values[0] + "-" + Constants.CheckValue_No);
                            info.Value = info.Value != Constants.CheckValue_Yes ? Constants.CheckValue_Yes : (val ? Constants.CheckValue_No : "");
                            allvalue.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.CheckValue_Yes ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.CheckValue_Yes ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (s1, s2) => { return info.Value == Constants.CheckValue_Yes ? Constants.WORD_CHECK : Constants.WORD_UNCHECK; });
                            isHandled = true;
                        }
                        else if (values[0] == validate.WordFieldName && (values.Length == 1 || values[1] == Constants.CheckValue_No))
                        {
                            // Mirror of the Yes case for the No box: No turns into Yes or into
                            // empty by the same rule.
                            var val = validate.IsRequired == Constants.IsRequired_Yes || !allFieldRangeText.Contains(values[0] + "-" + Constants.CheckValue_Yes);
                            info.Value = info.Value != Constants.CheckValue_No ? Constants.CheckValue_No : (val ? Constants.CheckValue_Yes : "");
                            allvalue.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.CheckValue_No ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.CheckValue_No ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (s1, s2) => { return info.Value == Constants.CheckValue_No ? Constants.WORD_CHECK : Constants.WORD_UNCHECK; });
                            isHandled = true;
                        }
                        // Any other option toggles the value between that option and empty: value
                        // "" clicked on "F-A" becomes "A", and a second click makes it "" again.
                        // Then every bookmark of the field is refreshed: the bare name gets the
                        // value text, and each option box is checked only when its suffix equals
                        // the value.
                        if (values.Length > 1)
                        {
                            if (!isHandled)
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

                            foreach (var tmp in allFieldRangeText)
                            {
                                // When the Yes or No branch has run, the clicked box is skipped,
                                // since it was already marked above.
                                if (!isHandled || tmp != fieldCode)
                                {
                                    if (tmp == fieldCode.Split('-')[0])
                                    {
                                        allvalue.AddOrUpdate(tmp, info.Value);
                                        StaticObj.WordTextFieldValueCache.AddOrUpdate(tmp, info.Value, (s1, s2) => { return info.Value; });
                                    }
                                    else if (tmp.Split('-')[0] == values[0])
                                    {
                                        if (tmp.Split('-')[1] == info.Value)
                                        {
                                            content = Constants.WORD_CHECK;
                                        }
                                        else
                                        {
                                            content = Constants.WORD_UNCHECK;
                                        }
                                        allvalue.AddOrUpdate(tmp, content);

                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(tmp, content, (s1, s2) => { return content; });
                                    }
                                }
                            }
                        }

                        // Commands and link updates run after info.Value has changed, and both add
                        // to the one allvalue batch written at the end.
                        if (!string.IsNullOrEmpty(validate.CommandName))
                        {
                            foreach (string cmd in validate.CommandName.Split('|')) Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmd, null, null, null, new object[] { info.Id, true });
                            CommandInfoChanged(prjFileInfo, validate.WordFieldName, allvalue);
                        }
                        // Linked fields react to the stored value after the toggle above.
                        LinkValueChanged(prjFileInfo, values[0], info.Value, allvalue);
                        // When this field is not Yes, the linked table loses its rows and only
                        // that table is rebuilt. PrepareWordTable clears WordTableCache first, so
                        // afterwards the cache holds just that table.
                        if (info.WordFieldName == Constants.WORD_FIELD_WJXBHYX && info.Value != Constants.CheckValue_Yes)
                        {
                            var _docProject = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.Code == EbidConstants.PrjInfo_TTbglfbsxhyxb);
                            _docProject.TabRows.Clear();
                            PrepareWordTable(prjFileInfo, new List<string>() { _docProject.Id });
                        }
                        // Unlike the editor branches, the toggle takes effect at once and the
                        // method returns true.
                        wordEditView.UpdateWordFieldText(prjFileInfo, allvalue);
                        return true;
                    }
                }
                else
                {
                    // Fields that are not checkboxes use the same text-and-check editor, with the
                    // select list whose Type equals the rule's Type, or null when there is none.
                    var selectedInfo = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                    wordEditView.ShowEditElement(FieldEditElementType.TextAndCheck, new FileVerification.WPF.ViewModel.Word.WordEditorViewModel(validate, info, selectedInfo, (v, i) =>
                    {
                        Dictionary<string, string> allvalue = new Dictionary<string, string>();
                        if (!string.IsNullOrEmpty(v.CommandName))
                        {
                            foreach (string cmd in v.CommandName.Split('|')) Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmd, null, null, null, new object[] { info.Id, true });
                            CommandInfoChanged(prjFileInfo, v.WordFieldName, allvalue);
                        }

                        var wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                        allvalue.AddOrUpdate(fieldRangeText, wordValue);

                        // Same "-Price" companion lookup as for numbers; here the companion is
                        // written whether or not the main value is blank.
                        var ExInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == fieldRangeText + "-Price");
                        if (ExInfo != null)
                        {
                            allvalue.AddOrUpdate(ExInfo.WordFieldName, ExInfo.Value);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(ExInfo.WordFieldName, ExInfo.Value, (x, y) => { return ExInfo.Value; });
                        }
                        // When the clicked bookmark differs from the rule's own field name, the
                        // rule's field gets the same value too, so both stay alike in the
                        // document.
                        if (fieldRangeText != validate.WordFieldName)
                        {
                            allvalue.AddOrUpdate(validate.WordFieldName, wordValue);
                        }
                        wordEditView.UpdateWordFieldText(prjFileInfo, allvalue);
                        StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => { return wordValue; });

                        afterFieldClick();
                    }));
                    return false;
                }
            }
            // No rule matched the field code, so nothing is edited.
            return false;
        }


        /// <summary>
        /// Opens the editor for a clicked table bookmark. It returns true when the dialog was
        /// confirmed, after which the edit info is reloaded, or when the lock warning was shown,
        /// and false otherwise.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            // The Qiche bookmark never opens an editor.
            if(bookMarkName == EbidConstants.WordBookMark_Qiche)
            {
                return false;
            }
            bool? dialogResult;
            // The attachment bookmark is compared before any '_' suffix is removed, and it opens
            // the upload dialog chosen by the file's TemplateFileType.
            if (bookMarkName == EbidConstants.RalvaDexAttach+"_RalvaDexNormalBachuY")
            {
                var upFileVM = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                dialogResult = this.WindowManager.ShowDialog(upFileVM);
            }
            else
            {
                // Everything from the first '_' onward is dropped: "Tab_2" becomes "Tab". The rule
                // is then looked up by WordMark, then by BookMark, then by Name; no match or a
                // disabled rule returns false.
                bookMarkName = bookMarkName.Contains("_") ? bookMarkName.Split(new string[] { "_" }, StringSplitOptions.None)[0] : bookMarkName;
                var table = prjFileInfo.TableValidateList.FirstOrDefault(t => t.WordMark == bookMarkName);
                if (table == null)
                {
                    table = prjFileInfo.TableValidateList.FirstOrDefault(t => t.BookMark == bookMarkName);
                }
                if (table == null)
                {
                    table = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName);
                }
                if (table == null)
                {
                    return false;
                }
                if (table.IsEnabled == Constants.No) return false;
                // Opens the same Zz editor as the Zz text field in FieldClick.
                if (bookMarkName == EbidConstants.WordBookMark_Bidder_ValnoVoDetailPanfenType)
                {
                    var wordEvaluateTableViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                    var projEditInfo = prjFileInfo.GetEditInfo(true);
                    wordEvaluateTableViewModel.Init(projEditInfo, EbidConstants.TableField_Zzneirongbc, EbidConstants.WordBookMark_File_format_03, "");
                    dialogResult = this.WindowManager.ShowDialog(wordEvaluateTableViewModel);
                }
                else if (bookMarkName == EbidConstants.WordBookMark_PerPackage_gongchengCount)
                {
                    var wordEvaluateTableViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                    var projEditInfo = prjFileInfo.GetEditInfo(true);
                    wordEvaluateTableViewModel.Init(projEditInfo, EbidConstants.TableName_Zzneirong, EbidConstants.WordBookMark_zhengzhipiaoqian_format_ggeng, "");
                    dialogResult = this.WindowManager.ShowDialog(wordEvaluateTableViewModel);
                }
                else if (bookMarkName == EbidConstants.TableName_PerTabbpfxlb)
                {
                    // The scoring table uses its own evaluate view model, fetched with
                    // GetVM(false) and initialised with the rule's PId and Id.
                    WordEvaluateTableViewModel wordEvaluateTableViewModel = ViewModelExtensions.GetVM<WordEvaluateTableViewModel>(false);
                    wordEvaluateTableViewModel.Init(EbidConstants.TableName_PerTabbpfxlb, table.PId, table.Id, null);
                    dialogResult = this.WindowManager.ShowDialog(wordEvaluateTableViewModel);
                }
                else
                {
                    // Tables under the Tbglfbsxhyxb bookmark stay locked while a WJXBHYX info has
                    // a value other than Yes. That path shows a warning and returns true without
                    // opening a dialog.
                    if (bookMarkName.Contains(EbidConstants.WordBookMark_Tbglfbsxhyxb) && prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == Constants.WORD_FIELD_WJXBHYX && x.Value != Constants.CheckValue_Yes))
                    {
                        MessageBoxService.Warning(Constants.NotificationWjxbhyxNotChecked);
                        return true;
                    }
                    var datatableViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                    var projEditInfo = prjFileInfo.GetEditInfo(true);
                    datatableViewModel.Init(projEditInfo, table.Name, table.PId, table.Id);
                    dialogResult = this.WindowManager.ShowDialog(datatableViewModel);
                }
            }
            // Only a confirmed dialog reloads the edit info. Cancel or close gives false or null,
            // and both return false.
            if(dialogResult == true)
            {
                wordEditView.ReloadEditInfo(false);
            }
            return dialogResult??false;
        }
        #region 特殊处理
        /// <summary>
        /// 是否隐藏表格
        /// </summary>
        /// <param name="tb"></param>
        /// <param name="projectInfoList"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsTableHide(ProjectTable tb, IList<ProjectNumberInfo> projectInfoList)
        {
            // Only the table with TabID_TwulrqdJing can be hidden. It is hidden, and its rows are
            // cleared in place, whenever the info with the given Id is not Yes; every other table
            // returns false untouched.
            var bl = false;
            if (tb.Id == EbidConstants.TabID_TwulrqdJing)
            {
                var value = projectInfoList.FirstOrDefault(x => x.Id == EbidConstants.InfoId_SHFXXDJDMS_JingYingben_WTWHphcxKj).Value;
                if (value != Constants.CheckValue_Yes)
                {
                    tb.TabRows.Clear();
                    bl = true;
                }
            }
            return bl;
        }

        /// <summary>
        /// 技术部分评分表
        /// </summary>
        /// <param name="prjinfo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WordDataTable GetDetailEvaluateTable_ValnoVo(BidderFileInfo prjinfo)
        {
           
            // Builds one header row, then one block of rows for each (Title, FileNodeNew) group of
            // TechArticlesList, then a totals row. With a null list, only the header row is
            // returned.
            var name = EbidConstants.TableName_PerTabbpfxlb;
            var dt = new WordDataTable();
            dt.MarkName = name;
            dt.TableName = name;
            // Nine column widths, read as widths[col - 1] for header and body cells.
            float[] widths = new float[] { 50f, 120f, 90f, 90f, 200f, 180f, 80f, 80f, 120f };

            // The keys give the header texts in order. In the body loop, the values are reused to
            // hold the current block's texts.
            Dictionary<string, string> headerDict = new Dictionary<string, string>();
            headerDict.Add("排序", "");
            headerDict.Add("大项", "");
            headerDict.Add("评审因素", "");
            headerDict.Add("必要条件", "");
            headerDict.Add("评审标准", "");
            headerDict.Add("投标人对应内容及页码", "");
            headerDict.Add("扣分标准", "");
            headerDict.Add("最低得分", "");
            headerDict.Add("最高扣分区间", "");
            dt.CellCount = 9;
            var headerRow = new Row();
            Cell cell = new Cell();
            int col = 1;
            // row is the 1-based index of the next table row: the header takes row 1 and the
            // bodies start at 2.
            int row = 1;
            foreach (var column in headerDict)
            {
                cell = new Cell();
                cell.RowIndex = row;
                cell.ColIndex = col;
                cell.OriginalValue = column.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = widths[col - 1];
                headerRow.Cells.Add(cell);
                col++;
            }
            headerRow.IsHeader = true;
            row++;
            dt.Rows.Add(headerRow);

            var technicalScoringLists = prjinfo.TechArticlesList;
            if (technicalScoringLists != null)
            {
                // treeQids drives the layout, with one block per Title and FileNodeNew. groups
                // also splits on TotalMinScore and TotalMaxScore, and serves only to compute
                // accountA.
                var treeQids = technicalScoringLists.GroupBy(w => new { w.Title, w.FileNodeNew }).ToList();

                var groups = technicalScoringLists.GroupBy(w => new { w.Title, w.FileNodeNew, w.TotalMinScore, w.TotalMaxScore }).ToList();

                // accountA adds TotalMaxScore once per distinct (Title, FileNodeNew, min, max)
                // group, not once per item: three items sharing max 10 add 10.
                var accountA = groups.Sum(w => Helper.ToDecimal(w.Key.TotalMaxScore));
                // accountC and accountD are per-item sums of ScoreLow and ScoreHeight for the
                // totals row.
                var accountC = new decimal();
                var accountD = new decimal();

                var num = 1;
                foreach (var technicalScoringList in treeQids)
                {
                    col = 1;

                    // num is the running block number shown in the first column.
                    headerDict["排序"] = num++.ToString();
                    headerDict["大项"] = technicalScoringList.Key.Title;
                    // The switch below has separate labels for "评审因素" and this constant, and C#
                    // case labels must differ. So this write adds a new key to headerDict on the
                    // first block, and its case emits the block's FileNodeNew cell.
                    headerDict[EbidConstants.TableField_BidderTeachPfbz_PingShenYinSu] = technicalScoringList.Select(m => m.FileNodeNew).FirstOrDefault();

                    Row row1 = null;
                    // One Row object per item: row1 keeps the first, and headerRow ends up as the
                    // last.
                    var cr = 0;
                    foreach (var item in technicalScoringList.ToList())
                    {
                        headerRow = new Row();
                        if (cr++ == 0) row1 = headerRow;
                        dt.Rows.Add(headerRow);
                    }

                    foreach (var item in headerDict)
                    {
                        switch (item.Key)
                        {
                            case "排序":
                            case "大项":

                                // Number and title span the whole block. RowSpan counts the extra
                                // rows, so a 3-item block gets RowSpan 2 and a single-item block
                                // gets 0.
                                cell = new Cell();
                                cell.RowIndex = row;
                                cell.ColIndex = col;
                                cell.Style.Width = widths[col - 1];
                                col++;
                                cell.RowSpan = technicalScoringList.Count() - 1;
                                cell.OriginalValue = item.Value;
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                row1.Cells.Add(cell);

                                break;
                            case "评审因素":

                                // One cell per (TotalMinScore, TotalMaxScore) subgroup, showing
                                // TotalMaxScore. ptemRow moves past each subgroup: in a block
                                // starting at row 2 with subgroups of 2 and 1 items, the cells
                                // land at row 2 with RowSpan 1 and at row 4 with RowSpan 0.
                                var ptemRow = row;
                                foreach (var technicalScoring in technicalScoringList.ToList().GroupBy(w => new { w.TotalMinScore, w.TotalMaxScore }))
                                {
                                    var val = technicalScoring.Key.TotalMaxScore;
                                    cell = new Cell();
                                    cell.RowIndex = ptemRow++;
                                    cell.ColIndex = col;
                                    cell.Style.Width = widths[col - 1];
                                    cell.RowSpan = technicalScoring.Count() - 1;
                                    ptemRow += cell.RowSpan;
                                    cell.OriginalValue = val;
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    row1.Cells.Add(cell);
                                }
                                col++;
                                break;
                            case "必要条件":

                                var ptem1Row = row;
                                // The per-item columns put one cell per item on consecutive rows,
                                // starting at the block's first row. Each cell carries its own
                                // RowIndex but is attached to headerRow.
                                foreach (var technicalScoring in technicalScoringList.ToList())
                                {
                                    cell = new Cell();
                                    cell.RowIndex = ptem1Row++;
                                    cell.ColIndex = col;
                                    cell.Style.Width = widths[col - 1];
                                    cell.OriginalValue = technicalScoring.TitleNum;
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    headerRow.Cells.Add(cell);
                                }
                                col++;
                                break;
                            case "评审标准":

                                var ptem2Row = row;
                                foreach (var technicalScoring in technicalScoringList.ToList())
                                {
                                    cell = new Cell();
                                    cell.RowIndex = ptem2Row++;
                                    cell.ColIndex = col;
                                    cell.Style.Width = widths[col - 1];
                                    cell.OriginalValue = technicalScoring.Name;
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalTop;
                                    headerRow.Cells.Add(cell);
                                }
                                col++;
                                break;
                            case "投标人对应内容及页码":

                                var ptem3Row = row;
                                foreach (var technicalScoring in technicalScoringList.ToList())
                                {
                                    cell = new Cell();
                                    cell.RowIndex = ptem3Row++;
                                    cell.ColIndex = col;
                                    cell.Style.Width = widths[col - 1];
                                    cell.OriginalValue = technicalScoring.PfbzName;
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalTop;
                                    headerRow.Cells.Add(cell);
                                }
                                col++;
                                break;
                            case "扣分标准":

                                var ptem4Row = row;
                                foreach (var technicalScoring in technicalScoringList.ToList())
                                {
                                    cell = new Cell();
                                    cell.RowIndex = ptem4Row++;
                                    cell.ColIndex = col;
                                    cell.Style.Width = widths[col - 1];
                                    cell.OriginalValue = technicalScoring.ScoreLow;
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    headerRow.Cells.Add(cell);
                                    // Each item's ScoreLow, converted by Helper.ToDecimal, adds to
                                    // accountC.
                                    accountC += Helper.ToDecimal(technicalScoring.ScoreLow);

                                }
                                col++;
                                break;
                            case "最低得分":

                                var datatempHigh = row;
                                foreach (var technicalScoring in technicalScoringList.ToList())
                                {
                                    cell = new Cell();
                                    cell.RowIndex = datatempHigh++;
                                    cell.ColIndex = col;
                                    cell.Style.Width = widths[col - 1];
                                    cell.OriginalValue = technicalScoring.ScoreHeight;
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    headerRow.Cells.Add(cell);
                                    // Each item's ScoreHeight adds to accountD in the same way.
                                    accountD += Helper.ToDecimal(technicalScoring.ScoreHeight);

                                }

                                col++;
                                break;
                            // This key's cell also spans the block, and it is the one case that
                            // moves row forward by the block's item count: a 3-item block starting
                            // at row 2 moves row to 5. 最高扣分区间 has no case, so it adds no cell and
                            // leaves col unchanged.
                            case EbidConstants.TableField_BidderTeachPfbz_PingShenYinSu:
                                cell = new Cell();
                                cell.RowIndex = row;
                                cell.ColIndex = col;
                                cell.Style.Width = widths[col - 1];
                                col++;
                                cell.RowSpan = technicalScoringList.Count() - 1;

                                var kk = technicalScoringList.Count();
                                for (var k = 0; k < kk; k++)
                                {
                                    row++;
                                }
                                cell.OriginalValue = item.Value;
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                row1.Cells.Add(cell);
                                break;
                        }
                    }
                }
                var rowInfo = new Row();

                List<KeyValuePair<string, int>> headerList = new List<KeyValuePair<string, int>>();
                // Each entry is (text, ColSpan). The first spans one extra column, so col goes
                // from 1 to 3; each zero-span entry then moves col on by one. The cells sit at
                // columns 1, 3, 4, 5, 6, 7 and 8, with accountA at 3, accountC at 7 and accountD
                // at 8.
                headerList.Add(new KeyValuePair<string, int>("合  计", 1));
                // Format "0.0#" keeps at least one decimal: 12 prints as "12.0", and 12.5 as
                // "12.5".
                headerList.Add(new KeyValuePair<string, int>(accountA.ToString("0.0#"), 0));
                headerList.Add(new KeyValuePair<string, int>("", 0));
                headerList.Add(new KeyValuePair<string, int>("", 0));
                headerList.Add(new KeyValuePair<string, int>("", 0));
                headerList.Add(new KeyValuePair<string, int>(accountC.ToString("0.0#"), 0));
                headerList.Add(new KeyValuePair<string, int>(accountD.ToString("0.0#"), 0));

                col = 1;
                foreach (var i in headerList)
                {
                    cell = new Cell();
                    cell.RowIndex = row;
                    cell.ColIndex = col;
                    cell.OriginalValue = i.Key;
                    cell.ColSpan = i.Value;
                    col += cell.ColSpan + 1;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);
                }
                row++;
                dt.Rows.Add(rowInfo);

            }
            // The header row and column widths are set even when no body rows follow.
            return dt;
        }
        #endregion
    }
}
