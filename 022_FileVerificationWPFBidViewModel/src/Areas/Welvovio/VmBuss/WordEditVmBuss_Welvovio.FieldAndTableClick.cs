/*
 * Handles clicks on Word fields and table bookmarks in a bid document editor and chooses which
 * editor opens and how the document and shared caches change. FieldClick maps the clicked field
 * code to a validation rule and a project info entry. It drops disabled, hidden or link-blocked
 * fields, partly through IsFieldCanEdit, and then branches on the rule type: it opens a modal
 * dialog, shows an inline editor, or toggles checkbox values directly. Edits reach the document
 * through wordEditView and are mirrored into the static caches on StaticObj, which later
 * whole-document refreshes read from. TableClick trims a bookmark name, finds its table rule,
 * opens an upload or table dialog, and reloads edit info when the dialog is accepted.
 */
using System.Collections.Generic;
using System.Linq;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Buss;
using FileVerification.WPF.Bid.ViewModel.Word;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System.Runtime.CompilerServices;
namespace FileVerification.WPF.Bid.ViewModel.Areas.Welvovio.VmBuss
{
    public partial class WordEditVmBuss_Welvovio : ViewModelBase.Buss.WordeEditVmBussBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The cast gives null when T is not ProjectInfoTextViewModel; the result is only used
            // as the target of the command invocations in the checkbox branch.
            var prjInfoTextVm = (object)prjInfoTextVmT as ProjectInfoTextViewModel;
            if (string.IsNullOrEmpty(fieldCode))
                return false;

            // Because && binds tighter than ||, the consortium test is one group: the field must
            // be a consortium field, consortium must be accepted, and at least one consortium
            // entry must already have a value. Matching fields open the whole tables dialog
            // instead of a per-field editor, and the method returns true without consulting the
            // validate list.
            if (BaseEnv.BidderInfoFields.Contains(fieldCode)
                || prjFileInfo.IsAcceptConsortium && BaseEnv.LhtInfoFields.Contains(fieldCode)
                   && prjFileInfo.ProjectInfoList.Any(p => BaseEnv.LhtInfoFields.Contains(p.WordFieldName) && !string.IsNullOrEmpty(p.Value)))
            {
                var tablesVm = ViewModelBase.ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                var editInfo = prjFileInfo.GetEditInfo(true);
                tablesVm.Init(editInfo, ProtectedStrings.Get(11090), ProtectedStrings.Get(3834), "", 1);
                WindowManager.ShowDialog(tablesVm);
                return true;
            }

            // The normalized code is used for rule lookups, while the raw fieldCode is kept for
            // the dash split and the editors below.
            var code = FormatHelper.GetSourceFieldCode(fieldCode);
            var validate = prjFileInfo.ValidateList.FirstOrDefault(v => v.WordFieldName == code);
            if (validate == null)
                return false;

