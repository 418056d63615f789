/*
 * Fills the Word editor's shared caches on StaticObj from a BidderFileInfo and handles user clicks
 * on Word fields and table bookmarks. The caches hold text field values, checkbox values,
 * empty-field placeholders and table objects. PrepareWordFieldText and PrepareWordTable clear and
 * rebuild those caches, and the editor view then writes their contents into the document.
 * FieldClick and TableClick find the validation rule behind a clicked field or bookmark, apply the
 * enable and link rules (partly through IsFieldCanEdit), and open either a modal dialog or an
 * inline editor. On commit they update the project info, the caches and the document text through
 * IWordEditViewModelService. GetDetailEvaluateTable builds the evaluation WordDataTable used by
 * PrepareWordTable: a header row, one row per review article, and a totals row.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.JaltaLin;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Buss;
using FileVerification.WPF.ViewModel.Word;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using Entities = FileVerification.Common.Entities;
using CommonConstants = FileVerification.Common.Entities.Constants;


namespace FileVerification.WPF.ViewModel.Areas.JaltaLin.VmBuss
{
    /// <summary>
    /// Business logic behind the Word edit screen for this area, overriding the hooks of
    /// WordeEditVmBussBase; WindowManager and MessageBoxService used throughout come from the base.
    /// </summary>
    public class WordEditVmBuss_JaltaLin : WordeEditVmBussBase
    {

        /// <summary>
        /// Both services are handed straight to the base class, which exposes them to the dialog
        /// and warning calls below.
        /// </summary>
        public WordEditVmBuss_JaltaLin(Caliburn.Micro.IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService) { }

        /// <summary>
        /// Rebuilds the text and checkbox value caches from the project infos: all of them when ids
        /// is null, otherwise only those whose Id is in ids. It then adds the two qualification
        /// content texts, which are computed every time regardless of ids.
        /// </summary>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Cleared first so values from an earlier file or call do not survive; the empty-value
            // placeholder cache is not cleared here and only gains or overwrites entries.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();
            IList<ProjectNumberInfo> infoList;
            if (ids == null)
            {
                infoList = prjFileInfo.ProjectInfoList;
            }
            else
            {
                // With a list of ids the original order of ProjectInfoList is kept, and ids that
                // match no info are simply ignored; an empty list yields no field values at all.
                infoList = prjFileInfo.ProjectInfoList.Where(x => ids.Contains(x.Id)).ToList();
            }
            foreach (var info in infoList)
            {
                // Skips an info whose Name already exists as a key; keys below are WordFieldName,
                // Code or Name, so this only fires when one of those earlier keys equals this
                // info's Name.
                if (StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    continue;
                }

                // The validation rule is matched by the same Id; an info without a rule
                // contributes nothing to any cache.
                var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(v => v.Id == info.Id);

                if (validateInfo != null)
                {
                    if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        // Stores the placeholder written when the field is blank, the rule Name in
                        // 【】, so a rule named 项目名称 gives 【项目名称】; FieldClick reads it back when a
                        // user clears a value, and AddOrUpdate lets the latest rule win for a
                        // shared field name.
                        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, "【" + validateInfo.Name + "】", (x, y) => y = "【" + validateInfo.Name + "】");
                    }
                    // checkbox
                    if ("Y" == validateInfo.IsCheckBox && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        // Checkbox entries are keyed as field name, dash, value; a field XZ with
                        // value 1 yields key XZ-1 holding 1. TryAdd keeps the first entry when two
                        // infos produce the same key.
                        StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + "-" + info.Value, info.Value);
                    }

                    // For select rules with a CheckBoxType, every option of the matching select
                    // list is a candidate checkbox key of the form field-optionValue; only options
                    // found in the info's comma separated value are added.
                    if (validateInfo.Type == "select" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                    {
                        var selectInfo = prjFileInfo.SelectList.Where(v => v.Type == validateInfo.CheckBoxType).FirstOrDefault();
                        if (selectInfo != null)
                        foreach (var selectOption in selectInfo.OptionList)
                        {
                            var wordField = validateInfo.WordFieldName + "-" + selectOption.Value;
                            if (!string.IsNullOrEmpty(info.Value))
                            {
                                // CheckBoxValueMember "val" matches on the option's Value,
                                // anything else on its Idx as text; with info value "2,3" and an
                                // option whose Idx is 3, the key field-optionValue is added. The
                                // stored value is the option Value in both modes.
                                if (info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "val" ? selectOption.Value : selectOption.Idx.ToString()))
                                {
                                    StaticObj.WordCheckBoxValueCache.TryAdd(wordField, selectOption.Value);
                                }
                            }
                        }
                    }

                    // The raw value is used unless the rule is a date type and the value parses;
                    // the type test is lowercased, so Date and DATE match as well.
                    var wordValue = info.Value;
                    DateTime dt;
                    // date gives unpadded month and day, so month 5 appears as 5月; datecn pads to
                    // 05月; datemin also appends hour and minutes. A value that does not parse
                    // under the current culture is written unchanged.
                    if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out dt))
                    {
                        wordValue = dt.ToString("yyyy年M月d日");
                    }
                    else if (validateInfo.Type.ToLower() == "datecn" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out dt))
                    {
                        wordValue = dt.ToString("yyyy年MM月dd日");
                    }
                    else if (validateInfo.Type.ToLower() == "datemin" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out dt))
                    {
                        wordValue = dt.ToString("yyyy年M月d日 H:mm");
                    }
                    // The cache key is the rule's WordFieldName when set, else its Code, else the
                    // info Name; TryAdd means the first info that reaches a key decides its value.
                    if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, wordValue);
                    }
                    else
                    {
                        StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, wordValue);
                    }
                    // 初始化的时候是否用默认值
                    if (validateInfo.IsInitValueByDefaultValue)
                    {
                        // When the rule asks for its default on initialisation, the default
                        // overwrites whatever TryAdd stored under the same key, so the document
                        // shows the default instead of the saved value.
                        var defaultKey = string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName;
                        StaticObj.WordTextFieldValueCache.AddOrUpdate(defaultKey, validateInfo.DefaultValue, (x, y) => y = validateInfo.DefaultValue);
                    }
                }
            }

            #region  资质内容

            // The two qualification texts come from Env_JaltaLin.GetZzContent over the project
            // tables, with different table codes and flags. An empty result becomes 【暂无】. They run
            // after the loop, so they replace any field value cached under the same markers, which
            // are the markers FieldClick turns into dialogs.
            var content = Env_JaltaLin.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "ZZXK_PJ_BGNR", true);
            if (string.IsNullOrEmpty(content))
            {
                content = "【暂无】";
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate(Entities.Constants.MARK_BIDDE_CONFIGURATION, content, (x, y) => y = content);

            content = Env_JaltaLin.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "ZZXK_PJ_HGNR", false);
            if (string.IsNullOrEmpty(content))
            {
                content = "【暂无】";
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate(Entities.Constants.MARK_APPLY_CONTENT, content, (x, y) => y = content);

            #endregion
        }

        /// <summary>
        /// Rebuilds WordTableCache. With no table ids every project table is built, plus the
        /// attachment table and the evaluation table; with ids only the matching tables are
        /// rebuilt, and anything else previously cached is gone because the cache is cleared first.
        /// </summary>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // Cleared before the null check, so a null file leaves an empty cache rather than
            // stale tables.
            StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null)
            {
                return;
            }
            if (tableIds == null || tableIds.Count == 0)
            {
                // Tables whose Bookmark equals MARK_PJFS are collected into a separate list and
                // are not added to the cache as normal tables.
                string tableHJPFNRId = Entities.Constants.MARK_PJFS;

                List<ProjectTable> PBTableHJPFNRList = new List<ProjectTable>();

                foreach (var dbTable in prjFileInfo.ProjectTableList)
                {
                    if (dbTable.Bookmark == tableHJPFNRId)
                    {
                        PBTableHJPFNRList.Add(dbTable);
                    }
                    else
                    {
                        // GetNormalTable comes from the base class and may return null; only real
                        // tables are cached. IsTableHide sets IsHideTable and, for the HJPFNR
                        // table, can clear the table's rows as a side effect.
                        var normalTable = GetNormalTable(dbTable, prjFileInfo);
                        if (normalTable != null)
                        {
                            normalTable.IsHideTable = IsTableHide(dbTable, prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(normalTable);
                        }
                    }
                }

                #region 给word表格对象结果赋值
                // The attachment table is added without a null check, while the evaluation table
                // is added only when one is returned.
                var attachmentTable = GetAttachFileTable(prjFileInfo, "");
                StaticObj.WordTableCache.Add(attachmentTable);

                var detailEvaluateTable = GetDetailEvaluateTable(prjFileInfo);
                if (detailEvaluateTable != null)
                {
                    StaticObj.WordTableCache.Add(detailEvaluateTable);
                }
                #endregion
            }
            else
            {
                // Subset mode matches tables by Id. A table named MARK_EVALUATE is built by
                // GetDetailEvaluateTable instead of GetNormalTable, and no attachment table is
                // added here. FieldClick uses this path to refresh only the evaluation table.
                var tables = prjFileInfo.ProjectTableList.Where(x => tableIds.Contains(x.Id));
                foreach (var table in tables)
                {
                    if (table.Name == Entities.Constants.MARK_EVALUATE)
                    {
                        var detailEvaluateTable = GetDetailEvaluateTable(prjFileInfo);
                        if (detailEvaluateTable != null)
                        {
                            StaticObj.WordTableCache.Add(detailEvaluateTable);
                        }
                    }
                    else
                    {
                        var normalTable = GetNormalTable(table, prjFileInfo);
                        if (normalTable != null)
                        {
                            normalTable.IsHideTable = IsTableHide(table, prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(normalTable);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a click on a Word field identified by fieldCode. It returns true after the
        /// qualification dialogs whatever their result, after a confirmed project-info or select
        /// dialog, and after a dash-style checkbox toggle. Every other path returns false; the
        /// inline editors report their later commits through afterFieldClick.
        /// </summary>
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, Action afterFieldClick)
        {
            // The as cast yields null for any other type. The command invocations and the
            // CurrentProjectInfo lookups in the editor callbacks use this object.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            // An empty code does nothing and reports no change.
            if (string.IsNullOrEmpty(fieldCode))
            {
                return false;
            }

            #region 是否为资质内容编辑
            // Both qualification markers open the tables dialog on a fresh view model, each on its
            // own table id and title. The method reports true without looking at the dialog result
            // and without touching the field text.
            if (fieldCode == Entities.Constants.MARK_BIDDE_CONFIGURATION)
            {
                #region 显示资质内容
                var wordTablesVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                var editInfo = prjFileInfo.GetEditInfo(true);
                wordTablesVm.Init(editInfo, "资质内容维护", Entities.Constants.MARK_BIDDE_CONFIGURATION_CREDENTIAL_TABLE, "");
                this.WindowManager.ShowDialog(wordTablesVm);
                return true;
                #endregion
            }
            if (fieldCode == Entities.Constants.MARK_APPLY_CONTENT)
            {
                #region 显示其他表格
                var wordTablesVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                var editInfo = prjFileInfo.GetEditInfo(true);
                wordTablesVm.Init(editInfo, "其他表格", Entities.Constants.MARK_OTHER_TABLE_ID, "");
                this.WindowManager.ShowDialog(wordTablesVm);
                return true;
                #endregion
            }
            #endregion

            #region 是否为表格编辑
            // Attachment and other-table markers are edited through TableClick on the table
            // itself, so clicking their field text only shows a warning.
            if (fieldCode == Entities.Constants.MARK_ATTACHMENT_FILE || fieldCode == Entities.Constants.MARK_OTHER_TABLE)
            {
                MessageBoxService.Warning("请点击表格进行编辑！");
                return false;
            }

            // The project info marker edits seven fixed project fields together, selected by their
            // WordFieldName constants; the result is true only when the dialog is confirmed.
            if (fieldCode == Entities.Constants.MARK_PROJECT_INFO)
            {
                #region 显示项目
                var infoList = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjFileInfo.ProjectInfoList.Where(x => x.WordFieldName == Entities.Constants.MARK_PROJECT_INFO_PROJECTABANAME
                     || x.WordFieldName == Entities.Constants.MARK_PROJECT_INFO_BIDNUMBER || x.WordFieldName == Entities.Constants.MARK_PROJECT_INFO_INVCODE
                     || x.WordFieldName == Entities.Constants.MARK_PROJECT_INFO_BIDDERANAME || x.WordFieldName == Entities.Constants.MARK_PROJECT_INFO_PARTYA
                     || x.WordFieldName == Entities.Constants.MARK_PROJECT_INFO_PARTYBNAME || x.WordFieldName == Entities.Constants.MARK_PROJECT_INFO_BID_SECTION_NAME).ToList());
                var projectInfoView = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                projectInfoView.Init(Entities.Constants.MARK_PROJECT_INFO, infoList);
                return this.WindowManager.ShowDialog(projectInfoView) == true;
                #endregion
            }

            #endregion

            // GetSourceFieldCode maps the clicked range code to the code the rules use, and the
            // first rule whose WordFieldName or Code equals it is taken. With no rule the method
            // falls through to return false.
            var code = fieldCode.GetSourceFieldCode();
            var validate = prjFileInfo.ValidateList.FirstOrDefault(v => v.WordFieldName == code || v.Code == code);
            if (validate != null)
            {
                #region 编辑信息
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validate.Id);
                // A rule marked N is read-only, and the click is ignored without a message.
                if (validate.IsEnabled == "N")
                {
                    return false;
                }
                // A hidden info is editable only through its parent link. When LinkID is set, the
                // parent must hold the rule's LinkValue. When there is no link but an XmlNodePath
                // is set, the click is refused. Hidden infos with neither go on to the normal
                // checks.
                if (info != null && info.IsHide)
                {
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        //是否控制枝节的父节点
                        var parentInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == info.LinkID);
                        if (parentInfo != null)
                        {
                            // The parent passes when its value equals LinkValue, or when one side
                            // split on comma or bar contains the other. Parent A,B with LinkValue
                            // B passes, parent B with LinkValue A|B passes, and an empty parent
                            // with a non-empty LinkValue fails.
                            if (parentInfo.Value != validate.LinkValue && (string.IsNullOrEmpty(parentInfo.Value) || !(parentInfo.Value.Split(',', '|').Contains(validate.LinkValue) || validate.LinkValue.Split(',', '|').Contains(parentInfo.Value))))
                            {
                                // The warning lists the required parent values joined with 、, so
                                // LinkValue A|B shows as A、B inside the parent's name.
                                var linkValues = string.Join("、", validate.LinkValue.Split(',', '|').Where(x => !string.IsNullOrEmpty(x)));
                                MessageBoxService.Warning("请先选择【" + parentInfo.Name + "(" + linkValues + ")】!");
                                return false;
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        return false;
                    }
                }

                // IsFieldCanEdit applies the rule's own LinkID and LinkValue check, described at
                // its definition below.
                if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate))
                {
                    return false;
                }

                // The rule Type chooses the editor. Modal cases act on the dialog result at once,
                // while inline editors return false immediately and apply changes in their
                // callbacks.
                switch (validate.Type)
                {
                    // Opens a modal text editor seeded with the info's tooltip and value. After
                    // OK, info.Value is read again; a blank value falls back to the placeholder
                    // cached for the info's WordFieldName. Both the document range and the cache
                    // entry keyed by the range text are updated. The method still returns false,
                    // and the caller learns of the change through afterFieldClick.
                    case "text":
                        if (info == null)
                        {
                            return false;
                        }
                        var textEditor = ViewModelExtensions.GetVM<WordTextEditViewModel>(true);

                        textEditor.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                        if (this.WindowManager.ShowDialog(textEditor) == true)
                        {
                            string wordValue = string.IsNullOrWhiteSpace(info.Value) ? Caliburn.Micro.ExtensionMethods.GetValueOrDefault(StaticObj.WordTextFieldEmptyValueCache, info.WordFieldName) : info.Value;
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                            afterFieldClick();
                        }
                        return false;
                    // The project info is found by the rule's WordFieldName rather than by Id and
                    // shown alone in the project info dialog. On OK every field cache is rebuilt,
                    // and the whole document is refreshed only when the current document path is a
                    // Word file.
                    case "select":
                        var projectInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == validate.WordFieldName);
                        var projectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo> { projectInfo };
                        var projectInfoEditView = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                        projectInfoEditView.Init(projectInfo.Name, projectInfoList);
                        if (this.WindowManager.ShowDialog(projectInfoEditView) == true)
                        {
                            PrepareWordFieldText(prjFileInfo, null);
                            if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                            {
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            }
                            return true;
                        }
                        return false;
                    // Inline combo box. Its callback writes the chosen value into the clicked
                    // range and the text cache, then calls afterFieldClick.
                    case "dropdown":
                        wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new Word.WordEditorViewModel(validate, info, null, (v, i) =>
                        {
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, i.Value);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, i.Value, (x, y) => y = i.Value);
                            afterFieldClick();
                        }));

                        return false;
                    // Inline date picker. Its callback first runs each bar-separated command named
                    // in the rule against the project info view model, passing the info Id and
                    // true. CommandInfoChanged then gathers the fields those commands affect into
                    // valueDict.
                    case "datecn":
                    case "date":
                        wordEditView.ShowEditElement(FieldEditElementType.DateEditor, new Word.WordEditorViewModel(validate, info, null, (v, i) =>
                        {
                            var valueDict = new Dictionary<string, string>();
                            if (!string.IsNullOrEmpty(v.CommandName))
                            {
                                var commandNames = v.CommandName.Split('|');
                                foreach (var commandName in commandNames)
                                {
                                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, commandName, null, null, null, new object[] { info.Id, true });
                                }
                                this.CommandInfoChanged(prjFileInfo, v.WordFieldName, valueDict);
                            }
                            var content = "";
                            var format = "yyyy年M月d日";

                            if (!string.IsNullOrEmpty(info.Value))
                            {
                                if (v.Type == "datecn")
                                {
                                    format = "yyyy年MM月dd日";
                                }
                                // The chosen value is reformatted, so month 3 day 9 shows as 3月9日
                                // for date and 03月09日 for datecn. A cleared date writes the 【Name】
                                // placeholder to the document without changing the text cache.
                                content = i.Value.ToDateTime().ToString(format);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, content, (x, y) => y = content);
                                valueDict.AddOrUpdate(fieldRangeText, content);
                                wordEditView.UpdateWordFieldText(prjFileInfo, valueDict);
                            }
                            else
                            {
                                valueDict.AddOrUpdate(fieldRangeText, "【" + validate.Name + "】");
                                wordEditView.UpdateWordFieldText(prjFileInfo, valueDict);
                            }
                            afterFieldClick();
                        }));
                        return false;
                    // Inline multi-select bound to the select list whose Type equals the rule's
                    // CheckBoxType. Its callback writes the value, or the placeholder when blank,
                    // to the document only; WordTextFieldValueCache is left as it was.
                    case "multiselect":
                        var multiSelectInfo = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.CheckBoxType);
                        wordEditView.ShowEditElement(FieldEditElementType.CheckComboxEditor, new Word.WordEditorViewModel(validate, info, multiSelectInfo, (v, i) =>
                        {
                            var valueDict = new ConcurrentDictionary<string, string>();
                            var wordValue = string.IsNullOrWhiteSpace(i.Value) ? Caliburn.Micro.ExtensionMethods.GetValueOrDefault(StaticObj.WordTextFieldEmptyValueCache, i.WordFieldName) : i.Value;
                            valueDict.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                            wordEditView.UpdateWordFieldText(prjFileInfo, valueDict);
                            afterFieldClick();
                        }));
                        return false;
                    // Radio-style editor. After the commands run, a companion info whose
                    // WordFieldName is the range text plus MARK_CONTACT_WORD_FIELD_END is looked
                    // up. If it exists, the companion's value is written to the document and cache
                    // in the same update as the clicked field.
                    case "contact":
                    case "google-suggest":
                        wordEditView.ShowEditElement(FieldEditElementType.Radio, new Word.WordEditorViewModel(validate, info, null, (v, i) =>
                        {
                            var valueDict = new Dictionary<string, string>();
                            if (!string.IsNullOrEmpty(v.CommandName))
                            {
                                var commandNames = v.CommandName.Split('|');
                                foreach (var commandName in commandNames)
                                {
                                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, commandName, null, null, null, new object[] { info.Id, true });
                                }
                                this.CommandInfoChanged(prjFileInfo, v.WordFieldName, valueDict);
                            }
                            var wordValue = string.IsNullOrWhiteSpace(i.Value) ? Caliburn.Micro.ExtensionMethods.GetValueOrDefault(StaticObj.WordTextFieldEmptyValueCache, i.WordFieldName) : i.Value;
                            var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == fieldRangeText + Entities.Constants.MARK_CONTACT_WORD_FIELD_END);
                            if (exInfo != null)
                            {
                                valueDict.AddOrUpdate(fieldRangeText, wordValue);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                valueDict.AddOrUpdate(exInfo.WordFieldName, exInfo.Value);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);
                                wordEditView.UpdateWordFieldText(prjFileInfo, valueDict);
                            }
                            else
                            {
                                valueDict.AddOrUpdate(fieldRangeText, wordValue);
                                wordEditView.UpdateWordFieldText(prjFileInfo, valueDict);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                            }
                            afterFieldClick();
                        }));
                        return false;
                    // Remaining types: checkbox rules are split by whether the clicked code
                    // carries a dash suffix, and all other rules use the generic checked editor
                    // further below.
                    default:
                        if (validate.IsCheckBox == "Y")
                        {
                            // A plain field code with no dash opens the checked editor on the
                            // select list whose Type equals the rule Type. On commit, the field
                            // text and every dash-suffixed checkbox range belonging to it are
                            // refreshed in a single document update.
                            if (!fieldCode.Contains("-"))
                            {
                                //非下拉选择的接口
                                var selectInfo = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                                wordEditView.ShowEditElement(FieldEditElementType.IsChecked, new Word.WordEditorViewModel(validate, info, selectInfo, (v, i) =>
                                {
                                    if (!string.IsNullOrEmpty(v.CommandName))
                                    {
                                        var commandNames = v.CommandName.Split('|');
                                        foreach (var commandName in commandNames)
                                        {
                                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, commandName, null, null, null, new object[] { i.Id, true });
                                        }
                                    }
                                    var valueDict = new Dictionary<string, string>();
                                    var checkValue = i.Value;
                                    var wordValue = string.IsNullOrEmpty(i.Value) ? Caliburn.Micro.ExtensionMethods.GetValueOrDefault(StaticObj.WordTextFieldEmptyValueCache, i.WordFieldName) : i.Value;
                                    valueDict.AddOrUpdate(fieldRangeText, wordValue);
                                    // Every range starting with the field name and containing a
                                    // dash gets a check or uncheck mark. With value 2, ranges XZ-1
                                    // and XZ-2 become unchecked and checked. The suffix compared
                                    // is the text between the first and second dash.
                                    foreach (string oRangeText in allFieldRangeText.Where(x => x.Contains("-") && x.StartsWith(i.WordFieldName)))
                                    {
                                        var checkboxValue = "";
                                        if (oRangeText.Split('-')[1] == info.Value)
                                        {
                                            checkboxValue = CommonConstants.WORD_CHECK;
                                        }
                                        else
                                        {
                                            checkboxValue = CommonConstants.WORD_UNCHECK;
                                        }
                                        valueDict.AddOrUpdate(oRangeText, checkboxValue);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(oRangeText, checkboxValue, (x, y) => y = checkboxValue);
                                    }
                                    // LinkValueChanged adds the fields that depend on this value
                                    // to valueDict, so dependent changes land in the same document
                                    // update as the checkboxes.
                                    this.LinkValueChanged(prjFileInfo, i.WordFieldName, checkValue, valueDict);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, valueDict);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                    afterFieldClick();
                                }));
                                return false;
                            }
                            else
                            {
                                //下拉选择的情况
                                var values = fieldCode.Split('-');
                                string content = string.Empty;
                                //是否已处理赋值,在枚举的地方就处理了
                                bool isHasSet = false;
                                var valueDict = new Dictionary<string, string>();
                                if (values[0] == validate.WordFieldName && (values.Length == 1 || values[1] == Constants.WORD_CHECK))
                                {
                                    // Toggling the check box. If the info held WORD_CHECK, it
                                    // moves to WORD_CHECK_NAME when the rule is required or no
                                    // name-box range exists, and otherwise to empty; from any
                                    // other value it becomes WORD_CHECK. The clicked box shows
                                    // checked only for WORD_CHECK.
                                    bool hasName = validate.IsRequired == "Y" || !allFieldRangeText.Contains(values[0] + Constants.WORD_CHECK_NAME_END);
                                    info.Value = info.Value == Constants.WORD_CHECK ? (hasName ? Constants.WORD_CHECK_NAME : "") : Constants.WORD_CHECK;
                                    valueDict.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_CHECK ? CommonConstants.WORD_CHECK : CommonConstants.WORD_UNCHECK);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_CHECK ? CommonConstants.WORD_CHECK : CommonConstants.WORD_UNCHECK, (x, y) => y = info.Value == Constants.WORD_CHECK ? CommonConstants.WORD_CHECK : CommonConstants.WORD_UNCHECK);
                                    isHasSet = true;
                                }
                                else if (values[0] == validate.WordFieldName && (values.Length == 1 || values[1] == Constants.WORD_CHECK_NAME))
                                {
                                    // Mirror of the check-box toggle for the name box. Leaving
                                    // WORD_CHECK_NAME falls back to WORD_CHECK when the rule is
                                    // required or no check-box range exists, otherwise to empty.
                                    bool hasCheck = validate.IsRequired == "Y" || !allFieldRangeText.Contains(values[0] + Constants.WORD_CHECK_END);
                                    info.Value = info.Value == Constants.WORD_CHECK_NAME ? (hasCheck ? Constants.WORD_CHECK : "") : Constants.WORD_CHECK_NAME;
                                    valueDict.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_CHECK_NAME ? CommonConstants.WORD_CHECK : CommonConstants.WORD_UNCHECK);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_CHECK_NAME ? CommonConstants.WORD_CHECK : CommonConstants.WORD_UNCHECK, (x, y) => y = info.Value == Constants.WORD_CHECK_NAME ? CommonConstants.WORD_CHECK : CommonConstants.WORD_UNCHECK);
                                    isHasSet = true;
                                }
                                // For an option suffix, clicking an unselected option selects it
                                // and clicking the selected one clears it. Value A with a click on
                                // F-B gives B, and a second click on F-B gives empty.
                                if (values.Length > 1)
                                {
                                    if (!isHasSet)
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
                                    // Refreshes every range in the document. The clicked toggle is
                                    // skipped because it was set above, the bare base field
                                    // receives the new value as text, and each sibling checkbox is
                                    // checked only when its suffix equals the new value.
                                    foreach (var rangeText in allFieldRangeText)
                                    {
                                        if (isHasSet && rangeText == fieldCode)
                                        {
                                            continue;
                                        }
                                        if (rangeText == fieldCode.Split('-')[0])
                                        {
                                            valueDict.AddOrUpdate(rangeText, info.Value);
                                            StaticObj.WordTextFieldValueCache.AddOrUpdate(rangeText, info.Value, (x, y) => y = info.Value);
                                        }
                                        else if (rangeText.Split('-')[0] == values[0])
                                        {
                                            if (rangeText.Split('-')[1] == info.Value)
                                            {
                                                content = CommonConstants.WORD_CHECK;
                                            }
                                            else
                                            {
                                                content = CommonConstants.WORD_UNCHECK;
                                            }
                                            valueDict.AddOrUpdate(rangeText, content);

                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(rangeText, content, (x, y) => y = content);
                                        }
                                        // For the application-nature field, the N and G ranges get
                                        // their info's value as decoration text and are written to
                                        // the document straight away, empty or not. Content X
                                        // becomes （X） for G and （对内）X（保密） for N.
                                        if (fieldCode == Entities.Constants.APPLY_NATURE_WORD_FIELD_CODE)
                                        {
                                            if (rangeText == Entities.Constants.APPLY_NATURE_WORD_FIELD_CODE_N || rangeText == Entities.Constants.APPLY_NATURE_WORD_FIELD_CODE_G)
                                            {
                                                content = prjFileInfo.ProjectInfoList.Where(x => x.WordFieldName == rangeText).Select(x => x.Value).FirstOrDefault();
                                                if (!string.IsNullOrEmpty(content))
                                                {
                                                    if (rangeText == Entities.Constants.APPLY_NATURE_WORD_FIELD_CODE_G)
                                                    {
                                                        content = "（" + content + "）";
                                                    }
                                                    else if (rangeText == Entities.Constants.APPLY_NATURE_WORD_FIELD_CODE_N)
                                                    {
                                                        content = "（对内）" + content + "（保密）";
                                                    }
                                                }
                                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(rangeText, content, (x, y) => y = content);
                                                wordEditView.UpdateWordFieldText(prjFileInfo, rangeText, content);

                                            }

                                        }
                                    }
                                }
                                // Commands named on the rule run after the value change, and
                                // CommandInfoChanged adds the fields they touched to valueDict.
                                if (!string.IsNullOrEmpty(validate.CommandName))
                                {
                                    var commandNames = validate.CommandName.Split('|');
                                    foreach (var commandName in commandNames)
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, commandName, null, null, null, new object[] { info.Id, true });
                                    }

                                    CommandInfoChanged(prjFileInfo, validate.WordFieldName, valueDict);
                                }
                                // The link update receives the clicked suffix rather than the
                                // resulting info.Value, so clearing an option still passes that
                                // option's value.
                                LinkValueChanged(prjFileInfo, values[0], values[1], valueDict);

                                // When this info is the contact-nature field and no longer
                                // WORD_CHECK, the evaluation table's rows are emptied and it is
                                // rebuilt alone. PrepareWordTable clears the whole table cache
                                // first, so afterwards the cache holds only that table.
                                if (info.WordFieldName == Constants.MARK_CONTACT_WORD_FIELD_END && info.Value != Constants.WORD_CHECK)
                                {
                                    var evaluteTable = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.Code == Constants.MARK_EVALUATE);
                                    // 清空评估表的值
                                    evaluteTable.TabRows.Clear();
                                    this.PrepareWordTable(prjFileInfo, new List<string>() { evaluteTable.Id });
                                }

                                // All gathered changes reach the document in one call, and true
                                // tells the caller the field was changed synchronously.
                                wordEditView.UpdateWordFieldText(prjFileInfo, valueDict);
                                return true;
                            }
                        }
                        else
                        {
                            // Non-checkbox rules of other types use the checked editor with the
                            // select list matching the rule Type. The callback mirrors the radio
                            // case, and when the range text differs from the rule's WordFieldName,
                            // the base field is also written in the document but not in the cache.
                            var selectInfo = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                            wordEditView.ShowEditElement(FieldEditElementType.IsChecked, new Word.WordEditorViewModel(validate, info, selectInfo, (v, i) =>
                            {
                                var valueDict = new Dictionary<string, string>();
                                if (!string.IsNullOrEmpty(v.CommandName))
                                {
                                    var commandNames = v.CommandName.Split('|');
                                    foreach (var commandName in commandNames)
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, commandName, null, null, null, new object[] { info.Id, true });
                                    }
                                    this.CommandInfoChanged(prjFileInfo, v.WordFieldName, valueDict);
                                }
                                var wordValue = string.IsNullOrWhiteSpace(i.Value) ? Caliburn.Micro.ExtensionMethods.GetValueOrDefault(StaticObj.WordTextFieldEmptyValueCache, i.WordFieldName) : i.Value;
                                valueDict.AddOrUpdate(fieldRangeText, wordValue);
                                var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == fieldRangeText + Entities.Constants.MARK_CONTACT_WORD_FIELD_END);
                                if (exInfo != null)
                                {
                                    valueDict.AddOrUpdate(exInfo.WordFieldName, exInfo.Value);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);
                                }
                                if (fieldRangeText != validate.WordFieldName)
                                {
                                    valueDict.AddOrUpdate(validate.WordFieldName, wordValue);
                                }
                                wordEditView.UpdateWordFieldText(prjFileInfo, valueDict);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                afterFieldClick();
                            }));
                            return false;
                        }
                }
                #endregion
            }
            // Reached when no rule matches the source code; nothing is edited.
            return false;
        }

        /// <summary>
        /// A rule without LinkID is editable. Otherwise LinkID names one rule Id or several joined
        /// by bars, and editing is allowed when any linked project info has a non-empty value found
        /// inside the rule's LinkValue. If none does, or no linked rule exists, editing is refused.
        /// </summary>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                var validateInfoLinks = prjFileInfo.ValidateList.Where(v => v.Id == validate.LinkID || validate.LinkID.Split('|').Contains(v.Id)).ToList();
                foreach (var validateInfoLink in validateInfoLinks)
                {
                    var p = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.Id == validateInfoLink.Id);
                    if (p != null && !string.IsNullOrEmpty(p.Value))
                    {
                        // This is a substring test on the whole LinkValue string, so a linked
                        // value B passes for LinkValue A|B, and so does any value appearing
                        // anywhere inside it.
                        if (validate.LinkValue.Contains(p.Value))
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
        /// Handles a click on a table bookmark and returns whether its dialog was confirmed. A
        /// confirmed dialog makes the view reload its edit info.
        /// </summary>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            // The abnormal low price table is not editable from a click.
            if (bookMarkName == Constants.WORD_MARK_ABNORMAL_PRICE)//异常低价的表格
            {
                return false;
            }
            bool? dialog;
            if (bookMarkName == Constants.WORD_TABLE_ATTACHMENT_FILE)
            {
                // The attachment table opens an upload view created by the factory for the file's
                // template type.
                var attachmentTableViewModel = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                dialog = this.WindowManager.ShowDialog(attachmentTableViewModel);
            }
            else
            {
                // Any text from the first WORD_MARK_PRIFIX onward is dropped, so numbered copies
                // of a bookmark resolve to the same table rule.
                bookMarkName = bookMarkName.Contains(Constants.WORD_MARK_PRIFIX) ? bookMarkName.Split(new string[] { Constants.WORD_MARK_PRIFIX }, StringSplitOptions.None)[0] : bookMarkName;
                //通过wordmark字段查找字段
                var tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.WordMark == bookMarkName);
                //通过sbookMark字段查找字段
                if (tableValidate == null)
                {
                    // The rule is searched by WordMark, then by BookMark, then by Name, and the
                    // first lookup that finds one wins.
                    tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.BookMark == bookMarkName);
                }
                if (tableValidate == null)
                {
                    tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName);
                }
                // An unknown or disabled table opens nothing and reports false.
                if (tableValidate == null || tableValidate.IsEnabled == "N")
                {
                    return false;
                }
                switch (bookMarkName)
                {
                    // Clicking the other-table id bookmark opens qualification maintenance on the
                    // credential table, the same dialog FieldClick opens for
                    // MARK_BIDDE_CONFIGURATION.
                    case Constants.MARK_OTHER_TABLE_ID:

                        #region 资质内容维护
                        var wordTablesVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                        var editInfo = prjFileInfo.GetEditInfo(true);
                        wordTablesVm.Init(editInfo, "资质内容维护", Entities.Constants.MARK_BIDDE_CONFIGURATION_CREDENTIAL_TABLE, "");
                        dialog = this.WindowManager.ShowDialog(wordTablesVm);
                        #endregion

                        break;
                    // The other-table bookmark opens the other-tables dialog on
                    // MARK_OTHER_TABLE_ID, matching FieldClick's MARK_APPLY_CONTENT handling.
                    case Entities.Constants.MARK_OTHER_TABLE:

                        #region 维护
                        wordTablesVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                        editInfo = prjFileInfo.GetEditInfo(true);
                        wordTablesVm.Init(editInfo, "其他表格", Entities.Constants.MARK_OTHER_TABLE_ID, "");
                        dialog = this.WindowManager.ShowDialog(wordTablesVm);
                        #endregion
                        break;
                    case Entities.Constants.MARK_EVALUATE:

                        #region 评估表
                        // The evaluation table uses GetVM with false instead of GetNewVM, and is
                        // initialised with the rule's PId and Id.
                        var wordEvaluateVm = ViewModelExtensions.GetVM<WordEvaluateTableViewModel>(false);
                        wordEvaluateVm.Init(Entities.Constants.MARK_EVALUATE, tableValidate.PId, tableValidate.Id, null);
                        dialog = this.WindowManager.ShowDialog(wordEvaluateVm);
                        #endregion
                        break;
                    default:
                        // An application-nature table stays locked while the contact nature holds
                        // a value other than WORD_CHECK. The user is warned and true is returned
                        // without opening a dialog.
                        if (bookMarkName.Contains(Constants.APPLY_NATURE_WORD_FIELD_CODE))
                        {
                            if (prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == Constants.MARK_CONTACT_WORD_FIELD_END && x.Value != Constants.WORD_CHECK))
                            {
                                MessageBoxService.Warning("已保存【联系人】的信息，请先修改【联系人】中的【性质】项！");
                                return true;
                            }
                        }
                        // Every other table opens the generic tables dialog titled with the rule
                        // name and scoped by its PId and Id.
                        wordTablesVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                        editInfo = prjFileInfo.GetEditInfo(true);
                        wordTablesVm.Init(editInfo, tableValidate.Name, tableValidate.PId, tableValidate.Id);
                        dialog = this.WindowManager.ShowDialog(wordTablesVm);
                        break;
                }
            }
            // A null result from a closed dialog counts as not confirmed, and GetValueOrDefault
            // turns it into false.
            if (dialog == true)
            {
                wordEditView.ReloadEditInfo(false);
            }
            return dialog.GetValueOrDefault();
        }


        /// <summary>
        /// 是否隐藏表格
        /// </summary>
        /// <param name="tb"></param>
        /// <param name="projectInfoList"></param>
        /// <returns></returns>
        public override bool IsTableHide(ProjectTable tb, IList<ProjectNumberInfo> projectInfoList)
        {
            // Only the table with Id HJPFNR can be hidden. It is hidden when the project info
            // DBFSFNYBH is not WORD_CHECK, and that info must be present in the list. Hiding also
            // clears the table's rows, so the row data is dropped from the ProjectTable object
            // itself, not just from the view.
            bool isHide = false;
            if (tb.Id == "HJPFNR")
            {
                if (projectInfoList.FirstOrDefault(x => x.Id == "DBFSFNYBH").Value != Constants.WORD_CHECK)
                {
                    //不需要显示评估的时候清空表格行
                    tb.TabRows.Clear();
                    isHide = true;
                }
            }
            return isHide;
        }



        /// <summary>
        /// Builds the evaluation table from TechArticlesList. Articles are grouped by Title and
        /// FileNodeNew, and each group gets one row per article, with group-level cells spanning
        /// the group. A totals row closes the table. With no article list, only the header row is
        /// returned.
        /// </summary>
        public static WordDataTable GetDetailEvaluateTable(BidderFileInfo prjinfo)
        {
            //表格名稱
            string tableName = Entities.Constants.MARK_EVALUATE;
            //数据表对象
            var wordTable = new WordDataTable();
            wordTable.MarkName = tableName;
            wordTable.TableName = tableName;
            //表头
            bool hasScore = false;
            // The width of column n is colWidths[n - 1], so 评审项 in column 2 is 120 wide.
            float[] colWidths = new float[9] { 50, 120, 90, 90, 200, 180, 80, 80, 120 };
            // The columns are laid out in the order the headers are added. The same dictionary is
            // reused per group, with its values overwritten to carry that group's 序号, 评审项 and 备注
            // texts.
            var headDict = new Dictionary<string, string>();
            headDict.Add("序号", "");
            headDict.Add("评审项", "");
            if (hasScore)
            {
                headDict.Add("分数(通过/不足/不通过)", "");
            }
            else
            {
                headDict.Add("符合性", "");
            }
            headDict.Add("是否通过", "");
            headDict.Add("原因", "");
            headDict.Add(Entities.Constants.MARK_EVALUATE, "");
            headDict.Add("评审得分", "");
            headDict.Add("备注", "");
            // CellCount comes from the header count, eight with the 符合性 layout.
            wordTable.CellCount = headDict.Count;

            //设置表头
            var row = new Row();
            var cell = new Cell();
            int colIndex = 1, rowIndex = 1;

            // Header cells sit on row 1 in columns 1 to 8, centered both ways.
            foreach (var item in headDict)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = colWidths[colIndex - 1];
                row.Cells.Add(cell);
                colIndex++;
            }
            row.IsHeader = true;
            // Data rows start at index 2, right after the header.
            rowIndex++;

            //填充数据

            wordTable.Rows.Add(row);
            var reviewArticlesList = prjinfo.TechArticlesList;
            if (reviewArticlesList != null)
            {
                //评审内容
                var tables = reviewArticlesList.GroupBy(x => new { x.Title, x.FileNodeNew }).ToList();
                var parentItems = reviewArticlesList.GroupBy(x => new { x.Title, x.FileNodeNew, x.TotalMinScore, x.TotalMaxScore }).ToList();
                var totalMinScore = parentItems.Sum(x => x.Key.TotalMinScore.ToDecimal());
                var totalMaxScore = parentItems.Sum(x => x.Key.TotalMaxScore.ToDecimal());

                #region 基本信息

                // These accumulate per-article ScoreLow and ScoreHeight for the last totals cell,
                // separately from the group-level totals above.
                decimal totMinScore, totMaxScore;
                totMinScore = totMaxScore = 0;
                int index = 1;
                foreach (var tableChildren in tables)
                {
                    colIndex = 1;
                    // Groups are numbered from 1 in order of first appearance, and 备注 shows the
                    // FileNodeNew of the group's first article.
                    headDict["序号"] = (index++).ToString();
                    headDict["评审项"] = tableChildren.Key.Title;
                    headDict["备注"] = tableChildren.Select(x => x.FileNodeNew).FirstOrDefault();
                    Row rowTmp = null;
                    int rowIndex2 = 0;
                    // One Row is created per article. rowTmp is the group's first Row and receives
                    // the spanning cells, while per-article cells go onto row, the group's last
                    // Row object; every cell is placed by its RowIndex.
                    foreach (var items in tableChildren.ToList())
                    {
                        row = new Row();
                        if (rowIndex2++ == 0)
                        {
                            rowTmp = row;
                        }
                        wordTable.Rows.Add(row);
                    }
                    foreach (var item in headDict)
                    {
                        switch (item.Key)
                        {
                            case "序号"://序号
                            case "评审项"://评审项
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.ColIndex = colIndex;
                                cell.Style.Width = colWidths[colIndex - 1];
                                // RowSpan counts the rows after the first, so a group of 3
                                // articles spans rows rowIndex to rowIndex plus 2 with RowSpan 2.
                                cell.RowSpan = tableChildren.Count() - 1;
                                cell.OriginalValue = item.Value;
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                rowTmp.Cells.Add(cell);
                                break;
                            case "符合性"://符合性
                            case "分数(通过/不足/不通过)"://分数
                                var rowIndex3 = rowIndex;
                                // Articles are sub-grouped by their total pair, and each pair gets
                                // one cell spanning its articles, showing the max total since
                                // hasScore is false. Totals 5, 5, 8 give a 5 cell spanning two
                                // rows and an 8 cell on the next row.
                                foreach (var ids in tableChildren.ToList().GroupBy(x => new { x.TotalMinScore, x.TotalMaxScore }))
                                {
                                    var scoreValue = hasScore ? ids.Key.TotalMinScore + "/" + ids.Key.TotalMaxScore : ids.Key.TotalMaxScore;
                                    cell = new Cell();
                                    cell.RowIndex = rowIndex3++;
                                    cell.ColIndex = colIndex;
                                    cell.Style.Width = colWidths[colIndex - 1];
                                    cell.RowSpan = ids.Count() - 1;
                                    // The row cursor moves past the spanned rows, one for the cell
                                    // plus its RowSpan, so the next sub-group starts directly
                                    // below.
                                    rowIndex3 += cell.RowSpan;
                                    cell.OriginalValue = scoreValue;
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    rowTmp.Cells.Add(cell);
                                }
                                break;
                            case "是否通过"://是否通过
                                int rowIndex4 = rowIndex;
                                // 是否通过 shows each article's TitleNum on its own row starting at
                                // the group's first row.
                                foreach (var tempTables in tableChildren.ToList())
                                {
                                    cell = new Cell();
                                    cell.RowIndex = rowIndex4++;
                                    cell.ColIndex = colIndex;
                                    cell.Style.Width = colWidths[colIndex - 1];
                                    cell.OriginalValue = tempTables.TitleNum;
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    row.Cells.Add(cell);
                                }
                                break;
                            case "原因"://原因
                                int rowIndex5 = rowIndex;
                                // 原因 lists each article's Name, one row per article.
                                foreach (var tempTables in tableChildren.ToList())
                                {
                                    cell = new Cell();
                                    cell.RowIndex = rowIndex5++;
                                    cell.ColIndex = colIndex;
                                    cell.Style.Width = colWidths[colIndex - 1];
                                    cell.OriginalValue = tempTables.Name;
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    row.Cells.Add(cell);
                                }
                                break;
                            case Entities.Constants.MARK_EVALUATE://评审标准
                                int rowIndex6 = rowIndex;
                                // The standard column shows PfbzName and is the only data column
                                // aligned left.
                                foreach (var tempTables in tableChildren.ToList())
                                {
                                    cell = new Cell();
                                    cell.RowIndex = rowIndex6++;
                                    cell.ColIndex = colIndex;
                                    cell.Style.Width = colWidths[colIndex - 1];
                                    cell.OriginalValue = tempTables.PfbzName;
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    row.Cells.Add(cell);
                                }
                                break;
                            case "评审得分"://评审得分
                                int rowIndex7 = rowIndex;
                                // The score column shows ScoreLow/ScoreHeight per article and adds
                                // both to the running totals used in the totals row.
                                foreach (var tempTables in tableChildren.ToList())
                                {
                                    cell = new Cell();
                                    cell.RowIndex = rowIndex7++;
                                    cell.ColIndex = colIndex;
                                    cell.Style.Width = colWidths[colIndex - 1];
                                    cell.OriginalValue = tempTables.ScoreLow + "/" + tempTables.ScoreHeight;
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    row.Cells.Add(cell);

                                    totMinScore += tempTables.ScoreLow.ToDecimal();
                                    totMaxScore += tempTables.ScoreHeight.ToDecimal();
                                }
                                break;
                            // Only 备注 reaches this case, and it is the last column. Because
                            // rowIndex advances by the group size only here, every earlier column
                            // of the group used the group's starting row; a column added after 备注
                            // would start on the next group's row.
                            default:
                                var childCount = tableChildren.Count();
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.ColIndex = colIndex;
                                cell.Style.Width = colWidths[colIndex - 1];
                                cell.RowSpan = childCount - 1;
                                cell.OriginalValue = item.Value;
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                rowTmp.Cells.Add(cell);
                                rowIndex += childCount;

                                break;
                        }
                        colIndex++;

                    }
                }
                // 合计
                row = new Row();

                // Each entry holds cell text and ColSpan. 合计 spans two columns, and since colIndex
                // grows by span plus one, the cells land in columns 1, 3, 4 and 5.
                var rowItem = new List<KeyValuePair<string, int>>();
                rowItem.Add(new KeyValuePair<string, int>("合计", 1));
                if (hasScore)
                {
                    rowItem.Add(new KeyValuePair<string, int>(totalMinScore.ToString("0.00") + "/" + totalMaxScore.ToString("0.00"), 0));
                    rowItem.Add(new KeyValuePair<string, int>("", 0));
                }
                else
                {
                    // Totals are formatted with two decimals, so 12.5 becomes 12.50. The last cell
                    // shows the summed article scores as min/max.
                    rowItem.Add(new KeyValuePair<string, int>(totalMaxScore.ToString("0.00"), 0));
                    rowItem.Add(new KeyValuePair<string, int>("", 0));
                    rowItem.Add(new KeyValuePair<string, int>(totMinScore.ToString("0.00") + "/" + totMaxScore.ToString("0.00"), 0));
                }
                colIndex = 1;
                foreach (var item in rowItem)
                {
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.OriginalValue = item.Key;
                    cell.ColSpan = item.Value;
                    colIndex += cell.ColSpan + 1;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                }
                // The totals row takes the row after the last group, and its Row object is
                // appended after all data rows.
                rowIndex++;
                wordTable.Rows.Add(row);

                #endregion

            }

            // The table is returned even when only the header was built, so callers receive a
            // table for any file.
            return wordTable;
        }
    }
}
