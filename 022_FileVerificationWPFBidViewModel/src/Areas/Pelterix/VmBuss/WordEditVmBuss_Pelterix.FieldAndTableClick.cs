/*
 * Handles clicks on Word document fields and table bookmarks in the bid editing view, and decides
 * which editor opens and what must be redrawn afterwards. FieldClick first sends bidder and
 * consortium fields to the basic-info table dialog. Otherwise it finds the validation entry for
 * the clicked field and filters out unwritable, hidden or link-blocked fields, with IsFieldCanEdit
 * as the last gate. It then dispatches on the entry's type to a modal dialog, an inline editor
 * element, or an in-place checkbox toggle. The StaticObj text and checkbox caches are updated
 * alongside the document, so later full redraws through UpdateAllWord reuse the same values.
 * TableClick normalizes a bookmark name, resolves its table validation entry, and reloads edit
 * info only when the dialog is confirmed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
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

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelterix.VmBuss
{
    /// <summary>
    /// 主要控制页面的交互逻辑
    /// </summary>
    public partial class WordEditVmBuss_Pelterix : WordeEditVmBussBase
    {
        /// <summary>
        /// Returns true only for the basic-info dialog, a confirmed TypeLinkId dialog, and the
        /// multi-select checkbox toggle. Every other path returns false, even after a successful
        /// edit, and leaves the refresh to afterFieldClick or the editor callback.
        /// </summary>
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText,
            string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The cast yields null when T is not ProjectInfoTextViewModel. The result is only used
            // as the target of the command invocations in the multi-select checkbox path.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            if (string.IsNullOrEmpty(fieldCode))
                return false;
            // Bidder fields always open the basic-info dialog. Consortium (Lht) fields do so only
            // when the project accepts a consortium and at least one project info entry is flagged
            // as an Lht member.
            if (BaseEnv.BidderInfoFields.Contains(fieldCode)
                || (prjFileInfo.IsAcceptConsortium && BaseEnv.LhtInfoFields.Contains(fieldCode)
                    && prjFileInfo.ProjectInfoList.Any(x => x.IsLhtMember)))
            {
                var projNameNumberVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                var projEditInfo = prjFileInfo.GetEditInfo();
                projNameNumberVm.Init(projEditInfo, "基本信息", "Section");

                WindowManager.ShowDialog(projNameNumberVm);
                return true;
            }

            // The converted code is used as the validation tag. The raw fieldCode is still needed
            // later, both for the text editor and for parsing the "group-option" form of checkbox
            // fields.
            var code = FormatHelper.GetSourceFieldCode(fieldCode);


            // When no validation entry carries this tag, the method falls through to the final
            // return false and nothing opens.
            var validate = prjFileInfo.ValidateList.FirstOrDefault(x => x.ValidateTag == code);
            if (validate != null)
            {
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.FieldValidateTag == validate.ValidateTag);
                if (validate.IsEnabled == Constants.ValidateEnablecUnwritableString)
                {
                    return false;
                }

                // A hidden field with a LinkID stays editable only if its parent's value matches
                // one of the link values. Matching counts when the two are equal or when either,
                // split on ',' or '|', contains the other. Example: LinkValue "A|B" with parent
                // "A" passes, while parent "C" shows the warning and stops. A hidden field with no
                // LinkID but an XmlNodePath is rejected silently.
                if (info != null && info.IsHide)
                {
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        var fInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.Id == info.LinkID);
                        if (fInfo != null && !string.IsNullOrEmpty(fInfo.Value))
                        {
                            // 点击的字段对应投标信息值与父级不同
                            if (fInfo.Value != validate.LinkValue && !fInfo.Value.Split(',', '|').Contains(validate.LinkValue)
                                && !validate.LinkValue.Split(',', '|').Contains(fInfo.Value))
                            {
                                // Only the non-empty parts of LinkValue are shown, joined by
                                // commas, so "A||B" is displayed as "A,B".
                                var val =
                                    string.Join(",", validate.LinkValue.Split(',', '|').Where(x => !string.IsNullOrEmpty(x)));
                                MessageBoxService.Warning("由于" + fInfo.Name + "被设置为" + val + "，该字段允许修改！");
                                return false;
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath)) { return false; }
                }

                // Even after the hidden-field checks pass, the field's own LinkID rule can still
                // block the edit.
                if (!IsFieldCanEdit(prjFileInfo, code, validate))
                    return false;

                // A TypeLinkId means the field is edited through the project info entries whose Id
                // equals that link. Once the dialog is confirmed, PrepareWordFieldText runs before
                // the whole document is redrawn from the caches. The redraw happens only when
                // BaseDir plus currentDocUrl names a Word file.
                if (!string.IsNullOrEmpty(validate.TypeLinkId))
                {
                    var list =
                        new ThreadSafeObservableCollection<ProjectNumberInfo>(
                            prjFileInfo.ProjectInfoList.Where(x => x.Id == validate.TypeLinkId).ToList());

                    var projNameNumberVm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                    projNameNumberVm.Init(validate.Name, list);
                    if (WindowManager.ShowDialog(projNameNumberVm) == true)
                    {
                        PrepareWordFieldText(prjFileInfo, null);
                        if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                        {
                            wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache,
                                StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null,
                                StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                        }

                        return true;
                    }
                    return false;
                }

                switch (validate.Type)
                {
                    case "WordField":
                        // The text editor needs the project info entry for its tooltip and current
                        // value, so a missing entry ends the click.
                        if (info == null) return false;
                        WordTextEditViewModel wTextEditVm = ViewModelExtensions.GetVM<WordTextEditViewModel>();
                        wTextEditVm.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                        if (WindowManager.ShowDialog(wTextEditVm) == true)
                        {
                            // An empty value falls back to the cached empty-value text stored
                            // under the field's WordFieldName. That fallback is null when nothing
                            // is cached.
                            var wordValue = string.IsNullOrEmpty(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                            // The cache is keyed by the clicked range text, so the next full
                            // redraw writes the same value back into this field.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue,
                                (k, value) => wordValue);
                            //refresh
                            afterFieldClick();
                        }
                        return false;
                    case "ComboBox":
                    case "ChildNumber":
                        // The inline editor calls back after editing. A warning appears only when
                        // validation is on and the result equals DisableString. The callback then
                        // runs afterFieldClick and refreshes navigation tree nodes through
                        // RefreshWord1006.
                        wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, null, (vl, pj) =>
                        {
                            if (vl.IsValidate && vl.PassValidate == Constants.DisableString)
                            {
                                MessageBoxService.ShowWithTrim(vl.ValidateMessage);
                            }
                            afterFieldClick();
                            PubHelper.RefreshNavigationTreeNode<BidderFileInfo, WordEditVmBuss_Pelterix>((vmBuss, fileInfo) =>
                            {
                                vmBuss.RefreshWord1006(fileInfo);
                            });

                        }));
                        return false;
                    case "ComboBoxFill":
                        // This callback matches the ComboBox one, except that it first refreshes
                        // the current file's combo-box content controls.
                        wordEditView.ShowEditElement(FieldEditElementType.ComboBoxFill, new WordEditorViewModel(validate, info, null, (vl, pj) =>
                        {
                            if (vl.IsValidate && vl.PassValidate == Constants.DisableString)
                            {
                                MessageBoxService.ShowWithTrim(vl.ValidateMessage);
                            }
                            wordEditView.RefreshCurrentFileComboxContentControl();
                            afterFieldClick();
                            PubHelper.RefreshNavigationTreeNode<BidderFileInfo, WordEditVmBuss_Pelterix>((vmBuss, fileInfo) =>
                            {
                                vmBuss.RefreshWord1006(fileInfo);
                            });
                        }));
                        return false;
                    case "date":
                    case "DateChinese":
                        // Both date types open the ChildNumber editor element, with the same
                        // callback as ComboBoxFill.
                        wordEditView.ShowEditElement(FieldEditElementType.ChildNumber, new WordEditorViewModel(validate, info, null, (vl, pj) =>
                        {
                            if (vl.IsValidate && vl.PassValidate == Constants.DisableString)
                            {
                                MessageBoxService.ShowWithTrim(vl.ValidateMessage);
                            }
                            wordEditView.RefreshCurrentFileComboxContentControl();
                            afterFieldClick();
                            PubHelper.RefreshNavigationTreeNode<BidderFileInfo, WordEditVmBuss_Pelterix>((vmBuss, fileInfo) =>
                            {
                                vmBuss.RefreshWord1006(fileInfo);
                            });
                        }));
                        return false;
                    case "ProjectInfo":
                        // The entry is looked up again with the same predicate as info, and a
                        // missing entry ends the click. The dialog edits a one-item list built
                        // from that entry.
                        var pInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.FieldValidateTag == validate.ValidateTag);
                        if (pInfo == null) return false;
                        var pnList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                        pnList.Add(pInfo);

                        var pNameNumberVm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                        pNameNumberVm.Init(pInfo.Name, pnList);
                        // Confirmation triggers the same rebuild and Word-only redraw as the
                        // TypeLinkId path. The method still returns false either way.
                        if (WindowManager.ShowDialog(pNameNumberVm) == true)
                        {
                            PrepareWordFieldText(prjFileInfo, null);
                            if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                            {
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache,
                                    StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null,
                                    StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            }
                        }
                        return false;
                    default:
                        // Checkbox fields take one of two paths. A field code that contains the
                        // multi-select symbol is toggled in place without any editor. Any other
                        // checkbox field opens the inline CheckBox editor.
                        if (validate.IsCheckBox == Constants.EnableString)
                        {
                            if (fieldCode.Contains(Constants.MULTI_SEL_SYMBOL))
                            {
                                var content = string.Empty;
                                // The field code is read as "group-option". values[0] names the
                                // group and values[1], when present, names the option that was
                                // clicked.
                                string[] values = fieldCode.Split(new char[] { '-' });
                                var isSetCheckBoxChecked = false;
                                var resultDict = new Dictionary<string, string>();
                                // These two branches only run when the group is the field's own
                                // WordFieldName. In them, the field is a two-state box whose value
                                // flips between TRUE and FALSE.
                                if (values[0] == validate.WordFieldName)
                                {
                                    if (values.Length == 1 || values[1] == Constants.TRUE)
                                    {
                                        // A bare code or a TRUE option is checked when the value
                                        // is TRUE. Example: a value of TRUE becomes FALSE, so the
                                        // mark written becomes WORD_UNCHECK.
                                        info.Value = info.Value == Constants.TRUE ? Constants.FALSE : Constants.TRUE;
                                        resultDict.AddOrUpdate(fieldRangeText.Trim(),
                                            info.Value == Constants.TRUE
                                                ? Constants.WORD_CHECK
                                                : Constants.WORD_UNCHECK);
                                        // When the key is already cached, the update lambda stores
                                        // the same mark as the one written into resultDict.
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(),
                                            info.Value == Constants.TRUE
                                                ? Constants.WORD_CHECK
                                                : Constants.WORD_UNCHECK, (a, b) =>
                                                    info.Value == Constants.TRUE
                                                        ? Constants.WORD_CHECK
                                                        : Constants.WORD_UNCHECK);
                                        isSetCheckBoxChecked = true;
                                    }
                                    else if (values[1] == Constants.FALSE)
                                    {
                                        // The FALSE option is the mirror image and shows checked
                                        // when the value is FALSE. Example: a value of FALSE
                                        // becomes TRUE, so WORD_UNCHECK is written.
                                        info.Value = info.Value == Constants.FALSE ? Constants.TRUE : Constants.FALSE;
                                        resultDict.AddOrUpdate(fieldRangeText.Trim(),
                                            info.Value == Constants.FALSE
                                                ? Constants.WORD_CHECK
                                                : Constants.WORD_UNCHECK);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(),
                                            info.Value == Constants.FALSE
                                                ? Constants.WORD_CHECK
                                                : Constants.WORD_UNCHECK, (a, b) =>
                                                    info.Value == Constants.FALSE
                                                        ? Constants.WORD_CHECK
                                                        : Constants.WORD_UNCHECK);
                                        isSetCheckBoxChecked = true;
                                    }
                                }

                                // In radio-style groups, where no toggle happened, clicking the
                                // selected option clears it and clicking another option selects
                                // it. Example: with a value of "2", clicking "Q-2" gives "" and
                                // clicking "Q-3" gives "3".
                                if (values.Length > 1)
                                {
                                    if (!isSetCheckBoxChecked)
                                    {
                                        info.Value = info.Value != values[1] ? values[1] : "";
                                    }
                                    // Every range text in the document is revisited. The clicked
                                    // box is skipped if it was already toggled above. The bare
                                    // group name receives the raw value in the text cache. Sibling
                                    // options get a check mark when their suffix equals the new
                                    // value and an uncheck mark otherwise.
                                    foreach (var value in allFieldRangeText)
                                    {
                                        if (isSetCheckBoxChecked && value == fieldCode)
                                        {
                                            continue;
                                        }
                                        if (value == fieldCode.Split('-')[0])
                                        {
                                            resultDict.AddOrUpdate(value, info.Value);
                                            StaticObj.WordTextFieldValueCache.AddOrUpdate(value, info.Value,
                                                (k, vl) => info.Value);
                                            continue;
                                        }
                                        // A range text without '-' that equals the group name was
                                        // already caught by the branch above, so any text reaching
                                        // this branch has a second part after the split.
                                        if (value.Split('-')[0] == values[0])
                                        {
                                            if (value.Split('-')[1] == info.Value)
                                            {
                                                content = Constants.WORD_CHECK;
                                            }
                                            else
                                            {
                                                content = Constants.WORD_UNCHECK;
                                            }
                                            resultDict.AddOrUpdate(value, content);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(value, content, (a, b) => content);
                                            continue;
                                        }
                                    }
                                }

                                // CommandName may list several command names separated by '|'.
                                // Each one is invoked through Caliburn.Micro on prjInfoTextVm with
                                // the info Id and true. CommandInfoChanged then receives
                                // resultDict before the single document write below.
                                if (!string.IsNullOrEmpty(validate.CommandName))
                                {
                                    var commandNames = validate.CommandName.Split('|');
                                    foreach (var commandName in commandNames)
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, commandName, null, null, null, new object[] { info.Id, true });
                                    }

                                    CommandInfoChanged(prjFileInfo, validate.WordFieldName, resultDict);
                                }

                                // Link-dependent changes are added to the same resultDict, keyed
                                // by the group and the clicked option.
                                LinkValueChanged(prjFileInfo, values[0], values[1], resultDict);

                                // All check marks and texts collected during this click are
                                // written to the document in one call.
                                wordEditView.UpdateWordFieldText(prjFileInfo, resultDict);

                                return true;
                            }
                            // The select-list entry is matched by CommandSource and may be null.
                            // It is handed to the CheckBox editor together with the validation and
                            // project info entries.
                            var commandSource = prjFileInfo.SelectList.FirstOrDefault(x => x.CommandSource == validate.CommandSource);
                            wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, commandSource, (vl, pj) =>
                            {
                                if (vl.IsValidate && vl.PassValidate == Constants.DisableString)
                                {
                                    MessageBoxService.ShowWithTrim(vl.ValidateMessage);
                                }

                                afterFieldClick();
                                PubHelper.RefreshNavigationTreeNode<BidderFileInfo, WordEditVmBuss_Pelterix>((vmBuss, fileInfo) =>
                            {
                                vmBuss.RefreshWord1006(fileInfo);
                            });
                            }));
                            return false;
                        }
                        // Types not named above, and not flagged as checkboxes, also open the
                        // CheckBox editor, with the same callback as the checkbox branch.
                        var selectInfo = prjFileInfo.SelectList.FirstOrDefault(x => x.CommandSource == validate.CommandSource);
                        wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, selectInfo, (vl, pj) =>
                        {
                            if (vl.IsValidate && vl.PassValidate == Constants.DisableString)
                            {
                                MessageBoxService.ShowWithTrim(vl.ValidateMessage);
                            }

                            afterFieldClick();
                            PubHelper.RefreshNavigationTreeNode<BidderFileInfo, WordEditVmBuss_Pelterix>((vmBuss, fileInfo) =>
                            {
                                vmBuss.RefreshWord1006(fileInfo);
                            });
                        }));
                        return false;
                }
            }

            return false;
        }
        /// <summary>
        /// A field with no LinkID is always editable. Otherwise it is editable only when some
        /// validation entry tagged with that LinkID has a project info value that LinkValue
        /// contains as a substring. Example: LinkValue "1|2" with a value of "2" passes. When no
        /// entry matches, the field is not editable.
        /// </summary>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            // 是否可以修改;
            if (!string.IsNullOrEmpty(validate.LinkID))
            {

                foreach (var validateInfoLink in prjFileInfo.ValidateList.Where(x => x.ValidateTag == validate.LinkID).ToList())
                {
                    var fieldValidateInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.FieldValidateTag == validateInfoLink.ValidateTag);

                    if (fieldValidateInfo != null && !string.IsNullOrEmpty(fieldValidateInfo.Value) && validate.LinkValue.Contains(fieldValidateInfo.Value))
                    {
                        return true;
                    }
                }
                return false;
            }

            return true;
        }

        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            // The extension suffix is stripped first, and then everything from the split code
            // onward, so only the part before each marker remains. Example: a name of the form "T"
            // plus the suffix plus "x" becomes "T".
            if (bookMarkName.Contains(Constants.WORDTABLEBOOKMARKEXTENDSUBFIX))
            {
                bookMarkName = bookMarkName.Split(new string[] { Constants.WORDTABLEBOOKMARKEXTENDSUBFIX }, StringSplitOptions.None)[0];
            }

            bookMarkName = bookMarkName.Contains(Constants.TABLEBOOKMARKSPLITCODE) ? bookMarkName.Split(new string[] { Constants.TABLEBOOKMARKSPLITCODE }, StringSplitOptions.None)[0] : bookMarkName;

            // The lookup tries Caption first, then SubMarkName, then MarkName, and the first match
            // wins. The entry may still be null for the attachments bookmark, which does not need
            // it.
            var tableValidateInfo = prjFileInfo.TableValidateList.FirstOrDefault(x => x.Caption == bookMarkName);

            if (tableValidateInfo == null)
            {
                tableValidateInfo = prjFileInfo.TableValidateList.FirstOrDefault(x => x.SubMarkName == bookMarkName);
            }

            if (tableValidateInfo == null)
            {
                tableValidateInfo = prjFileInfo.TableValidateList.FirstOrDefault(x => x.MarkName == bookMarkName);
            }

            // The table dialog and its edit info are created before the switch, even though the
            // attachments branch uses neither.
            var projNameNumberVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
            var projEditInfo = prjFileInfo.GetEditInfo();

            bool? dialogResult;
            switch (bookMarkName)
            {
                case Constants.ATTACHMENTSCONSTFIELD:
                    // The attachments bookmark opens an upload dialog chosen by the template file
                    // type. It skips the table validation checks.
                    var tableEditVm = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                    dialogResult = WindowManager.ShowDialog(tableEditVm);
                    break;
                case Constants.INDEXTOCONSTFIELD:
                case "基本信息":
                    // The index bookmark and the basic-info bookmark both open the basic-info
                    // section by the entry's PId. They need a resolved entry that is not marked
                    // unwritable.
                    if (tableValidateInfo == null || tableValidateInfo.IsEnabled == Constants.ValidateEnablecUnwritableString)
                        return false;

                    projNameNumberVm.Init(projEditInfo, "基本信息", tableValidateInfo.PId);

                    dialogResult = WindowManager.ShowDialog(projNameNumberVm);
                    break;
                default:
                    if (tableValidateInfo == null || tableValidateInfo.IsEnabled == Constants.ValidateEnablecUnwritableString)
                        return false;
                    // Every other table opens with its entry's name, PId and Id, under the same
                    // entry and unwritable checks.
                    projNameNumberVm.Init(projEditInfo, tableValidateInfo.Name, tableValidateInfo.PId, tableValidateInfo.Id);

                    dialogResult = WindowManager.ShowDialog(projNameNumberVm);
                    break;
            }

            // Edit info is reloaded only on an explicit confirmation, never after cancel or close.
            if (dialogResult == true)
            {
                wordEditView.ReloadEditInfo(false);
            }

            // A null dialog result counts as not confirmed, so the method returns false.
            return dialogResult == true;
        }

    }
}
