/*
 * Handles a click on a field of the Word document being edited and decides whether and how the
 * click turns into an edit. A few field codes are handled first: they open a table or project-info
 * dialog, recompute text from the project tables, write it into `prjFileInfo` and the shared
 * `StaticObj` caches, and refresh the view or the Word file. Any other code is looked up in
 * `ValidateList`, checked for enablement, link conditions and `IsFieldCanEdit`, and then routed by
 * its `Type` to a text dialog, an editor element or in-place checkbox toggling. The `StaticObj`
 * value caches are shared with the rest of the editor and are the source that `UpdateAllWord`
 * writes into the document. True is returned only from the special-code branches, an accepted 定额
 * dialog and the multiple-checkbox path; every other route ends in false.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.FjJl;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Word;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using static FileVerification.WPF.ViewModelBase.ViewModelExtensions;

namespace FileVerification.WPF.ViewModel.Areas.FjJl.VmBuss
{
    public partial class WordEditVmBuss_FjJl : WordeEditVmBussBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The `as` cast yields null when `T` is not a `ProjectInfoTextViewModel`; the result
            // is used only as the target of the Caliburn.Micro command invocation in the
            // multiple-checkbox path.
            ProjectInfoTextViewModel prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            // An empty or null code is ignored before any lookup or dialog, so the caller gets
            // false with no UI shown.
            if (string.IsNullOrEmpty(fieldCode))
            {
                return false;
            }
            // Each case below ends in a return, so these codes never reach the generic
            // `ValidateList` lookup after the switch.
            switch (fieldCode)
            {
                // Clicking TBQY edits the TABLENAME_SHZHGSJ table but stores the recomputed text
                // in the BMLNameText project entry, while the cache key stays TBQY; the
                // BMLNameText case mirrors this the other way round.
                case nameof(WordFieldName.TBQY):
                    {
                        #region 投标企业(BMLNameText)
                        var ztbjgjFZGCDwTab = GetNewVM<WordTablesViewModel>();
                        var editInfo3 = prjFileInfo.GetEditInfo();
                        ztbjgjFZGCDwTab.Init(editInfo3, Common.Entities.Constants.TABLENAME_SHZHGSJ, ProjectTable.ContentFieldJD, "");
                        // The dialog result is not checked, so the content is recomputed from the
                        // tables even when the dialog is cancelled.
                        WindowManager.ShowDialog(ztbjgjFZGCDwTab);
                        var zz_contentContrator = EnvironmentUtil.BaseEnv.Areas.FjJl.Env_FjJl.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, nameof(WordFieldName.BMLNameText), true);

                        // Without a BMLNameText entry nothing is written or refreshed, yet the
                        // case still returns true.
                        var cjr = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == nameof(WordFieldName.BMLNameText));
                        if (cjr != null)
                        {
                            cjr.Value = zz_contentContrator;
                            // `ToDictionary` rejects duplicate keys, so this expects exactly one
                            // entry per field name in `ProjectInfoList`.
                            var bmlInfos = prjFileInfo.ProjectInfoList.Where(p => p.WordFieldName == nameof(WordFieldName.BMLNameText)).ToDictionary(p => p.WordFieldName, p => p.Value);
                            // The cache entry is written under TBQY with the new text whether it
                            // is added or replaced, so later full-document updates pick up the
                            // same value the view shows.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(nameof(WordFieldName.TBQY), zz_contentContrator, (s1, s2) => zz_contentContrator);
                            wordEditView.UpdateWordFieldText(prjFileInfo, bmlInfos);
                        }
                        return true;
                        #endregion
                    }
                // Mirror of the TBQY case: the TABLENAME_ZTSHJL table is edited, `GetZzContent` is
                // called for TBQY with `false`, the TBQY project entry receives the text, and the
                // cache key is BMLNameText.
                case nameof(WordFieldName.BMLNameText):
                    {
                        #region 承包(BMLNameText)
                        var ztbjgjFZGCDwTab = GetNewVM<WordTablesViewModel>();
                        var editInfo3 = prjFileInfo.GetEditInfo();
                        ztbjgjFZGCDwTab.Init(editInfo3, Common.Entities.Constants.TABLENAME_ZTSHJL, ProjectTable.ContentFieldJD, "");
                        WindowManager.ShowDialog(ztbjgjFZGCDwTab);
                        var zz_contentContrator = EnvironmentUtil.BaseEnv.Areas.FjJl.Env_FjJl.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, nameof(WordFieldName.TBQY), false);

                        var cjr = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == nameof(WordFieldName.TBQY));
                        if (cjr != null)
                        {
                            cjr.Value = zz_contentContrator;
                            var bmlInfos = prjFileInfo.ProjectInfoList.Where(p => p.WordFieldName == nameof(WordFieldName.TBQY)).ToDictionary(p => p.WordFieldName, p => p.Value);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(nameof(WordFieldName.BMLNameText), zz_contentContrator, (s1, s2) => zz_contentContrator);
                            wordEditView.UpdateWordFieldText(prjFileInfo, bmlInfos);
                        }
                        return true;
                        #endregion
                    }
                // A click on DWBGBMLName only shows a warning and is never edited here.
                case nameof(WordFieldName.DWBGBMLName):
                    {
                        #region 技术标编号
                        MessageBoxService.Warning("当前标段编号为空，请先下载最新配置。");
                        return false;
                        #endregion
                    }
                // These four codes share one handler, gated on whether a CJR entry exists, and all
                // of them open the same project-info dialog.
                case nameof(WordFieldName.CJR):
                case nameof(WordFieldName.CBJGCXS):
                case nameof(WordFieldName.CBSKHZFS):
                case nameof(WordFieldName.XSLJZ):
                    {
                        #region 项目经理(CJR)
                        if (prjFileInfo.ProjectInfoList.Any(p => p.WordFieldName == nameof(WordFieldName.CJR)))
                        {
                            // Plain string concatenation, so either `BaseDir` or `currentDocUrl`
                            // must supply the path separator.
                            var currentDocPath = prjFileInfo.BaseDir + currentDocUrl;
                            // Only entries whose NodeType starts with the PROJECT constant are
                            // offered; entries with an empty or null NodeType are excluded.
                            var projInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjFileInfo.ProjectInfoList.Where(p => !string.IsNullOrEmpty(p.NodeType) && p.NodeType.StartsWith(Common.Entities.Constants.PROJECT)).ToList());
                            var projInfoVM = GetNewVM<WordProjectInfoViewModel>();
                            projInfoVM.Init(Common.Entities.Constants.PROJECT, projInfos);

                            // `ShowDialog` returns a nullable bool, so both false and null (closed
                            // without a result) lead to returning false.
                            if (WindowManager.ShowDialog(projInfoVM) == true)
                            {
                                // Re-read after the dialog closes so the values it edited are
                                // used; keys are the entries' `Name`, not `WordFieldName`, so two
                                // entries with the same name would make `ToDictionary` throw.
                                var jlIdNameDict = prjFileInfo.ProjectInfoList.Where(p => !string.IsNullOrEmpty(p.NodeType) && p.NodeType.StartsWith(Common.Entities.Constants.PROJECT)).ToDictionary(p => p.Name, p => p.Value);
                                foreach (var item in jlIdNameDict)
                                {
                                    // Each value is stored under its name in the shared text
                                    // cache, replacing any earlier value, so the full-document
                                    // rewrite below sees it.
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(item.Key, item.Value, (s1, s2) => item.Value);
                                }
                                wordEditView.UpdateWordFieldText(prjFileInfo, jlIdNameDict);
                                if (FileHelper.IsWordFile(currentDocPath))
                                {
                                    // Only Word files are rewritten; this call passes null for the
                                    // table cache, while the PJBHG case passes `WordTableCache`.
                                    wordOperate.UpdateAllWord(currentDocPath, prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                                }
                                return true;
                            }
                            return false;
                        }
                        else
                        {
                            MessageBoxService.Warning("没有相应项目负责人配置号！");
                            return false;
                        }
                        #endregion
                    }
                // PJBHG is editable only when a PJBHG entry exists and the text cache already
                // holds a key containing DWBGBMLName; otherwise the user is warned and false is
                // returned.
                case nameof(WordFieldName.PJBHG):
                    {
                        #region  未投标原因
                        if (prjFileInfo.ProjectInfoList.Any(p => p.WordFieldName == nameof(WordFieldName.PJBHG)))
                        {
                            var currentDocPath = prjFileInfo.BaseDir + currentDocUrl;
                            // `Contains` is a substring match, so any cache key that merely
                            // includes the DWBGBMLName text also satisfies this check.
                            if (StaticObj.WordTextFieldValueCache.Any(p => p.Key.Contains(nameof(WordFieldName.DWBGBMLName))))
                            {
                                var ztbjgjFZGCDwTab = GetNewVM<WordTablesViewModel>();
                                var editInfo3 = prjFileInfo.GetEditInfo();
                                ztbjgjFZGCDwTab.Init(editInfo3, Common.Entities.Constants.TABLENAME_TBPJ, ProjectTable.ContentFieldJD);

                                WindowManager.ShowDialog(ztbjgjFZGCDwTab);

                                var cont = EnvironmentUtil.BaseEnv.Areas.FjJl.Env_FjJl.GetContent(prjFileInfo.ProjectTableList, nameof(WordFieldName.PJBHG));
                                // `FirstOrDefault` cannot return null here because the `Any` check
                                // above found a PJBHG entry.
                                prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == nameof(WordFieldName.PJBHG)).Value = cont;
                                var wordBmlInfos = prjFileInfo.ProjectInfoList.Where(p => p.WordFieldName == nameof(WordFieldName.PJBHG)).ToDictionary(p => p.WordFieldName, p => p.Value);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(nameof(WordFieldName.PJBHG), cont, (s1, s2) => cont);
                                wordEditView.UpdateWordFieldText(prjFileInfo, wordBmlInfos);

                                if (FileHelper.IsWordFile(currentDocPath))
                                {
                                    // Unlike the CJR branch, this rewrite includes
                                    // `WordTableCache`, so table content is written into the
                                    // document as well.
                                    wordOperate.UpdateAllWord(currentDocPath, prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                                }
                                return true;
                            }
                            MessageBoxService.Warning("当前标段编号为空，请先下载最新配置。");
                            return false;
                        }
                        else
                        {
                            MessageBoxService.Warning("没有投标文件类型选项！");
                            return false;
                        }
                        #endregion
                    }
            }

            // Generic path: the clicked code is reduced by `FormatHelper.GetSourceFieldCode` and
            // matched against `ValidateList`; with no match nothing is done and the method ends
            // with false.
            var code = prjFileInfo.ValidateList.FirstOrDefault(p => p.Code == FormatHelper.GetSourceFieldCode(fieldCode));
            if (code != null)
            {
                // The project entry is matched by `Code`, not by field name, and may be null; the
                // hidden-field check below tests for that.
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Code == code.Code);
                // A validate entry whose IsEnabled equals the 否 member is never editable.
                if (code.IsEnabled == nameof(Whether.否)) return false;

                // Hidden entries are editable only when their linked condition holds. A hidden
                // entry with no LinkID but with an XmlNodePath is refused silently, and a hidden
                // entry with neither goes on to the normal edit check.
                if (info != null && info.IsHide == true)
                {
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        var validate = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == info.LinkID);
                        // When the linked entry is missing, or its value equals LinkValue exactly,
                        // the edit is allowed.
                        if (validate != null && validate.Value != code.LinkValue)
                        {
                            // `&&` binds tighter than `||`: the edit is refused when the linked
                            // value is empty, or when neither value's ',' or '|' list contains the
                            // other. Example: a value of "A|B" with LinkValue "B" passes; a value
                            // of "C" with LinkValue "A,B" fails.
                            if (string.IsNullOrEmpty(validate.Value) || !validate.Value.Split(new char[] { ',', '|' }).Contains(code.LinkValue) && !code.LinkValue.Split(new char[] { ',', '|' }).Contains(validate.Value))
                            {
                                // Empty pieces from separators such as "A,,B" are dropped before
                                // joining, so the message lists only "A" and "B".
                                string linkValues = string.Join("或者", code.LinkValue.Split(new char[] { ',', '|' }).Where(p => !string.IsNullOrEmpty(p)));
                                MessageBoxService.Warning("该表格需要控标项【" + validate.Name + "】满足条件为：" + linkValues + " 才可填写或者修改。");
                                return false;
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(code.XmlNodePath))
                    {
                        return false;
                    }
                }
                // `IsFieldCanEdit` is the final gate; when it refuses, control falls through to
                // the closing `return false`.
                if (IsFieldCanEdit(prjFileInfo, fieldCode, code))
                {
                    // Dispatch is by the validate entry's Type name, and each case is compared
                    // against an enum member name via `nameof`.
                    switch (code.Type)
                    {
                        case nameof(SourceFieldValidateType.单文本编辑框):
                            #region  单文本编辑

                            // The dialog receives the entry's tooltip and current value together
                            // with the clicked range text.
                            var txtEditDlg = GetVM<WordTextEditViewModel>();
                            txtEditDlg.Init(code, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                            if (WindowManager.ShowDialog(txtEditDlg) == true)
                            {
                                // Uses `info.Value` as it stands after the dialog closes. When it
                                // is blank, the per-field placeholder from
                                // `WordTextFieldEmptyValueCache` is written instead, or null if
                                // that cache has no entry.
                                var wordValue = string.IsNullOrWhiteSpace(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                                // Keyed by `fieldRangeText` rather than by field name, so each
                                // range keeps its own text in the cache.
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (s1, s2) => wordValue);

                                // `afterFieldClick` runs only when the dialog is accepted. The
                                // `break` then leads to the final `return false`, so the callback,
                                // not the return value, reports this edit.
                                afterFieldClick();
                            }
                            break;
                        #endregion
                        case nameof(SourceFieldValidateType.职务多类多项):
                            #region 技术人员参与承包工作的证件
                            // The editor element is opened in the view and the method returns
                            // false at once; any edit happens later inside that element.
                            wordEditView.ShowEditElement(FieldEditElementType.ZHIWUTypeEdit, new WordEditorViewModel(code, info));
                            break;
                        #endregion
                        case nameof(SourceFieldValidateType.职称多类多项):
                        case nameof(SourceFieldValidateType.企业资质证书):
                        case nameof(SourceFieldValidateType.建设工程施工合同投标阶段):
                        case nameof(SourceFieldValidateType.企业全部员工数):
                        case nameof(SourceFieldValidateType.企业管理人员数):
                        case nameof(SourceFieldValidateType.资格证书数):
                            #region 技术人员参与承包工作的证件
                            // All six types share the same editor element kind.
                            wordEditView.ShowEditElement(FieldEditElementType.ZHIYEZIGETypeEdit, new WordEditorViewModel(code, info));
                            break;
                        #endregion

                        case nameof(SourceFieldValidateType.业务资质1):
                            // Fields of type 业务资质1 are never editable through a click.
                            return false;
                        case nameof(SourceFieldValidateType.经营范围):
                            #region 经营范围
                            // The combo's options come from the `SelectList` entry for 经营范围, which
                            // may be null when none is configured.
                            var infoZKB = prjFileInfo.SelectList.FirstOrDefault(p => p.SelectType == nameof(SourceFieldValidateType.经营范围));
                            wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(code, info, infoZKB));

                            break;
                        #endregion

                        case nameof(SourceFieldValidateType.定额):
                            #region

                            // The dialog always shows only the DWBGBMLName project entry and uses
                            // its Name as the title, whatever field was clicked.
                            var infoZKB1 = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == nameof(WordFieldName.DWBGBMLName));
                            var infoZKB1s = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                            infoZKB1s.Add(infoZKB1);
                            var zkb1ProjInfoVM = GetNewVM<WordProjectInfoViewModel>();
                            zkb1ProjInfoVM.Init(infoZKB1.Name, infoZKB1s);
                            if (WindowManager.ShowDialog(zkb1ProjInfoVM) == true)
                            {
                                // On OK the field texts are prepared again before the whole view
                                // is refreshed; this refresh goes through `wordEditView` rather
                                // than `wordOperate` and takes no path.
                                PrepareWordFieldText(prjFileInfo);
                                if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                                {
                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                                }
                                return true;
                            }
                            return false;
                        #endregion

                        default:

                            #region 复选框
                            // Checkbox fields split two ways. A code without "Multiple" gets the
                            // same yes/no selector as non-checkbox fields; a code with "Multiple"
                            // is toggled in place below.
                            if (code.IsCheckBox == nameof(Whether.是))
                            {
                                if (!fieldCode.Contains("Multiple"))
                                {
                                    #region 非多个复选框，字段类型为xsljz

                                    // The selector options come from the `SelectList` entry typed
                                    // XSLJZ.
                                    var allYesOrNo = prjFileInfo.SelectList.FirstOrDefault(p => p.SelectType == Common.Entities.Constants.XSLJZ);
                                    wordEditView.ShowEditElement(FieldEditElementType.YesOrNoSelect, new WordEditorViewModel(code, info, allYesOrNo));
                                    break;
                                    #endregion
                                }
                                else
                                {
                                    #region 多个复选框，字段类型为xztzz
                                    // Tables collected here are pushed to the view in one
                                    // `UpdateTable` call near the end of this branch.
                                    List<WordDataTable> updateTable = new List<WordDataTable>();
                                    var content = string.Empty;
                                    // The code is split on '-': segment 0 is the field name,
                                    // segment 1 the option. Example: "AMultiple-2" gives
                                    // "AMultiple" and "2".
                                    var allFieldCodeValues = fieldCode.Split('-');
                                    var passCodes = (string.Join("-", fieldCode.Split('-').Skip(1)));
                                    var passCodesQelves = (string.Join("-", fieldCode.Split('-').Skip(2)));
                                    var allFieldCodeValuesIsCheckDict = new Dictionary<string, string>();
                                    // Set when the click is handled as an on/off toggle of the
                                    // field itself; it blocks the option-selection logic below and
                                    // makes the loop skip the clicked range.
                                    bool isNeedAddIsCheckDict = false;
                                    // Toggling applies only when segment 0 equals the validate
                                    // entry's field name and there is no option segment, or the
                                    // option segment is one of the WORD_UNCHECK or WORD_CHECK
                                    // markers.
                                    if (allFieldCodeValues[0] == code.WordFieldName)
                                    {
                                        if (allFieldCodeValues.Length == 1 || allFieldCodeValues[1] == Common.Entities.Constants.WORD_UNCHECK)
                                        {
                                            // True when the field is required, or when no range
                                            // named field name plus YESORNO exists. When it is
                                            // false, clicking an option that is already set clears
                                            // the value to "" instead of switching it to the
                                            // opposite marker.
                                            var tempIsFeild = code.IsRequired == nameof(Whether.是)
                                                || !(allFieldRangeText.Contains(allFieldCodeValues[0] + Common.Entities.Constants.YESORNO));
                                            // If the value was WORD_UNCHECK it becomes WORD_CHECK
                                            // (or "" when not required and a YESORNO range
                                            // exists); any other value becomes WORD_UNCHECK.
                                            info.Value = (info.Value == Common.Entities.Constants.WORD_UNCHECK) ?
                                             (tempIsFeild ? Common.Entities.Constants.WORD_CHECK : "") : Common.Entities.Constants.WORD_UNCHECK;
                                            // The range tagged with the WORD_UNCHECK segment shows
                                            // as checked exactly when the stored value is
                                            // WORD_UNCHECK; it goes into both the view dictionary
                                            // and the shared checkbox cache.
                                            allFieldCodeValuesIsCheckDict.AddOrUpdate(fieldRangeText.Trim(), (info.Value == Common.Entities.Constants.WORD_UNCHECK) ? Common.Entities.Constants.WORD_CHECK : Common.Entities.Constants.WORD_UNCHECK);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), (info.Value == Common.Entities.Constants.WORD_UNCHECK) ? Common.Entities.Constants.WORD_CHECK : Common.Entities.Constants.WORD_UNCHECK, (s1, s2) => { return (info.Value == Common.Entities.Constants.WORD_UNCHECK) ? Common.Entities.Constants.WORD_CHECK : Common.Entities.Constants.WORD_UNCHECK; });
                                            isNeedAddIsCheckDict = true;
                                        }
                                        else if (allFieldCodeValues.Length == 1 || allFieldCodeValues[1] == Common.Entities.Constants.WORD_CHECK)
                                        {
                                            var tempIsFeild = code.IsRequired == nameof(Whether.是)
                                                || !(allFieldRangeText.Contains(allFieldCodeValues[0] + Common.Entities.Constants.YESORNO));
                                            // Mirror of the branch above for the WORD_CHECK range:
                                            // a value of WORD_CHECK becomes WORD_UNCHECK (or ""),
                                            // and any other value becomes WORD_CHECK.
                                            info.Value = info.Value == Common.Entities.Constants.WORD_CHECK ?
                                                (tempIsFeild ? Common.Entities.Constants.WORD_UNCHECK : "")
                                                : Common.Entities.Constants.WORD_CHECK;
                                            allFieldCodeValuesIsCheckDict.AddOrUpdate(fieldRangeText.Trim(), (info.Value == Common.Entities.Constants.WORD_CHECK) ? Common.Entities.Constants.WORD_CHECK : Common.Entities.Constants.WORD_UNCHECK);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), (info.Value == Common.Entities.Constants.WORD_CHECK) ? Common.Entities.Constants.WORD_CHECK : Common.Entities.Constants.WORD_UNCHECK, (s1, s2) => { return (info.Value == Common.Entities.Constants.WORD_CHECK) ? Common.Entities.Constants.WORD_CHECK : Common.Entities.Constants.WORD_UNCHECK; });
                                            isNeedAddIsCheckDict = true;
                                        }
                                    }
                                    // Only codes with an option segment select an option and
                                    // recompute the sibling ranges.
                                    if (allFieldCodeValues.Length > 1)
                                    {

                                        if (!isNeedAddIsCheckDict)
                                        {
                                            // Acts like a radio group that can be cleared.
                                            // Example: with value "1", clicking "X-2" sets "2";
                                            // clicking "X-2" again sets "".
                                            if (info.Value != allFieldCodeValues[1])
                                            {
                                                info.Value = allFieldCodeValues[1];
                                            }
                                            else
                                            {
                                                info.Value = "";
                                            }
                                        }
                                        // Every range in the document is checked against the
                                        // clicked field. After a toggle, the clicked range is
                                        // skipped because it was already set above.
                                        foreach (var item in allFieldRangeText)
                                        {
                                            if (!isNeedAddIsCheckDict || item != fieldCode)
                                            {
                                                // A range named exactly after the field receives the
                                                // option text, in both the view dictionary and the
                                                // text cache.
                                                if (item == fieldCode.Split('-')[0])
                                                {
                                                    allFieldCodeValuesIsCheckDict.AddOrUpdate(item,
                                                        allFieldCodeValues[1]);
                                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(item,
                                                        allFieldCodeValues[1], (s1, s2) => allFieldCodeValues[1]);
                                                }
                                                else if (item.Split('-')[0] == allFieldCodeValues[0])
                                                {
                                                    // A sibling range "X-n" is marked WORD_CHECK only
                                                    // when n equals the new stored value and
                                                    // WORD_UNCHECK otherwise, so at most one option
                                                    // shows as checked.
                                                    if (item.Split('-')[1] == info.Value)
                                                    {
                                                        content = Common.Entities.Constants.WORD_CHECK;
                                                    }
                                                    else
                                                    {
                                                        content = Common.Entities.Constants.WORD_UNCHECK;
                                                    }
                                                    allFieldCodeValuesIsCheckDict.AddOrUpdate(item, content);
                                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, content, (s1, s2) => content);
                                                }
                                                if (fieldCode == passCodes && item == passCodesQelves)
                                                {
                                                    content = prjFileInfo.ProjectInfoList.Where(p => p.WordFieldName == item).Select(p => p.Value).FirstOrDefault();

                                                    if (!string.IsNullOrEmpty(content))
                                                    {
                                                        content = Common.Entities.Constants.WORD_CHECK;
                                                    }
                                                    allFieldCodeValuesIsCheckDict.AddOrUpdate(item, content);
                                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, content, (s1, s2) => content);
                                                }
                                            }
                                        }
                                    }
                                    // CommandName may hold several names separated by '|'; each is
                                    // invoked on the project-info view model with the entry's Id
                                    // and true, then `CommandInfoChanged` receives the checkbox
                                    // dictionary.
                                    if (!string.IsNullOrEmpty(code.CommandName))
                                    {
                                        foreach (var commandName in code.CommandName.Split('|'))
                                        {
                                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, commandName, null, null, null, new object[] { info.Id, true });
                                        }
                                        CommandInfoChanged(prjFileInfo, code.WordFieldName, allFieldCodeValuesIsCheckDict);
                                    }
                                    // This uses allFieldCodeValues[1], so it runs only for codes
                                    // that carry an option segment.
                                    if (allFieldCodeValues.Length > 1)
                                        LinkValueChanged(prjFileInfo, allFieldCodeValues[0], allFieldCodeValues[1], allFieldCodeValuesIsCheckDict);
                                    // When SFCB is set to anything other than WORD_UNCHECK, the
                                    // dependent fields go back to their placeholders and the
                                    // TTTCxs table is emptied.
                                    if (info.WordFieldName == nameof(WordFieldName.SFCB) && info.Value != Common.Entities.Constants.WORD_UNCHECK)
                                    {
                                        string temp;
                                        // If a key is missing, `TryGetValue` sets `temp` to null,
                                        // and that null is what gets written into the dictionary.
                                        StaticObj.WordTextFieldEmptyValueCache.TryGetValue(nameof(WordFieldName.CBJGCXS), out temp);
                                        allFieldCodeValuesIsCheckDict.AddOrUpdate(nameof(WordFieldName.CBJGCXS), temp);
                                        temp = "";
                                        StaticObj.WordTextFieldEmptyValueCache.TryGetValue(nameof(WordFieldName.CBSKHZFS), out temp);
                                        allFieldCodeValuesIsCheckDict.AddOrUpdate(nameof(WordFieldName.CBSKHZFS), temp);
                                        temp = "";
                                        StaticObj.WordTextFieldEmptyValueCache.TryGetValue(nameof(WordFieldName.XSLJZ), out temp);
                                        allFieldCodeValuesIsCheckDict.AddOrUpdate(nameof(WordFieldName.XSLJZ), temp);
                                        temp = "";
                                        StaticObj.WordTextFieldEmptyValueCache.TryGetValue(nameof(WordFieldName.PJBHG), out temp);
                                        allFieldCodeValuesIsCheckDict.AddOrUpdate(nameof(WordFieldName.PJBHG), temp);

                                        // The PJBHG project entry is recomputed from the tables,
                                        // and the dictionary entry for PJBHG is then overwritten
                                        // with WORD_UNCHECK, replacing the placeholder added just
                                        // above.
                                        string zchtdwqdContent = EnvironmentUtil.BaseEnv.Areas.FjJl.Env_FjJl.GetContent(prjFileInfo.ProjectTableList, nameof(WordFieldName.PJBHG));
                                        prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == nameof(WordFieldName.PJBHG)).Value = zchtdwqdContent;
                                        allFieldCodeValuesIsCheckDict.AddOrUpdate(nameof(WordFieldName.PJBHG), Common.Entities.Constants.WORD_UNCHECK);


                                        ProjectTable cbgccxsTable = prjFileInfo.ProjectTableList.FirstOrDefault(p => p.ViewModelName == nameof(WordFieldName.TTTCxs));

                                        // Only a table that still has rows is cleared and queued
                                        // for redraw.
                                        if (cbgccxsTable != null && cbgccxsTable.TabRows.Count > 0)
                                        {
                                            cbgccxsTable.TabRows.Clear();
                                            updateTable.Add(GetNormalTable(cbgccxsTable, prjFileInfo));
                                        }
                                    }
                                    if (code.Code == nameof(WordFieldName.TTTzrXm))
                                    {
                                        var tempTable = prjFileInfo.ProjectTableList.FirstOrDefault(p => p.ViewModelName == nameof(WordFieldName.TTTzrXm));
                                        var jlTableTipo = GetNormalTable(tempTable, prjFileInfo);
                                        // Whether the rebuilt TTTzrXm table is hidden is
                                        // recomputed from the current project values, which the
                                        // toggling above may have changed.
                                        jlTableTipo.IsHideTable = IsTableHide(tempTable, prjFileInfo.ProjectInfoList);
                                        updateTable.Add(jlTableTipo);
                                    }

                                    // NDYJQD changes rebuild the related tables; each getter may
                                    // return null, and nulls are never queued.
                                    if (info.WordFieldName == nameof(WordFieldName.NDYJQD))
                                    {
                                        var validFZGCDwLxrsTable = GetFZGCTable(prjFileInfo);
                                        if (validFZGCDwLxrsTable != null)
                                        {
                                            updateTable.Add(validFZGCDwLxrsTable);
                                        }
                                        var validFZGCFZRTable = GetFZGC_ZXYJTable(prjFileInfo);
                                        if (validFZGCFZRTable != null)
                                        {
                                            updateTable.Add(validFZGCFZRTable);
                                        }
                                        var validFZGCJLTable = GetFZGC_JLDGTable(prjFileInfo);
                                        if (validFZGCJLTable != null)
                                        {
                                            updateTable.Add(validFZGCJLTable);
                                        }
                                        var detailEvaluateTable = GetDetailEvaluateTable(prjFileInfo);
                                        if (detailEvaluateTable != null)
                                        {
                                            updateTable.Add(detailEvaluateTable);
                                        }
                                    }
                                    #region 投标文件类型
                                    // Setting TBWJLX1 to anything other than WORD_UNCHECK clears a
                                    // non-empty CJR value and resets both CJR and this entry's
                                    // code in the view to WORD_UNCHECK.
                                    if (info.WordFieldName == nameof(WordFieldName.TBWJLX1) && info.Value != Common.Entities.Constants.WORD_UNCHECK)
                                    {
                                        var prjInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == nameof(WordFieldName.CJR));
                                        if (prjInfo != null && !string.IsNullOrEmpty(prjInfo.Value))
                                        {
                                            prjInfo.Value = "";
                                            allFieldCodeValuesIsCheckDict.AddOrUpdate(nameof(WordFieldName.CJR), Common.Entities.Constants.WORD_UNCHECK);
                                            allFieldCodeValuesIsCheckDict.AddOrUpdate(info.Code, Common.Entities.Constants.WORD_UNCHECK);
                                        }
                                    }
                                    #endregion
                                    if (info.WordFieldName == nameof(WordFieldName.DANWEUMGGHFZRTYPE))
                                    {
                                        #region  单位章
                                        // Choosing DWSF resets TTTzrXm, JGJSRDZJL and
                                        // JGJSRDFGCSJFZR to WORD_UNCHECK in both the cache and the
                                        // view, and records the chosen type under
                                        // DANWEUMGGHFZRTYPE.
                                        if (info.Value == nameof(DANWEUMGGHFZRTYPE.DWSF))
                                        {
                                            var tempValue1 = Common.Entities.Constants.WORD_UNCHECK;
                                            StaticObj.WordTextFieldValueCache.AddOrUpdate(nameof(WordFieldName.TTTzrXm), tempValue1, (s1, s2) => tempValue1);
                                            allFieldCodeValuesIsCheckDict.AddOrUpdate(nameof(WordFieldName.TTTzrXm), tempValue1);

                                            StaticObj.WordTextFieldValueCache.AddOrUpdate(nameof(WordFieldName.JGJSRDZJL), tempValue1, (s1, s2) => tempValue1);
                                            allFieldCodeValuesIsCheckDict.AddOrUpdate(nameof(WordFieldName.JGJSRDZJL), tempValue1);

                                            StaticObj.WordTextFieldValueCache.AddOrUpdate(nameof(WordFieldName.JGJSRDFGCSJFZR), tempValue1, (s1, s2) => tempValue1);
                                            allFieldCodeValuesIsCheckDict.AddOrUpdate(nameof(WordFieldName.JGJSRDFGCSJFZR), tempValue1);

                                            allFieldCodeValuesIsCheckDict.AddOrUpdate(nameof(WordFieldName.DANWEUMGGHFZRTYPE), nameof(DANWEUMGGHFZRTYPE.DWSF));
                                            StaticObj.WordTextFieldValueCache.AddOrUpdate(nameof(WordFieldName.DANWEUMGGHFZRTYPE), info.Value, (s1, s2) => info.Value);
                                        }
                                        #endregion
                                    }

                                    // This second NDYJQD block queues the same four table kinds
                                    // again, with the detail-evaluate table first.
                                    if (info.WordFieldName == nameof(WordFieldName.NDYJQD))
                                    {
                                        var detailEvaluateTable = GetDetailEvaluateTable(prjFileInfo);
                                        if (detailEvaluateTable != null)
                                        {
                                            updateTable.Add(detailEvaluateTable);
                                        }
                                        var validFZGCDwLxrsTable = GetFZGCTable(prjFileInfo);
                                        if (validFZGCDwLxrsTable != null)
                                        {
                                            updateTable.Add(validFZGCDwLxrsTable);
                                        }
                                        var validFZGCFZRTable = GetFZGC_ZXYJTable(prjFileInfo);
                                        if (validFZGCFZRTable != null)
                                        {
                                            updateTable.Add(validFZGCFZRTable);
                                        }
                                        var validFZGCJLTable = GetFZGC_JLDGTable(prjFileInfo);
                                        if (validFZGCJLTable != null)
                                        {
                                            updateTable.Add(validFZGCJLTable);
                                        }
                                    }

                                    // Table updates are sent before the field texts, and only when
                                    // at least one table was queued.
                                    if (updateTable.Count > 0)
                                    {
                                        wordEditView.UpdateTable(updateTable);
                                    }
                                    // One call pushes every checkbox and text change gathered
                                    // above to the view; the Word file itself is not rewritten on
                                    // this path.
                                    wordEditView.UpdateWordFieldText(prjFileInfo, allFieldCodeValuesIsCheckDict);

                                    return true;
                                    #endregion
                                }
                            }
                            else
                            {
                                #region 其他类型
                                // Non-checkbox fields that match no specific type use the same
                                // yes/no selector as single checkboxes, with options from the
                                // XSLJZ `SelectList` entry.
                                var allYesOrNo = prjFileInfo.SelectList.FirstOrDefault(p => p.SelectType == Common.Entities.Constants.XSLJZ);
                                wordEditView.ShowEditElement(FieldEditElementType.YesOrNoSelect, new WordEditorViewModel(code, info, allYesOrNo));
                                break;
                            }
                            #endregion
                        #endregion
                    }
                }

            }
            // Reached after editor elements are opened, the text dialog closes, a dialog is
            // cancelled, or a field fails a gate, so false here does not always mean nothing
            // happened.
            return false;
        }
    }
}
