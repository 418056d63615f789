/*
 * Fills shared static caches with the values that a Word-based document editor shows, and handles
 * clicks on fields and table bookmarks in that document. PrepareWordFieldText rebuilds the
 * text-field and checkbox caches from a BidderFileInfo, and PrepareWordTable rebuilds the table
 * cache by calling the table builders at the bottom of the class. FieldClick and TableClick
 * validate a clicked field or bookmark, open a dialog or an inline editor, and write confirmed
 * values back into both the caches and the document through IWordEditViewModelService. Because
 * every method reads and writes the same StaticObj caches, a prepare call discards what earlier
 * calls left in the caches it clears, and later edits overwrite single entries.
 */
namespace FileVerification.WPF.ViewModel.Areas.IxreRa.VmBuss
{
    using Caliburn.Micro;
    using FileVerification.Business.Interface;
    using FileVerification.Common;
    using FileVerification.Common.Entities;
    using FileVerification.EnvironmentUtil.BaseEnv.Areas.IxreRa;
    using FileVerification.Model;
    using FileVerification.WPF.ViewModel.Buss;
    using FileVerification.WPF.ViewModel.Word;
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

    /// <summary>
    /// Specialises the shared Word-editing logic for this area: it overrides field-text
    /// preparation, table preparation, field and table click handling, and the edit-permission
    /// check, and adds static builders for scoring and custom tables.
    /// </summary>
    public class WordEditVmBuss_IxreRa : WordeEditVmBussBase
    {
        /// <summary>
        /// Hands both services to the base class unchanged; this class keeps no state of its own,
        /// only the static caches.
        /// </summary>
        public WordEditVmBuss_IxreRa(Caliburn.Micro.IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        { }

        /// <summary>
        /// Rebuilds the field caches for one project. The ids argument limits the work to the
        /// project items with those Ids; null means every item. Both main caches are cleared even
        /// when ids is given, so a partial call leaves only the status entries plus the selected
        /// items.
        /// </summary>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // The placeholder cache WordTextFieldEmptyValueCache is not cleared here, so
            // placeholders from earlier calls stay until a later AddOrUpdate overwrites them.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();

            // The status text defaults to the normal constant. It switches to the part constant
            // only when an item named 标包类型 has the value "2"; for example, an item with Value "2"
            // gives "名称：" followed by BID_FILE_STATUS_PART.
            var content = "名称：" + Constants.BID_FILE_STATUS_NORMAL;
            if (prjFileInfo.ProjectInfoList.Any(x => x.Name == "标包类型" && x.Value == "2"))
            {
                content = "名称：" + Constants.BID_FILE_STATUS_PART;
            }

            // Added before the item loop, so a later TryAdd with the same key cannot replace it.
            StaticObj.WordTextFieldValueCache.TryAdd(Constants.WORD_BIDDER_STATUS, content);

            IList<ProjectNumberInfo> prepareProjectInfoList;
            // A null ids selects every item; an empty list selects none, so only the status
            // entries get written.
            if (ids == null)
            {
                prepareProjectInfoList = prjFileInfo.ProjectInfoList;
            }
            else
            {
                prepareProjectInfoList = prjFileInfo.ProjectInfoList.Where(x => ids.Contains(x.Id)).ToList();
            }
            foreach (var info in prepareProjectInfoList)
            {
                // This check uses the item's Name, while the entry below is stored under
                // WordFieldName or Code. It therefore only skips items whose name already appears
                // as a key, such as a name equal to a status key.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    // Items with no validation entry of the same Id write nothing to any cache.
                    var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(v => v.Id == info.Id);
                    if (validateInfo != null)
                    {
                        if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // Stores a placeholder "（name）" for the Word field; the click handlers
                            // show it when a value is empty. AddOrUpdate lets the latest
                            // validation name win for a shared field name.
                            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, "（" + validateInfo.Name + "）", (x, y) => y = "（" + validateInfo.Name + "）");
                        }
                        // A plain checkbox item is cached as field-name, a dash and its own value.
                        // For example, WordFieldName "X" with Value "是" gives the key "X-是" with
                        // the value "是".
                        if (validateInfo.IsCheckBox == "1" && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + "-" + info.Value, info.Value);
                        }

                        // For a select field, one checkbox entry is cached for each option that
                        // the item's comma-separated value names. An option matches by its Value
                        // when CheckBoxValueMember is "Value", and by its Idx otherwise.
                        if (validateInfo.Type == "select" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                        {
                            // The first select list whose Type equals the validation's
                            // CheckBoxType supplies the options.
                            var select = prjFileInfo.SelectList.Where(x => x.Type == validateInfo.CheckBoxType).FirstOrDefault();
                            // With no select list matching CheckBoxType, no option is cached.
                            if (select != null)
                            foreach (var opt in select.OptionList)
                            {
                                var field = validateInfo.WordFieldName + "-" + opt.Value;
                                if (!string.IsNullOrEmpty(info.Value))
                                {
                                    // Worked example: info.Value "1,3" with CheckBoxValueMember
                                    // not "Value" and options whose Idx are 1, 2 and 3 caches only
                                    // the options with Idx 1 and 3, keyed "field-" plus each
                                    // option's Value.
                                    if (info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "Value" ? opt.Value : opt.Idx.ToString()))
                                    {
                                        StaticObj.WordCheckBoxValueCache.TryAdd(field, opt.Value);
                                    }
                                }
                            }
                        }

