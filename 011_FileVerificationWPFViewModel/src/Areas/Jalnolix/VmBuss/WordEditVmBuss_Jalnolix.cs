/*
 * Prepares the shared Word caches for this area and handles clicks in the document being edited.
 * PrepareWordFieldText fills StaticObj's text, checkbox and placeholder caches from the project
 * entries and their validation records. PrepareWordTable fills the table cache: it builds the
 * evaluation and price tables in this class and gets the others from GetNormalTable and
 * GetAttachFileTable. FieldClick finds the clicked field's validation record and checks visibility
 * and IsFieldCanEdit. It then opens a dialog or inline editor, whose callback writes the new text
 * into the document through the view service and mirrors it in the caches. TableClick opens the
 * matching table editor and reloads edit info when its dialog is accepted; some FieldClick paths
 * call PrepareWordFieldText again, so the caches are rebuilt from project data during editing.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Jalnolix;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using FileVerification.WPF.ViewModel.Buss;
using FileVerification.WPF.ViewModel.Word;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Constants = FileVerification.Common.Entities.Constants;

namespace FileVerification.WPF.ViewModel.Areas.Jalnolix.VmBuss
{
    /// <summary>
    /// Word领域 对象公告功能
    /// </summary>
    public class WordEditVmBuss_Jalnolix : WordeEditVmBussBase
    {
        /// <summary>
        /// Passes the window manager and message box service to the base class; FieldClick and
        /// TableClick reach them through WindowManager and MessageBoxService when showing dialogs
        /// and warnings.
        /// </summary>
        public WordEditVmBuss_Jalnolix(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        { }
        /// <summary>
        /// 准备word预选文本缓存
        /// </summary>
        /// <param name="prjFileInfo">当前整个项目文件信息</param>
        /// <param name="ids">预处理其中Idxs</param>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // The text and checkbox caches are rebuilt from scratch on each call, so entries for
            // fields that no longer apply do not linger. WordTextFieldEmptyValueCache is not
            // cleared here: it keeps placeholders from earlier calls and only replaces those whose
            // field names come up again. FieldClick calls this method again for CheckBox fields
            // and for $TSFF and $DLFF, so all dependent text is recomputed from the project data.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();
            //遍历项目信息  ->编辑Code对应的Value值
            IList<ProjectNumberInfo> allPrjInfoList;       //预处理的内容情况
            // With no ids, every project entry is processed. With ids, only entries whose Id is in
            // the list are processed, yet both caches were fully cleared above. A filtered call
            // therefore leaves the caches holding just those entries plus the two ZZ headers
            // written at the end.
            if (ids == null)
                allPrjInfoList = prjFileInfo.ProjectInfoList;
            else
                allPrjInfoList = prjFileInfo.ProjectInfoList.Where(x => ids.Contains(x.Id)).ToList();

            foreach (var info in allPrjInfoList)
            {
                // Skips an entry whose Name is already a key in the text cache. Keys are normally
                // a WordFieldName or a Code, so this only catches entries whose Name happens to
                // equal a key written earlier in this loop.
                if (StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                    continue;
                //1 获取验证信息
                var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(v => v.Id == info.Id);
                // A project entry without a validation record of the same Id gets no cache entries
                // at all, not even a placeholder.
                if (validateInfo == null)
                    continue;
                // Placeholder written into the document whenever a field is blank. FieldClick
                // reads it back with GetValueOrDefault when a new value is empty or whitespace,
                // keyed by the field's WordFieldName. AddOrUpdate replaces any earlier placeholder
                // for the same field name.
                if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                    StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, $"【请填写{validateInfo.Name}】", (x, y) => y = $"【请填写{validateInfo.Name}】");

                //特殊处理复选框选中问题
                if (validateInfo.IsCheckBox == Constants.TRUE_STRING && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                {
                    // Checkbox keys follow the pattern WordFieldName-optionValue. Example: field
                    // $X with value 2 gives key $X-2, which stores the value 2 itself, while its
                    // siblings from the option list, such as $X-1 and $X-3, get WORD_UNCHECK.
                    // TryAdd keeps the first value written for a key, so the sibling loop cannot
                    // overwrite the selected key.
                    var s_1 = validateInfo.WordFieldName + "-" + info.Value;
                    if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                        StaticObj.WordCheckBoxValueCache.TryAdd(s_1, info.Value);//当前选中单选框-选中
                    // The option group is the SelectInfo whose Type equals the validation Type. If
                    // there is none, only the selected key is cached and the siblings get no
                    // entry.
                    var ops = prjFileInfo.SelectList.Where(v => v.Type == validateInfo.Type).FirstOrDefault();
                    if (ops != null)
                    {
                        foreach (var item in ops.OptionList)
                        {
                            string key_1 = validateInfo.WordFieldName + "-" + item.Value;
                            if (key_1 != s_1)
                                StaticObj.WordCheckBoxValueCache.TryAdd(key_1, Constants.WORD_UNCHECK);//当前同组未选中单选框-未选中
                        }
                    }
                }

                //替换缓存字典值
                if (validateInfo.Type == "CheckBox" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                {
                    // Multi-select fields: info.Value is a comma-separated list, compared with
                    // either the option Value or the option Idx, depending on CheckBoxValueMember.
                    // Example: when CheckBoxValueMember is not Value and info.Value is 1,3, the
                    // options with Idx 1 and 3 get keys WordFieldName-Value holding their Value.
                    // Unselected options get no key in this block.
                    var cb = prjFileInfo.SelectList.Where(v => v.Type == validateInfo.CheckBoxType).FirstOrDefault();
                    if (cb != null)
                    {
                        foreach (var item in cb.OptionList)
                        {
                            string key_1 = validateInfo.WordFieldName + "-" + item.Value;
                            if (!string.IsNullOrEmpty(info.Value))
                            {
                                if (info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "Value" ? item.Value : item.Idx.ToString()))
                                    StaticObj.WordCheckBoxValueCache.TryAdd(key_1, item.Value);
                            }
                        }
                    }
                }


                //缓存替换值
                string value = info.Value;
                // Date-like values are reformatted only when DateTime.TryParse succeeds under the
                // current culture; otherwise the raw value is cached. Type date gives year, month
                // and day; datetime gives year and month only; none gives year, month and day with
                // hour and minute. The type comparison ignores case through ToLower.
                if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out DateTime date))
                    value = date.ToString("yyyy年MM月dd日");
                else if (validateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out date))
                    value = date.ToString("yyyy年MM月");
                else if (validateInfo.Type.ToLower() == "none" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out date))
                    value = date.ToString("yyyy年MM月dd日 HH时mm分");
                // The cache key is WordFieldName when set, otherwise Code, otherwise the project
                // entry Name. Because of TryAdd, the first entry that maps to a key wins when
                // several entries map to the same key.
                if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                    StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, value);
                else
                    StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, value);
                //默认值？
                if (validateInfo.IsInitValueByDefaultValue)
                {
                    // When IsInitValueByDefaultValue is set, DefaultValue overwrites whatever was
                    // just cached under the same key, whatever info.Value holds.
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (x, y) => y = validateInfo.DefaultValue);
                }
            }

            //zz内容
            var content = Env_Jalnolix.GetZzContent(prjFileInfo.ProjectTableList, "R_ZZ_List", true);
            // The two ZZ headers come from project tables through Env_Jalnolix.GetZzContent, using
            // different table keys and flags. An empty result falls back to a fixed explanatory
            // sentence. AddOrUpdate always overwrites the header, and FieldClick opens the
            // matching table dialogs when $ZZ_HDR or $ZZ_HDR2 is clicked.
            if (string.IsNullOrEmpty(content))
                content = "（供应商为中国（含港澳台地区）供应商时适用）";
            StaticObj.WordTextFieldValueCache.AddOrUpdate("$ZZ_HDR", content, (x, y) => y = content);

            // Same pattern for the second header, reading R_ZZ_All_List with the flag false and
            // its own fallback text.
            content = Env_Jalnolix.GetZzContent(prjFileInfo.ProjectTableList, "R_ZZ_All_List", false);
            if (string.IsNullOrEmpty(content))
                content = "（供应商为中国境外供应商时适用）";
            StaticObj.WordTextFieldValueCache.AddOrUpdate("$ZZ_HDR2", content, (x, y) => y = content);
        }

        /// <summary>
        /// 准备word表格
        /// </summary>
        /// <param name="prjFileInfo">当前整个项目文件信息</param>
        /// <param name="tableIds">预处理的内容情况</param>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // The table cache is cleared before either branch runs. A call with tableIds therefore
            // leaves only the requested tables cached, while a call with null or empty tableIds
            // rebuilds every table plus the attachment list. A null project leaves the cache
            // empty.
            StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null)
                return;
            //遍历表格：正常个、初步评审、详细评审
            if (tableIds == null || tableIds.Count == 0)
            {
                // Tables whose Bookmark is 1001-1 or 1001-2 are gathered into these lists and skip
                // every branch below. In a full rebuild they therefore receive no entry in
                // WordTableCache.
                var psy = "1001-1";
                var psyRemark = "1001-2";
                var psyList = new List<ProjectTable>();
                var psyRemarkList = new List<ProjectTable>();
                foreach (var item in prjFileInfo.ProjectTableList)
                {
                    if (item.Bookmark == psy)
                    {
                        psyList.Add(item);
                    }
                    else if (item.Bookmark == psyRemark)
                    {
                        psyRemarkList.Add(item);
                    }
                    else
                    if (item.Name.Contains("初步评审因素表"))
                    {
                        // Primary evaluation tables are chosen by Name. Names starting with
                        // 新型评标办法- read SwbPrimaryEvaluateInfoList; all others read
                        // PrimaryEvaluateInfoList. Any cached table whose TableName is exactly
                        // 初步评审因素表 is removed before the new one is added, while the new table's
                        // TableName is item.Name.
                        WordDataTable dataTable_1 = new WordDataTable();
                        if (item.Name.StartsWith("新型评标办法-"))//2.0
                            dataTable_1 = GetPrimaryEvaluateTable_Jalnolix(prjFileInfo, item.Name, prjFileInfo.SwbPrimaryEvaluateInfoList);
                        else
                            dataTable_1 = GetPrimaryEvaluateTable_Jalnolix(prjFileInfo, item.Name, prjFileInfo.PrimaryEvaluateInfoList);
                        if (dataTable_1 != null)
                        {
                            var oldDt = StaticObj.WordTableCache.FirstOrDefault(x => x != null && x.TableName == "初步评审因素表");
                            if (oldDt != null)
                                StaticObj.WordTableCache.Remove(oldDt);
                            StaticObj.WordTableCache.Add(dataTable_1);
                        }
                    }
                    else if (item.Name.Contains("详细评审"))
                    {
                        // Detail evaluation tables replace an earlier cached table with the same
                        // TableName. If a name repeats in ProjectTableList, only one entry stays
                        // in the cache.
                        WordDataTable dataTable_1 = GetDetailEvaluateTable_Jalnolix(prjFileInfo, item.Name);
                        if (dataTable_1 != null)
                        {
                            var oldDt = StaticObj.WordTableCache.FirstOrDefault(x => x != null && x.TableName == item.Name);
                            if (oldDt != null)
                                StaticObj.WordTableCache.Remove(oldDt);
                            StaticObj.WordTableCache.Add(dataTable_1);
                        }
                    }
                    else
                    {
                        //正常表格
                        var tableTemp = GetNormalTable(item, prjFileInfo);
                        // Every other table goes through GetNormalTable. In a full rebuild this
                        // includes 投标报价汇总表, which only gets its special layout when it is
                        // requested through tableIds. IsTableHide runs after the Word table is
                        // built, and when it hides a table it clears the source ProjectTable's
                        // rows.
                        if (tableTemp != null)
                        {
                            //判断表格是否隐藏
                            tableTemp.IsHideTable = IsTableHide(item, prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(tableTemp);
                        }
                    }
                }

                //附件清单表格
                var attachmentDataTable = GetAttachFileTable(prjFileInfo, "");
                // The attachment list table is appended after all project tables, and only in a
                // full rebuild; GetAttachFileTable receives an empty string as its second
                // argument.
                StaticObj.WordTableCache.Add(attachmentDataTable);
                return;
            }

            // Partial rebuild: only tables whose Id is in tableIds are built, dispatched by Name
            // as above, with 投标报价汇总表 built by Generate_PriceTable. Bookmarks 1001-1 and 1001-2 get
            // no special treatment here and fall through to GetNormalTable if requested.
            foreach (var tb in prjFileInfo.ProjectTableList.Where(x => tableIds.Contains(x.Id)))
            {
                if (tb.Name.Contains("初步评审因素表"))
                {
                    WordDataTable dataTable = new WordDataTable();
                    if (tb.Name.StartsWith("新型评标办法-"))//2.0
                        dataTable = GetPrimaryEvaluateTable_Jalnolix(prjFileInfo, tb.Name, prjFileInfo.SwbPrimaryEvaluateInfoList);
                    else
                        dataTable = GetPrimaryEvaluateTable_Jalnolix(prjFileInfo, tb.Name, prjFileInfo.PrimaryEvaluateInfoList);
                    if (dataTable != null)
                    {
                        var oldDt = StaticObj.WordTableCache.FirstOrDefault(x => x != null && x.TableName == "初步评审因素表");
                        if (oldDt != null)
                            StaticObj.WordTableCache.Remove(oldDt);
                        StaticObj.WordTableCache.Add(dataTable);
                    }
                }
                else if (tb.Name.Contains("详细评审"))
                {
                    WordDataTable dataTable = GetDetailEvaluateTable_Jalnolix(prjFileInfo, tb.Name);
                    if (dataTable != null)
                    {
                        var oldDt = StaticObj.WordTableCache.FirstOrDefault(x => x != null && x.TableName == tb.Name);
                        if (oldDt != null)
                            StaticObj.WordTableCache.Remove(oldDt);
                        StaticObj.WordTableCache.Add(dataTable);
                    }
                }
                else if (tb.Name == "投标报价汇总表")
                {
                    // As with the evaluation tables, an earlier cached price table is removed
                    // first, so only one stays in the cache.
                    WordDataTable dataTable = Generate_PriceTable(prjFileInfo);
                    if (dataTable != null)
                    {
                        var oldDt = StaticObj.WordTableCache.FirstOrDefault(x => x != null && x.TableName == "投标报价汇总表");
                        if (oldDt != null)
                            StaticObj.WordTableCache.Remove(oldDt);
                        StaticObj.WordTableCache.Add(dataTable);
                    }
                }
                else
                {
                    //正常表格
                    var tableTemp = GetNormalTable(tb, prjFileInfo);
                    if (tableTemp != null)
                    {
                        //判断表格是否隐藏
                        tableTemp.IsHideTable = IsTableHide(tb, prjFileInfo.ProjectInfoList);
                        StaticObj.WordTableCache.Add(tableTemp);
                    }
                }
            }
        }

        /// <summary>
        /// 表单域点击后的操作
        /// </summary>
        /// <param name="prjFileInfo">整个项目文件信息</param>
        /// <param name="fieldCode">域名</param>
        /// <param name="fieldRangeText">链接源的文本</param>
        /// <param name="allFieldRangeText">链接源的文本集合</param>
        /// <param name="currentDocUrl">当前word地址</param>
        /// <param name="prjInfoTextVmT"></param>
        /// <param name="wordEditView"></param>
        /// <param name="wordOperate"></param>
        /// <param name="afterFieldClick"></param>
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // Returns true only for the two ZZ dialogs, an accepted CheckBox dialog and a direct
            // click on an option box (a field code containing -). Paths that open an inline editor
            // return false at once and do their work later in the editor callback. The TYPE_TEXT
            // dialog also ends in false. An empty field code does nothing.
            if (string.IsNullOrEmpty(fieldCode))
                return false;
            // The view model argument is used as a ProjectInfoTextViewModel: methods named in
            // CommandName are invoked on it, and its CurrentProjectInfo is searched for entries
            // whose WordFieldName is the clicked field plus _CUS_071.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            // The path is BaseDir and currentDocUrl joined by plain concatenation, so
            // currentDocUrl must carry any separator. It is used only by the full-document
            // refreshes below.
            var wordPath = prjFileInfo.BaseDir + currentDocUrl;
            // $ZZ_HDR and $ZZ_HDR2 are handled before any validation lookup. They open the table
            // editor for tables 9001 and 1001-1, the same targets TableClick uses for bookmarks
            // 1001-1 and 1001-2, and return true whatever the dialog result.
            switch (fieldCode)
            {
                //表格类型
                case "$ZZ_HDR":
                    {
                        var vm_11 = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                        var prjEditInfo_11 = prjFileInfo.GetEditInfo();
                        vm_11.Init(prjEditInfo_11, "9001", "9001", "");
                        WindowManager.ShowDialog(vm_11);
                        return true;
                    }
                case "$ZZ_HDR2":
                    {
                        var vm_11 = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                        var prjEditInfo_11 = prjFileInfo.GetEditInfo();
                        vm_11.Init(prjEditInfo_11, "1001-1", "1001-1", "");
                        WindowManager.ShowDialog(vm_11);
                        return true;
                    }
            }
            // The clicked code is reduced by FormatHelper.GetSourceFieldCode and matched against
            // WordFieldName or Code, and the first match wins. Without a match nothing happens and
            // the method returns false.
            var code = FormatHelper.GetSourceFieldCode(fieldCode);
            var validate = prjFileInfo.ValidateList.FirstOrDefault(v => v.WordFieldName == code || v.Code == code);
            if (validate != null)
            {
                // info is null when no project entry shares the validation Id. The TYPE_TEXT
                // branch checks for this; the other branches hand it to their editors as is.
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validate.Id);
                // Disabled fields are ignored without any message.
                if (validate.IsEnabled == Constants.FALSE_STRING)
                {
                    return false;
                }

                //判断是否被隐藏  情况1：link的Id对应的节点值不满足  情况2：配置xml路径被设置隐藏
                if (info != null && info.IsHide)
                {
                    // A hidden field with a LinkID stays locked while the linked entry's value is
                    // empty or unrelated to LinkValue. Both values are split on comma and pipe,
                    // and either list may contain the other. Example: LinkValue A|B with linked
                    // value B passes, while linked value C shows a warning naming the linked entry
                    // and returns false. A hidden field without LinkID but with an XmlNodePath
                    // returns false silently; a hidden field with neither goes on to editing.
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        var tempInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == info.LinkID);
                        if (tempInfo != null && tempInfo.Value != validate.LinkValue)
                        {
                            if (string.IsNullOrEmpty(tempInfo.Value)
                        || (!tempInfo.Value.Split(new char[]{ ',', '|'}).Contains(validate.LinkValue)
                        && !validate.LinkValue.Split(new char[] { ',', '|' }).Contains(tempInfo.Value))
                        )
                            {
                                //说明该字段已经被隐藏掉
                                MessageBoxService.Warning("请先配置" + tempInfo.Name + "！");
                                return false;
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        //说明该字段已经被隐藏掉
                        return false;
                    }
                }

                //V1.2.3 配置文件中可修改属性
                if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate))
                    return false;

                // After IsFieldCanEdit passes, the editor depends on the validation Type. Most
                // editor callbacks follow the same pattern: run the CommandName methods, build a
                // map of field text, push it into the document with UpdateWordFieldText, mirror it
                // in WordTextFieldValueCache, then call afterFieldClick.
                switch (validate.Type)
                {
                    case Constants.TYPE_TEXT:
                        {
                            // TYPE_TEXT uses a modal dialog and needs a project entry to edit.
                            // After the dialog is accepted, info.Value is read again; a blank or
                            // whitespace value is replaced by the field's placeholder from
                            // WordTextFieldEmptyValueCache, keyed by info.WordFieldName.
                            if (info == null) return false;
                            var vm = ViewModelExtensions.GetVM<WordTextEditViewModel>();
                            vm.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                            bool? result_1 = WindowManager.ShowDialog(vm);
                            if (result_1 == true)
                            {
                                string wordValue = string.IsNullOrWhiteSpace(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                                // The cache is keyed by fieldRangeText rather than by
                                // WordFieldName, matching the key the document update used.
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                afterFieldClick.Invoke();
                            }
                        }
                        break;
                    case Constants.TYPE_TEXTAREA:
                    case Constants.TYPE_NUMBER:
                        {
                            // TYPE_TEXTAREA and TYPE_NUMBER open an inline text box. CommandName
                            // holds pipe-separated method names, and each is invoked on the
                            // project view model through Caliburn.Micro.Action.Invoke with info.Id
                            // and true. CommandInfoChanged then receives dicValue, which is later
                            // written to the document in a single UpdateWordFieldText call.
                            wordEditView.ShowEditElement(FieldEditElementType.TextBox, new WordEditorViewModel(validate, info, null, (v, i) =>
                            {
                                Dictionary<string, string> dicValue = new Dictionary<string, string>();
                                if (!string.IsNullOrEmpty(v.CommandName))
                                {
                                    foreach (var item in v.CommandName.Split('|'))
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, item, null, null, null, new object[] { info.Id, true });
                                    }
                                    CommandInfoChanged(prjFileInfo, v.WordFieldName, dicValue);
                                }
                                string wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                // A companion entry whose WordFieldName is the clicked field plus
                                // _CUS_071 is written and cached together with the edited field,
                                // using the companion's current value from the project view model.
                                // Without one, only the edited field is written.
                                ProjectNumberInfo exInfo_1 = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == fieldRangeText + "_CUS_071");
                                if (exInfo_1 != null)
                                {
                                    dicValue.AddOrUpdate(fieldRangeText, wordValue);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                    dicValue.AddOrUpdate(exInfo_1.WordFieldName, exInfo_1.Value);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo_1.WordFieldName, exInfo_1.Value, (x, y) => y = exInfo_1.Value);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, dicValue);
                                }
                                else
                                {
                                    dicValue.AddOrUpdate(fieldRangeText, wordValue);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, dicValue);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                }
                                afterFieldClick.Invoke();
                            }));
                        }
                        break;
                    case Constants.TYPE_TABLE:
                        {
                            // Table-type fields write the editor's value as is: no placeholder for
                            // blank values and no commands.
                            wordEditView.ShowEditElement(FieldEditElementType.Table, new WordEditorViewModel(validate, info, null, (v, i) =>
                             {
                                 wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, i.Value);
                                 StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, i.Value, (x, y) => y = i.Value);
                                 afterFieldClick.Invoke();
                             }));
                        }
                        break;
                    case "date":
                    case "datetime":
                        {
                            // Date fields are formatted through Helper.ToDateTime, as year and
                            // month for datetime and as year, month and day otherwise. Commands
                            // run before formatting, the same way as for text areas.
                            wordEditView.ShowEditElement(FieldEditElementType.DateEditor, new WordEditorViewModel(validate, info, null,
                                (v, i) =>
                                {
                                    Dictionary<string, string> dicValue = new Dictionary<string, string>();
                                    if (!string.IsNullOrEmpty(v.CommandName))
                                    {
                                        foreach (var item in v.CommandName.Split('|'))
                                        {
                                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, item, null, null, null, new object[] { info.Id, true });
                                        }
                                        CommandInfoChanged(prjFileInfo, v.WordFieldName, dicValue);
                                    }
                                    string content = "";
                                    // When the value is empty, the placeholder 【请填写…】 built from
                                    // validate.Name is written to the document only;
                                    // WordTextFieldValueCache keeps its previous entry for this
                                    // field.
                                    if (!string.IsNullOrEmpty(info.Value))
                                    {
                                        if (v.Type == "datetime")
                                            content = Helper.ToDateTime(i.Value).ToString("yyyy年MM月");
                                        else
                                            content = Helper.ToDateTime(i.Value).ToString("yyyy年MM月dd日");
                                        StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, content, (x, y) => y = content);
                                        // $TSDJRQ also drives $YXQJZRQ, which is set to the date
                                        // two years earlier in year-month-day form. Both values
                                        // are cached and written in one document update.
                                        if (fieldRangeText == "$TSDJRQ")
                                        {
                                            //还有投标有效期截止日期：投标截止日期-2年
                                            var beforeTwoYears = Helper.ToDateTime(info.Value).AddYears(-2).ToString("yyyy年MM月dd日");
                                            StaticObj.WordTextFieldValueCache.AddOrUpdate("$YXQJZRQ", beforeTwoYears, (x, y) => y = beforeTwoYears);
                                            dicValue.AddOrUpdate(fieldRangeText, content);
                                            dicValue.AddOrUpdate("$YXQJZRQ", beforeTwoYears);
                                            wordEditView.UpdateWordFieldText(prjFileInfo, dicValue);
                                        }
                                        else
                                        {
                                            dicValue.AddOrUpdate(fieldRangeText, content);
                                            wordEditView.UpdateWordFieldText(prjFileInfo, dicValue);
                                        }
                                    }
                                    else
                                    {
                                        dicValue.AddOrUpdate(fieldRangeText, $"【请填写{validate.Name}】");
                                        wordEditView.UpdateWordFieldText(prjFileInfo, dicValue);
                                    }
                                    afterFieldClick.Invoke();
                                }
                                ));
                        }
                        break;
                    // Label fields are read-only and never open an editor.
                    case Constants.TYPE_LABEL:
                        return false;
                    case Constants.TYPE_SELECT:
                        {
                            // TYPE_SELECT uses the option group whose Type equals CheckBoxType.
                            // Its callback writes the value or placeholder to the document, but it
                            // neither runs CommandName nor updates WordTextFieldValueCache.
                            SelectInfo cb = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.CheckBoxType);
                            wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, cb, (v, i) =>
                             {
                                 Dictionary<string, string> dic = new Dictionary<string, string>();
                                 string wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                 dic.AddOrUpdate(fieldRangeText, wordValue);
                                 wordEditView.UpdateWordFieldText(prjFileInfo, dic);
                                 afterFieldClick.Invoke();
                             }));
                        }
                        break;
                    case "CheckBox":
                        {
                            // CheckBox fields edit the project entry that shares the validation's
                            // WordFieldName, shown in a modal list of one. When the dialog is
                            // accepted, the text and checkbox caches are rebuilt through
                            // PrepareWordFieldText. If wordPath is a Word file, every field in the
                            // open document is then refreshed from the caches through
                            // wordEditView.UpdateAllWord.
                            var checkBoxInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == validate.WordFieldName);
                            var checkBoxInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                            checkBoxInfos.Add(checkBoxInfo);
                            var infoVm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                            infoVm.Init(checkBoxInfo.Name, checkBoxInfos);
                            bool? result_2 = WindowManager.ShowDialog(infoVm);
                            if (result_2 != true)
                                return false;
                            PrepareWordFieldText(prjFileInfo);
                            if (FileHelper.IsWordFile(wordPath))
                            {
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            }
                            return true;
                        }
                    default:
                        {
                            // The remaining types are either option groups drawn as checkboxes
                            // (IsCheckBox true) or plain selections. For an option group, a field
                            // code without - is the group's text field and opens a combo box,
                            // while a code such as NAME-VALUE is one option box and is toggled
                            // directly.
                            if (validate.IsCheckBox == Constants.TRUE_STRING)
                            {
                                if (!fieldCode.Contains("-"))
                                {
                                    //这里是弹出框，子元素点击
                                    SelectInfo cb = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                                    // The combo callback re-marks every option field of this group
                                    // in the document. Names that contain - and start with the
                                    // group's WordFieldName get WORD_CHECK when the part after -
                                    // equals info.Value, and WORD_UNCHECK otherwise. Example:
                                    // value 2 checks $X-2 and unchecks $X-1. LinkValueChanged then
                                    // receives the new value and the same map before the single
                                    // document update.
                                    wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, cb,
                                                                     (v, i) =>
                                    {
                                        if (!string.IsNullOrEmpty(v.CommandName))
                                        {
                                            foreach (var item in v.CommandName.Split('|'))
                                            {
                                                Caliburn.Micro.Action.Invoke(prjInfoTextVm, item, null, null, null, new object[] { i.Id, true });
                                            }
                                        }

                                        Dictionary<string, string> dic = new Dictionary<string, string>();
                                        string checkValue = i.Value;
                                        string wordValue = string.IsNullOrEmpty(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                        dic.AddOrUpdate(fieldRangeText, wordValue);
                                        foreach (var item in allFieldRangeText.Where(x => x.Contains("-") && x.StartsWith(i.WordFieldName)))
                                        {
                                            string checkboxValue;
                                            if (item.Split('-')[1] == info.Value)
                                                checkboxValue = Constants.WORD_CHECK;
                                            else
                                                checkboxValue = Constants.WORD_UNCHECK;
                                            dic.AddOrUpdate(item, checkboxValue);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, checkboxValue, (x, y) => y = checkboxValue);
                                        }
                                        LinkValueChanged(prjFileInfo, i.WordFieldName, checkValue, dic);
                                        wordEditView.UpdateWordFieldText(prjFileInfo, dic);
                                        StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                        afterFieldClick.Invoke();
                                    }
                                     ));
                                    return false;
                                }
                                else
                                {
                                    // Direct click on an option box: values[0] is the group name
                                    // and values[1] the option. Boxes whose suffix equals
                                    // WORD_UNCHECK or WORD_CHECK are toggled by the next two
                                    // blocks; any other suffix selects an ordinary option.
                                    var content_3 = string.Empty;
                                    var values = fieldCode.Split('-');
                                    bool needExInfo_2 = false;
                                    //需要特殊处理的情况
                                    Dictionary<string, string> dic_5 = new Dictionary<string, string>();
                                    if (values[0] == validate.WordFieldName)
                                    {
                                        // Box suffixed WORD_UNCHECK: a stored WORD_UNCHECK becomes
                                        // WORD_CHECK, or empty when the field is not required and
                                        // the document has a NAME_CUS_097 field. Any other stored
                                        // value becomes WORD_UNCHECK. The box is then drawn
                                        // checked exactly when the stored value is WORD_UNCHECK.
                                        if (values.Length == 1 || values[1] == Constants.WORD_UNCHECK)
                                        {
                                            var result_1 = validate.IsRequired == Constants.TRUE_STRING || !allFieldRangeText.Contains(values[0] + "_CUS_097");
                                            info.Value = info.Value == Constants.WORD_UNCHECK ? result_1 ? Constants.WORD_CHECK : "" : Constants.WORD_UNCHECK;
                                            dic_5.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => y = info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                            needExInfo_2 = true;
                                        }
                                     }
                                    if (!needExInfo_2 && values[0] == validate.WordFieldName)
                                    {
                                        // Box suffixed WORD_CHECK mirrors this: a stored
                                        // WORD_CHECK becomes WORD_UNCHECK, or empty when the field
                                        // is not required and a NAME_CUS_048 field exists. Any
                                        // other value becomes WORD_CHECK. The box is drawn checked
                                        // exactly when the stored value is WORD_CHECK.
                                        if (values.Length == 1 || values[1] == Constants.WORD_CHECK)
                                        {
                                            var result_2 = validate.IsRequired == Constants.TRUE_STRING || !allFieldRangeText.Contains(values[0] + "_CUS_048");
                                            info.Value = info.Value == Constants.WORD_CHECK ? result_2 ? Constants.WORD_UNCHECK : "" : Constants.WORD_CHECK;//对应选项要对应字符
                                            dic_5.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => y = info.Value == Constants.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                            needExInfo_2 = true;
                                        }
                                    }
                                    // For an ordinary option, clicking the selected option clears
                                    // the value and clicking another option selects it. Example:
                                    // group $X with value 1; clicking $X-2 sets 2, and clicking
                                    // $X-2 again sets it empty. Every field of the group in the
                                    // document is then redrawn: the plain group field receives the
                                    // new value as text, and each option box is checked when its
                                    // suffix equals the value. After a toggle, the clicked box is
                                    // skipped so the mark set above stands.
                                    if (values.Length > 1)
                                    {
                                        if (!needExInfo_2)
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
                                        int sn_1 = 0;
                                        foreach (var item in allFieldRangeText)
                                        {
                                            if (needExInfo_2 && item == fieldCode)
                                                continue;
                                            if (item == fieldCode.Split('-')[0])
                                            {
                                                dic_5.AddOrUpdate(item, info.Value);
                                                StaticObj.WordTextFieldValueCache.AddOrUpdate(item, info.Value, (x, y) => y = info.Value);
                                            }
                                            else if (item.Split('-')[0] == values[0])
                                            {
                                                if (item.Split('-')[1] == info.Value)//判断当前同组的界面选中值和状态集合中的是否相等
                                                    content_3 = Constants.WORD_CHECK;
                                                else
                                                    content_3 = Constants.WORD_UNCHECK;
                                                dic_5.AddOrUpdate(item, content_3);
                                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, content_3, (x, y) => y = content_3);
                                            }
                                            sn_1++;
                                        }
                                    }
                                    // Commands run after info.Value has changed, so they see the
                                    // new value. LinkValueChanged then receives the clicked suffix
                                    // values[1] rather than the stored value, and the combined map
                                    // is written to the document in one update.
                                    if (!string.IsNullOrEmpty(validate.CommandName))
                                    {
                                        foreach (var item in validate.CommandName.Split('|'))
                                        {
                                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, item, null, null, null, new object[] { info.Id, true });
                                        }
                                        CommandInfoChanged(prjFileInfo, validate.WordFieldName, dic_5);
                                    }

                                    LinkValueChanged(prjFileInfo, values[0], values[1], dic_5);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, dic_5);
                                    return true;
                                }
                             }
                            else
                            {
                                // Plain selection fields use the option group whose Type equals
                                // the validation Type, not CheckBoxType.
                                SelectInfo cb = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                                wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, cb, (v, i) =>
                                     {
                                         Dictionary<string, string> dic = new Dictionary<string, string>();
                                         if (!string.IsNullOrEmpty(v.CommandName))
                                         {
                                             foreach (var item in v.CommandName.Split('|'))
                                             {
                                                 Caliburn.Micro.Action.Invoke(prjInfoTextVm, item, null, null, null, new object[] { info.Id, true });
                                             }
                                             CommandInfoChanged(prjFileInfo, v.WordFieldName, dic);
                                         }
                                         switch (v.WordFieldName)
                                         {
                                             // For $TSFF and $DLFF, the caches are rebuilt from
                                             // project data and the whole file at wordPath is
                                             // refreshed through wordOperate.UpdateAllWord, with
                                             // true as the final argument, before the edited value
                                             // itself is written and cached.
                                             case "$TSFF":
                                             case "$DLFF":
                                                 {
                                                     //概述中文本需要同步更新
                                                     PrepareWordFieldText(prjFileInfo);
                                                     if (FileHelper.IsWordFile(wordPath))
                                                     {
                                                         wordOperate.UpdateAllWord(wordPath, prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, true);
                                                     }
                                                     break;
                                                 }
                                             default:
                                                 break;
                                         }
                                         string wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                         dic.AddOrUpdate(fieldRangeText, wordValue);
                                         ProjectNumberInfo exInfo_3 = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == fieldRangeText + "_CUS_071");
                                         if (exInfo_3 != null)
                                         {
                                             dic.AddOrUpdate(exInfo_3.WordFieldName, exInfo_3.Value);
                                             StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo_3.WordFieldName, exInfo_3.Value, (x, y) => y = exInfo_3.Value);
                                         }

                                         // When the clicked field's text differs from
                                         // WordFieldName, the main field receives the same value
                                         // in the same update. The cache entry below is keyed by
                                         // the clicked text only.
                                         if (fieldRangeText != validate.WordFieldName)
                                         {
                                             dic.AddOrUpdate(validate.WordFieldName, wordValue);
                                         }
                                         wordEditView.UpdateWordFieldText(prjFileInfo, dic);
                                         StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                         afterFieldClick.Invoke();
                                     }
                                ));
                                return false;
                            }
                        }
                }
            }
            // Reached when no validation record matches, or after any branch that breaks out of
            // the type switch.
            return false;
        }

        /// <summary>
        /// 表单元素是否可以编辑
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="fieldCode"></param>
        /// <param name="validate"></param>
        /// <returns></returns>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            // 临时变量,代表本文档是否可编辑
            bool tempCanEdit = true;
            // A field without LinkID is always editable. With a LinkID, which may list several Ids
            // separated by |, the field is editable only if some linked validation record's
            // project entry has a non-empty value contained in LinkValue. The check is a substring
            // test on the string, so LinkValue A|B accepts B, and also a value such as A| that is
            // only part of it.
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                var vas = prjFileInfo.ValidateList.Where(v => v.Id == validate.LinkID || validate.LinkID.Split('|').Contains(v.Id)).ToList();
                foreach (var item in vas)
                {
                    var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == item.Id);
                    if (info != null && !string.IsNullOrEmpty(info.Value)
                        && validate.LinkValue.Contains(info.Value))
                    {
                        return true;
                    }
                }
                return false;

            }
            return tempCanEdit;
        }

        ///是否隐藏表格
        public override bool IsTableHide(ProjectTable tb, IList<ProjectNumberInfo> projectInfoList)
        {
            var isHide = false;
            // Only table 1002 is ever hidden, and it is hidden unless the project entry R_SFTT
            // holds TRUE_STRING; a missing entry also hides it. Hiding clears TabRows on the
            // ProjectTable passed in, so the row data is removed from that object in memory.
            if (tb.Id == "1002" && projectInfoList.FirstOrDefault(x => x.Id == "R_SFTT")?.Value != Constants.TRUE_STRING)
            {
                tb.TabRows.Clear();
                isHide = true;
            }

            return isHide;
        }

        /// <summary>
        /// 通过段落标记获取对应Table 详细评审
        /// </summary>
        /// <param name="prjInfo">当前整个项目文件信息</param>
        /// <param name="markName">段落标记</param>
        /// <returns></returns>
        public WordDataTable GetDetailEvaluateTable_Jalnolix(BidderFileInfo prjInfo, string markName)
        {
            // Rows come from TechArticlesList, or from TechArticlesListSwb when markName contains
            // 评标办法-; that test also matches names starting with 新型评标办法-. The table name equals
            // markName, which PrepareWordTable uses to replace an earlier copy.
            var itemList = prjInfo.TechArticlesList;
            if (markName.Contains("评标办法-"))//2.0
                itemList = prjInfo.TechArticlesListSwb;
            var dataTable = new WordDataTable()
            {
                MarkName = markName,
                TableName = markName
            };
            // One width per header column, in header order. The header loop indexes widths[i - 1],
            // so the array needs as many entries as dicTitle, and only header cells receive a
            // width. The dictionary values are not read in this method; the last key is a long
            // note text used as both key and value.
            float[] widths = new float[] { 120, 100, 120, 120, 300, 120, 120, 340 };
            Dictionary<string, string> dicTitle = new Dictionary<string, string>()
            {
            { "序号","10" },
            { "评审因素","39264" },
            { "设备重要性","30802" },
            { "评审内容","30757" },
            { "评审准则","25351" },
            { "分值权重","21442" },
            { "评审方法","35780" },
            { "投标文件未见响应的情形（未提供相关内容/相关内容虽已提供但明显不符合要求）或其他不满足招标文件要求，按照评标办法第三章附件评标办法和打分项相关规定处理，特别需要注意评标办法及打分项规定的废标或高风险提示","投标文件未见响应的情形（未提供相关内容/相关内容虽已提供但明显不符合要求）或其他不满足招标文件要求，按照评标办法第三章附件评标办法和打分项相关规定处理，特别需要注意评标办法及打分项规定的废标或高风险提示"},
            };
            // CellCount has to match the eight header columns.
            dataTable.CellCount = 8;
            var evaluateMethod = prjInfo.ProjectInfoList.Where(x => x.WordFieldName == Constants.FIELD_EVALUATE_METHOD).Select(x => x.Value).FirstOrDefault();
            // When the evaluation method is the scoring one, the score-standard article's PfbzName
            // is set from a format string in XElementConfig. The lookup goes root element, then
            // the group whose name attribute is XML_GROUP_EVALUATE, then the item whose code
            // attribute is FIELD_CODE_SCORE_STANDARD, reading its format attribute. The project's
            // base value, or DEFAULT_BASE_VALUE when absent, fills the format. The article is
            // changed in place, so its last column shows the result.
            if (evaluateMethod == Constants.EVALUATE_METHOD_SCORE)
            {
                var scoreArticle = itemList.FirstOrDefault(x => x.FieldCode == Constants.FIELD_CODE_SCORE_STANDARD);
                if (scoreArticle != null)
                {
                    var scoreFormat = prjInfo.XElementConfig.Element(Constants.XML_NODE_ROOT).Elements(Constants.XML_NODE_GROUP)
                        .FirstOrDefault(a => a.Attribute(Constants.XML_ATTR_NAME) != null && a.Attribute(Constants.XML_ATTR_NAME).Value == Constants.XML_GROUP_EVALUATE)
                        .Elements(Constants.XML_NODE_ITEM)
                        .Where(x => x.Attribute(Constants.XML_ATTR_CODE) != null && x.Attribute(Constants.XML_ATTR_CODE).Value == Constants.FIELD_CODE_SCORE_STANDARD)
                        .Select(x => x.Attribute(Constants.XML_ATTR_FORMAT).Value)
                        .FirstOrDefault();
                    var baseValue = prjInfo.ProjectInfoList.Where(x => x.WordFieldName == Constants.FIELD_BASE_VALUE).Select(x => x.Value).FirstOrDefault();
                    scoreArticle.PfbzName = string.Format(scoreFormat, baseValue ?? Constants.DEFAULT_BASE_VALUE);
                }
            }

            //构造表头
            var rowTemp = new Row();
            Cell cell_1 = new Cell();
            //第几个单元格
            int i = 1;
            //第几行
            int j = 1;
            // The header is row 1 (j). Its columns are numbered from 1 in the order the dictionary
            // yields its keys, and j moves to 2 before the data rows.
            foreach (var item in dicTitle)
            {
                cell_1 = new Cell();
                cell_1.RowIndex = j;
                cell_1.ColIndex = i;
                cell_1.OriginalValue = item.Key;
                cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell_1.Style.Width = widths[i - 1];
                rowTemp.Cells.Add(cell_1);
                i++;
            }
            rowTemp.IsHeader = true;
            j++;
            dataTable.Rows.Add(rowTemp);
            if (itemList != null)
            {
                var rowIndex = 1;
                // Merging: a row whose Title and TitleNum already occurred at a smaller integer
                // Idx gets -1 and omits its merged cells. Otherwise its RowSpan is the number of
                // later rows with the same pair. Example: three rows with Idx 1, 2 and 3 sharing
                // Title and TitleNum give Idx 1 a span of 2, while Idx 2 and 3 omit those cells; a
                // unique row gets 0. Idx must parse as an integer, or int.Parse throws.
                foreach (var itemRow in itemList)
                {
                    rowTemp = new Row();
                    dataTable.Rows.Add(rowTemp);
                    int row_1 = 1;
                    if (rowIndex <= itemList.Count)
                    {
                        //实现标题自动合并
                        if (itemList.Any(x => x.Title == itemRow.Title && x.TitleNum == itemRow.TitleNum && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                            row_1 = -1;
                        else
                            row_1 = itemList.Count(x => x.Title == itemRow.Title && x.TitleNum == itemRow.TitleNum && int.Parse(x.Idx) > int.Parse(itemRow.Idx));
                    }
                    // Cells are filled by header key. 序号 shows TitleNum, 评审因素 Title, 设备重要性
                    // PsysMinScore, 评审内容 PsysMaxScore, 评审准则 PfName, 分值权重 PfysMinSocre, 评审方法
                    // PfysMaxSocre, and the last column PfbzName.
                    foreach (var item in dicTitle)
                    {
                        switch (item.Key)
                        {
                            //实现合并的关键就是跳过相同的单元格
                            case "序号":
                                // continue moves on to the next column, so a merged-away row has
                                // fewer cells. Every cell sets its ColIndex explicitly, so the
                                // remaining cells still land in the right columns.
                                if (row_1 == -1)
                                    continue;
                                cell_1 = new Cell();
                                cell_1.RowIndex = j;
                                cell_1.RowSpan = row_1;
                                cell_1.ColIndex = 1;
                                cell_1.OriginalValue = itemRow.TitleNum;
                                cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                rowTemp.Cells.Add(cell_1);
                                break;
                            case "评审因素":
                                if (row_1 == -1)
                                    continue;
                                cell_1 = new Cell();
                                cell_1.RowIndex = j;
                                cell_1.RowSpan = row_1;
                                cell_1.ColIndex = 2;
                                cell_1.OriginalValue = itemRow.Title;
                                cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                rowTemp.Cells.Add(cell_1);
                                break;
                            case "设备重要性":
                                // A row flagged SPECIAL_PROPERTIES_NO_MERGE forces row_1 to 0 from
                                // this column on. This column and 评审内容 are then emitted with
                                // RowSpan 0, even for a row that would otherwise be merged away.
                                // The row's first two columns were already decided with the
                                // earlier value.
                                if (itemRow.SpecialProperties == Constants.SPECIAL_PROPERTIES_NO_MERGE)
                                    row_1 = 0;
                                if (row_1 == -1)
                                    continue;
                                cell_1 = new Cell();
                                cell_1.RowIndex = j;
                                cell_1.RowSpan = row_1;
                                cell_1.ColIndex = 3;
                                cell_1.OriginalValue = itemRow.PsysMinScore;
                                cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                rowTemp.Cells.Add(cell_1);
                                break;
                            case "评审内容":
                                if (itemRow.SpecialProperties == Constants.SPECIAL_PROPERTIES_NO_MERGE)
                                    row_1 = 0;
                                if (row_1 == -1)
                                    continue;
                                cell_1 = new Cell();
                                cell_1.RowIndex = j;
                                cell_1.RowSpan = row_1;
                                cell_1.ColIndex = 4;
                                cell_1.OriginalValue = itemRow.PsysMaxScore;
                                cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                rowTemp.Cells.Add(cell_1);
                                break;
                            case "评审准则":
                                // Columns from 评审准则 onward are never merged, so every data row
                                // carries them; this column and the last one are left-aligned for
                                // longer text.
                                cell_1 = new Cell();
                                cell_1.RowIndex = j;
                                cell_1.ColIndex = 5;
                                cell_1.OriginalValue = itemRow.PfName;
                                cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                rowTemp.Cells.Add(cell_1);
                                break;
                            case "分值权重":
                                cell_1 = new Cell();
                                cell_1.RowIndex = j;
                                cell_1.ColIndex = 6;
                                cell_1.OriginalValue = itemRow.PfysMinSocre;
                                cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                rowTemp.Cells.Add(cell_1);
                                break;
                            case "评审方法":
                                cell_1 = new Cell();
                                cell_1.RowIndex = j;
                                cell_1.ColIndex = 7;
                                cell_1.OriginalValue = itemRow.PfysMaxSocre;
                                cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                rowTemp.Cells.Add(cell_1);
                                break;
                            case "投标文件未见响应的情形（未提供相关内容/相关内容虽已提供但明显不符合要求）或其他不满足招标文件要求，按照评标办法第三章附件评标办法和打分项相关规定处理，特别需要注意评标办法及打分项规定的废标或高风险提示":
                                cell_1 = new Cell();
                                cell_1.RowIndex = j;
                                cell_1.ColIndex = 8;
                                cell_1.OriginalValue = itemRow.PfbzName;
                                cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                rowTemp.Cells.Add(cell_1);
                                break;
                            default:
                                break;
                        }
                    }
                    // j advances once per data row, including rows whose merged cells were
                    // omitted, so RowIndex keeps following document rows.
                    j++;
                }

                //表尾说明
                rowTemp = new Row();
                // The footer note spans the first seven columns, with RowIndex one past the
                // current row count, which already includes the header. Its text is joined from
                // DETAIL_EVALUATE_NOTE constants with line breaks: notes 1 and 2 for the price
                // method, notes 3 and 4 for any other method. The footer is added only when the
                // item list is not null.
                cell_1 = new Cell();
                cell_1.RowIndex = dataTable.Rows.Count + 1;
                cell_1.ColIndex = 1;
                cell_1.ColSpan = 7;
                var remark = "";
                if (evaluateMethod == Constants.EVALUATE_METHOD_PRICE)
                    remark = Constants.DETAIL_EVALUATE_NOTE_TITLE + Environment.NewLine + Constants.DETAIL_EVALUATE_NOTE_1 + Environment.NewLine + Constants.DETAIL_EVALUATE_NOTE_2 + Environment.NewLine + Constants.DETAIL_EVALUATE_NOTE_END;
                else
                    remark = Constants.DETAIL_EVALUATE_NOTE_TITLE + Environment.NewLine + Constants.DETAIL_EVALUATE_NOTE_3 + Environment.NewLine + Constants.DETAIL_EVALUATE_NOTE_4 + Environment.NewLine + Constants.DETAIL_EVALUATE_NOTE_END;
                cell_1.OriginalValue = remark;
                cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                rowTemp.Cells.Add(cell_1);
                dataTable.Rows.Add(rowTemp);
            }

            // With a null item list the table holds only its header row.
            return dataTable;

        }


        /// <summary>
        /// 通过段落标记获取对应Table 初步评审因素表
        /// </summary>
        /// <param name="prjInfo">当前整个项目文件信息</param>
        /// <param name="markName">段落标记</param>
        /// <param name="primaryEvaluateList">初步评审内容</param>
        /// <returns></returns>
        public WordDataTable GetPrimaryEvaluateTable_Jalnolix(BidderFileInfo prjInfo, string markName, ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaluateList)
        {
            // The table name equals markName. The layout depends on FormatHelper.SortIdxCompare
            // between the project's CurrentUpdateVersion and a fixed key: when it returns true,
            // six columns with four merged ones are built; otherwise three columns with two merged
            // ones.
            var dataTable = new WordDataTable()
            {
                MarkName = markName,
                TableName = markName
            };
            #region 2.0

            if (FormatHelper.SortIdxCompare(prjInfo.UpdateVersionInfo.CurrentUpdateVersion, "C1020011DF4E4D8AAA4C527B268874D7", false))
            {
                // As in the detail table, widths match the header count and apply only to header
                // cells; the dictionary values are not read here.
                float[] widths = new float[] { 70, 50,70, 70, 300, 100 };
                //构造表头
                Dictionary<string, string> dicTitle = new Dictionary<string, string>()
                {
            { "序号","10" },
            { "因素类别","25991" },
            { "评审内容","39264" },
            { "评审因素","30757" },
            { "评审标准","35780" },
            { "货物内部文件编码", "66032"}
            };
                dataTable.CellCount = 6;
                var rowTemp = new Row();
                Cell cell_1 = new Cell();
                //第几个单元格
                int i = 1;
                //第几行
                int j = 1;
                foreach (var item in dicTitle)
                {
                    cell_1 = new Cell();
                    cell_1.RowIndex = j;
                    cell_1.ColIndex = i;
                    cell_1.OriginalValue = item.Key;
                    cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell_1.Style.Width = widths[i - 1];
                    rowTemp.Cells.Add(cell_1);
                    i++;
                }
                rowTemp.IsHeader = true;
                j++;
                dataTable.Rows.Add(rowTemp);
                if (primaryEvaluateList != null)
                {
                    var rowIndex = 1;
                    // The merge rule follows the detail table, with two differences. Order is
                    // decided by FormatHelper.SortIdxCompare on the string Idx instead of integer
                    // parsing, and each merged column groups by its own property: 序号 by TitleNum,
                    // 因素类别 by Content, 评审内容 by PSFF, 评审因素 by PSYS. A row gets -1 when another row
                    // with the same property satisfies SortIdxCompare(itemRow.Idx, x.Idx);
                    // otherwise its span counts the rows that satisfy the reverse comparison.
                    foreach (var itemRow in primaryEvaluateList)
                    {
                        rowTemp = new Row();
                        dataTable.Rows.Add(rowTemp);
                        int idx_1 = 1;
                        int row_1 = 1;
                        int row_2 = 1;
                        int row_3 = 1;
                        if (rowIndex <= primaryEvaluateList.Count())
                        {
                            //实现标题自动合并
                            if (primaryEvaluateList.Any(x => x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                                idx_1 = -1;
                            else
                                idx_1 = primaryEvaluateList.Count(x => x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false));

                            //实现内容自动合并
                            if (primaryEvaluateList.Any(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                                row_1 = -1;
                            else
                                row_1 = primaryEvaluateList.Count(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false));

                            //实现评审方法自动合并
                            if (primaryEvaluateList.Any(x => x.PSFF == itemRow.PSFF && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                                row_2 = -1;
                            else
                                row_2 = primaryEvaluateList.Count(x => x.PSFF == itemRow.PSFF && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false));

                            //实现评审标准自动合并
                            if (primaryEvaluateList.Any(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                                row_3 = -1;
                            else
                                row_3 = primaryEvaluateList.Count(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false));
                        }
                        // Cell sources: 序号 shows TitleNum, 因素类别 Content, 评审内容 PSFF, 评审因素 PSYS,
                        // 评审标准 PSBZ and 货物内部文件编码 FileNodeNew; the last two are never merged and
                        // are left-aligned.
                        foreach (var item in dicTitle)
                        {
                            switch (item.Key)
                            {
                                //实现合并的关键就是跳过相同的单元格
                                case "序号":
                                    // Each merged column skips its cell on its own, so a row may
                                    // omit 序号 yet still emit 因素类别 when its Content starts a new
                                    // group.
                                    if (idx_1 == -1)
                                        continue;
                                    cell_1 = new Cell();
                                    cell_1.RowIndex = j;
                                    cell_1.RowSpan = idx_1;
                                    cell_1.ColIndex = 1;
                                    cell_1.OriginalValue = itemRow.TitleNum;
                                    cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                                    rowTemp.Cells.Add(cell_1);
                                    break;
                                case "因素类别":
                                    if (row_1 == -1)
                                        continue;
                                    cell_1 = new Cell();
                                    cell_1.RowIndex = j;
                                    cell_1.RowSpan = row_1;
                                    cell_1.ColIndex = 2;
                                    cell_1.OriginalValue = itemRow.Content;
                                    cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    rowTemp.Cells.Add(cell_1);
                                    break;
                                case "评审内容":
                                    if (row_2 == -1)
                                        continue;
                                    cell_1 = new Cell();
                                    cell_1.RowIndex = j;
                                    cell_1.RowSpan = row_2;
                                    cell_1.ColIndex = 3;
                                    cell_1.OriginalValue = itemRow.PSFF;
                                    cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    rowTemp.Cells.Add(cell_1);
                                    break;
                                case "评审因素":
                                    if (row_3 == -1)
                                        continue;
                                    cell_1 = new Cell();
                                    cell_1.RowSpan = row_3;
                                    cell_1.RowIndex = j;
                                    cell_1.ColIndex = 4;
                                    cell_1.OriginalValue = itemRow.PSYS;
                                    cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    rowTemp.Cells.Add(cell_1);
                                    break;
                                case "评审标准":
                                    cell_1 = new Cell();
                                    cell_1.RowIndex = j;
                                    cell_1.ColIndex = 5;
                                    cell_1.OriginalValue = itemRow.PSBZ;
                                    cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    rowTemp.Cells.Add(cell_1);
                                    break;
                                case "货物内部文件编码":
                                    cell_1 = new Cell();
                                    cell_1.RowIndex = j;
                                    cell_1.ColIndex = 6;
                                    cell_1.OriginalValue = itemRow.FileNodeNew;
                                    cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    rowTemp.Cells.Add(cell_1);
                                    break;
                                default:
                                    break;
                            }
                        }

                        // Unlike the detail table, no footer row is added after the data rows.
                        j++;
                    }
                }
            }
           #endregion
            #region  1.0
            else
            {
                // Three-column layout: 序号 merges by TitleNum and 评审因素 by PSYS with the same
                // SortIdxCompare rule, and 评审标准 shows PSBZ on every row.
                float[] widths = new float[] { 70,30, 340 };
                //构造表头
                Dictionary<string, string> dicTitle = new Dictionary<string, string>()
                {
            { "序号","10" },
            { "评审因素","30757" },
            { "评审标准","35780" }
            };
                dataTable.CellCount = 3;
                var rowTemp = new Row();
                Cell cell_1 = new Cell();
                //第几个单元格
                int i = 1;
                //第几行
                int j = 1;
                foreach (var item in dicTitle)
                {
                    cell_1 = new Cell();
                    cell_1.RowIndex = j;
                    cell_1.ColIndex = i;
                    cell_1.OriginalValue = item.Key;
                    cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell_1.Style.Width = widths[i - 1];
                    rowTemp.Cells.Add(cell_1);
                    i++;
                }
                rowTemp.IsHeader = true;
                j++;
                dataTable.Rows.Add(rowTemp);
                if (primaryEvaluateList != null)
                {
                    var rowIndex = 1;
                    foreach (var itemRow in primaryEvaluateList)
                    {
                        rowTemp = new Row();
                        dataTable.Rows.Add(rowTemp);
                        int idx_1 = 1;
                        int row_1 = 1;
                        if (rowIndex <= primaryEvaluateList.Count())
                        {
                            //实现标题自动合并
                            if (primaryEvaluateList.Any(x => x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                                idx_1 = -1;
                            else
                                idx_1 = primaryEvaluateList.Count(x => x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false));

                            //实现评审因素自动合并
                            if (primaryEvaluateList.Any(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx, false)))
                                row_1 = -1;
                            else
                                row_1 = primaryEvaluateList.Count(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx, false));
                        }
                        foreach (var item in dicTitle)
                        {
                            switch (item.Key)
                            {
                                //实现合并的关键就是跳过相同的单元格
                                case "序号":
                                    if (idx_1 == -1)
                                        continue;
                                    cell_1 = new Cell();
                                    cell_1.RowIndex = j;
                                    cell_1.RowSpan = idx_1;
                                    cell_1.ColIndex = 1;
                                    cell_1.OriginalValue = itemRow.TitleNum;
                                    cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    rowTemp.Cells.Add(cell_1);
                                    break;
                                case "评审因素":
                                    if (row_1 == -1)
                                        continue;
                                    cell_1 = new Cell();
                                    cell_1.RowSpan = row_1;
                                    cell_1.RowIndex = j;
                                    cell_1.ColIndex = 2;
                                    cell_1.OriginalValue = itemRow.PSYS;
                                    cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    rowTemp.Cells.Add(cell_1);
                                    break;
                                case "评审标准":
                                    cell_1 = new Cell();
                                    cell_1.RowIndex = j;
                                    cell_1.ColIndex = 3;
                                    cell_1.OriginalValue = itemRow.PSBZ;
                                    cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    rowTemp.Cells.Add(cell_1);
                                    break;
                                default:
                                    break;
                            }
                        }

                        j++;
                    }
                }
    }
    #endregion
    // Either layout returns a table with at least its header row, even when primaryEvaluateList is
    // null.
    return dataTable;

        }

        /// <summary>
        /// 投标报价汇总表
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <returns></returns>
        private WordDataTable Generate_PriceTable(BidderFileInfo prjFileInfo)
        {
            // Builds the price summary from the project table whose Code is T_BillOffer. The
            // header row comes from dicTitle's keys. For data, the same dictionary is reused as a
            // row buffer: its values are overwritten for each source row and read back in key
            // order.
            string markName = "投标报价汇总表";
            var dataTable = new WordDataTable()
            {
                MarkName = markName,
                TableName = markName
            };
            // Relative widths, one per column, applied to header and data cells alike; the list
            // must be as long as dicTitle.
            List<float> widths = new List<float>() { 1, 2, 2, 2, 3, 2 };
            var dicTitle = new Dictionary<string, string>()
            {
                { "标单","" },
                { "投标方实际成交的产品","" },
                { "制造厂商","" },
                { "人民币(元)","" },
                { "备注","" },
                { "详细报价附表","" },
            };
            dataTable.CellCount = dicTitle.Count();
            var rowTemp = new Row();
            Cell cell_1 = new Cell();
            //第几个单元格
            int i = 1;
            //第几行
            int j = 1;
            foreach (var item in dicTitle)
            {
                cell_1 = new Cell();
                cell_1.RowIndex = j;
                cell_1.ColIndex = i;
                cell_1.OriginalValue = item.Key;
                cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell_1.Style.Width = widths[i - 1];
                rowTemp.Cells.Add(cell_1);
                i++;
            }
            j++;
            dataTable.Rows.Add(rowTemp);

            // With no T_BillOffer table or no rows, only the header row is returned. Each source
            // row is read by fixed keys from its own TabRows.
            var tb = prjFileInfo.ProjectTableList.FirstOrDefault(v => v.Code == "T_BillOffer");
            if (tb != null && tb.TabRows != null)
            {
                var sn = 0;
                foreach (var item1 in tb.TabRows)
                {
                    sn++;
                    i = 1;
                    dicTitle["标单"] = item1.TabRows["$TSYZDZJYJGX_X_a"].Value;
                    dicTitle["投标方实际成交的产品"] = item1.TabRows["$TSYZDZJYJGX_X_b"].Value;
                    dicTitle["制造厂商"] = item1.TabRows["$TSYZDZJYJGX_X_c"].Value;
                    var lstr = item1.TabRows["$TSYZDZJYJGX_X_d"].Value;
                    var checkValue = "";
                    // A first choice of 0 checks the first option and 1 checks the second; any
                    // other value leaves both unchecked. The format arguments are fixed, with {0}
                    // WORD_CHECK, {1} a line break and {2} WORD_UNCHECK, so the placeholder order
                    // in each pattern decides which box is marked.
                    switch (lstr)
                    {
                        case "0":
                            checkValue = string.Format("{0} 选中投靠方案一 {1} {2} 选中投靠方案二", Constants.WORD_CHECK, Environment.NewLine, Constants.WORD_UNCHECK);
                            break;
                        case "1":
                            checkValue = string.Format("{2} 选中投靠方案一 {1} {0} 选中投靠方案二", Constants.WORD_CHECK, Environment.NewLine, Constants.WORD_UNCHECK);
                            break;
                        default:
                            checkValue = string.Format("{2} 选中投靠方案一 {1} {2} 选中投靠方案二", Constants.WORD_CHECK, Environment.NewLine, Constants.WORD_UNCHECK);
                            break;
                    }
                    dicTitle["人民币(元)"] = checkValue;
                    var remarkValue = item1.TabRows["$TSYZDZJYJGX_X_e"].Value;
                    checkValue = "";
                    // The remark cell follows the same pattern, using option constants and format
                    // strings from Constants with the same three arguments.
                    switch (remarkValue)
                    {
                        case Constants.PRICE_REMARK_OPTION_1:
                            checkValue = string.Format(Constants.PRICE_REMARK_FORMAT_1, Constants.WORD_CHECK, Environment.NewLine, Constants.WORD_UNCHECK);
                            break;
                        case Constants.PRICE_REMARK_OPTION_2:
                            checkValue = string.Format(Constants.PRICE_REMARK_FORMAT_2, Constants.WORD_CHECK, Environment.NewLine, Constants.WORD_UNCHECK);
                            break;
                        default:
                            checkValue = string.Format(Constants.PRICE_REMARK_FORMAT_DEFAULT, Constants.WORD_CHECK, Environment.NewLine, Constants.WORD_UNCHECK);
                            break;
                    }
                    dicTitle["备注"] = checkValue;
                    dicTitle["详细报价附表"] = item1.TabRows["$TSYZDZJYJGX_X_g"].Value;
                    rowTemp = new Row();
                    foreach (var item in dicTitle)
                    {
                        cell_1 = new Cell();
                        cell_1.RowIndex = j;
                        cell_1.ColIndex = i;
                        cell_1.OriginalValue = item.Value;
                        cell_1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        cell_1.Style.Width = widths[i - 1];
                        // i restarts at 1 for each source row, so ColIndex and widths line up per
                        // row; only the 标单 column is centred.
                        if (item.Key == "标单")
                        {
                            cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else
                        {
                            cell_1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        }
                        rowTemp.Cells.Add(cell_1);
                        i++;
                    }
                    j++;
                    dataTable.Rows.Add(rowTemp);

                }
            }
            return dataTable;
        }

        /// <summary>
        /// Opens the editor for a clicked table bookmark and returns true only when its dialog is
        /// accepted, after which edit info is reloaded through wordEditView.ReloadEditInfo(false).
        /// TABLE_BOOKMARK_NONE, unknown bookmarks and disabled tables return false without opening
        /// a dialog.
        /// </summary>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            if (bookMarkName == Constants.TABLE_BOOKMARK_NONE)
                return false;
            bool? result_1;
            // 附件清单 opens the attachment upload view model created for the project's
            // TemplateFileType, without any table validation lookup.
            if (bookMarkName == "附件清单")
            {
                var fileUploadVm = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                result_1 = WindowManager.ShowDialog(fileUploadVm);
            }
            else
            {
                // Everything from the first 一体化- on is dropped, so NAME一体化-2 is looked up as NAME.
                // The table validation is matched by WordMark, then BookMark, then Name, and the
                // first hit of the first lookup that finds one is used.
                bookMarkName = bookMarkName.Contains("一体化-") ? bookMarkName.Split(new string[] { "一体化-" }, StringSplitOptions.None)[0] : bookMarkName;
                var tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.WordMark == bookMarkName);
                //2.0
                if (tableValidate == null)
                    tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.BookMark == bookMarkName);
                if (tableValidate == null)
                    tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName);
                if (tableValidate == null || tableValidate.IsEnabled == Constants.FALSE_STRING)
                    return false;

                var vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                var prjEditInfo_11 = prjFileInfo.GetEditInfo();
                // Bookmarks 1001-1 and 1001-2 open tables 9001 and 1001-1, matching the $ZZ_HDR
                // and $ZZ_HDR2 fields in FieldClick. The listed evaluation marks open the
                // evaluation table editor with the validation's PId and Id; any other bookmark
                // opens the general table editor with its Name, PId and Id.
                switch (bookMarkName)
                {
                    case "1001-1":
                        vm.Init(prjEditInfo_11, "9001", "9001", "");
                        result_1 = WindowManager.ShowDialog(vm);
                        break;
                    case "1001-2":
                        vm.Init(prjEditInfo_11, "1001-1", "1001-1", "");
                        result_1 = WindowManager.ShowDialog(vm);
                        break;
                    case "新型评标办法-":
                    case "评标办法-":
                    case Constants.EVALUATE_TABLE_MARK_1:
                    case Constants.EVALUATE_TABLE_MARK_2:
                    case Constants.EVALUATE_TABLE_MARK_3:
                    case Constants.EVALUATE_TABLE_MARK_4:
                    case Constants.EVALUATE_TABLE_MARK_5:
                    case Constants.EVALUATE_TABLE_MARK_6:
                    case Constants.EVALUATE_TABLE_MARK_7:
                    case Constants.EVALUATE_TABLE_MARK_8:
                    case Constants.EVALUATE_TABLE_MARK_9:
                    case Constants.EVALUATE_TABLE_MARK_10:
                        var evaluateVm = ViewModelExtensions.GetVM<WordEvaluateTableViewModel>(false);
                        evaluateVm.Init(bookMarkName, tableValidate.PId, tableValidate.Id, null);
                        result_1 = WindowManager.ShowDialog(evaluateVm);
                        break;
                    default:
                        vm.Init(prjEditInfo_11, tableValidate.Name, tableValidate.PId, tableValidate.Id);
                        result_1 = WindowManager.ShowDialog(vm);
                        break;
                }
            }

            // Only an accepted dialog triggers the reload; a cancelled or closed dialog makes the
            // method return false.
            if (result_1 == true)
            {
                //重新预处理数据
                wordEditView.ReloadEditInfo(false);
            }
            return result_1 == true;
        }
    }
}
