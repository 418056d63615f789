/*
 * Builds the shared static caches that drive a Word document view from a BidderFileInfo, and
 * handles clicks on the document's fields and table bookmarks. PrepareWordFieldText and
 * PrepareWordTable rebuild StaticObj's text, checkbox, placeholder and table caches from the
 * project's info, validate and table lists. TableClick and FieldClick find the validate entry
 * behind a clicked bookmark or field, check whether it may be edited, and then open a modal dialog
 * or an inline editor. The editor callbacks run later, when the user commits a value: they write
 * to Word through the IWordEditViewModelService, update the same StaticObj caches, then call the
 * caller's afterFieldClick. After a dialog changes linked items, the whole document is redrawn
 * from freshly rebuilt caches.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModel.Word;
using FileVerification.WPF.ViewModelBase.Interface;
using FileVerification.WPF.ViewModel;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.EnvironmentUtil;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.Normal.VmBuss
{
    /// <summary>
    /// Overrides the base class's field, table and click handling, and reaches the window manager
    /// and message box service through members the base class exposes.
    /// </summary>
    public class WordEditVmBuss_Normal : WordeEditVmBussBase
    {



        /// <summary>
        /// Both services go to the base class: WindowManager shows the modal dialogs below, and
        /// MessageBoxService shows the warning for hidden linked fields.
        /// </summary>
        public WordEditVmBuss_Normal(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

       
        /// <summary>
        /// Rebuilds the field text and checkbox caches, either from every project info (ids null)
        /// or only from those whose Id is in ids, for example ids ["a"] keeps just the info with Id
        /// "a". Each kept info is joined to its validate entry by Id, and that entry decides the
        /// cache keys, the checkbox entries and the date formatting.
        /// </summary>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Both caches are emptied even for a filtered call, so after
            // PrepareWordFieldText(file, ["a"]) they hold only entries derived from "a". The
            // placeholder cache is not cleared here and keeps entries from earlier calls.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();

            // The cast is needed because the two branches of the conditional have different static
            // types, List versus the IList of ProjectInfoList.
            IList<ProjectNumberInfo> infos = ids == null ? (IList<ProjectNumberInfo>)prjFileInfo.ProjectInfoList : prjFileInfo.ProjectInfoList.Where(x => ids.Contains(x.Id)).ToList();
            foreach (var info in infos)
            {
                // The test looks up info.Name, while the text entry below is stored under
                // WordFieldName when one is set. It therefore skips an info only when its Name
                // equals a key that is already stored.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    // An info with no validate entry of the same Id adds nothing to any cache.
                    var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(v => v.Id == info.Id);
                    if (validateInfo != null)
                    {
                        if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // Stores the placeholder shown when the field has no value, "please
                            // click bookmark【Name】". AddOrUpdate rewrites it on every call, so it
                            // always carries the current validate Name.
                            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName,
                                "请点击书签【" + validateInfo.Name + "】",
                                    (x, y) => { return y = "请点击书签【" + validateInfo.Name + "】"; });
                        }

                        // For a single checkbox field the key joins the field name, the connector
                        // and the info's value, and the value itself is stored. For example, field
                        // F with value "1" gives the key F + connector + "1" mapped to "1". TryAdd
                        // keeps the first entry if two infos produce the same key.
                        if (validateInfo.IsCheckBox == Constants.ONE && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + Constants.WordFieldTagConnector + info.Value, info.Value);
                        }
                        //多选
                        if (validateInfo.Type == FileVerification.Common.Entities.Constants.TYPE_CHECK && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                        {
                            // With no select list matching CheckBoxType, no option is cached.
                            var checkboxs = prjFileInfo.SelectList.Where(v => v.Type == validateInfo.CheckBoxType).FirstOrDefault();
                            // The foreach has no braces and is the whole body of this if, so it is
                            // skipped when no select list matches.
                            if (checkboxs != null)
                            foreach (OptionInfo optionInfo in checkboxs.OptionList)
                            {
                                string key = validateInfo.WordFieldName + Constants.WordFieldTagConnector + optionInfo.Value;
                                // An empty value caches no options. Options that are not selected
                                // get no entry at all, rather than an unchecked one.
                                if (!string.IsNullOrEmpty(info.Value))
                                {
                                    // info.Value is a comma-separated list, compared with either
                                    // each option's Value or its Idx, depending on
                                    // CheckBoxValueMember. For example, in index mode "0,2"
                                    // selects the options with Idx 0 and 2, yet the cached value
                                    // is still optionInfo.Value.
                                    bool check = info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == Constants.CHECKBOXVALUEMEMBER_VALUE ? optionInfo.Value : optionInfo.Idx.ToString());
                                    if (check)
                                    {
                                        StaticObj.WordCheckBoxValueCache.TryAdd(key, optionInfo.Value);
                                    }
                                }
                            }
                        }

                        // The raw value is the default. The date branches below replace it only
                        // when the value parses; otherwise the unparsed text is cached unchanged.
                        string value = info.Value;
                        DateTime dt;

                        // The type is lower-cased before comparison, so it matches only constants
                        // written in lower case. The first matching branch wins: DateTime uses
                        // DateFormatDayC, DATE uses DATE_FORMAT_DAY, and Time uses TimeFormatDayC.
                        if (validateInfo.Type.ToLower() == Constants.DateTime && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out dt))
                        {
                            value = dt.ToString(Constants.DateFormatDayC);

                        }
                        else if (validateInfo.Type.ToLower() == FileVerification.Common.Entities.Constants.DATE && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out dt))
                        {
                            value = dt.ToString(FileVerification.Common.Entities.Constants.DATE_FORMAT_DAY);
                        }
                        else if (validateInfo.Type.ToLower() == Constants.Time && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out dt))
                        {
                            value = dt.ToString(Constants.TimeFormatDayC);
                        }

                        // The key is WordFieldName when set, otherwise Code, otherwise the info's
                        // Name. TryAdd keeps the first info's value when two infos share a key.
                        if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                        { StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, value); }
                        else
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, value);
                        }

                        // The default value replaces whatever value was cached above, under the
                        // same key.
                        if (validateInfo.IsInitValueByDefaultValue)
                        {
                            // The key expression repeats the choice made above, so the default
                            // value lands on the same entry and overwrites it.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue,
                                                                (x, y) => { return y = validateInfo.DefaultValue; });
                        }

                    }
                }
            }

        }

        /// <summary>
        /// 准备Word表格
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="tableIds"></param>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // The cache is cleared before the null check, so a null file leaves the table cache
            // empty rather than stale.
            StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null) return;
            // 准备附件书签
            if (tableIds == null || tableIds.Count == 0)
            {
                // With no table ids the attachment table goes in first, followed by every project
                // table. A filtered call (the else branch) rebuilds only the listed project tables
                // and adds no attachment table.
                WordDataTable atTable = GetAttachFileTable(prjFileInfo);
                StaticObj.WordTableCache.Add(atTable);
                // 准备项目表格，附件不需要重复检查
                foreach (var pt in prjFileInfo.ProjectTableList)
                {
                    WordDataTable normalTable = GetNormalTable(pt, prjFileInfo);
                    // A project table for which GetNormalTable returns null is left out of the
                    // cache.
                    if (normalTable != null)
                        StaticObj.WordTableCache.Add(normalTable);
                }
            }

            else
            {
                // Only tables whose Id appears in tableIds are rebuilt; ids that match no table
                // are ignored.
                foreach (ProjectTable pt in prjFileInfo.ProjectTableList.Where(x => tableIds?.Contains(x.Id) == true))
                {
                    WordDataTable normalTable = GetNormalTable(pt, prjFileInfo);
                    if (normalTable != null)
                        StaticObj.WordTableCache.Add(normalTable);
                }

            }
        }

        /// <summary>
        /// 表格域点击动作
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="bookMarkName"></param>
        /// <param name="wordEditView"></param>
        /// <param name="wordOperate"></param>
        /// <returns></returns>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            // A bookmark name carrying a "__" suffix is cut to the part before the first "__". For
            // example, "Tbl__3" becomes "Tbl", so every numbered bookmark of one table maps to the
            // same entry.
            bookMarkName = bookMarkName.Contains("__") ? bookMarkName.Split(new string[] { "__" }, StringSplitOptions.None)[0] : bookMarkName;

            // Lookup falls back from WordMark to BookMark to Name, and the first hit in list order
            // wins at each step.
            var tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.WordMark == bookMarkName);

            if (tableValidate == null) tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.BookMark == bookMarkName);

            if (tableValidate == null) tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName);

            // False tells the caller the click was not handled: no matching table entry, or the
            // entry is disabled.
            if (tableValidate == null || tableValidate.IsEnabled == Constants.Disabled) return false;

            //选择项目窗口
            WordTablesViewModel wordTablesViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);

            // The table dialog is given the edit info, the table's name, its PId and its Id.
            ProjectEditInfo editInfo = prjFileInfo.GetEditInfo(true);

            wordTablesViewModel.Init(editInfo, tableValidate.Name, tableValidate.PId, tableValidate.Id);

            // ShowDialog is modal, so the reload below runs only after the dialog closes.
            bool? result = base.WindowManager.ShowDialog(wordTablesViewModel);

            if (result == true)
            {
                // The editor view reloads its edit info only when the dialog was confirmed.
                wordEditView.ReloadEditInfo(false);
            }
            // True is returned whether the dialog was confirmed or cancelled, because the click
            // itself was handled.
            return true;
        }

        /// <summary>
        /// 域内容点击操作
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="fieldCode"></param>
        /// <returns></returns>
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // prjInfoTextVm is null when T is not a ProjectInfoTextViewModel. It is needed later
            // for command invocation and for the appended-info lookup.
            ProjectInfoTextViewModel prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            if (string.IsNullOrEmpty(fieldCode)) return false;

            // The derived code is matched against either WordFieldName or Code, and the first
            // validate entry in list order wins.
            string code = fieldCode.GetSourceFieldCode();
            var validate = prjFileInfo.ValidateList.FirstOrDefault(v => v.WordFieldName == code || v.Code == code);

            if (validate != null)
            {
                // When the field has linked items, they are edited together in one dialog. The
                // field's own item is put first if the linked list lacks it.
                List<ProjectNumberInfo> linkItems = prjFileInfo.GetLinkItems(validate);
                if (linkItems.Count > 0)
                {
                    if (!linkItems.Any(x => x.Id == validate.Id))
                    {
                        linkItems.Insert(0, prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.Id == validate.Id));
                    }
                    var viewModel = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                    viewModel.Init(validate.Name, linkItems);
                    var result = base.WindowManager.ShowDialog(viewModel);
                    // On OK the caches are rebuilt from scratch and the whole document is redrawn,
                    // and the method returns true. On cancel, control falls through to the
                    // per-type handling below, so the field's own editor still opens.
                    if (result == true)
                    {
                        PrepareWordFieldText(prjFileInfo, null);

                        // The base directory and the document URL are joined by plain
                        // concatenation, and only a Word file is redrawn.
                        if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                        {
                            // DynamicSwitchWord runs only when rich-text bookmarks are cached.
                            // UpdateAllWord then pushes every text, checkbox and placeholder value
                            // into the document.
                            if (StaticObj.WordRichTextFieldBookmarkCache.Count > 0)
                            {
                                wordEditView.DynamicSwitchWord(prjFileInfo.ValidateList, StaticObj.WordRichTextFieldBookmarkCache, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            }

                            wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                        }

                        return true;
                    }
                }

                // info can be null when no project info shares the validate entry's Id. Only some
                // branches below test for that.
                ProjectNumberInfo info = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.Id == validate.Id);

                //处理隐藏项
                if (validate.IsEnabled == Constants.Disabled)
                    return false;
                // A hidden item with a LinkID may be edited only when the linked item's value
                // matches LinkValue. It matches when the two are equal, or when either one holds
                // the other as a ',' or '|' separated token. For example, LinkValue "A|B" lets
                // linked value "B" through, but "C", or an empty value unless LinkValue is also
                // empty, raises the warning.
                if (info != null && info.IsHide)
                {
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        var leftInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == info.LinkID);
                        if (leftInfo != null)
                        {
                            if (leftInfo.Value != validate.LinkValue && (string.IsNullOrEmpty(leftInfo.Value) || (!leftInfo.Value.Split(new char[] { ',', '|' }).Contains(validate.LinkValue) && !validate.LinkValue.Split(new char[] { ',', '|' }).Contains(leftInfo.Value))))
                            {
                                // The warning lists the non-empty LinkValue tokens joined by
                                // commas, for example "A|B" becomes "A,B". The message tells the
                                // user that the linked field cannot be changed alone and that they
                                // should pick the matching option instead.
                                string validateValues = string.Join(",", validate.LinkValue.Split(new char[] { ',', '|' }).Where(x => !string.IsNullOrEmpty(x)));
                                MessageBoxService.Warning("【" + leftInfo.Name + "】不能单独更改，请选择【" + validateValues + "】对应的选项修改");
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // A hidden item without a LinkID is blocked only when the validate entry
                        // has an XmlNodePath.
                        if (!string.IsNullOrEmpty(validate.XmlNodePath)) return false;
                    }
                }

                


                // A field that passed the hidden-item checks can still be refused by the
                // linked-value rule in IsFieldCanEdit.
                if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate))
                    return false;

                // Branches that open an inline editor break out of the switch and reach the final
                // return false, even though an editor is shown. The edit itself completes later,
                // inside the callback.
                switch (validate.Type)
                {
                    case Constants.TYPE_INPUT:
                        {
                            // A text input needs its project info; without one, the click is
                            // refused.
                            if (info == null) return false;
                            WordTextEditViewModel textEditViewModel = ViewModelExtensions.GetVM<WordTextEditViewModel>(true);
                            textEditViewModel.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                            var result = base.WindowManager.ShowDialog(textEditViewModel);
                            if (result == true)
                            {
                                // An empty or whitespace value is shown as the field's
                                // placeholder. The placeholder is looked up by info.WordFieldName,
                                // while the cache entry is keyed by fieldRangeText, the text of
                                // the clicked range.
                                string wordValue = string.IsNullOrWhiteSpace(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => { return y = wordValue; });

                                // afterFieldClick runs only after a confirmed edit.
                                afterFieldClick();
                            }
                        }
                        break;
                    case Constants.TYPE_Multiple:
                    case Constants.YESORNOCHECK:
                        {
                            // The callback receives the edited validate and info pair when the
                            // user commits a choice in the combo editor.
                            wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, null, (v, i) =>
                            {
                                Dictionary<string, string> jointValueItems = new Dictionary<string, string>();
                                //文本域的聚合域值同时替换
                                if (!string.IsNullOrEmpty(v.CommandName))
                                {
                                    // CommandName holds '|' separated method names. Each is
                                    // invoked by name on prjInfoTextVm through Caliburn.Micro with
                                    // the info's Id and true. CommandInfoChanged is then given the
                                    // dictionary that the Word update below sends.
                                    string[] commands = v.CommandName.Split(new char[] { '|' });
                                    foreach (var command in commands)
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[] { info.Id, true });
                                    }
                                    CommandInfoChanged(prjFileInfo, v.WordFieldName, jointValueItems);
                                }

                                string wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                // An info whose WordFieldName is the clicked range text plus the
                                // connector and APPENDFIX_INFO_FIELD_NAME carries extra text. When
                                // it exists, both values are written in one update and both are
                                // cached.
                                var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == (fieldRangeText + Constants.WordFieldTagConnector + Constants.APPENDFIX_INFO_FIELD_NAME)).FirstOrDefault();
                                if (exInfo != null)
                                {
                                    jointValueItems.AddOrUpdate(fieldRangeText, wordValue);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => { return y = wordValue; });
                                    jointValueItems.AddOrUpdate(exInfo.WordFieldName, exInfo.Value);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => { return y = exInfo.Value; });
                                    wordEditView.UpdateWordFieldText(prjFileInfo, jointValueItems);
                                }
                                else
                                {
                                    jointValueItems.AddOrUpdate(fieldRangeText, wordValue);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, jointValueItems);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => { return y = wordValue; });
                                }

                                afterFieldClick();
                            }));

                        }
                        break;
                    case Constants.TYPE_ELIMINATION:
                        {
                            wordEditView.ShowEditElement(FieldEditElementType.Elimination, new WordEditorViewModel(validate, info, null, (v, i) =>
                            {
                                // The eliminated value is written as is, with no placeholder
                                // substitution when it is empty.
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, i.Value);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, i.Value, (x, y) => { return y = i.Value; });
                                afterFieldClick();

                            }));

                        }
                        break;
                    case Constants.DateTime:
                    case FileVerification.Common.Entities.Constants.DATE:
                        {
                            wordEditView.ShowEditElement(FieldEditElementType.DateEditor, new WordEditorViewModel(validate, info, null, (v, i) =>
                             {
                                 // As in the combo branch, the commands run first, so any values
                                 // they change are in place before the date text is built.
                                 Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
                                 if (!string.IsNullOrEmpty(v.CommandName))
                                 {
                                     string[] commands = v.CommandName.Split(new char[] { '|' });
                                     foreach (var command in commands)
                                     {
                                         Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[] { info.Id, true });
                                     }
                                     CommandInfoChanged(prjFileInfo, v.WordFieldName, keyValuePairs);
                                 }

                                 string content = string.Empty;
                                 if (!string.IsNullOrEmpty(info.Value))
                                 {
                                     // A DATE field is formatted with DATE_FORMAT_DAY, and any
                                     // other type here with DateFormatDayC.
                                     if (v.Type == FileVerification.Common.Entities.Constants.DATE)
                                     {
                                         content = FileVerification.Common.Helper.ToDateTime(i.Value).ToString(FileVerification.Common.Entities.Constants.DATE_FORMAT_DAY);
                                     }
                                     else
                                     {
                                         content = FileVerification.Common.Helper.ToDateTime(i.Value).ToString(Constants.DateFormatDayC);
                                     }
                                     StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, content, (x, y) => { return y = content; });
                                     keyValuePairs.AddOrUpdate(fieldRangeText, content);
                                     wordEditView.UpdateWordFieldText(prjFileInfo, keyValuePairs);
                                 }
                                 else
                                 {
                                     // With no value, the placeholder is built from validate.Name
                                     // rather than read from the placeholder cache. The text cache
                                     // is left unchanged in this case.
                                     keyValuePairs.AddOrUpdate(fieldRangeText, "请点击书签【" + validate.Name + "】");
                                     wordEditView.UpdateWordFieldText(prjFileInfo, keyValuePairs);
                                 }
                                 afterFieldClick();
                             }));


                        }
                        break;
                    case Constants.TYPE_CHECK:
                        {

                            // The option list is chosen by CheckBoxType, and the callback updates
                            // only the document, not the text cache.
                            var checkValue = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.CheckBoxType);
                            wordEditView.ShowEditElement(FieldEditElementType.Check, new WordEditorViewModel(validate, info, checkValue, (v, i) =>
                            {
                                ConcurrentDictionary<string, string> jointValueItems = new ConcurrentDictionary<string, string>();
                                string wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                jointValueItems.AddOrUpdate(fieldRangeText, wordValue, (x, y) => { return y = wordValue; });
                                wordEditView.UpdateWordFieldText(prjFileInfo, jointValueItems);
                                afterFieldClick();
                            }));
                        }
                        break;
                    // Both TYPE_CHECK labels name the one constant, so the case above takes it and
                    // this block is not reached.
                    // case FileVerification.Common.Entities.Constants.TYPE_CHECK:
                        {
                            ProjectNumberInfo checkInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == validate.WordFieldName);
                            ThreadSafeObservableCollection<ProjectNumberInfo> checkItems = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                            checkItems.Add(checkInfo);
                            var checkViewModel = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                            checkViewModel.Init(checkInfo.Name, checkItems);
                            var result = base.WindowManager.ShowDialog(checkViewModel);
                            if (result != true)
                                return false;

                            PrepareWordFieldText(prjFileInfo, null);
                            if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                            {
                                if (StaticObj.WordRichTextFieldBookmarkCache.Count > 0)
                                {
                                    wordEditView.DynamicSwitchWord(prjFileInfo.ValidateList, StaticObj.WordRichTextFieldBookmarkCache, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                                }

                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            }
                            return true;
                        }
                    default:
                        {
                            // A single-checkbox field is handled in one of two ways. If the
                            // clicked code contains the connector, one box is toggled in place and
                            // the method returns true. Otherwise a checkbox editor opens.
                            if (validate.IsCheckBox == Constants.ONE)
                            {
                                if (fieldCode.Contains(Constants.WordFieldTagConnector + ""))
                                {
                                    // The code is split on '-' into the field name and the option
                                    // part, for example F-x gives ["F", "x"].
                                    string[] fieldNameArray = fieldCode.Split(new char[] { '-' });
                                    bool CheckboxValue = false;

                                    Dictionary<string, string> kvPaires = new Dictionary<string, string>();
                                    //处理第一层
                                    if (fieldNameArray[0] == validate.WordFieldName)
                                    {
                                        // This handles the Word_False box, or a code without an
                                        // option part. Clicking it when the value is not
                                        // Word_False sets it to Word_False. Clicking it again sets
                                        // Word_True if the field is required or has no Word_True
                                        // box among the ranges; otherwise it clears the value. The
                                        // box then shows WORD_CHECK only while the value is
                                        // Word_False.
                                        if (fieldNameArray.Length == 1 || fieldNameArray[1] == Constants.Word_False)
                                        {
                                            var isRequire = validate.IsRequired == Constants.ONE || !allFieldRangeText.Contains(fieldNameArray[0] + Constants.WordFieldTagConnector + Constants.Word_True);
                                            info.Value = info.Value == Constants.Word_False ? (isRequire ? Constants.Word_True : string.Empty) : Constants.Word_False;
                                            kvPaires.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.Word_False ? FileVerification.Common.Entities.Constants.WORD_CHECK : FileVerification.Common.Entities.Constants.WORD_UNCHECK);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.Word_False ? FileVerification.Common.Entities.Constants.WORD_CHECK : FileVerification.Common.Entities.Constants.WORD_UNCHECK,
                                                (x, y) =>
                                                {
                                                    string value2 = info.Value == Constants.Word_False ? FileVerification.Common.Entities.Constants.WORD_CHECK : FileVerification.Common.Entities.Constants.WORD_UNCHECK;
                                                    return y = value2;
                                                });

                                            // The flag keeps the Word_True block below from
                                            // toggling the same click a second time.
                                            CheckboxValue = true;
                                        }
                                    }
                                    if (!CheckboxValue && fieldNameArray[0] == validate.WordFieldName)
                                    {
                                        // This mirrors the block above for the Word_True box. A
                                        // repeat click on it gives Word_False when the field is
                                        // required or has no Word_False box, and an empty value
                                        // otherwise.
                                        if (fieldNameArray.Length == 1 || fieldNameArray[1] == Constants.Word_True)
                                        {
                                            var isRequire = validate.IsRequired == Constants.ONE || !allFieldRangeText.Contains(fieldNameArray[0] + Constants.WordFieldTagConnector + Constants.Word_False);
                                            info.Value = info.Value == Constants.Word_True ? (isRequire ? Constants.Word_False : string.Empty) : Constants.Word_True;
                                            kvPaires.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.Word_True ? FileVerification.Common.Entities.Constants.WORD_CHECK : FileVerification.Common.Entities.Constants.WORD_UNCHECK);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.Word_True ? FileVerification.Common.Entities.Constants.WORD_CHECK : FileVerification.Common.Entities.Constants.WORD_UNCHECK,
                                                (x, y) =>
                                                {
                                                    string value2 = info.Value == Constants.Word_True ? FileVerification.Common.Entities.Constants.WORD_CHECK : FileVerification.Common.Entities.Constants.WORD_UNCHECK;
                                                    return y = value2;
                                                });

                                            CheckboxValue = true;
                                        }
                                    }
                                    if (fieldNameArray.Length > 1)
                                    {
                                        //处理失效值

                                        if (!CheckboxValue)
                                        {
                                            // For any other option the click selects it, or clears
                                            // it when it is already selected. For example, value
                                            // "2" and a click on F-2 gives "", while a click on
                                            // F-3 gives "3".
                                            if (info.Value != fieldNameArray[1])
                                            {
                                                info.Value = fieldNameArray[1];
                                            }
                                            else
                                            {
                                                info.Value = string.Empty;
                                            }

                                        }

                                        //处理所有兄弟节点
                                        foreach (var item in allFieldRangeText)
                                        {
                                            // The box toggled above already has its entry, so it
                                            // is not rewritten here.
                                            if (CheckboxValue && item == fieldCode) continue;
                                            //处理自己的文本值
                                            if (item == fieldCode.Split(new char[] { '-' })[0])
                                            {
                                                // A plain range whose text is the field name
                                                // receives the clicked option part as its text.
                                                kvPaires.AddOrUpdate(item, fieldNameArray[1]);
                                                StaticObj.WordTextFieldValueCache.AddOrUpdate(item, fieldNameArray[1], (x, y) => { return y = fieldNameArray[1]; });
                                            }
                                            //处理复选框的值
                                            else if (item.Split(new char[] { '-' })[0] == fieldNameArray[0])
                                            {
                                                string content = string.Empty;
                                                // Every sibling box of the same field shows
                                                // WORD_CHECK only when its option part equals the
                                                // new value, so at most one stays checked.
                                                if (item.Split(new char[] { '-' })[1] == info.Value)
                                                {
                                                    content = FileVerification.Common.Entities.Constants.WORD_CHECK;
                                                }
                                                else
                                                {
                                                    content = FileVerification.Common.Entities.Constants.WORD_UNCHECK;
                                                }
                                                kvPaires.AddOrUpdate(item, content);
                                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(item,
                                                    content,
                                                    (x, y) =>
                                                    {
                                                        y = content;
                                                        return y;
                                                    });
                                            }


                                        }
                                    }
                                    //聚合委托
                                    if (!string.IsNullOrEmpty(validate.CommandName))
                                    {
                                        string[] commands = validate.CommandName.Split(new char[] { '|' });
                                        foreach (var command in commands)
                                        {
                                            // The commands run after info.Value has been updated,
                                            // so the invoked methods see the new selection before
                                            // CommandInfoChanged adds its entries.
                                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[] { info.Id, true });
                                        }
                                        CommandInfoChanged(prjFileInfo, validate.WordFieldName, kvPaires);
                                    }
                                    //处理隐藏值
                                    LinkValueChanged(prjFileInfo, fieldNameArray[0], fieldNameArray[1], kvPaires);
                                    //显示编辑所有兄弟节点的值
                                    wordEditView.UpdateWordFieldText(prjFileInfo, kvPaires);
                                    return true;
                                }
                                else
                                {
                                    // The option list is looked up by validate.Type, unlike the
                                    // TYPE_CHECK branch, which uses CheckBoxType.
                                    var doc = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                                    wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, doc, (v, i) =>
                                     {
                                         if (!string.IsNullOrEmpty(v.CommandName))
                                         {
                                             string[] commands = v.CommandName.Split(new char[] { '|' });
                                             foreach (var command in commands)
                                             {
                                                 Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[] { i.Id, true });
                                             }
                                         }

                                         Dictionary<string, string> field_value = new Dictionary<string, string>();
                                         string value = i.Value;
                                         // Only an empty value falls back to the placeholder here;
                                         // a whitespace-only value is written as is.
                                         string wordValue = string.IsNullOrEmpty(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                         field_value.AddOrUpdate(fieldRangeText, wordValue);
                                         // The sibling boxes are the ranges that contain the
                                         // connector and start with the field name. Each one is
                                         // marked checked when its option part equals the captured
                                         // info's value.
                                         foreach (string item in allFieldRangeText.Where(x => x.Contains(Constants.WordFieldTagConnector + "") && x.StartsWith(i.WordFieldName)))
                                         {
                                             string checkboxValue = string.Empty;
                                             if (item.Split(new char[] { '-' })[1] == info.Value)
                                             {
                                                 checkboxValue = FileVerification.Common.Entities.Constants.WORD_CHECK;
                                             }
                                             else
                                             {
                                                 checkboxValue = FileVerification.Common.Entities.Constants.WORD_UNCHECK;
                                             }
                                             field_value.AddOrUpdate(item, checkboxValue);
                                             StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, value, (x, y) => { return y = checkboxValue; });
                                         }

                                         //处理隐藏值
                                         LinkValueChanged(prjFileInfo, i.WordFieldName, value, field_value);

                                         wordEditView.UpdateWordFieldText(prjFileInfo, field_value);
                                         StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue,
                                         (x, y) => { return y = wordValue; });
                                         afterFieldClick();
                                     }));
                                }
                            }
                            else
                            {
                                var doc = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                                wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, doc, (v, i) =>
                                {
                                    // The commands run first, and CommandInfoChanged is given
                                    // jointValueItems before the field's own value is added.
                                    Dictionary<string, string> jointValueItems = new Dictionary<string, string>();
                                    if (!string.IsNullOrEmpty(v.CommandName))
                                    {
                                        string[] commands = v.CommandName.Split(new char[] { '|' });
                                        foreach (var command in commands)
                                        {
                                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[] { info.Id, true });
                                        }
                                        CommandInfoChanged(prjFileInfo, v.WordFieldName, jointValueItems);
                                    }

                                    string wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                    jointValueItems.AddOrUpdate(fieldRangeText, wordValue);
                                    // An appended-info entry for the clicked range is written and
                                    // cached alongside the main value.
                                    var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == (fieldRangeText + Constants.WordFieldTagConnector + Constants.APPENDFIX_INFO_FIELD_NAME)).FirstOrDefault();
                                    if (exInfo != null)
                                    {
                                        jointValueItems.AddOrUpdate(exInfo.WordFieldName, exInfo.Value);
                                        StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => { return y = exInfo.Value; });
                                    }
                                    // When the clicked range text differs from the field name, the
                                    // field-name range receives the same value too, so both places
                                    // show it.
                                    if (fieldRangeText != validate.WordFieldName)
                                    {
                                        jointValueItems.AddOrUpdate(validate.WordFieldName, wordValue);
                                    }

                                    wordEditView.UpdateWordFieldText(prjFileInfo, jointValueItems);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => { return y = wordValue; });
                                    afterFieldClick();
                                }));
                            }
                        }
                        break;
                }

            }

            return false;
        }

        /// <summary>
        /// 该域区特定条件域值是否可以编辑
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="fieldCode"></param>
        /// <param name="validate"></param>
        /// <returns></returns>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            // A field without a LinkID is always editable.
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                // LinkID is either a single Id or a '|' separated list, and any validate entry
                // matching the whole string or one of its tokens counts as linked.
                foreach (var validateInfoLink in prjFileInfo.ValidateList.Where(v => v.Id == validate.LinkID || validate.LinkID.Split('|').Contains(v.Id)).ToList())
                {
                    var leftInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validateInfoLink.Id);
                    // The test is a substring check against LinkValue, and one matching linked
                    // value is enough. For example, LinkValue "A|B" accepts the linked value "B",
                    // and also accepts "A|", since that is a substring too.
                    if (leftInfo != null && !string.IsNullOrEmpty(leftInfo.Value) && validate.LinkValue.Contains(leftInfo.Value))
                    {
                        return true;
                    }
                }

                // No linked item with a matching non-empty value means the field is locked, and
                // this also holds when no linked item exists at all.
                return false;
            }
            return true;
        }
    }
}
