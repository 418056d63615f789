/*
 * Handles a click on a field in the Word view of a bidder file, using the field's ValidateInfo and
 * ProjectNumberInfo entries in prjFileInfo to decide whether and how it can be edited.
 * Bidder-information fields open a table dialog straight away. Other codes are normalized and then
 * pass read-only, hidden-link and IsFieldCanEdit checks before being routed by TypeLinkId or
 * validate.Type to a modal dialog or to an inline editor shown through wordEditView. Accepted
 * edits are written back with UpdateWordFieldText or UpdateAllWord, and the shared StaticObj
 * caches of text and checkbox content are updated to match. True is returned only for the bidder
 * table dialog, an accepted TypeLinkId dialog, or a multi-part checkbox toggle.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Word;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sl.VmBuss
{
    /// <summary>
    /// 填表逻辑
    /// </summary>
    public partial class WordEditVmBuss_Sl : WordeEditVmBussBase
    {
        /// <summary>
        /// 文本字段编辑处理方法
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The cast yields null when T is not ProjectInfoTextViewModel; the result is only used
            // as the target of linked command invocations further down.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            if (string.IsNullOrEmpty(fieldCode))
            {
                return false;
            }
            // Bidder-information fields, and consortium fields that exist in ProjectInfoList when
            // the project accepts consortiums, are edited as a whole table rather than one field
            // at a time, so this branch skips the ValidateInfo lookup entirely.
            if (BaseEnv.BidderInfoFields.Contains(fieldCode)
                || prjFileInfo.IsAcceptConsortium && BaseEnv.LhtInfoFields.Contains(fieldCode) && prjFileInfo.ProjectInfoList.Any(e => e.Id == fieldCode))
            {
                WordTablesViewModel projectInfoManageVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                ProjectEditInfo projectEditInfo = prjFileInfo.GetEditInfo(true);
                projectInfoManageVm.Init(projectEditInfo, "投标文件报价项编辑", "", "", 1);
                WindowManager.ShowDialog(projectInfoManageVm);
                return true;
            }
            // Normalizing the clicked code lets several Word ranges map to one source field; every
            // later lookup uses code, while fieldCode is still used to decide checkbox handling.
            string code = FormatHelper.GetSourceFieldCode(fieldCode);//格式化字段编码
            // A field with no ValidateInfo entry is not editable and falls through to the final
            // return false.
            ValidateInfo validate = prjFileInfo.ValidateList.FirstOrDefault(t => t.Id == code);
            if (validate != null)
            {
                #region 表单填充
                ProjectNumberInfo info = prjFileInfo.ProjectInfoList.FirstOrDefault(e => e.Id == code);
                // An IsEnabled value of "1" marks the field as read-only, so no editor opens.
                if (validate.IsEnabled == "1") return false;//只读
                // A hidden field can only be edited when its linked field already holds the
                // required value; a hidden field with no link but an XmlNodePath is never editable
                // from here.
                if (info != null && info.IsHide)
                {
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        var linkInfoHide = prjFileInfo.ProjectInfoList.FirstOrDefault(t => t.Id == info.LinkID);
                        // The check passes when the linked value is empty, equals LinkValue, or
                        // either value appears among the other's ',' or '|' separated parts. For
                        // example, LinkValue "A|B" with linked value "B" passes, while linked
                        // value "C" raises the warning.
                        if (linkInfoHide != null && !string.IsNullOrEmpty(linkInfoHide.Value) && linkInfoHide.Value != validate.LinkValue && !linkInfoHide.Value.Split(',', '|').Contains(validate.LinkValue) && !validate.LinkValue.Split(',', '|').Contains(linkInfoHide.Value))
                        {
                            // Empty parts are dropped, so "A||B" is shown to the user as "A,B".
                            var linkValues = string.Join(",", validate.LinkValue.Split(',', '|').Where(t => !string.IsNullOrEmpty(t)));
                            MessageBoxService.Warning($"请先设置“{linkInfoHide.Name}”为“{linkValues}”，再进行此处操作");
                            return false;
                        }
                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        return false;
                    }
                }
                // IsFieldCanEdit applies the LinkID conditions that cover every field, not just
                // hidden ones.
                if (!IsFieldCanEdit(prjFileInfo, code, validate))
                {
                    return false;
                }
                #region 编辑方式
                // A TypeLinkId makes the field a group, so the dialog edits all ProjectInfoList
                // entries whose ParentId matches it instead of the single entry for code.
                if (!string.IsNullOrEmpty(validate.TypeLinkId))//处理TypeLinkId
                {
                    ThreadSafeObservableCollection<ProjectNumberInfo> sourceInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjFileInfo.ProjectInfoList.Where(t => t.ParentId == validate.TypeLinkId).ToList());
                    WordProjectInfoViewModel projectInfoManageVm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                    projectInfoManageVm.Init(validate.Name, sourceInfos);
                    // ShowDialog returns a nullable bool; a null result counts as cancel.
                    if (WindowManager.ShowDialog(projectInfoManageVm) ?? false)
                    {
                        // Field text is prepared again before the document refresh so that
                        // UpdateAllWord reads current values from the caches.
                        PrepareWordFieldText(prjFileInfo);
                        // The whole document is only refreshed when the current file is a Word
                        // file; the data change stands either way.
                        if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                        {
                            wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                        }
                        return true;
                    }
                    return false;
                }

                switch (validate.Type)
                {
                    case "textfield":
                        // A text field needs its ProjectNumberInfo entry, because both the initial
                        // value and the edited value live in info.Value.
                        if (info == null) return false;
                        WordTextEditViewModel textVM = ViewModelExtensions.GetVM<WordTextEditViewModel>(true);
                        textVM.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                        if (WindowManager.ShowDialog(textVM) ?? false)
                        {
                            //为空时取默认值
                            var wordValue = string.IsNullOrEmpty(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                            // A cleared value is displayed as the cached empty-value text for the
                            // field's WordFieldName rather than as blank text.
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                            // The cache is keyed by the Word range text, so one value is stored
                            // per range, and it is kept in step with what was just written to the
                            // document.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (key, oldValue) => wordValue);
                            // The callback runs only after an accepted edit, so cancelling leaves
                            // the caller's cached validation results unchanged.
                            afterFieldClick();//刷新验证结果缓存
                        };
                        break;
                    // Option, combo-box and source-info types open inline editors that are not
                    // modal; their callback re-prepares the field text once the editor commits a
                    // value.
                    case "word_option":
                    case "suggestion":
                        wordEditView.ShowEditElement(FieldEditElementType.WordOption, new WordEditorViewModel(validate, info, null, (v, p) => PrepareWordFieldText(prjFileInfo)));
                        break;
                    case "fieldtype":
                        wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, null, (v, p) => PrepareWordFieldText(prjFileInfo)));
                        break;
                    case "sourceinfo":
                    case "sourcecheckbox":
                        wordEditView.ShowEditElement(FieldEditElementType.SourceInfo, new WordEditorViewModel(validate, info, null, (v, p) => PrepareWordFieldText(prjFileInfo)));
                        break;
                    case "list1":
                        //配合表格模型处理
                        //1通过value字段是否能查询出来
                        //2查询并替换需要的列就返回

                        ProjectNumberInfo projectNumber = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == code);
                        // The list-style edit reuses the project info dialog with a one-item
                        // collection holding just this field's entry.
                        ThreadSafeObservableCollection<ProjectNumberInfo> source = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                        source.Add(projectNumber);

                        WordProjectInfoViewModel projectInfoManageVM = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                        projectInfoManageVM.Init(projectNumber.Name, source);
                        if (WindowManager.ShowDialog(projectInfoManageVM) ?? false)
                        {
                            PrepareWordFieldText(prjFileInfo);
                            if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                            {
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            }
                        }
                        break;
                    default:
                        // IsCheckBox "1" marks the options of single-choice and multi-choice
                        // boxes; without Chars.BarChar in the clicked code, the field is edited
                        // through the checkbox editor seeded with its first SelectInfo.
                        if (validate.IsCheckBox == "1")//单选复选框的选项
                        {
                            if (!fieldCode.Contains(Chars.BarChar))//bool型
                            {
                                SelectInfo _oriValue = prjFileInfo.SelectList.FirstOrDefault(p => p.ParentId == validate.Id);
                                wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, _oriValue, (v, p) => PrepareWordFieldText(prjFileInfo)));
                            }
                            else
                            {
                                //点击word复选框后整理info
                                string content = string.Empty;
                                // The parts of fieldCode are the field name followed by the option
                                // that was clicked. For example, "X-a" gives vcArr ["X","a"].
                                string[] vcArr = fieldCode.Split('-');
                                bool isChecked = false;
                                Dictionary<string, string> wordRanges = new Dictionary<string, string>();
                                // A plain yes/no box, whose option is missing or is "是", toggles
                                // info.Value between "是" and "否". The second branch is reached
                                // only when the option is "否", and there the mark is shown when
                                // the value is "否".
                                if ((vcArr[0] == validate.WordFieldName) && (vcArr.Length == 1 || vcArr[1] == "是")) //处理没有自定义选项如
                                {
                                    info.Value = info.Value == "是" ? "否" : "是";
                                    wordRanges.AddOrUpdate(fieldRangeText.Trim(), info.Value == "是" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "是" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (key, oldValue) => info.Value == "是" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    isChecked = true;
                                }
                                else if ((vcArr[0] == validate.WordFieldName) && (vcArr.Length == 1 || vcArr[1] == "否")) //处理没有自定义选项如
                                {
                                    info.Value = info.Value == "否" ? "是" : "否";
                                    wordRanges.AddOrUpdate(fieldRangeText.Trim(), info.Value == "否" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "否" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (key, oldValue) => info.Value == "否" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    isChecked = true;
                                }

                                //处理字段
                                if (vcArr.Length > 1)
                                {
                                    // For other options info.Value becomes the clicked option, or
                                    // is cleared when that option was already selected, so
                                    // clicking a selected option deselects it.
                                    if (!isChecked)
                                    {
                                        if (info.Value != vcArr[1])
                                        {
                                            info.Value = vcArr[1];
                                        }
                                        else
                                        {
                                            info.Value = "";
                                        }
                                    }
                                    // Every range belonging to the same field is recomputed. The
                                    // bare field-name range receives the value as text, and each
                                    // "name-option" range receives a check mark only when its
                                    // option equals info.Value. For example, with value "a", "X-a"
                                    // is checked and "X-b" is unchecked.
                                    foreach (string rangeStr in allFieldRangeText)
                                    {
                                        // For yes/no toggles, the range that equals fieldCode is
                                        // skipped.
                                        if (!(isChecked && rangeStr == fieldCode))
                                        {
                                            // The exact-name test comes first, so the next branch
                                            // only sees ranges whose name part is followed by '-',
                                            // and indexing part 1 there is within bounds.
                                            if (rangeStr == fieldCode.Split('-')[0])
                                            {
                                                wordRanges.AddOrUpdate(rangeStr, info.Value);
                                                StaticObj.WordTextFieldValueCache.AddOrUpdate(rangeStr, info.Value, (key, oldValue) => info.Value);
                                            }
                                            else if (rangeStr.Split('-')[0] == vcArr[0])
                                            {
                                                if (rangeStr.Split('-')[1] == info.Value)
                                                {
                                                    content = Constants.WORD_CHECK;
                                                }
                                                else
                                                {
                                                    content = Constants.WORD_UNCHECK;

                                                }
                                                wordRanges.AddOrUpdate(rangeStr, content);
                                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(rangeStr, content, (key, oldValue) => content);
                                            }

                                        }
                                    }
                                }

                                //处理和其他字段联动
                                if (!string.IsNullOrEmpty(validate.CommandName))
                                {
                                    // CommandName holds '|' separated Caliburn action names, each
                                    // invoked on the project info view model with the field id and
                                    // true.
                                    foreach (var t in validate.CommandName.Split('|'))
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, t, null, null, null, new object[] { info.Id, true });
                                    }
                                    // The linked command handlers add their own range updates into
                                    // wordRanges, so everything is written in the single update
                                    // below.
                                    CommandInfoChanged(prjFileInfo, validate.WordFieldName, wordRanges);
                                }

                                // Fields that depend on this option through their link values add
                                // their own range updates to wordRanges before the write.
                                LinkValueChanged(prjFileInfo, vcArr[0].ToString(), vcArr[1].ToString(), wordRanges);

                                // All collected range texts and check marks are applied to the
                                // document in one batch.
                                wordEditView.UpdateWordFieldText(prjFileInfo, wordRanges);
                                return true;
                            }

                        }
                        else
                        {
                            // A field that is not marked as a checkbox but has no other known type
                            // also opens the checkbox editor with its first SelectInfo.
                            SelectInfo _oriValue2 = prjFileInfo.SelectList.FirstOrDefault(p => p.ParentId == validate.Id);
                            wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, _oriValue2, (v, p) => PrepareWordFieldText(prjFileInfo)));
                        }
                        break;
                }
                #endregion 编辑方式
                #endregion 表单填充
            }
            // Reached when the lookup failed or after any switch case ends with break, including
            // accepted text and list edits.
            return false;
        }

        /// <summary>
        /// 当前节点是否可编辑
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            // Fields without a LinkID are always editable.
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                // The same Id can appear several times in ValidateList, each time with a different
                // link condition; the field is editable when any one of them holds.
                foreach (var validateInfoLink in prjFileInfo.ValidateList.Where(p => p.Id == validate.Id).ToList())
                {
                    var info = prjFileInfo.ProjectInfoList.FirstOrDefault(t => t.Id == validateInfoLink.LinkID);
                    // LinkValue is tested with string containment, so LinkValue "A|B" accepts the
                    // linked value "A", and any value that is a substring of LinkValue also
                    // matches.
                    if (info == null || string.IsNullOrEmpty(info.Value) || !validateInfoLink.LinkValue.Contains(info.Value))
                    {//1落标方式 当前选中的TypeLinkId 2选择框判断 当前的关联项
                        continue;
                    }
                    return true;
                }
                // No linked entry had a non-empty value that LinkValue accepted, so the field
                // stays locked.
                return false;
            }
            return true;
        }
    }
}