                        var value = info.Value;
                        // The type is compared in lower case. Date, datetime and time values are
                        // reformatted into Chinese-style text with no leading zeros on month and
                        // day; a value that fails DateTime.TryParse stays in its raw form.
                        if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out var dateOut))
                        {
                            value = dateOut.ToString("yyyy年M月d日");
                        }
                        else if (validateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out var dateOutTime))
                        {
                            value = dateOutTime.ToString("yyyy年M月d日-HH时mm分");
                        }
                        else if (validateInfo.Type.ToLower() == "time" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out var dateOutOnlyTime))
                        {
                            value = dateOutOnlyTime.ToString("HH时mm分");
                        }

                        // The text key is WordFieldName when present, otherwise Code, otherwise
                        // the item's Name. TryAdd keeps the first value written for a key, so of
                        // two items sharing a key the first one wins.
                        if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, value);
                        }
                        else
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, value);
                        }
                        // A default-value field always ends up with DefaultValue, whatever the
                        // item holds. It uses the same key choice as above, and AddOrUpdate so
                        // that it replaces the value just added.
                        if (validateInfo.IsInitValueByDefaultValue)
                        {
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (x, y) => y = validateInfo.DefaultValue);
                        }
                    }
                }
            }

            // Builds the qualification summary from the project tables; an empty result is shown
            // as "无". AddOrUpdate means this entry replaces any value an item wrote under the same
            // key in the loop.
            var content1 = Env_IxreRa.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList);
            if (string.IsNullOrEmpty(content1))
            {
                content1 = "无";
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate(Constants.WORD_BIDDER_STATUS3, content1, (x, y) => y = content1);
        }

        /// <summary>
        /// Rebuilds the table cache. With no tableIds (null or empty) it does a full rebuild: the
        /// attachment table, every generic table, the two custom tables replacing same-named
        /// generic ones, then the area tables. With tableIds it rebuilds only the listed tables.
        /// </summary>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // The cache is cleared before the null check, so a null project leaves an empty table
            // cache rather than the old one.
            StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null)
            {
                return;
            }

            if (tableIds == null || tableIds.Count == 0)
            {
                // The attachment table is added first and without a null check, ahead of every
                // other table.
                WordDataTable tb = GetAttachFileTable(prjFileInfo, "");
                StaticObj.WordTableCache.Add(tb);

                foreach (var item in prjFileInfo.ProjectTableList)
                {
                    // Generic tables that the base builder returns as null are left out, and each
                    // kept table gets its conditional-hide flag.
                    var tb2 = WordeEditVmBussBase.GetNormalTable(item, prjFileInfo);
                    if (tb2 != null)
                    {
                        tb2.IsHideTable = LimitVisibleTable(item, prjFileInfo.ProjectInfoList);
                        StaticObj.WordTableCache.Add(tb2);
                    }
                }

                // When a custom part table can be built, the first cached table whose TableName
                // equals the part constant is removed and the custom one is appended, so only one
                // table under that name stays in the cache.
                var tb3 = GetJzsFzzFwfwTable(prjFileInfo, Constants.BID_FILE_STATUS_PART);
                if (tb3 != null)
                {
                    var first = StaticObj.WordTableCache.FirstOrDefault(x => x != null && x.TableName == Constants.BID_FILE_STATUS_PART);
                    if (first != null)
                    {
                        StaticObj.WordTableCache.Remove(first);
                    }
                    StaticObj.WordTableCache.Add(tb3);
                }
                // The same replacement for the normal constant. It runs after the part table, so
                // the normal table ends up last in the cache, before the area tables.
                var tb4 = GetJzsFzzFwfwTable(prjFileInfo, Constants.BID_FILE_STATUS_NORMAL);
                if (tb4 != null)
                {
                    var first = StaticObj.WordTableCache.FirstOrDefault(x => x != null && x.TableName == Constants.BID_FILE_STATUS_NORMAL);
                    if (first != null)
                    {
                        StaticObj.WordTableCache.Remove(first);
                    }
                    StaticObj.WordTableCache.Add(tb4);
                }

                // Area tables are built for all project tables here, because PrepareAreaTables is
                // called without ids.
                PrepareAreaTables(prjFileInfo);
                return;
            }
            // Partial path. A table whose Bookmark contains the part constant uses the custom
            // builder, keyed by its own bookmark, so bookmarks that only start with or include
            // that constant also go there. Every other table uses the generic builder. No
            // attachment table and no normal-table replacement happen on this path.
            foreach (var tb in prjFileInfo.ProjectTableList.Where(x => tableIds != null && tableIds.Contains(x.Id)))
            {
                if (tb.Bookmark.Contains(Constants.BID_FILE_STATUS_PART))
                {
                    var tb2 = GetJzsFzzFwfwTable(prjFileInfo, tb.Bookmark);
                    if (tb2 != null)
                    {
                        var first = StaticObj.WordTableCache.FirstOrDefault(x => x != null && x.TableName == tb.Bookmark);
                        if (first != null)
                        {
                            StaticObj.WordTableCache.Remove(first);
                        }
                        StaticObj.WordTableCache.Add(tb2);
                    }
                }
                else
                {
                    var tb3 = WordeEditVmBussBase.GetNormalTable(tb, prjFileInfo);
                    if (tb3 != null)
                    {
                        tb3.IsHideTable = LimitVisibleTable(tb, prjFileInfo.ProjectInfoList);
                        StaticObj.WordTableCache.Add(tb3);
                    }
                }
            }
            // Passes the ids along so that only the listed tables get their area versions.
            PrepareAreaTables(prjFileInfo, tableIds);
        }

        /// <summary>
        /// Adds the scoring and detail tables chosen by each project table's Pid to the table
        /// cache. Every Pid not listed in the switch produces nothing.
        /// </summary>
        private void PrepareAreaTables(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            IList<ProjectTable> ptbs = null;
            // Null selects every project table. This is the case for the full rebuild in
            // PrepareWordTable.
            if (tableIds == null)
            {
                ptbs = prjFileInfo.ProjectTableList;
            }
            else
            {
                ptbs = prjFileInfo.ProjectTableList.Where(x => tableIds.Contains(x.Id)).ToList();
            }

            #region 生成业主常用的表格
            foreach (var item in ptbs)
            {
                // Each case below either leaves a built table in tb, to be added after the switch,
                // or sets tb to null after adding its table itself.
                WordDataTable tb = new WordDataTable();

                switch (item.Pid)
                {
                    case Constants.BID_FILE_STATUS_CONTROL_META:
                        // GetSjZbPrimaryTable returns a table even when the project has no primary
                        // evaluation items, so this case always reaches the add after the switch.
                        tb = GetSjZbPrimaryTable(prjFileInfo);
                        break;
                    case Constants.BID_FILE_STATUS_TECH_META:
                        // Technical details: rows from TechArticlesList in group DETAIL1, with the
                        // table named DETAIL1 as well.
                        tb = GetIxreRaZbsDateilsTable(prjFileInfo, Constants.BID_FILE_STATUS_TECH_DETAIL1, Constants.BID_FILE_STATUS_TECH_DETAIL1);
                        if (tb == null)
                        {
                            // The detail cases add the table directly and then clear tb, so the
                            // check after the switch does not add it again.
                            break;
                        }
                        tb.IsHideTable = LimitVisibleTable(item, prjFileInfo.ProjectInfoList);
                        StaticObj.WordTableCache.Add(tb);
                        tb = null;
                        break;
                    case Constants.BID_FILE_STATUS_TECH_SWH:
                        // The second technical table is named DETAIL2 but takes its rows from
                        // TechArticlesListSwb filtered by group DETAIL1, so both technical tables
                        // share one row group.
                        tb = GetIxreRaZbsDateilsSwbTable(prjFileInfo, Constants.BID_FILE_STATUS_TECH_DETAIL2, Constants.BID_FILE_STATUS_TECH_DETAIL1);
                        if (tb == null)
                        {
                            break;
                        }
                        tb.IsHideTable = LimitVisibleTable(item, prjFileInfo.ProjectInfoList);
                        StaticObj.WordTableCache.Add(tb);
                        tb = null;
                        break;
                    case Constants.BID_FILE_STATUS_CONTROL_META_DETAIL:
                        // Control details work like the technical details, with name and group
                        // both CONTROL_DETAIL1.
                        tb = GetIxreRaZbsDateilsTable(prjFileInfo, Constants.BID_FILE_STATUS_CONTROL_DETAIL1, Constants.BID_FILE_STATUS_CONTROL_DETAIL1);
                        if (tb == null)
                        {
                            break;
                        }
                        tb.IsHideTable = LimitVisibleTable(item, prjFileInfo.ProjectInfoList);
                        StaticObj.WordTableCache.Add(tb);
                        tb = null;
                        break;
                    case Constants.BID_FILE_STATUS_CONTROL_SWB:
                        // The second control table is named CONTROL_DETAIL2 and reads
                        // TechArticlesListSwb in group CONTROL_DETAIL1.
                        tb = GetIxreRaZbsDateilsSwbTable(prjFileInfo, Constants.BID_FILE_STATUS_CONTROL_DETAIL2, Constants.BID_FILE_STATUS_CONTROL_DETAIL1);
                        if (tb == null)
                        {
                            break;
                        }
                        tb.IsHideTable = LimitVisibleTable(item, prjFileInfo.ProjectInfoList);
                        StaticObj.WordTableCache.Add(tb);
                        tb = null;
                        break;
                    // Both service-range Pids produce no table here.
                    case Constants.BID_FILE_STATUS_FWFW:
                    case Constants.BID_FILE_STATUS_FWFW2:
                        tb = null;
                        break;
                    default:
                        // Generic tables are built in PrepareWordTable, so they are skipped here.
                        tb = null;
                        break;
                }

                // Of the cases above, only CONTROL_META leaves a non-null tb, so only that table
                // is added here.
                if (tb != null)
                {
                    tb.IsHideTable = LimitVisibleTable(item, prjFileInfo.ProjectInfoList);
                    StaticObj.WordTableCache.Add(tb);
                }
            }
            #endregion
        }

        /// <summary>
        /// Handles a click on a Word field. fieldCode identifies the field, fieldRangeText is the
        /// text key under which the new value is cached and written into the document, and
        /// allFieldRangeText lists every field text in the document. It returns true only in three
        /// cases: the qualification dialog, a confirmed select dialog, and a direct checkbox
        /// toggle. The inline editors return false at once and apply their changes later in their
        /// callbacks, each of which ends by calling afterFieldClick.
        /// </summary>
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // Becomes null when T is not ProjectInfoTextViewModel. It is used only inside the
            // callbacks, for command invocation and for looking up companion "日" fields.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;

            if (string.IsNullOrEmpty(fieldCode))
            {
                return false;
            }

            // The qualification summary field bypasses all validation and opens the qualification
            // table dialog. It returns true whatever the dialog result is.
            if (fieldCode == Constants.WORD_BIDDER_STATUS3)
            {
                var win = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                var editInfo = prjFileInfo.GetEditInfo();
                win.Init(editInfo, Constants.BID_FILE_STATUS_ZZ, Constants.WORD_BIDDER_STATUS3, "");
                WindowManager.ShowDialog(win);
                return true;
            }

            // The clicked code is first mapped by FormatHelper.GetSourceFieldCode, then matched
            // against either WordFieldName or Code. A field with no validation entry falls through
            // to return false.
            string code = FormatHelper.GetSourceFieldCode(fieldCode);
            var validate = prjFileInfo.ValidateList.FirstOrDefault(v => v.WordFieldName == code || v.Code == code);
            if (validate != null)
            {
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validate.Id);
                // A validation with IsEnabled "0" cannot be edited.
                if (validate.IsEnabled == "0")
                {
                    return false;
                }

                // A hidden item is only editable when its linked item's value matches LinkValue. A
                // match means the values are equal, or either one appears in the other when split
                // on ',' or '|'. A hidden item with no link but with an XmlNodePath is refused. A
                // hidden item with neither goes on to the normal checks.
                if (info != null && info.IsHide)
                {
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        var infoLink = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == info.LinkID);
                        // Example: LinkValue "A|B" with the linked value "B" passes, since "B" is
                        // one of the split parts. The linked value "C" fails, as does an empty
                        // one, and the warning below names the parts.
                        if (infoLink != null && infoLink.Value != validate.LinkValue && (string.IsNullOrEmpty(infoLink.Value) || (!infoLink.Value.Split(',', '|').Contains(validate.LinkValue) && !validate.LinkValue.Split(',', '|').Contains(infoLink.Value))))
                        {
                            // Empty parts are dropped before joining, so "A||B" is shown as "A,B".
                            var val = string.Join(",", validate.LinkValue.Split(',', '|').Where(x => !string.IsNullOrEmpty(x)));
                            MessageBoxService.Warning("请修改：" + infoLink.Name + " 为（" + val + "）来激活本控件");
                            return false;
                        }
                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        return false;
                    }
                }

                // Applies the LinkID rule from IsFieldCanEdit, which can refuse the edit even for
                // items that are not hidden.
                if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate))
                {
                    return false;
                }

                switch (validate.Type)
                {
                    case "text":
                        {
                            // A text field opens a modal dialog. On OK it writes the item's value,
                            // or the field's placeholder when that value is blank, to the document
                            // and then to the cache. It returns false even after OK.
                            if (info == null) return false;
                            var win = ViewModelExtensions.GetVM<WordTextEditViewModel>(true);
                            win.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                            var ok = WindowManager.ShowDialog(win);
                            if (ok == true)
                            {
                                // GetValueOrDefault gives null when no placeholder was cached for
                                // this field name.
                                var wordValue = string.IsNullOrWhiteSpace(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);

                                afterFieldClick();
                            }
                            return false;
                        }
                    case "number":
                        {
                            // The number editor's callback writes i.Value as it is, with no
                            // placeholder fallback for empty values.
                            wordEditView.ShowEditElement(FieldEditElementType.Number, new WordEditorViewModel(validate, info, null, (v, i) =>
                             {
                                 wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, i.Value);
                                 StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, i.Value, (x, y) => y = i.Value);
                                 afterFieldClick();
                             }));
                            return false;
                        }
                    case "project":
                    case "multiproject":
                        {
                            // Project fields run each '|'-separated command name on the
                            // project-info view model, passing the item Id and true, then let
                            // CommandInfoChanged add any changed fields to d. The final value
                            // falls back to the placeholder when blank.
                            wordEditView.ShowEditElement(FieldEditElementType.Project, new WordEditorViewModel(validate, info, null, (v, i) =>
                            {
                                Dictionary<string, string> d = new Dictionary<string, string>();
                                if (!string.IsNullOrEmpty(validate.CommandName))
                                {
                                    foreach (var cmdItem in validate.CommandName.Split('|'))
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmdItem, null, null, null, new object[] { info.Id, true });
                                    }
                                    CommandInfoChanged(prjFileInfo, validate.WordFieldName, d);
                                }

                                string wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;

                                // A companion field whose WordFieldName is this field's text plus
                                // "日" is written in the same document update. For example, the
                                // range "工期" pulls in the item for "工期日".
                                var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == fieldRangeText + "日");
                                if (exInfo != null)
                                {
                                    // In this branch the cache is updated before the document,
                                    // while the else branch updates the document first.
                                    d.AddOrUpdate(fieldRangeText, wordValue);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);

                                    d.AddOrUpdate(exInfo.WordFieldName, exInfo.Value);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);

                                    wordEditView.UpdateWordFieldText(prjFileInfo, d);
                                }
                                else
                                {
                                    d.AddOrUpdate(fieldRangeText, wordValue);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, d);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                }

                                afterFieldClick();
                            }));
                            return false;
                        }
                    case "date":
                    case "datetime":
                        {
                            // Date fields run the commands like project fields, then write a
                            // formatted value. When the item value is empty the document gets the
                            // "（name）" placeholder, but the text cache is left unchanged.
                            wordEditView.ShowEditElement(FieldEditElementType.Project1, new WordEditorViewModel(validate, info, null, (v, i) =>
                             {
                                 Dictionary<string, string> d = new Dictionary<string, string>();
                                 if (!string.IsNullOrEmpty(validate.CommandName))
                                 {
                                     foreach (var cmdItem in validate.CommandName.Split('|'))
                                     {
                                         Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmdItem, null, null, null, new object[] { info.Id, true });
                                     }
                                     CommandInfoChanged(prjFileInfo, validate.WordFieldName, d);
                                 }
                                 string wordValue = "";
                                 if (!string.IsNullOrEmpty(info.Value))
                                 {
                                     // The format follows the validation handed back by the
                                     // editor: datetime adds hours and minutes after a dash,
                                     // anything else shows the date only.
                                     if (v.Type == "datetime")
                                     {
                                         wordValue = i.Value.ToDateTime().ToString("yyyy年M月d日-HH时mm分");
                                     }
                                     else
                                     {
                                         wordValue = i.Value.ToDateTime().ToString("yyyy年M月d日");
                                     }
                                     StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);

                                     // The first bid-begin field also drives the second one, which
                                     // is set to the same day two years earlier. For example, a
                                     // begin date in year N gives the same month and day in year
                                     // N-2. Both values go into the document in one update.
                                     if (fieldRangeText == Constants.WORD_BID_BEGIN_TIME1)
                                     {
                                         var before = info.Value.ToDateTime().AddYears(-2).ToString("yyyy年M月d日");
                                         StaticObj.WordTextFieldValueCache.AddOrUpdate(Constants.WORD_BID_BEGIN_TIME2, before, (x, y) => y = before);

                                         d.AddOrUpdate(fieldRangeText, wordValue);
                                         d.AddOrUpdate(Constants.WORD_BID_BEGIN_TIME2, before);
                                         wordEditView.UpdateWordFieldText(prjFileInfo, d);
                                    }
                                    else
                                    {
                                        d.AddOrUpdate(fieldRangeText, wordValue);
                                        wordEditView.UpdateWordFieldText(prjFileInfo, d);
                                    }
                                }
                                 else
                                 {
                                     d.AddOrUpdate(fieldRangeText, "（" + validate.Name + "）");
                                     wordEditView.UpdateWordFieldText(prjFileInfo, d);
                                 }

                                 afterFieldClick();
                             }));
                            return false;
                        }
                    // project1 fields are not editable from the document.
                    case "project1":
                        {
                            return false;
                        }
                    case "checkbox":
                        {
                            // The checkbox editor's options come from the select list whose Type
                            // equals CheckBoxType. Its callback updates the document only, not the
                            // text cache.
                            var si = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.CheckBoxType);
                            wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, si, (v, i) =>
                            {
                                ConcurrentDictionary<string, string> d = new ConcurrentDictionary<string, string>();
                                string wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;

                                d.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                wordEditView.UpdateWordFieldText(prjFileInfo, d);

                                afterFieldClick();
                            }));
                            return false;
                        }
                    case "select":
                        {
                            // The select dialog edits only the first item bound to this Word
                            // field. After OK the whole field cache is rebuilt and, for a Word
                            // document, every field is refreshed. The rebuild must come first,
                            // because UpdateAllWord reads those caches.
                            var prjInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == validate.WordFieldName);
                            var infoList = new ThreadSafeObservableCollection<ProjectNumberInfo> { prjInfo };
                            var win = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                            win.Init(prjInfo.Name, infoList);
                            if (WindowManager.ShowDialog(win) != true)
                            {
                                return false;
                            }
                            PrepareWordFieldText(prjFileInfo);
                            if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                            {
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            }
                            return true;
                        }
                    default:
                        {
                            // Default types split three ways: a checkbox group member (the code
                            // contains "-"), a checkbox field without a dash (radio editor), and
                            // any other field (radio editor with companion fields).
                            if (validate.IsCheckBox == "1")
                            {
                                // A dashed code is read as field name, then option: values[0] is
                                // the field and values[1] the clicked option or mark.
                                if (fieldCode.Contains(@"-"))
                                {
                                    string currentValue = string.Empty;
                                    var values = fieldCode.Split(new[] { '-' });

                                    bool isHasSameValue = false;
                                    Dictionary<string, string> dict = new Dictionary<string, string>();
                                    // Clicking the check mark toggles the stored value. WORD_CHECK
                                    // becomes WORD_UNCHECK, or becomes empty when the field is
                                    // optional and the document has a "field-（未选择）" range. Any
                                    // other value becomes WORD_CHECK. Example: optional, value
                                    // WORD_CHECK, and the document has "X-（未选择）": the value
                                    // becomes "" and the clicked range shows WORD_UNCHECK.
                                    if (values[0] == validate.WordFieldName && (values.Length == 1 || values[1] == Constants.WORD_CHECK))
                                    {
                                        var b = validate.IsRequired == "1" || !allFieldRangeText.Contains(values[0] + "-（未选择）");
                                        info.Value = info.Value == Constants.WORD_CHECK ? (b ? Constants.WORD_UNCHECK : "") : Constants.WORD_CHECK;
                                        dict.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);

                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => y = info.Value == Constants.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        isHasSameValue = true;
                                    }
                                    else if (values[0] == validate.WordFieldName && (values.Length == 1 || values[1] == Constants.WORD_UNCHECK))
                                    {
                                        var b = validate.IsRequired == "1" || !allFieldRangeText.Contains(values[0] + "-（选中）");
                                        info.Value = info.Value == Constants.WORD_UNCHECK ? (b ? Constants.WORD_CHECK : "") : Constants.WORD_UNCHECK;
                                        dict.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);

                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => y = info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        isHasSameValue = true;
                                    }

                                    // For any other option the click selects that option, or
                                    // clears the value if it was already selected. Example: value
                                    // "A", then a click on "X-B" gives "B", and a second click on
                                    // "X-B" gives "".
                                    if (values.Length > 1)
                                    {
                                        if (!isHasSameValue)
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
                                        // Every range in the same group is then brought in line
                                        // with the new value. The bare field name gets the value
                                        // in the text cache, and each "field-option" range gets
                                        // WORD_CHECK when its option equals the value,
                                        // WORD_UNCHECK otherwise. After a mark toggle the clicked
                                        // range is skipped, since it is already set above.
                                        foreach (var item in allFieldRangeText)
                                        {
                                            if (isHasSameValue && item == fieldCode)
                                            {
                                                continue;
                                            }

                                            if (item == fieldCode.Split('-')[0])
                                            {
                                                dict.AddOrUpdate(item, info.Value);
                                                StaticObj.WordTextFieldValueCache.AddOrUpdate(item, info.Value, (x, y) => y = info.Value);
                                                continue;
                                            }

                                            if (item.Split('-')[0] == values[0])
                                            {
                                                // Items reaching here contain a dash, because a bare
                                                // field name was handled by the check above, so
                                                // index 1 exists.
                                                if (item.Split('-')[1] == info.Value)
                                                {
                                                    currentValue = Constants.WORD_CHECK;
                                                }
                                                else
                                                {
                                                    currentValue = Constants.WORD_UNCHECK;
                                                }
                                                dict.AddOrUpdate(item, currentValue);
                                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, currentValue, (x, y) => y = currentValue);
                                                continue;
                                            }
                                        }
                                    }

                                    // Commands run after the value change so they see the new
                                    // value. CommandInfoChanged then adds whatever fields they
                                    // changed to the same batch.
                                    if (!string.IsNullOrEmpty(validate.CommandName))
                                    {
                                        foreach (var cmdItem in validate.CommandName.Split('|'))
                                        {
                                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmdItem, null, null, null, new object[] { info.Id, true });
                                        }
                                        CommandInfoChanged(prjFileInfo, validate.WordFieldName, dict);
                                    }

                                    // LinkValueChanged receives the field name and the clicked
                                    // option, and can add dependent fields to the batch before it
                                    // is written.
                                    LinkValueChanged(prjFileInfo, values[0], values[1], dict);

                                    // For the WORD_CHECK6 field, every range containing
                                    // Global.ORG_REGISTNUM is reset to that key's placeholder, or
                                    // to WORD_UNCHECK when no placeholder is cached.
                                    if (validate.WordFieldName == Constants.WORD_CHECK6 || fieldCode.Split('-')[0] == Constants.WORD_CHECK6)
                                    {
                                        foreach (var item in allFieldRangeText)
                                        {
                                            if (item.Contains(Global.ORG_REGISTNUM))
                                            {
                                                currentValue = Constants.WORD_UNCHECK;
                                                if (StaticObj.WordTextFieldEmptyValueCache.ContainsKey(Global.ORG_REGISTNUM))
                                                {
                                                    currentValue = StaticObj.WordTextFieldEmptyValueCache[Global.ORG_REGISTNUM];
                                                }
                                                dict.AddOrUpdate(item, currentValue);
                                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, currentValue, (x, y) => y = currentValue);
                                            }
                                        }
                                    }
                                    // All collected changes go into the document in one update,
                                    // and the method returns true.
                                    wordEditView.UpdateWordFieldText(prjFileInfo, dict);

                                    return true;
                                }
                                else
                                {
                                    // Without a dash, a checkbox field opens a radio group whose
                                    // options come from the select list with Type equal to
                                    // validate.Type, not CheckBoxType. Its callback runs the
                                    // commands but does not call CommandInfoChanged.
                                    var si = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                                    wordEditView.ShowEditElement(FieldEditElementType.RadioGroup, new WordEditorViewModel(validate, info, si, (v, i) =>
                                    {
                                        if (!string.IsNullOrEmpty(v.CommandName))
                                        {
                                            foreach (var cmdItem in v.CommandName.Split('|'))
                                            {
                                                Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmdItem, null, null, null, new object[] { i.Id, true });
                                            }
                                        }
                                        Dictionary<string, string> d = new Dictionary<string, string>();
                                        string selectedValue = i.Value;
                                        // Only null or empty values fall back to the placeholder
                                        // here; a whitespace value is written as it is.
                                        string wordValue = string.IsNullOrEmpty(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;

                                        d.AddOrUpdate(fieldRangeText, wordValue);
                                        // Every dashed range whose text starts with the field name
                                        // is re-marked.
                                        foreach (var item in allFieldRangeText.Where(x => x.Contains("-") && x.StartsWith(i.WordFieldName)))
                                        {
                                            string checkboxValue;
                                            // Each option is compared with info.Value, so the mark
                                            // follows the item object's current value.
                                            if (item.Split('-')[1] == info.Value)
                                            {
                                                checkboxValue = Constants.WORD_CHECK;
                                            }
                                            else
                                            {
                                                checkboxValue = Constants.WORD_UNCHECK;
                                            }
                                            d.AddOrUpdate(item, checkboxValue);
                                            // The cache takes the check or uncheck mark, whether or not the key is new.
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, checkboxValue, (x, y) => y = checkboxValue);
                                        }

                                        // Link changes are added before the single document
                                        // update, and the text cache is updated afterwards.
                                        LinkValueChanged(prjFileInfo, i.WordFieldName, selectedValue, d);
                                        wordEditView.UpdateWordFieldText(prjFileInfo, d);
                                        StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);

                                        afterFieldClick();
                                    })
                                    );
                                    return false;
                                }
                            }
                            else
                            {
                                // Every other field type uses the radio group editor. Its callback
                                // also writes the companion "日" field, and it writes the
                                // validation's own Word field name when that differs from the
                                // clicked range text.
                                var si = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                                wordEditView.ShowEditElement(FieldEditElementType.RadioGroup, new WordEditorViewModel(validate, info, si, (v, i) =>
                                 {
                                     Dictionary<string, string> d = new Dictionary<string, string>();
                                     if (!string.IsNullOrEmpty(validate.CommandName))
                                     {
                                         foreach (var cmdItem in validate.CommandName.Split('|'))
                                         {
                                             Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmdItem, null, null, null, new object[] { info.Id, true });
                                         }
                                         CommandInfoChanged(prjFileInfo, validate.WordFieldName, d);
                                     }

                                     string wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;

                                     d.AddOrUpdate(fieldRangeText, wordValue);
                                     var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == fieldRangeText + "日");
                                     if (exInfo != null)
                                     {
                                         d.AddOrUpdate(exInfo.WordFieldName, exInfo.Value);
                                         StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);
                                     }
                                     if (fieldRangeText != validate.WordFieldName)
                                     {
                                         d.AddOrUpdate(validate.WordFieldName, wordValue);
                                     }
                                     wordEditView.UpdateWordFieldText(prjFileInfo, d);
                                     StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);

                                     afterFieldClick();
                                 })
                                );
                                return false;
                            }
                        }
                }
            }
            // Reached only when no validation matches the clicked code.
            return false;
        }

        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            // 判断是否能编辑
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                // LinkID may name one validation or several separated by '|'; a validation is
                // included when its Id equals the whole string or one of its parts.
                var validates = prjFileInfo.ValidateList.Where(v => v.Id == validate.LinkID || validate.LinkID.Split('|').Contains(v.Id)).ToList();
                foreach (var validateInfoLink in validates)
                {
                    var source = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validateInfoLink.Id);
                    if (source != null)
                    {
                        if (!string.IsNullOrEmpty(source.Value))
                        {
                            // The check is a plain substring test in either direction. For
                            // example, LinkValue "1,2" with the source "2" passes because "1,2"
                            // contains "2". If no linked item has a non-empty matching value, the
                            // method returns false below.
                            if (validate.LinkValue.Contains(source.Value) || source.Value.Contains(validate.LinkValue))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handles a click on a table bookmark and returns true only when the opened dialog was
        /// confirmed, in which case the editor reloads its edit info. Disabled or unknown tables,
        /// and the meta bookmark, return false without a dialog.
        /// </summary>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            if (bookMarkName == "bid_file_meta")
            {
                return false;
            }

            bool? dialogOk;
            if (bookMarkName == Constants.WORD_ATTACH_PRJ_SOURCE)
            {
                // The attachment bookmark skips the table-validation lookup and opens the upload
                // dialog for the template type.
                var win3 = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                dialogOk = WindowManager.ShowDialog(win3);
            }
            else
            {
                // Anything after the first dash is dropped, so "tbl-2" is looked up as "tbl".
                bookMarkName = bookMarkName.Contains("-") ? bookMarkName.Split(new[] { "-" }, StringSplitOptions.None)[0] : bookMarkName;

                // The table validation is searched by WordMark, then BookMark, then Name; the
                // first match in that order wins.
                var tb = prjFileInfo.TableValidateList.FirstOrDefault(t => t.WordMark == bookMarkName);
                if (tb == null)
                {
                    tb = prjFileInfo.TableValidateList.FirstOrDefault(t => t.BookMark == bookMarkName);
                }
                if (tb == null)
                {
                    tb = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName);
                }
                if (tb == null || tb.IsEnabled == "0")
                {
                    return false;
                }
                // Created before the switch; only the qualification and default cases use it.
                var win = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                var editInfo = prjFileInfo.GetEditInfo();
                switch (bookMarkName)
                {
                    case Constants.BID_FILE_STATUS_ZZ:
                        win.Init(editInfo, Constants.BID_FILE_STATUS_ZZ, Constants.WORD_BIDDER_STATUS3, "");
                        dialogOk = WindowManager.ShowDialog(win);
                        break;
                    case Constants.BID_FILE_STATUS_TECH_DETAIL1:
                    case Constants.BID_FILE_STATUS_CONTROL_DETAIL1:
                    case Constants.BID_FILE_STATUS_EVALUATE:
                        // The evaluate-style bookmarks, the two detail-2 bookmarks included, open
                        // the evaluation table editor with the bookmark and the validation's
                        // parent and own Ids.
                        var win8 = ViewModelExtensions.GetVM<WordEvaluateTableViewModel>(false);
                        win8.Init(bookMarkName, tb.PId, tb.Id);
                        dialogOk = WindowManager.ShowDialog(win8);
                        break;
                    case Constants.BID_FILE_STATUS_TECH_DETAIL2:
                    case Constants.BID_FILE_STATUS_CONTROL_DETAIL2:
                        var win9 = ViewModelExtensions.GetVM<WordEvaluateTableViewModel>(false);
                        win9.Init(bookMarkName, tb.PId, tb.Id);
                        dialogOk = WindowManager.ShowDialog(win9);
                        break;
                    case Constants.BID_FILE_STATUS_PART:
                        // The part and normal bookmarks open the custom table editor in a fixed
                        // 900 by 556 window, on tabs FWFW and FWFW2 respectively.
                        var winc = VmBussFactory.CreateCustTableViewModel(prjFileInfo.TemplateFileType);
                        winc.Init(editInfo, new Model.ProjectInfoTabParam
                        {
                            TabId = Constants.BID_FILE_STATUS_FWFW,
                            TabName = Constants.BID_FILE_STATUS_PART
                        });
                        dialogOk = EmptyWindowViewModel.ShowDialog(winc, 900, 556);
                        break;
                    case Constants.BID_FILE_STATUS_NORMAL:
                        var winb = VmBussFactory.CreateCustTableViewModel(prjFileInfo.TemplateFileType);
                        winb.Init(editInfo, new Model.ProjectInfoTabParam
                        {
                            TabId = Constants.BID_FILE_STATUS_FWFW2,
                            TabName = Constants.BID_FILE_STATUS_NORMAL
                        });
                        dialogOk = EmptyWindowViewModel.ShowDialog(winb, 900, 556);
                        break;
                    default:
                        win.Init(editInfo, tb.Name, tb.PId, tb.Id);
                        dialogOk = WindowManager.ShowDialog(win);
                        break;
                }
            }
            // The edit info is reloaded only after a confirmed dialog; cancelling leaves the
            // editor untouched.
            if (dialogOk == true)
            {
                wordEditView.ReloadEditInfo();
            }
            return dialogOk == true;
        }

        /// <summary>
        /// 是否有条件显示
        /// </summary>
        public bool LimitVisibleTable(ProjectTable tb, ThreadSafeObservableCollection<ProjectNumberInfo> projectInfoList)
        {
            // Hides the tables "sjgz1" and "sjgz2" whenever the item "bzlx" does not hold "1";
            // every other table stays visible.
            bool isHide = false;
            if (tb.Id == "sjgz1")
            {
                if (projectInfoList.FirstOrDefault(x => x.Id == "bzlx").Value != "1")
                {
                    isHide = true;
                }
            }
            if (tb.Id == "sjgz2")
            {
                if (projectInfoList.FirstOrDefault(x => x.Id == "bzlx").Value != "1")
                {
                    isHide = true;
                }
            }

            return isHide;
        }

        #region 设计资质

        /// <summary>
        /// Builds the three-column primary scoring table from PrimaryEvaluateInfoList: a header row
        /// at index 1, then one row per item. Cells in the Content and PSYS columns are merged
        /// across rows that share a value.
        /// </summary>
        public static WordDataTable GetSjZbPrimaryTable(BidderFileInfo prjinfo)
        {
            var stList = prjinfo.PrimaryEvaluateInfoList;
            var name = Constants.BID_FILE_STATUS_CONTROL_META;
            var tb2 = new WordDataTable();
            tb2.MarkName = name;
            int row1 = 1;
            tb2.TableName = name;
            // Column widths are indexed by column number minus one.
            var widths = new float[] { 150f, 100f, 500f };
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "Content", "项目名称" },
                { "TitleNum", "评分项号" },
                { "PSYS", "评审要素" }
            };
            tb2.CellCount = 3;
            var tr2 = new Row();
            var cell2 = new Cell();
            int col2 = 1;
            foreach (var kv in dic)
            {
                // Header cells take the dictionary key, such as "Content", as their value, not the
                // Chinese label.
                cell2 = new Cell
                {
                    RowIndex = row1,
                    ColIndex = col2,
                    OriginalValue = kv.Key,
                    Style =
                    {
                        HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter,
                        VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter,
                        Width = widths[col2 - 1]
                    }
                };
                tr2.Cells.Add(cell2);

                col2++;
            }
            tr2.IsHeader = true;
            // Recomputed from the header loop, which gives 3 again.
            tb2.CellCount = col2 - 1;
            row1++;
            tb2.Rows.Add(tr2);

            // A null list yields a table with only the header row.
            if (stList != null)
            {
                int idx = 1;
                foreach (var item in stList)
                {
                    col2 = 1;
                    tr2 = new Row();

                    int star_idx = row1;

                    var s1 = 0;
                    var s2 = 0;
                    // Holds for every item, since idx starts at 1 and goes up once per item.
                    if (idx <= stList.Count())
                    {
                        // s1 is -1 when another item with the same Content satisfies
                        // item.Idx.SortIdxCompare(x.Idx). Otherwise it is one plus the number of
                        // same-Content items for which x.Idx.SortIdxCompare(item.Idx) holds.
                        if (stList.Any(x => x.Content == item.Content && x.Idx != item.Idx && item.Idx.SortIdxCompare(x.Idx)))
                        {
                            s1 = -1;
                        }
                        else
                        {
                            s1 = stList.Count(x => x.Content == item.Content && x.Idx != item.Idx && x.Idx.SortIdxCompare(item.Idx)) + 1;
                        }

                        // s2 compares Idx as integers. Example: three items with the same PSYS and
                        // Idx 1, 2 and 3 give item 1 the value s2 = 3, and items 2 and 3 the value
                        // -1. Matching items are counted wherever they sit in the list, not only
                        // when adjacent.
                        if (stList.Any(x => x.PSYS == item.PSYS && x.Idx != item.Idx && int.Parse(x.Idx) < int.Parse(item.Idx)))
                        {
                            s2 = -1;
                        }
                        else
                        {
                            s2 = stList.Count(x => x.PSYS == item.PSYS && x.Idx != item.Idx && int.Parse(x.Idx) > int.Parse(item.Idx)) + 1;
                        }
                    }

                    Dictionary<string, string> dic2 = new Dictionary<string, string>
                    {
                        { "Content", item.Content },
                        { "TitleNum", item.TitleNum },
                        { "PSYS", item.PSYS }
                    };
                    foreach (var kv in dic2)
                    {
                        cell2 = new Cell
                        {
                            RowIndex = star_idx,
                            ColIndex = col2,
                            OriginalValue = kv.Value,
                            Style =
                            {
                                Width = widths[col2 - 1]
                            }
                        };
                        // The column advances before the skip test, so a skipped merged cell still
                        // keeps the later cells in their columns.
                        col2++;

                        switch (kv.Key)
                        {
                            case "Content":
                                // The span stored is s1 - 1. A value of -1 becomes -2 and the cell
                                // is left out, 3 becomes 2, and 1 becomes 0.
                                cell2.RowSpan = s1 - 1;
                                if (cell2.RowSpan == -2)
                                {
                                    continue;
                                }
                                break;
                            case "PSYS":
                                cell2.RowSpan = s2 - 1;
                                if (cell2.RowSpan == -2)
                                {
                                    continue;
                                }
                                break;
                            default:
                                break;
                        }
                        // PSYS cells are left-aligned and all other cells centred.
                        cell2.Style.HorizontalAlignment = (kv.Key == "PSYS" || kv.Key == "评审内容明细") ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell2.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        tr2.Cells.Add(cell2);
                    }
                    row1++;
                    idx++;
                    tb2.Rows.Add(tr2);
                }
            }
            return tb2;
        }

        #endregion 设计资质

        /// <summary>
        /// Builds a six-column scoring table from TechArticlesListSwb, restricted to one group and
        /// named by the first argument. Header cells hold the dictionary keys. Row spans come from
        /// WordDataTable.GetMergeRowSpan, where -1 means the cell is covered by one above and is
        /// left out.
        /// </summary>
        public static WordDataTable GetIxreRaZbsDateilsSwbTable(BidderFileInfo prjinfo, string name, string group)
        {
            List<TechReviewArticles> tralstswb = prjinfo.TechArticlesListSwb.Where(x => x.Group == group).ToList();
            var tb = new WordDataTable();
            tb.MarkName = name;
            int row = 1;
            tb.TableName = name;
            var widths = new float[] { 100f, 80f, 150f, 300f, 100f, 100f };
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "Content", "项目名称" },
                { "TitleNum", "评分项号" },
                { "PSYS", "配套标准分" },
                { "Title", "评分项" },
                { "PsysMinScore", "双随机  评分值" },
                { "PsysMaxScore", "专家评分值" }
            };
            tb.CellCount = 6;
            var tr = new Row();
            var c = new Cell();
            int col = 1;
            foreach (var kv in dic)
            {
                c = new Cell();
                c.RowIndex = row;
                c.ColIndex = col;
                c.OriginalValue = kv.Key;
                c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                c.Style.Width = widths[col - 1];
                tr.Cells.Add(c);

                col++;
            }
            tr.IsHeader = true;
            // The column count equals the six header keys.
            tb.CellCount = dic.Count;
            row++;
            tb.Rows.Add(tr);


            if (tralstswb != null)
            {
                int idx = 1;
                foreach (var item in tralstswb)
                {
                    col = 1;
                    tr = new Row();

                    int star_idx = row;
                    // The project-name column merges on Content alone, while the PSYS column
                    // merges only on rows that match in both Content and PSYS.
                    var s1 = WordDataTable.GetMergeRowSpan(tralstswb, item, new string[] { "Content" });
                    var s2 = WordDataTable.GetMergeRowSpan(tralstswb, item, new string[] { "Content", "PSYS" });

                    // The Content column shows the item's Name, while merging above is decided by
                    // the Content field.
                    Dictionary<string, string> dic2 = new Dictionary<string, string>
                    {
                        { "Content", item.Name },
                        { "TitleNum", item.TitleNum },
                        { "PSYS", item.PSYS },
                        { "Title", item.Title },
                        { "PsysMinScore", item.PsysMinScore },
                        { "PsysMaxScore", item.PsysMaxScore }
                    };
                    foreach (var kv in dic2)
                    {
                        c = new Cell();
                        c.RowIndex = star_idx;
                        c.ColIndex = col;
                        c.OriginalValue = kv.Value;
                        c.Style.Width = widths[col - 1];
                        col++;

                        switch (kv.Key)
                        {
                            case "Content":
                                // As in the primary table, the column number has already advanced,
                                // so cells after a merged one keep their positions.
                                if (s1 == -1) continue;
                                c.RowSpan = s1;
                                break;
                            case "PSYS":
                                if (s2 == -1) continue;
                                c.RowSpan = s2;
                                break;
                            default:
                                break;
                        }
                        // Only the Title column is left-aligned.
                        c.Style.HorizontalAlignment = kv.Key == "Title" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        tr.Cells.Add(c);
                    }
                    row++;
                    idx++;
                    tb.Rows.Add(tr);
                }
            }
            return tb;
        }

        /// <summary>
        /// Builds the detail scoring table from TechArticlesList for one group. It has a sub-item
        /// column under the empty key "" and a standard column under the key "PSYS", which holds
        /// the item's Title. When an item has no PSYS, its Title cell slides into the sub-item
        /// column.
        /// </summary>
        public static WordDataTable GetIxreRaZbsDateilsTable(BidderFileInfo prjinfo, string name, string group)
        {
            List<TechReviewArticles> tralsts = prjinfo.TechArticlesList.Where(x => x.Group == group).ToList();
            var tb = new WordDataTable();
            tb.MarkName = name;
            int row = 1;
            tb.TableName = name;
            var widths = new float[] { 100f, 60f, 200f, 250f, 100f, 100f };
            Dictionary<string, string> dic = new Dictionary<string, string>
            {
                { "Content", "项目名称" },
                { "TitleNum", "评分项号" },
                { "", "子项名称" },
                { "PSYS", "配套标准" },
                { "PsysMinScore", "双随机  评分值" },
                { "PsysMaxScore", "专家评分值" }
            };
            tb.CellCount = 6;
            var tr = new Row();
            var c = new Cell();
            int col = 1;
            foreach (var kv in dic)
            {
                c = new Cell();
                c.RowIndex = row;
                c.ColIndex = col;
                // The empty-key header is skipped before col advances. In the trace Content is 1
                // and TitleNum is 2, then "PSYS" is given ColIndex 3, moves col to 4 for a width
                // of 250, and ends at 5. So the header row has five cells, while CellCount is
                // still 6.
                if (string.IsNullOrEmpty(kv.Key)) continue;
                {
                    if (kv.Key == "PSYS")
                    {
                        c.ColSpan = 1;
                        col++;
                    }
                    c.OriginalValue = kv.Key;
                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    c.Style.Width = widths[col - 1];
                    tr.Cells.Add(c);
                    col++;
                }
            }
            tr.IsHeader = true;
            tb.CellCount = dic.Count;
            row++;
            tb.Rows.Add(tr);

            // The builder-type item decides both which rows are dropped and how the large-key
            // titles read.
            ProjectNumberInfo prj = prjinfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == Constants.WORD_BUILDER_TYPE);
            if (tralsts != null)
            {
                // For the GET_AWORD build type, rows titled with the BACREG tech-manager constant
                // are left out of the table.
                if (prj.Value == Constants.WORD_BUILD_TYPE_GET_AWORD_PTROJECT)
                {
                    tralsts = tralsts.Where(x => x.Title != Constants.BID_BUILD_BACREG_TECH_MGR).ToList();
                }
                int idx = 1;
                foreach (var item in tralsts)
                {
                    // Large-key rows get their Title set to one of two constants: the CE text for
                    // the sale build type, the BID text otherwise.
                    if (item.FieldCode == Constants.BID_FILE_STATUS_TECH_LARGE_KEY)
                    {
                        if (prj.Value == Constants.WORD_BUILD_TYPE_SALE)
                        {
                            item.Title = Constants.BID_BUILD_FILE_CE_VERY_KEY;
                        }
                        else
                        {
                            item.Title = Constants.BID_BUILD_FILE_BID_VERY_KEY;
                        }
                    }
                    col = 1;
                    tr = new Row();

                    int star_idx = row;
                    // Three spans are used: s1 merges Content, s3 merges Content with PSYS, and s2
                    // merges TitleNum.
                    var s1 = WordDataTable.GetMergeRowSpan(tralsts, item, new string[] { "Content" });
                    var s3 = WordDataTable.GetMergeRowSpan(tralsts, item, new string[] { "Content", "PSYS" });
                    var s2 = WordDataTable.GetMergeRowSpan(tralsts, item, new string[] { "TitleNum" });

                    // The key "" carries item.PSYS, the sub-item value, and the key "PSYS" carries
                    // item.Title.
                    Dictionary<string, string> dic2 = new Dictionary<string, string>
                    {
                        { "Content", item.Name },
                        { "TitleNum", item.TitleNum },
                        { "", item.PSYS },
                        { "PSYS", item.Title },
                        { "PsysMinScore", item.PsysMinScore },
                        { "PsysMaxScore", item.PsysMaxScore }
                    };
                    foreach (var kv in dic2)
                    {
                        c = new Cell();
                        c.RowIndex = star_idx;
                        c.ColIndex = col;
                        c.OriginalValue = kv.Value;
                        c.Style.Width = widths[col - 1];
                        // The only cell dropped here is the sub-item cell when PSYS is empty. In
                        // that case col stays at 3, and the Title cell takes ColIndex 3 and width
                        // 200 before col jumps twice to 5. With a PSYS value, the sub-item cell
                        // sits at 3 and the Title cell at 4.
                        if (!string.IsNullOrEmpty(kv.Key) || !string.IsNullOrEmpty(kv.Value))
                        {
                            if (kv.Key == "PSYS")
                            {
                                if (string.IsNullOrEmpty(item.PSYS))
                                {
                                    c.ColSpan = 1;
                                    col++;
                                }
                            }
                            col++;
                            switch (kv.Key)
                            {
                                case "Content":
                                    if (s1 == -1) continue;
                                    c.RowSpan = s1;
                                    break;
                                case "TitleNum":
                                    if (s2 == -1) continue;
                                    c.RowSpan = s2;
                                    break;
                                default:
                                    // A non-empty cell whose value equals the item's PSYS uses the
                                    // Content-plus-PSYS span; other cells get no span.
                                    if (kv.Value == item.PSYS && kv.Value != "")
                                    {
                                        if (s3 == -1) continue;
                                        c.RowSpan = s3;
                                    }
                                    break;
                            }
                            // No key in this table is "Title", so every data cell comes out
                            // centred.
                            c.Style.HorizontalAlignment = kv.Key == "Title" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                            c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                            tr.Cells.Add(c);
                        }
                    }
                    idx++;
                    row++;
                    tb.Rows.Add(tr);
                }
            }
            return tb;
        }

        /// <summary>
        /// Builds a custom table from the project table whose Bookmark equals the given one, and
        /// returns null when there is none. It is named by the table's Name and marked by WordMark
        /// when set. Columns are the TabColumns whose validation exists and is not hidden from Word
        /// tables.
        /// </summary>
        public static WordDataTable GetJzsFzzFwfwTable(BidderFileInfo bidderFile, string bookMark)
        {
            var prjSource = bidderFile.ProjectTableList.FirstOrDefault(x => x.Bookmark == bookMark);
            if (prjSource == null)
            {
                return null;
            }

            var tb = new WordDataTable();
            tb.MarkName = prjSource.Name;
            if (!string.IsNullOrEmpty(prjSource.WordMark))
            {
                tb.MarkName = prjSource.WordMark;
            }
            tb.TableName = prjSource.Name;

            var tr = new Row();
            var c = new Cell();
            int col = 1;
            int row = 1;

            var widths = new Dictionary<string, float>();
            var c1s = new List<Cell>();
            var ds = prjSource.TabColumns.Where(x => bidderFile.ValidateList.Any(v => v.Id == x.Id && v.IsShowInWordTable != "0")).ToArray();
            // The column count equals the number of shown columns.
            tb.CellCount = ds.Length;
            foreach (var item in ds)
            {
                c = new Cell();
                c.RowIndex = row;
                c.ColIndex = col;
                c.OriginalValue = item.Name;
                c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // Each column's width is converted with ToInt and remembered by column Id, so data
                // cells can take the width of their column.
                var w = item.Width.ToInt();
                c.Style.Width = w;
                widths.Add(item.Id, w);

                tr.Cells.Add(c);
                // The header cells are kept so that the blank rows below can copy their column
                // layout.
                c1s.Add(c);
                col++;
            }

            tb.Rows.Add(tr);
            row++;

            // A table with rows merges its 序号 cells. A table with no rows gets three empty
            // placeholder rows.
            if (prjSource.TabRows != null && prjSource.TabRows.Count > 0)
            {
                foreach (var item in prjSource.TabRows)
                {
                    col = 1;
                    tr = new Row();

                    var s1 = 0;
                    // Data rows start at 2 and end at Count + 1, so this holds for every row.
                    if (row <= prjSource.TabRows.Count() + 1)
                    {
                        // The type value is read as a leading character plus a number. Among rows
                        // with the same 序号 and the same first character, the one with the smallest
                        // number spans all of them and the rest are skipped. Example: "A1", "A2"
                        // and "A3" give A1 the span 3 and A2 and A3 the value -1.
                        var idx = item.TabRows.FirstOrDefault(y => y.Value.Name == Constants.BID_FILE_STATUS_FWFW_TYPE).Value.Value;
                        if (prjSource.TabRows.Any(x => x.TabRows.FirstOrDefault(y => y.Value.Name == "序号").Value.Value == item.TabRows.FirstOrDefault(y => y.Value.Name == "序号").Value.Value && x.TabRows.FirstOrDefault(y => y.Value.Name == Constants.BID_FILE_STATUS_FWFW_TYPE).Value.Value[0] == idx[0] && int.Parse(x.TabRows.FirstOrDefault(y => y.Value.Name == Constants.BID_FILE_STATUS_FWFW_TYPE).Value.Value.Substring(1)) < int.Parse(idx.Substring(1))))
                        {
                            s1 = -1;
                        }
                        else
                        {
                            s1 = prjSource.TabRows.Count(x => x.TabRows.FirstOrDefault(y => y.Value.Name == "序号").Value.Value == item.TabRows.FirstOrDefault(y => y.Value.Name == "序号").Value.Value && x.TabRows.FirstOrDefault(y => y.Value.Name == Constants.BID_FILE_STATUS_FWFW_TYPE).Value.Value[0] == idx[0] && int.Parse(x.TabRows.FirstOrDefault(y => y.Value.Name == Constants.BID_FILE_STATUS_FWFW_TYPE).Value.Value.Substring(1)) > int.Parse(idx.Substring(1)));
                        }
                    }
                    foreach (var cell in item.TabRows)
                    {
                        var cellInfo = cell.Value;
                        var info = bidderFile.ValidateList.FirstOrDefault(v => v.Id == cellInfo.Id);

                        // Cells without a validation, or marked hidden from Word tables, are
                        // dropped just like their header columns.
                        if (info == null || info.IsShowInWordTable == "0")
                        {
                            continue;
                        }

                        c = new Cell();

                        if (cell.Value.Name == "序号")
                        {
                            // A covered 序号 cell is skipped, but col still advances so the later
                            // cells keep their columns.
                            if (s1 == -1)
                            {
                                col++;
                                continue;
                            }
                            c.RowSpan = s1;
                        }

                        c.RowIndex = row;
                        c.ColIndex = col;
                        c.Style.Width = widths[cellInfo.Id];
                        c.OriginalValue = cellInfo.Value;
                        col++;
                        // Only the 标包名称 column is left-aligned.
                        if (cell.Value.Name == "标包名称")
                        {
                            c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        }
                        else
                        {
                            c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }

                        tr.Cells.Add(c);
                    }
                    tb.Rows.Add(tr);
                    row++;
                }
            }
            else
            {
                // Three empty rows copy each header cell's column index and span, left-aligned and
                // with no value.
                for (int r = 0; r < 3; r++)
                {
                    tr = new Row();
                    foreach (var i in c1s)
                    {
                        c = new Cell();
                        c.RowIndex = row;
                        c.ColIndex = i.ColIndex;
                        c.ColSpan = i.ColSpan;
                        c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        tr.Cells.Add(c);
                    }
                    tb.Rows.Add(tr);
                    row++;
                }
            }
            return tb;
        }
    }
}
