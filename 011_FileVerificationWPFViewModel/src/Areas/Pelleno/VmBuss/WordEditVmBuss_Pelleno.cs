/*
 * Fills the shared static caches in StaticObj that a Word editing view reads, and reacts when the
 * user clicks a field or a table bookmark in that document. PrepareWordFieldText turns project
 * info values, date formats, checkbox options and default values into text and checkbox entries.
 * PrepareWordTable turns project tables into WordDataTable objects, using the three builders at
 * the end for scoring and supplier tables. FieldClick and TableClick open dialogs or inline
 * editors. They then push changed values to the view through IWordEditViewModelService and mirror
 * them into the same caches, so later full redraws show the edits. Because the caches are static
 * and are cleared at the start of each Prepare call, a Prepare call replaces whatever an earlier
 * call or another editor left there.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Glyh;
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

namespace FileVerification.WPF.ViewModel.Areas.Pelleno.VmBuss
{
    /// <summary>
    /// Derives from WordeEditVmBussBase and overrides its preparation, click and visibility hooks.
    /// WindowManager and MessageBoxService come from the base and are used to open dialogs and
    /// warnings.
    /// </summary>
    public class WordEditVmBuss_Pelleno : WordeEditVmBussBase
    {
        /// <summary>
        /// Only forwards the window manager and message box service to the base class, which
        /// exposes them as WindowManager and MessageBoxService.
        /// </summary>
        public WordEditVmBuss_Pelleno(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }
        /// <summary>
        /// Rebuilds the text and checkbox caches from prjFileInfo. With ids null every project info
        /// is used; with a list, only infos whose Id is in it are used, and an empty list yields
        /// none. Infos with no ValidateList entry of the same Id add nothing. The two composite
        /// entries WT_ZZNR and WT_ZZXX are written on every call, whatever ids holds.
        /// </summary>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Both caches are emptied first, so a filtered call leaves only the filtered infos
            // plus the two composite entries. WordTextFieldEmptyValueCache is not cleared here, so
            // its placeholders build up across calls.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();
            IList<ProjectNumberInfo> prjInfos;
            if (ids == null)
            {
                prjInfos = prjFileInfo.ProjectInfoList;
            }
            else
            {
                // The filter keeps the order of ProjectInfoList, not the order of ids, and it does
                // not remove duplicate Ids.
                prjInfos = prjFileInfo.ProjectInfoList.Where(x => ids.Contains(x.Id)).ToList();
            }
            foreach (var info in prjInfos)
            {
                // A later info with a Name that is already a key is skipped, so with duplicate
                // Names the first one wins. Entries at 94 and 98 can also be keyed by Code or
                // WordFieldName, and those keys are not seen by this check unless they happen to
                // equal a Name.
                if (StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    continue;
                }
                // Only the first ValidateList entry with the same Id is used. The infos and
                // validate entries are joined by Id throughout this method.
                var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(v => v.Id == info.Id);
                if (validateInfo != null)
                {
                    if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        // Stores the placeholder shown when a field is blank, made from the
                        // validate Name between slashes. For example, Name "Amount" gives
                        // "/Amount/". The click handlers read this entry back when a user clears a
                        // value.
                        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, $"/{validateInfo.Name}/", (x, y) => y = $"/{validateInfo.Name}/");
                    }
                    // A plain checkbox field caches one checked entry keyed "WordFieldName-Value".
                    // For example, field "Pay" with value "2" gives key "Pay-2". Because TryAdd is
                    // used, an entry already present under that key is kept.
                    if (validateInfo.IsCheckBox == Constants.Y)
                    {
                        if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                            StaticObj.WordCheckBoxValueCache.TryAdd($"{validateInfo.WordFieldName}-{info.Value}", Constants.WORD_CHECK);
                    }
                    // For PROJECTINFO fields that name a CheckBoxType, every option of the first
                    // select list of that type gets a checked or unchecked entry. The key always
                    // uses the option's Value, even when matching is done by Idx.
                    if (validateInfo.Type == Constants.VALIDATE_TYPE.PROJECTINFO && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                    {
                        // With no select list matching CheckBoxType, no option is cached.
                        var selectInfo = prjFileInfo.SelectList.Where(x => x.Type == validateInfo.CheckBoxType).FirstOrDefault();
                        if (selectInfo != null)
                        foreach (var item in selectInfo.OptionList)
                        {
                            // The key has the form "WordFieldName-OptionValue". For example, field
                            // "Kind" with options valued "A" and "B" gives keys "Kind-A" and
                            // "Kind-B".
                            var key = $"{validateInfo.WordFieldName}-{item.Value}";
                            if (!string.IsNullOrEmpty(info.Value))
                            {
                                // info.Value is read as a comma-separated list. When
                                // CheckBoxValueMember is "Value" it is matched against option
                                // values; otherwise it is matched against option Idx as text. For
                                // example, Value "1,3" checks the options with Idx 1 and 3 and
                                // leaves Idx 2 unchecked.
                                if (info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "Value" ? item.Value : item.Idx.ToString()))
                                {
                                    StaticObj.WordCheckBoxValueCache.TryAdd(key, Constants.WORD_CHECK);
                                    // Skips the unchecked TryAdd below. That call would not
                                    // overwrite anyway, since TryAdd keeps the first entry for a
                                    // key.
                                    continue;
                                }
                            }
                            StaticObj.WordCheckBoxValueCache.TryAdd(key, Constants.WORD_UNCHECK);
                        }
                    }
                    // The raw value is the default. It is reformatted only when it is non-empty,
                    // parses as a DateTime and the validate Type matches one of the three date
                    // kinds. Otherwise the text is cached unchanged.
                    string value = info.Value;
                    DateTime date;
                    // Type is lowercased before it is compared here, while FieldClick compares
                    // Type without lowercasing. DATE_M keeps only year and month, with the month
                    // written without a leading zero.
                    if (validateInfo.Type.ToLower() == Constants.VALIDATE_TYPE.DATE_M && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out date))
                    {
                        value = date.ToString("yyyy年M月");
                    }
                    else if (validateInfo.Type.ToLower() == Constants.VALIDATE_TYPE.DATE_MD && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out date))
                    {
                        // DATE_MD writes year, two-digit month and two-digit day with the Chinese
                        // year, month and day markers.
                        value = date.ToString("yyyy年MM月dd日");
                    }
                    else if (validateInfo.Type.ToLower() == Constants.VALIDATE_TYPE.DATE_SIMPLE && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out date))
                    {
                        // DATE_SIMPLE writes a slash-separated year/month/day with two-digit month
                        // and day.
                        value = date.ToString("yyyy/MM/dd");
                    }

                    // Picks the cache key: WordFieldName when present, else Code, else the info
                    // Name. Because TryAdd is used, the first value for a key wins.
                    if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, value);
                    }
                    else
                    {
                        StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, value);
                    }
                    // A validate entry flagged IsInitValueByDefaultValue replaces the value just
                    // cached with its DefaultValue. AddOrUpdate is used so the replacement also
                    // applies when the key already held a value. The key is chosen by the same
                    // rule as above.
                    if (validateInfo.IsInitValueByDefaultValue)
                    {
                        StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (x, y) => y = validateInfo.DefaultValue);
                    }
                }
            }
            // The composite text for WT_ZZNR is built by Env_Glyh from the project tables. An
            // empty result is replaced by the literal "无", so the field never shows as blank. It
            // is written after the loop with AddOrUpdate, so it overrides any same-key entry made
            // in the loop.
            string content = Env_Glyh.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList);
            if (string.IsNullOrEmpty(content))
            {
                content = "无";
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate(StaticObj.WT_ZZNR, content, (x, y) => y = content);

            // Builds the second composite text, for WT_ZZXX, from the GT_Eight_Info table bookmark
            // with the last argument false. When this comes back empty, a fixed multi-line block
            // of text is cached instead.
            content = Env_Glyh.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, Constants.TableBookmark.GT_Eight_Info, false);
            if (string.IsNullOrEmpty(content))
            {
                content = @"　　8．检验检疫资质情况: \n 　　①近五年未因产品质量问题受到县级及以上质检部门通报和处罚；无 \n 　　②近五年未因产品质量问题涉及诉讼、仲裁或被市场监督管理部门处罚；无 \n 　　③近五年未发生产品回收、退货情形，因发生产品质量问题受到惩罚性赔偿；无 \n 　　④已核发的产品认证证书符合法律法规要求，近五年未发生执行国家法律法规的产品认证工作中，被执法机构处罚现象；无 \n 　　⑤已通过的体系认证证书符合法律法规要求，近五年未因发生产品质量方面问题受到处罚或承担法律责任；无 \n 　　⑥有不良记录的行为是经国家质检总局确认的……。\n";
            }
            // AddOrUpdate is used so this value replaces any same-key entry written earlier in
            // this call.
            StaticObj.WordTextFieldValueCache.AddOrUpdate(StaticObj.WT_ZZXX, content, (x, y) => y = content);
        }

        /// <summary>
        /// Rebuilds StaticObj.WordTableCache. A null prjFileInfo leaves the cache empty. A null or
        /// empty tableIds rebuilds every table and appends the attachment table. Otherwise only the
        /// listed tables are rebuilt and the cache holds just those. The two paths route table
        /// names differently; see the branch comments.
        /// </summary>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // Clearing comes before the null check, so even a call with no project file empties
            // the cache.
            StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null) return;
            if (tableIds == null || tableIds.Count == 0)
            {
                string strReviewerItemMarkName = "ReviewerItem";
                string strReviewerGroup = "ReviewerGroup";
                var list = new List<ProjectTable>();
                var listReviewer = new List<ProjectTable>();
                // Full-rebuild path. Tables are visited in ProjectTableList order and routed by
                // Bookmark first, then by Name.
                foreach (var t in prjFileInfo.ProjectTableList)
                {
                    // Tables bookmarked ReviewerItem or ReviewerGroup are put into local lists and
                    // get no WordDataTable in this pass. Clicks on those bookmarks are handled by
                    // TableClick instead.
                    if (t.Bookmark == strReviewerItemMarkName)
                    {
                        list.Add(t);
                        continue;
                    }
                    if (t.Bookmark == strReviewerGroup)
                    {
                        listReviewer.Add(t);
                        continue;
                    }

                    // The name test is a substring match. So any name containing the general
                    // scoring marker goes to the primary scoring builder, and any name containing
                    // the detail scoring marker goes to the detail builder.
                    if (t.Name.Contains("一般评分项"))
                    {
                        //替换一般评分项
                        WordDataTable table = new WordDataTable();
                        // Chooses the scoring list by prefix. Names that start with the general
                        // marker or with "03.初步评审表" use SwbPrimaryEvaluateInfoList, and all others
                        // use PrimaryEvaluateInfoList. A name starting with "03.初步评审表" only
                        // reaches this test if it also contains the general marker.
                        if (t.Name.StartsWith("一般评分项") || t.Name.StartsWith("03.初步评审表"))
                        {
                            table = GetPrimaryEvaluateTable_Pelleno(prjFileInfo, t.Name, prjFileInfo.SwbPrimaryEvaluateInfoList);
                        }
                        else
                        {
                            table = GetPrimaryEvaluateTable_Pelleno(prjFileInfo, t.Name, prjFileInfo.PrimaryEvaluateInfoList);

                        }
                        if (table != null)
                        {
                            // Any cached table with the same TableName is removed before adding,
                            // so each scoring table name appears at most once. Tables added by the
                            // normal branch do not get this check.
                            var wt = StaticObj.WordTableCache.FirstOrDefault(x => x != null && x.TableName == t.Name);
                            if (wt != null)
                            {
                                StaticObj.WordTableCache.Remove(wt);
                            }
                            StaticObj.WordTableCache.Add(table);
                        }
                    }
                    else if (t.Name.Contains("具体评分项"))
                    {
                        // Detail scoring tables are built from TechArticlesList by
                        // GetDetailEvaluateTable_Pelleno and replace any same-named cached entry.
                        WordDataTable table = GetDetailEvaluateTable_Pelleno(prjFileInfo, t.Name);
                        if (table != null)
                        {
                            var wt = StaticObj.WordTableCache.FirstOrDefault(x => x != null && x.TableName == t.Name);
                            if (wt != null)
                            {
                                StaticObj.WordTableCache.Remove(wt);
                            }
                            StaticObj.WordTableCache.Add(table);
                        }
                    }
                    else
                    {
                        //替换一般表格
                        WordDataTable table = GetNormalTable(t, prjFileInfo);
                        if (table != null)
                        {
                            // IsTableHide runs after the WordDataTable is built. Its clearing of
                            // TabRows changes the source ProjectTable, not the table just built.
                            table.IsHideTable = IsTableHide(t, prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(table);
                        }
                    }

                }
                // The attachment table is appended with an empty second argument, and only on the
                // full-rebuild path.
                var atb = GetAttachFileTable(prjFileInfo, "");
                StaticObj.WordTableCache.Add(atb);
            }
            else
            {
                // Partial path. Only tables whose Id is in tableIds are visited, in
                // ProjectTableList order. ReviewerItem and ReviewerGroup bookmarks are not set
                // aside here, so such tables fall to the name tests below.
                foreach (var t in prjFileInfo.ProjectTableList.Where(x => tableIds.Contains(x.Id)))
                {
                    // Same scoring-table routing and same-name replacement as on the full path.
                    if (t.Name.Contains("一般评分项"))
                    {
                        //替换一般评分项
                        WordDataTable table = new WordDataTable();
                        if (t.Name.StartsWith("一般评分项") || t.Name.StartsWith("03.初步评审表"))
                        {
                            table = GetPrimaryEvaluateTable_Pelleno(prjFileInfo, t.Name, prjFileInfo.SwbPrimaryEvaluateInfoList);
                        }
                        else
                        {
                            table = GetPrimaryEvaluateTable_Pelleno(prjFileInfo, t.Name, prjFileInfo.PrimaryEvaluateInfoList);

                        }
                        if (table != null)
                        {
                            var wt = StaticObj.WordTableCache.FirstOrDefault(x => x != null && x.TableName == t.Name);
                            if (wt != null)
                            {
                                StaticObj.WordTableCache.Remove(wt);
                            }
                            StaticObj.WordTableCache.Add(table);
                        }
                    }
                    else if (t.Name.Contains("具体评分项"))
                    {
                        // Detail scoring tables replace any cached table of the same name, as on
                        // the full path.
                        WordDataTable table = GetDetailEvaluateTable_Pelleno(prjFileInfo, t.Name);
                        if (table != null)
                        {
                            var wt = StaticObj.WordTableCache.FirstOrDefault(x => x != null && x.TableName == t.Name);
                            if (wt != null)
                            {
                                StaticObj.WordTableCache.Remove(wt);
                            }
                            StaticObj.WordTableCache.Add(table);
                        }
                    }
                    else if (t.Name == "供应商信息表")
                    {
                        // The builder reads the MarketRelated table of prjFileInfo, not the
                        // visited table t, and the result replaces any cached entry of the same
                        // name.
                        WordDataTable table = 供应商信息表格生成(prjFileInfo);
                        if (table != null)
                        {
                            var wt = StaticObj.WordTableCache.FirstOrDefault(x => x != null && x.TableName == t.Name);
                            if (wt != null)
                            {
                                StaticObj.WordTableCache.Remove(wt);
                            }
                            StaticObj.WordTableCache.Add(table);
                        }
                    }
                    else
                    {
                        //替换一般表格
                        WordDataTable table = GetNormalTable(t, prjFileInfo);
                        if (table != null)
                        {
                            table.IsHideTable = IsTableHide(t, prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(table);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a click on a Word field. It returns true when the click was handled in place or
        /// through a dialog and the document was updated (or, for the composite fields, the dialog
        /// was shown). It returns false when nothing applies, when editing is refused, and also
        /// when an inline editor is opened. In that last case the editor's callback writes the new
        /// value later and then calls afterFieldClick.
        /// </summary>
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The cast yields null when T is not ProjectInfoTextViewModel. The callbacks below use
            // it as the target for named commands and to read CurrentProjectInfo.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            // The path is plain concatenation of BaseDir and currentDocUrl, with no separator
            // added. It is used only to decide whether a full Word redraw runs.
            var wordPath = prjFileInfo.BaseDir + currentDocUrl;
            if (string.IsNullOrEmpty(fieldCode)) return false;
            // The two composite fields written at the end of PrepareWordFieldText. Clicking either
            // opens the tables dialog for the matching pair of table bookmarks on fresh edit data
            // from GetEditInfo(true), and returns true whatever the dialog result.
            if (fieldCode == StaticObj.WT_ZZNR)
            {
                //显示资质内容编辑
                var wtvm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                var info = prjFileInfo.GetEditInfo(true);
                wtvm.Init(info, Constants.TableBookmark.ZZ_YZZZYQZMJ, Constants.TableBookmark.GT_ZRR_ZqTable);
                WindowManager.ShowDialog(wtvm);
                return true;
            }
            // Same dialog as the previous branch, on the GT_Info and GT_Eight_Info bookmarks that
            // feed WT_ZZXX.
            if (fieldCode == StaticObj.WT_ZZXX)
            {
                //显示资质信息编辑
                var wtvm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                var info = prjFileInfo.GetEditInfo(true);
                wtvm.Init(info, Constants.TableBookmark.GT_Info, Constants.TableBookmark.GT_Eight_Info);
                WindowManager.ShowDialog(wtvm);
                return true;
            }
            // The field code is normalised with GetSourceFieldCode. The first ValidateList entry
            // whose WordFieldName or Code equals the normalised code decides the behaviour. With
            // no match the method falls through and returns false.
            string code = fieldCode.GetSourceFieldCode();
            var validate = prjFileInfo.ValidateList.FirstOrDefault(v => v.WordFieldName == code || v.Code == code);
            if (validate != null)
            {
                // info can be null when no project info shares the validate Id. Several branches
                // below read it.
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validate.Id);
                // A validate entry marked disabled makes the field read-only.
                if (validate.IsEnabled == Constants.N) return false;
                // Hidden fields can be edited only when their link allows it. With a LinkID,
                // editing is refused, with a warning, when the linked info is found, its value
                // differs from LinkValue, and either its value is empty or neither side's comma-
                // or pipe-separated list contains the other. Hidden fields with no LinkID but an
                // XmlNodePath are refused silently.
                if (info != null && info.IsHide)
                {

                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        //首先判断关联是否满足隐藏条件
                        var exInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == info.LinkID);
                        if (exInfo != null && exInfo.Value != validate.LinkValue)
                        {
                            // For example, LinkValue "A|B" and a linked value "C" is refused,
                            // while a linked value "B" passes because the split of "A|B" contains
                            // "B". A linked info that is missing, or whose value equals LinkValue
                            // exactly, never reaches this test.
                            if (string.IsNullOrEmpty(exInfo.Value) || (!exInfo.Value.Split(',', '|').Contains(validate.LinkValue) && !validate.LinkValue.Split(',', '|').Contains(exInfo.Value)))
                            {
                                // Builds the list of allowed values for the warning, dropping
                                // empty pieces and joining the rest with "或". For example, "A|B|"
                                // gives "A或B".
                                var values = string.Join("或", validate.LinkValue.Split(',', '|').Where(x => !string.IsNullOrEmpty(x)));
                                base.MessageBoxService.Warning("项目" + exInfo.Name + "为" + values + "时此项目不可更改!");
                                return false;
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        return false;
                    }
                }
                //判断关联编辑关系是否满足条件
                if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate))
                {
                    //当前标签不可编辑
                    return false;
                }
                // The switch compares Type exactly, without the lowercasing that
                // PrepareWordFieldText applies to its date checks.
                switch (validate.Type)
                {
                    // Multi-line text is edited in a modal dialog. On OK, info.Value is read again
                    // after the dialog; a blank value is replaced by the empty-value placeholder.
                    // The result goes to the view and to the text cache under the clicked range
                    // name. The method still returns false.
                    case Constants.VALIDATE_TYPE.MULTI_TEXT:
                        if (info == null) return false;
                        var wt = ViewModelExtensions.GetVM<WordTextEditViewModel>();
                        wt.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                        if (WindowManager.ShowDialog(wt) == true)
                        {
                            // The placeholder is looked up by info.WordFieldName, which matches
                            // the key written at 51 when info and validate carry the same field
                            // name.
                            var wordValue = string.IsNullOrWhiteSpace(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                            afterFieldClick();
                        }
                        return false;
                    // The inline text area's callback writes i.Value to the document and the cache
                    // as-is, without falling back to a placeholder when it is blank.
                    case Constants.VALIDATE_TYPE.TEXTAREA:
                        wordEditView.ShowEditElement(FieldEditElementType.TextArea, new WordEditorViewModel(validate, info, null, (v, i) =>
                        {
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, i.Value);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, i.Value, (x, y) => y = i.Value);
                            afterFieldClick();
                        }));
                        return false;
                    // TEXT and DATE share the text box editor. When the editor commits, the
                    // callback runs the named commands, resolves the display value, and writes the
                    // clicked field together with any companion field in one view update.
                    case Constants.VALIDATE_TYPE.TEXT:
                    case Constants.VALIDATE_TYPE.DATE:
                        wordEditView.ShowEditElement(FieldEditElementType.TextBox, new WordEditorViewModel(validate, info, null, (v, i) =>
                        {
                            var dictionary = new Dictionary<string, string>();
                            //执行Command
                            if (!string.IsNullOrEmpty(v.CommandName))
                            {
                                // CommandName holds pipe-separated method names. Each is invoked
                                // on prjInfoTextVm through Caliburn.Micro with the info Id and
                                // true. CommandInfoChanged then adds its own entries to the
                                // dictionary before the field value is added.
                                foreach (var item in v.CommandName.Split('|'))
                                {
                                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, item, null, null, null, new object[] { info.Id, true });
                                }
                                CommandInfoChanged(prjFileInfo, v.WordFieldName, dictionary);
                            }

                            // A blank value is shown as the placeholder from the empty-value
                            // cache. The cached text then holds the placeholder rather than an
                            // empty string.
                            var wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                            //还要处理关联标签
                            var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == fieldRangeText + "_value");
                            if (exInfo != null)
                            {
                                dictionary.AddOrUpdate(fieldRangeText, wordValue);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                dictionary.AddOrUpdate(exInfo.WordFieldName, exInfo.Value);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);
                                wordEditView.UpdateWordFieldText(prjFileInfo, dictionary);
                            }
                            else
                            {
                                dictionary.AddOrUpdate(fieldRangeText, wordValue);
                                wordEditView.UpdateWordFieldText(prjFileInfo, dictionary);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                            }
                            afterFieldClick();
                        }));
                        return false;
                    // Month and day dates use the date editor. A non-empty value is formatted with
                    // the same Chinese patterns PrepareWordFieldText uses for DATE_MD and DATE_M.
                    case Constants.VALIDATE_TYPE.DATE_M:
                    case Constants.VALIDATE_TYPE.DATE_MD:
                        wordEditView.ShowEditElement(FieldEditElementType.DateEditor, new WordEditorViewModel(validate, info, null, (v, i) =>
                        {
                            var dictionary = new Dictionary<string, string>();
                            //执行Command
                            if (!string.IsNullOrEmpty(v.CommandName))
                            {
                                foreach (var item in v.CommandName.Split('|'))
                                {
                                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, item, null, null, null, new object[] { info.Id, true });
                                }
                                CommandInfoChanged(prjFileInfo, v.WordFieldName, dictionary);
                            }

                            string value = "";
                            // An empty value skips formatting. The document then gets the "/Name/"
                            // placeholder, and the text cache is left as it was.
                            if (!string.IsNullOrEmpty(info.Value))
                            {
                                if (v.Type == Constants.VALIDATE_TYPE.DATE_MD)
                                {
                                    value = i.Value.ToDateTime().ToString("yyyy年MM月dd日");
                                }
                                else
                                {
                                    value = i.Value.ToDateTime().ToString("yyyy年M月");
                                }
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, value, (x, y) => y = value);
                                // The WT_DATE field drives a second field, WT_BEFORE_DATE, set to
                                // the same date two years earlier as year and two-digit month. For
                                // example, a month of 3 gives the year minus 2 with month "03".
                                // Both go into one view update.
                                if (fieldRangeText == StaticObj.WT_DATE)
                                {
                                    var before = info.Value.ToDateTime().AddYears(-2).ToString("yyyy年MM月");
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(StaticObj.WT_BEFORE_DATE, before, (x, y) => y = before);
                                    dictionary.AddOrUpdate(fieldRangeText, value);
                                    dictionary.AddOrUpdate(StaticObj.WT_BEFORE_DATE, before);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, dictionary);
                                }
                                else
                                {
                                    dictionary.AddOrUpdate(fieldRangeText, value);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, dictionary);
                                }
                            }
                            else
                            {
                                dictionary.AddOrUpdate(fieldRangeText, $"/{validate.Name}/");
                                wordEditView.UpdateWordFieldText(prjFileInfo, dictionary);
                            }
                            afterFieldClick();
                        }));
                        return false;
                    // Single-select fields use the first select list whose Type equals the
                    // validate CheckBoxType; it may be null. The callback updates only the
                    // document, leaving the text cache unchanged.
                    case Constants.VALIDATE_TYPE.SELECT:
                        var typeSelectInfo = prjFileInfo.SelectList.Where(x => x.Type == validate.CheckBoxType).FirstOrDefault();
                        wordEditView.ShowEditElement(FieldEditElementType.CallSingleSelect, new WordEditorViewModel(validate, info, typeSelectInfo, (v, i) =>
                        {
                            var dictionary = new ConcurrentDictionary<string, string>();
                            var wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                            dictionary.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                            wordEditView.UpdateWordFieldText(prjFileInfo, dictionary);
                            afterFieldClick();
                        }));
                        return false;
                    // PROJECTINFO fields are edited in a dialog that holds just the info sharing
                    // the validate WordFieldName. On OK, every field cache is rebuilt from
                    // scratch. When the file is a Word document, the whole view is redrawn from
                    // the caches. This is the only inline-edit case that returns true.
                    case Constants.VALIDATE_TYPE.PROJECTINFO:
                        var proInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == validate.WordFieldName);
                        var lst = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                        lst.Add(proInfo);
                        var wpvm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                        wpvm.Init(proInfo.Name, lst);
                        if (WindowManager.ShowDialog(wpvm) == true)
                        {
                            PrepareWordFieldText(prjFileInfo);
                            if (FileHelper.IsWordFile(wordPath))
                            {
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            }
                            return true;
                        }
                        return false;
                    // Any other type is decided by IsCheckBox. Checkbox fields either open a
                    // checkbox editor (no dash in the code) or toggle directly (a dash-suffixed
                    // code). Non-checkbox fields open a checkbox editor backed by the select list
                    // matching validate.Type.
                    default:
                        //获取此标签在数据库中是否是选择标签（下面是取巧方案）

                        if (validate.IsCheckBox == Constants.Y)
                        {
                            // A code without a dash is the group field itself, so the option
                            // editor opens. Its select list is the one whose Type equals
                            // validate.Type.
                            if (!fieldCode.Contains("-"))
                            {
                                //复选框标签
                                var selectInfo = prjFileInfo.SelectList.Where(x => x.Type == validate.Type).FirstOrDefault();
                                wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, selectInfo, (v, i) =>
                                {
                                    //执行Command
                                    if (!string.IsNullOrEmpty(v.CommandName))
                                    {
                                        foreach (var item in v.CommandName.Split('|'))
                                        {
                                            // Commands here receive i.Id, the edited info passed
                                            // back by the editor, where the other branches pass
                                            // info.Id.
                                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, item, null, null, null, new object[] { i.Id, true });
                                        }
                                    }

                                    var dictionary = new Dictionary<string, string>();
                                    var value = i.Value;
                                    var wordValue = string.IsNullOrEmpty(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                    dictionary.AddOrUpdate(fieldRangeText, wordValue);
                                    // Every dashed range that starts with the field name is set
                                    // from the text after its first dash. For example, with ranges
                                    // "Pay-1" and "Pay-2" and value "2", "Pay-2" is checked and
                                    // "Pay-1" unchecked. These states also go into the checkbox
                                    // cache.
                                    foreach (var checkBoxField in allFieldRangeText.Where(x => x.Contains("-") && x.StartsWith(i.WordFieldName)))
                                    {
                                        var checkboxValue = checkBoxField.Split('-')[1] == info.Value ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                                        dictionary.AddOrUpdate(checkBoxField, checkboxValue);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(checkBoxField, checkboxValue, (x, y) => y = checkboxValue);
                                    }
                                    // LinkValueChanged adds the show and hide updates of dependent
                                    // fields to the same dictionary, so one UpdateWordFieldText
                                    // call redraws everything.
                                    LinkValueChanged(prjFileInfo, i.WordFieldName, value, dictionary);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, dictionary);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                    afterFieldClick();
                                }));
                                return false;
                            }
                            else
                            {
                                //选择框标签
                                var values = fieldCode.Split('-');
                                var content = string.Empty;
                                var isToggled = false;
                                var dictionary = new Dictionary<string, string>();
                                if (values[0] == validate.WordFieldName)
                                {
                                    // Clicking the Y box turns Y off and other values to Y.
                                    // Turning Y off gives N when the field is required or the
                                    // document has no "Name-value" range; otherwise it gives an
                                    // empty value. For example, a non-required field with a
                                    // "Name-value" range goes from Y to empty.
                                    if (values.Length == 1 || values[1] == Constants.Y)
                                    {
                                        var flag = validate.IsRequired == Constants.Y || !allFieldRangeText.Contains(values[0] + "-value");
                                        info.Value = info.Value == Constants.Y ? (flag ? Constants.N : "") : Constants.Y;
                                        dictionary.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.Y ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        // The clicked box is cached and drawn from the new value.
                                        // The loop below then skips this range so the state is not
                                        // set twice.
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.Y ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => y = info.Value == Constants.Y ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        isToggled = true;
                                    }
                                }
                                // The N box works the same way, with the "Name-valueY" range
                                // deciding whether turning N off gives Y or an empty value.
                                if (!isToggled && values[0] == validate.WordFieldName)
                                {
                                    if (values.Length == 1 || values[1] == Constants.N)
                                    {
                                        var flag = validate.IsRequired == Constants.Y || !allFieldRangeText.Contains(values[0] + "-valueY");
                                        info.Value = info.Value == Constants.N ? (flag ? Constants.Y : "") : Constants.N;
                                        dictionary.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.N ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.N ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => y = info.Value == Constants.N ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        isToggled = true;
                                    }
                                }
                                // A code with a suffix other than Y or N, or whose name part is
                                // not the validate field name, selects that suffix. Clicking the
                                // suffix already held clears the value. For example, value "2"
                                // with "F-2" clicked becomes empty, and with "F-3" clicked becomes
                                // "3".
                                if (values.Length > 1)
                                {
                                    if (!isToggled)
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
                                    // Redraws the whole group. A range equal to the bare name gets
                                    // the raw value as text. Each dashed range with the same name
                                    // is checked only when its suffix equals the new value. For
                                    // example, after "F-Y" makes the value Y, "F-N" is unchecked.
                                    foreach (var v in allFieldRangeText)
                                    {
                                        if (isToggled && v == fieldCode)
                                        {
                                            continue;
                                        }
                                        if (v == values[0])
                                        {
                                            dictionary.AddOrUpdate(v, info.Value);
                                            StaticObj.WordTextFieldValueCache.AddOrUpdate(v, info.Value, (x, y) => y = info.Value);
                                        }
                                        else if (v.Split('-')[0] == values[0])
                                        {
                                            if (v.Split('-')[1] == info.Value)
                                            {
                                                content = Constants.WORD_CHECK;
                                            }
                                            else
                                            {
                                                content = Constants.WORD_UNCHECK;
                                            }
                                            dictionary.AddOrUpdate(v, content);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(v, content, (x, y) => y = content);
                                        }
                                    }
                                }
                                // Commands from the validate entry run after the value has
                                // changed. CommandInfoChanged can then add entries that reflect
                                // the new value.
                                if (!string.IsNullOrEmpty(validate.CommandName))
                                {
                                    foreach (var item in validate.CommandName.Split('|'))
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, item, null, null, null, new object[] { info.Id, true });
                                    }
                                    CommandInfoChanged(prjFileInfo, validate.WordFieldName, dictionary);
                                }

                                //联动显示：由于改变任何一个值都可以触发标签的隐藏/显示，所以之前写的改变字符的隐藏显示的情况已经包含在此隐藏/显示方法中，只需要执行此方法即可
                                LinkValueChanged(prjFileInfo, values[0], info.Value, dictionary);
                                // Everything collected above goes out in one update. The click is
                                // fully handled here, with no editor, so it returns true.
                                wordEditView.UpdateWordFieldText(prjFileInfo, dictionary);
                                return true;
                            }
                        }
                        else
                        {
                            // Non-checkbox fields of other types also open the checkbox editor,
                            // with the select list whose Type equals validate.Type.
                            var selectInfo = prjFileInfo.SelectList.Where(x => x.Type == validate.Type).FirstOrDefault();
                            wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, selectInfo, (v, i) =>
                            {
                                var dictionary = new Dictionary<string, string>();
                                if (!string.IsNullOrEmpty(v.CommandName))
                                {
                                    foreach (var item in v.CommandName.Split('|'))
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, item, null, null, null, new object[] { info.Id, true });
                                    }
                                    CommandInfoChanged(prjFileInfo, v.WordFieldName, dictionary);
                                }

                                // Changing either tender-sum lot field rebuilds every field cache
                                // and rewrites the whole Word file at wordPath through
                                // wordOperate. The single-field update below still runs after
                                // that.
                                switch (v.WordFieldName)
                                {
                                    case StaticObj.WORD_TENDERSUM_LOT1:
                                    case StaticObj.WORD_TENDERSUM_LOT2:
                                        PrepareWordFieldText(prjFileInfo);
                                        if (FileHelper.IsWordFile(wordPath))
                                        {
                                            wordOperate.UpdateAllWord(wordPath, prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, true);
                                        }
                                        break;
                                    default:
                                        break;
                                }
                                var wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                dictionary.AddOrUpdate(fieldRangeText, wordValue);
                                // The same "_value" companion rule as for text fields. Here the
                                // companion's cached text is updated before the shared view call.
                                var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == fieldRangeText + "_value");
                                if (exInfo != null)
                                {
                                    dictionary.AddOrUpdate(exInfo.WordFieldName, exInfo.Value);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);
                                }
                                // When the clicked range is an alias of the field, the main
                                // WordFieldName range is written with the same value in the same
                                // update. Only the clicked range is stored in the text cache.
                                if (fieldRangeText != validate.WordFieldName)
                                {
                                    dictionary.AddOrUpdate(validate.WordFieldName, wordValue);
                                }
                                wordEditView.UpdateWordFieldText(prjFileInfo, dictionary);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                afterFieldClick();
                            }));
                        }
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Fields without LinkID are always editable. Otherwise LinkID names one Id or several
        /// pipe-separated Ids. The field is editable when at least one linked project info has a
        /// non-empty value found inside LinkValue. If none does, including when no linked entry
        /// exists, it is not editable.
        /// </summary>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                foreach (var validateInfoLink in prjFileInfo.ValidateList.Where(v => v.Id == validate.LinkID || validate.LinkID.Split('|').Contains(v.Id)).ToList())
                {
                    var p = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.Id == validateInfoLink.Id);
                    // The test is a substring search on the whole LinkValue string, not a split
                    // list. For example, LinkValue "1|3" accepts a linked value "3" and refuses
                    // "2".
                    if (p != null
                        && !string.IsNullOrEmpty(p.Value)
                        && validate.LinkValue.Contains(p.Value))
                    {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handles a click on a table bookmark by opening the matching dialog. When that dialog
        /// closes with OK, the view reloads its edit data. The return value reports whether OK was
        /// chosen.
        /// </summary>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            // The "bm0" bookmark is never editable.
            if (bookMarkName == "bm0")
            {
                return false;
            }
            bool? flag;
            // The upload bookmark opens an attachment upload dialog built by VmBussFactory for the
            // file's TemplateFileType, with no TableValidateList lookup.
            if (bookMarkName == StaticObj.WT_SFGFSlsUpload)
            {
                var bfuvm = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                flag = WindowManager.ShowDialog(bfuvm);
            }
            else
            {
                // Read-only copies of a bookmark end in "_read"; everything from the first "_read"
                // on is dropped. For example, "Tbl_read" becomes "Tbl", so both open the same
                // editor.
                bookMarkName = bookMarkName.Contains("_read") ? bookMarkName.Split(new string[] { "_read" }, StringSplitOptions.None)[0] : bookMarkName;
                // The table settings are found by WordMark first, then BookMark, then Name, taking
                // the first match at each step. A missing or disabled entry makes the click do
                // nothing.
                var valid = prjFileInfo.TableValidateList.FirstOrDefault(t => t.WordMark == bookMarkName);
                if (valid == null)
                {
                    valid = prjFileInfo.TableValidateList.FirstOrDefault(t => t.BookMark == bookMarkName);
                }
                if (valid == null)
                {
                    valid = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName);
                }

                if (valid == null || valid.IsEnabled == Constants.N) return false;
                var wtvm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                var info = prjFileInfo.GetEditInfo(true);
                // The switch uses the stripped bookmark name with exact matches. PrepareWordTable
                // instead routes scoring tables by substring.
                switch (bookMarkName)
                {
                    // ReviewerItem and ReviewerGroup open the same two bookmark pairs that
                    // clicking WT_ZZNR and WT_ZZXX opens in FieldClick.
                    case "ReviewerItem":
                        wtvm.Init(info, Constants.TableBookmark.ZZ_YZZZYQZMJ, Constants.TableBookmark.GT_ZRR_ZqTable);
                        flag = WindowManager.ShowDialog(wtvm);
                        break;
                    case "ReviewerGroup":
                        wtvm.Init(info, Constants.TableBookmark.GT_Info, Constants.TableBookmark.GT_Eight_Info);
                        flag = WindowManager.ShowDialog(wtvm);
                        break;
                    case "一般评分项":
                    case "具体评分项":
                    case "03.初步评审表":
                        //显示评分表数据页
                        var evm = ViewModelExtensions.GetVM<WordEvaluateTableViewModel>(false);
                        evm.Init(bookMarkName, valid.PId, valid.Id, null);
                        flag = WindowManager.ShowDialog(evm);
                        break;
                    default:
                        // Other tables open the general tables dialog for that table's Name, PId
                        // and Id on fresh edit data.
                        wtvm.Init(info, valid.Name, valid.PId, valid.Id);
                        flag = WindowManager.ShowDialog(wtvm);
                        break;
                }
            }
            if (flag == true)
            {
                // After OK the view reloads its edit data with false passed, so tables and fields
                // show the saved changes.
                wordEditView.ReloadEditInfo(false);
            }
            return flag == true;
        }

        /// <summary>
        /// Only the table with Id ZZ_YYRS can be hidden. It is hidden when the project info
        /// PROJECTINFO_IS_METHOD_NUM_ENOUGH does not hold Y. Hiding also clears that ProjectTable's
        /// TabRows in place, so the rows are gone from the project data, not only from the
        /// document.
        /// </summary>
        public override bool IsTableHide(ProjectTable tb, IList<ProjectNumberInfo> projectInfoList)
        {
            var isHide = false;
            if (tb.Id == Constants.PROJECTTABLES.ZZ_YYRS)
            {
                var info = projectInfoList.FirstOrDefault(x => x.Id == Constants.PROJECTINFOES.PROJECTINFO_IS_METHOD_NUM_ENOUGH);
                if (info.Value != Constants.Y)
                {
                    tb.TabRows.Clear();
                    isHide = true;
                }
            }
            return isHide;
        }

        /// <summary>
        /// Builds the eight-column detail scoring table from TechArticlesList: one header row, then
        /// one row per article. Title number, title and the two score columns merge downward
        /// through RowSpan across articles that share Title and TitleNum.
        /// </summary>
        public WordDataTable GetDetailEvaluateTable_Pelleno(BidderFileInfo prjInfo, string markName)
        {
            var list = prjInfo.TechArticlesList;
            var table = new WordDataTable
            {
                MarkName = markName,
                TableName = markName
            };

            // Column widths for the header cells, in the same order as the columns.
            float[] WidthList = new float[] { 120, 100, 120, 120, 300, 120, 120, 340 };

            // The keys are the header texts and give the column order; the header loop and the
            // body loop walk this dictionary the same way.
            var dicHead = new Dictionary<string, string>();
            dicHead.Add(Constants.WT_FIRST_MARK, Constants.WT_MARE_FIRST);
            dicHead.Add(Constants.WT_EVALUATE_PASSFAIL, Constants.WT_KEY_ITEM);
            dicHead.Add(Constants.WT_PS_MIN_SOCRE, Constants.WORD_PS_MIN_SOCRE);
            dicHead.Add(Constants.WT_PS_MAX_SOCRE, Constants.WORD_PS_MAX_SOCRE);
            dicHead.Add(Constants.WT_EVALUATE_EXPLAIN, Constants.WT_EVALUATE_DETAIL_FU_BIAO_C);
            dicHead.Add(Constants.WT_PFYS_MIN_SCORE, Constants.WORD_PFYS_MIN_SOCRE);
            dicHead.Add(Constants.WT_PFYS_MAX_SCORE, Constants.WORD_PFYS_MAX_SOCRE);
            dicHead.Add(Constants.WT_PF_BZ, Constants.WORD_FZBZ);
            table.CellCount = 8;

            // When the field Eight_QTweighting8 holds "0", the standard text of the article whose
            // FieldCode is JJPSX_BS is rewritten. This changes that article object in prjInfo, so
            // the new text remains after the call.
            if (prjInfo.ProjectInfoList.Where(x => x.WordFieldName == "Eight_QTweighting8").Select(x => x.Value).FirstOrDefault() == "0")
            {
                var item = list.FirstOrDefault(x => x.FieldCode == Constants.ProjectTableBS.JJPSX_BS);
                if (item != null)
                {
                    // Searches the XML config for the ProjectBS table with Code
                    // Eight_QTweighting12 or Eight_QTweighting13, then a Validate whose
                    // WordFieldName equals JJPSX_BS. The result is that field name, or null when
                    // no such Validate exists.
                    var swbzStr = prjInfo.XElementConfig.Element("ProjectBS").Elements("Table").FirstOrDefault(decl => decl.Attribute("Code") != null && (decl.Attribute("Code").Value == "Eight_QTweighting12" || decl.Attribute("Code").Value == "Eight_QTweighting13")).Elements("Validate").Where(t => t.Attribute("WordFieldName") != null && t.Attribute("WordFieldName").Value == Constants.ProjectTableBS.JJPSX_BS).Select(t => t.Attribute("WordFieldName").Value).FirstOrDefault();
                    var pfbz = prjInfo.ProjectInfoList.Where(x => x.WordFieldName == swbzStr).Select(x => x.Value).FirstOrDefault();
                    // The config field name serves both as the key of the project value and as the
                    // format string. Its {0} is filled with that value, or with the fixed fallback
                    // text when the field is missing.
                    item.PfbzName = string.Format(swbzStr, pfbz ?? "成交供应商的投标文件");
                }
            }
            // The header row gets centred cells with fixed widths and IsHeader set. rowIndex
            // starts at 1 for it, so data rows start at 2.
            var row = new Row();
            var cell = new Cell();
            int col = 1;
            int rowIndex = 1;
            foreach (var item in dicHead)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = col;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = WidthList[col - 1];
                row.Cells.Add(cell);
                col++;
            }
            row.IsHeader = true;
            rowIndex++;
            table.Rows.Add(row);
            if (list != null)
            {
                int index = 1;

                // Idx is parsed with int.Parse, so each article needs an integer Idx for the merge
                // checks below.
                foreach (TechReviewArticles itemRow in list)
                {
                    row = new Row();
                    table.Rows.Add(row);
                    var TitleOffset = 1;
                    if (index <= list.Count)
                    {
                        // An article that has an earlier article (smaller Idx) with the same Title
                        // and TitleNum gets -1. Its row then gets no cell in the merged columns.
                        // The first article of the group instead counts the later members and uses
                        // that count as RowSpan. For example, Idx 1, 2 and 3 with one title give
                        // row 1 a RowSpan of 2, and rows 2 and 3 no cells in those columns.
                        if (list.Any(x => x.Title == itemRow.Title && x.TitleNum == itemRow.TitleNum && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                        {
                            TitleOffset = -1;
                        }
                        else
                        {
                            TitleOffset = list.Count(x => x.Title == itemRow.Title && x.TitleNum == itemRow.TitleNum && int.Parse(x.Idx) > int.Parse(itemRow.Idx));
                        }
                    }
                    foreach (var kv in dicHead)
                    {
                        var key = kv.Key;
                        switch (key)
                        {
                            case Constants.WT_FIRST_MARK:
                                if (TitleOffset == -1)
                                {
                                    break;
                                }
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.RowSpan = TitleOffset;
                                cell.ColIndex = 1;
                                cell.OriginalValue = itemRow.TitleNum;
                                cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                                cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                                row.Cells.Add(cell);
                                break;
                            case Constants.WT_EVALUATE_PASSFAIL:
                                if (TitleOffset == -1)
                                {
                                    break;
                                }
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.RowSpan = TitleOffset;
                                cell.ColIndex = 2;
                                cell.OriginalValue = itemRow.Title;
                                cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                                cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                                row.Cells.Add(cell);
                                break;
                            case Constants.WT_PS_MIN_SOCRE:
                                // A special article (SpecialProperties "Y") sets TitleOffset to 0
                                // from here on. Its two score cells are then always emitted with
                                // RowSpan 0, even when it continues a title group. The title
                                // columns before it have already used the original offset.
                                if (itemRow.SpecialProperties == "Y")
                                {
                                    TitleOffset = 0;
                                }
                                if (TitleOffset == -1)
                                {
                                    break;
                                }
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.RowSpan = TitleOffset;
                                cell.ColIndex = 3;
                                cell.OriginalValue = itemRow.PsysMinScore;
                                cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                                cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                                row.Cells.Add(cell);
                                break;
                            case Constants.WT_PS_MAX_SOCRE:
                                if (itemRow.SpecialProperties == "Y")
                                {
                                    TitleOffset = 0;
                                }
                                if (TitleOffset == -1)
                                {
                                    break;
                                }
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.RowSpan = TitleOffset;
                                cell.ColIndex = 4;
                                cell.OriginalValue = itemRow.PsysMaxScore;
                                cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                                cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                                row.Cells.Add(cell);
                                break;
                            // Columns 5 to 8 have no merging. Every article gets its own cells
                            // here, and the text columns are left-aligned.
                            case Constants.WT_EVALUATE_EXPLAIN:
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.ColIndex = 5;
                                cell.OriginalValue = itemRow.PfName;
                                cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalLeft;
                                cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                                row.Cells.Add(cell);
                                break;
                            case Constants.WT_PFYS_MIN_SCORE:
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.ColIndex = 6;
                                cell.OriginalValue = itemRow.PfysMinSocre;
                                cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                                cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                                row.Cells.Add(cell);
                                break;
                            case Constants.WT_PFYS_MAX_SCORE:
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.ColIndex = 7;
                                cell.OriginalValue = itemRow.PfysMaxSocre;
                                cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                                cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                                row.Cells.Add(cell);
                                break;
                            case Constants.WT_PF_BZ:
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.ColIndex = 8;
                                cell.OriginalValue = itemRow.PfbzName;
                                cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalLeft;
                                cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                                row.Cells.Add(cell);
                                break;
                            default:
                                break;
                        }
                    }
                    rowIndex++;
                }
            }

            return table;
        }

        public WordDataTable GetPrimaryEvaluateTable_Pelleno(BidderFileInfo prjInfo, string markName, ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaluateList)
        {
            var table = new WordDataTable
            {
                MarkName = markName,
                TableName = markName,
            };
            // The version gate decides the whole column layout, so the header widths, CellCount
            // and cell placement below differ per branch.
            if (prjInfo.UpdateVersionInfo.CurrentUpdateVersion.SortIdxCompare("v1.0.4.22"))
            {
                float[] widthList = new float[] { 70, 50, 70, 70, 300, 100 };

                var dicHead = new Dictionary<string, string>();
                dicHead.Add(Constants.WT_FIRST_MARK, Constants.WT_MARE_FIRST);
                dicHead.Add(Constants.WT_PS_SECOND_MARK, Constants.WT_MARE_SECOND);
                dicHead.Add(Constants.WT_PSITEM_CONTENT, Constants.WT_PSITEM_CONTENT_MARE);
                dicHead.Add(Constants.WT_EVALUATE_PASSFAIL, Constants.WT_KEY_ITEM);
                dicHead.Add(Constants.WT_EVALUATE_EXPLAIN, Constants.WT_EVALUATE_FU_BIAO_C);
                dicHead.Add(Constants.WT_EVALUATE_EXPLAIN2, Constants.WT_EVALUATE_NODE);
                // CellCount matches the six headers added above.
                table.CellCount = 6;
                var row = new Row();
                var cell = new Cell();
                int col = 1;
                int rowIndex = 1;
                foreach (var item in dicHead)
                {
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = col;
                    cell.OriginalValue = item.Key;
                    cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.Width = widthList[col - 1];
                    row.Cells.Add(cell);
                    col++;
                }
                row.IsHeader = true;
                rowIndex++;
                table.Rows.Add(row);
                if (primaryEvaluateList != null)
                {
                    int index = 1;
                    foreach (PrimaryEvaluateInfo itemRow in primaryEvaluateList)
                    {
                        row = new Row();
                        table.Rows.Add(row);
                        var TitleOffset = 1;
                        var PsOffset = 1;
                        var ContentOffset = 1;
                        var PsFfOffset = 1;
                        if (index <= primaryEvaluateList.Count())
                        {
                            // Each merge looks at one column's value on its own across the whole
                            // list, not within a title group. A row is a continuation (-1) when
                            // another row with the same value satisfies
                            // itemRow.Idx.SortIdxCompare(x.Idx). Otherwise its span is the count
                            // of rows with that value for which the reverse call holds.
                            if (primaryEvaluateList.Any(x => x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx && itemRow.Idx.SortIdxCompare(x.Idx)))
                            {
                                TitleOffset = -1;
                            }
                            else
                            {
                                TitleOffset = primaryEvaluateList.Count(x => x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx && x.Idx.SortIdxCompare(itemRow.Idx));
                            }

                            // Content, PSFF and PSYS get the same test independently. So in one
                            // row the title cell can be merged away while the content cell is
                            // still emitted.
                            if (primaryEvaluateList.Any(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && itemRow.Idx.SortIdxCompare(x.Idx)))
                            {
                                ContentOffset = -1;
                            }
                            else
                            {
                                ContentOffset = primaryEvaluateList.Count(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && x.Idx.SortIdxCompare(itemRow.Idx));
                            }
                            if (primaryEvaluateList.Any(x => x.PSFF == itemRow.PSFF && x.Idx != itemRow.Idx && itemRow.Idx.SortIdxCompare(x.Idx)))
                            {
                                PsFfOffset = -1;
                            }
                            else
                            {
                                PsFfOffset = primaryEvaluateList.Count(x => x.PSFF == itemRow.PSFF && x.Idx != itemRow.Idx && x.Idx.SortIdxCompare(itemRow.Idx));
                            }

                            if (primaryEvaluateList.Any(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && itemRow.Idx.SortIdxCompare(x.Idx)))
                            {
                                PsOffset = -1;
                            }
                            else
                            {
                                PsOffset = primaryEvaluateList.Count(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && x.Idx.SortIdxCompare(itemRow.Idx));
                            }
                        }
                        foreach (KeyValuePair<string, string> kv in dicHead)
                        {
                            var key = kv.Key;
                            switch (key)
                            {
                                case Constants.WT_FIRST_MARK:
                                    if (TitleOffset == -1)
                                    {
                                        break;
                                    }
                                    cell = new Cell();
                                    cell.RowIndex = rowIndex;
                                    cell.RowSpan = TitleOffset;
                                    cell.ColIndex = 1;
                                    cell.OriginalValue = itemRow.TitleNum;
                                    cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                                    row.Cells.Add(cell);
                                    break;
                                case Constants.WT_PS_SECOND_MARK:
                                    if (ContentOffset == -1)
                                    {
                                        break;
                                    }
                                    cell = new Cell();
                                    cell.RowIndex = rowIndex;
                                    cell.RowSpan = ContentOffset;
                                    cell.ColIndex = 2;
                                    cell.OriginalValue = itemRow.Content;
                                    cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                                    row.Cells.Add(cell);
                                    break;
                                case Constants.WT_PSITEM_CONTENT:
                                    if (PsFfOffset == -1)
                                    {
                                        break;
                                    }
                                    cell = new Cell();
                                    cell.RowIndex = rowIndex;
                                    cell.RowSpan = PsFfOffset;
                                    cell.ColIndex = 3;
                                    cell.OriginalValue = itemRow.PSFF;
                                    cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                                    row.Cells.Add(cell);
                                    break;
                                case Constants.WT_EVALUATE_PASSFAIL:
                                    if (PsOffset == -1)
                                    {
                                        break;
                                    }
                                    cell = new Cell();
                                    cell.RowSpan = PsOffset;
                                    cell.RowIndex = rowIndex;
                                    cell.ColIndex = 4;
                                    cell.OriginalValue = itemRow.PSYS;
                                    cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                                    row.Cells.Add(cell);
                                    break;
                                // The last two columns, PSBZ and FileNodeNew, are never merged and
                                // are left-aligned.
                                case Constants.WT_EVALUATE_EXPLAIN:
                                    cell = new Cell();
                                    cell.RowIndex = rowIndex;
                                    cell.ColIndex = 5;
                                    cell.OriginalValue = itemRow.PSBZ;
                                    cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                                    row.Cells.Add(cell);
                                    break;
                                case Constants.WT_EVALUATE_EXPLAIN2:
                                    cell = new Cell();
                                    cell.RowIndex = rowIndex;
                                    cell.ColIndex = 6;
                                    cell.OriginalValue = itemRow.FileNodeNew;
                                    cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                                    row.Cells.Add(cell);
                                    break;
                                default:
                                    break;
                            }
                        }
                        rowIndex++;
                    }
                }

            }
            else
            {
                // Three-column layout for projects that fail the version check. Only TitleNum and
                // PSYS merge, with the same rules as the six-column layout.
                float[] widthList = new float[] { 70, 70, 300 };

                var dicHead = new Dictionary<string, string>();
                dicHead.Add(Constants.WT_FIRST_MARK, Constants.WT_MARE_FIRST);
                dicHead.Add(Constants.WT_EVALUATE_PASSFAIL, Constants.WT_KEY_ITEM);
                dicHead.Add(Constants.WT_EVALUATE_EXPLAIN, Constants.WT_EVALUATE_FU_BIAO_C);
                table.CellCount = 3;
                var row = new Row();
                var cell = new Cell();
                int col = 1;
                int rowIndex = 1;
                foreach (var item in dicHead)
                {
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = col;
                    cell.OriginalValue = item.Key;
                    cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.Width = widthList[col - 1];
                    row.Cells.Add(cell);
                    col++;
                }
                row.IsHeader = true;
                rowIndex++;
                table.Rows.Add(row);
                if (primaryEvaluateList != null)
                {
                    int index = 1;
                    foreach (PrimaryEvaluateInfo itemRow in primaryEvaluateList)
                    {
                        row = new Row();
                        table.Rows.Add(row);
                        var TitleOffset = 1;
                        var PsOffset = 1;
                        // The merge rules are the same as the six-column branch, limited to
                        // TitleNum and PSYS.
                        if (index <= primaryEvaluateList.Count())
                        {
                            if (primaryEvaluateList.Any(x => x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx && itemRow.Idx.SortIdxCompare(x.Idx)))
                            {
                                TitleOffset = -1;
                            }
                            else
                            {
                                TitleOffset = primaryEvaluateList.Count(x => x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx && x.Idx.SortIdxCompare(itemRow.Idx));
                            }


                            if (primaryEvaluateList.Any(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && itemRow.Idx.SortIdxCompare(x.Idx)))
                            {
                                PsOffset = -1;
                            }
                            else
                            {
                                PsOffset = primaryEvaluateList.Count(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && x.Idx.SortIdxCompare(itemRow.Idx));
                            }
                        }
                        foreach (KeyValuePair<string, string> kv in dicHead)
                        {
                            var key = kv.Key;
                            switch (key)
                            {
                                case Constants.WT_FIRST_MARK:
                                    if (TitleOffset == -1)
                                    {
                                        break;
                                    }
                                    cell = new Cell();
                                    cell.RowIndex = rowIndex;
                                    cell.RowSpan = TitleOffset;
                                    cell.ColIndex = 1;
                                    cell.OriginalValue = itemRow.TitleNum;
                                    cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                                    row.Cells.Add(cell);
                                    break;
                                case Constants.WT_EVALUATE_PASSFAIL:
                                    if (PsOffset == -1)
                                    {
                                        break;
                                    }
                                    cell = new Cell();
                                    cell.RowSpan = PsOffset;
                                    cell.RowIndex = rowIndex;
                                    cell.ColIndex = 2;
                                    cell.OriginalValue = itemRow.PSYS;
                                    cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                                    row.Cells.Add(cell);
                                    break;
                                // The explanation column holds PSBZ and is never merged.
                                case Constants.WT_EVALUATE_EXPLAIN:
                                    cell = new Cell();
                                    cell.RowIndex = rowIndex;
                                    cell.ColIndex = 3;
                                    cell.OriginalValue = itemRow.PSBZ;
                                    cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                                    row.Cells.Add(cell);
                                    break;
                                default:
                                    break;
                            }
                        }
                        rowIndex++;
                    }
                }

            }

            return table;

        }

        #region 定制表格

        /// <summary>
        /// 供应商信息表格生成
        /// </summary>
        private WordDataTable 供应商信息表格生成(BidderFileInfo w)
        {
            var table = new WordDataTable
            {
                MarkName = "供应商信息表",
                TableName = "供应商信息表"
            };

            // These widths are small relative numbers, unlike the point-like widths of the scoring
            // tables. They are applied to header and data cells alike.
            float[] WidthList = new float[] { 1, 2, 2, 2, 3, 2 };

            // The keys are the column headers. The same dictionary is reused as the value holder
            // for each data row, so every row overwrites all six values before its cells are
            // built.
            var dicHead = new Dictionary<string, string>();

            dicHead.Add("编号", "");
            dicHead.Add("供应商名称", "");
            dicHead.Add("经营性质", "");
            dicHead.Add("法定代表人", "");
            dicHead.Add("法定代表人职务", "");
            dicHead.Add("委托代理人", "");

            table.CellCount = dicHead.Count;
            var row = new Row();
            var cell = new Cell();
            int col = 1;
            int rowIndex = 1;
            foreach (var item in dicHead)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = col;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = WidthList[col - 1];
                row.Cells.Add(cell);
                col++;
            }
            // Unlike the scoring builders, this header row is not marked IsHeader.
            rowIndex++;
            table.Rows.Add(row);

            var item2 = w.ProjectTableList.FirstOrDefault(x => x.Code == "MarketRelated");
            if (item2 != null && item2.TabRows != null)
            {
                int index = 0;
                foreach (var itemRow in item2.TabRows)
                {
                    index++;
                    col = 1;

                    // Each data row reads its values by fixed sub-field names from the row's
                    // TabRows.
                    dicHead["编号"] = itemRow.TabRows["MarketRelated_No"].Value;
                    dicHead["供应商名称"] = itemRow.TabRows["MarketRelated_Name"].Value;
                    dicHead["经营性质"] = itemRow.TabRows["MarketRelated_Quality"].Value;
                    var fddbryzw_yzss = itemRow.TabRows["MarketRelated_YZSS"].Value;
                    string cont = "";
                    // The code picks which of three slots holds WORD_CHECK: "0" the first, "1" the
                    // second, and any other value, including empty, the third. Environment.NewLine
                    // follows the first slot.
                    switch (fddbryzw_yzss)
                    {
                        case "0":
                            cont = string.Format("☐{0}☐{1}☐{2}☐{3}", Constants.WORD_CHECK, Environment.NewLine, Constants.WORD_UNCHECK, Constants.WORD_UNCHECK);
                            break;
                        case "1":
                            cont = string.Format("☐{0}☐{1}{2}☐{3}", Constants.WORD_UNCHECK, Environment.NewLine, Constants.WORD_CHECK, Constants.WORD_UNCHECK);
                            break;
                        default:
                            cont = string.Format("☐{0}☐{1}☐{2}☐{3}", Constants.WORD_UNCHECK, Environment.NewLine, Constants.WORD_UNCHECK, Constants.WORD_CHECK);
                            break;
                    }
                    dicHead["法定代表人"] = cont;
                    var wtkid_yzss = itemRow.TabRows["MarketRelated_WTKID"].Value;
                    cont = "";
                    // The agent field uses the same three-slot encoding from MarketRelated_WTKID,
                    // and the result goes in the position column.
                    switch (wtkid_yzss)
                    {
                        case "0":
                            cont = string.Format("☐{0}☐{1}☐{2}☐{3}", Constants.WORD_CHECK, Environment.NewLine, Constants.WORD_UNCHECK, Constants.WORD_UNCHECK);
                            break;
                        case "1":
                            cont = string.Format("☐{0}☐{1}{2}☐{3}", Constants.WORD_UNCHECK, Environment.NewLine, Constants.WORD_CHECK, Constants.WORD_UNCHECK);
                            break;
                        default:
                            cont = string.Format("☐{0}☐{1}☐{2}☐{3}", Constants.WORD_UNCHECK, Environment.NewLine, Constants.WORD_UNCHECK, Constants.WORD_CHECK);
                            break;
                    }
                    dicHead["法定代表人职务"] = cont;
                    dicHead["委托代理人"] = itemRow.TabRows["MarketRelated_SLegalRepresentativesNew"].Value;
                    row = new Row();
                    // Cells are placed in dictionary order with col reset to 1 per row. Only the
                    // number column is centred; the rest are left-aligned.
                    foreach (KeyValuePair<string, string> kv in dicHead)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = col;
                        cell.OriginalValue = kv.Value;
                        cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                        cell.Style.Width = WidthList[col - 1];
                        if (kv.Key == "编号")
                        {
                            cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else
                        {
                            cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalLeft;
                        }
                        row.Cells.Add(cell);

                        col++;
                    }
                    rowIndex++;
                    table.Rows.Add(row);
                }
            }
            return table;
        }

        #endregion
    }
}