            // info may be null here; only the text-dialog branch checks it explicitly.
            var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == validate.WordFieldName);
            if (validate.IsEnabled == ProtectedStrings.Get(4224))
                return false;

            // A hidden field with a link is blocked with a warning when its linked entry has a
            // value that matches LinkValue neither exactly nor as one item of a comma- or
            // pipe-separated list on either side. For example, a linked value of "A,B" with
            // LinkValue "B" passes. A hidden field with no link but with an XmlNodePath is
            // rejected silently, and a hidden field with neither falls through.
            if (info != null && info.IsHide)
            {
                if (!string.IsNullOrEmpty(info.LinkID))
                {
                    var linkInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == info.LinkID);
                    if (linkInfo != null && !string.IsNullOrEmpty(linkInfo.Value) && linkInfo.Value != validate.LinkValue
                        && !linkInfo.Value.Split(',', '|').Contains(validate.LinkValue)
                        && !validate.LinkValue.Split(',', '|').Contains(linkInfo.Value))
                    {
                        MessageBoxService.Warning(ProtectedStrings.Get(26498) + linkInfo.Name + ProtectedStrings.Get(26520));
                        return false;
                    }
                }
                else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                {
                    return false;
                }
            }

            // This adds the rule's own link condition on top of the hidden-field check above.
            if (!IsFieldCanEdit(prjFileInfo, code, validate))
                return false;

            string type = validate.Type;
            if (type == ProtectedStrings.Get(26528))
            {
                if (info == null) return false;
                var textEditVm = ViewModelBase.ViewModelExtensions.GetVM<WordTextEditViewModel>(true);
                textEditVm.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                // Nothing is written unless the dialog returns true. An empty value is replaced by
                // the per-field placeholder from WordTextFieldEmptyValueCache, keyed by
                // WordFieldName. The value is then cached under the range text so that a later
                // full refresh reproduces it.
                if (WindowManager.ShowDialog(textEditVm) == true)
                {
                    string wordValue = string.IsNullOrEmpty(info.Value)
                        ? Caliburn.Micro.ExtensionMethods.GetValueOrDefault(StaticObj.WordTextFieldEmptyValueCache, info.WordFieldName)
                        : info.Value;
                    wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (k, v) => wordValue);
                    afterFieldClick();
                }
                return false;
            }
            if (type == ProtectedStrings.Get(26544) || type == ProtectedStrings.Get(26554))
            {
                // The callback runs when the inline editor commits and writes info.Value back to
                // the clicked range; the date branch below writes p.Value instead.
                wordEditView.ShowEditElement(FieldEditElementType.TextBox, new WordEditorViewModel(validate, info, null, (v, p) =>
                {
                    wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, info.Value);
                    afterFieldClick();
                }));
                return false;
            }
            if (type == ProtectedStrings.Get(13332))
            {
                wordEditView.ShowEditElement(FieldEditElementType.DateTime, new WordEditorViewModel(validate, info, null, (v, p) =>
                {
                    wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, p.Value);
                    afterFieldClick();
                }));
                return false;
            }
            if (type == ProtectedStrings.Get(11140) || type == ProtectedStrings.Get(22834))
            {
                wordEditView.ShowEditElement(FieldEditElementType.Number, new WordEditorViewModel(validate, info, null, (v, p) =>
                {
                    wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, info.Value);
                    afterFieldClick();
                }));
                return false;
            }
            // The project number dialog edits a collection that holds only this one entry.
            if (type == ProtectedStrings.Get(25702))
            {
                var projectInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == validate.WordFieldName);
                var projectInfos = new ThreadSafeObservableCollection<ProjectNumberInfo> { projectInfo };
                var projectInfoVm = ViewModelBase.ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                projectInfoVm.Init(projectInfo.Name, projectInfos);
                if (WindowManager.ShowDialog(projectInfoVm) == true)
                {
                    // After acceptance the field text is prepared again, and the whole document is
                    // refreshed from every cache only when BaseDir joined with currentDocUrl is a
                    // Word file.
                    PrepareWordFieldText(prjFileInfo, (List<string>)null);
                    if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                    {
                        wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, (List<WordDataTable>)null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                    }
                }
                return false;
            }

            // For checkbox rules, a field code without the marker string gets a combo editor; a
            // code with the marker is toggled in place.
            if (validate.IsCheckBox == ProtectedStrings.Get(8306))
            {
                if (!fieldCode.Contains(ProtectedStrings.Get(16108)))
                {
                    var checkSelect = prjFileInfo.SelectList.FirstOrDefault(s => s.WordFieldName == validate.WordFieldName);
                    wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, checkSelect, (v, p) =>
                    {
                        wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, info.Value);
                        afterFieldClick();
                    }));
                    return false;
                }

                string content = string.Empty;
                // values[0] is the field name and values[1], when present, is the option that this
                // particular range stands for.
                string[] values = fieldCode.Split('-');
                bool isSwitched = false;
                var changedFields = new Dictionary<string, string>();
                // A code with no option always takes the first branch. A code whose option equals
                // one of the two protected values flips info.Value between those two values, marks
                // the clicked range checked or unchecked, and sets isSwitched so the loop below
                // skips it.
                if (values[0] == validate.WordFieldName && (values.Length == 1 || values[1] == ProtectedStrings.Get(2970)))
                {
                    info.Value = info.Value == ProtectedStrings.Get(2970) ? ProtectedStrings.Get(2976) : ProtectedStrings.Get(2970);
                    Helper.AddOrUpdate(changedFields, fieldRangeText.Trim(), info.Value == ProtectedStrings.Get(2970) ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == ProtectedStrings.Get(2970) ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                        (k, v) => info.Value == ProtectedStrings.Get(2970) ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                    isSwitched = true;
                }
                else if (values[0] == validate.WordFieldName && (values.Length == 1 || values[1] == ProtectedStrings.Get(2976)))
                {
                    info.Value = info.Value == ProtectedStrings.Get(2976) ? ProtectedStrings.Get(2970) : ProtectedStrings.Get(2976);
                    Helper.AddOrUpdate(changedFields, fieldRangeText.Trim(), info.Value == ProtectedStrings.Get(2976) ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == ProtectedStrings.Get(2976) ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                        (k, v) => info.Value == ProtectedStrings.Get(2976) ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                    isSwitched = true;
                }

                // For a multi-option code that was not switched, info.Value becomes the clicked
                // option, or becomes empty if that option was already selected. Every range of the
                // same field is then restamped. For example, with ranges "Pay", "Pay-Cash" and
                // "Pay-Card", clicking "Pay-Card" while the value is "Cash" sets "Card": the plain
                // "Pay" range shows "Card", "Pay-Cash" becomes unchecked and "Pay-Card" becomes
                // checked.
                if (values.Length > 1)
                {
                    if (!isSwitched)
                    {
                        if (info.Value != values[1])
                            info.Value = values[1];
                        else
                            info.Value = "";
                    }
                    foreach (string rangeText in allFieldRangeText)
                    {
                        if (!isSwitched || rangeText != fieldCode)
                        {
                            // The bare field-name range receives the text value; each dashed range
                            // of the same field receives a check or uncheck mark, depending on
                            // whether its option equals the new value.
                            if (rangeText == fieldCode.Split('-')[0])
                            {
                                Helper.AddOrUpdate(changedFields, rangeText, info.Value);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(rangeText, info.Value, (k, v) => info.Value);
                            }
                            else if (rangeText.Split('-')[0] == values[0])
                            {
                                if (rangeText.Split('-')[1] == info.Value)
                                    content = Constants.WORD_CHECK;
                                else
                                    content = Constants.WORD_UNCHECK;
                                Helper.AddOrUpdate(changedFields, rangeText, content);
                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(rangeText, content, (k, v) => content);
                            }
                        }
                    }
                }

                // CommandName may hold several pipe-separated names, and each one is invoked on
                // the project info view model with the entry id and true.
                if (!string.IsNullOrEmpty(validate.CommandName))
                {
                    foreach (string commandName in validate.CommandName.Split('|'))
                    {
                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, commandName, null, null, null, new object[] { info.Id, true });
                    }
                }
                // LinkValueChanged receives the clicked option, or the current value when there is
                // no option, together with the changes collected so far; all changes are then
                // written to the document in one batch.
                LinkValueChanged(prjFileInfo, values[0], values.Length > 1 ? values[1] : info.Value, changedFields);
                wordEditView.UpdateWordFieldText(prjFileInfo, changedFields);
                return true;
            }

            // Any other type falls back to a combo editor built from the field's select list, and
            // the committed p.Value is written to the range.
            var select = prjFileInfo.SelectList.FirstOrDefault(s => s.WordFieldName == validate.WordFieldName);
            wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, select, (v, p) =>
            {
                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, p.Value);
                afterFieldClick();
            }));
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            // A rule without LinkID is always editable. A linked rule is editable only if some
            // rule whose Id equals LinkID has a project entry with a non-empty value found in
            // LinkValue. That test is a substring match, so "A" matches both "A,B" and "AB". If no
            // such rule exists, the result is false.
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                foreach (var validateInfoLink in prjFileInfo.ValidateList.Where(v => v.Id == validate.LinkID).ToList())
                {
                    var linkInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == validateInfoLink.WordFieldName);
                    if (linkInfo != null && !string.IsNullOrEmpty(linkInfo.Value) && validate.LinkValue.Contains(linkInfo.Value))
                        return true;
                }
                return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            // The bookmark name is cut at fixed marker strings so that it matches the name, id or
            // parent id stored on table rules.
            if (bookMarkName.Contains(ProtectedStrings.Get(26572)))
                bookMarkName = bookMarkName.Split(new[] { ProtectedStrings.Get(9442) }, System.StringSplitOptions.None)[0];
            bookMarkName = bookMarkName.Contains(ProtectedStrings.Get(26608))
                ? bookMarkName.Split(new[] { ProtectedStrings.Get(26608) }, System.StringSplitOptions.None)[0]
                : bookMarkName;

            // The lookup tries Name first, then Id, then PId, and the first match wins.
            var tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName);
            if (tableValidate == null)
                tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Id == bookMarkName);
            if (tableValidate == null)
                tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.PId == bookMarkName);

            // The table view model and edit info are created before the branch, even when the
            // upload dialog is the one shown.
            var tablesVm = ViewModelBase.ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
            var editInfo = prjFileInfo.GetEditInfo(true);
            bool? result;
            string name = bookMarkName;
            // This special bookmark opens the attachment upload dialog for the template file type
            // and needs no table rule.
            if (name == ProtectedStrings.Get(26616))
            {
                var uploadVm = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                result = WindowManager.ShowDialog(uploadVm);
            }
            else if (name == ProtectedStrings.Get(11514) || name == ProtectedStrings.Get(11090))
            {
                if (tableValidate == null || tableValidate.IsEnabled == ProtectedStrings.Get(4224))
                    return false;
                // The two shared bookmark names open the tables dialog with a fixed title, the
                // rule's parent id, an empty id and a final argument of 1; other tables pass their
                // own name, parent id and id with 0.
                tablesVm.Init(editInfo, ProtectedStrings.Get(11090), tableValidate.PId, "", 1);
                result = WindowManager.ShowDialog(tablesVm);
            }
            else
            {
                // A missing or disabled table rule returns false before any dialog is shown.
                if (tableValidate == null || tableValidate.IsEnabled == ProtectedStrings.Get(4224))
                    return false;
                tablesVm.Init(editInfo, tableValidate.Name, tableValidate.PId, tableValidate.Id, 0);
                result = WindowManager.ShowDialog(tablesVm);
            }

            // Edit info is reloaded only when the dialog is accepted; a null or false dialog
            // result returns false.
            if (result == true)
                wordEditView.ReloadEditInfo(false);
            return result.GetValueOrDefault();
        }
    }
}
