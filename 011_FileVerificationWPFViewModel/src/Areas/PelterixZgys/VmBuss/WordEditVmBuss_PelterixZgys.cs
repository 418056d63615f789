/*
 * Supplies the editing logic for one Word template family: it fills the shared static caches that
 * drive field text, check boxes and tables in the Word view, and it reacts when the user clicks a
 * field or a table bookmark. PrepareWordFieldText and PrepareWordTable rebuild
 * StaticObj.WordTextFieldValueCache, WordCheckBoxValueCache, WordTextFieldEmptyValueCache and
 * WordTableCache from a BidderFileInfo. FieldClick also passes those caches to UpdateAllWord when
 * it needs a full redraw. FieldClick routes a clicked field, by its code and validation type,
 * either to a dialog or to an inline editor. The editor callbacks write new values into the
 * document through IWordEditViewModelService and keep the caches in step. TableClick opens
 * table-editing dialogs and reloads the edit info when one is accepted, while IsTableHide and
 * GetDetailEvaluateTable_PelterixZgys decide which tables are emptied and build the merged scoring
 * table.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.PelterixZgys;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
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

namespace FileVerification.WPF.ViewModel.Areas.PelterixZgys.VmBuss
{
    /// <summary>
    /// Declares no fields of its own. Every method reads or writes the static caches on StaticObj,
    /// so calls on any instance work on the same shared data, and a Prepare call discards what an
    /// earlier call put into the caches it clears.
    /// </summary>
    public class WordEditVmBuss_PelterixZgys : WordeEditVmBussBase
    {
        public WordEditVmBuss_PelterixZgys(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }
        /// <summary>
        /// Rebuilds the field text and check-box caches for the given project file. Each
        /// ProjectNumberInfo is matched to its ValidateInfo by Id, and its value is turned into
        /// document text, with dates reformatted and check-box options expanded into keyed entries.
        /// Last, seven composite text blocks from Env_PelterixZgys.GetZzContent are written under
        /// fixed keys. When ids is given, only the infos with those Ids are processed, but the
        /// seven composite entries are still recomputed.
        /// </summary>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Only the value and check-box caches are cleared here. WordTextFieldEmptyValueCache
            // is never cleared; its placeholders are overwritten with AddOrUpdate, so entries for
            // fields not processed in this call remain from earlier calls. Because both cleared
            // caches start empty, a call with ids leaves them holding only the chosen fields plus
            // the composite entries.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();
            IList<ProjectNumberInfo> lst;
            // A null ids means every info in ProjectInfoList. An empty list matches none, so only
            // the composite entries below are produced.
            if (ids == null) {
                lst = prjFileInfo.ProjectInfoList;
            }
            else
            {
                lst = prjFileInfo.ProjectInfoList.Where(x => ids.Contains(x.Id)).ToList();
            }
            foreach (ProjectNumberInfo info in lst)
            {
                // Infos that have no ValidateInfo with the same Id are skipped entirely. If
                // several ValidateInfo entries share an Id, only the first is used.
                ValidateInfo validateInfo = prjFileInfo.ValidateList.FirstOrDefault(v => v.Id == info.Id);
                if (validateInfo != null)//校验类目
                {
                    if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        // Stores the placeholder that stands in for a blank value in the document;
                        // for example, a ValidateInfo named X gives 【添加X】. FieldClick reads it
                        // back through GetValueOrDefault whenever an edited value is blank.
                        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, "【添加" + validateInfo.Name + "】", (x, y) => y = "【添加" + validateInfo.Name + "】");
                    }
                    if (validateInfo.IsCheckBox == Constants.TRUE && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        // Simple check-box fields get one entry keyed WordFieldName-Value. For
                        // example, field f with value V gives key f-V mapped to V. TryAdd keeps
                        // the first entry if two infos produce the same key.
                        StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + "-" + info.Value, info.Value);
                    }
                    // The SelectInfo is looked up by CheckBoxType before the type test, so it can
                    // be null for fields of other types. It is only used inside the guarded block
                    // below.
                    SelectInfo selInfo = prjFileInfo.SelectList.FirstOrDefault(v => v.Type == validateInfo.CheckBoxType);
                    // Checkbox-list fields expand into one cache entry per ticked option, keyed
                    // WordFieldName-OptionValue. Options that are not ticked get no entry, and
                    // nothing is added when no SelectInfo matches.
                    if (validateInfo.Type == "checkbox" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                    {
                        if (selInfo != null)
                        foreach (OptionInfo opt in selInfo.OptionList)
                        {
                            string key = validateInfo.WordFieldName + "-" + opt.Value;
                            if (!string.IsNullOrEmpty(info.Value))
                            {
                                // info.Value is a comma-separated list. It is matched against the
                                // option values when CheckBoxValueMember is Value, and otherwise
                                // against the option indexes. Example: value 1,3 matched by index
                                // over options (Idx 1, A), (Idx 2, B) and (Idx 3, C) adds f-A and
                                // f-C for field f, each mapped to its option value.
                                bool b = info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "Value" ? opt.Value : opt.Idx.ToString());
                                if (b)
                                {
                                    StaticObj.WordCheckBoxValueCache.TryAdd(key, opt.Value);
                                }
                            }
                        }
                    }
                    // Starts from the raw value and reformats it only for date, datetime and time
                    // types whose value parses with DateTime.TryParse. Values that are empty or do
                    // not parse are written unchanged. The type test ignores case because of
                    // ToLower.
                    string wValue = info.Value;
                    DateTime time;
                    if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out time))
                    {
                        // Long Chinese form: year, month and day followed by 年, 月 and 日. The
                        // datetime and time branches below add or use the HH:mm:ss clock part.
                        wValue = time.ToString("yyyy年MM月dd日");
                    }
                    if (validateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out time))
                    {
                        wValue = time.ToString("yyyy年MM月dd日 HH:mm:ss");
                    }
                    if (validateInfo.Type.ToLower() == "time" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out time))
                    {
                        wValue = time.ToString("HH:mm:ss");
                    }
                    // The cache key is WordFieldName when it is set; otherwise it is the
                    // ValidateInfo Code, or the info Name if Code is null. Because TryAdd is used,
                    // the first info that maps to a key wins when keys repeat.
                    if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, wValue);
                    }
                    else
                    {
                        StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, wValue);
                    }
                    // For fields flagged to start from their default, DefaultValue replaces
                    // whatever was just stored under the same key. AddOrUpdate is used so that it
                    // overwrites the existing entry.
                    if (validateInfo.IsInitValueByDefaultValue)
                    {
                        StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (x, y) => y = validateInfo.DefaultValue);
                    }
                }
            }
            // Each of the seven composite blocks below asks GetZzContent for text built from
            // ProjectTableList. It passes the key joined with PELTERIX_AFTER_HANDLE and a
            // different combination of the four flags, and falls back to a 【添加…】 placeholder when
            // the result is empty. The blocks are stored with AddOrUpdate under the key without
            // the suffix, so they replace any value the loop above stored under the same key. This
            // first title block passes true, true, false, false.
            var content = Env_PelterixZgys.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgzz_title + ProjectValidateConstants.PELTERIX_AFTER_HANDLE, true, true, false, false);//资格资质换行标题
            if (string.IsNullOrEmpty(content))
            {
                content = "【添加资质内容】";
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate(ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgzz_title, content, (x, y) => y = content);


            // Second title block, with flags true, false, true, false. An empty result shows the
            // 项目班子 placeholder.
            content = Env_PelterixZgys.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_title + ProjectValidateConstants.PELTERIX_AFTER_HANDLE, true, false, true, false);//项目班子换行标题
            if (string.IsNullOrEmpty(content))
            {
                content = "【添加项目班子】";
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate(ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_title, content, (x, y) => y = content);

            // Third title block, with flags true, false, false, true, and the
            // enterprise-evaluation placeholder.
            content = Env_PelterixZgys.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgpl_title + ProjectValidateConstants.PELTERIX_AFTER_HANDLE, true, false, false, true);//企业管理评价换行标题
            if (string.IsNullOrEmpty(content))
            {
                content = "【添加企业管理评价】";
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate(ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgpl_title, content, (x, y) => y = content);


            // The content blocks pass false as the first flag, where the title blocks pass true.
            // This one uses false, true, false, false and the same placeholder as the first title
            // block.
            content = Env_PelterixZgys.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgzz_content + ProjectValidateConstants.PELTERIX_AFTER_HANDLE, false, true, false, false);//资格资质内容
            if (string.IsNullOrEmpty(content))
            {
                content = "【添加资质内容】";
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate(ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgzz_content, content, (x, y) => y = content);

            // Uses the same flag combination as the qualification content block above (false,
            // true, false, false) but its own key, so only the key passed to GetZzContent tells
            // the two apart.
            content = Env_PelterixZgys.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_content + ProjectValidateConstants.PELTERIX_AFTER_HANDLE, false, true, false, false);//项目班子
            if (string.IsNullOrEmpty(content))
            {
                content = "【添加项目班子】";
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate(ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_content, content, (x, y) => y = content);

            // Enterprise-evaluation content block, with flags false, false, true, false.
            content = Env_PelterixZgys.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgpl_content + ProjectValidateConstants.PELTERIX_AFTER_HANDLE, false, false, true, false);//企业管理评价
            if (string.IsNullOrEmpty(content))
            {
                content = "【添加企业管理评价】";
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate(ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgpl_content, content, (x, y) => y = content);

            // The kh variant of the qualification content, with flags false, false, false, true.
            // It falls back to the qualification placeholder.
            content = Env_PelterixZgys.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_kh + ProjectValidateConstants.PELTERIX_AFTER_HANDLE, false, false, false, true);
            if (string.IsNullOrEmpty(content))
            {
                content = "【添加资质内容】";
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate(ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_kh, content, (x, y) => y = content);
        }
        /// <summary>
        /// Rebuilds StaticObj.WordTableCache. With no tableIds, every ProjectTable is converted,
        /// hidden tables are flagged, the attachment table is added, and the scoring table from
        /// GetDetailEvaluateTable_PelterixZgys is added last. With tableIds, only those tables are
        /// converted. The cache is cleared in both cases, so a call for a few tables leaves only
        /// those tables in the cache.
        /// </summary>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            StaticObj.WordTableCache.Clear();
            // The cache is cleared before this check, so a null project file leaves an empty table
            // cache.
            if (prjFileInfo == null) return;
            if (tableIds == null || tableIds.Count == 0)
            {
                string detailTableBook = ProjectValidateConstants.PELTERIX_ZGYS_jggk_xmnrqk_jsmz_bookmark;
                List<ProjectTable> wordDataTables = new List<ProjectTable>();
                foreach (ProjectTable tb in prjFileInfo.ProjectTableList)
                {
                    // In the full pass, the detailed scoring table is recognised by its Bookmark
                    // and kept out of the normal conversion. It is built separately below.
                    if (tb.Bookmark == detailTableBook)
                    {
                        wordDataTables.Add(tb);
                    }
                    else
                    {
                        // Tables for which GetNormalTable returns null are skipped. IsTableHide
                        // can clear the ProjectTable's rows, so this step changes the project data
                        // itself and not only the cache.
                        WordDataTable wordTable = GetNormalTable(tb, prjFileInfo);
                        if (wordTable != null)
                        {
                            wordTable.IsHideTable = IsTableHide(tb, prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(wordTable);
                        }
                    }
                }
                // The attachment table is added without a null check, with an empty string as the
                // second argument.
                WordDataTable wdStageTable = GetAttachFileTable(prjFileInfo, "");
                StaticObj.WordTableCache.Add(wdStageTable);

                // GetDetailEvaluateTable_PelterixZgys, as shown, returns a new table in every
                // case, so this branch is always taken in the full pass.
                var detailTableData = GetDetailEvaluateTable_PelterixZgys(prjFileInfo);
                if (detailTableData != null)
                {
                    // Removes the first cached table named 【添加附表表格】, so the scoring table appended
                    // next replaces it. Null entries in the cache are skipped by the predicate.
                    WordDataTable oldTable = StaticObj.WordTableCache.FirstOrDefault(x => x != null && x.TableName == "【添加附表表格】");
                    if (oldTable != null)
                    {
                        StaticObj.WordTableCache.Remove(oldTable);
                    }
                    StaticObj.WordTableCache.Add(detailTableData);
                }
            }
            else
            {
                // Partial refresh: only tables whose Id is listed are rebuilt. Here the scoring
                // table is recognised by Name, whereas the full pass uses Bookmark.
                foreach (ProjectTable tb in prjFileInfo.ProjectTableList.Where(x => tableIds.Contains(x.Id)))
                {
                    if (tb.Name == ProjectValidateConstants.PELTERIX_ZGYS_jggk_xmnrqk_jsmz_title)
                    {
                        var detailTableData = GetDetailEvaluateTable_PelterixZgys(prjFileInfo);
                        if (detailTableData != null)
                        {
                            StaticObj.WordTableCache.Add(detailTableData);
                        }
                    }
                    else
                    {
                        WordDataTable wordDataTable = GetNormalTable(tb, prjFileInfo);
                        if (wordDataTable != null)
                        {
                            wordDataTable.IsHideTable = IsTableHide(tb, prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(wordDataTable);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a click on a document field. It returns true only on these paths: the seven
        /// composite blocks (after their dialog, whatever its result), an accepted checkbox dialog,
        /// and a hyphenated Yes/No or option toggle. Every other path returns false. That includes
        /// the paths that open an inline editor, whose callback writes the value into the document,
        /// updates the caches and calls afterFieldClick.
        /// </summary>
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The as cast gives null when the passed view model is not a ProjectInfoTextViewModel.
            // The editor callbacks below invoke commands on it and read CurrentProjectInfo from
            // it.
            ProjectInfoTextViewModel prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            if (string.IsNullOrEmpty(fieldCode))
            {
                return false;
            }
            // The composite blocks written by PrepareWordFieldText are matched by their raw field
            // code. Each opens a WordTablesViewModel dialog for its bookmark and parent id. This
            // method writes nothing to the document on these paths.
            switch (fieldCode)
            {
                case ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgzz_title:
                    {
                        // The qualification title opens the table group under the general
                        // jggk_gkjkb bookmark with the zgzz parent id. TableClick uses the same
                        // bookmark and parent id pair.
                        var detailTableViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                        var currentEditInfo = prjFileInfo.GetEditInfo(true);
                        detailTableViewModel.Init(currentEditInfo, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_bookmark, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgzz_pid, "");
                        WindowManager.ShowDialog(detailTableViewModel);
                        return true;
                    }
                case ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_title:
                    {
                        var detailTableViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                        var currentEditInfo = prjFileInfo.GetEditInfo(true);
                        detailTableViewModel.Init(currentEditInfo, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_bookmark, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_pid, "");
                        WindowManager.ShowDialog(detailTableViewModel);
                        return true;
                    }
                case ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgpl_title:
                    {
                        var detailTableViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                        var currentEditInfo = prjFileInfo.GetEditInfo(true);
                        detailTableViewModel.Init(currentEditInfo, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgpl_bookmark, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgpl_pid, "");
                        WindowManager.ShowDialog(detailTableViewModel);
                        return true;
                    }
                case ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgzz_content:
                    {
                        var detailTableViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                        var currentEditInfo = prjFileInfo.GetEditInfo(true);
                        detailTableViewModel.Init(currentEditInfo, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_bookmark, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_pid, "");
                        WindowManager.ShowDialog(detailTableViewModel);
                        return true;
                    }
                case ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_content:
                    {
                        var detailTableViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                        var currentEditInfo = prjFileInfo.GetEditInfo(true);
                        detailTableViewModel.Init(currentEditInfo, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_content_bookmark, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_content_pid, "");
                        WindowManager.ShowDialog(detailTableViewModel);
                        return true;
                    }
                case ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgpl_content:
                    {
                        var detailTableViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                        var currentEditInfo = prjFileInfo.GetEditInfo(true);
                        detailTableViewModel.Init(currentEditInfo, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgpl_content_bookmark, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgpl_content_pid, "");
                        WindowManager.ShowDialog(detailTableViewModel);
                        return true;
                    }
                case ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_kh:
                    {
                        var detailTableViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                        var currentEditInfo = prjFileInfo.GetEditInfo(true);
                        detailTableViewModel.Init(currentEditInfo, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_kh_bookmark, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_kh_pid, "");
                        WindowManager.ShowDialog(detailTableViewModel);
                        return true;
                    }
            }
            // Any other code is normalised by FormatHelper.GetSourceFieldCode and matched against
            // either WordFieldName or Code. A code with no matching ValidateInfo falls through to
            // the final return false.
            string code = FormatHelper.GetSourceFieldCode(fieldCode);
            ValidateInfo validate = prjFileInfo.ValidateList.FirstOrDefault(v => v.WordFieldName == code || v.Code == code);
            if (validate != null)
            {
                // info is looked up by the ValidateInfo's Id and may be null.
                ProjectNumberInfo info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validate.Id);
                if (validate.IsEnabled == Constants.FALSE)
                {
                    return false;
                }
                // A hidden info is editable only when its linked info (LinkID) holds an accepted
                // value. Without a LinkID, a hidden info with an XmlNodePath is refused without a
                // message. A hidden info with neither goes on to the normal checks.
                if (info != null && info.IsHide)//判断同级是否可编辑
                {
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        var relation = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == info.LinkID);
                        // The field stays editable when the linked info's value equals LinkValue
                        // exactly, or when no linked info is found.
                        if (relation != null && relation.Value != validate.LinkValue)//如果相同就不执行
                        {
                            // Otherwise both values are split on comma and pipe, and editing is
                            // allowed only if either list contains the other whole value. Example:
                            // LinkValue A,B with linked value B passes, because A,B splits into A
                            // and B; linked value C fails and shows the warning. An empty linked
                            // value fails here.
                            if (string.IsNullOrEmpty(relation.Value) || (!relation.Value.Split(',', '|').Contains(validate.LinkValue) && !validate.LinkValue.Split(',', '|').Contains(relation.Value)))
                            {
                                // The message lists the accepted values joined with a pipe and
                                // with empty parts dropped; for example, A,B is shown as A|B.
                                string linkValue = string.Join("|", validate.LinkValue.Split(',', '|').Where(x => !string.IsNullOrEmpty(x)));
                                MessageBoxService.Warning($"请先选择【{relation.Name}】为【{linkValue}】 方可编辑");
                                return false;
                            }
                        }

                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        return false;
                    }
                }
                // The inherited IsFieldCanEdit check has the final say before any editor opens.
                if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate))
                {
                    return false;
                }
                // Dispatches on the validation type. Every case matched here returns from inside
                // the case; any other type continues to the check-box handling after the switch.
                switch (validate.Type)
                {
                    case Constants.VALIDATE_INPUT:
                        {
                            // The text dialog needs the info for its tooltip and current value, so
                            // a missing info ends the click.
                            if (info == null) return false;
                            var fVm = ViewModelExtensions.GetVM<WordTextEditViewModel>(true);
                            fVm.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                            // After an accepted dialog, the info's current Value is written to the
                            // document and cached under the clicked range text. A blank value is
                            // replaced by the placeholder that PrepareWordFieldText stored for the
                            // info's WordFieldName. A cancelled dialog changes nothing.
                            if (WindowManager.ShowDialog(fVm) == true)
                            {

                                string wordValue = string.IsNullOrWhiteSpace(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;

                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => { return y = wordValue; });



                                afterFieldClick();
                            }
                            return false;
                        }
                    // Select and radio fields open a combo box in place. The callback receives the
                    // edited validation entry and info; it first runs any commands and then writes
                    // the chosen value.
                    case Constants.VALIDATE_SELECT:
                    case Constants.VALIDATE_RADIO:
                        {
                            wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, null, (v, i) =>
                            {
                                Dictionary<string, string> keyValues = new Dictionary<string, string>();
                                // CommandName holds pipe-separated action names. Caliburn.Micro
                                // invokes each one on the text view model with the info Id and
                                // true as arguments. CommandInfoChanged is then given keyValues,
                                // so any entries it adds are written in the default branch's
                                // document update.
                                if (!string.IsNullOrEmpty(v.CommandName))
                                {
                                    foreach (var action in v.CommandName.Split('|'))
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, action, null, null, null, new object[] { info.Id, true });
                                    }
                                    CommandInfoChanged(prjFileInfo, v.WordFieldName, keyValues);
                                }
                                // Layout fields, whether matched by constant or by literal name,
                                // take the full-redraw path. The cached check box of the chosen
                                // scale field is replaced, and UpdateAllWord redraws the document
                                // from the caches.
                                if (v.WordFieldName == ProjectValidateConstants.PELTERIX_ZGYS_pbzj_layout || v.WordFieldName == "sxgcb_pbzj_layout")
                                {
                                    // Fields whose WordFieldName starts with StaticObj.LOADBAR use
                                    // one scale field code and all others use another. The scale
                                    // info is read from the MainViewModel's current project, not
                                    // from prjFileInfo. If it is not found, nothing is written,
                                    // but afterFieldClick still runs.
                                    var prjScaleCode = validate.WordFieldName.StartsWith(StaticObj.LOADBAR) ? "sxgcb_wzbkx_jsgmxz" : "sxgcb_pbzj_gclx";
                                    var scaleInfo = ViewModelExtensions.GetNewVM<MainViewModel>(true).CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjScaleCode);
                                    if (scaleInfo != null)
                                    {
                                        string old = "";
                                        // Finds the cached check-box key that contains the scale
                                        // code. If several keys match, the last one enumerated is
                                        // used; if none matches, old stays empty.
                                        foreach (var key in StaticObj.WordCheckBoxValueCache.Keys)
                                        {
                                            if (key.ToString().Contains(prjScaleCode))
                                            {
                                                old = key.ToString();
                                            }
                                        }
                                        string wValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                        StaticObj.WordCheckBoxValueCache.TryRemove(old, out _);
                                        // The replacement key follows the Code-Value form that
                                        // PrepareWordFieldText uses; for example, code c with
                                        // value V gives c-V mapped to V.
                                        StaticObj.WordCheckBoxValueCache.TryAdd(prjScaleCode + "-" + scaleInfo.Value, scaleInfo.Value);
                                        StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wValue, (x, y) => { return y = wValue; });
                                        // Redraws every field from all caches, so the new
                                        // check-box entry and the updated field text appear
                                        // together.
                                        wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                                    }
                                }
                                else
                                {
                                    // Default branch: a blank choice shows the placeholder. If the
                                    // text view model's project has a companion info named after
                                    // the range text plus -input, that info's value is written and
                                    // cached alongside, so both parts refresh in one update.
                                    string wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                    var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == fieldRangeText + "-input");
                                    if (exInfo != null)
                                    {
                                        Helper.AddOrUpdate(keyValues, fieldRangeText, wordValue);
                                        StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => { return y = wordValue; });
                                        Helper.AddOrUpdate(keyValues, exInfo.WordFieldName, exInfo.Value);
                                        StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => { return y = exInfo.Value; });
                                        wordEditView.UpdateWordFieldText(prjFileInfo, keyValues);
                                    }
                                    else
                                    {
                                        Helper.AddOrUpdate(keyValues, fieldRangeText, wordValue);
                                        wordEditView.UpdateWordFieldText(prjFileInfo, keyValues);
                                        StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => { return y = wordValue; });
                                    }
                                }
                                afterFieldClick();
                            }));
                            // The return value is false whatever the editor does; all writes
                            // happen in the callback.
                            return false;
                        }
                    // Plain text fields write i.Value to the document and cache as it is, with no
                    // placeholder for blank values and no commands.
                    case Constants.VALIDATE_TEXT:
                        {
                            wordEditView.ShowEditElement(FieldEditElementType.TextBox, new WordEditorViewModel(validate, info, null, (v, i) =>
                            {
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, i.Value);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, i.Value, (x, y) => { return y = i.Value; });
                                afterFieldClick();
                            }));
                            return false;
                        }
                    // Date fields run their commands the way select fields do, then write the
                    // formatted date.
                    case "date":
                    case "datetime":
                        {
                            wordEditView.ShowEditElement(FieldEditElementType.DateEditor, new WordEditorViewModel(validate, info, null, (v, i) =>
                            {
                                Dictionary<string, string> keyValues = new Dictionary<string, string>();
                                if (!string.IsNullOrEmpty(v.CommandName))
                                {
                                    foreach (var action in v.CommandName.Split('|'))
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, action, null, null, null, new object[] { info.Id, true });
                                    }
                                    CommandInfoChanged(prjFileInfo, v.WordFieldName, keyValues);
                                }
                                string content = "";
                                // The branch is chosen by info.Value, while the text is formatted
                                // from i.Value with Helper.ToDateTime. The same long forms as in
                                // PrepareWordFieldText are used.
                                if (!string.IsNullOrEmpty(info.Value))
                                {
                                    if (v.Type == "datetime")
                                    {
                                        content = Helper.ToDateTime(i.Value).ToString("yyyy年MM月dd日 HH:mm:ss");
                                    }
                                    else
                                    {
                                        content = Helper.ToDateTime(i.Value).ToString("yyyy年MM月dd日");
                                    }
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, content, (x, y) => { return y = content; });
                                    Helper.AddOrUpdate(keyValues, fieldRangeText, content);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, keyValues);
                                }
                                else
                                {
                                    // An empty date shows the 【添加…】 placeholder in the document
                                    // only; the text cache keeps its previous entry for the range.
                                    Helper.AddOrUpdate(keyValues, fieldRangeText, "【添加" + validate.Name + "】");
                                    wordEditView.UpdateWordFieldText(prjFileInfo, keyValues);
                                }
                                afterFieldClick();
                            }));
                            return false;
                        }
                    // Checkbox lists pass the SelectInfo that matches CheckBoxType as the option
                    // source. The callback writes i.Value, or the placeholder when it is blank, to
                    // the document and leaves the caches unchanged.
                    case Constants.VALIDATE_CHECKBOXLIST:
                        {
                            var checkBoxType = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.CheckBoxType);
                            wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, checkBoxType, (v, i) =>
                            {
                                ConcurrentDictionary<string, string> keyValues = new ConcurrentDictionary<string, string>();
                                string wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                keyValues.AddOrUpdate(fieldRangeText, wordValue, (x, y) => { return y = wordValue; });
                                wordEditView.UpdateWordFieldText(prjFileInfo, keyValues);
                                afterFieldClick();
                            }));
                            return false;
                        }
                    // Grouped check boxes are edited in a dialog that lists only this field's
                    // info, found by WordFieldName. When the dialog is accepted,
                    // PrepareWordFieldText rebuilds all fields from scratch. If the current
                    // document path is a Word file, the whole document is then redrawn.
                    case "checkbox":
                        {
                            var projectMainInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == validate.WordFieldName);
                            ThreadSafeObservableCollection<ProjectNumberInfo> list = new ThreadSafeObservableCollection<ProjectNumberInfo> { projectMainInfo };
                            var wordProjectInfoViewModelTable = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                            wordProjectInfoViewModelTable.Init(projectMainInfo.Name, list);
                            if (WindowManager.ShowDialog(wordProjectInfoViewModelTable) == true)
                            {
                                PrepareWordFieldText(prjFileInfo);
                                // BaseDir and currentDocUrl are concatenated with no separator
                                // added between them.
                                if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                                {
                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                                }
                                return true;
                            }
                            return false;
                        }
                }
                // Types the switch does not handle end up here. Check-box fields are either opened
                // as an option list (a click on the whole field) or toggled directly (a click on
                // one box, whose code contains a hyphen). Other fields open an option list.
                if (validate.IsCheckBox == Constants.TRUE)
                {
                    if (!fieldCode.Contains("-"))
                    {
                        // Here the SelectInfo is looked up by the validation Type, not by
                        // CheckBoxType.
                        var type = prjFileInfo.SelectList.FirstOrDefault(v => v.Type == validate.Type);
                        wordEditView.ShowEditElement(FieldEditElementType.Option, new WordEditorViewModel(validate, info, type, (v, i) =>
                        {
                            if (!string.IsNullOrEmpty(v.CommandName))
                            {
                                foreach (var action in v.CommandName.Split('|'))
                                {
                                    // These commands receive i.Id, whereas the other editors pass
                                    // info.Id.
                                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, action, null, null, null, new object[] { i.Id, true });
                                }
                            }
                            Dictionary<string, string> keyValues = new Dictionary<string, string>();
                            string value = i.Value;
                            string wordValue = string.IsNullOrEmpty(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                            Helper.AddOrUpdate(keyValues, fieldRangeText, wordValue);
                            // Each box range that belongs to the field (text that contains a
                            // hyphen and starts with the field name) is checked only when its
                            // suffix equals info.Value. Example: ranges f-A and f-B with value B
                            // give f-A unchecked and f-B checked. Both results are also stored in
                            // the check-box cache.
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
                                Helper.AddOrUpdate(keyValues, item, checkboxValue);
                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, checkboxValue, (x, y) => { return y = checkboxValue; });
                            }
                            // keyValues is passed to LinkValueChanged before the single document
                            // update below, so any entries it adds are written in the same update.
                            LinkValueChanged(prjFileInfo, i.WordFieldName, value, keyValues);
                            wordEditView.UpdateWordFieldText(prjFileInfo, keyValues);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => { return y = wordValue; });
                            afterFieldClick();
                        }));
                        return false;
                    }
                    else
                    {
                        // Direct toggle of one box. fieldCode is split on hyphens; for example,
                        // f-X gives f and X. The Yes/No rules apply only when the first part
                        // equals the field's WordFieldName.
                        string content = string.Empty;
                        string[] values = fieldCode.Split('-');
                        bool flag = false;
                        Dictionary<string, string> keyValues = new Dictionary<string, string>();
                        if (values[0] == validate.WordFieldName)
                        {
                            if (values.Length == 1 || values[1] == Constants.YES)
                            {
                                // Clicking the Yes box: a Yes value becomes No when the field is
                                // required or the document has no matching No box, and becomes
                                // empty otherwise; any other value becomes Yes. Example: a
                                // required field at Yes turns to No and the clicked box is
                                // unchecked. An optional field with both boxes present turns from
                                // Yes to empty.
                                bool isSetDefult = validate.IsRequired == Constants.TRUE || !allFieldRangeText.Contains(values[0] + "-" + Constants.NO);
                                info.Value = info.Value == Constants.YES ? isSetDefult ? Constants.NO : "" : Constants.YES;
                                Helper.AddOrUpdate(keyValues, fieldRangeText.Trim(), info.Value == Constants.YES ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);

                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.YES ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => { return y = info.Value == Constants.YES ? Constants.WORD_CHECK : Constants.WORD_UNCHECK; });
                                flag = true;

                            }
                        }
                        if (!flag && values[0] == validate.WordFieldName)
                        {
                            // Clicking the No box follows the same rule with Yes and No swapped.
                            if (values.Length == 1 || values[1] == Constants.NO)
                            {
                                bool isSetDefult = validate.IsRequired == Constants.TRUE || !allFieldRangeText.Contains(values[0] + "-" + Constants.YES);
                                info.Value = info.Value == Constants.NO ? isSetDefult ? Constants.YES : "" : Constants.NO;
                                Helper.AddOrUpdate(keyValues, fieldRangeText.Trim(), info.Value == Constants.NO ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.NO ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => { return y = info.Value == Constants.NO ? Constants.WORD_CHECK : Constants.WORD_UNCHECK; });
                                flag = true;
                            }
                        }
                        // flag is still false when the clicked box is neither a Yes nor a No box,
                        // or when its prefix is not this field's name. In that case the suffix
                        // toggles: choosing it sets info.Value to it, and choosing it again clears
                        // the value.
                        if (values.Length > 1)
                        {
                            if (!flag)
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
                            // Redraws the whole box group. The plain field range gets the new
                            // value as text, and each range with the same prefix is checked only
                            // if its suffix equals the new value. After a Yes/No toggle the
                            // clicked box is skipped, because it was set above. Example: a
                            // required field at Yes, clicked on its Yes box, becomes No, so its No
                            // box is checked here.
                            foreach (var item in allFieldRangeText)
                            {
                                if (flag && item == fieldCode)
                                {
                                    continue;
                                }
                                // fieldCode.Split('-')[0] is the same as values[0], so this
                                // matches the range that shows the field's value as text.
                                if (item == fieldCode.Split('-')[0])
                                {
                                    Helper.AddOrUpdate(keyValues, item, info.Value);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(item, info.Value, (x, y) => { return y = info.Value; });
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
                                    Helper.AddOrUpdate(keyValues, item, content);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, content, (x, y) => { return y = content; });
                                }
                            }
                        }
                        // The validation entry's commands run after the value change, so they see
                        // the new info.Value. They receive info.Id and true.
                        if (!string.IsNullOrEmpty(validate.CommandName))
                        {
                            foreach (var action in validate.CommandName.Split('|'))
                            {
                                Caliburn.Micro.Action.Invoke(prjInfoTextVm, action, null, null, null, new object[] { info.Id, true });
                            }
                            CommandInfoChanged(prjFileInfo, validate.WordFieldName, keyValues);
                        }
                        // When the judgment field is not Yes, a filled explanation is cleared and
                        // both explanation layout boxes are written unchecked. If the explanation
                        // is already empty, the boxes are left as they are.
                        if (info.WordFieldName == ProjectValidateConstants.PELTERIX_ZGYS_pingfenbiaozhun_pdsm_pdsm && info.Value != Constants.YES)
                        {
                            var scoreExplanation = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == ProjectValidateConstants.PELTERIX_ZGYS_pingfenbiaozhun_pdsm_jggk_explanation);
                            if (scoreExplanation != null && !string.IsNullOrEmpty(scoreExplanation.Value))
                            {
                                scoreExplanation.Value = "";
                                Helper.AddOrUpdate(keyValues, ProjectValidateConstants.PELTERIX_ZGYS_pingfenbiaozhun_pdsm_jggk_layout, Constants.WORD_UNCHECK);

                                Helper.AddOrUpdate(keyValues, ProjectValidateConstants.PELTERIX_ZGYS_pingfenbiaozhun_pdsm_bxsm_layout, Constants.WORD_UNCHECK);
                            }
                        }
                        // When this field is not Yes, the dependent table loses all its rows and
                        // is rebuilt on its own. PrepareWordTable clears the whole table cache
                        // first, so afterwards the cache holds only this table.
                        if (info.WordFieldName == ProjectValidateConstants.PELTERIX_ZGYS_pingfenbiaozhun_pdfy_ztzkdjspd_sfndzrrq && info.Value != Constants.YES)
                        {
                            var ndzrTable = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.Code == ProjectValidateConstants.PELTERIX_ZGYS_pingfenbiaozhun_pdfy_ztzkdjspd_ndzrqk_tableName);
                            ndzrTable.TabRows.Clear();
                            PrepareWordTable(prjFileInfo, new List<string>() { ndzrTable.Id });
                        }
                        // values[1] exists here because fieldCode contains a hyphen. Unlike the
                        // editor paths, this path does not call afterFieldClick, and it returns
                        // true.
                        LinkValueChanged(prjFileInfo, values[0], values[1], keyValues);
                        wordEditView.UpdateWordFieldText(prjFileInfo, keyValues);
                        return true;
                    }
                }
                else
                {
                    // Non-check-box options: after the commands run, the chosen value or
                    // placeholder is written to the clicked range and to a -input companion field
                    // if one exists. It is also written to the field's own WordFieldName when the
                    // range text differs from it, so both places show the same value. Only the
                    // range and the companion are cached.
                    var type = prjFileInfo.SelectList.FirstOrDefault(v => v.Type == validate.Type);
                    wordEditView.ShowEditElement(FieldEditElementType.Option, new WordEditorViewModel(validate, info, type, (v, i) =>
                    {
                        Dictionary<string, string> keyValues = new Dictionary<string, string>();
                        if (!string.IsNullOrEmpty(v.CommandName))
                        {
                            foreach (var action in v.CommandName.Split('|'))
                            {
                                Caliburn.Micro.Action.Invoke(prjInfoTextVm, action, null, null, null, new object[] { info.Id, true });
                            }
                            CommandInfoChanged(prjFileInfo, v.WordFieldName, keyValues);
                        }
                        string wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                        Helper.AddOrUpdate(keyValues, fieldRangeText, wordValue);
                        var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == fieldRangeText + "-input");
                        if (exInfo != null)
                        {
                            Helper.AddOrUpdate(keyValues, exInfo.WordFieldName, exInfo.Value);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => { return y = exInfo.Value; });
                        }
                        if (fieldRangeText != validate.WordFieldName)
                        {
                            Helper.AddOrUpdate(keyValues, validate.WordFieldName, wordValue);
                        }
                        wordEditView.UpdateWordFieldText(prjFileInfo, keyValues);
                        StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => { return y = wordValue; });
                        afterFieldClick();
                    }));
                    return false;
                }
            }
            // Reached when no ValidateInfo matches the code.
            return false;
        }

        /// <summary>
        /// Handles a click on a table bookmark and returns whether a dialog was accepted; when it
        /// was, the edit info is reloaded through ReloadEditInfo(false). The exception is the
        /// blocked ndzrqk case, which shows a warning and returns true without opening a dialog.
        /// </summary>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            // Clicks on this bookmark are ignored here.
            if (bookMarkName == "zcbgys_jggk_gkjkb_fileupload")
            {
                return false;
            }
            // The attachment placeholder opens the upload dialog that VmBussFactory creates for
            // the file's template type, without any validation lookup.
            if (bookMarkName == "【附件上传】")
            {
                var vm = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                var na = WindowManager.ShowDialog(vm);
                if (na == true)
                {
                    wordEditView.ReloadEditInfo(false);
                }
                return na == true;
            }

            // Everything from the first 【 onward is dropped, so a bookmark text such as B【添加…】 is
            // looked up as B.
            bookMarkName = (bookMarkName.Contains("【")) ? bookMarkName.Split(new string[] { "【" }, StringSplitOptions.None)[0] : bookMarkName;
            // The validation entry is looked up by WordMark, then by BookMark, then by Name,
            // taking the first match of the first lookup that finds one. No match, or a disabled
            // entry, ends the click with false.
            var validate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.WordMark == bookMarkName);
            if (validate == null)
            {
                validate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.BookMark == bookMarkName);
            }
            if (validate == null)
            {
                validate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName);
            }
            if (validate == null || validate.IsEnabled == Constants.FALSE)
            {
                return false;
            }
            bool? res = false;
            // The seven composite bookmarks open WordTablesViewModel with their fixed parent ids,
            // the same pairs FieldClick uses. The scoring table opens its own evaluation dialog.
            // Any other table uses the validation entry's Name, PId and Id.
            switch (bookMarkName)
            {
                case ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_bookmark:
                    {
                        var detailTableViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                        var currentEditInfo = prjFileInfo.GetEditInfo(true);
                        detailTableViewModel.Init(currentEditInfo, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_bookmark, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgzz_pid, "");
                        res = WindowManager.ShowDialog(detailTableViewModel);
                        break;
                    }
                case ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_bookmark:
                    {
                        var detailTableViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                        var currentEditInfo = prjFileInfo.GetEditInfo(true);
                        detailTableViewModel.Init(currentEditInfo, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_bookmark, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_pid, "");
                        res = WindowManager.ShowDialog(detailTableViewModel);
                        break;
                    }
                case ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgpl_bookmark:
                    {
                        var detailTableViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                        var currentEditInfo = prjFileInfo.GetEditInfo(true);
                        detailTableViewModel.Init(currentEditInfo, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgpl_bookmark, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgpl_pid, "");
                        res = WindowManager.ShowDialog(detailTableViewModel);
                        break;
                    }
                case ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_bookmark:
                    {
                        var detailTableViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                        var currentEditInfo = prjFileInfo.GetEditInfo(true);
                        detailTableViewModel.Init(currentEditInfo, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_bookmark, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_pid, "");
                        res = WindowManager.ShowDialog(detailTableViewModel);
                        break;
                    }
                case ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_content_bookmark:
                    {
                        var detailTableViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                        var currentEditInfo = prjFileInfo.GetEditInfo(true);
                        detailTableViewModel.Init(currentEditInfo, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_content_bookmark, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_content_pid, "");
                        res = WindowManager.ShowDialog(detailTableViewModel);
                        break;
                    }
                case ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgpl_content_bookmark:
                    {
                        var detailTableViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                        var currentEditInfo = prjFileInfo.GetEditInfo(true);
                        detailTableViewModel.Init(currentEditInfo, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgpl_content_bookmark, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgpl_content_pid, "");
                        res = WindowManager.ShowDialog(detailTableViewModel);
                        break;
                    }
                case ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_kh_bookmark:
                    {
                        var detailTableViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                        var currentEditInfo = prjFileInfo.GetEditInfo(true);
                        detailTableViewModel.Init(currentEditInfo, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_kh_bookmark, ProjectValidateConstants.PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_kh_pid, "");
                        res = WindowManager.ShowDialog(detailTableViewModel);
                        break;
                    }
                case ProjectValidateConstants.PELTERIX_ZGYS_jggk_xmnrqk_jsmz_title:
                    {
                        // The evaluation view model comes from GetVM with false, while the other
                        // cases use GetNewVM with true. It is initialised from the validation
                        // entry's PId and Id.
                        var detailEvaluateTableViewModel = ViewModelExtensions.GetVM<WordEvaluateTableViewModel>(false);
                        detailEvaluateTableViewModel.Init(ProjectValidateConstants.PELTERIX_ZGYS_jggk_xmnrqk_jsmz_title, validate.PId, validate.Id, null);
                        res = WindowManager.ShowDialog(detailEvaluateTableViewModel);
                        break;
                    }
                default:
                    {
                        
                        // While the controlling field is anything but Yes, rows cannot be added to
                        // the ndzrqk table: a warning is shown and true is returned with no dialog
                        // and no reload. IsTableHide applies the same condition when it empties
                        // that table by Id.
                        if (bookMarkName.Contains(ProjectValidateConstants.PELTERIX_ZGYS_pingfenbiaozhun_pdfy_ztzkdjspd_ndzrqk_bookmark))
                        {
                            if (prjFileInfo.ProjectInfoList.Any(x=>x.WordFieldName== ProjectValidateConstants.PELTERIX_ZGYS_pingfenbiaozhun_pdfy_ztzkdjspd_sfndzrrq && x.Value != Constants.YES))
                            {
                                MessageBoxService.Warning($"评定结果原因判定说明:没有，说明“判定无异议”、“独立模版表格”不可再添加");
                                return true;
                            }
                        }
                        var detailTableViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                        var currentEditInfo = prjFileInfo.GetEditInfo(true);
                        detailTableViewModel.Init(currentEditInfo, validate.Name, validate.PId, validate.Id);
                        res = WindowManager.ShowDialog(detailTableViewModel);
                        break;
                    }
            }
            if (res == true)
            {
                wordEditView.ReloadEditInfo(false);
            }
            // A null dialog result counts as false.
            return res.GetValueOrDefault();
        }
        /// <summary>
        /// 是否整张工作表隐藏
        /// </summary>
        /// <param name="tb"></param>
        /// <param name="projectInfoList"></param>
        /// <returns></returns>
        public override bool IsTableHide(ProjectTable tb, IList<ProjectNumberInfo> projectInfoList)
        {
            // Applies two fixed rules, each tying one table Id to one controlling info Id. When
            // the info's value is anything but Yes, the rows are removed from the ProjectTable
            // itself and true is returned, so callers lose the rows and not only the display.
            // Tables with any other Id are never hidden.
            bool hide = false;
            if (tb.Id == ProjectValidateConstants.PELTERIX_ZGYS_pingfenbiaozhun_pdsm_xzyjl_id)
            {
                var info = projectInfoList.FirstOrDefault(x => x.Id == ProjectValidateConstants.PELTERIX_ZGYS_pingfenbiaozhun_pdsm_pdsm_id);
                if (info.Value != Constants.YES)
                {
                    tb.TabRows.Clear();
                    hide = true;
                }
            }
            if (tb.Id == ProjectValidateConstants.PELTERIX_ZGYS_pingfenbiaozhun_pdfy_ztzkdjspd_ndzrqk_id)
            {
                var info = projectInfoList.FirstOrDefault(x => x.Id == ProjectValidateConstants.PELTERIX_ZGYS_pingfenbiaozhun_pdfy_ztzkdjspd_sfndzrrq_id);
                if (info.Value != Constants.YES)
                {
                    tb.TabRows.Clear();
                    hide = true;
                }
            }
            return hide;
        }

        //详细评分标准集团详细评分表
        public static WordDataTable GetDetailEvaluateTable_PelterixZgys(BidderFileInfo prjinfo)
        {
            // Builds the scoring table from TechArticlesList: one header row, then one block of
            // rows for each group of articles sharing Title and FileNodeNew, then a totals row.
            // Cells carry 1-based RowIndex and ColIndex values. RowSpan counts the extra rows a
            // merged cell covers beyond its own, so a single-row cell has 0.
            string tableName = ProjectValidateConstants.PELTERIX_ZGYS_jggk_xmnrqk_jsmz_title;
            WordDataTable wordTable = new WordDataTable();
            wordTable.MarkName = tableName;
            wordTable.TableName = tableName;
            // Column widths, in the same order as the nine header columns. Both header and body
            // index this array by ColIndex - 1, so adding a column also needs a width here.
            float[] Width = { 50, 120, 90, 90, 200, 180, 80, 80, 120 };

            // The keys give the header texts and the column order. The values are reused for each
            // group to hold the merged cell texts; only 序号, 大因素 and the file-node entry are
            // filled, and the rest stay empty.
            Dictionary<string, string> addlstColumns = new Dictionary<string, string>()
            {
                {"序号","" },{"大因素","" },{"小因素","" },{"分项评分项","" },{"技术评分标准", "" }, { ProjectValidateConstants.PELTERIX_ZGYS_jggk_xmnrqk_jsmz_title, "" },{"最高得分","" },{"最低得分","" },{"历史证明文件","" }
            };

            // CellCount is taken from the dictionary before any group writes entries into it.
            wordTable.CellCount = addlstColumns.Count();
            Row newRow = new Row();

            int currentColIndex = 1;//当前列
            int currentRowIndex = 1;//当前行

            Cell cell = new Cell();
            foreach (var item in addlstColumns)
            {
                cell = new Cell();
                cell.RowIndex = currentRowIndex;
                cell.ColIndex = currentColIndex;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = Width[currentColIndex - 1];
                newRow.Cells.Add(cell);
                currentColIndex++;
            }
            // The header is row 1, and currentRowIndex now points at row 2, the first body row.
            newRow.IsHeader = true;
            currentRowIndex++;
            wordTable.Rows.Add(newRow);

            // Without articles, the table has only its header row and no totals row.
            var detailEvaluate = prjinfo.TechArticlesList;
            if (detailEvaluate != null)
            {
                // lstFirsts forms the row blocks. scoreSums splits the blocks further by
                // TotalMinScore and TotalMaxScore, so each distinct score band counts once in the
                // total. Example: three articles in one block with TotalMaxScore 10, 10 and 5 (and
                // the same minimum) give bands 10 and 5, so the total under 小因素 is 15.
                var lstFirsts = detailEvaluate.GroupBy(x => new { Title = x.Title, FileNodeNew = x.FileNodeNew }).ToList();
                var scoreSums = detailEvaluate.GroupBy(x => new { Title = x.Title, FileNodeNew = x.FileNodeNew, TotalMinScore = x.TotalMinScore, TotalMaxScore = x.TotalMaxScore }).ToList();

                var lstMinsorceSum = scoreSums.Sum(x => x.Key.TotalMaxScore.ToDecimal());
                decimal scoreLowSum = 0;
                decimal scoreHeightSum = 0;

                // index numbers the blocks from 1 for the 序号 column.
                int index = 1;
                foreach (var filed in lstFirsts)//主项目遍历生成行
                {
                    currentColIndex = 1;
                    addlstColumns["序号"] = (index++).ToString();
                    addlstColumns["大因素"] = filed.Key.Title;
                    // The file-node text is taken from the group's first article; every article in
                    // the group has the same value, because it is part of the group key.
                    addlstColumns[ProjectValidateConstants.PELTERIX_ZGYS_jggk_xmnrqk_jsmz_fileNodeNew] = filed.Select(x => x.FileNodeNew).FirstOrDefault();
                    Row headRow = null;
                    int foreachIndex = 0;
                    // Creates one Row per article and appends them all now. headRow is the first
                    // of these rows and receives the merged cells, while newRow ends up as the
                    // last one.
                    foreach (var item1 in filed.ToList())//每个项目里面的内容提取在这里处理
                    {
                        newRow = new Row();
                        if (foreachIndex++ == 0)
                        {
                            headRow = newRow;
                        }
                        wordTable.Rows.Add(newRow);
                    }

                    // Fills each column for the whole block. Merged columns put one cell on
                    // headRow. Per-article columns put one cell per article with consecutive
                    // RowIndex values, all added to newRow, the block's last Row object.
                    foreach (var item in addlstColumns)//每个单元格准备内容值
                    {
                        string key = item.Key;
                        switch (key)
                        {
                            // The index and main-factor cells span the whole block; for example, a
                            // block of 3 articles gives RowSpan 2, starting at currentRowIndex.
                            case "序号":
                            case "大因素":
                                {
                                    cell = new Cell();
                                    cell.RowIndex = currentRowIndex;
                                    cell.ColIndex = currentColIndex;
                                    cell.Style.Width = Width[currentColIndex - 1];
                                    currentColIndex++;
                                    cell.RowSpan = (filed.ToList().Count() - 1);
                                    cell.OriginalValue = item.Value;
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    headRow.Cells.Add(cell);
                                }
                                break;
                            case "小因素":
                                {
                                    {
                                        int i = currentRowIndex;
                                        // Sub-groups the block by score band and writes each
                                        // band's TotalMaxScore once, merged over its articles,
                                        // with the cursor i advancing by 1 + RowSpan. Example:
                                        // articles in bands 10, 10 and 5 starting at row 5 give a
                                        // cell at row 5 with RowSpan 1 and a cell at row 7 with
                                        // RowSpan 0.
                                        foreach (var techArticles1 in filed.GroupBy(x => new { TotalMinScore = x.TotalMinScore, TotalMaxScore = x.TotalMaxScore }))
                                        {
                                            string title = techArticles1.Key.TotalMaxScore;
                                            cell = new Cell();
                                            cell.RowIndex = i++;
                                            cell.ColIndex = currentColIndex;
                                            cell.Style.Width = Width[currentColIndex - 1];
                                            cell.RowSpan = (techArticles1.ToList().Count() - 1);
                                            i += cell.RowSpan;
                                            cell.OriginalValue = title;
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                            headRow.Cells.Add(cell);
                                        }
                                        currentColIndex++;
                                        break;
                                    }
                                }
                            case "分项评分项":
                                {
                                    int i = currentRowIndex;
                                    // One cell per article, showing its TitleNum.
                                    foreach (var techArticles1 in filed.ToList())
                                    {
                                        cell = new Cell();
                                        cell.RowIndex = i++;
                                        cell.ColIndex = currentColIndex;
                                        cell.Style.Width = Width[currentColIndex - 1];
                                        cell.OriginalValue = techArticles1.TitleNum;
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                        newRow.Cells.Add(cell);
                                    }
                                    currentColIndex++;
                                    break;
                                }
                            case "技术评分标准":
                                {
                                    int i = currentRowIndex;
                                    // The standard text is aligned left and top, unlike the
                                    // centred columns.
                                    foreach (var techArticles1 in filed.ToList())
                                    {
                                        cell = new Cell();
                                        cell.RowIndex = i++;
                                        cell.ColIndex = currentColIndex;
                                        cell.Style.Width = Width[currentColIndex - 1];
                                        cell.OriginalValue = techArticles1.Name;
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalTop;
                                        newRow.Cells.Add(cell);
                                    }
                                    currentColIndex++;
                                    break;
                                }
                            case ProjectValidateConstants.PELTERIX_ZGYS_jggk_xmnrqk_jsmz_title:
                                {
                                    int i = currentRowIndex;
                                    foreach (var techArticles1 in filed.ToList())
                                    {
                                        cell = new Cell();
                                        cell.RowIndex = i++;
                                        cell.ColIndex = currentColIndex;
                                        cell.Style.Width = Width[currentColIndex - 1];
                                        cell.OriginalValue = techArticles1.PfbzName;
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalTop;
                                        newRow.Cells.Add(cell);
                                    }
                                    currentColIndex++;
                                    break;
                                }
                            case "最高得分":
                                {
                                    int i = currentRowIndex;
                                    foreach (var techArticles1 in filed.ToList())
                                    {
                                        cell = new Cell();
                                        cell.RowIndex = i++;
                                        cell.ColIndex = currentColIndex;
                                        cell.Style.Width = Width[currentColIndex - 1];
                                        // Each article's ScoreHeight is shown and added to the
                                        // running total for the totals row. 最低得分 below does the
                                        // same with ScoreLow.
                                        cell.OriginalValue = techArticles1.ScoreHeight;
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                        newRow.Cells.Add(cell);
                                        scoreHeightSum += techArticles1.ScoreHeight.ToDecimal();
                                    }
                                    currentColIndex++;
                                    break;
                                }
                            case "最低得分":
                                {
                                    int i = currentRowIndex;
                                    foreach (var techArticles1 in filed.ToList())
                                    {
                                        cell = new Cell();
                                        cell.RowIndex = i++;
                                        cell.ColIndex = currentColIndex;
                                        cell.Style.Width = Width[currentColIndex - 1];
                                        cell.OriginalValue = techArticles1.ScoreLow;
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                        newRow.Cells.Add(cell);
                                        scoreLowSum += techArticles1.ScoreLow.ToDecimal();
                                    }
                                    currentColIndex++;
                                    break;
                                }
                            // The file-node cell is merged over the block like the index column.
                            // This case is the only place where the row cursor moves: it advances
                            // by the block's article count, so any column handled after it in the
                            // same pass would land on the next block's rows.
                            case ProjectValidateConstants.PELTERIX_ZGYS_jggk_xmnrqk_jsmz_fileNodeNew:
                                {
                                    cell = new Cell();
                                    cell.RowIndex = currentRowIndex;
                                    cell.ColIndex = currentColIndex;
                                    cell.Style.Width = Width[currentColIndex - 1];
                                    currentColIndex++;
                                    int Rows = filed.ToList().Count();
                                    cell.RowSpan = Rows - 1;
                                    cell.OriginalValue = item.Value;
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    headRow.Cells.Add(cell);
                                    for (int m = 0; m < Rows; m++)
                                    {
                                        currentRowIndex++;
                                    }
                                    break;
                                }
                        }
                    }
                }

                // Totals row after all blocks; each pair holds a text and a ColSpan. 合计 spans
                // columns 1–2, the score-band total sits in column 3 under 小因素, and three empty
                // cells fill columns 4–6. The maximum and minimum score totals land in columns 7
                // and 8, and column 9 gets no cell.
                newRow = new Row();
                List<KeyValuePair<string, int>> sumValues = new List<KeyValuePair<string, int>>();
                sumValues.Add(new KeyValuePair<string, int>("合计", 1));
                // F0 prints the sums as whole numbers; for example, bands of 20 and 17 print as
                // 37.
                sumValues.Add(new KeyValuePair<string, int>(lstMinsorceSum.ToString("F0"), 0));
                sumValues.Add(new KeyValuePair<string, int>("", 0));
                sumValues.Add(new KeyValuePair<string, int>("", 0));
                sumValues.Add(new KeyValuePair<string, int>("", 0));
                sumValues.Add(new KeyValuePair<string, int>(scoreHeightSum.ToString("F0"), 0));
                sumValues.Add(new KeyValuePair<string, int>(scoreLowSum.ToString("F0"), 0));

                currentColIndex = 1;
                foreach (KeyValuePair<string, int> sum in sumValues)
                {
                    cell = new Cell();
                    cell.RowIndex = currentRowIndex;
                    cell.ColIndex = currentColIndex;
                    cell.OriginalValue = sum.Key;
                    cell.ColSpan = sum.Value;
                    // The next column starts after this cell plus the extra columns it spans.
                    currentColIndex += (cell.ColSpan + 1);
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    newRow.Cells.Add(cell);
                }
                currentRowIndex++;
                wordTable.Rows.Add(newRow);
            }
            return wordTable;
        }

    }
}
