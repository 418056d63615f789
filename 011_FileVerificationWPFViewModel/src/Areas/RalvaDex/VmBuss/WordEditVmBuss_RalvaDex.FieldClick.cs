/*
 * Handles a click on a field in a RalvaDex Word document: it checks whether the field may be
 * edited, opens the matching editor, then writes the result back to the document. A first switch
 * matches whole field codes and opens table dialogs or group editors. Any other code is reduced to
 * its source code, paired with a validation rule and checked against the enable, hidden-link and
 * IsFieldCanEdit gates. The code then goes to a modal dialog, an inline editor or a direct
 * check-box toggle, chosen by the rule's Type. Accepted edits usually call PrepareWordFieldText to
 * rebuild the shared StaticObj caches before a full UpdateAllWord pushes those caches into the
 * open document.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDex;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Word;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss
{
    /// <summary>
    /// Handles field clicks for RalvaDex documents. It routes each field code to a table dialog, a
    /// modal editor, an inline editor or a direct check-box toggle, and keeps the static field
    /// caches in step with what is written to the document.
    /// </summary>
    public partial class WordEditVmBuss_RalvaDex : WordeEditVmBussBase
    {
        /// <summary>
        /// fieldCode is the clicked code, either a bare name or "name-suffix". fieldRangeText is
        /// the clicked range's text and is used as the cache key. allFieldRangeText lists every
        /// field range in the document and is used to find sibling check boxes. The method returns
        /// true after a table dialog, an accepted group or link editor, or a direct check-box
        /// toggle. Text dialogs and inline editors return false even when they change something,
        /// and afterFieldClick is invoked only after those edits are accepted.
        /// </summary>
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo,
           string fieldCode, string fieldRangeText,
           List<string> allFieldRangeText,
           string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The as-cast yields null when T is not ProjectInfoTextViewModel; this value is used
            // only as the target of the Caliburn command invocations in the check-box toggle path.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            // No separator is inserted, so BaseDir and currentDocUrl must already join into a
            // valid path. The inline editor callbacks below capture this variable.
            var wordPath = prjFileInfo.BaseDir + currentDocUrl;
            //当前文档路径
            if (string.IsNullOrEmpty(fieldCode))
            {
                // An empty or null code ends the click at once, with no dialog and no document
                // update.
                return false;
            }
            // These cases compare the full clicked code, suffix included, so a code with any extra
            // suffix falls through to the rule-based handling below.
            switch (fieldCode)
            {
                case Constants.SpecType_Tb:
                    // Each table case builds a fresh WordTablesViewModel from the file's edit info
                    // plus two fixed constant arrays. The ShowDialog result is ignored and true is
                    // returned.
                    var wTableVm_RalvaDex_Tb = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                    var editInfo = prjFileInfo.GetEditInfo();
                    wTableVm_RalvaDex_Tb.Init(editInfo, Constants.RalvaDex_TablePricesNameArray, Constants.RalvaDex_TablePricesArray);
                    WindowManager.ShowDialog(wTableVm_RalvaDex_Tb);
                    return true;

                case Constants.SpecType_RzfwTb:
                    var ViewModel_BidRequest_Fd = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                    editInfo = prjFileInfo.GetEditInfo();
                    ViewModel_BidRequest_Fd.Init(editInfo, Constants.RalvaDex_TableRzfw_Names, Constants.RalvaDex_TableRzfw_Titles);
                    WindowManager.ShowDialog(ViewModel_BidRequest_Fd);
                    return true;

                case Constants.SpecType_Pjbhzj:
                    // This table opens only when the project info list holds an entry with this
                    // exact Name; otherwise the user is warned and the click reports false.
                    if (prjFileInfo.ProjectInfoList.Any(o => o.Name == "评价办法"))
                    {
                        var ViewModel_Pjbhzj_Fd = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                        editInfo = prjFileInfo.GetEditInfo();
                        ViewModel_Pjbhzj_Fd.Init(editInfo, Constants.RalvaDex_PjbhzjTables, Constants.RalvaDex_PjbhzjTables_Title);
                        WindowManager.ShowDialog(ViewModel_Pjbhzj_Fd);
                        return true;
                    }
                    else
                    {
                        MessageBoxService.Warning($"当前企业库服务器缺少字典，点击没有效果");
                        return false;
                    }

                case Constants.SpecType_Fwzbjfb:
                    var ViewModel_Fwzbjfb_Fd = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                    editInfo = prjFileInfo.GetEditInfo();
                    ViewModel_Fwzbjfb_Fd.Init(editInfo, Constants.RalvaDex_FwzbjfbTables, Constants.RalvaDex_FwzbjfbTables_Title);
                    WindowManager.ShowDialog(ViewModel_Fwzbjfb_Fd);
                    return true;

                case Constants.SpecType_FR_DaiBi_Tb_Sign:
                    // Two gates apply in order. The project must have a project-code entry, and
                    // the text cache must already hold a value under the project-code key. If the
                    // second gate fails, the warning asks the user to fill in another section
                    // first.
                    if (prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == Constants.ProjectCodeDefault))
                    {
                        if (StaticObj.WordTextFieldValueCache.Any(x => x.Key == Constants.ProjectCodeDefault))
                        {
                            var wTableVm_RalvaDex_Tb7 = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                            editInfo = prjFileInfo.GetEditInfo();
                            wTableVm_RalvaDex_Tb7.Init(editInfo, Constants.SpecType_NbvMain_TableAll_Title, Constants.SpecType_NbvMain_TableAll);
                            // The content is computed from ProjectTableList before the dialog
                            // opens, so it reflects the tables as they stand at the moment of the
                            // click.
                            var content = Env_RalvaDex.GetContent(prjFileInfo.ProjectTableList, Constants.SpecType_FR_DaiBi_Tb_Sign);
                            var projectCodeInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(o => o.WordFieldName == Constants.ProjectCodeDefault);
                            // This cannot be null, because the guard above tested the same
                            // WordFieldName predicate.
                            projectCodeInfo.Value = content;

                            // This snapshot covers every entry that has a WordFieldName and
                            // includes the new project code. ToDictionary throws ArgumentException
                            // if two entries share a WordFieldName.
                            Dictionary<string, string> dic0 = prjFileInfo.ProjectInfoList.Where(o => o.WordFieldName != null).ToDictionary(k => k.WordFieldName, v => v.Value);

                            // The cache entry is stored under the clicked code's key, not under
                            // the project-code key that the guard checked.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(Constants.SpecType_FR_DaiBi_Tb_Sign, content, (k, v) => content);

                            //【自动更新项目编号】
                            wordEditView.UpdateWordFieldText(prjFileInfo, dic0);
                            // The dialog opens after the project-code text has been written. The
                            // full rewrite below then runs with the table cache included and the
                            // final flag set to true.
                            WindowManager.ShowDialog(wTableVm_RalvaDex_Tb7);
                            if (FileHelper.IsWordFile(wordPath))
                            {
                                wordOperate.UpdateAllWord(wordPath, prjFileInfo.ValidateList,
                                            StaticObj.WordTextFieldValueCache,
                                            StaticObj.WordCheckBoxValueCache,
                                            StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, true);
                            }
                            return true;
                        }
                        else
                        {
                            MessageBoxService.Warning($"请先完成 '投标文件封签（7.4）' 一栏的填写");
                            return false;
                        }
                    }
                    else
                    {
                        MessageBoxService.Warning($"当前企业库服务器缺少字典，点击没有效果");
                        return false;
                    }

                case Constants.SpecType_Pjbhtebs:
                    var ViewModel_PjbhsBid_Fd = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                    editInfo = prjFileInfo.GetEditInfo();
                    ViewModel_PjbhsBid_Fd.Init(editInfo, Constants.RalvaDex_PjbhzjTables, Constants.RalvaDex_PjbhzjTables_Title);
                    WindowManager.ShowDialog(ViewModel_PjbhsBid_Fd);
                    return true;

                // These eight codes share one staff-change editor. It is guarded by an entry whose
                // Name matches the group constant and is filled with the entries whose Grouping
                // matches that same constant.
                case Constants.SpecType_Xmjlsign:
                case Constants.SpecType_NbvMain_TableAll_Listxx:
                case Constants.XMJLPING_JF_KEY:
                case Constants.SpecType_NbvMain_TableAll_Listxx1:
                case Constants.XMJLPING_JF_KEY2:
                case Constants.SpecType_NbvMain_TableAll_Listxx2:
                case Constants.SpecType_FR_DaiBi_Tb_Sign2:
                case Constants.SpecType_NbvMain_TableAll_Listxx3:
                    //人员变更附件
                    if (prjFileInfo.ProjectInfoList.Any(x => x.Name == VMessage.RalvaDex_Ygbg))
                    {
                        var vml = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjFileInfo.ProjectInfoList.Where(o => o.Grouping == VMessage.RalvaDex_Ygbg).ToList());
                        var VM = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                        VM.Init(Constants.RalvaDex_Chuixin, vml);
                        var dialogResult = WindowManager.ShowDialog(VM);
                        // On OK, the project code is recomputed from the tables, the caches are
                        // rebuilt and the whole document is rewritten without a table cache.
                        // Cancel returns false and writes nothing.
                        if (dialogResult == true)
                        {
                            var content = Env_RalvaDex.GetContent(prjFileInfo.ProjectTableList, Constants.SpecType_FR_DaiBi_Tb_Sign);
                            var projectCodeEntry = prjFileInfo.ProjectInfoList.FirstOrDefault(o => o.WordFieldName == Constants.ProjectCodeDefault);
                            if (projectCodeEntry != null)
                            {
                                projectCodeEntry.Value = content;   //【自动更新项目编号】
                            }

                            PrepareWordFieldText(prjFileInfo, null);
                            // This yields the same string that was built at the top of the method.
                            wordPath = prjFileInfo.BaseDir + currentDocUrl;
                            if (FileHelper.IsWordFile(wordPath))
                            {
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            }
                            return true;
                        }
                        return false;
                    }
                    else
                    {
                        MessageBoxService.Warning($"当前企业库服务器缺少字典，点击没有效果");
                        return false;
                    }
            }
            // All later lookups use the source code returned here, while the check-box logic below
            // still splits the raw fieldCode.
            var code = FormatHelper.GetSourceFieldCode(fieldCode);

            // A missing rule leaves validate null, and the click then ends with false at the
            // bottom of the method.
            var validate = prjFileInfo.ValidateList.FirstOrDefault(x => x.WordFieldName == code);
            #region 特殊处理联系人及身份证号
            // This is a substring test, so any code that contains the contact token qualifies. The
            // rule found by code is then replaced by the first rule in ValidateList whose Type is
            // chosen from the value of the NbvMain_Lxruzh entry. For example, "02" picks the first
            // DDK rule.
            if (fieldCode.Contains(Constants.SpecType_Holder_Lxruzh))
            {
                var content = prjFileInfo.ProjectInfoList.Where(o => o.WordFieldName == Constants.SpecType_NbvMain_Lxruzh).Select(o => o.Value).FirstOrDefault();
                // Values not listed here, including null, keep the rule that was found by code. A
                // replaced rule may carry a different WordFieldName and IsEnabled, and the later
                // gates and the Type switch read that replacement.
                switch (content)
                {
                    case "1":
                    case "01":
                    case "企业人员":
                        validate = prjFileInfo.ValidateList.FirstOrDefault(o => o.Type == Constants.VALIDETE_KEY_TEXT);    //文本（不可编辑）
                        break;
                    case "一":
                        validate = prjFileInfo.ValidateList.FirstOrDefault(o => o.Type == Constants.VALIDETE_KEY_TEXT);    //文本（不可编辑）
                        break;
                    case "叁":
                    case "3":
                    case "4":
                        validate = prjFileInfo.ValidateList.FirstOrDefault(o => o.Type == Constants.VALIDETE_KEY_LINKREF);     //联动单选框（不编辑）
                        break;
                    case "03":
                    case "04":
                    case "肆":
                        validate = prjFileInfo.ValidateList.FirstOrDefault(o => o.Type == Constants.VALIDETE_KEY_SELECTBOX);    //组合框（不编辑）
                        break;
                    case "二":
                        validate = prjFileInfo.ValidateList.FirstOrDefault(o => o.Type == Constants.VALIDETE_KEY_DDK);   //多选框（不编辑）
                        break;
                    case "2":
                    case "02":
                    case "财务人员":
                        validate = prjFileInfo.ValidateList.FirstOrDefault(o => o.Type == Constants.VALIDETE_KEY_DDK);   //多选框（不编辑）
                        break;
                    case "四":
                    case "三":
                        validate = prjFileInfo.ValidateList.FirstOrDefault(o => o.Type == Constants.VALIDETE_KEY_HOLDER);     //经办人编辑框
                        break;
                }
            }
            else if (fieldCode.Contains(Constants.SpecType_Holder_Sfzh))
            {
                var idContent = prjFileInfo.ProjectInfoList.Where(o => o.WordFieldName == Constants.SpecType_NbvMain_Sfzh).Select(o => o.Value).FirstOrDefault();
                switch (idContent)
                {
                    case "1":
                    case "01":
                    case "企业人员":
                        validate = prjFileInfo.ValidateList.FirstOrDefault(o => o.Type == Constants.VALIDETE_KEY_TEXT);    //文本（不可编辑）
                        break;
                    case "一":
                        validate = prjFileInfo.ValidateList.FirstOrDefault(o => o.Type == Constants.VALIDETE_KEY_TEXT);    //文本（不可编辑）
                        break;
                    case "叁":
                    case "3":
                    case "4":
                        validate = prjFileInfo.ValidateList.FirstOrDefault(o => o.Type == Constants.VALIDETE_KEY_LINKREF);     //联动单选框（不编辑）
                        break;
                    case "03":
                    case "04":
                    case "肆":
                        validate = prjFileInfo.ValidateList.FirstOrDefault(o => o.Type == Constants.VALIDETE_KEY_SELECTBOX);    //组合框（不编辑）
                        break;
                    case "二":
                        validate = prjFileInfo.ValidateList.FirstOrDefault(o => o.Type == Constants.VALIDETE_KEY_DDK);   //多选框（不编辑）
                        break;
                    case "2":
                    case "02":
                    case "财务人员":
                        validate = prjFileInfo.ValidateList.FirstOrDefault(o => o.Type == Constants.VALIDETE_KEY_DDK);   //多选框（不编辑）
                        break;
                    case "四":
                    case "三":
                        validate = prjFileInfo.ValidateList.FirstOrDefault(o => o.Type == Constants.VALIDETE_KEY_HOLDER);     //经办人编辑框
                        break;
                }
            }
            #endregion

            if (validate != null)
            {
                // info may be null here. Of the edit paths below, only the text dialog checks for
                // that.
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(o => o.WordFieldName == code);
                // A disabled rule ends the click silently, before any hidden-link check.
                if (validate.IsEnabled == Constants.COMMON_FALSE_STRING)
                {
                    return false;
                }

                #region 联动逻辑
                //隐藏联动:			有 LinkID，无XmlPath
                //              	有 LinkID，有XmlPath											不变值

                //隐藏独立编辑：		无 LinkID ，有XmlPath										不编辑
                //					无 LinkID，无XmlPath										可任意编辑
                if (info != null && info.IsHide)
                {
                    // A hidden entry with a LinkID is editable only while its linked entry's value
                    // agrees with validate.LinkValue.
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        var linkInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(o => o.Id == info.LinkID);
                        // Because && binds tighter than ||, an empty linked value always blocks
                        // the edit unless it equals LinkValue. For example, a linked value of "A"
                        // against LinkValue "B|C" is blocked, because neither split list contains
                        // the other value. LinkValue "A|B" is allowed, because its split list
                        // contains "A".
                        if (linkInfo != null
                            && linkInfo.Value != validate.LinkValue
                            && (string.IsNullOrEmpty(linkInfo.Value) || !linkInfo.Value.Split(new char[] { ',', '|' }).Contains(validate.LinkValue)
                                && !validate.LinkValue.Split(new char[] { ',', '|' }).Contains(linkInfo.Value)))
                        {
                            // The warning lists the LinkValue parts joined by commas, leaving out
                            // any part equal to COMMON_EMPTY_STRING.
                            var value = string.Join(",", validate.LinkValue.Split(new char[] { ',', '|' }).Where(o => o != Constants.COMMON_EMPTY_STRING));
                            MessageBoxService.Warning("当前字段为 <" + linkInfo.Name + "> 的 【" + value + "】 独有的信息，不能编辑");
                            return false;
                        }
                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        // A hidden entry without a LinkID but with an XmlNodePath is read-only and
                        // returns false without a message. A hidden entry with neither goes on to
                        // IsFieldCanEdit.
                        return false;
                    }
                }
                // This is the last gate: a false result from IsFieldCanEdit ends the click before
                // any editor opens.
                if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate))
                {
                    return false;
                }
                #endregion

                #region 编辑
                switch (validate.Type)
                {
                    case Constants.VALIDETE_KEY_TEXT:
                        {
                            // Of the edit paths, only the text dialog checks for a missing project
                            // entry.
                            if (info == null) return false;
                            var vm = ViewModelExtensions.GetVM<WordTextEditViewModel>();
                            vm.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                            var dialogResult = WindowManager.ShowDialog(vm);
                            if (dialogResult == true)
                            {
                                // A blank value is replaced by the empty-placeholder cache entry
                                // for the field name. GetValueOrDefault returns null when that
                                // entry is missing.
                                string wordValue = string.IsNullOrWhiteSpace(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                                // Only the clicked range is written here, and its text is cached
                                // under fieldRangeText rather than under the field name.
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (k, v) => wordValue);
                                // Only codes in TenderNeedReloadEditCodes trigger ReloadEditInfo,
                                // and that reload runs before afterFieldClick.
                                if (Env_RalvaDex.TenderNeedReloadEditCodes.Contains(validate.WordFieldName))
                                {
                                    wordEditView.ReloadEditInfo(false);
                                }
                                afterFieldClick.Invoke();
                            }
                            // This returns false even after an accepted edit, because the document
                            // was already updated above.
                            return false;
                        }
                    case Constants.VALIDETE_KEY_TEXT2:
                    case Constants.VALIDETE_KEY_TEXT5:
                        {
                            // The inline editor only receives the callback, so this method returns
                            // false at once. When the callback runs on commit, it rebuilds the
                            // caches and rewrites the whole document without a table cache.
                            wordEditView.ShowEditElement(FieldEditElementType.Text1, new WordEditorViewModel(validate, info, null, (field, fieldInfo) =>
                            {
                                PrepareWordFieldText(prjFileInfo, null);
                                if (FileHelper.IsWordFile(wordPath))
                                {
                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                                }
                            }));
                            return false;
                        }
                    // This follows the same pattern as the Text1 case but shows the Text2 element.
                    case Constants.VALIDETE_KEY_TEXT3:
                        {
                            wordEditView.ShowEditElement(FieldEditElementType.Text2, new WordEditorViewModel(validate, info, null, (field, fieldInfo) =>
                            {
                                PrepareWordFieldText(prjFileInfo, null);
                                if (FileHelper.IsWordFile(wordPath))
                                {
                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                                }
                            }));
                            return false;
                        }
                    // This follows the same pattern again with the Text3 element. TEXT4 and TEXT6
                    // share it.
                    case Constants.VALIDETE_KEY_TEXT4:
                    case Constants.VALIDETE_KEY_TEXT6:
                        {
                            wordEditView.ShowEditElement(FieldEditElementType.Text3, new WordEditorViewModel(validate, info, null, (field, fieldInfo) =>
                            {
                                PrepareWordFieldText(prjFileInfo, null);
                                if (FileHelper.IsWordFile(wordPath))
                                {
                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                                }
                            }));
                            return false;
                        }
                    case Constants.VALIDETE_KEY_HOLDER:
                        {
                            // A WordFieldName not listed below leaves this collection empty, and
                            // the dialog still opens with the shared title.
                            var selInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                            var VM = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                            switch (validate.WordFieldName)
                            {
                                case Constants.SpecType_NbvMain_Lxruzhr:
                                    {
                                        selInfos.AddRange(prjFileInfo.ProjectInfoList.Where(o => o.Grouping == Constants.DEFAULT_HOLDER_GROUPING_KEY).ToList());   //【联系人名称】
                                        break;
                                    }
                                case Constants.SpecType_NbvMain_Zpsqz:
                                    {
                                        selInfos.AddRange(prjFileInfo.ProjectInfoList.Where(o => o.Grouping == Constants.DEFAULT_HOLDER2_GROUPING_KEY).ToList());   //【新增-处方授权人】
                                        break;
                                    }
                                case Constants.SpecType_NbvMain_Sqsrq:
                                    {
                                        selInfos.AddRange(prjFileInfo.ProjectInfoList.Where(o => o.Grouping == Constants.DEFAULT_HOLDER3_GROUPING_KEY).ToList());   //【新增-授权书日期】
                                        break;
                                    }
                                case Constants.SpecType_NbvMain_Xzsqr:
                                    {
                                        selInfos.AddRange(prjFileInfo.ProjectInfoList.Where(o => o.Grouping == Constants.DEFAULT_HOLDER4_GROUPING_KEY).ToList());   //【新增-修正授权人】
                                        break;
                                    }
                                case Constants.SpecType_NbvMain_Dlsqr:
                                    {
                                        selInfos.AddRange(prjFileInfo.ProjectInfoList.Where(o => o.Grouping == Constants.DEFAULT_HOLDER5_GROUPING_KEY).ToList());   //【新增-代理授权人】
                                        break;
                                    }
                                case Constants.SpecType_NbvMain_Sqsxzrq:
                                    {
                                        selInfos.AddRange(prjFileInfo.ProjectInfoList.Where(o => o.Grouping == Constants.DEFAULT_HOLDER6_GROUPING_KEY).ToList());   //【新增-授权书修正日期】
                                        break;
                                    }
                                case Constants.SpecType_NbvMain_Wtsqr:
                                    {
                                        selInfos.AddRange(prjFileInfo.ProjectInfoList.Where(o => o.Grouping == Constants.DEFAULT_HOLDER7_GROUPING_KEY).ToList());
                                        break;
                                    }
                            }
                            VM.Init(Constants.SpecType_NbvMain_Lxruzhr_Title, selInfos);
                            var dialogResult = WindowManager.ShowDialog(VM);
                            // On OK, the document is rewritten through wordOperate by path, with
                            // no table cache and the final flag set to true. This differs from the
                            // other editors, which go through wordEditView.
                            if (dialogResult == true)
                            {
                                PrepareWordFieldText(prjFileInfo, null);
                                if (FileHelper.IsWordFile(wordPath))
                                {
                                    wordOperate.UpdateAllWord(wordPath, prjFileInfo.ValidateList,
                                                StaticObj.WordTextFieldValueCache,
                                                StaticObj.WordCheckBoxValueCache,
                                                StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, true);
                                }
                                return true;
                            }
                            return false;
                        }
                    case Constants.VALIDETE_KEY_SELECTBOX:
                        {
                            // For the select box, the project entry supplies the current value and
                            // the SelectList entry with the same code supplies the options passed
                            // to the editor.
                            var info2 = prjFileInfo.SelectList.FirstOrDefault(o => o.WordFieldName == code);
                            wordEditView.ShowEditElement(FieldEditElementType.SelectBox, new WordEditorViewModel(validate, info, info2, (field, fieldInfo) =>
                            {
                                PrepareWordFieldText(prjFileInfo, null);
                                if (FileHelper.IsWordFile(wordPath))
                                {
                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                                }
                            }));
                            return false;
                        }
                    case Constants.VALIDETE_KEY_LINKREF:
                        {
                            // The link editor holds only the entry for this code, and that entry's
                            // Name is the dialog title.
                            var info2 = prjFileInfo.ProjectInfoList.FirstOrDefault(o => o.WordFieldName == code);
                            ThreadSafeObservableCollection<ProjectNumberInfo> selInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>
                        {
                            info2
                        };
                            var VM = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                            VM.Init(info2.Name, selInfos);
                            var dialogResult = WindowManager.ShowDialog(VM);
                            if (dialogResult == true)
                            {
                                PrepareWordFieldText(prjFileInfo, null);
                                if (FileHelper.IsWordFile(wordPath))
                                {
                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                                }
                                return true;
                            }
                            return false;
                        }
                    default:
                        {
                            // Check-box fields other than the Zpss family open the inline
                            // check-box editor, whose choice is written when it commits. Only Zpss
                            // codes are toggled directly on click.
                            if (validate.IsCheckBox == Constants.COMMON_TRUE_STRING)
                            {
                                if (!fieldCode.Contains(Constants.SpecType_NbvMain_Zpss))
                                {
                                    var validInfo = prjFileInfo.SelectList.FirstOrDefault(o => o.WordFieldName == code);
                                    wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, validInfo, (field, fieldInfo) => ApplyEditorValue(prjFileInfo, wordEditView, afterFieldClick)));
                                    return false;
                                }
                                // Zpss codes are toggled in place. fieldCode splits on '-' into
                                // the base name and an optional suffix, and every affected range
                                // is collected in fieldValues for one write at the end.
                                string content = string.Empty;
                                string[] values = fieldCode.Split(new char[] { '-' });
                                bool isCheckChange = false;
                                var fieldValues = new Dictionary<string, string>();
                                if (values[0] == validate.WordFieldName)
                                {
                                    // For a bare or "-CHECK" range: the field cannot end up empty
                                    // if it is required or if the document has no "-UNCHECK"
                                    // sibling, so the value flips from CHECK to UNCHECK. Otherwise
                                    // CHECK becomes COMMON_EMPTY_STRING. Any value other than
                                    // CHECK becomes CHECK.
                                    if (values.Length == 1 || values[1] == Constants.CHECK_BOX_CHECK_VALUE)
                                    {
                                        bool isCheck = validate.IsRequired == Constants.COMMON_TRUE_STRING || !allFieldRangeText.Contains($"{values[0]}-{Constants.CHECK_BOX_UNCHECK_VALUE}");
                                        info.Value = info.Value == Constants.CHECK_BOX_CHECK_VALUE ? (isCheck ? Constants.CHECK_BOX_UNCHECK_VALUE : Constants.COMMON_EMPTY_STRING) : Constants.CHECK_BOX_CHECK_VALUE;
                                        // The clicked range shows WORD_CHECK exactly when the new
                                        // value is CHECK.
                                        fieldValues.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.CHECK_BOX_CHECK_VALUE ?
                                            Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        // The cache takes the same new glyph that fieldValues
                                        // above carries to the document, whether or not the range
                                        // is already cached.
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.CHECK_BOX_CHECK_VALUE ?
                                            Constants.WORD_CHECK : Constants.WORD_UNCHECK, (k, v) => info.Value == Constants.CHECK_BOX_CHECK_VALUE ?
                                            Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        isCheckChange = true;
                                    }
                                    else if (values[1] == Constants.CHECK_BOX_UNCHECK_VALUE)
                                    {
                                        // This mirrors the branch above for an "-UNCHECK" range.
                                        // Here the clicked range shows WORD_CHECK when the new
                                        // value is UNCHECK. The nested conditional parses as a ?
                                        // (b ? c : d) : e.
                                        bool isCheck1 = validate.IsRequired == Constants.COMMON_TRUE_STRING || !allFieldRangeText.Contains($"{values[0]}-{Constants.CHECK_BOX_CHECK_VALUE}");
                                        info.Value = info.Value == Constants.CHECK_BOX_UNCHECK_VALUE ? isCheck1 ? Constants.CHECK_BOX_CHECK_VALUE : Constants.COMMON_EMPTY_STRING : Constants.CHECK_BOX_UNCHECK_VALUE;
                                        fieldValues.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.CHECK_BOX_UNCHECK_VALUE ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.CHECK_BOX_UNCHECK_VALUE ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (k, v) => info.Value == Constants.CHECK_BOX_UNCHECK_VALUE ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        isCheckChange = true;
                                    }
                                }
                                List<string> tableIds = new List<string>();
                                if (values.Length > 1)
                                {
                                    // Any other suffix, or a base name that differs from the
                                    // rule's, makes the suffix a radio value. Clicking "Z-3" sets
                                    // the value to "3", or clears it if it was already "3".
                                    if (!isCheckChange)    //行选中状态不变 则修改内容
                                    {
                                        if (info.Value != values[1])
                                            info.Value = values[1];
                                        else
                                            info.Value = Constants.COMMON_EMPTY_STRING;
                                    }
                                    // Every range in the document is revisited so that all ranges
                                    // sharing the base name show the same state. The clicked range
                                    // is skipped only when its glyph was already set above.
                                    foreach (var fieldRange in allFieldRangeText)
                                    {
                                        if (isCheckChange && fieldRange == fieldCode)
                                        {
                                            continue;
                                        }
                                        // The bare base-name range gets the suffix text. The cache
                                        // adds it only when the key is missing, and an existing
                                        // entry keeps its value.
                                        if (fieldRange == fieldCode.Split(new char[] { '-' })[0])
                                        {
                                            fieldValues.AddOrUpdate(fieldRange, values[1]);
                                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRange, values[1], (k, v) => v);
                                        }
                                        else if (fieldRange.Split(new char[] { '-' })[0] == values[0])
                                        {
                                            content = fieldRange.Split(new char[] { '-' })[1] == info.Value ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                                            fieldValues.AddOrUpdate(fieldRange, content);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRange, content, (k, v) => content);
                                        }
                                        // While the Sjlb_jfys field is not CHECK, this check runs
                                        // for each range. The four list ranges are unchecked
                                        // wherever they appear in the document.
                                        if (info.WordFieldName == Constants.SpecType_NbvMain_Sjlb_jfys && info.Value != Constants.CHECK_BOX_CHECK_VALUE)
                                        {
                                            if (fieldRange == Constants.SpecType_NbvMain_TableAll_Listxx ||
                                                fieldRange == Constants.SpecType_NbvMain_TableAll_Listxx1 ||
                                                fieldRange == Constants.SpecType_NbvMain_TableAll_Listxx2 ||
                                                fieldRange == Constants.SpecType_NbvMain_TableAll_Listxx3)
                                            {
                                                fieldValues.AddOrUpdate(fieldRange, Constants.WORD_UNCHECK);
                                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRange, Constants.WORD_UNCHECK, (k, v) => Constants.WORD_UNCHECK);
                                            }
                                            // If the Listxx3 range is present, the project code is
                                            // recomputed, the sign range gets the title text, and
                                            // the main table is emptied. The table's id is queued
                                            // only if it had rows.
                                            if (fieldRange == Constants.SpecType_NbvMain_TableAll_Listxx3)
                                            {
                                                var content_pjbhg = Env_RalvaDex.GetContent(prjFileInfo.ProjectTableList, Constants.SpecType_FR_DaiBi_Tb_Sign);
                                                var projectCodeEntry = prjFileInfo.ProjectInfoList.FirstOrDefault(o => o.WordFieldName == Constants.ProjectCodeDefault);
                                                if (projectCodeEntry != null)
                                                {
                                                    projectCodeEntry.Value = content_pjbhg;   //【自动更新项目编号】
                                                }
                                                fieldValues.AddOrUpdate(Constants.SpecType_FR_DaiBi_Tb_Sign, Constants.SpecType_NbvMain_TableAll_Title);
                                                var projectTable = prjFileInfo.ProjectTableList.FirstOrDefault(os => os.Name == Constants.SpecType_NbvMain_TableAll);
                                                if (projectTable != null && projectTable.TabRows.Count > 0)
                                                {
                                                    projectTable.TabRows.Clear();
                                                    tableIds.Add(projectTable.Id);
                                                }
                                            }
                                        }
                                    }
                                }
                                // Each '|'-separated command name is invoked on the text view
                                // model with the entry's Id and true. CommandInfoChanged then
                                // receives fieldValues, and it runs only when CommandName is set.
                                if (!string.IsNullOrEmpty(validate.CommandName))
                                {
                                    //字段联动
                                    var commandNames = validate.CommandName.Split(new char[] { '|' });
                                    foreach (var commandName in commandNames)
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, commandName, parameters: new object[] { info.Id, true });
                                    }
                                    CommandInfoChanged(prjFileInfo, validate.WordFieldName, fieldValues);
                                }
                                // A bare code passes CHECK as the clicked value, so link rules
                                // treat a plain click as checking the box.
                                LinkValueChanged(prjFileInfo, values[0], values.Length > 1 ? values[1] : Constants.CHECK_BOX_CHECK_VALUE, fieldValues);
                                switch (validate.WordFieldName)
                                {
                                    case Constants.SpecType_Holder_Lxruzh:
                                    case Constants.SpecType_NbvMain_TableAll_Listyy:
                                    case Constants.SpecType_NbvMain_TableAll_Listzz:
                                    case Constants.SpecType_NbvMain_TableAll_ListFD:
                                    case Constants.SpecType_NbvMain_TableAll_ListXX:
                                    case Constants.SpecType_NbvMain_TableAll_ListYY:
                                    case Constants.SpecType_NbvMain_TableAll_ListZZ:
                                    case Constants.SpecType_NbvMain_TableAll_ListFD2:
                                        #region FD
                                        {
                                            // The Z51 entry's value picks one of seven response
                                            // entries through the same value table used for the
                                            // contact field. The response then decides whether
                                            // TB09, TB08 or both ranges get the checked constant.
                                            var k1 = prjFileInfo.ProjectInfoList.Where(o => o.WordFieldName == Constants.SpecType_NbvMain_Z51).Select(o => o.Value).FirstOrDefault();
                                            string responContent = string.Empty;
                                            switch (k1)
                                            {
                                                case "1":
                                                case "01":
                                                case "企业人员":
                                                    responContent = prjFileInfo.ProjectInfoList.Where(o => o.WordFieldName == Constants.SpecType_NbvMain_Z51_RZFWTB08_Y1).Select(o => o.Value).FirstOrDefault();
                                                    break;
                                                case "一":
                                                    responContent = prjFileInfo.ProjectInfoList.Where(o => o.WordFieldName == Constants.SpecType_NbvMain_Z51_RZFWTB08_Y2).Select(o => o.Value).FirstOrDefault();
                                                    break;
                                                case "叁":
                                                case "3":
                                                case "4":
                                                    responContent = prjFileInfo.ProjectInfoList.Where(o => o.WordFieldName == Constants.SpecType_NbvMain_Z51_RZFWTB08_Y3).Select(o => o.Value).FirstOrDefault();
                                                    break;
                                                case "03":
                                                case "04":
                                                case "肆":
                                                    responContent = prjFileInfo.ProjectInfoList.Where(o => o.WordFieldName == Constants.SpecType_NbvMain_Z51_RZFWTB08_Y4).Select(o => o.Value).FirstOrDefault();
                                                    break;
                                                case "二":
                                                    responContent = prjFileInfo.ProjectInfoList.Where(o => o.WordFieldName == Constants.SpecType_NbvMain_Z51_RZFWTB08_Y5).Select(o => o.Value).FirstOrDefault();
                                                    break;
                                                case "2":
                                                case "02":
                                                case "财务人员":
                                                    responContent = prjFileInfo.ProjectInfoList.Where(o => o.WordFieldName == Constants.SpecType_NbvMain_Z51_RZFWTB08_Y6).Select(o => o.Value).FirstOrDefault();
                                                    break;
                                                case "四":
                                                case "三":
                                                    responContent = prjFileInfo.ProjectInfoList.Where(o => o.WordFieldName == Constants.SpecType_NbvMain_Z51_RZFWTB08_Y7).Select(o => o.Value).FirstOrDefault();
                                                    break;
                                            }
                                            if (responContent == Constants.RalvaDex_RZFW_TB9)
                                            {
                                                fieldValues.AddOrUpdate(Constants.SpecType_NbvMain_Z51_RZFWTB09, Constants.RalvaDex_RZFW_Checked);
                                            }
                                            else if (responContent == Constants.RalvaDex_RZFW_TB09)
                                            {
                                                fieldValues.AddOrUpdate(Constants.SpecType_NbvMain_Z51_RZFWTB08, Constants.RalvaDex_RZFW_Checked);
                                            }
                                            else
                                            {
                                                fieldValues.AddOrUpdate(Constants.SpecType_NbvMain_Z51_RZFWTB08, Constants.RalvaDex_RZFW_Checked);
                                                fieldValues.AddOrUpdate(Constants.SpecType_NbvMain_Z51_RZFWTB09, Constants.RalvaDex_RZFW_Checked);
                                            }
                                            break;
                                        }
                                        #endregion
                                    default:
                                        break;
                                }
                                // Only the first matching branch runs. Unchecking Sbjfys clears
                                // the entry found by Name, not by WordFieldName, and unchecks its
                                // two ranges, but only if that entry had a value. The two Yhzh
                                // branches empty their tables.
                                if (info.WordFieldName == Constants.SpecType_NbvMain_Sbjfys && info.Value != Constants.CHECK_BOX_CHECK_VALUE)
                                {
                                    var sbName = prjFileInfo.ProjectInfoList.FirstOrDefault(os => os.Name == Constants.SpecType_NbvMain_Sbmc_jfys);
                                    if (sbName != null && !string.IsNullOrEmpty(sbName.Value))
                                    {
                                        sbName.Value = Constants.COMMON_EMPTY_STRING;
                                        fieldValues.AddOrUpdate(Constants.SpecType_NbvMain_WCLDFJFYS, Constants.WORD_UNCHECK);
                                        fieldValues.AddOrUpdate(Constants.SpecType_NbvMain_WCLDFJFYS_dis, Constants.WORD_UNCHECK);
                                    }
                                }
                                else if (info.WordFieldName == Constants.SpecType_NbvMain_Yhzh1 && info.Value != Constants.CHECK_BOX_CHECK_VALUE)
                                {
                                    var sbName = prjFileInfo.ProjectTableList.FirstOrDefault(os => os.Name == Constants.SpecType_NbvMain_Yhzb);
                                    if (sbName != null && sbName.TabRows.Count > 0)
                                    {
                                        sbName.TabRows.Clear();
                                        tableIds.Add(sbName.Id);
                                    }
                                }
                                else if (info.WordFieldName == Constants.SpecType_NbvMain_Yhzh2 && info.Value != Constants.CHECK_BOX_CHECK_VALUE)
                                {
                                    var sbName = prjFileInfo.ProjectTableList.FirstOrDefault(os => os.Name == Constants.SpecType_NbvMain_Ydszb);
                                    if (sbName != null && sbName.TabRows.Count > 0)
                                    {
                                        sbName.TabRows.Clear();
                                        tableIds.Add(sbName.Id);
                                    }
                                }
                                // Only the queued tables are rebuilt, and they are pushed to the
                                // view before the collected field texts are written in a single
                                // call.
                                if (tableIds.Count > 0)
                                {
                                    PrepareWordTable(prjFileInfo, tableIds);
                                    wordEditView.UpdateTable(StaticObj.WordTableCache);
                                }
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldValues);
                                return true;
                            }
                            else
                            {
                                var info2 = prjFileInfo.SelectList.FirstOrDefault(o => o.WordFieldName == code);
                                // A rule whose IsCheckBox is not the true constant also opens the
                                // inline check-box editor, and its value is written through
                                // ApplyEditorValue when the editor commits.
                                wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, info2, (field, fieldInfo) => ApplyEditorValue(prjFileInfo, wordEditView, afterFieldClick)));
                                return false;
                            }
                        }
                }
                #endregion
            }
            // This line is reached only when no validation rule was found for the code.
            return false;
        }
    }
}
