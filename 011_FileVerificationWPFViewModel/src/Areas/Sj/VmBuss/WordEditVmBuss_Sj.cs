/*
 * Turns a bidder file's project infos, validation rules and project tables into the shared
 * StaticObj caches from which the Word view fills fields, checkboxes and tables, and handles
 * clicks on those fields and tables. PrepareWordFieldText and PrepareWordTable clear the text,
 * checkbox and table caches, then refill them, so a later call replaces what an earlier one built.
 * The static table builders lay out a header row and data rows, with row spans for merged cells.
 * FieldClick and TableClick pick an editor or dialog from the clicked field's ValidateInfo or the
 * table's bookmark. After an edit they write new values both to the document through
 * IWordEditViewModelService and back into the caches, so a later full refresh shows the same text.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Sj;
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

namespace FileVerification.WPF.ViewModel.Areas.Sj.VmBuss
{
    /// <summary>
    /// Sj-area version of the Word edit business base. Many string literals here serve both as Word
    /// field or bookmark names and as cache keys, so renaming one on either side breaks the match
    /// between the template and these caches.
    /// </summary>
    public class WordEditVmBuss_Sj : WordeEditVmBussBase
    {
        #region 构造


        /// <summary>
        /// Passes both services to the base, which exposes them as WindowManager and
        /// MessageBoxService for the dialogs and warnings opened below.
        /// </summary>
        public WordEditVmBuss_Sj(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }



        #endregion

        #region 公共方法

        /// <summary>
        /// Rebuilds the field caches from the project infos. When ids is null every info is used;
        /// otherwise only infos whose Id is in ids. The caches are still cleared first, so a
        /// partial call leaves them holding only those infos plus the fixed keys added at the end.
        /// </summary>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Clearing both caches makes this a full rebuild. WordTextFieldEmptyValueCache is not
            // cleared; its entries are only added or overwritten below, so placeholders from an
            // earlier call remain.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();
            // "UnitType" is stored as the text "true" or "false", never as a bool. It becomes
            // "true" only when some info named "单位性质" has the value "核工业单位".
            string isHunit = "false";
            if (prjFileInfo.ProjectInfoList.Any(x => x.Name == "单位性质" && x.Value == "核工业单位"))
            {
                isHunit = "true";
            }

            // TryAdd succeeds here because the cache was just cleared, so UnitType is always
            // present after this method runs.
            StaticObj.WordTextFieldValueCache.TryAdd("UnitType", isHunit);

            IList<ProjectNumberInfo> projectNumberInfos = null;
            if (ids == null)
            {
                projectNumberInfos = prjFileInfo.ProjectInfoList;
            }
            else
            {
                // An id list that matches no info gives an empty loop, leaving only UnitType and
                // the three fixed keys added after the loop.
                projectNumberInfos = prjFileInfo.ProjectInfoList.Where(x => ids.Contains(x.Id)).ToList();              

            }

            foreach (var info in projectNumberInfos)
            {
                // The guard looks up info.Name, while values below may be stored under
                // WordFieldName or Code. It therefore skips an info only when its Name itself is
                // already a key, for example after the Name fallback stored an earlier info under
                // it.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    //查找验证信息             
                    ValidateInfo validateInfo = prjFileInfo.ValidateList.FirstOrDefault(v => v.Id == info.Id);
                    // An info with no ValidateInfo of the same Id contributes nothing: no
                    // placeholder, no checkbox entry and no text value.
                    if (validateInfo == null)
                    {
                        continue;
                    }
                    if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        // The placeholder "<Name>" is what FieldClick writes into the document
                        // when a value is blank. The update lambda assigns to its parameter y and
                        // returns it, so an existing entry is replaced by the new value; every
                        // AddOrUpdate call with this lambda shape in this class works the same
                        // way.
                        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, $"<{validateInfo.Name}>", (x, y) => y = $"<{validateInfo.Name}>");
                    }

                    //复选框
                    if (validateInfo.IsCheckBox == "true" && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        // Checkbox keys have the form "WordFieldName-Value". For field "F" with
                        // value "A" the key is "F-A" and maps to "A". TryAdd keeps an entry that
                        // already exists.
                        StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + "-" + info.Value , info.Value);
                    }

                    // For a select whose options come from a SelectList group of type
                    // CheckBoxType, each chosen option gets its own checkbox key. info.Value is a
                    // comma list, matched against the option Value when CheckBoxValueMember is
                    // "Key" and against the option Idx otherwise. Example: value "A,C" with
                    // options A, B, C matched by Value gives the keys "F-A" and "F-C" but not
                    // "F-B".
                    if (validateInfo.Type == "select" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                    {
                        var group = prjFileInfo.SelectList.Where(x => x.Type == validateInfo.CheckBoxType).FirstOrDefault();

                        // With no group of that type, no option keys are added; the text value is
                        // still stored below.
                        if (group != null)
                        foreach (var serckbox in group.OptionList)
                        {
                            string key = validateInfo.WordFieldName + "-" + serckbox.Value;
                            if (!string.IsNullOrEmpty(info.Value) &&
                                info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "Key"
                                    ? serckbox.Value
                                    : serckbox.Idx.ToString()))
                            {
                                StaticObj.WordCheckBoxValueCache.TryAdd(key, serckbox.Value);
                            }
                        }

                    }
                    // The raw value is used unless a date type parses. "date" becomes yyyy-MM-dd,
                    // "dateday" becomes the year, month and day with Chinese unit characters, and
                    // "datemonth" keeps only the year and month. An empty or unparsable value
                    // stays as entered.
                    string wordValue = info.Value;
                    DateTime tempTime;
                    // ToLower makes the type match case-insensitive here. The switch in FieldClick
                    // compares validateInfo.Type exactly.
                    if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out tempTime))
                    {
                        wordValue = tempTime.ToString("yyyy-MM-dd");

                    }
                    else if (validateInfo.Type.ToLower() == "dateday" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out tempTime))
                    {
                        wordValue = tempTime.ToString("yyyy年MM月dd日");

                    }
                    else if (validateInfo.Type.ToLower() == "datemonth" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out tempTime))
                    {
                        wordValue = tempTime.ToString("yyyy年MM月");

                    }

                    // The text cache key is WordFieldName when set; otherwise Code, and Name only
                    // when Code is null. An empty but non-null Code is used as it is.
                    if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, wordValue);
                    }
                    else
                    {
                        StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, wordValue);
                    }

                    // When IsInitValueByDefaultValue is set, DefaultValue overwrites the value
                    // just stored under the same key, even if the info already had a value.
                    if (validateInfo.IsInitValueByDefaultValue)
                    {
                        StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, new Func<string, string, string>((x, y) => y = validateInfo.DefaultValue));
                    }

                }
            }
            // The text built from the "ZZSM" table rows by Env_Sj.GetZzContent fills the
            // "ZZContentNameLimit20" field. When it is empty, a fixed hint telling the user what
            // to write is shown instead. FieldClick routes a click on this key to a table dialog
            // rather than a text editor.
            string content = Env_Sj.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "ZZSM", true);
            if (string.IsNullOrEmpty(content))
            {
                content = "（项目总结、优点、问题或局限性、澄清和承诺各类要点2-4条）";
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate("ZZContentNameLimit20", content, new Func<string, string, string>((x, y) => y = content));

            //自评得分依据
            content = Env_Sj.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "SPYJ", false);
            if (string.IsNullOrEmpty(content))
            {
                content = "（结合相关要求，说明技术满足度00%，分析相关差异）";
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate("ZZContentName1500", content, new Func<string, string, string>((x, y) => y = content));


            
            // Takes the first visible info whose WordFieldName starts with "TJZBHXRName200";
            // hidden infos are skipped. FieldClick uses the same selection, so the value shown
            // here and the info edited there match.
            string tjzbhxrInfoValue = prjFileInfo.ProjectInfoList.Where(x => !string.IsNullOrEmpty(x.WordFieldName) && x.WordFieldName.StartsWith("TJZBHXRName200") && !x.IsHide)
                .Select(x => x.Value).FirstOrDefault();
            if (string.IsNullOrEmpty(tjzbhxrInfoValue))
            {
                tjzbhxrInfoValue = "（是否建议提交澄清后承诺投标请简要说明）";
            }
            // Stored under the exact key "TJZBHXRName200" whatever suffix the chosen info's
            // WordFieldName has. An empty value falls back to the fixed hint text.
            StaticObj.WordTextFieldValueCache.AddOrUpdate("TJZBHXRName200", tjzbhxrInfoValue, new Func<string, string, string>((x, y) => y = tjzbhxrInfoValue));



        }
        /// <summary>
        /// Rebuilds WordTableCache. With no ids, every table in the file is built. With ids, only
        /// the tables whose Id is listed are built, and since the cache is cleared first, the cache
        /// afterwards holds just those tables.
        /// </summary>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // The cache is cleared before the null check, so a null file leaves it empty rather
            // than holding tables from a previous file.
            StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null)
            {
                return;
            }

            //没有id 整个文档生成所有的表格
            if (tableIds == null || tableIds.Count == 0)
            {
                //附件文件表格
                WordDataTable attachFileTable = GetAttachFileTable(prjFileInfo);
                // GetAttachFileTable comes from the base class; the attachment list is only added
                // on the full rebuild path.
                StaticObj.WordTableCache.Add(attachFileTable);

                //常规表格
                foreach (var tb in prjFileInfo.ProjectTableList)
                {
                    var table = GetNormalTable(tb,prjFileInfo);
                    if (table!=null)
                    {
                        // The hide flag comes from LimitVisibleTable, which depends only on the
                        // table Id and the current project info values.
                        table.IsHideTable = LimitVisibleTable(tb,prjFileInfo.ProjectInfoList);
                        StaticObj.WordTableCache.Add(table);
                    }

                }

                // The custom BIM staff table replaces at most one earlier cache entry with the
                // same TableName, so the custom layout stands in for any generic version of that
                // table. A null result leaves the cache untouched.
                var tbRewardList = GetBIMYyxqdTable(prjFileInfo);

                if (tbRewardList != null)
                {
                    var tableOld = StaticObj.WordTableCache.FirstOrDefault((x) => x?.TableName == "拟投入BIM应用人员数量（重要）");
                    if (tableOld != null)
                    {
                        StaticObj.WordTableCache.Remove(tableOld);
                    }
                    StaticObj.WordTableCache.Add(tbRewardList);
                }

                // The full path passes null, so SetWordTableBySelectField walks every project
                // table, building the scoring tables by Pid and the rest with GetNormalTable.
                SetWordTableBySelectField(prjFileInfo, null);

                return;
            }
            // Partial path: tables are matched by Id against tableIds.
            foreach (var tb in prjFileInfo.ProjectTableList.Where(x => tableIds.Contains(x.Id)))
            {
                // This path recognises the BIM table by its Bookmark, while GetBIMYyxqdTable looks
                // the table up by Name, so both must carry the same text.
                if (tb.Bookmark == "拟投入BIM应用人员数量（重要）")
                {
                    var tbRewardList = GetBIMYyxqdTable(prjFileInfo);
                    if (tbRewardList != null)
                    {
                        var tableOld = StaticObj.WordTableCache.FirstOrDefault((x) => x?.TableName == "拟投入BIM应用人员数量（重要）");
                        if (tableOld != null)
                        {
                            StaticObj.WordTableCache.Remove(tableOld);
                        }
                        StaticObj.WordTableCache.Add(tbRewardList);
                    }
                }
                else
                {
                    var table = GetNormalTable(tb, prjFileInfo);

                    if (table!=null)
                    {
                        table.IsHideTable = LimitVisibleTable(tb,prjFileInfo.ProjectInfoList);
                        StaticObj.WordTableCache.Add(table);
                    }

                }

            }



            if (tableIds != null)
            {
                SetWordTableBySelectField(prjFileInfo, tableIds);
            }


            return;
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// 单个表格赋值
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="tableIds"></param>
        private void SetWordTableBySelectField(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            IList<ProjectTable> projectTables = null;
            if (tableIds == null)
            {
                projectTables = prjFileInfo.ProjectTableList;
            }
            else
            {
                projectTables = prjFileInfo.ProjectTableList.Where(x => tableIds.Contains(x.Id)).ToList();
            }

            //常规表格
            foreach (var item in projectTables)
            {
                // The version flag chooses between the five-column and six-column expert scoring
                // layouts. It is computed from CurrentUpdateVersion against "v2.2" with false as
                // the last argument. The shared builders pass a Group id to select rows, and the
                // table name doubles as its Word bookmark.
                var compare = FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion, "v2.2", false);
                WordDataTable wordTable = new WordDataTable();
                switch (item.Pid)
                {
                    // Expert scoring table: the new-version builder adds the "评审方法" column and its
                    // own merge rule.
                    case "hZBi146iC66jxqgX72"://专家打分表
                        if (compare)
                        {
                            wordTable = GetSjZbPrimaryTable_NewVersion(prjFileInfo);
                        }
                        else
                        {
                            wordTable = GetSjZbPrimaryTable(prjFileInfo);

                        }
                        break;
                    #region 技术篇

                    //技术篇
                    //技术难点分析
                    case "B0xY4upcUR8BBrXO71":
                        wordTable = GetSjZbDateilsTable(prjFileInfo, "主观性评审详细评分表-技术篇-技术难点分析", "B0xY4upcUR8BBrXO71");
                        if (wordTable != null)
                        {
                            wordTable.IsHideTable = LimitVisibleTable(item, prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(wordTable);
                        }
                        //计划安排
                        wordTable = GetSjZbDateilsTable(prjFileInfo, "主观性评审详细评分表-技术篇-计划安排", "IaeSmUNQxAZ9O4ltZ62");
                        if (wordTable != null)
                        {
                            wordTable.IsHideTable = LimitVisibleTable(item, prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(wordTable);
                        }
                        //生产制造
                        wordTable = GetSjZbDateilsTable(prjFileInfo, "主观性评审详细评分表-技术篇-生产制造", "Jv60LgBovdMGYFipD95");
                        if (wordTable != null)
                        {
                            wordTable.IsHideTable = LimitVisibleTable(item, prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(wordTable);
                        }
                        //现场施工
                        wordTable = GetSjZbDateilsTable(prjFileInfo, "主观性评审详细评分表-技术篇-现场施工", "GjMY9MtxWbSoVDTmo42");
                        break;
                    #endregion
                    #region 经济篇


                    //经济篇
                    case "hULYxze5EmjE4vYL29":
                        wordTable = GetSjZbsDateilsTable(prjFileInfo, "主观性评审详细评分表-经济篇-工期", "hULYxze5EmjE4vYL29");
                        if (wordTable != null)
                        {
                            wordTable.IsHideTable = LimitVisibleTable(item, prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(wordTable);
                        }
                        //投入水平
                        wordTable = GetSjZbsDateilsTable(prjFileInfo, "主观性评审详细评分表-经济篇-投入水平", "fYW7oOK0JiR2eqAw63");
                        if (wordTable != null)
                        {
                            wordTable.IsHideTable = LimitVisibleTable(item, prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(wordTable);
                        }
                        //产品质量
                        wordTable = GetSjZbsDateilsTable(prjFileInfo, "主观性评审详细评分表-经济篇-产品质量", "mkR3lfncf6kCgEUCo88");
                        if (wordTable != null)
                        {
                            wordTable.IsHideTable = LimitVisibleTable(item, prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(wordTable);
                        }
                        //加工制造成本
                        wordTable = GetSjZbsDateilsTable(prjFileInfo, "主观性评审详细评分表-经济篇-加工制造成本", "1hfCWP2MDIBaqzySP89");
                        break;
                    #endregion
                    #region 甲乙丙评分


                    // Passing true selects SwbPrimaryEvaluateInfoList and the table name "甲乙丙评分"
                    // in either builder.
                    case "hZBi146iC66jxqgX69"://甲乙丙    专家评分表
                        if (compare)
                        {
                            wordTable = GetSjZbPrimaryTable_NewVersion(prjFileInfo, true);
                        }
                        else
                        {
                            wordTable = GetSjZbPrimaryTable(prjFileInfo, true);

                        }

                        break;

                    #endregion
                    #region 首件评分


                    //商务篇  首件评分  
                    case "sA2tHpq0wsxnRwCJ75":
                        // This check reads ConfigUpdateVersion with true as the last argument,
                        // unlike the Current/false check above. Both branches read the same three
                        // Group ids from TechArticlesListSwb; only the table names, which are also
                        // the bookmarks they fill, differ.
                        if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "v2.2", true))
                        {
                            wordTable = GetSjZbsDateilsSwbTable(prjFileInfo, "主观性评审详细评分表-首件评分", "RBZeECajWkvxs5W3e49");
                            if (wordTable != null)
                            {
                                wordTable.IsHideTable = LimitVisibleTable(item, prjFileInfo.ProjectInfoList);
                                StaticObj.WordTableCache.Add(wordTable);
                            }
                            //首台件验收评分
                            wordTable = GetSjZbsDateilsSwbTable(prjFileInfo, "主观性评审详细评分表-首台件验收评分", "EjTtE1OzHo8IsXcbr50");
                            if (wordTable != null)
                            {
                                wordTable.IsHideTable = LimitVisibleTable(item, prjFileInfo.ProjectInfoList);
                                StaticObj.WordTableCache.Add(wordTable);
                            }
                            //自主知识产权新项目验收
                            wordTable = GetSjZbsDateilsSwbTable(prjFileInfo, "主观性评审详细评分表-自主知识产权新项目验收", "dPRpNvefYLvwd9kkA51");
                        }
                        else
                        {
                            //商务篇
                            wordTable = GetSjZbsDateilsSwbTable(prjFileInfo, "今年投产项目基本信息表-首件评分", "RBZeECajWkvxs5W3e49");
                            if (wordTable != null)
                            {
                                wordTable.IsHideTable = LimitVisibleTable(item, prjFileInfo.ProjectInfoList);
                                StaticObj.WordTableCache.Add(wordTable);
                            }
                            //商务篇
                            wordTable = GetSjZbsDateilsSwbTable(prjFileInfo, "在投项目情况表-首台件验收评分", "EjTtE1OzHo8IsXcbr50");
                            if (wordTable != null)
                            {
                                wordTable.IsHideTable = LimitVisibleTable(item, prjFileInfo.ProjectInfoList);
                                StaticObj.WordTableCache.Add(wordTable);
                            }
                            //商务篇
                            wordTable = GetSjZbsDateilsSwbTable(prjFileInfo, "证书获取情况表-首台件验收评分", "dPRpNvefYLvwd9kkA51");
                        }

                        break;
                    #endregion
                    case "fGP3BgOti7oBHtSk5tQ":
                        break;
                    // Tables without a dedicated layout go through the base GetNormalTable, which
                    // may return null.
                    default:
                        wordTable = GetNormalTable(item, prjFileInfo);
                        break;
                }

                // Adds the table left in wordTable by the switch, including the last sub-table of
                // each grouped case.
                if (wordTable != null)
                {
                    wordTable.IsHideTable = LimitVisibleTable(item, prjFileInfo.ProjectInfoList);
                    StaticObj.WordTableCache.Add(wordTable);
                }


            }

        }

        /// <summary>
        /// 字段点击编辑
        /// </summary>
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The "as" cast gives null when T is another type. The view model is only used inside
            // callbacks, to invoke commands or read CurrentProjectInfo.
            ProjectInfoTextViewModel prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            if (string.IsNullOrEmpty(fieldCode))
            {
                return false;
            }

            // The two summary fields are not edited as text. They open the generic table dialog on
            // a fresh edit snapshot, for the table named "特色总结（复选框）" or "自评得分依据". The method
            // returns true whatever the dialog result.
            if (fieldCode == "ZZContentNameLimit20")
            {
                var vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                var prjInfoValue = prjFileInfo.GetEditInfo(true);
                vm.Init(prjInfoValue, "ProjectTable", "特色总结（复选框）", "");

                WindowManager.ShowDialog(vm);
                return true;

            }
            else if (fieldCode == "ZZContentName1500")
            {
                var vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                var prjInfoValue = prjFileInfo.GetEditInfo(true);
                vm.Init(prjInfoValue, "ProjectTable", "自评得分依据", "");

                WindowManager.ShowDialog(vm);
                return true;

            }

            // The clicked range text is reduced to its source code by
            // FormatHelper.GetSourceFieldCode. The rule is then found by matching that code
            // against either WordFieldName or Code, and the first match wins.
            string code = FormatHelper.GetSourceFieldCode(fieldCode);
            var validate = prjFileInfo.ValidateList.FirstOrDefault(v => v.WordFieldName == code || v.Code == code);
            // Copies of the "TJZBHXRName200" field are redirected to the rule of the first visible
            // info with that prefix, the same info PrepareWordFieldText took the cached value
            // from.
            if (code == "TJZBHXRName200")
            {
                string tjzbhxrInfoId = prjFileInfo.ProjectInfoList.Where(x => !string.IsNullOrEmpty(x.WordFieldName) && x.WordFieldName.StartsWith("TJZBHXRName200") && !x.IsHide)
                .Select(x => x.Id).FirstOrDefault();
                validate = prjFileInfo.ValidateList.FirstOrDefault(v => v.Id == tjzbhxrInfoId);
            }

            // A field with no matching rule falls through to the final return false, with no
            // editor shown.
            if (validate != null)
            {
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validate.Id);
                if (validate.IsEnabled == Constants.FALSE)
                {
                    //不可编辑
                    return false;
                }
                else if (info != null && info.IsHide)
                {
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        var linkInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == info.LinkID);
                        if (linkInfo != null && linkInfo.Value != validate.LinkValue && (string.IsNullOrEmpty(linkInfo.Value) || (!linkInfo.Value.Split(',', '|').Contains(validate.LinkValue) && !validate.LinkValue.Split(',', '|').Contains(linkInfo.Value))))
                        {
                            string lvStr = string.Join("或", validate.LinkValue.Split(',', '|').Where(x => !string.IsNullOrEmpty(x)));
                            this.MessageBoxService.Warning($"请先完成 {linkInfo.Name} 的 {lvStr} 的填写");
                            return false;
                        }
                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        //自编辑投标函不展示 “隐藏字段”
                        return false;
                    }

                }

                // A second gate for linked rules, applied whether or not the info is hidden; see
                // IsFieldCanEdit.
                if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate))
                {
                    return false;
                }

                switch (validate.Type)
                {
                    case "text"://打开文本编辑弹窗
                        {
                            // A text rule needs a project info to read its ToolTip and value, so
                            // without one nothing opens.
                            if (info == null) return false;
                            var vmc = ViewModelExtensions.GetVM<WordTextEditViewModel>(true);
                            vmc.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);

                            // A modal dialog: only an accepted dialog updates the document.
                            // info.Value is read after it closes, and a blank value is replaced by
                            // the cached "<Name>" placeholder before it is written to the range
                            // and cached under the range text.
                            if (WindowManager.ShowDialog(vmc) == true)
                            {
                                string wordValue = string.IsNullOrWhiteSpace(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);

                                afterFieldClick();

                            }


                        }
                        return false;
                    case "searchable-select":
                    case "radio"://显示选择框，选择
                        // The dropdown's callback first runs each '|'-separated CommandName as a
                        // Caliburn action on the text view model with the info Id, then lets the
                        // base CommandInfoChanged add related field values to the same dictionary.
                        // Those are then written to the document in one update.
                        wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, null, (v, i) =>
                        {
                            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();

                            if (!string.IsNullOrEmpty(v.CommandName))
                            {
                                foreach (var cmd in v.CommandName.Split('|'))
                                {
                                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmd, null, null, null, info.Id, true);
                                }
                                CommandInfoChanged(prjFileInfo, v.WordFieldName, keyValuePairs);
                            }

                            // The two "bzqkFb" fields also write the chosen value to
                            // "TJZBHXRName200". This branch writes info.Value and does not touch
                            // the text cache.
                            if (v.WordFieldName == "bzqkFb_1" || v.WordFieldName == "bzqkFb_2")
                            {
                                keyValuePairs.AddOrUpdate(v.WordFieldName, info.Value);
                                keyValuePairs.AddOrUpdate("TJZBHXRName200", info.Value);
                                wordEditView.UpdateWordFieldText(prjFileInfo, keyValuePairs);
                            }
                            else
                            {
                                var wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                // When the current project has an info whose WordFieldName is the
                                // range text plus "Name200", that companion field's value is
                                // written and cached alongside the edited one.
                                var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == fieldRangeText + "Name200");
                                if (exInfo != null)
                                {
                                    keyValuePairs.AddOrUpdate(fieldRangeText, wordValue);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                    keyValuePairs.AddOrUpdate(exInfo.WordFieldName, exInfo.Value);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, keyValuePairs);
                                }
                                else
                                {
                                    keyValuePairs.AddOrUpdate(fieldRangeText, wordValue);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, keyValuePairs);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                }
                            }

                            afterFieldClick();
                        }));
                        return false;
                    case "multiselect"://显示选择框，复选
                        // The multiselect writes i.Value as is, so an empty selection leaves the
                        // range empty instead of showing the placeholder.
                        wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, null, (v, i) =>
                        {
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, i.Value);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, i.Value, (x, y) => y = i.Value);

                            afterFieldClick();
                        }));
                        return false;
                    case "date":
                    case "dateday":
                        // The date callback runs the same command sequence as the dropdown, then
                        // formats the picked value: "dateday" with Chinese year, month and day
                        // units, anything else as yyyy-MM-dd.
                        wordEditView.ShowEditElement(FieldEditElementType.DateTime, new WordEditorViewModel(validate, info, null, (v, i) =>
                        {
                            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();

                            if (!string.IsNullOrEmpty(v.CommandName))
                            {
                                foreach (var cmd in v.CommandName.Split('|'))
                                {
                                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmd, null, null, null, info.Id, true);
                                }
                                CommandInfoChanged(prjFileInfo, v.WordFieldName, keyValuePairs);
                            }

                            string wordValue = ""; ;
                            if (!string.IsNullOrEmpty(info.Value))
                            {
                                if (v.Type == "dateday")
                                {
                                    wordValue = i.Value.ToDateTime().ToString("yyyy年MM月dd日");
                                }
                                else
                                {
                                    wordValue = i.Value.ToDateTime().ToString("yyyy-MM-dd");
                                }
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                //新增统计截止时间
                                if (fieldRangeText == "tjJzsj200")
                                {
                                    // Picking "tjJzsj200" also fills "tjJzsj200Name200" with the
                                    // date two years earlier, in yyyy-MM-dd whatever the range's
                                    // own format. A value in year N gives the same month and day
                                    // in year N-2, and both ranges are written in one update.
                                    string before = info.Value.ToDateTime().AddYears(-2).ToString("yyyy-MM-dd");
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate("tjJzsj200Name200", before, (x, y) => y = before);

                                    keyValuePairs.AddOrUpdate(fieldRangeText, wordValue);
                                    keyValuePairs.AddOrUpdate("tjJzsj200Name200", before);

                                    wordEditView.UpdateWordFieldText(prjFileInfo, keyValuePairs);
                                }
                                else
                                {
                                    keyValuePairs.AddOrUpdate(fieldRangeText, wordValue);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, keyValuePairs);
                                }
                            }
                            else
                            {
                                // A cleared date writes "<Name>" to the document but leaves the
                                // earlier formatted value in the text cache.
                                keyValuePairs.AddOrUpdate(fieldRangeText, $"<{validate.Name}>");
                                wordEditView.UpdateWordFieldText(prjFileInfo, keyValuePairs);
                            }
                            
                            afterFieldClick();
                        }));
                        return false;
                    case "searchable-multiselect":
                        // Searchable multiselects have no editor here; the click is ignored.
                        return false;
                    case "checkbox":
                        {
                            // The option list is the SelectList group whose Type equals the rule's
                            // CheckBoxType, passed to the checkbox list editor. Its callback
                            // writes the value, or the placeholder when blank, to the range only
                            // and does not touch the text cache.
                            var selectInfo = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.CheckBoxType);
                            wordEditView.ShowEditElement(FieldEditElementType.CheckBoxList, new WordEditorViewModel(validate, info, selectInfo, (v, i) =>
                            {
                                ConcurrentDictionary<string, string> keyValuePairs = new ConcurrentDictionary<string, string>();
                                var wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                keyValuePairs.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                wordEditView.UpdateWordFieldText(prjFileInfo, keyValuePairs);
                                afterFieldClick();
                            }));
                        }
                        return false;
                    case "select":
                        {
                            // Opens a modal editor for the one info bound to this rule's
                            // WordFieldName. On acceptance every field cache is rebuilt from
                            // scratch, and the whole document is refreshed only when the current
                            // document path names a Word file.
                            var projectInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == validate.WordFieldName);
                            ThreadSafeObservableCollection<ProjectNumberInfo> projectInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                            projectInfos.Add(projectInfo);
                            var vmp = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                            vmp.Init(projectInfo.Name, projectInfos);
                            if (WindowManager.ShowDialog(vmp) == true)
                            {
                                PrepareWordFieldText(prjFileInfo, null);
                                if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                                {
                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                                }
                                return true;
                            }
                        }
                        return false;
                    default:
                        // Any other type is treated as a choice field. Rules with IsCheckBox
                        // "true" draw one checkbox range per option, named "Field-Option"; the
                        // others use the single-value editor further down.
                        if (validate.IsCheckBox == "true")
                        {
                            // A click on the base field range, without a hyphen, opens the
                            // checkbox field editor. The callback then re-marks every
                            // "Field-Option" range.
                            if (!fieldCode.Contains("-"))
                            {
                                var selectInfo = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                                wordEditView.ShowEditElement(FieldEditElementType.CheckBoxField, new WordEditorViewModel(validate, info, selectInfo, (v, i) =>
                                {
                                    if (!string.IsNullOrEmpty(v.CommandName))
                                    {
                                        foreach (var cmd in v.CommandName.Split('|'))
                                        {
                                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmd, null, null, null, i.Id, true);
                                        }
                                    }

                                    Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
                                    string value = i.Value;
                                    var wordValue = string.IsNullOrEmpty(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                    keyValuePairs.AddOrUpdate(fieldRangeText, wordValue);

                                    // Each range "Field-x" in the document is marked checked when
                                    // x equals info.Value and unchecked otherwise, and the mark
                                    // goes both to the document and to the checkbox cache.
                                    // Example: ranges "F-A" and "F-B" with value "A" check "F-A"
                                    // and uncheck "F-B".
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
                                        keyValuePairs.AddOrUpdate(item, checkboxValue);
                                        // The cache takes the check or uncheck mark, whether or not the key is new.
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, checkboxValue, (x, y) => y = checkboxValue);
                                    }

                                    // LinkValueChanged from the base receives the same dictionary
                                    // before the single UpdateWordFieldText call, so any entries
                                    // it adds are written in that same update.
                                    LinkValueChanged(prjFileInfo, i.WordFieldName, value, keyValuePairs);

                                    wordEditView.UpdateWordFieldText(prjFileInfo, keyValuePairs);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                    afterFieldClick();
                                }));
                                return false;
                            }
                            else
                            {
                                // A click on an option range such as "F-A" toggles the value in
                                // place, with no editor. values[0] is the field and values[1] the
                                // option text.
                                var values = fieldCode.Split('-');
                                string content = string.Empty;
                                Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
                                //选择框处理
                                bool isCheckbox = false;
                                // The option text equals the check mark: the value turns on,
                                // becoming the check mark, when it is anything else. Clicking it
                                // again turns it off, to the uncheck mark when isRequired holds
                                // and to empty otherwise. isRequired holds when the rule is
                                // required or the document has no "F-不涉及" range.
                                if (values[0] == validate.WordFieldName && (values.Length == 1 || values[1] == Constants.WORD_CHECK))
                                {
                                    var isRequired = validate.IsRequired == Constants.TRUE || !allFieldRangeText.Contains($"{values[0]}-不涉及");
                                    info.Value = info.Value == Constants.WORD_CHECK
                                        ? (isRequired ? Constants.WORD_UNCHECK : string.Empty)
                                        : Constants.WORD_CHECK;
                                    keyValuePairs.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => y = info.Value == Constants.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    isCheckbox = true;
                                }
                                else if (values[0] == validate.WordFieldName && (values.Length == 1 || values[1] == Constants.WORD_UNCHECK))
                                {
                                    var isRequired = validate.IsRequired == Constants.TRUE || !allFieldRangeText.Contains($"{values[0]}-涉及");
                                    info.Value = info.Value == Constants.WORD_UNCHECK
                                        ? (isRequired ? Constants.WORD_CHECK : string.Empty)
                                        : Constants.WORD_UNCHECK;
                                    keyValuePairs.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => y = info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    isCheckbox = true;
                                }
                                if (values.Length > 1)
                                {
                                    // For an ordinary option, clicking a different option selects
                                    // it, and clicking the already-selected one clears the value.
                                    // Example: value "A", click "F-B" gives "B"; click "F-B" again
                                    // gives "".
                                    if (!isCheckbox)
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
                                    // Every range is then brought in line with the new value. The
                                    // bare field range receives the text, and each "F-x" range
                                    // gets the check mark when x equals the value. In a mark
                                    // toggle, the clicked range keeps the mark set above.
                                    foreach (var item in allFieldRangeText)
                                    {
                                        if (isCheckbox && item == fieldCode)
                                        {
                                            continue;
                                        }
                                        if (item == fieldCode.Split('-')[0])
                                        {
                                            keyValuePairs.AddOrUpdate(item, info.Value);
                                            StaticObj.WordTextFieldValueCache.AddOrUpdate(item, info.Value, (x, y) => y = info.Value);

                                        }
                                        else if (item.Split('-')[0] == values[0])
                                        {
                                            if (item.Split('-')[1] == info.Value)
                                            {
                                                content = Constants.WORD_CHECK;
                                            }
                                            else
                                            {
                                                content = Constants.WORD_UNCHECK;
                                            }
                                            keyValuePairs.AddOrUpdate(item, content);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, content, (x, y) => y = content);
                                        }

                                        // Changing "sjqkGrzxpjwd" also unchecks every
                                        // "sjqkGrzxpjwdZfb" and "sjqkGrzxpjwdRfb" option range in
                                        // the document.
                                        if (fieldCode.Split('-')[0] == "sjqkGrzxpjwd")
                                        {
                                            if (item.Split('-')[0] == "sjqkGrzxpjwdZfb" || item.Split('-')[0] == "sjqkGrzxpjwdRfb")
                                            {
                                                keyValuePairs.AddOrUpdate(item.Trim(), Constants.WORD_UNCHECK);
                                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), Constants.WORD_UNCHECK, (x, y) => y = Constants.WORD_UNCHECK);
                                            }
                                        }
                                    }
                                }

                                // Commands run after the value is changed in place, so actions
                                // invoked on the text view model see the new value.
                                if (!string.IsNullOrEmpty(validate.CommandName))
                                {
                                    foreach (var cmd in validate.CommandName.Split('|'))
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmd, null, null, null, info.Id, true);
                                    }
                                    CommandInfoChanged(prjFileInfo, validate.WordFieldName, keyValuePairs);
                                }

                                LinkValueChanged(prjFileInfo, values[0], values[1], keyValuePairs);

                                // When this rule's field is "dvz-1-5", every range containing
                                // "dvz-2" is reset to the cached "dvz-2" placeholder, or to the
                                // uncheck mark when no placeholder is cached.
                                if (validate.WordFieldName == "dvz-1-5" || fieldCode.Split('-')[0] == "dvz-1-5")
                                {
                                    foreach (var item in allFieldRangeText)
                                    {
                                        if (item.Contains("dvz-2"))
                                        {
                                            content = Constants.WORD_UNCHECK;
                                            if (StaticObj.WordTextFieldEmptyValueCache.ContainsKey("dvz-2"))
                                            {
                                                content = StaticObj.WordTextFieldEmptyValueCache["dvz-2"];
                                            }

                                            keyValuePairs.AddOrUpdate(item, content);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, content, (x, y) => y = content);
                                        }

                                    }

                                }

                                // Leaving "sjqkGrzxpjwd" unchecked clears both of its sub-option
                                // marks and empties the value of the "project-1-Rfbzsjqkdw" info.
                                // Nothing is cleared when that info does not exist.
                                if (info.WordFieldName == "sjqkGrzxpjwd" && info.Value != Constants.WORD_CHECK)
                                {
                                    var fieldInfoId = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "project-1-Rfbzsjqkdw");
                                    if (fieldInfoId != null)
                                    {
                                        keyValuePairs.AddOrUpdate("sjqkGrzxpjwdRfb", Constants.WORD_UNCHECK);
                                        keyValuePairs.AddOrUpdate("sjqkGrzxpjwdZfb", Constants.WORD_UNCHECK);
                                        if (!string.IsNullOrEmpty(fieldInfoId.Value))
                                        {
                                            fieldInfoId.Value = "";
                                        }

                                    }
                                }
                                else if (info.WordFieldName == "Bzqk")
                                {
                                    if (info.Value == "1")
                                    {
                                        keyValuePairs.AddOrUpdate("bzqkFb_1", Constants.WORD_UNCHECK);
                                        keyValuePairs.AddOrUpdate("bzqkFb_2", Constants.WORD_UNCHECK);
                                    }
                                    else if (info.Value == "2")
                                    {
                                        keyValuePairs.AddOrUpdate("bzqkFb_2", Constants.WORD_UNCHECK);
                                    }
                                    else if (info.Value == "3")
                                    {
                                        keyValuePairs.AddOrUpdate("bzqkFb_1", Constants.WORD_UNCHECK);
                                    }
                                }
                                else if (info.WordFieldName == "gzDhPddAll")
                                {
                                    if (info.Value == "1分")
                                    {
                                        keyValuePairs.AddOrUpdate("gzDhPdd_1", "<gzDhPdd_1>");
                                        keyValuePairs.AddOrUpdate("gzDhPdd_2", "<gzDhPdd_2>");
                                        keyValuePairs.AddOrUpdate("gzDhPdd_3", "<gzDhPdd_3>");
                                    }
                                    else if (info.Value == "0.8分")
                                    {
                                        keyValuePairs.AddOrUpdate("gzDhPdd_4", "<gzDhPdd_4>");
                                        keyValuePairs.AddOrUpdate("gzDhPdd_5", "<gzDhPdd_5>");
                                        keyValuePairs.AddOrUpdate("gzDhPdd_6", "<gzDhPdd_6>");
                                        keyValuePairs.AddOrUpdate("gzDhPdd_3", "<gzDhPdd_3>");
                                    }
                                    else if (info.Value == "0.6分")
                                    {
                                        keyValuePairs.AddOrUpdate("gzDhPdd_4", "<gzDhPdd_4>");
                                        keyValuePairs.AddOrUpdate("gzDhPdd_5", "<gzDhPdd_5>");
                                        keyValuePairs.AddOrUpdate("gzDhPdd_6", "<gzDhPdd_6>");
                                        keyValuePairs.AddOrUpdate("gzDhPdd_1", "<gzDhPdd_1>");
                                        keyValuePairs.AddOrUpdate("gzDhPdd_2", "<gzDhPdd_2>");
                                    }
                                    else
                                    {
                                        keyValuePairs.AddOrUpdate("gzDhPdd_4", "<gzDhPdd_4>");
                                        keyValuePairs.AddOrUpdate("gzDhPdd_5", "<gzDhPdd_5>");
                                        keyValuePairs.AddOrUpdate("gzDhPdd_6", "<gzDhPdd_6>");
                                        keyValuePairs.AddOrUpdate("gzDhPdd_1", "<gzDhPdd_1>");
                                        keyValuePairs.AddOrUpdate("gzDhPdd_2", "<gzDhPdd_2>");
                                        keyValuePairs.AddOrUpdate("gzDhPdd_3", "<gzDhPdd_3>");
                                    }
                                }


                                // All marks, texts and side effects collected above reach the
                                // document in this one call. Returning true tells the caller the
                                // document already changed.
                                wordEditView.UpdateWordFieldText(prjFileInfo, keyValuePairs);
                                return true;
                            }
                        }
                        else
                        {
                            // Non-checkbox choice fields open the checkbox field editor with the
                            // SelectList group whose Type equals the rule's Type.
                            var selectInfo = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                            wordEditView.ShowEditElement(FieldEditElementType.CheckBoxField, new WordEditorViewModel(validate, info, selectInfo, (v, i) =>
                            {
                                Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();

                                if (!string.IsNullOrEmpty(v.CommandName))
                                {
                                    foreach (var cmd in v.CommandName.Split('|'))
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmd, null, null, null, info.Id, true);
                                    }
                                    CommandInfoChanged(prjFileInfo, v.WordFieldName, keyValuePairs);
                                }

                                var wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                keyValuePairs.AddOrUpdate(fieldRangeText, wordValue);
                                var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == fieldRangeText + "Name200");
                                if (exInfo != null)
                                {
                                    keyValuePairs.AddOrUpdate(exInfo.WordFieldName, exInfo.Value);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);
                                }

                                // When the clicked range is not the rule's own field, for example
                                // a second range resolved to the same rule, the rule's main field
                                // receives the same value so both stay equal.
                                if (fieldRangeText != validate.WordFieldName)
                                {
                                    keyValuePairs.AddOrUpdate(validate.WordFieldName, wordValue);
                                }

                                wordEditView.UpdateWordFieldText(prjFileInfo, keyValuePairs);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);

                                afterFieldClick();
                            }));
                            return false;
                        }
                }

            }

            return false;
        }
        

        /// <summary>
        /// 编辑是否可编辑
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="fieldCode"></param>
        /// <param name="validate"></param>
        /// <returns></returns>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                // LinkID may list several rule ids separated by '|'. Editing is allowed as soon as
                // one linked info qualifies.
                var validateInfoLinks = prjFileInfo.ValidateList.Where(v => v.Id == validate.LinkID || validate.LinkID.Split('|').Contains(v.Id)).ToList();
                foreach (var validateInfoLink in validateInfoLinks)
                {
                    var linkInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validateInfoLink.Id);
                    // A linked validate with no project info is skipped by both checks. An empty
                    // "sjqkGrzxpjwd" leaves its dependents editable.
                    if (linkInfo != null && linkInfo.WordFieldName == "sjqkGrzxpjwd" && string.IsNullOrEmpty(linkInfo.Value))
                    {
                        return true;
                    }
                    // This is a substring test on the whole LinkValue text, not a list match. A
                    // linked value "B" passes for LinkValue "A|B"; an empty linked value never
                    // passes.
                    if (linkInfo != null && !string.IsNullOrEmpty(linkInfo.Value) &&
                        validate.LinkValue.Contains(linkInfo.Value))
                    {
                        return true;
                    }
                }
                // Every linked rule was checked without a match, so the field stays locked.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 匹配表格 渲染显示
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="bookMarkName"></param>
        /// <param name="wordEditView"></param>
        /// <param name="wordOperate"></param>
        /// <returns></returns>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            // Picture bookmarks are never editable here.
            if (bookMarkName == "图片")
            {
                return false;
            }

            bool? b;
            if (bookMarkName == "附件文件清单")
            {
                // The attachment list has its own upload dialog, created by the factory for the
                // file's template type.
                var vmc = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                b = WindowManager.ShowDialog(vmc);
            }
            else
            {
                // A suffix after "__" is dropped, so repeated copies of a bookmark resolve to the
                // same table. Example: "主要设备清单__2" becomes "主要设备清单".
                bookMarkName = bookMarkName.Contains("__") ? bookMarkName.Split(new[] { "__" }, StringSplitOptions.None)[0] : bookMarkName;
                string pid = "";
                // Each scoring sub-table bookmark maps to a pid for the evaluate dialog and to its
                // parent section bookmark, which is then used to find the table rule and pick the
                // dialog.
                switch (bookMarkName)
                {
                    case "主观性评审详细评分表-技术篇-技术难点分析":
                        pid = "B0xY4upcUR8BBrXO71";
                        bookMarkName = "主观性评审详细评分表-技术篇";
                        break;
                    case "主观性评审详细评分表-技术篇-计划安排":
                        pid = "IQNO88e5lnnEi6NQ83";
                        bookMarkName = "主观性评审详细评分表-技术篇";
                        break;
                    case "主观性评审详细评分表-技术篇-生产制造":
                        pid = "Ui2bwSJq5SstzQvE84";
                        bookMarkName = "主观性评审详细评分表-技术篇";
                        break;
                    case "主观性评审详细评分表-技术篇-现场施工":
                        pid = "9Gi3oYjqh5FFY8nDj79";
                        bookMarkName = "主观性评审详细评分表-技术篇";
                        break;
                    case "主观性评审详细评分表-经济篇-工期":
                        pid = "hULYxze5EmjE4vYL29";
                        bookMarkName = "主观性评审详细评分表-经济篇";
                        break;
                    case "主观性评审详细评分表-经济篇-投入水平":
                        pid = "wWkRNz5zkeLLVjSVm80";
                        bookMarkName = "主观性评审详细评分表-经济篇";
                        break;
                    case "主观性评审详细评分表-经济篇-产品质量":
                        pid = "c9k2ea1kx7lW0X42059";
                        bookMarkName = "主观性评审详细评分表-经济篇";
                        break;
                    case "主观性评审详细评分表-经济篇-加工制造成本":
                        pid = "u2cqDAB3tNJwUWQUS21";
                        bookMarkName = "主观性评审详细评分表-经济篇";
                        break;
                    case "主观性评审详细评分表-首件评分":
                        pid = "sA2tHpq0wsxnRwCJ75";
                        bookMarkName = "主观性评审详细评分表-商务篇";
                        break;
                    case "主观性评审详细评分表-首台件验收评分":
                        pid = "tRe1dYeoJ8SVAdlK376";
                        bookMarkName = "主观性评审详细评分表-商务篇";
                        break;
                    case "主观性评审详细评分表-自主知识产权新项目验收":
                        pid = "zX7hGD8vYeONg6lKs77";
                        bookMarkName = "主观性评审详细评分表-商务篇";
                        break;
                }

                // The table rule is searched by WordMark first, then BookMark, then Name, each
                // only when the previous lookup found nothing.
                var validate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.WordMark == bookMarkName);
                if (validate == null)
                {
                    validate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.BookMark == bookMarkName);
                }

                if (validate == null)
                {
                    validate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName);
                }

                // A missing or disabled table rule makes the click a no-op.
                if (validate == null || validate.IsEnabled == Constants.FALSE)
                {
                    return false;
                }
                WordTablesViewModel  wordtb = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                ProjectEditInfo projectinfo = prjFileInfo.GetEditInfo(true);
                switch (bookMarkName)
                {
                    // The two list tables open the generic table dialog on fixed table ids instead
                    // of the rule's own ids.
                    case "主要设备清单":
                        {
                           
                            wordtb.Init(projectinfo, "ProjectTable", "Kt1G52hTlXLd782Ku81", "");
                            b = WindowManager.ShowDialog(wordtb);
                            break;
                        }
                    case "主要材料清单":
                        {

                            wordtb.Init(projectinfo, "ProjectTable", "RZ21M14f54zrvAfqc32", "");
                            b = WindowManager.ShowDialog(wordtb);
                            break;
                        }
                    
                    // Scoring tables open the evaluate dialog. A sub-table click passes the pid
                    // chosen above, while a click on the section itself uses the rule's PId.
                    case "专家评分表":
                    case "主观性评审详细评分表-技术篇":
                    case "主观性评审详细评分表-经济篇":
                    case "甲乙丙评分":
                    case "主观性评审详细评分表-商务篇":
                        var vmc = ViewModelExtensions.GetVM<WordEvaluateTableViewModel>(false);
                        vmc.Init(bookMarkName, string.IsNullOrEmpty(pid)?validate.PId:pid, validate.Id,null);
                        b = this.WindowManager.ShowDialog(vmc);
                        break;
                    // The BIM staff table opens the custom table view on its own tab id inside an
                    // empty window of 900 by 556.
                    case "拟投入BIM应用人员数量（重要）":
                        {
                            var vmc1 =VmBussFactory.CreateCustTableViewModel(prjFileInfo.TemplateFileType);
                            vmc1.Init(projectinfo, new ProjectInfoTabParam { TabId = "fGP3BgOti7oBHtSk5tQ", TabName = "拟投入BIM应用人员数量（重要）" });
                            b = EmptyWindowViewModel.ShowDialog(vmc1, 900, 556);

                            break;
                        }
                    default:
                        {
                            // Any other table opens the generic dialog on the rule's name, PId and
                            // Id.
                            wordtb.Init(projectinfo, validate.Name, validate.PId, validate.Id);
                            b = WindowManager.ShowDialog(wordtb);
                            break;
                        }
                }

               
            }
            if (b == true)
            {
                wordEditView.ReloadEditInfo();
            }

            return b == true;

        }

        /// <summary>
        /// 表格隐藏显示逻辑
        /// </summary>
        /// <param name="tb"></param>
        /// <param name="projectInfoList"></param>
        /// <returns></returns>
        public bool LimitVisibleTable( ProjectTable tb,ThreadSafeObservableCollection<ProjectNumberInfo> projectInfoList)
        {
            // Marks two specific tables as hidden unless a specific project info holds "TMT";
            // every other table stays visible. Each check reads Value from the info with the
            // listed Id, so that info is expected to exist.
            bool isHide = false;
            if (tb.Id == "ISaFPo00GEqdaEFbv00")
            {
                if (projectInfoList.FirstOrDefault(x => x.Id == "8442IYmz54GN2c5pGg01").Value != "TMT")
                {
                    isHide = true;
                }
            }
            if (tb.Id == "piVeutD2uJ1BUiBP01")
            {
                if (projectInfoList.FirstOrDefault(x => x.Id == "0XP4npxlOC1JvJxCEt27").Value != "TMT")
                {
                    isHide = true;
                }
            }
            return isHide;
        }

        /// <summary>
        /// 甲乙丙专家评分表
        /// </summary>
        /// <returns></returns>
        public static WordDataTable GetSjZbPrimaryTable(BidderFileInfo prjinfo, bool isSwb = false)
        {
           

            var items = isSwb ? prjinfo.SwbPrimaryEvaluateInfoList : prjinfo.PrimaryEvaluateInfoList;
            string  name = isSwb ? "甲乙丙评分" : "专家评分表";
            WordDataTable table = new WordDataTable();
            table.MarkName = name;
            int rowIndex = 1;
            table.TableName = name;
            // One width per column in header order; the column index is used to index this array,
            // so it must stay as long as the field list.
            float[] widths = new[] { 80f, 100f, 150f, 300f, 120f };
            Dictionary<string, string> fileds = new Dictionary<string, string>()
            {
                {"序号","TitleNum" },
                {"主要内容及要求","Content" },
                {"评审因素","PSYS" },
                {"各类评审因素评审标准","PSBZ" },
                {"评审内容及要求","FileNodeNew" },
            };
            table.CellCount = 5;
            var row = new Row();
            var cell = new Cell();
            int colIndex = 1;
            foreach (var item in fileds)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = widths[colIndex - 1];
                row.Cells.Add(cell);
                colIndex++;
            }

            row.IsHeader = true;

            // The cell count is set again from the header loop, which gives 5 here as well.
            table.CellCount = colIndex - 1;
            rowIndex++;

            table.Rows.Add(row);

            if (items != null)
            {
                int index = 1;
                foreach (var item in items)
                {
                    colIndex = 1;
                    row = new Row();
                    int rowIndex2 = rowIndex;
                    int rowSpan1 = 0;
                    int rowSpan2 = 0;
                    if (index <= items.Count())
                    {
                        // A row continues a content merge (-1) when another item with the same
                        // Content makes FormatHelper.SortIdxCompare(item.Idx, x.Idx, false) true.
                        // Otherwise it starts a merge whose span counts the same-Content items for
                        // which the call with the arguments swapped is true, plus one.
                        if (items.Any(x=>x.Content==item.Content && x.Idx!=item.Idx && FormatHelper.SortIdxCompare(item.Idx, x.Idx, false)))
                        {
                            rowSpan1 = -1;
                        }
                        else
                        {
                            rowSpan1 = items.Count(x => x.Content == item.Content && x.Idx != item.Idx && FormatHelper.SortIdxCompare(x.Idx, item.Idx, false))+1; ;
                        }
                        // Factor merges use integer Idx order, so every Idx must parse as an int.
                        // Example: Idx 1, 2 and 3 sharing one PSYS give 3 for item 1 and -1 for
                        // items 2 and 3. Every later match counts, whether or not the rows are
                        // adjacent.
                        if (items.Any(x => x.PSYS == item.PSYS && x.Idx != item.Idx && int.Parse(x.Idx) < int.Parse(item.Idx)))
                        {
                            rowSpan2 = -1;
                        }
                        else
                        {
                            rowSpan2 = items.Count(x => x.PSYS == item.PSYS && x.Idx != item.Idx && int.Parse(x.Idx) > int.Parse(item.Idx))+1; ;
                        }

                    }
                    Dictionary<string, string> cellItem = new Dictionary<string, string>()
                    {
                        {"序号",item.TitleNum },
                        {"主要内容及要求",item.Content },
                        {"评审因素",item.PSYS },
                        {"各类评审因素评审标准",item.PSBZ },
                        {"评审内容及要求",item.FileNodeNew },
                    };
                    foreach (var cItem in cellItem)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex2;
                        cell.ColIndex = colIndex;
                        cell.OriginalValue = cItem.Value;
                        cell.Style.Width = widths[colIndex - 1];
                        colIndex++;
                        if (cItem.Key == "主要内容及要求")
                        {

                            // The stored RowSpan is the span minus one: a three-row merge stores
                            // 2, a single row stores 0. A continuation row's -1 becomes -2, and
                            // its cell is left out so the merged cell above covers it.
                            cell.RowSpan = rowSpan1-1;
                            if (cell.RowSpan == -2)
                            {
                              continue;
                            }
                        }
                        if (cItem.Key == "评审因素")
                        {

                            cell.RowSpan = rowSpan2-1;
                            if (cell.RowSpan == -2)
                            {
                                continue;
                            }
                        }


                        // Factor and standard text are left-aligned; every other data cell is
                        // centred.
                        cell.Style.HorizontalAlignment = (cItem.Key == "评审因素" || cItem.Key == "各类评审因素评审标准") ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        row.Cells.Add(cell);
                    }


                    rowIndex++;
                    index++;
                    table.Rows.Add(row);
                }
            }

            return table;
        }

        /// <summary>
        /// 专家评分表（新版本）
        /// </summary>
        /// <param name="prjinfo"></param>
        /// <returns></returns>
        public static WordDataTable GetSjZbPrimaryTable_NewVersion(BidderFileInfo prjinfo, bool isSwb = false)
        {
            var items = isSwb ? prjinfo.SwbPrimaryEvaluateInfoList : prjinfo.PrimaryEvaluateInfoList;
            string name = isSwb? "甲乙丙评分": "专家评分表";
            WordDataTable table = new WordDataTable();
            table.MarkName = name;
            int rowIndex = 1;
            table.TableName = name;
            float[] widths = new[] { 80f, 100f, 100f, 150f,300f ,120f};
            Dictionary<string, string> fileds = new Dictionary<string, string>()
            {
                {"序号","TitleNum" },
                {"主要内容及要求","Content" },
                {"评审方法","PSFF" },
                {"评审因素","PSYS" },
                {"各类评审因素评审标准","PSBZ" },
                 {"评审内容及要求","FileNodeNew" },
            };
            table.CellCount = 6;
            var row = new Row();
            var cell = new Cell();
            int colIndex = 1;
            foreach (var item in fileds)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = widths[colIndex - 1];
                row.Cells.Add(cell);
                colIndex++;
            }

            row.IsHeader = true;

            table.CellCount = colIndex - 1;
            rowIndex++;

            table.Rows.Add(row);

            if (items != null)
            {
                int index = 1;
                foreach (var item in items)
                {
                    colIndex = 1;
                    row = new Row();
                    int rowIndex2 = rowIndex;
                    int rowSpan1 = 0;
                    int rowSpan2 = 0;
                    int rowSpan3 = 0;
                    if (index <= items.Count())
                    {
                        if (items.Any(x=>x.Content==item.Content && x.Idx!=item.Idx && FormatHelper.SortIdxCompare(item.Idx, x.Idx, false)))
                        {
                            rowSpan1 = -1;
                        }
                        else
                        {
                            rowSpan1 = items.Count(x => x.Content == item.Content && x.Idx != item.Idx && FormatHelper.SortIdxCompare(x.Idx, item.Idx, false)) + 1; ;
                        }

                        // In this layout a factor cell only merges with rows that share its
                        // Content and method as well as its PSYS, so equal factor text under
                        // different methods starts a new merged cell.
                        if (items.Any(x => x.PSYS == item.PSYS && x.Idx != item.Idx && int.Parse(x.Idx) < int.Parse(item.Idx) && x.Content == item.Content && x.PSFF == item.PSFF))
                        {
                            rowSpan3 = -1;
                        }
                        else
                        {
                            rowSpan3 = items.Count(x => x.PSYS == item.PSYS && x.Idx != item.Idx&& int.Parse(x.Idx)> int.Parse(item.Idx) && x.Content == item.Content && x.PSFF == item.PSFF) + 1; ;
                        }

                        // Method cells merge over every item with the same PSFF, ordered by
                        // integer Idx like the factor merge in the older layout.
                        if (items.Any(x => x.PSFF == item.PSFF && x.Idx != item.Idx && int.Parse(x.Idx) < int.Parse(item.Idx)))
                        {
                            rowSpan2 = -1;
                        }
                        else
                        {
                            rowSpan2 = items.Count(x => x.PSFF == item.PSFF && x.Idx != item.Idx && int.Parse(x.Idx) > int.Parse(item.Idx)) + 1; ;
                        }

                    }
                    Dictionary<string, string> cellItem = new Dictionary<string, string>()
                    {
                        {"序号",item.TitleNum },
                        {"主要内容及要求",item.Content },
                        {"评审方法",item.PSFF },
                        {"评审因素",item.PSYS },
                        {"各类评审因素评审标准",item.PSBZ },
                           {"评审内容及要求",item.FileNodeNew },
                    };
                    foreach (var cItem in cellItem)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex2;
                        cell.ColIndex = colIndex;
                        cell.OriginalValue = cItem.Value;
                        cell.Style.Width = widths[colIndex - 1];
                        colIndex++;
                        if (cItem.Key == "主要内容及要求")
                        {

                            cell.RowSpan = rowSpan1-1;
                            if (cell.RowSpan == -2)
                            {
                              continue;
                            }
                        }
                        if (cItem.Key == "评审方法")
                        {

                            cell.RowSpan = rowSpan2-1;
                            if (cell.RowSpan == -2)
                            {
                                continue;
                            }
                        }
                        if (cItem.Key == "评审因素")
                        {

                            cell.RowSpan = rowSpan3 -1;
                            if (cell.RowSpan == -2)
                            {
                                continue;
                            }
                        }


                        cell.Style.HorizontalAlignment = (cItem.Key == "评审因素" || cItem.Key == "各类评审因素评审标准") ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        row.Cells.Add(cell);
                    }


                    rowIndex++;
                    index++;
                    table.Rows.Add(row);
                }
            }

            return table;
        }


        /// <summary>
        /// 技术篇主观评审详细评分表
        /// </summary>
        /// <returns></returns>
        public static WordDataTable GetSjZbDateilsTable(BidderFileInfo prjinfo, string name, string group)
        {


            var items = prjinfo.TechArticlesList.Where(x => x.Group == group).ToList();

            WordDataTable table = new WordDataTable();
            table.MarkName = name;
            int rowIndex = 1;
            table.TableName = name;
            float[] widths = new[] { 100f, 80f, 200f, 100f, 100f };
            Dictionary<string, string> fileds = new Dictionary<string, string>()
            {
                 {"主要内容及要求","Content" },
               
                {"序号","TitleNum" },
                 {"评审因素","PSYS" },
                {"评审范围（最低分）","PsysMinScore" },
                {"评审范围（最高分）","PsysMaxScore" }

            };

            var row = new Row();
            var cell = new Cell();
            int colIndex = 1;
            foreach (var item in fileds)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = widths[colIndex - 1];
                row.Cells.Add(cell);
                colIndex++;
            }

            row.IsHeader = true;

            // The cell count comes from the field dictionary, so adding a column only needs a new
            // entry and a matching width.
            table.CellCount = fileds.Count;
            rowIndex++;

            table.Rows.Add(row);

            if (items != null)
            {
                foreach (var item in items)
                {
                    colIndex = 1;
                    row = new Row();
                    int rowIndex2 = rowIndex;
                    // Unlike the expert tables, the span from WordDataTable.GetMergeRowSpan is
                    // stored unchanged. -1 means the row is covered by a merge above, and its
                    // content cell is left out.
                    int rowSpan = WordDataTable.GetMergeRowSpan(items, item,
                          "Content");
                    Dictionary<string, string> cellItem = new Dictionary<string, string>()
                    {
                        {"主要内容及要求",item.Name},
                        {"序号",item.TitleNum },
                        {"评审因素",item.PSYS },
                        {"评审范围（最低分）",item.PsysMinScore },
                        {"评审范围（最高分）",item.PsysMaxScore }
                    };
                    foreach (var cItem in cellItem)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex2;
                        cell.ColIndex = colIndex;
                        cell.OriginalValue = cItem.Value;
                        cell.Style.Width = widths[colIndex - 1];
                        colIndex++;
                        if (cItem.Key == "主要内容及要求")
                        {
                            if (rowSpan == -1)
                            {
                                continue;
                            }

                            cell.RowSpan = rowSpan;
                        }

                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }


                    rowIndex++;
                   

                    table.Rows.Add(row);
                }
            }

            return table;
        }


        /// <summary>
        /// 商务、首件主观评审详细评分表
        /// </summary>
        /// <returns></returns>
        public static WordDataTable GetSjZbsDateilsSwbTable(BidderFileInfo prjinfo, string name, string group)
        {


            var items = prjinfo.TechArticlesListSwb.Where(x => x.Group == group).ToList();

            WordDataTable table = new WordDataTable();
            table.MarkName = name;
            int rowIndex = 1;
            table.TableName = name;
            float[] widths = new[] { 100f, 100f, 50f, 50f, 50f, 200f, 50f, 50f };
            Dictionary<string, string> fileds = new Dictionary<string, string>()
            {
                 {"主要内容及要求","Content" },

                 {"评审因素","PSYS" },
                {"评审范围（最低分）","PsysMinScore" },
                {"评审范围（最高分）","PsysMaxScore" },
            {"序号","TitleNum" },
                
                {"内容","Title" },
                { "评审内容及要求（最低分）","ScoreLow" },
                {"评审内容及要求（评分细则）","ScoreHeight" }

            };
            table.CellCount = 8;
            var row = new Row();
            var cell = new Cell();
            int colIndex = 1;
            foreach (var item in fileds)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = widths[colIndex - 1];
                row.Cells.Add(cell);
                colIndex++;
            }

            row.IsHeader = true;

            table.CellCount = fileds.Count;
            rowIndex++;

            table.Rows.Add(row);

            if (items != null)
            {
                foreach (var item in items)
                {
                    colIndex = 1;
                    row = new Row();
                    int rowIndex2 = rowIndex;
                    // Merges nest: content alone, then content plus factor, then content, factor
                    // and both score bounds. A factor cell can therefore only span rows that also
                    // share their content.
                    int rowSpan = WordDataTable.GetMergeRowSpan(items, item,
                          "Content");
                    int rowSpan2 = WordDataTable.GetMergeRowSpan(items, item,
                         "Content", "PSYS");
                    int rowSpan3 = WordDataTable.GetMergeRowSpan(items, item,
                        "Content", "PSYS", "PsysMinScore", "PsysMaxScore");
                    Dictionary<string, string> cellItem = new Dictionary<string, string>()
                    {
                        {"主要内容及要求",item.Name},
                                     {"评审因素",item.PSYS },
                        {"评审范围（最低分）",item.PsysMinScore },
                        {"评审范围（最高分）",item.PsysMaxScore },
                          {"序号",item.TitleNum },
                       
                        {"内容",item.Title },
                        {"评审内容及要求（最低分）",item.ScoreLow },
                        {"评审内容及要求（评分细则）",item.ScoreHeight }
                    };
                    foreach (var cItem in cellItem)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex2;
                        cell.ColIndex = colIndex;
                        cell.OriginalValue = cItem.Value;
                        cell.Style.Width = widths[colIndex - 1];
                        colIndex++;
                        if (cItem.Key == "主要内容及要求")
                        {
                            if (rowSpan == -1)
                            {
                                continue;
                            }

                            cell.RowSpan = rowSpan;
                        }
                        else if (cItem.Key == "评审因素")
                        {
                            if (rowSpan2 == -1)
                            {
                                continue;
                            }
                            cell.RowSpan = rowSpan2;
                        }
                        else if (cItem.Key == "评审范围（最低分）" || cItem.Key == "评审范围（最高分）")
                        {
                            if (rowSpan3 == -1)
                            {
                                continue;
                            }
                            cell.RowSpan = rowSpan3;
                        }


                        // Only the "内容" text is left-aligned; all other data cells are centred.
                        cell.Style.HorizontalAlignment = (cItem.Key == "内容") ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        row.Cells.Add(cell);
                    }


                    rowIndex++;


                    table.Rows.Add(row);
                }
            }

            return table;
        }



        /// <summary>
        /// 经济篇主观评审详细评分表
        /// </summary>
        /// <returns></returns>
        public static WordDataTable GetSjZbsDateilsTable(BidderFileInfo prjinfo, string name, string group)
        {


            var items = prjinfo.TechArticlesList.Where(x => x.Group == group).ToList();

            WordDataTable table = new WordDataTable();
            table.MarkName = name;
            int rowIndex = 1;
            table.TableName = name;
            float[] widths = new[] { 100f, 100f, 50f, 50f, 50f, 200f, 50f, 50f };
            Dictionary<string, string> fileds = new Dictionary<string, string>()
            {


                 {"主要内容及要求","Content" },
               {"评审因素","PSYS" },
                {"评审范围（最低分）","PsysMinScore" },
                {"评审范围（最高分）","PsysMaxScore" },
                 {"序号","TitleNum" },
              
                {"内容","Title" },
                { "评审内容及要求（最低分）","ScoreLow" },
                {"评审内容及要求（评分细则）","ScoreHeight" }

            };
            table.CellCount = 8;
            var row = new Row();
            var cell = new Cell();
            int colIndex = 1;
            foreach (var item in fileds)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = widths[colIndex - 1];
                row.Cells.Add(cell);
                colIndex++;
            }

            row.IsHeader = true;

            table.CellCount = fileds.Count;
            rowIndex++;

            table.Rows.Add(row);

            if (items != null)
            {
                foreach (var item in items)
                {
                    colIndex = 1;
                    row = new Row();
                    int rowIndex2 = rowIndex;
                    int rowSpan = WordDataTable.GetMergeRowSpan(items, item,
                          "Content");
                    int rowSpan2 = WordDataTable.GetMergeRowSpan(items, item,
                         "Content", "PSYS");
                    int rowSpan3 = WordDataTable.GetMergeRowSpan(items, item,
                        "Content", "PSYS", "PsysMinScore", "PsysMaxScore");
                    Dictionary<string, string> cellItem = new Dictionary<string, string>()
                    {

                        {"主要内容及要求",item.Name},
                                   {"评审因素",item.PSYS },
                        {"评审范围（最低分）",item.PsysMinScore },
                        {"评审范围（最高分）",item.PsysMaxScore },
                            {"序号",item.TitleNum },

                        {"内容",item.Title },
                        {"评审内容及要求（最低分）",item.ScoreLow },
                        {"评审内容及要求（评分细则）",item.ScoreHeight }
                    };
                    foreach (var cItem in cellItem)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex2;
                        cell.ColIndex = colIndex;
                        cell.OriginalValue = cItem.Value;
                        cell.Style.Width = widths[colIndex - 1];
                        colIndex++;
                        if (cItem.Key == "主要内容及要求")
                        {
                            if (rowSpan == -1)
                            {
                                continue;
                            }

                            cell.RowSpan = rowSpan;
                        }
                        else if (cItem.Key == "评审因素")
                        {
                            if (rowSpan2 == -1)
                            {
                                continue;
                            }
                            cell.RowSpan = rowSpan2;
                        }
                        else if (cItem.Key == "评审范围（最低分）" || cItem.Key == "评审范围（最高分）")
                        {
                            if (rowSpan3 == -1)
                            {
                                continue;
                            }
                            cell.RowSpan = rowSpan3;
                        }


                        cell.Style.HorizontalAlignment = (cItem.Key == "内容") ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        row.Cells.Add(cell);
                    }

                    rowIndex++;
                    

                    table.Rows.Add(row);
                }
            }

            return table;
        }

        /// <summary>
        /// 标题为拟投入BIM应用人员数量的表格
        /// </summary>
        /// <param name="bidderFile"></param>
        /// <returns></returns>
        public static WordDataTable GetBIMYyxqdTable(BidderFileInfo bidderFile)
        {
            var table = bidderFile.ProjectTableList.FirstOrDefault(t => t.Name == "拟投入BIM应用人员数量（重要）");

            if (table == null) return null;

            var wordTable = new WordDataTable();

            wordTable.MarkName = table.Name;

            // A non-empty WordMark overrides the name as the bookmark the table fills; TableName
            // stays the table's Name.
            if (!string.IsNullOrEmpty(table.WordMark))
            {
                wordTable.MarkName = table.WordMark;
            }

            wordTable.TableName = table.Name;

            var row = new Row();

            var cell = new Cell();
            Dictionary<string, float> cellWidthDict = new Dictionary<string, float>();
            List<Cell> cels = new List<Cell>();
            int headstart = 1, rowIndex = 1;

            // A column is shown only when the validate list has a rule with its Id and that rule
            // does not set IsShowInWordTable to false, so columns without a rule are dropped.
            ProjectSpecializedInfo[] showTabColumns = table.TabColumns.Where(x =>
                    bidderFile.ValidateList.Any(v => v.Id == x.Id && v.IsShowInWordTable != Constants.FALSE))
                .ToArray();

            wordTable.CellCount = showTabColumns.Length;
            // 表头
            foreach (var item in showTabColumns)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = headstart;
                cell.OriginalValue = item.Name;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // The width comes from the column definition and is recorded by column Id, so data
                // cells can look up the width of their column.
                int width =  item.Width.ToInt();//列宽
                cell.Style.Width = width;
                cellWidthDict.Add(item.Id, width);
                row.Cells.Add(cell);
                cels.Add(cell);
                headstart++;
            }


            wordTable.Rows.Add(row);

            rowIndex++;

            if (table.TabRows != null && table.TabRows.Count > 0)
            {

                foreach (var rowInfo in table.TabRows)
                {
                    headstart = 1;
                    row = new Row();                    
                    //是否合并单元格

                    int isMerge = 0;
                    // Rows sharing the "F2F3F4F5" value merge that cell, ordered by the integer in
                    // "F1", so every row needs both keys and a numeric F1. Example: F1 1, 2, 3
                    // with the same F2F3F4F5 give 3 for row 1 and -1 for rows 2 and 3.
                    if (table.TabRows.Any(x => x.TabRows["F2F3F4F5"].Value == rowInfo.TabRows["F2F3F4F5"].Value
                                            && x.TabRows["F1"].Value != rowInfo.TabRows["F1"].Value
                                            && int.Parse(x.TabRows["F1"].Value) < int.Parse(rowInfo.TabRows["F1"].Value)))
                    {
                        isMerge = -1;
                    }
                    else
                    {
                        isMerge = table.TabRows.Count(x => x.TabRows["F2F3F4F5"].Value == rowInfo.TabRows["F2F3F4F5"].Value
                                            && x.TabRows["F1"].Value != rowInfo.TabRows["F1"].Value
                                            && int.Parse(x.TabRows["F1"].Value) > int.Parse(rowInfo.TabRows["F1"].Value))+1;
                    }
                    foreach (var cellPair in rowInfo.TabRows)
                    {
                        var cellInfo = cellPair.Value;
                        var validate = bidderFile.ValidateList.FirstOrDefault(v => v.Id == cellInfo.Id);

                        // Cells follow the same visibility rule as the header, so the column index
                        // stays in step with the header cells.
                        if (validate == null || validate.IsShowInWordTable == Constants.FALSE) continue;

                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = headstart;
                        // The width lookup expects every shown cell Id to be one of the header
                        // column Ids.
                        cell.Style.Width = cellWidthDict[cellInfo.Id];
                        //填空处理
                        if (validate.Id == "piVentD2uJ1BUiddw1" && string.IsNullOrWhiteSpace(cellInfo.Value))
                        {
                            // An empty value in this column shows the placeholder "<日期>" instead
                            // of an empty cell.
                            cell.OriginalValue = "<日期>";
                        }
                        else
                        {
                            cell.OriginalValue = cellInfo.Value;
                        }

                        headstart++;
                        switch (cellInfo.Id)
                        {
                            case "F1":
                            case "F2F3F4F5":
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                break;
                            case "piVentD2uJ1BUidx1":
                            case "piVentD2uJ1BUiddw1":
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                break;
                            default:
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                break;
                        }

                        // The merged cell stores the span minus one like the expert tables, and
                        // continuation rows leave it out. The column counter has already advanced,
                        // so cells to its right keep their column index.
                        if (cellPair.Key == "F2F3F4F5")
                        {
                            if (isMerge == -1)
                            {
                                continue;
                            }
                            cell.RowSpan = isMerge-1;
                        }
                        row.Cells.Add(cell);
                    }
                    wordTable.Rows.Add(row);


                    //跳到下一行
                    rowIndex++;
                }
            }
            else
            {
                // A table without data rows still gets three empty rows, one cell per header
                // column, so the document shows a blank table to fill in.
                for (int i = 0; i < 3; i++)
                {
                    row = new Row();
                    foreach (var c in cels)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = c.ColIndex;
                        cell.ColSpan = c.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    wordTable.Rows.Add(row);
                    rowIndex++;
                }

            }

            return wordTable;
        }

        #endregion

    }
}
