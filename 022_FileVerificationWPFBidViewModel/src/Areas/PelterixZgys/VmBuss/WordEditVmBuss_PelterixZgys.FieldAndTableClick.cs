/*
 * Handles clicks on fields and table bookmarks in a Word document being edited for a bidder file.
 * FieldClick finds the field's ValidateInfo and project info, runs edit-permission checks
 * (including IsFieldCanEdit), and then opens a dialog, shows a side editor element, or toggles
 * checkbox and radio marks in place. The in-place and dialog paths write new text and check marks
 * into the shared StaticObj caches and then push them to the Word view through
 * IWordEditViewModelService. TableClick turns a bookmark name into a TableValidate or a fixed
 * table name, opens the matching dialog, and reloads edit info when the dialog is accepted.
 * FieldClick returns true only from the bidder-info dialog, an accepted type-linked dialog, and an
 * in-place checkbox update.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Buss;
using FileVerification.WPF.Bid.ViewModel.Word;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using Action = Caliburn.Micro.Action;

namespace FileVerification.WPF.Bid.ViewModel.Areas.PelterixZgys.VmBuss
{
    public partial class WordEditVmBuss_PelterixZgys : WordeEditVmBussBase
    {
        /// <summary>
        /// Each early exit returns false; editors shown through ShowEditElement also return false,
        /// because their changes arrive later through the callback given to WordEditorViewModel.
        /// </summary>
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView,
            IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // Because this is an "as" cast, the result is null when the argument is not a
            // ProjectInfoTextViewModel; it is only used as the target for the command invocations
            // further down.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            if (string.IsNullOrEmpty(fieldCode))
            {
                return false;
            }

            // The bidder and consortium lists below are checked against the raw fieldCode, while
            // the ValidateInfo lookup uses this converted code.
            var code = FormatHelper.GetSourceFieldCode(fieldCode);
            //是否是投标人基本信息
            if (BaseEnv.BidderInfoFields.Contains(fieldCode) ||
                (prjFileInfo.IsAcceptConsortium &&
                 BaseEnv.LhtInfoFields.Contains(fieldCode) &&
                 prjFileInfo.ProjectInfoList.Any(m => m.Name == "联合体工商信息")))
            {
                // Bidder basic-info fields, and consortium fields when the file accepts a
                // consortium and has the named project item, open the whole bidder table dialog;
                // true is returned whatever the dialog result.
                var frm = ViewModelExtensions.GetVM<WordTablesViewModel>(false);
                ProjectEditInfo prjEditInfo = prjFileInfo.GetEditInfo(true);
                frm.Init(prjEditInfo, "投标人基本信息", "tbrjbxx", "", 0);
                WindowManager.ShowDialog(frm);
                return true;
            }

            // Takes the first non-disabled entry whose WordFieldName equals the code or the part
            // of the code before its first '-', so a code "X-Y" can match an entry named "X". With
            // no match, the method falls through to the final return false.
            ValidateInfo validate = prjFileInfo.ValidateList.FirstOrDefault(m =>
                !m.IsDisabled &&
                (m.WordFieldName == code ||
                 m.WordFieldName == code.Split('-').FirstOrDefault()));
            if (validate != null)
            {
                // info may be null here; the "reg" branch guards this with ?. and falls back to
                // the validation's own WordFieldName.
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(m =>
                    m.Number == validate.ProjectNumber);
                //投标文件禁用的编辑功能
                if (validate.IsEnabled == Constants.False)
                {
                    // A validation switched off for the bid file blocks every editor for this
                    // field.
                    return false;
                }

                if (info != null)
                {
                    //如果不可编辑，查看对应的链接ID的值是否一致
                    //如果不一致，提示
                    if (info.IsHide)
                    {
                        if (!string.IsNullOrEmpty(info.LinkID))
                        {
                            // For a hidden item with a LinkID, the linked project value must agree
                            // with validate.LinkValue before editing is allowed; if the linked
                            // item is missing or empty, no check is made.
                            ProjectNumberInfo envirInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(m => m.Number == info.LinkID);
                            if (envirInfo != null && !string.IsNullOrEmpty(envirInfo.Value))
                            {
                                // Values agree when they are equal, or when either one's comma- or
                                // pipe-separated list contains the other. Example: value "A" with
                                // LinkValue "A|B" passes; value "C" fails and the warning lists
                                // "A,B".
                                if (envirInfo.Value != validate.LinkValue && !envirInfo.Value.Split(',', '|').Contains(validate.LinkValue) &&
                                    !validate.LinkValue.Split(',', '|').Contains(envirInfo.Value))
                                {
                                    // Empty segments are dropped so that a LinkValue such as
                                    // "A||B" is shown as "A,B".
                                    var value = string.Join(",", validate.LinkValue.Split(',', '|').Where(m => !string.IsNullOrEmpty(m)));
                                    MessageBoxService.Warning("该项与" + envirInfo.Name + "的值需一致，" + value + "。");
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(validate.XmlNodePath))
                            {
                                // A hidden item without a LinkID is only blocked when the
                                // validation points at an XML node path; otherwise editing
                                // continues.
                                return false;
                            }
                        }
                    }
                }

                // Further link check across all validations that share this LinkID; see
                // IsFieldCanEdit.
                if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate))
                {
                    return false;
                }

                // Type-linked fields edit every project item whose LinkID equals TypeLinkId
                // together in one dialog.
                if (!string.IsNullOrEmpty(validate.TypeLinkId))
                {
                    //类型联动的编辑
                    var projects =
                        new ThreadSafeObservableCollection<ProjectNumberInfo>(prjFileInfo.ProjectInfoList
                            .Where(m => m.LinkID == validate.TypeLinkId).ToList());
                    {
                        WordProjectInfoViewModel eidt = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                        eidt.Init(validate.Name, projects);
                        var result = WindowManager.ShowDialog(eidt);
                        if (result == true)
                        {
                            // The field text is prepared before the whole document refresh so that
                            // the refresh reads the updated caches; the refresh is skipped when
                            // the current document is not a Word file.
                            PrepareWordFieldText(prjFileInfo);
                            if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                            {
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache,
                                    StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null,
                                    StaticObj.DiabledWordFields,
                                    StaticObj.SyncCanEditWordFieldDict);
                            }

                            // Only an accepted dialog counts as handled; a cancelled one falls to
                            // the return false below.
                            return true;
                        }
                    }

                    return false;
                }

                //otherWord 打开识别出来的对应的Word
                //file 打开附件
                //radio 编辑选择框
                switch (validate.Type)
                {
                    case "reg":
                    {
                        var frm = ViewModelExtensions.GetVM<WordTextEditViewModel>(true);
                        // The "reg" type opens a text editor seeded with the project item's
                        // tooltip and value and the clicked range text.
                        frm.Init(validate, info?.ToolTip, fieldCode, fieldRangeText, info?.Value);
                        var result = WindowManager.ShowDialog(frm);
                        if (result == true)
                        {
                            // When the edited value is empty, the text comes from the empty-value
                            // placeholder cache, keyed by the project item's field name or, when
                            // there is no item, by the validation's field name.
                            var wordValue = string.IsNullOrEmpty(info?.Value)
                                ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info?.WordFieldName ?? validate.WordFieldName)
                                : info.Value;
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                            // The cache is keyed by the clicked range text, so later full
                            // refreshes keep showing this value; afterFieldClick runs only after
                            // the field and cache are updated.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (key, oldValue) =>
                                wordValue);
                            afterFieldClick();
                        }

                        return false;
                    }
                    case "otherWord":
                    {
                        // Shown as a side editor; the callback refreshes the entire Word document,
                        // while the file and radio editors below only prepare field text.
                        wordEditView.ShowEditElement(FieldEditElementType.OtherWord,
                            new WordEditorViewModel(validate, info, null, (v, p) => RefreshAllWord(prjFileInfo, wordEditView)));
                        return false;
                    }
                    case "file":
                    {
                        wordEditView.ShowEditElement(FieldEditElementType.File,
                            new WordEditorViewModel(validate, info, null, (v, p) => PrepareWordFieldText(prjFileInfo)));
                        return false;
                    }
                    case "radio":
                    {
                        wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor,
                            new WordEditorViewModel(validate, info, null, (v, p) => PrepareWordFieldText(prjFileInfo)));
                        return false;
                    }
                    case "other":
                    {
                        // The "other" type edits a single project item in the same dialog used for
                        // type-linked fields, but it returns false even when the dialog is
                        // accepted.
                        var prjInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(m =>
                            m.Number == validate.ProjectNumber);

                        ThreadSafeObservableCollection<ProjectNumberInfo> projects = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                        projects.Add(prjInfo);
                        WordProjectInfoViewModel eidt = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                        eidt.Init(prjInfo.Name, projects);
                        var result = WindowManager.ShowDialog(eidt);
                        if (result == true)
                        {
                            PrepareWordFieldText(prjFileInfo);
                            if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                            {
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache,
                                    StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null,
                                    StaticObj.DiabledWordFields,
                                    StaticObj.SyncCanEditWordFieldDict);
                            }
                        }

                        return false;
                    }
                    default:
                    {
                        // Checkbox fields are updated in place. A code without '-' names the whole
                        // option group and is edited through a radio element that uses the
                        // SelectList entry with the same project number.
                        if (validate.IsCheckBox == Constants.True)
                        {
                            //如果是单选
                            if (!fieldCode.Contains("-"))
                            {
                                var radio = prjFileInfo.SelectList.FirstOrDefault(m => m.Number == validate.ProjectNumber);
                                wordEditView.ShowEditElement(FieldEditElementType.RadioButton,
                                    new WordEditorViewModel(validate, info, radio, (v, p) => PrepareWordFieldText(prjFileInfo)));
                                return false;
                            }

                            var check = false;
                            var content1 = string.Empty;
                            // Because the code contains '-', value has at least two parts:
                            // value[0] is the field name and value[1] is the clicked option.
                            var value = fieldCode.Split('-');

                            var result = new Dictionary<string, string>();
                            if (value[0] == validate.WordFieldName)
                            {
                                // Clicking the CHECKED box toggles the stored value, and the
                                // clicked range shows WORD_CHECK exactly when the value becomes
                                // CHECKED.
                                if (value.Length == 1 || value[1] == Constants.CHECKED)
                                {
                                    info.Value = info.Value == Constants.CHECKED ? Constants.UNCHECKED : Constants.CHECKED;
                                    result.AddOrUpdate(fieldRangeText.Trim(),
                                        info.Value == Constants.CHECKED ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(),
                                        info.Value == Constants.CHECKED ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                        (key, oldValue) => info.Value == Constants.CHECKED
                                            ? Constants.WORD_CHECK
                                            : Constants.WORD_UNCHECK);
                                    check = true;
                                }
                            }

                            // The check flag keeps the two toggles from both running for one
                            // click. For the UNCHECKED box the mark is reversed: if the value goes
                            // from CHECKED to UNCHECKED, this box shows WORD_CHECK.
                            if (!check && value[0] == validate.WordFieldName)
                            {
                                if (value.Length == 1 || value[1] == Constants.UNCHECKED)
                                {
                                    info.Value = info.Value == Constants.UNCHECKED ? Constants.CHECKED : Constants.UNCHECKED;
                                    result.AddOrUpdate(fieldRangeText.Trim(),
                                        info.Value == Constants.UNCHECKED ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(),
                                        info.Value == Constants.UNCHECKED ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                        (key, oldValue) => info.Value == Constants.UNCHECKED
                                            ? Constants.WORD_CHECK
                                            : Constants.WORD_UNCHECK);
                                    check = true;
                                }
                            }

                            // For any other option, clicking the selected option clears the value
                            // and clicking a different one selects it. Example: value "B", click
                            // "X-B" gives ""; click "X-C" gives "C".
                            if (value.Length > 1)
                            {
                                //更新当前的单选框
                                if (!check)
                                {
                                    if (info.Value != value[1])
                                    {
                                        info.Value = value[1];
                                    }
                                    else
                                    {
                                        info.Value = "";
                                    }
                                }

                                // Every range in the document that belongs to this field is
                                // redrawn. The bare name receives the value as text, and each
                                // "X-opt" range gets WORD_CHECK only when opt equals the value.
                                // Example: options A, B, C with value "B" mark X-B and clear X-A
                                // and X-C.
                                foreach (var range in allFieldRangeText)
                                {
                                    if (check && range == fieldCode)
                                    {
                                        continue;
                                    }

                                    // A range equal to the bare name is handled here, so any range
                                    // that reaches the else-if has the prefix plus a '-' and has a
                                    // second part to read.
                                    if (range == fieldCode.Split('-')[0])
                                    {
                                        result.AddOrUpdate(range, info.Value);
                                        StaticObj.WordTextFieldValueCache.AddOrUpdate(range, info.Value,
                                            (key, oldValue) => info.Value);
                                    }
                                    else if (range.Split('-')[0] == value[0])
                                    {
                                        //把个radio 都更新掉
                                        if (range.Split('-')[1] == info.Value)
                                        {
                                            content1 = Constants.WORD_CHECK;
                                        }
                                        else
                                        {
                                            content1 = Constants.WORD_UNCHECK;
                                        }

                                        result.AddOrUpdate(range, content1);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(range, content1,
                                            (key, oldValue) => content1);
                                    }
                                }
                            }

                            if (!string.IsNullOrEmpty(validate.CommandName))
                            {
                                // Pipe-separated command names are each invoked on the project
                                // text view model with the item's Id, and then CommandInfoChanged
                                // gets the same result map before it is written to Word.
                                var commandNames = validate.CommandName.Split('|');
                                foreach (var commandName in commandNames)
                                {
                                    Action.Invoke(prjInfoTextVm, commandName, null, null, null, info.Id, true);
                                }

                                CommandInfoChanged(prjFileInfo, validate.WordFieldName, result);
                            }

                            //如果有禁用联动项,也需要刷新
                            LinkValueChanged(prjFileInfo, value[0], value[1], result);

                            // All ranges collected in result are written to Word in one call; the
                            // caches were already updated range by range above.
                            wordEditView.UpdateWordFieldText(prjFileInfo, result);
                            return true;
                        }
                        else
                        {
                            // Non-checkbox fields of the remaining types use the radio-button
                            // editor tied to the SelectList entry with the validation's project
                            // number.
                            var radio = prjFileInfo.SelectList.FirstOrDefault(m => 
                                m.Number == validate.ProjectNumber);
                            wordEditView.ShowEditElement(FieldEditElementType.RadioButton,
                                new WordEditorViewModel(validate, info, radio, (v, p) => PrepareWordFieldText(prjFileInfo)));
                            return false;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Fields without a LinkID are always editable. Otherwise the field is editable when any
        /// validation sharing that LinkID (including this one) has a project item whose non-empty
        /// value is a substring of this validation's LinkValue, such as "A" within "A|B". Because
        /// this is a substring test, "A" also matches "AB". With no such value, the result is
        /// false.
        /// </summary>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                //重新验证
                var linkValidateInfos =
                    prjFileInfo.ValidateList.Where(m => m.LinkID == validate.LinkID).ToList();
                foreach (var validateInfoLink in linkValidateInfos)
                {
                    var envirInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(m =>
                        m.Number == validateInfoLink.ProjectNumber);
                    if (envirInfo != null)
                    {
                        if (!string.IsNullOrEmpty(envirInfo.Value))
                        {
                            if (validate.LinkValue.Contains(envirInfo.Value))
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// The bookmark name is cut before its first "投标文件" and then before its first "通用". A name
        /// that starts with "投标文件" becomes empty, so the "投标文件封面" case can only be reached through
        /// the alias switch below.
        /// </summary>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            if (bookMarkName.Contains("投标文件"))
            {
                bookMarkName = bookMarkName.Split(new string[] { "投标文件" }, StringSplitOptions.None)[0];
            }

            bookMarkName = bookMarkName.Contains("通用") ? bookMarkName.Split(new string[] { "通用" }, StringSplitOptions.None)[0] : bookMarkName;
            // Looks for an exact Id first, then the same name with the 上限 suffix, then with 下限.
            // The result is used only by the default branch.
            TableValidate tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(m => m.Id == bookMarkName);
            if (tableValidate == null)
            {
                tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(m => m.Id == bookMarkName + "上限");
            }
            if (tableValidate == null)
            {
                tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(m => m.Id == bookMarkName + "下限");
            }

            // A new dialog view model is created for each click. The named cases rebuild the edit
            // info right before Init, while the default branch uses the edit info built here.
            WordTablesViewModel frm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
            ProjectEditInfo prjEditInfo = prjFileInfo.GetEditInfo(true);
            switch (bookMarkName)
            {
                // These three bookmark names are aliases that open the cover dialog.
                case "控制价_开启":
                case "招标限价_开启":
                case "投标人基本信息":
                    bookMarkName = "投标文件封面";
                    break;
            }

            bool? result;
            switch (bookMarkName)
            {
                case "投标文件封面":
                    {
                        prjEditInfo = prjFileInfo.GetEditInfo(true);
                        // The cover and 质疑 branches open the same dialog, with the same title and
                        // the "tbrjbxx" table id.
                        frm.Init(prjEditInfo, "投标保证金清单", "tbrjbxx", "", 0);
                        result = WindowManager.ShowDialog(frm);
                        break;
                    }
                case "投资人回访日志":
                    {
                        // The attachment upload dialog is created by the factory from the file's
                        // template type, and the table dialog built above is left unused in this
                        // branch.
                        AttachmentFileUploadViewModel file = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                        result = WindowManager.ShowDialog(file);
                        break;
                    }
                case "质疑":
                    {
                        prjEditInfo = prjFileInfo.GetEditInfo(true);
                        frm.Init(prjEditInfo, "投标保证金清单", "tbrjbxx", "", 0);
                        result = WindowManager.ShowDialog(frm);
                        break;
                    }
                default:
                    {
                        // Bookmarks with no matching TableValidate, or with one disabled for the
                        // bid file, are ignored and no dialog opens.
                        if (tableValidate == null || tableValidate.IsEnabled == Constants.False)
                        {
                            return false;
                        }

                        //非系统配置的表格
                        frm.Init(prjEditInfo, tableValidate.Name, tableValidate.PId, tableValidate.Id, 0);
                        result = WindowManager.ShowDialog(frm);
                        break;
                    }
            }

            // The view reloads edit info only after an accepted dialog; a null dialog result turns
            // into false in the return value.
            if (result == true)
            {
                wordEditView.ReloadEditInfo(false);
            }

            return result.GetValueOrDefault();
        }
    }
}
