/*
 * Fills the shared caches in StaticObj that a Word document's fields and tables are drawn from,
 * and handles the user's clicks on those fields and tables. PrepareWordFieldText and
 * PrepareWordTable empty the text, checkbox and table caches and refill them from the bidder
 * file's project infos, validation rules, select lists and project tables. FieldClick picks an
 * editor by the clicked field's validation type: a modal dialog, an inline editor shown through
 * the word edit view service, or a direct checkbox toggle. Its callbacks write the new value into
 * the caches and push it to the open document. TableClick opens the table editor that matches a
 * clicked bookmark and reloads the edit info when the dialog is accepted. IsTableHide and
 * GetDetailEvaluateTable_TalnoVia supply hide flags and a generated evaluation table to
 * PrepareWordTable, which may itself be called again from FieldClick.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.TalnoVia;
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

namespace FileVerification.WPF.ViewModel.Areas.TalnoVia.VmBuss
{
    /// <summary>
    /// Area-specific subclass of WordeEditVmBussBase that overrides its preparation and click
    /// hooks. It relies on base members such as GetNormalTable, GetAttachFileTable, IsFieldCanEdit,
    /// CommandInfoChanged, LinkValueChanged, WindowManager and MessageBoxService.
    /// </summary>
    public class WordEditVmBuss_TalnoVia : WordeEditVmBussBase
    {
        /// <summary>
        /// Adds no state of its own. The window manager and message box service are handed to the
        /// base class, and the dialogs and warnings below reach them through WindowManager and
        /// MessageBoxService.
        /// </summary>
        public WordEditVmBuss_TalnoVia(
           IWindowManager windowManager,
        IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {

        }

        /// <summary>
        /// Builds the text and checkbox values for every Word field from the project infos. When
        /// ids is null every info is used; otherwise only infos whose Id is in ids are used. After
        /// the loop it also sets a few fixed fields (XYZGPJ, XYDJ, WGGCZSBPZQK, WGBZ), and those
        /// later writes override values the loop produced.
        /// </summary>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Both caches are emptied so values from an earlier call do not survive.
            // WordTextFieldEmptyValueCache is not cleared here, so its placeholder entries build
            // up across calls and are only overwritten by key.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();

            IList<ProjectNumberInfo> infoList;
            if (ids == null)
            {
                infoList = prjFileInfo.ProjectInfoList;
            }
            else
            {
                // With an empty ids list, infoList is empty and the loop does nothing. Only the
                // fixed fields after the loop are then filled.
                infoList = prjFileInfo.ProjectInfoList.Where(x => ids.Contains(x.Id)).ToList();
            }

            // Each info is paired with its validation rule by Id. An info without a matching rule
            // adds nothing to any cache.
            foreach (ProjectNumberInfo info in infoList)
            {
                ValidateInfo validateInfo = prjFileInfo.ValidateList.FirstOrDefault(v => v.Id == info.Id);
                if (validateInfo != null)
                {
                    if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        // Stores the placeholder that the click handlers show when a field is left
                        // blank. A rule named "A" gives "空白的A域" under its WordFieldName, and a
                        // repeated field name keeps the last rule's text.
                        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, "空白的" + validateInfo.Name + "域", (x, y) => y = "空白的" + validateInfo.Name + "域");
                    }
                    // For plain checkbox rules the key is the field name, a dash and the value.
                    // For example, field "F" with value "1" stores key "F-1" with value "1".
                    // Because TryAdd is used, a second info producing the same key is ignored.
                    if (validateInfo.IsCheckBox == "1" && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + "-" + info.Value, info.Value);
                    }

                    // For multi-select checkbox rules, info.Value is a comma-separated list of
                    // selected entries. Each option of the select list named by CheckBoxType is
                    // checked against that list.
                    if (validateInfo.Type == "selectCheckbox" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                    {
                        SelectInfo selectInfo = prjFileInfo.SelectList.Where(v => v.Type == validateInfo.CheckBoxType).FirstOrDefault();
                        if (selectInfo != null)
                        foreach (OptionInfo option in selectInfo.OptionList)
                        {
                            // The key always uses option.Value, even when the match below is made
                            // on the option's Idx.
                            string fieldRange = validateInfo.WordFieldName + "-" + option.Value;
                            if (!string.IsNullOrEmpty(info.Value))
                            {
                                // CheckBoxValueMember chooses what the list holds: option values
                                // when it is "value", option indexes otherwise. For example, Value
                                // "2,3" with options Idx 1, 2, 3 and values a, b, c stores F-b and
                                // F-c when matching by index.
                                if (info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "value" ? option.Value : option.Idx.ToString()))
                                {
                                    StaticObj.WordCheckBoxValueCache.TryAdd(fieldRange, option.Value);
                                }
                            }
                        }
                    }


                    // The raw value is used unless the rule's type is a date kind and the text
                    // parses as a date. Text that does not parse is kept unchanged.
                    var fieldText = info.Value;


                    // The comparison is case-insensitive on the type. "date2" gives the
                    // year-month-day form with Chinese unit characters, "date" gives yyyy-MM-dd,
                    // and "datetime" adds hours and minutes.
                    if (validateInfo.Type.ToLower() == "date2" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out var date))
                    {
                        fieldText = date.ToString("yyyy年MM月dd日");
                    }
                    else if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out var date1))
                    {
                        fieldText = date1.ToString("yyyy-MM-dd");
                    }
                    else if (validateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out var date2))
                    {
                        fieldText = date2.ToString("yyyy-MM-dd HH:mm");
                    }


                    // The cache key is the rule's WordFieldName when it is set. Otherwise it is
                    // the rule's Code, or the info's Name when Code is null.
                    if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        // TryAdd keeps the first value written for a key. If two infos resolve to
                        // the same key, the later one does not replace it.
                        StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, fieldText);
                    }
                    else
                    {

                        StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, fieldText);
                    }


                    // A rule flagged to start from its default value overrides the value just
                    // cached, under the same key choice as above. This holds even when the info
                    // already has a value of its own.
                    if (validateInfo.IsInitValueByDefaultValue)
                    {
                        var defaultKey = string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName;
                        StaticObj.WordTextFieldValueCache.AddOrUpdate(defaultKey, validateInfo.DefaultValue, (x, y) => y = validateInfo.DefaultValue);
                    }
                }
            }

            // The lookup runs only over the infos selected for this call. If "SGXYZGPJ" is not
            // among them, this step is skipped.
            ProjectNumberInfo xyLevelInfo = infoList.FirstOrDefault(p => p.WordFieldName == "SGXYZGPJ");
            if (xyLevelInfo != null && xyLevelInfo.Value != "X")
            {
                // Any value other than "X" forces both XYZGPJ and XYDJ checkbox entries to the
                // unchecked mark. This replaces whatever the loop stored under those keys.
                StaticObj.WordCheckBoxValueCache.AddOrUpdate("XYZGPJ", Constants.WORD_UNCHECK, (x, y) => y = Constants.WORD_UNCHECK);
                StaticObj.WordCheckBoxValueCache.AddOrUpdate("XYDJ", Constants.WORD_UNCHECK, (x, y) => y = Constants.WORD_UNCHECK);
            }

            // Text generated from the ProjectSpecialized table goes into WGGCZSBPZQK.
            // FIELD_DEFAULT is used when the generated text is null or empty, so the field never
            // gets empty text from here.
            var content = Env_TalnoVia.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, PrjTableCode.ProjectSpecialized, true);
            if (string.IsNullOrEmpty(content))
            {
                content = Constants.FIELD_DEFAULT;
            }
            // AddOrUpdate replaces any value the loop cached under this key.
            StaticObj.WordTextFieldValueCache.AddOrUpdate("WGGCZSBPZQK", content, (x, y) => y = content);

            // Text generated from the ZzContent table becomes the default WGBZ remark. The branch
            // below may replace it.
            content = Env_TalnoVia.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, PrjTableCode.ZzContent, false);
            if (string.IsNullOrEmpty(content))
            {
                content = Constants.FIELD_DEFAULT;
            }

            // These lookups search the whole ProjectInfoList, not the filtered infoList. So they
            // work even when ids excludes these infos.
            var zanguResult = prjFileInfo.ProjectInfoList.Where(i => i.WordFieldName == "WGQDJXYSCBJDZ").Select(i => i.Value).FirstOrDefault();
            ProjectNumberInfo bzInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "WGBZ");
            // When WGQDJXYSCBJDZ holds the string "false", a fixed remark replaces the generated
            // content. Comparing ConfigUpdateVersion with "2.1.0" through SortIdxCompare decides
            // which of the two remarks is used.
            if (zanguResult == "false")
            {
                if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "2.1.0", true))
                {
                    content = @"招标文件编制单位需根据《山东省工程建设项目施工招标示范文本（2020年版）》中的招标文件第八章 施工合同条款及格式中相关通用合同条款（东通合同.第27节一般地质（在招标文件中删除对应的专用合同款）在投标函附录中体现。此处备注选否不影响当前系统功能，统一替换备注信息，答疑情况将于控制价审查阶段前提交城智平台。";
                }
                else
                {
                    content = @"投标函附录中无暂估价材料。";
                }

                if (bzInfo != null)
                {
                    // The chosen remark is also written back into the WGBZ info, so the project
                    // data and the document field agree.
                    bzInfo.Value = content;
                }
                // The ZzContent table rows are removed in this case, so that table is empty when
                // the tables are next prepared.
                prjFileInfo.ProjectTableList.FirstOrDefault(p => p.Code == PrjTableCode.ZzContent).TabRows.Clear();
            }
            else
            {
                // In every other case the WGBZ info takes the content generated from the ZzContent
                // table, or FIELD_DEFAULT.
                bzInfo.Value = content;
            }
            // WGBZ is written on both branches. It ends up as the fixed remark, the generated
            // content or FIELD_DEFAULT.
            StaticObj.WordTextFieldValueCache.AddOrUpdate("WGBZ", content, (a, o) => o = content);
        }

        /// <summary>
        /// Rebuilds StaticObj.WordTableCache. With null or empty tableIds every project table is
        /// prepared, plus the attachment table and the generated evaluation table. Otherwise only
        /// the listed tables are prepared.
        /// </summary>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // The cache is cleared before anything else. So a partial call leaves the cache
            // holding only the tables it builds, and a null file leaves it empty.
            StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null)
            {
                return;
            }
            // Full rebuild path.
            if (tableIds == null || tableIds.Count == 0)
            {
                // Tables bookmarked with Table7b are gathered into qmq and get no WordDataTable on
                // this path.
                var pc = PrjTableCode.Table7b;
                var qmq = new List<ProjectTable>();
                foreach (var t in prjFileInfo.ProjectTableList)
                {
                    if (t.Bookmark == pc)
                    {
                        qmq.Add(t);
                    }
                    else
                    {
                        // The base class builds the table; a null result is skipped. IsTableHide
                        // is asked afterwards and may also clear the table's rows as a side
                        // effect.
                        WordDataTable wordDataTable = GetNormalTable(t, prjFileInfo);
                        if (wordDataTable != null)
                        {
                            wordDataTable.IsHideTable = IsTableHide(t, prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(wordDataTable);
                        }
                    }
                }

                //付件
                WordDataTable projectAttachFilesData = GetAttachFileTable(prjFileInfo, "");
                // The attachment table is added on the full path only; the partial path below
                // never adds it.
                StaticObj.WordTableCache.Add(projectAttachFilesData);

                // A generated evaluation table replaces any table of the same name that
                // GetNormalTable produced above. This keeps a single copy in the cache.
                var GcZbjtableDataT = GetDetailEvaluateTable_TalnoVia(prjFileInfo);
                if (GcZbjtableDataT != null)
                {
                    WordDataTable oldTable = StaticObj.WordTableCache.FirstOrDefault(x => x != null && x.TableName == "详审与评价：工程总报价分析表");
                    if (oldTable != null)
                    {
                        StaticObj.WordTableCache.Remove(oldTable);
                    }
                    StaticObj.WordTableCache.Add(GcZbjtableDataT);
                }
            }
            else
            {
                // Partial path: only tables whose Id is in tableIds are rebuilt.
                foreach (var t in prjFileInfo.ProjectTableList.Where(x => tableIds.Contains(x.Id)))
                {
                    // The evaluation table is recognised by name here and always generated, never
                    // built by GetNormalTable. It is also not passed through IsTableHide.
                    if (t.Name == "详审与评价：工程总报价分析表")
                    {
                        WordDataTable GcZbjtableDataT = GetDetailEvaluateTable_TalnoVia(prjFileInfo);
                        if (GcZbjtableDataT != null)
                        {
                            StaticObj.WordTableCache.Add(GcZbjtableDataT);
                        }
                    }
                    else
                    {
                        WordDataTable wordDataTable = GetNormalTable(t, prjFileInfo);
                        if (wordDataTable != null)
                        {
                            wordDataTable.IsHideTable = IsTableHide(t, prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(wordDataTable);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Handles a click on a Word field. It returns true only on four paths: the
        /// CALC_UpdateContent or Table7a dialogs, an accepted selectCheckbox dialog, or a direct
        /// checkbox toggle. Inline editors opened through ShowEditElement return false here, and
        /// their edits are applied later in the callbacks. Those callbacks get (v, i), the rule and
        /// the edited info.
        /// </summary>
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText,
            List<string> allFieldRangeText, string currentDocUrl,
           T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The as cast leaves prjInfoTextVm null when T is another type. Command invocation and
            // the special handling blocks below use it.
            ProjectInfoTextViewModel prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;

            if (string.IsNullOrEmpty(fieldCode))
            {
                return false;
            }
            else if (fieldCode == "CALC_UpdateContent")
            {
                // Opens the table editor on the ProjectSpecialized table with edit info from the
                // file. This is the same dialog TableClick opens for the Table7b bookmark.
                var allProjectNumberVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                ProjectEditInfo editInfo = prjFileInfo.GetEditInfo(true);
                allProjectNumberVm.Init(editInfo, PrjTableCode.ProjectSpecialized, "2.2", "");
                this.WindowManager.ShowDialog(allProjectNumberVm);
                return true;
            }
            else if (fieldCode == PrjTableCode.Table7a)
            {
                var allProjectNumberVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                ProjectEditInfo editInfo = prjFileInfo.GetEditInfo(true);
                // The Table7a editor is refused when WGQDJXYSCBJDZ is "X".
                if (editInfo.AllProjectNumberList.FirstOrDefault(p => p.WordFieldName == "WGQDJXYSCBJDZ").Value == "X")
                {
                    return false;
                }
                allProjectNumberVm.Init(editInfo, PrjTableCode.Table7a, "2.2", "");
                this.WindowManager.ShowDialog(allProjectNumberVm);
                return true;
            }
            else if (fieldCode == "UpdateContent" || fieldCode == "ZZCSXX")
            {
                // These two codes only show a warning and report the click as not handled.
                MessageBoxService.Warning("打开对应表单尚未常见到对应域");
                return false;
            }

            // The clicked code is mapped to its source code first. The rule is then matched on
            // either WordFieldName or Code, and the first match wins.
            var code = FormatHelper.GetSourceFieldCode(fieldCode);
            var validate = prjFileInfo.ValidateList.FirstOrDefault(v => v.WordFieldName == code || v.Code == code);
            if (validate != null)
            {
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validate.Id);

                // A disabled rule blocks every editor.
                if (validate.IsEnabled == Constants.VALUE_NO)
                {
                    return false;
                }

                // Hidden infos can be edited only under their link condition. An info that is not
                // hidden, or has no info at all, goes straight on to IsFieldCanEdit.
                if (info != null && info.IsHide)
                {
                    // The linked info must hold a matching value. The check splits both the linked
                    // value and validate.LinkValue on ',' and '|' and accepts a match in either
                    // direction.
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        ProjectNumberInfo exInfo
                            = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == info.LinkID);
                        // For example, LinkValue "A|B" with linked value "B" passes because "B" is
                        // one of its tokens. Linked value "C" is refused with a warning listing "A
                        // 或 B". An empty linked value is always refused unless LinkValue is also
                        // empty.
                        if (exInfo != null
                            && exInfo.Value != validate.LinkValue
                            && (string.IsNullOrEmpty(exInfo.Value)
                                || !exInfo.Value.Split(new char[] { ',', '|' }).Contains(validate.LinkValue)
                                && !validate.LinkValue.Split(new char[] { ',', '|' }).Contains(exInfo.Value))
                            )
                        {
                            // Empty tokens are dropped so that a trailing separator does not add
                            // an empty choice to the warning.
                            string[] linkValuesArr = validate.LinkValue.Split(new char[] { ',', '|' }).Where(x => !string.IsNullOrEmpty(x)).ToArray();
                            var errorMessage = string.Join(" 或 ", linkValuesArr);
                            MessageBoxService.Warning($"“{exInfo.Name}”为【{errorMessage}】时，才可填写本信息！");
                            return false;
                        }
                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        // A hidden info with no link but with an XmlNodePath is refused silently.
                        // A hidden info with neither goes on to the next check.
                        return false;
                    }
                }

                // The base class can still refuse the edit after all checks above pass.
                if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate))
                {
                    return false;
                }

                // The rule's type picks the editor. Types not listed fall to default, which splits
                // again on IsCheckBox.
                switch (validate.Type)
                {
                    // Modal text editor. It needs the info, since its tooltip and value initialise
                    // the dialog.
                    case "selectText":
                        {
                            if (info == null) return false;
                            var vm = ViewModelExtensions.GetVM<WordTextEditViewModel>(true);
                            vm.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                            //弹窗内容
                            if (this.WindowManager.ShowDialog(vm) == true)
                            {
                                // After the dialog is accepted, info.Value is read again. A blank
                                // or whitespace value is shown as the placeholder stored for its
                                // field name in PrepareWordFieldText.
                                var wordValue = string.IsNullOrWhiteSpace(info.Value)
                                    ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName)
                                    : info.Value;

                                // Both the open document and the text cache are updated under the
                                // clicked range text, so a later full refresh shows the same
                                // value.
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                // 刷新Word显示框内容
                                afterFieldClick();
                            }
                            break;
                        }
                    // Inline combo editor. Its callback pushes i.Value as is, with no blank
                    // placeholder, and runs no commands.
                    case "select":
                        {
                            wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, null, (v, i) =>
                            {
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, i.Value);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, i.Value, (x, y) => y = i.Value);
                                // 刷新Word显示框内容
                                afterFieldClick();
                            }));
                            break;
                        }
                    // Multi-select checkbox dialog. The info is found by WordFieldName here, not
                    // by the rule's Id, and is wrapped alone in a list for
                    // WordProjectInfoViewModel.
                    case "selectCheckbox":
                        {
                            ProjectNumberInfo numberInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == validate.WordFieldName);
                            ThreadSafeObservableCollection<ProjectNumberInfo> numberList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                            numberList.Add(numberInfo);
                            var projectInfoVm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                            // numberInfo is used without a null check.
                            projectInfoVm.Init(numberInfo.Name, numberList);
                            if (this.WindowManager.ShowDialog(projectInfoVm) == true)
                            {
                                // An accepted dialog rebuilds every field value from scratch,
                                // since any number of option keys may have changed.
                                PrepareWordFieldText(prjFileInfo, null);
                                // A full refresh from all caches runs only when the current
                                // document path is a Word file. afterFieldClick is not called on
                                // this path.
                                if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                                {
                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList,
                                        StaticObj.WordTextFieldValueCache,
                                        StaticObj.WordCheckBoxValueCache,
                                        StaticObj.WordTextFieldEmptyValueCache,
                                        null,
                                        StaticObj.DiabledWordFields,
                                        StaticObj.SyncCanEditWordFieldDict);
                                }
                                return true;
                            }
                            return false;
                        }
                    // Both date types share a radio-group editor. The type only changes the output
                    // format.
                    case "date2":
                    case "date":
                        {
                            // The callback first runs the rule's commands, then formats the edited
                            // date, and pushes every change in one map.
                            wordEditView.ShowEditElement(FieldEditElementType.RadioGroup, new WordEditorViewModel(
                                validate, info, null, (v, i) =>
                                {
                                    Dictionary<string, string> map = new Dictionary<string, string>();

                                    // CommandName may list several action names separated by '|'.
                                    // Each is invoked on prjInfoTextVm through Caliburn.Micro with
                                    // the info Id and true. CommandInfoChanged then adds any
                                    // fields those commands affect to map.
                                    if (!string.IsNullOrEmpty(v.CommandName))
                                    {
                                        string[] commands = v.CommandName.Split(new char[] { '|' });
                                        foreach (string command in commands)
                                        {
                                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[] { info.Id, true });
                                        }
                                        CommandInfoChanged(prjFileInfo, v.WordFieldName, map);
                                    }
                                    var content = "";
                                    // The emptiness test reads info.Value, while the formatted
                                    // text comes from i.Value.
                                    if (!string.IsNullOrEmpty(info.Value))
                                    {
                                        // "date" gives yyyy-MM-dd. Any other type reaching here
                                        // ("date2") gives the year-month-day form with Chinese
                                        // unit characters, matching PrepareWordFieldText.
                                        if (v.Type == "date")
                                        {
                                            content = Helper.ToDateTime(i.Value).ToString("yyyy-MM-dd");
                                        }
                                        else
                                        {
                                            content = Helper.ToDateTime(i.Value).ToString("yyyy年MM月dd日");
                                        }
                                        StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, content, (x, y) => y = content);
                                        Helper.AddOrUpdate(map, fieldRangeText, content);
                                        wordEditView.UpdateWordFieldText(prjFileInfo, map);
                                    }
                                    else
                                    {
                                        // An empty date shows the placeholder built from the rule
                                        // name, and the text cache is left unchanged for it.
                                        Helper.AddOrUpdate(map, fieldRangeText, "空白的" + validate.Name + "域");
                                        wordEditView.UpdateWordFieldText(prjFileInfo, map);
                                    }

                                    afterFieldClick();
                                }));
                        }
                        break;
                    // Both types share a text box editor. The callback runs the rule's commands,
                    // then chooses between grade handling and generic text handling by the field
                    // name.
                    case "projectInfoNumber":
                    case "selectTextPlus":
                        {
                            wordEditView.ShowEditElement(FieldEditElementType.PrjNumberTextBox, new WordEditorViewModel(
                                validate, info, null, (v, i) =>
                                {

                                    Dictionary<string, string> map = new Dictionary<string, string>();
                                    if (!string.IsNullOrEmpty(v.CommandName))
                                    {
                                        string[] commands = v.CommandName.Split(new char[] { '|' });
                                        foreach (string command in commands)
                                        {
                                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[] { info.Id, true });
                                        }
                                        CommandInfoChanged(prjFileInfo, v.WordFieldName, map);
                                    }


                                    // Switches on the edited rule's field name, not on the clicked
                                    // range text.
                                    switch (v.WordFieldName)
                                    {
                                        case "SGXYZGPJ":
                                        case "XYZGPJ":
                                            {
                                                // prjScaleCode resolves to "XYDJ" on both sides of
                                                // the conditional.
                                                var prjScaleCode = validate.WordFieldName.StartsWith("SG") ? "XYDJ" : "XYDJ";
                                                // The XYDJ info is read from the CurrentProjectInfo
                                                // of the MainViewModel returned by
                                                // GetNewVM<MainViewModel>(true). Its current value
                                                // decides which XYDJ checkbox key is stored.
                                                var exInfo = ViewModelExtensions.GetNewVM<MainViewModel>(true).CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjScaleCode);
                                                if (exInfo != null)
                                                {
                                                    var wordValue = string.IsNullOrWhiteSpace(i.Value)
       ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName)
       : i.Value;

                                                    var value = "";
                                                    // Every checkbox key containing "XYDJ" is scanned,
                                                    // and value holds the last one seen. Only that key
                                                    // and "CustomXYZGPJ" are removed, so with several
                                                    // such keys the others stay.
                                                    foreach (string item in StaticObj.WordCheckBoxValueCache.Keys)
                                                    {
                                                        if (item.ToString().Contains(prjScaleCode))
                                                        {
                                                            value = item.ToString();
                                                        }
                                                    }
                                                    var v1 = "";
                                                    StaticObj.WordCheckBoxValueCache.TryRemove("CustomXYZGPJ", out v1);
                                                    StaticObj.WordCheckBoxValueCache.TryRemove(value, out v1);

                                                    // A fresh key "XYDJ-" plus the linked info's value
                                                    // marks the current grade. For example, value "A"
                                                    // stores "XYDJ-A" with value "A".
                                                    StaticObj.WordCheckBoxValueCache.TryAdd(prjScaleCode + "-" + exInfo.Value, exInfo.Value);

                                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);

                                                    // A full refresh follows because a checkbox
                                                    // elsewhere in the document changed along with the
                                                    // edited text. If the XYDJ info is missing, nothing
                                                    // is written at all.
                                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList,
                                                        StaticObj.WordTextFieldValueCache,
                                              StaticObj.WordCheckBoxValueCache,
                                              StaticObj.WordTextFieldEmptyValueCache,
                                               null,
                                               StaticObj.DiabledWordFields,
                                               StaticObj.SyncCanEditWordFieldDict);
                                                }
                                            }
                                            break;
                                        // Generic text field: a blank value falls back to the
                                        // stored placeholder before it reaches the document.
                                        default:
                                            {
                                                var wordValue = string.IsNullOrWhiteSpace(i.Value)
          ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName)
          : i.Value;
                                                #region 特殊处理
                                                // A companion field is one whose name is the clicked
                                                // range plus "-" and VALUE_YES. When it exists, its
                                                // current value is pushed and cached together with
                                                // the edited text.
                                                var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x =>
                                           x.WordFieldName == fieldRangeText + "-" + Constants.VALUE_YES);


                                                // Both branches write the edited text to the
                                                // document and the text cache. They differ only in
                                                // whether the companion field is included.
                                                if (exInfo != null)
                                                {
                                                    Helper.AddOrUpdate(map, fieldRangeText, wordValue);
                                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (a, o) => o = wordValue);
                                                    Helper.AddOrUpdate(map, exInfo.WordFieldName, exInfo.Value);
                                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (a, o) => o = exInfo.Value);
                                                    wordEditView.UpdateWordFieldText(prjFileInfo, map);
                                                }
                                                else
                                                {
                                                    Helper.AddOrUpdate(map, fieldRangeText, wordValue);
                                                    wordEditView.UpdateWordFieldText(prjFileInfo, map);
                                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (a, o) => o = wordValue);
                                                }
                                                #endregion
                                                break;
                                            }
                                    }

                                    // 刷新Word显示框内容
                                    afterFieldClick();

                                }));
                            break;

                        }
                    // Checkbox editor fed with the select list named by the rule's CheckBoxType.
                    case "projectInfoCheckboxNumber":
                        {
                            var selectInfo = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.CheckBoxType);
                            wordEditView.ShowEditElement(FieldEditElementType.PrjNumberCheckBox, new WordEditorViewModel(
                                validate, info, selectInfo, (v, i) =>
                                {
                                    ConcurrentDictionary<string, string> map = new ConcurrentDictionary<string, string>();
                                    // Only the document is updated here. Neither cache is written,
                                    // so a later full refresh from the caches does not carry this
                                    // value.
                                    var wordValue = string.IsNullOrWhiteSpace(i.Value)
                                        ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName)
                                        : i.Value;
                                    map.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, map);

                                    // 刷新Word显示框内容
                                    afterFieldClick();

                                }));
                            break;
                        }
                    // Types without a dedicated editor. Checkbox rules ("1") are toggled directly
                    // when the clicked code carries a "-" suffix, and open a group box otherwise.
                    default:
                        {
                            if (validate.IsCheckBox == "1")
                            {
                                // A code such as "F-A" names one box of field "F". The part after
                                // the dash is the option it stands for.
                                if (fieldCode.Contains("-"))
                                {
                                    var content = "";
                                    // values[0] is the field name and values[1] the clicked
                                    // option.
                                    var values = fieldCode.Split('-');

                                    bool is1 = false;
                                    Dictionary<string, string> map = new Dictionary<string, string>();
                                    if (values[0] == validate.WordFieldName)
                                    {
                                        // The box for VALUE_YES toggles that value.
                                        if (values.Length == 1 || values[1] == Constants.VALUE_YES)
                                        {
                                            //点击第一个
                                            bool noad = validate.IsRequired == "1" || !allFieldRangeText.Contains(values[0] + "-" + Constants.VALUE_NO);
                                            // Clicking an already-set YES falls back to VALUE_NO
                                            // when the rule is required or the document has no "-"
                                            // VALUE_NO box. Otherwise the value is cleared. Any
                                            // other current value becomes VALUE_YES.
                                            info.Value = info.Value == Constants.VALUE_YES ? (noad ? Constants.VALUE_NO : "") : Constants.VALUE_YES;
                                            content = info.Value == Constants.VALUE_YES ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                                            Helper.AddOrUpdate(map, fieldRangeText.Trim(), content);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), content, (x, y) => y = content);
                                            is1 = true;
                                        }
                                    }
                                    if (!is1 && values[0] == validate.WordFieldName)
                                    {
                                        // The VALUE_NO box mirrors the YES box. An already-set NO
                                        // falls back to VALUE_YES when the rule is required or no
                                        // YES box exists, otherwise it is cleared.
                                        if (values.Length == 1 || values[1] == Constants.VALUE_NO)
                                        {
                                            //点击第二个
                                            bool nonAd1u = validate.IsRequired == "1" || !allFieldRangeText.Contains(values[0] + "-" + Constants.VALUE_YES);
                                            info.Value = info.Value == Constants.VALUE_NO ? (nonAd1u ? Constants.VALUE_YES : "") : Constants.VALUE_NO;
                                            content = info.Value == Constants.VALUE_NO ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                                            Helper.AddOrUpdate(map, fieldRangeText.Trim(), content);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), content, (x, y) => y = content);
                                            is1 = true;
                                        }
                                    }
                                    // Every other option, and the redraw of all sibling boxes,
                                    // goes through this block.
                                    if (values.Length > 1)
                                    {
                                        // A click on an option other than YES/NO sets that option,
                                        // and clicking the option already set clears it. So
                                        // repeated clicks on "F-B" alternate between "B" and "".
                                        if (!is1)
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
                                        // Redraws every box of the field from the new info.Value.
                                        // With ranges F-A, F-B, F-C and new value B, F-B is
                                        // checked and the others unchecked. A range named just "F"
                                        // receives the raw value as text.
                                        foreach (var item in allFieldRangeText)
                                        {
                                            // The YES/NO box just toggled already has its mark in
                                            // map, so it is not redrawn.
                                            if (is1 && item == fieldCode)
                                            {
                                                continue;
                                            }
                                            if (item == fieldCode.Split('-')[0])
                                            {
                                                Helper.AddOrUpdate(map, item, info.Value);
                                                StaticObj.WordTextFieldValueCache.AddOrUpdate(item, info.Value, (x, y) => y = info.Value);
                                                continue;
                                            }
                                            if (item.Split('-')[0] == values[0])
                                            {
                                                if (item.Split('-')[1] == info.Value)
                                                {
                                                    content = Constants.WORD_CHECK;
                                                }
                                                else
                                                {
                                                    content = Constants.WORD_UNCHECK;
                                                }
                                                Helper.AddOrUpdate(map, item, content);
                                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, content, (x, y) => y = content);
                                                continue;
                                            }
                                        }
                                    }
                                    // The rule's '|'-separated commands run against prjInfoTextVm
                                    // with the info Id. CommandInfoChanged then collects the
                                    // fields they affect into map.
                                    if (!string.IsNullOrEmpty(validate.CommandName))
                                    {
                                        string[] commands = validate.CommandName.Split(new char[] { '|' });
                                        foreach (string command in commands)
                                        {
                                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[] { info.Id, true });
                                        }
                                        CommandInfoChanged(prjFileInfo, validate.WordFieldName, map);
                                    }

                                    // When SHIYONGNIANXIAN is set to anything but VALUE_YES, the
                                    // "022L" table is emptied and rebuilt alone. Because
                                    // PrepareWordTable clears the table cache first, the cache
                                    // afterwards holds only that table.
                                    if (info.WordFieldName == "SHIYONGNIANXIAN" && info.Value != Constants.VALUE_YES)
                                    {
                                        ProjectTable doc = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.Code == "022L");
                                        doc.TabRows.Clear();
                                        PrepareWordTable(prjFileInfo, new List<string> { doc.Id });
                                    }

                                    // Linked fields react to the clicked option (values[1]), which
                                    // can differ from the resulting info.Value after a toggle-off.
                                    // All collected changes then go to the document in one call.
                                    LinkValueChanged(prjFileInfo, values[0], values[1], map);
                                    // This path neither calls afterFieldClick nor updates the text
                                    // cache for the clicked range.
                                    wordEditView.UpdateWordFieldText(prjFileInfo, map);
                                    return true;
                                }
                                else
                                {
                                    // A checkbox rule clicked without an option suffix opens a
                                    // group box. Its options come from the select list whose Type
                                    // equals the rule's Type, not its CheckBoxType.
                                    var selectInfo = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                                    // The callback runs commands with the edited info's Id, but
                                    // does not call CommandInfoChanged. It then redraws the field
                                    // text and all of its boxes.
                                    wordEditView.ShowEditElement(FieldEditElementType.SelectGroupBox, new WordEditorViewModel(
                                        validate, info, selectInfo, (v, i) =>
                                        {
                                            if (!string.IsNullOrEmpty(v.CommandName))
                                            {
                                                string[] commands = v.CommandName.Split(new char[] { '|' });
                                                foreach (string command in commands)
                                                {
                                                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[] { i.Id, true });
                                                }
                                            }

                                            Dictionary<string, string> map = new Dictionary<string, string>();
                                            // checkedValue keeps the raw value for
                                            // LinkValueChanged, while wordValue may be the blank
                                            // placeholder. The emptiness test here does not treat
                                            // whitespace as blank.
                                            var checkedValue = i.Value;
                                            var wordValue = string.IsNullOrEmpty(i.Value)
                                                ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName)
                                                : i.Value;
                                            Helper.AddOrUpdate(map, fieldRangeText, wordValue);

                                            // Boxes are the ranges containing "-" that start with
                                            // the field name. Each is checked when its suffix
                                            // equals the outer info's value.
                                            foreach (var item in allFieldRangeText.Where(x => x.Contains("-") && x.StartsWith(i.WordFieldName)))
                                            {
                                                string checkboxValue;
                                                if (item.Split('-')[1] == info.Value)
                                                {
                                                    checkboxValue = Constants.WORD_CHECK;
                                                }
                                                else
                                                {
                                                    checkboxValue = Constants.WORD_UNCHECK;
                                                }
                                                Helper.AddOrUpdate(map, item, checkboxValue);
                                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, checkboxValue, (x, y) => y = checkboxValue);
                                            }

                                            // Linked fields are added to the same map before the
                                            // single document update, so all of them appear
                                            // together.
                                            LinkValueChanged(prjFileInfo, i.WordFieldName, checkedValue, map);
                                            wordEditView.UpdateWordFieldText(prjFileInfo, map);
                                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (a, o) => o = wordValue);
                                            // 刷新Word显示框内容
                                            afterFieldClick();
                                        }));
                                }
                            }
                            else
                            {
                                // Non-checkbox rules of other types also use a group box with
                                // options from the select list matching the rule's Type.
                                var selectInfo = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                                // The callback runs the rule's commands with CommandInfoChanged,
                                // then updates the clicked range, its VALUE_YES companion field
                                // and, when different, the rule's own field name.
                                wordEditView.ShowEditElement(FieldEditElementType.SelectGroupBox, new WordEditorViewModel(
                                    validate, info, selectInfo, (v, i) =>
                                    {
                                        Dictionary<string, string> map = new Dictionary<string, string>();
                                        if (!string.IsNullOrEmpty(v.CommandName))
                                        {
                                            string[] commands = v.CommandName.Split(new char[] { '|' });
                                            foreach (string command in commands)
                                            {
                                                Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[] { info.Id, true });
                                            }
                                            CommandInfoChanged(prjFileInfo, v.WordFieldName, map);
                                        }

                                        var wordValue = string.IsNullOrWhiteSpace(i.Value)
                ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName)
                : i.Value;
                                        Helper.AddOrUpdate(map, fieldRangeText, wordValue);

                                        #region 特殊处理
                                        // A companion field named as the range plus "-" and
                                        // VALUE_YES is refreshed from the project info, in both
                                        // the document and the text cache.
                                        var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == fieldRangeText + "-" + Constants.VALUE_YES);
                                        if (exInfo != null)
                                        {
                                            Helper.AddOrUpdate(map, exInfo.WordFieldName, exInfo.Value);
                                            StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (a, o) => o = exInfo.Value);
                                        }
                                        // When the clicked range text is not the rule's field
                                        // name, the base field in the document gets the same text.
                                        // The cache below stores it only under the clicked range.
                                        if (fieldRangeText != validate.WordFieldName)
                                        {
                                            Helper.AddOrUpdate(map, validate.WordFieldName, wordValue);
                                        }
                                        #endregion

                                        wordEditView.UpdateWordFieldText(prjFileInfo, map);
                                        StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (a, o) => o = wordValue);
                                        // 刷新Word显示框内容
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
        /// Handles a click on a table bookmark by opening the matching editor. It returns the
        /// dialog result, and true after the two "no need to fill" warnings. Edit info is reloaded
        /// only when a dialog is accepted.
        /// </summary>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            // Only the empty string is refused here; a null bookmark goes on to the comparisons
            // below.
            if (bookMarkName == "")
            {
                return false;
            }
            bool? dialogResult;
            // The attachment bookmark opens an upload dialog chosen by the file's template type.
            if (bookMarkName == PrjTableCode.TableAttachFiles)
            {
                var vm1 = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                dialogResult = this.WindowManager.ShowDialog(vm1);
            }
            else
            {
                // Anything from the first underscore on is dropped, so "T_2" and "T" refer to the
                // same table.
                bookMarkName = bookMarkName.Contains("_")
                    ? bookMarkName.Split(new string[] { "_" }, StringSplitOptions.None)[0]
                    : bookMarkName;
                // The table rule is matched by WordMark first, then by BookMark, then by Name. The
                // first non-null match is kept.
                var table = prjFileInfo.TableValidateList.FirstOrDefault(t => t.WordMark == bookMarkName);
                if (table == null)
                {
                    table = prjFileInfo.TableValidateList.FirstOrDefault(t => t.BookMark == bookMarkName);
                }
                if (table == null)
                {
                    table = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName);
                }

                // Unknown or disabled tables are not opened.
                if (table == null || table.IsEnabled == Constants.VALUE_NO)
                {
                    return false;
                }

                // The Table7b bookmark edits the ProjectSpecialized table, the same editor
                // FieldClick opens for CALC_UpdateContent.
                if (bookMarkName == PrjTableCode.Table7b)
                {
                    var tablesVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                    ProjectEditInfo editInfo = prjFileInfo.GetEditInfo(true);
                    tablesVm.Init(editInfo, PrjTableCode.ProjectSpecialized, "2.2", "");
                    dialogResult = this.WindowManager.ShowDialog(tablesVm);
                }
                else if (bookMarkName == PrjTableCode.Table7a)
                {
                    // Table7a opens here without the WGQDJXYSCBJDZ check that FieldClick applies
                    // to it.
                    var tablesVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                    ProjectEditInfo editInfo = prjFileInfo.GetEditInfo(true);
                    tablesVm.Init(editInfo, PrjTableCode.Table7a, "2.2", "");
                    dialogResult = this.WindowManager.ShowDialog(tablesVm);
                }
                else if (bookMarkName == "详审与评价：工程总报价分析表")
                {
                    // The evaluation table has its own editor, initialised with the rule's parent
                    // and own Ids.
                    var evaluateVm = ViewModelExtensions.GetVM<WordEvaluateTableViewModel>(false);
                    evaluateVm.Init("详审与评价：工程总报价分析表", table.PId, table.Id, null);
                    dialogResult = this.WindowManager.ShowDialog(evaluateVm);
                }
                else
                {
                    // Bookmarks containing "022L" or "ZGJ" are blocked with a warning when their
                    // controlling info (SHIYONGNIANXIAN or SFZGJ) is not VALUE_YES. Returning true
                    // without a dialog skips the reload below.
                    if (bookMarkName.Contains("022L"))
                    {
                        if (prjFileInfo.ProjectInfoList.Any(p => p.WordFieldName == "SHIYONGNIANXIAN" && p.Value != Constants.VALUE_YES))
                        {
                            MessageBoxService.Warning("当前使用年限下无需填写此表！");
                            return true;
                        }
                    }
                    if (bookMarkName.Contains("ZGJ"))
                    {
                        // If no SFZGJ info exists, Any finds nothing and the editor opens.
                        if (prjFileInfo.ProjectInfoList.Any(p => p.WordFieldName == "SFZGJ" && p.Value != Constants.VALUE_YES))
                        {
                            MessageBoxService.Warning("当前选项下无需填写此表！");
                            return true;
                        }
                    }
                    var tablesVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                    ProjectEditInfo editInfo = prjFileInfo.GetEditInfo(true);
                    tablesVm.Init(editInfo, table.Name, table.PId, table.Id);
                    dialogResult = this.WindowManager.ShowDialog(tablesVm);
                }
            }

            // Reloading the edit info only after an accepted dialog avoids a reload when the user
            // cancels.
            if (dialogResult == true)
            {
                wordEditView.ReloadEditInfo(false);
            }
            // A null dialog result counts as false.
            return dialogResult.GetValueOrDefault();
        }

        /// <summary>
        /// Hides two specific tables, each tied to one specific project info. When that info's
        /// value is not "X", the table's rows are cleared and true is returned. Every other table
        /// returns false. Clearing the rows mutates the table passed in.
        /// </summary>
        public override bool IsTableHide(ProjectTable tb, IList<ProjectNumberInfo> projectInfoList)
        {
            bool isDelete = false;
            // The two checks are independent, and either one can set the flag.
            if (tb.Id == "54640c34a8a04bb0999c09fd5a13eb70")
            {
                // The linked info is looked up by Id in the list the caller passes.
                // PrepareWordTable passes the whole ProjectInfoList.
                if (projectInfoList.FirstOrDefault(p => p.Id == "9352acec0c344645b8d9db661ba92e6e").Value != "X")
                {
                    tb.TabRows.Clear();
                    isDelete = true;
                }
            }
            if (tb.Id == "5fbfd2e770b34f7f9a5a62075a845c7b")
            {
                if (projectInfoList.FirstOrDefault(p => p.Id == "6b3011eacd7a4f2fae2ebbd9c777a260").Value != "X")
                {
                    tb.TabRows.Clear();
                    isDelete = true;
                }
            }

            return isDelete;
        }

        /// <summary>
        /// Builds the price analysis table from TechArticlesList: a header row, then one block of
        /// rows per Title and FileNodeNew group, then a totals row. Cells carry row and column
        /// indexes and spans for merging. When TechArticlesList is null, only the header row is
        /// returned.
        /// </summary>
        public static WordDataTable GetDetailEvaluateTable_TalnoVia(BidderFileInfo prjinfo)
        {
            string markName = "详审与评价：工程总报价分析表";
            WordDataTable zbj = new WordDataTable();
            zbj.MarkName = markName;
            zbj.TableName = markName;
            // One width per column, nine in all. Columns are numbered from 1, so a cell in column
            // c takes widthArray[c - 1].
            float[] widthArray = new float[] { 50, 120, 90, 90, 200, 180, 80, 80, 120 };
            // The keys set the column order of the header. Their values are filled per group
            // below, with an extra "bz" key added during the first group.
            Dictionary<string, string> dic = new Dictionary<string, string>()
            {
                {"xh",""},
                {"ejfl","" },
                {"wgflmc","" },
                {"wgflbh","" },
                {"wgflmcnew","" },
                {"wgflbhnew","" },
                {"tbgzxbjf","" },
                {"tbgzhbjf","" },
                {"jjbjjldgpbgs",""}
            };

            // The table is declared nine columns wide, matching the widths.
            zbj.CellCount = 9;
            var row = new Row();
            var cell = new Cell();
            int col = 1;
            // row_idx is the row number of the next row to be written and starts at 1 for the
            // header. Each group then moves it down by its number of items.
            int row_idx = 1;
            foreach (var item in dic)
            {
                cell = new Cell();
                cell.RowIndex = row_idx;
                cell.ColIndex = col;
                // Header cells show the key names themselves as text.
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = widthArray[col - 1];
                row.Cells.Add(cell);
                col++;
            }
            row.IsHeader = true;
            row_idx++;
            zbj.Rows.Add(row);


            // Without articles only the header row is returned, and the totals row is never added.
            var TB_DATA = prjinfo.TechArticlesList;
            if (TB_DATA != null)
            {
                // Each group of articles with the same Title and FileNodeNew becomes one block of
                // rows in the table.
                var groupDataOne = TB_DATA.GroupBy(x => new
                {
                    x.Title,
                    x.FileNodeNew,

                }).ToList();

                // Adding the score range to the key makes each distinct range count once in the
                // total below. For example, two articles sharing Title, node and a TotalMaxScore
                // of 10 add 10, not 20.
                var groupDataTwo = TB_DATA.GroupBy(x => new
                {
                    x.Title,
                    x.FileNodeNew,
                    x.TotalMinScore,
                    x.TotalMaxScore
                }).ToList();

                // Each TotalMaxScore string is converted with Helper.ToDecimal before summing.
                var tbgzhbjf = groupDataTwo.Sum(x => Helper.ToDecimal(x.Key.TotalMaxScore));
                decimal jjbjjldgpbgs1 = 0;
                decimal jjbjjldgpbgs2 = 0;
                // index numbers the groups 1, 2, 3 in the first column.
                var index = 1;
                foreach (var group in groupDataOne)
                {
                    col = 1;
                    // dic is reused as a scratch record for the current group. Its xh, ejfl and bz
                    // values are replaced on each pass.
                    dic["xh"] = (index++).ToString();
                    dic["ejfl"] = group.Key.Title;
                    // The group's FileNodeNew goes under "bz", which is added to dic the first
                    // time and then overwritten.
                    dic["bz"] = group.Select(x => x.FileNodeNew).FirstOrDefault();
                    Row row_data = null;
                    var recordId = 0;
                    // One empty Row is added per article. The first becomes row_data, which
                    // carries the merged cells, and row ends up as the group's last Row.
                    foreach (var item in group.ToList())
                    {
                        row = new Row();
                        // Only the first Row of the group is kept in row_data.
                        if (recordId++ == 0)
                        {
                            row_data = row;
                        }
                        zbj.Rows.Add(row);
                    }
                    // Columns are filled one key at a time, and col advances only for keys that
                    // have a case. jjbjjldgpbgs has none and produces no cell in data rows.
                    foreach (var item in dic)
                    {

                        switch (item.Key)
                        {
                            case "xh":
                            case "ejfl":
                                {
                                    cell = new Cell();
                                    cell.RowIndex = row_idx;
                                    cell.ColIndex = col;
                                    cell.Style.Width = widthArray[col - 1];
                                    col++;
                                    // The span counts the rows below the first. A group of 3
                                    // articles gives RowSpan 2, and a single article gives 0.
                                    cell.RowSpan = group.ToList().Count - 1;
                                    cell.OriginalValue = item.Value;
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    row_data.Cells.Add(cell);

                                    break;
                                }
                            // This column shows TotalMaxScore once per distinct min/max pair
                            // inside the group. Each cell spans the rows of the articles sharing
                            // that pair.
                            case "wgflmc":
                            case "js":
                                {
                                    // temRow_idx walks down the group's rows, starting at the
                                    // group's first row.
                                    int temRow_idx = row_idx;
                                    foreach (var gourp1 in group.ToList().GroupBy(x => new
                                    {
                                        TotalMinScore = x.TotalMinScore,
                                        TotalMaxScore = x.TotalMaxScore
                                    }))
                                    {
                                        string content = gourp1.Key.TotalMaxScore;
                                        cell = new Cell();
                                        // The index moves down one row plus the cell's span. For
                                        // example, in a group of 3 at row 2 where the first two
                                        // articles share a range, cells sit at row 2 (span 1) and
                                        // row 4 (span 0).
                                        cell.RowIndex = temRow_idx++;
                                        cell.ColIndex = col;
                                        cell.Style.Width = widthArray[col - 1];
                                        cell.RowSpan = gourp1.Count() - 1;
                                        temRow_idx += cell.RowSpan;
                                        cell.OriginalValue = content;
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                        row_data.Cells.Add(cell);
                                    }
                                    col++;
                                    break;
                                }
                            // This column and the next three give one cell per article, one row
                            // apart, in the group's order.
                            case "wgflbh":
                                {
                                    int temRow_idx = row_idx;
                                    foreach (var item1 in group.ToList())
                                    {
                                        cell = new Cell();
                                        cell.RowIndex = temRow_idx++;
                                        cell.ColIndex = col;
                                        cell.Style.Width = widthArray[col - 1];
                                        cell.OriginalValue = item1.TitleNum;
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                        // These per-article cells are added to row, the group's
                                        // last Row, and are placed by the RowIndex set above.
                                        row.Cells.Add(cell);
                                    }
                                    col++;
                                    break;
                                }
                            // Names and PfbzName text are aligned left and top, unlike the centred
                            // numeric columns.
                            case "wgflmcnew":
                                {
                                    int temRow_idx = row_idx;
                                    foreach (var item1 in group.ToList())
                                    {
                                        cell = new Cell();
                                        cell.RowIndex = temRow_idx++;
                                        cell.ColIndex = col;
                                        cell.Style.Width = widthArray[col - 1];
                                        cell.OriginalValue = item1.Name;
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalTop;
                                        row.Cells.Add(cell);
                                    }
                                    col++;
                                    break;
                                }
                            case "wgflbhnew":
                                {
                                    int temRow_idx = row_idx;
                                    foreach (var item1 in group.ToList())
                                    {
                                        cell = new Cell();
                                        cell.RowIndex = temRow_idx++;
                                        cell.ColIndex = col;
                                        cell.Style.Width = widthArray[col - 1];
                                        cell.OriginalValue = item1.PfbzName;
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalTop;
                                        row.Cells.Add(cell);
                                    }
                                    col++;
                                    break;
                                }
                            // The low scores are shown per article and also summed across all
                            // groups for the totals row.
                            case "tbgzxbjf":
                                {
                                    int temRow_idx = row_idx;
                                    foreach (var item1 in group.ToList())
                                    {
                                        cell = new Cell();
                                        cell.RowIndex = temRow_idx++;
                                        cell.ColIndex = col;
                                        cell.Style.Width = widthArray[col - 1];
                                        cell.OriginalValue = item1.ScoreLow;
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                        row.Cells.Add(cell);

                                        // Each ScoreLow string is converted with Helper.ToDecimal
                                        // and added to the running total.
                                        jjbjjldgpbgs1 += Helper.ToDecimal(item1.ScoreLow);
                                    }
                                    col++;
                                    break;
                                }

                            // The high scores are handled the same way, building the second
                            // running total.
                            case "tbgzhbjf":
                                {
                                    int temRow_idx = row_idx;
                                    foreach (var item1 in group.ToList())
                                    {
                                        cell = new Cell();
                                        cell.RowIndex = temRow_idx++;
                                        cell.ColIndex = col;
                                        cell.Style.Width = widthArray[col - 1];
                                        cell.OriginalValue = item1.ScoreHeight;
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                        row.Cells.Add(cell);

                                        // This sum covers every article in every group.
                                        jjbjjldgpbgs2 += Helper.ToDecimal(item1.ScoreHeight);
                                    }
                                    col++;
                                    break;
                                }
                            // The node text fills the last column as one cell merged over the
                            // whole group.
                            case "bz":
                                {
                                    cell = new Cell();
                                    cell.RowIndex = row_idx;
                                    cell.ColIndex = col;
                                    cell.Style.Width = widthArray[col - 1];
                                    col++;
                                    var rowSpancount = group.Count();
                                    cell.RowSpan = rowSpancount - 1;
                                    cell.OriginalValue = item.Value;
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    row_data.Cells.Add(cell);
                                    // row_idx moves past every row of this group, so the next
                                    // group starts directly below. For example, a group of 3
                                    // starting at row 2 leaves row_idx at 5.
                                    for (int i = 0; i < rowSpancount; i++)
                                    {
                                        row_idx++;
                                    }
                                    break;
                                }
                        }
                    }
                }




                //合计行
                row = new Row();
                // Each pair is a cell text and its ColSpan. Cells go left to right and each
                // advances col by its span plus one.
                List<KeyValuePair<string, int>> listOne = new List<KeyValuePair<string, int>>();
                // Tracing the loop below, the label sits at column 1 and covers columns 1 and 2.
                // The TotalMaxScore sum lands at column 3, under the per-range score column, and
                // empty cells fill columns 4 to 6.
                listOne.Add(new KeyValuePair<string, int>("合计：", 1));
                // "F2" formats with two decimals, so 12.5 becomes "12.50".
                listOne.Add(new KeyValuePair<string, int>(tbgzhbjf.ToString("F2"), 0));
                listOne.Add(new KeyValuePair<string, int>("", 0));
                listOne.Add(new KeyValuePair<string, int>("", 0));
                listOne.Add(new KeyValuePair<string, int>("", 0));
                // The low and high score sums land at columns 7 and 8, under the tbgzxbjf and
                // tbgzhbjf columns. No cell is written for column 9.
                listOne.Add(new KeyValuePair<string, int>(jjbjjldgpbgs1.ToString("F2"), 0));
                listOne.Add(new KeyValuePair<string, int>(jjbjjldgpbgs2.ToString("F2"), 0));

                // col is reset so the totals row starts again from the first column.
                col = 1;

                foreach (var item in listOne)
                {
                    cell = new Cell();
                    cell.RowIndex = row_idx;
                    cell.ColIndex = col;
                    cell.OriginalValue = item.Key;
                    // A ColSpan of 1 advances col by 2, so after the label the next cell starts at
                    // column 3.
                    cell.ColSpan = item.Value;
                    //合计标题时跨两个单元格
                    col += cell.ColSpan + 1;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                }

                // row_idx is advanced for consistency with the data rows, although nothing is
                // written after this row.
                row_idx++;
                zbj.Rows.Add(row);
            }

            // The table is returned even when it holds only the header row.
            return zbj;
        }

    }
}
