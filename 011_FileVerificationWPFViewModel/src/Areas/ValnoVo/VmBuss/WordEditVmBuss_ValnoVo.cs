/*
 * Fills the shared StaticObj caches that drive a Word template's fields, checkboxes and tables,
 * and handles clicks on fields and tables in that document. PrepareWordFieldText turns each
 * project value into display text, checkbox keys and empty-field placeholders. PrepareWordTable
 * fills the table cache with WordDataTable objects, including the scoring table built by
 * GetDetailEvaluateTable_ValnoVo. FieldClick and TableClick open dialogs or inline editors through
 * the window manager and the edit view service, then write edited values back into both the
 * document and the same caches. The click handlers read those caches, so the Prepare methods must
 * run before clicks are handled, and FieldClick can rerun both Prepare methods itself.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.ValnoVo;

using FileVerification.Common;

using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;

using FileVerification.WPF.ViewModel.Buss;
using FileVerification.WPF.ViewModel.Word;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.ValnoVo.VmBuss
{
    /// <summary>
    /// Editor logic for the ValnoVo template. It fills the field, checkbox and table caches from the
    /// project data and handles clicks on fields and tables in the Word document.
    /// </summary>
    public class WordEditVmBuss_ValnoVo : WordeEditVmBussBase
    {
        /// <summary>
        /// Passes both services to the base class. The click handlers below use them as
        /// WindowManager for modal dialogs and as MessageBoxService for warnings.
        /// </summary>
        public WordEditVmBuss_ValnoVo(IWindowManager windowManager,IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {

        }

        /// <summary>
        /// Rebuilds the text and checkbox caches from the project's values, or only from the values
        /// whose Id is in ids. Each value is paired with its validation entry by Id, and a value
        /// with no entry adds nothing. The empty-value placeholder cache is not cleared here, so
        /// placeholders from earlier calls stay until a field with the same name overwrites them.
        /// </summary>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Both caches are cleared before refilling because most fills below use TryAdd, which
            // does not overwrite an existing key. With a non-null ids list, values outside that
            // list end up absent from both caches.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();
            IList<ProjectNumberInfo> projectNumberInfoList;
            // A null ids list means every value. An empty list matches nothing, so both caches
            // stay empty apart from the two summary entries added at the end.
            if (ids == null)
            {
                projectNumberInfoList = prjFileInfo.ProjectInfoList;
            }
            else
            {
                projectNumberInfoList = prjFileInfo.ProjectInfoList.Where(x => ids.Contains(x.Id)).ToList();
            }
            foreach (var info in projectNumberInfoList)
            {
                // FirstOrDefault takes the first validation entry with a matching Id, so later
                // entries with a duplicate Id in ValidateList are ignored.
                var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(v => v.Id == info.Id);
                if (validateInfo != null)
                {
                    if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        // The placeholder for a blank field is the validation name inside
                        // full-width parentheses with inner spaces. AddOrUpdate lets the last
                        // value seen for a field name win.
                        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, "（ " + validateInfo.Name + " ）", (x, y) => y = "（ " + validateInfo.Name + " ）");
                    }

                    //如果控件是复选框，需要初始化指定的单选框字段值
                    if (validateInfo.IsCheckBox == "True" && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        // A checkbox value is keyed as field name, hyphen and value; for example,
                        // field X with value True gives key X-True mapped to True. FieldClick
                        // later splits clicked codes of this shape on the hyphen.
                        StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + "-" + info.Value, info.Value);
                    }
                    //如果是以下拉框形式呈现，需要初始化指定的下拉框字段值
                    if (validateInfo.Type == "select" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                    {
                        // Only the first select list whose Type equals CheckBoxType supplies the
                        // options.
                        var selectData = prjFileInfo.SelectList.Where(v => v.Type == validateInfo.CheckBoxType).FirstOrDefault();

                        // If no select list matches CheckBoxType, no option values are cached.
                        if (selectData != null)
                        foreach (var item in selectData.OptionList)
                        {
                            // Each option gets its own key of field name, hyphen and option value,
                            // whichever member is compared below.
                            var key = validateInfo.WordFieldName + "-" + item.Value;
                            // A blank stored value caches none of the options, so every option of
                            // that field stays absent from the checkbox cache.
                            if (!string.IsNullOrEmpty(info.Value))
                            {
                                //处理多选。用逗号分隔。
                                if (info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "Value" ? item.Value : item.Idx.ToString()))
                                {
                                    // The stored value is a comma-separated list. It is compared
                                    // with the option's Value when CheckBoxValueMember is Value,
                                    // and with its Idx otherwise. For a stored 1,3 compared by
                                    // index, options with Idx 1 and 3 are cached under their
                                    // Value, and the other options are not.
                                    StaticObj.WordCheckBoxValueCache.TryAdd(key, item.Value);
                                }
                            }
                        }
                    }

                    // The raw value is used as is unless the type asks for date formatting and the
                    // value parses. Text that fails DateTime.TryParse is cached unchanged.
                    var value = info.Value;
                    // Type names are compared here after ToLower, unlike the exact switch in
                    // FieldClick. A date value is written with the 年, 月 and 日 suffixes and no
                    // leading zeros on month or day.
                    if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out DateTime date))
                    {
                        value = date.ToString("yyyy年M月d日");
                    }
                    else if (validateInfo.Type.ToLower() == "year" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out DateTime date1))
                    {
                        // A year field keeps only the four-digit year followed by 年.
                        value = date1.ToString("yyyy年");
                    }
                    else if (validateInfo.Type.ToLower() == "month" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out DateTime date2))
                    {
                        // A month field keeps the year and the month, each followed by its suffix,
                        // with no leading zero on the month.
                        value = date2.ToString("yyyy年M月");
                    }

                    // A field with no Word field name is cached under the validation Code, or
                    // under the value's Name when Code is null. An empty Code is still used as the
                    // key, because only null triggers the fallback.
                    if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, value);
                    }
                    else
                    {
                        // TryAdd keeps the first value written for a name. When two values map to
                        // the same Word field, the one earlier in the list is shown.
                        StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, value);
                    }
                    //如果需要进行【因编辑博士Bug而被同步的字段】，默认值初始化
                    if (validateInfo.IsInitValueByDefaultValue)
                    {
                        // This uses AddOrUpdate with the same key rule as above, so DefaultValue
                        // replaces whatever value was just cached, even a non-empty one.
                        StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (x, y) => y = validateInfo.DefaultValue);
                    }
                }
            }

            // Env_ValnoVo.GetZzContent builds the summary text from the project tables; its
            // boolean argument differs between this call and the next. The result is stored under
            // the summary name plus a -详 suffix, which FieldClick treats as a click target.
            var content = Env_ValnoVo.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "资质与人员摘要内容", true);

            if (string.IsNullOrEmpty(content))
            {
                // An empty summary is replaced by 无, so the cached text for this field is never
                // empty.
                content = "无";
            }
            // AddOrUpdate, not TryAdd, lets this computed text replace any value that a project
            // entry already put under the same key.
            StaticObj.WordTextFieldValueCache.AddOrUpdate("资质与人员摘要内容-详", content, (x, y) => y = content);

            //另外取出招标文件中的“资质摘要内容”计算符合有无情况
            content = Env_ValnoVo.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "资质与人员摘要符合情况", false);

            if (string.IsNullOrEmpty(content))
            {
                // An empty result from the second call is replaced by a fixed sentence, so this
                // field also never caches empty text.
                content = "不含资质证书与专家人员要求";
            }
            // Same overwrite rule as the content summary. Both keys end in -详, which sends clicks
            // on them to the personnel table dialog in FieldClick.
            StaticObj.WordTextFieldValueCache.AddOrUpdate("资质与人员摘要符合情况-详", content, (x, y) => y = content);
        }

        /// <summary>
        /// Rebuilds the table cache. With no table ids it builds every project table plus the
        /// scoring table and the attachment table. With ids it rebuilds only the listed tables and
        /// sets their hidden flag. In both cases the whole cache is cleared first, so a partial
        /// call leaves only the listed tables in it.
        /// </summary>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            StaticObj.WordTableCache.Clear();
            // A null project returns after the clear, which leaves the table cache empty.
            if (prjFileInfo == null)
            {
                return;
            }
            // A null or empty id list both select the full rebuild.
            if (tableIds == null || tableIds.Count == 0)
            {
                //无需与表格范围中保持一致
                var markTableNotInWord = "资质与人员摘要内容";
                List<ProjectTable> projectTables = new List<ProjectTable>();
                // Tables bookmarked with the summary name go into the local projectTables list,
                // not the cache, so none of them is built here. Every other table goes through
                // GetNormalTable and is cached only when that call returns a table.
                foreach (var item in prjFileInfo.ProjectTableList)
                {
                    if(item.Bookmark == markTableNotInWord)
                    {
                        projectTables.Add(item);
                    }
                    else
                    {
                        var tableNormal = GetNormalTable(item, prjFileInfo);
                        if (tableNormal != null)
                        {
                            StaticObj.WordTableCache.Add(tableNormal);
                        }
                    }
                }

                //无需与表格范围中保持一致
                var tableHighStandard = GetDetailEvaluateTable_ValnoVo(prjFileInfo);

                // GetDetailEvaluateTable_ValnoVo returns the table object it creates on every
                // path, so this check passes and the scoring table is added in each full rebuild.
                if (tableHighStandard != null)
                {
                    StaticObj.WordTableCache.Add(tableHighStandard);
                }


                //附表
                var tableAttach = GetAttachFileTable(prjFileInfo);
                // The attachment table is appended last, after the normal tables and the scoring
                // table.
                StaticObj.WordTableCache.Add(tableAttach);
            }
            else
            {
                // Only tables whose Id is in tableIds are rebuilt. An id with no matching table
                // adds nothing.
                foreach (var item in prjFileInfo.ProjectTableList.Where(x => tableIds.Contains(x.Id)))
                {
                    // A listed table named 评标办法 is rebuilt with the scoring-table builder instead
                    // of GetNormalTable.
                    if(item.Name == "评标办法")
                    {
                        var tableAttach = GetDetailEvaluateTable_ValnoVo(prjFileInfo);
                        if (tableAttach != null)
                        {
                            StaticObj.WordTableCache.Add(tableAttach);
                        }
                    }
                    else
                    {
                        var tableNormal = GetNormalTable(item, prjFileInfo);
                        if (tableNormal != null)
                        {
                            // IsTableHide runs after GetNormalTable has built the table, and it
                            // can clear the source table's rows. IsHideTable is set only on this
                            // partial path.
                            tableNormal.IsHideTable = IsTableHide(item,prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(tableNormal);
                        }
                    }                   

                }
            }
        }

        /// <summary>
        /// Handles a click on a Word field identified by fieldCode. It opens a modal dialog, shows
        /// an inline editor whose callback writes the new value to the document and the caches and
        /// then calls afterFieldClick, or toggles a checkbox in place. It returns true only when a
        /// summary dialog is shown, a select dialog is confirmed, or a checkbox is toggled in
        /// place. Inline editors return false at once, because their work happens later in the
        /// callback.
        /// </summary>
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The generic view model is cast with as, so a T of another type gives null here. The
            // editor callbacks read CurrentProjectInfo from this view model and invoke commands on
            // it.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;

            // An empty code is not a field click and is ignored.
            if (string.IsNullOrEmpty(fieldCode))
            {
                return false;
            }
            // This summary key, cached by PrepareWordFieldText, opens the multi-person table
            // dialog on ZzRygl2019. The method returns true whatever the dialog result.
            if (fieldCode == "资质与人员摘要内容-详")
            {
                //资质及人员横向填表模式点查看
                var vmTable = ViewModelExtensions.GetNewVM<WordTablesViewModel>();

                var prjEditInfo = prjFileInfo.GetEditInfo();
                vmTable.Init(prjEditInfo, "ZzRygl2019", "人员信息");//多人员填表

                WindowManager.ShowDialog(vmTable);
                return true;
            }
            else if (fieldCode == "资质与人员摘要符合情况-详")
            {
                //资质及人员横向填表模式点查看
                var vmTable = ViewModelExtensions.GetNewVM<WordTablesViewModel>();

                var prjEditInfo = prjFileInfo.GetEditInfo();
                vmTable.Init(prjEditInfo, "ZzRygl2019", "人员信息");//多人员填表

                WindowManager.ShowDialog(vmTable);
                return true;
            }
            else if (fieldCode == "列表附件-证书情况" || fieldCode == "列表附件-个人简历")
            {
                // The two list attachment fields are not edited here. A click only shows a warning
                // and falls through to the final return false.
                MessageBoxService.Warning("请点击续表页对应的科目表格");
            }
            else
            {
                // The clicked code is mapped through FormatHelper.GetSourceFieldCode and matched
                // against the Word field name or the Code of a validation entry; the first match
                // wins. An unmatched code reaches the final return false.
                var code = FormatHelper.GetSourceFieldCode(fieldCode);
                var validate = prjFileInfo.ValidateList.FirstOrDefault(v => v.WordFieldName == code || v.Code==code);
                if (validate != null)
                {
                    // info is null when no project value shares the validation Id. Only the text
                    // case tests for this and returns false.
                    var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validate.Id);
                    // A disabled field ignores the click before any hidden-field or editability
                    // check.
                    if (validate.IsEnabled == "False")
                    {
                        return false;
                    }

                    //如果是被隐藏的，且配置了联动，查询联动目标字段的值，如果两个字段的值都不相等则提示
                    if (info != null && info.IsHide)
                    {
                        if (!string.IsNullOrEmpty(info.LinkID))
                        {
                            var linkInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == info.LinkID);
                            //如果不为空说明根据规则切换
                            //如果为空，默认隐藏，不提示
                            if (linkInfo != null)
                            {
                                //复选框赋值字段联动
                                if (linkInfo.Value != validate.LinkValue && (string.IsNullOrEmpty(linkInfo.Value) || (!linkInfo.Value.Split(new char[] { ',', '|' }).Contains(validate.LinkValue) && !validate.LinkValue.Split(new char[] { ',', '|' }).Contains(linkInfo.Value))))
                                {
                                    // The warning shows when the linked value differs from
                                    // LinkValue and, if it is not empty, neither side's comma- or
                                    // bar-separated list contains the other. For LinkValue A|B, a
                                    // linked value of B passes and editing continues. A linked
                                    // value of C shows A或B in the message and stops. An empty
                                    // linked value warns unless it equals LinkValue exactly.
                                    var msg = validate.LinkValue.Split(new char[] { ',', '|' }).Where(x => !string.IsNullOrEmpty(x));
                                    MessageBoxService.Warning("该字段已设为隐藏状态。根据【" + linkInfo.Name + "】的值：" + string.Join("或", msg) + "  自动切换字段。");
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            //表示没有联动,但是却显示赋值的字段。不打开弹窗。
                            if (!string.IsNullOrEmpty(validate.XmlNodePath))
                            {
                                // A hidden field with no link but with an XmlNodePath ignores the
                                // click. A hidden field with neither goes on to editing.
                                return false;
                            }
                        }
                    }
                    //一些校验的赋值需求
                    if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate))
                    {
                        return false;
                    }

                    // The switch compares Type exactly, so only these lower-case names reach the
                    // named cases. Every other type goes to default, which also handles checkbox
                    // fields.
                    switch (validate.Type)
                    {
                        case "text":
                            {
                                if (info == null) return false;
                                var editDialogVm = ViewModelExtensions.GetVM<WordTextEditViewModel>();
                                editDialogVm.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                                if (WindowManager.ShowDialog(editDialogVm) == true)
                                {
                                    // After OK the new text is read back from info.Value. A blank
                                    // value shows the placeholder that PrepareWordFieldText cached
                                    // for the field's name.
                                    var wordValue = (string.IsNullOrWhiteSpace(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                                    // The cache is updated under the clicked range text, so it
                                    // matches what the document now shows at that range.
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                    afterFieldClick.Invoke();
                                }
                            }
                            // Returns false even after a successful edit; follow-up work runs
                            // through afterFieldClick.
                            return false;
                        // radio and radiotext share one inline editor. The code inside the
                        // callback runs only when the editor invokes it, with v the validation
                        // entry and i the project value.
                        case "radio":
                        case "radiotext":
                            {
                                //点击复选框弹出关联文本框
                                wordEditView.ShowEditElement(FieldEditElementType.RadioText, new WordEditorViewModel(validate, info, null,
                                        (v, i) =>
                                        {
                                            // dict collects every range text to rewrite, so the
                                            // document is updated in a single UpdateWordFieldText
                                            // call. CommandInfoChanged can add entries for fields
                                            // changed by the commands.
                                            var dict = new Dictionary<string, string>();
                                            //执行命令
                                            if (!string.IsNullOrEmpty(v.CommandName))
                                            {
                                                foreach (var command in v.CommandName.Split(new char[] { '|' }))
                                                {
                                                    // Each name in the bar-separated CommandName is
                                                    // invoked as a Caliburn.Micro action on the text
                                                    // view model, with the value's Id and true as
                                                    // arguments.
                                                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[] { info.Id, true });
                                                }
                                                CommandInfoChanged(prjFileInfo, v.WordFieldName, dict);
                                            }
                                            var wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                            // A companion value whose Word field name is the range
                                            // text plus _Ex is looked up in the view model's
                                            // current project, not in prjFileInfo. When it exists,
                                            // it is written and cached together with the main
                                            // field.
                                            var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == fieldRangeText + "_Ex");
                                            if (exInfo != null)
                                            {
                                                dict.AddOrUpdate(fieldRangeText, wordValue);
                                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                                dict.AddOrUpdate(exInfo.WordFieldName, exInfo.Value);
                                                StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);
                                                wordEditView.UpdateWordFieldText(prjFileInfo, (IDictionary<string, string>)dict);
                                            }
                                            else
                                            {
                                                // Without a companion, only the clicked range is
                                                // written and cached.
                                                dict.AddOrUpdate(fieldRangeText, wordValue);
                                                wordEditView.UpdateWordFieldText(prjFileInfo, (IDictionary<string, string>)dict);
                                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                            }
                                            afterFieldClick.Invoke();
                                        }));
                            }
                            return false;
                        // The select-with-text editor writes the picked value as is. It does not
                        // fall back to the empty placeholder and runs no commands.
                        case "selecttext":
                            {
                                //点击下拉框弹出关联文本框
                                wordEditView.ShowEditElement(FieldEditElementType.SelectText, new WordEditorViewModel(validate, info, null,
                                        (v, i) =>
                                        {
                                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, i.Value);
                                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, i.Value, (x, y) => y = i.Value);
                                            afterFieldClick.Invoke();
                                        }));
                            }
                            return false;
                        // date and year share the date picker. month is not listed, so a month
                        // field reaches the default case.
                        case "date":
                        case "year":
                            {
                                //日期选择器
                                wordEditView.ShowEditElement(FieldEditElementType.DateTimePicker, new WordEditorViewModel(validate, info, null,
                                        (v, i) =>
                                        {
                                            var dict = new Dictionary<string, string>();
                                            //执行命令
                                            if (!string.IsNullOrEmpty(v.CommandName))
                                            {
                                                foreach (var command in v.CommandName.Split(new char[] { '|' }))
                                                {
                                                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[] { info.Id, true });
                                                }
                                                CommandInfoChanged(prjFileInfo, v.WordFieldName, dict);
                                            }

                                            var content = "";
                                            // A non-empty value is formatted as in
                                            // PrepareWordFieldText, cached and written. An empty
                                            // value writes the name placeholder to the document
                                            // and leaves the text cache unchanged.
                                            if (!string.IsNullOrEmpty(info.Value))
                                            {
                                                if (v.Type == "year")
                                                {
                                                    content = i.Value.ToDateTime().ToString("yyyy年");
                                                }
                                                else
                                                {
                                                    content = i.Value.ToDateTime().ToString("yyyy年M月d日");
                                                }
                                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, content, (x, y) => y = content);
                                                dict.AddOrUpdate(fieldRangeText, content);
                                                wordEditView.UpdateWordFieldText(prjFileInfo, (IDictionary<string, string>)dict);
                                            }
                                            else
                                            {
                                                dict.AddOrUpdate(fieldRangeText, "（ " + validate.Name + " ）");
                                                wordEditView.UpdateWordFieldText(prjFileInfo, (IDictionary<string, string>)dict);
                                            }

                                            afterFieldClick.Invoke();
                                        }));
                            }
                            return false;
                        // custom fields pick from the select list whose Type equals CheckBoxType.
                        // The callback rewrites the document and leaves the text cache as it is.
                        case "custom":
                            {
                                wordEditView.ShowEditElement(FieldEditElementType.SelectList, new WordEditorViewModel(validate, info, prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.CheckBoxType),
                                     (v, i) =>
                                     {
                                         var dict = new ConcurrentDictionary<string, string>();
                                         var wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                         dict.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                         wordEditView.UpdateWordFieldText(prjFileInfo, (IDictionary<string, string>)dict);
                                         afterFieldClick.Invoke();
                                     }
                                ));
                            }
                            return false;
                        case "select":
                            {
                                // The select case edits the first value with the same Word field
                                // name in a full dialog, wrapped in a one-item collection.
                                var numberInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == validate.WordFieldName);
                                var infoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                                infoList.Add(numberInfo);
                                var vmInfo = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                                vmInfo.Init(numberInfo.Name, infoList);
                                if (WindowManager.ShowDialog(vmInfo) == true)
                                {
                                    // After OK every field cache is rebuilt from scratch. If the
                                    // file built from BaseDir and currentDocUrl is a Word file,
                                    // the whole document is then refreshed from those caches, the
                                    // disabled field list and the sync dictionary.
                                    PrepareWordFieldText(prjFileInfo, null);
                                    if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                                    {
                                        wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                                    }
                                    return true;
                                }
                            }
                            return false;
                        // Covers every other type. A checkbox field clicked on its whole name
                        // opens a single-choice select box. A checkbox field clicked on one option
                        // range, named field-hyphen-option, is toggled in place. All other fields
                        // open the single-choice select box at the end.
                        default:
                            {
                                if (validate.IsCheckBox == "True")
                                {
                                    if (!fieldCode.Contains("-"))
                                    {
                                        //点击下拉框弹出关联文本框
                                        var selectData = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                                        wordEditView.ShowEditElement(FieldEditElementType.SelectBoxSingle, new WordEditorViewModel(validate, info, selectData,
                                            (v, i) =>

                                            {
                                                //执行命令
                                                if (!string.IsNullOrEmpty(v.CommandName))
                                                {
                                                    foreach (var command in v.CommandName.Split(new char[] { '|' }))
                                                    {
                                                        // Commands receive the callback value's Id here,
                                                        // while the other callbacks pass the outer info's
                                                        // Id.
                                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[] { i.Id, true });
                                                    }
                                                }
                                                var dict = new Dictionary<string, string>();
                                                var selectValue = i.Value;
                                                var wordValue = string.IsNullOrEmpty(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                                dict.AddOrUpdate(fieldRangeText, wordValue);
                                                // Every option range of this field in the document,
                                                // found by a hyphen and the field name as prefix, is
                                                // checked when its suffix equals the stored
                                                // info.Value and unchecked otherwise. With a stored
                                                // value of B, range X-B gets WORD_CHECK and X-A gets
                                                // WORD_UNCHECK.
                                                foreach (var rangeText in allFieldRangeText.Where(x => x.Contains("-") && x.StartsWith(i.WordFieldName)))
                                                {
                                                    var checkboxValue = rangeText.Split(new char[] { '-' })[1] == info.Value ? FileVerification.Common.Entities.Constants.WORD_CHECK : FileVerification.Common.Entities.Constants.WORD_UNCHECK;
                                                    dict.AddOrUpdate(rangeText, checkboxValue);
                                                    // The cache takes the check or uncheck mark, whether or not the key is new.
                                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(rangeText, checkboxValue, (x, y) => y = checkboxValue);
                                                }

                                                //联动子项选中项
                                                LinkValueChanged(prjFileInfo, i.WordFieldName, selectValue, dict);
                                                // The main field, all option marks and any linked
                                                // child entries reach the document in one call. The
                                                // text cache gets the main field afterwards.
                                                wordEditView.UpdateWordFieldText(prjFileInfo, (IDictionary<string, string>)dict);
                                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                                afterFieldClick.Invoke();
                                            }));
                                        return false;
                                    }
                                    else
                                    {
                                        var content = string.Empty;
                                        // froms[0] is the field name and froms[1] the option part.
                                        // This branch requires a hyphen, so froms has at least two
                                        // parts, and the later reads of froms[1] depend on that.
                                        var froms = fieldCode.Split(new char[] { '-' });
                                        // isNoChangeEachOne marks a click on the field's own True
                                        // or False box that was handled by the direct toggle. The
                                        // option pass below then leaves info.Value alone and skips
                                        // the clicked range.
                                        var isNoChangeEachOne = false;

                                        var dictFields = new Dictionary<string, string>();

                                        //点击的可能是一个父级复选框,直接更新，不用弹窗
                                        if (froms[0] == validate.WordFieldName
                                                && (froms.Length == 1 || froms[1] == "False"))
                                        {
                                            // A click on the False box changes a value of False to
                                            // True. If the field is not required and a range named
                                            // field-WORD_CHECK exists, it becomes empty instead.
                                            // Any other starting value becomes False. The box is
                                            // checked exactly when the new value is False.
                                            var isRequired = validate.IsRequired == "True" ||
                                                 !allFieldRangeText.Contains(froms[0] + "-" + FileVerification.Common.Entities.Constants.WORD_CHECK);

                                            info.Value = info.Value == "False" ? (isRequired ? "True" : "") : "False";
                                            dictFields.AddOrUpdate(fieldRangeText.Trim(), info.Value == "False" ? FileVerification.Common.Entities.Constants.WORD_CHECK : FileVerification.Common.Entities.Constants.WORD_UNCHECK);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "False" ? FileVerification.Common.Entities.Constants.WORD_CHECK : FileVerification.Common.Entities.Constants.WORD_UNCHECK, (x, y) => y = (info.Value == "False" ? FileVerification.Common.Entities.Constants.WORD_CHECK : FileVerification.Common.Entities.Constants.WORD_UNCHECK));
                                            isNoChangeEachOne = true;
                                        }
                                        else if (froms[0] == validate.WordFieldName
                                            && (froms.Length == 1 || froms[1] == "True"))
                                        {
                                            // The True box mirrors this: True becomes False, or
                                            // empty when the field is not required and a
                                            // field-WORD_UNCHECK range exists. Any other value
                                            // becomes True, and the box is checked exactly when
                                            // the value ends as True.
                                            var isRequired = validate.IsRequired == "True" ||
                                              !allFieldRangeText.Contains(froms[0] + "-" + FileVerification.Common.Entities.Constants.WORD_UNCHECK);

                                            info.Value = info.Value == "True" ? (isRequired ? "False" : "") : "True";
                                            dictFields.AddOrUpdate(fieldRangeText.Trim(), info.Value == "True" ? FileVerification.Common.Entities.Constants.WORD_CHECK : FileVerification.Common.Entities.Constants.WORD_UNCHECK);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "True" ? FileVerification.Common.Entities.Constants.WORD_CHECK : FileVerification.Common.Entities.Constants.WORD_UNCHECK, (x, y) => y = (info.Value == "True" ? FileVerification.Common.Entities.Constants.WORD_CHECK : FileVerification.Common.Entities.Constants.WORD_UNCHECK));
                                            isNoChangeEachOne = true;
                                        }

                                        // froms has at least two parts in this branch, so this
                                        // block always runs.
                                        if (froms.Length > 1)
                                        {
                                            if (!isNoChangeEachOne)
                                            {
                                                // An option click selects that option. Clicking the
                                                // option that is already selected clears the value.
                                                if (info.Value != froms[1])
                                                {
                                                    info.Value = froms[1];
                                                }
                                                else
                                                {
                                                    //再次点击取消
                                                    info.Value = string.Empty;
                                                }

                                            }
                                            // Every range in the document is revisited. The bare
                                            // field name gets the clicked option text in the text
                                            // cache. Each option range of the same field is
                                            // checked only when its suffix equals the new value. A
                                            // bare range never reaches the suffix test, because a
                                            // bare range equal to froms[0] is taken by the first
                                            // branch.
                                            foreach (string rangeText in allFieldRangeText)
                                            {
                                                if (!isNoChangeEachOne || rangeText != fieldCode)
                                                {

                                                    if (rangeText == fieldCode.Split(new char[] { '-' })[0])
                                                    {
                                                        dictFields.AddOrUpdate(rangeText, froms[1]);
                                                        StaticObj.WordTextFieldValueCache.AddOrUpdate(rangeText, froms[1], (x, y) => y = froms[1]);
                                                    }
                                                    else if (rangeText.Split(new char[] { '-' })[0] == froms[0])
                                                    {
                                                        if (rangeText.Split(new char[] { '-' })[1] == info.Value)
                                                        {
                                                            content = FileVerification.Common.Entities.Constants.WORD_CHECK;
                                                        }
                                                        else
                                                        {
                                                            content = FileVerification.Common.Entities.Constants.WORD_UNCHECK;
                                                        }

                                                        dictFields.AddOrUpdate(rangeText, content);
                                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(rangeText, content, (x, y) => y = content);
                                                    }
                                                    // A click on either 高级评标类 date option rewrites the
                                                    // two number ranges. A non-empty stored number is
                                                    // replaced by fixed unit text: 分 for the second
                                                    // range and 人 for the first. An empty or missing
                                                    // value is written as is, both to the checkbox cache
                                                    // and straight to the document.
                                                    if (fieldCode == "高级评标类-日期" || fieldCode == "高级评标类-日期2")
                                                    {
                                                        if (rangeText == "高级评标类-数字" || rangeText == "高级评标类-数字2")
                                                        {
                                                            content = prjFileInfo.ProjectInfoList.Where(x => x.WordFieldName == rangeText).Select(x => x.Value).FirstOrDefault();
                                                            if (!string.IsNullOrEmpty(content))
                                                            {
                                                                if (rangeText == "高级评标类-数字2")
                                                                {
                                                                    content = " 分";
                                                                }
                                                                else if (rangeText == "高级评标类-数字")
                                                                {
                                                                    content = " 人";
                                                                }
                                                            }

                                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(rangeText, content, (x, y) => y = content);
                                                            wordEditView.UpdateWordFieldText(prjFileInfo, rangeText, content);
                                                        }
                                                    }

                                                }
                                            }

                                        }

                                        //执行命令
                                        if (!string.IsNullOrEmpty(validate.CommandName))
                                        {
                                            //命令联动关系可能来自不同的表
                                            //不可以放到此方法外做
                                            foreach (var command in validate.CommandName.Split(new char[] { '|' }))
                                            {
                                                // Commands run after the option marks are computed
                                                // and before LinkValueChanged. Their follow-up
                                                // changes land in the same dictFields batch.
                                                Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[] { info.Id, true });
                                            }
                                            CommandInfoChanged(prjFileInfo, validate.WordFieldName, dictFields);
                                        }

                                        //联动子项选中项
                                        LinkValueChanged(prjFileInfo, froms[0], froms[1], dictFields);

                                        // When 法定代表人_是 ends with any value other than False, the
                                        // rows of the table coded master are cleared and
                                        // PrepareWordTable runs for that table alone. That call
                                        // also empties the rest of the table cache.
                                        if (info.WordFieldName == "法定代表人_是" && info.Value != "False")
                                        {
                                            var dataTableTable = prjFileInfo.ProjectTableList.FirstOrDefault(t => t.Code == "master");
                                            dataTableTable.TabRows.Clear();
                                            PrepareWordTable(prjFileInfo, new List<string>() { dataTableTable.Id });//需要重新获取表模块
                                        }

                                        // All toggled marks and linked changes reach the document
                                        // in one call before true is returned.
                                        wordEditView.UpdateWordFieldText(prjFileInfo, (IDictionary<string, string>)dictFields);
                                        return true;
                                    }
                                }

                                //点击下拉框弹出关联文本框
                                var selectData1 = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                                // Non-checkbox default fields use the select list whose Type
                                // equals the field's own Type, not CheckBoxType as in the custom
                                // case.
                                wordEditView.ShowEditElement(FieldEditElementType.SelectBoxSingle, new WordEditorViewModel(validate, info, selectData1,
                                    (v, i) =>

                                    {
                                        var dict = new Dictionary<string, string>();
                                        //执行命令
                                        if (!string.IsNullOrEmpty(v.CommandName))
                                        {
                                            foreach (var command in v.CommandName.Split(new char[] { '|' }))
                                            {
                                                Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[] { info.Id, true });
                                            }
                                            CommandInfoChanged(prjFileInfo, v.WordFieldName, dict);
                                        }

                                        var wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                        dict.AddOrUpdate(fieldRangeText, wordValue);

                                        // As in the radio callback, an _Ex companion from the view
                                        // model's current project is written and cached along with
                                        // the main field.
                                        var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == fieldRangeText + "_Ex");
                                        if (exInfo != null)
                                        {
                                            dict.AddOrUpdate(exInfo.WordFieldName, exInfo.Value);
                                            StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);
                                        }
                                        // When the clicked range is not the field's own name, the
                                        // field's own range gets the same text so both show one
                                        // value.
                                        if (fieldRangeText != validate.WordFieldName)
                                        {
                                            dict.AddOrUpdate(validate.WordFieldName, wordValue);
                                        }

                                        wordEditView.UpdateWordFieldText(prjFileInfo, (IDictionary<string, string>)dict);
                                        StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                        afterFieldClick.Invoke();

                                    }));
                                return false;
                            }
                    }
                }
            }
            // Reached by unmatched codes, the two attachment list fields, and a checkbox click
            // that stops before either branch returns.
            return false;
        }

        /// <summary>
        /// Handles a click on a table bookmark and returns the dialog result, or false when no
        /// dialog was shown. After a confirmed dialog the edit view reloads its edit info. The
        /// bookmark is matched against table validations by WordMark, then BookMark, then Name. A
        /// missing or disabled match is ignored.
        /// </summary>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            // DataTable_None is ignored outright.
            if (bookMarkName == "DataTable_None")
            {
                return false;
            }
            // dialogRs stays null unless a dialog is shown, and GetValueOrDefault turns null into
            // false.
            bool? dialogRs = null;
            //附件上传
            if (bookMarkName == "Table_Annex")
            {
                //附件上传
                var vmAnnex = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);

                // VmBussFactory chooses the attachment upload dialog by template file type. This
                // path needs no table validation entry.
                dialogRs = WindowManager.ShowDialog(vmAnnex);
            }
            else
            {
                //去掉插入附件产生的后缀
                bookMarkName = bookMarkName.Contains(AppConstants.TableMarkNameSeparate) ? bookMarkName.Split(new[] { AppConstants.TableMarkNameSeparate }, StringSplitOptions.None)[0] : bookMarkName;

                // Only the bookmark text before the first separator is matched, so Name plus
                // separator plus any suffix resolves to the validation for Name.
                var tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.WordMark == bookMarkName);

                if (tableValidate == null)
                {
                    tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.BookMark == bookMarkName);
                }
                if (tableValidate == null)
                {
                    tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName);
                }
                if (tableValidate == null || tableValidate.IsEnabled == "False")
                {
                    return false;
                }

                // The switch uses the stripped bookmark, so the two summary bookmarks open the
                // same personnel dialog as their -详 fields in FieldClick.
                switch (bookMarkName)
                {
                    case "资质与人员摘要内容":
                        {
                            //资质及人员横向填表模式点查看
                            var vmTable = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                            var prjEditInfo = prjFileInfo.GetEditInfo();
                            vmTable.Init(prjEditInfo, "ZzRygl2019", "人员信息");//多人员填表

                            dialogRs = WindowManager.ShowDialog(vmTable);
                        }
                        break;
                    case "资质与人员摘要符合情况":
                        {
                            //资质及人员横向填表模式点查看
                            var vmTable = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                            var prjEditInfo = prjFileInfo.GetEditInfo();
                            vmTable.Init(prjEditInfo, "ZzRygl2019", "人员信息");//多人员填表

                            dialogRs = WindowManager.ShowDialog(vmTable);
                        }
                        break;
                    case "评标办法":
                        {
                            //评标办法 特殊表格
                            var vmTable = ViewModelExtensions.GetVM<WordEvaluateTableViewModel>(false);
                            // The scoring table dialog is initialised from the validation's PId
                            // and Id instead of from the project edit info.
                            vmTable.Init("评标办法", tableValidate.PId, tableValidate.Id, null);

                            dialogRs = WindowManager.ShowDialog(vmTable);
                        }
                        break;
                    default:
                        {
                            // A Table_Receptor bookmark is refused with a warning when 法定代表人_是
                            // holds anything but False. It returns true without a dialog or a
                            // reload.
                            if (bookMarkName.Contains("Table_Receptor"))
                            {
                                //资格审查资料登记
                                if (prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == "法定代表人_是" && x.Value != "False"))//法定代表人是
                                {
                                    MessageBoxService.Warning("法定代表人非委托代理人，则不用填此页表格");
                                    return true;
                                }
                            }
                            //support repeate display 支持重复格式的表格
                            var vmTable = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                            var prjEditInfo = prjFileInfo.GetEditInfo();
                            vmTable.Init(prjEditInfo, tableValidate.Name, tableValidate.PId, tableValidate.Id);
                            dialogRs = WindowManager.ShowDialog(vmTable);
                        }

                        break;
                }

            }

            if (dialogRs == true)
            {
                // Only a confirmed dialog reloads the edit info. Cancel or close returns false and
                // leaves the view as it is.
                wordEditView.ReloadEditInfo();
            }
            return dialogRs.GetValueOrDefault();
        }

        /// <summary>
        /// Decides whether a table is hidden. Only the table with Id Table_Xiangmugljl can be
        /// hidden. It is hidden, and its rows cleared, whenever the value with Id 项目管理部人员确认情况为无 is
        /// anything other than False, including empty. Every other table returns false and is left
        /// untouched.
        /// </summary>
        public override bool IsTableHide(ProjectTable tb, IList<ProjectNumberInfo> projectInfoList)
        {
            var hide = false;
            //项目管理部人员确认情况表：属性为否时显示，否则隐藏
            if (tb.Id == "Table_Xiangmugljl")
            {
                var val = projectInfoList.FirstOrDefault(x => x.Id == "项目管理部人员确认情况为无").Value;
                if (val != "False")
                {
                    // Clearing the rows changes the table passed in, which PrepareWordTable takes
                    // from ProjectTableList. The rows are therefore gone from the project data
                    // too, not just from the rendered table.
                    tb.TabRows.Clear();
                    hide = true;
                }
            }

            return hide;
        }

        /// <summary>
        /// 获取评标办法细则表格
        /// </summary>
        /// <param name="prjinfo">项目信息</param>
        /// <returns></returns>
        public static WordDataTable GetDetailEvaluateTable_ValnoVo(BidderFileInfo prjinfo)
        {
            #region 表格设计

            // The mark name and table name are both 评标办法, the name checked in PrepareWordTable and
            // handled as a case in TableClick.
            var tableCode = "评标办法";
            var tabelSource = new WordDataTable();
            tabelSource.MarkName = tableCode;//表格标签
            tabelSource.TableName = tableCode;//
            // Nine column widths, one per header column in order. Each cell reads its width at its
            // column number minus one.
            float[] numCellWidth = new float[] { 50, 120, 90, 90, 200, 180, 80, 80, 120 };


            // headerRow first supplies the nine header captions in order. It is then reused for
            // each group to hold the group's merged values, and gains a tenth key, 文件节点, on the
            // first group.
            var headerRow = new Dictionary<string, string>();
            headerRow.Add("序号", "");
            headerRow.Add("名称", "");
            headerRow.Add("文件截图", "");
            headerRow.Add("资格要求", "");
            headerRow.Add("评分要求", "");
            headerRow.Add("评标办法", "");
            headerRow.Add("最低负分", "");
            headerRow.Add("最高负分", "");
            headerRow.Add("备注", "");

            tabelSource.CellCount = 9;

            Row one = new Row();
            Cell c = new Cell();
            //循环插入标题行
            int beginRow = 1;
            int beginCol = 1;
            // The header row is row 1, with one centered cell per caption at columns 1 to 9. After
            // it, beginRow moves to 2, the first data row.
            foreach (var entity in headerRow)
            {
                c = new Cell();
                c.RowIndex = beginRow;
                c.ColIndex = beginCol;
                c.OriginalValue = entity.Key;

                //一行标题格式
                c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                c.Style.Width = numCellWidth[beginCol - 1];
                one.Cells.Add(c);

                beginCol++;
            }
            one.IsHeader = true;
            beginRow++;
            tabelSource.Rows.Add(one);


            //循环将数据组装转换为在word中的格式
            var eblist = prjinfo.TechArticlesList;//1,第一级查询赋值

            // Without scoring articles, the table holds only the header row and has no subtotal
            // row.
            if (eblist != null)
            {
                //第二级别目录
                var resulttw = eblist.GroupBy(x => new { x.Title, x.FileNodeNew }).ToList(); //1,第二级查询赋值
                //第三级别目录
                var resultst = eblist.GroupBy(x => new { x.Title, x.FileNodeNew, x.TotalMinScore, x.TotalMaxScore }).ToList();
                //计数
                decimal totalmax = resultst.Sum(x => x.Key.TotalMaxScore.ToDecimal());
                var listValues = resulttw;

                // These totals add up every article's ScoreLow and ScoreHeight and feed the
                // subtotal row.
                decimal totalminZhongji = 0;
                decimal totalmaxZhongji = 0;

                int pxingHao = 1;
                foreach (var item in listValues)//第二级大类
                {
                    //重置列
                    beginCol = 1;
                    // The running number and the group title are stored in headerRow for the
                    // merged cells written below.
                    headerRow["序号"] = pxingHao++.ToString();
                    headerRow["名称"] = item.Key.Title;
                    // The indexer adds the 文件节点 key on the first group and updates it on later
                    // groups.
                    headerRow["文件节点"] = item.Select(x => x.FileNodeNew).FirstOrDefault();

                    var oneCateByInfo = item.ToList(); //取出此项目下的所有项目
                    Row firstRow = null;
                    var countRowIndex = 0;
                    // One empty Row is appended per article. The first becomes firstRow for the
                    // merged cells, and one is left pointing at the last.
                    foreach (var itemCate in oneCateByInfo)
                    {
                        one = new Row();

                        if (countRowIndex++ == 0)
                        {
                            firstRow = one;
                        }

                        tabelSource.Rows.Add(one);
                    }


                    // Walks headerRow to fill columns left to right, advancing beginCol once per
                    // handled key. 备注 has no case, so it adds no cell and does not advance the
                    // column.
                    foreach (var itemRow in headerRow)
                    {
                        switch (itemRow.Key)
                        {
                            case "序号":
                            case "名称":
                                //一行格式
                                c = new Cell();
                                c.RowIndex = beginRow;
                                c.ColIndex = beginCol;
                                c.Style.Width = numCellWidth[beginCol - 1];

                                beginCol++;
                                // A group of three articles gets RowSpan 2, which merges its
                                // number and title over the group's three rows.
                                c.RowSpan = item.Count() - 1; //合并行，大项目合并行
                                c.OriginalValue = itemRow.Value;
                                c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                                firstRow.Cells.Add(c);
                                break;
                            case "文件截图":
                            case "总分":
                                var count = beginRow;
                                // Adds one cell for each distinct pair of minimum and maximum,
                                // showing that pair's TotalMaxScore. The row counter moves past
                                // each merged span. Starting at row 2 with pairs covering two
                                // articles and one article, the cells land on row 2 with RowSpan 1
                                // and on row 4 with RowSpan 0.
                                foreach (var gp in oneCateByInfo.GroupBy(x => new { x.TotalMinScore, x.TotalMaxScore }))
                                {
                                    var scoreValue = gp.Key.TotalMaxScore;
                                    //一行格式
                                    c = new Cell();
                                    c.RowIndex = count++;
                                    c.ColIndex = beginCol;
                                    c.Style.Width = numCellWidth[beginCol - 1];
                                    c.RowSpan = gp.Count() - 1;  //合并行
                                    count += c.RowSpan;
                                    c.OriginalValue = scoreValue;
                                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                                    firstRow.Cells.Add(c);
                                }

                                beginCol++;

                                break;
                            case "资格要求":
                                var rowfin = beginRow;
                                // Per-article columns put one cell per article on consecutive rows
                                // from beginRow. The cells are appended to one, the group's last
                                // Row, and their RowIndex gives each article's row.
                                foreach (var listInfoItem in oneCateByInfo)
                                {
                                    //一行格式
                                    c = new Cell();
                                    c.RowIndex = rowfin++;
                                    c.ColIndex = beginCol;
                                    c.Style.Width = numCellWidth[beginCol - 1];
                                    c.OriginalValue = listInfoItem.TitleNum;
                                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    one.Cells.Add(c);
                                }

                                beginCol++;
                                break;
                            case "评分要求":
                                var rowfin3 = beginRow;
                                foreach (var listInfoItem in oneCateByInfo)
                                {
                                    //一行格式
                                    c = new Cell();
                                    c.RowIndex = rowfin3++;
                                    c.ColIndex = beginCol;
                                    c.Style.Width = numCellWidth[beginCol - 1];
                                    c.OriginalValue = listInfoItem.Name;
                                    // The two text columns are aligned left and top, while the
                                    // score and number columns are centered.
                                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalTop;
                                    one.Cells.Add(c);
                                }
                                beginCol++;
                                break;
                            case "评标办法":
                                var rowfin4 = beginRow;
                                foreach (var listInfoItem in oneCateByInfo)
                                {
                                    //一行格式
                                    c = new Cell();
                                    c.RowIndex = rowfin4++;
                                    c.ColIndex = beginCol;
                                    c.Style.Width = numCellWidth[beginCol - 1];
                                    c.OriginalValue = listInfoItem.PfbzName;
                                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalTop;
                                    one.Cells.Add(c);
                                }
                                beginCol++;
                                break;
                            case "最低负分":
                                //一行格式
                                var rowfin5 = beginRow;
                                foreach (var listInfoItem in oneCateByInfo)
                                {
                                    c = new Cell();
                                    c.RowIndex = rowfin5++;
                                    c.ColIndex = beginCol;
                                    c.Style.Width = numCellWidth[beginCol - 1];
                                    c.OriginalValue = listInfoItem.ScoreLow;
                                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    one.Cells.Add(c);

                                    // Each article's ScoreLow is converted with ToDecimal and
                                    // added to the subtotal of minimums.
                                    totalminZhongji += listInfoItem.ScoreLow.ToDecimal();
                                }
                                beginCol++;
                                break;
                            case "最高负分":
                                var rowfin6 = beginRow;
                                foreach (var listInfoItem in oneCateByInfo)
                                {
                                    //一行格式
                                    c = new Cell();
                                    c.RowIndex = rowfin6++;
                                    c.ColIndex = beginCol;
                                    c.Style.Width = numCellWidth[beginCol - 1];
                                    c.OriginalValue = listInfoItem.ScoreHeight;
                                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    one.Cells.Add(c);

                                    // Each article's ScoreHeight is added to the subtotal of
                                    // maximums in the same way.
                                    totalmaxZhongji += listInfoItem.ScoreHeight.ToDecimal();
                                }

                                beginCol++;
                                break;
                            // The file node cell is merged over the group like the number and
                            // title. This case is the only place beginRow advances for data rows:
                            // the loop moves it past all rows of the group, for example from 2 to
                            // 5 for three articles.
                            case "文件节点":
                                //一行格式
                                c = new Cell();
                                c.RowIndex = beginRow;
                                c.ColIndex = beginCol;
                                c.Style.Width = numCellWidth[beginCol - 1];
                                beginCol++;

                                var itemCount = item.Count();
                                c.RowSpan = itemCount - 1; //合并行，大项目合并行
                                c.OriginalValue = itemRow.Value;
                                c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                                firstRow.Cells.Add(c);

                                for (int crp = 0; crp < itemCount; crp++)
                                {
                                    beginRow++;
                                }

                                break;
                        }
                    }

                }
                //表格计数行
                one = new Row();
                // Each subtotal cell is listed with its column span. 小计 spans one extra column, so
                // the second cell starts at column 3.
                var list = new List<KeyValuePair<string, int>>();
                //列表 计数所有
                list.Add(new KeyValuePair<string, int>("小计", 1));

                // Totals are formatted with two decimals, so a sum of 12.5 shows as 12.50.
                list.Add(new KeyValuePair<string, int>(totalmax.ToString("F2"), 0));

                list.Add(new KeyValuePair<string, int>("",0));
                list.Add(new KeyValuePair<string, int>("", 0));
                list.Add(new KeyValuePair<string, int>("", 0));

                list.Add(new KeyValuePair<string, int>(totalminZhongji.ToString("F2"), 0));
                list.Add(new KeyValuePair<string, int>(totalmaxZhongji.ToString("F2"), 0));

                //小计一行格式
                beginCol = 1;
                foreach (var c1 in list)
                {
                    c = new Cell();
                    c.RowIndex = beginRow;
                    c.ColIndex = beginCol;
                    c.OriginalValue = c1.Key;
                    c.ColSpan = c1.Value;//合并两格
                    // The next column is this one plus its span plus one. With spans 1, 0, 0, 0,
                    // 0, 0, 0 the seven cells start at columns 1, 3, 4, 5, 6, 7 and 8, which puts
                    // the low and high totals under the 最低负分 and 最高负分 columns.
                    beginCol += c.ColSpan + 1;
                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    one.Cells.Add(c);
                }

                // The subtotal row takes the row after the last group's block.
                beginRow++;
                tabelSource.Rows.Add(one);
            }

            #endregion

            // The table is returned whether or not it has data rows, so the result is never null.
            return tabelSource;
        }
    }
}
