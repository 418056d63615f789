/*
 * Routes clicks on fields and tables in an open Word document to the matching edit UI for a bid
 * file. FieldClick resolves the clicked field code to a validation rule and a project value in the
 * BidderFileInfo. It applies hide, link and enabled checks, using IsFieldCanEdit as the link gate.
 * It then opens a modal dialog, shows a side editor whose save callback rewrites the Word field,
 * or toggles check boxes in place. Changes reach the document through the
 * IWordEditViewModelService and are mirrored into the shared StaticObj caches that full redraws
 * are given, while TableClick maps a bookmark name to a table rule or a fixed dialog and reloads
 * the edit info after confirmation.
 */
using Caliburn.Micro;
using FileVerification.Business;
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
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static FileVerification.WPF.ViewModelBase.ViewModelExtensions;

namespace FileVerification.WPF.Bid.ViewModel.Areas.TalnoVia.VmBuss
{
    public partial class WordEditVmBuss_TalnoVia : WordeEditVmBussBase
    { /// <summary>
      /// 点击字段
      /// </summary>
      /// <param name="prjFileInfo"></param>
      /// <param name="fieldCode">格式：字段标识,排序标识</param>
      /// <param name="currentDocUrl"></param>
      /// <param name="prjInfoTextVmT"></param>
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText,List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT,
            IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // Null when T is another type; the text-area save callback checks for this before
            // following FieldLink.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            if (string.IsNullOrEmpty(fieldCode)) { return false; }
            // The rule lookup below matches on this source code, while the bidder-info check,
            // IsFieldCanEdit and the check-box parsing use the raw fieldCode.
            var code = fieldCode.GetSourceFieldCode();
            // Bidder-info fields are edited as a whole in the bidder information table instead of
            // one by one. Consortium-info fields go there too, but only when the project accepts
            // consortia and holds at least one consortium entry.
            if (BaseEnv.BidderInfoFields.Contains(fieldCode) || (prjFileInfo.IsAcceptConsortium && BaseEnv.LhtInfoFields.Contains(fieldCode)
                && prjFileInfo.ProjectInfoList.Any(d => d.IsLhInfo)))
            {
                var vm = GetVM<WordTablesViewModel>(false);
                ProjectEditInfo projectEditInfo = prjFileInfo.GetEditInfo();
                vm.Init(projectEditInfo, "投标人基本信息一览表", "投标人基本信息一览表");
                base.WindowManager.ShowDialog(vm);
                // Returns true whatever the dialog result was.
                return true;
            }
            // Takes the first rule that passes the consortium filter and is bound to this Word
            // field name; without one the click does nothing.
            var validate = prjFileInfo.ValidateList.FirstOrDefault(d => d.Filter(prjFileInfo.IsAcceptConsortium) && d.WordFieldName == code);
            if (validate == null) { return false; }
            // Value entry for the rule; it may be null, which the text-box branch rejects
            // explicitly.
            var info = prjFileInfo.ProjectInfoList.FirstOrDefault(d => d.IdCode == validate.Id);
            if (validate.IsEnabled == "NO") { return false; }
            // A hidden value may be edited only when the field it depends on allows it.
            if (info != null && info.IsHide)
            {
                if (!string.IsNullOrEmpty(info.LinkID))
                {
                    var linkInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(d => d.IdCode == info.LinkID);
                    // Blocks when the linked field has a value that matches LinkValue neither
                    // exactly nor as one of the ',' or '|' separated items on either side. For
                    // example, LinkValue "A,B" with linked value "B" passes, while linked value
                    // "C" is blocked with a warning listing "A或B". An empty or missing linked
                    // value does not block here.
                    if (linkInfo != null && !string.IsNullOrEmpty(linkInfo.Value) && linkInfo.Value != validate.LinkValue
                        && !linkInfo.Value.Split(',', '|').Contains(validate.LinkValue) && !validate.LinkValue.Split(',', '|').Contains(linkInfo.Value))
                    {
                        var linkValues = string.Join("或", validate.LinkValue.Split(',', '|').Where(d => !string.IsNullOrEmpty(d)));
                        base.MessageBoxService.Warning("请先填写【" + linkInfo.Name + "】为【" + linkValues + "】后再修改该项");
                        return false;
                    }
                }
                else
                {
                    // A hidden field with no link but with an XML node path cannot be edited from
                    // the document.
                    if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        return false;
                    }
                }
            }
            // Applied to every field, hidden or not, once the hidden-field test has passed.
            if (!this.IsFieldCanEdit(prjFileInfo, fieldCode, validate))
            {
                return false;
            }
            // A type link turns the click into a grouped edit. Every value whose NumIndex, as
            // text, equals TypeLinkId is listed in one dialog, and the field Type is not
            // consulted.
            if (!string.IsNullOrEmpty(validate.TypeLinkId))
            {
                var infoList = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjFileInfo.ProjectInfoList.Where(d => d.NumIndex.ToString() == validate.TypeLinkId).ToList());
                var vm = GetNewVM<WordProjectInfoViewModel>(true);
                vm.Init(validate.Name, infoList);
                var result = base.WindowManager.ShowDialog(vm);
                if (result == true)
                {
                    // After confirmation the field texts are rebuilt, then the whole document is
                    // redrawn from the shared caches, but only when the current file is a Word
                    // file.
                    PrepareWordFieldText(prjFileInfo, null);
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
                case BidderValidateTypeConstants.TYPE_TEXTBOX:
                    {
                        if (info == null) return false;
                        var vm = GetVM<WordTextEditViewModel>(true);
                        vm.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                        var result = base.WindowManager.ShowDialog(vm);
                        if (result == true)
                        {
                            // An empty value is replaced by the field's placeholder from the
                            // empty-value cache, looked up by Word field name.
                            string wordValue = !string.IsNullOrEmpty(info.Value) ? info.Value : StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName);
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                            // The value cache is keyed by the clicked range text, not by the field
                            // name.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (k, v) => wordValue);
                            afterFieldClick();
                        }
                        // Returns false even after a confirmed edit; follow-up work runs through
                        // afterFieldClick instead.
                        return false;
                    }
                case BidderValidateTypeConstants.TYPE_TEXTBOX_ADDRESS:
                case BidderValidateTypeConstants.TYPE_TEXTAREA:
                    // Address and text-area fields open a side editor. Its callback runs on save
                    // and writes the value into the Word field. When the rule names a FieldLink,
                    // it then reruns link handling with the linked field's current value.
                    wordEditView.ShowEditElement(FieldEditElementType.Word, new WordEditorViewModel(validate, info, null, (validate1, info1) =>
                    {
                        this.UpdateTextAreaFieldWord(validate1, info1.Value);
                        if (!string.IsNullOrEmpty(validate1.FieldLink) && prjInfoTextVm != null)
                        {
                            // FieldLink holds the Id of another rule; that rule's value entry is
                            // then found by Word field name, not by IdCode.
                            var linkValidate = prjFileInfo.ValidateList.FirstOrDefault(d => d.Id == validate1.FieldLink);
                            if (linkValidate != null && prjFileInfo.ProjectInfoList != null)
                            {
                                var linkInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(d => d.WordFieldName == linkValidate.WordFieldName);
                                if (linkInfo != null)
                                {
                                    LinkValueChanged(prjFileInfo, linkInfo.WordFieldName, linkInfo.Value, new Dictionary<string, string>());
                                }
                            }
                        }
                    }));
                    break;
                // File and image fields use the same save callback as text areas and differ only
                // in the editor element shown.
                case BidderValidateTypeConstants.TYPE_FILE_MULTI:
                    wordEditView.ShowEditElement(FieldEditElementType.File, new WordEditorViewModel(validate, info, null, (validate1, info1) =>
                    {
                        this.UpdateTextAreaFieldWord(validate1, info1.Value);
                    }));
                    break;
                case BidderValidateTypeConstants.TYPE_FILE_SINGLE:
                case BidderValidateTypeConstants.TYPE_IMAGE:
                    wordEditView.ShowEditElement(FieldEditElementType.Image, new WordEditorViewModel(validate, info, null, (validate1, info1) =>
                    {
                        this.UpdateTextAreaFieldWord(validate1, info1.Value);
                    }));
                    break;
                // A Word table field edits its single value entry in a dialog and redraws the
                // document on confirmation, like the type-link path. Unlike that path, it ends at
                // break and returns false.
                case BidderValidateTypeConstants.TYPE_WORD_TABLE:
                    // Same lookup as info above.
                    var infoTable = prjFileInfo.ProjectInfoList.FirstOrDefault(d => d.IdCode == validate.Id);
                    var infoList1 = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                    infoList1.Add(infoTable);
                    var vm1 = GetNewVM<WordProjectInfoViewModel>(true);
                    vm1.Init(infoTable.Name, infoList1);
                    var result1 = base.WindowManager.ShowDialog(vm1);
                    if (result1 == true)
                    {
                        PrepareWordFieldText(prjFileInfo, null);
                        if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                        {
                            wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                        }
                    }
                    break;
                default:
                    if (validate.IsCheckBox == "YES")
                    {
                        // A code without '-' names the field itself rather than one option box.
                        // The options are then offered in a combo editor built from the select
                        // list whose Code equals the rule Type.
                        if (!fieldCode.Contains("-"))
                        {
                            var select2 = prjFileInfo.SelectList.FirstOrDefault(d => d.Code == validate.Type);
                            wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, select2,
                                (validate1, info1) =>
                                {
                                    this.UpdateCheckBoxWord(validate1, info1.Value, fieldRangeText);
                                }));
                            return false;
                        }
                        var content = string.Empty;
                        // values[0] is the field name and values[1] the option the clicked box
                        // stands for, e.g. "X-YES".
                        var values = fieldCode.Split('-');
                        bool isSet = false;
                        Dictionary<string, string> dict = new Dictionary<string, string>();
                        if (values[0] == validate.WordFieldName)
                        {
                            // A NO box toggles the value between YES and NO; anything other than
                            // "NO" becomes "NO". The box is then checked exactly when the value is
                            // "NO": clicking "X-NO" with value "YES" sets "NO" and checks it, and
                            // clicking again sets "YES" and unchecks it.
                            if (values.Length == 1 || values[1] == "NO")
                            {
                                info.Value = (info.Value == "NO" ? "YES" : "NO");
                                dict.AddOrUpdate(fieldRangeText.Trim(), info.Value == "NO" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "NO" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (k, v) => info.Value == "NO" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                isSet = true;
                            }
                        }
                        if (!isSet)
                        {
                            // Mirror case for a YES box: it is checked exactly when the value ends
                            // as "YES".
                            if (values[0] == validate.WordFieldName)
                            {
                                if (values.Length == 1 || values[1] == "YES")
                                {
                                    info.Value = (info.Value == "YES" ? "NO" : "YES");
                                    dict.AddOrUpdate(fieldRangeText.Trim(), info.Value == "YES" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "YES" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (k, v) => info.Value == "YES" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    isSet = true;
                                }
                            }
                        }
                        // Always true here, since fieldCode contains '-'.
                        if (values.Length > 1)
                        {
                            // Other options act as radio buttons: clicking a new option selects
                            // it, and clicking the selected one clears the value to empty. With
                            // boxes "X-A" and "X-B" and value "A", clicking "X-B" sets "B";
                            // clicking "X-B" again sets "".
                            if (!isSet)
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
                            //修改其他单选框
                            foreach (var item in allFieldRangeText)
                            {
                                // For YES/NO boxes the clicked box was already written above and
                                // is skipped.
                                if (isSet)
                                {
                                    if (item == fieldCode)
                                    {
                                        continue;
                                    }
                                }
                                // A range named only by the field name shows the value as text, so
                                // it goes to the text cache rather than the check-box cache.
                                if (item == fieldCode.Split('-')[0])
                                {
                                    dict.AddOrUpdate(item, info.Value);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(item, info.Value, (k, v) => info.Value);
                                }
                                else if (item.Split('-')[0] == values[0])
                                {
                                    // Each sibling option box is checked exactly when its suffix
                                    // equals the new value. With value "B", "X-A" is unchecked and
                                    // "X-B" checked; with value "" all are unchecked.
                                    if (item.Split('-')[1] == info.Value)
                                    {
                                        content = Constants.WORD_CHECK;
                                    }
                                    else
                                    {
                                        content = Constants.WORD_UNCHECK;
                                    }
                                    dict.AddOrUpdate(item, content);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, content, (k, v) => content);
                                }
                            }
                        }
                        //联动关联
                        if (!string.IsNullOrEmpty(validate.CommandName))
                        {
                            // CommandName holds '|'-separated method names. Caliburn.Micro invokes
                            // each by name on the project-info view model, passing the value's Id
                            // and true.
                            foreach (var command in validate.CommandName.Split('|'))
                            {
                                Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, info.Id, true);
                            }
                            // Runs once after all commands, with the change set collected so far.
                            this.CommandInfoChanged(prjFileInfo, validate.WordFieldName, dict);
                        }
                        // Passes the clicked option suffix values[1], which differs from
                        // info.Value when a radio option was just cleared.
                        this.LinkValueChanged(prjFileInfo, values[0], values[1], dict);
                        // All collected box and text changes are written to the document in one
                        // call, after the command and link handlers have received dict.
                        wordEditView.UpdateWordFieldText(prjFileInfo, dict);
                        return true;
                    }
                    else
                    {
                        // Non-check-box select fields open a combo editor over the select list
                        // matching the rule Type; its save callback rewrites the clicked range.
                        var select1 = prjFileInfo.SelectList.FirstOrDefault(d => d.Code == validate.Type);
                        wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, select1,
                            (validate1, info1) =>
                            {
                                this.UpdateCheckBoxWord(validate1, info1.Value, fieldRangeText);
                            }));
                    }
                    break;
            }
            // Editor-based branches return false; the document is updated later by the editors'
            // save callbacks.
            return false;
        }
        /// <summary>
        /// 字段是否可以编辑
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="fieldCode"></param>
        /// <param name="validate"></param>
        /// <returns></returns>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            //验证是否可编辑
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                // Editable when any filtered rule with Id equal to LinkID has a value entry whose
                // non-empty value occurs in LinkValue. The test is a substring match on the whole
                // string, so LinkValue "A|B" accepts "B" and also "A|". An empty or missing linked
                // value fails.
                var validateInfoLinks = prjFileInfo.ValidateList.Where(d => d.Filter(prjFileInfo.IsAcceptConsortium) && d.Id == validate.LinkID).ToList();
                foreach (var validateInfoLink in validateInfoLinks)
                {
                    var linkProjectInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(d => d.IdCode == validateInfoLink.Id);
                    if (linkProjectInfo != null && !string.IsNullOrEmpty(linkProjectInfo.Value) && validate.LinkValue.Contains(linkProjectInfo.Value))
                    {
                        return true;
                    }
                }
                // A link with no matching rules, or none with an accepted value, leaves the field
                // read-only.
                return false;
            }
            // Fields without a LinkID are always editable.
            return true;
        }

        /// <summary>
        /// 点击表格
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="bookMarkName"></param>
        /// <param name="wordEditView"></param>
        /// <param name="wordOperate"></param>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            // Bookmark names are cut to their base type id. Text from "DESCRIBE_" onward is
            // dropped, then text from the first "_" onward, except for "chart_2_33". For example,
            // "T5_2" becomes "T5".
            if (bookMarkName.Contains("DESCRIBE_"))
            {
                bookMarkName = bookMarkName.Split(new string[] { "DESCRIBE_" }, StringSplitOptions.None)[0];
            }
            bookMarkName = bookMarkName.Contains("_") && bookMarkName != "chart_2_33" ? bookMarkName.Split(new string[] { "_" }, StringSplitOptions.None)[0] : bookMarkName;
            // Looks up the cut id, then the same id with "_11" and then "_12" appended, e.g. "T5",
            // "T5_11", "T5_12"; the first hit wins.
            var tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(d => d.WordTypeId == bookMarkName);
            if (tableValidate == null)
            {
                tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(d => d.WordTypeId == bookMarkName + "_11");
            }
            if (tableValidate == null)
            {
                tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(d => d.WordTypeId == bookMarkName + "_12");
            }
            // Created up front and used by the seal, chart_2_33 and default cases; the sign case
            // builds its own view model.
            WordTablesViewModel vm = GetNewVM<WordTablesViewModel>(true);
            ProjectEditInfo projectEditInfo = prjFileInfo.GetEditInfo();
            // The three seal bookmarks share one dialog. The rename happens after the rule lookup,
            // so the rule found for them is not used.
            if (bookMarkName == "BidderSeal" || bookMarkName == "BidderSealCover" || bookMarkName == "BidderSealBand")
            {
                bookMarkName = "SealValidate";
            }
            bool? result = null;
            switch (bookMarkName)
            {
                case "SealValidate":
                    projectEditInfo = prjFileInfo.GetEditInfo();
                        vm.Init(projectEditInfo, "投标人印章信息（封面、侧面）", "投标人印章信息（封面、侧面）");
                        result = base.WindowManager.ShowDialog(vm);
                    break;
                case "BidderSignValidate":
                    // Signature upload uses a view model chosen by the template file type.
                    var vm1 = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                    result = base.WindowManager.ShowDialog(vm1);
                    break;
                case "chart_2_33":
                    projectEditInfo = prjFileInfo.GetEditInfo();
                    vm.Init(projectEditInfo, "投标函一", "投标函一");
                    result = base.WindowManager.ShowDialog(vm);
                    break;
                default:
                    // Other bookmarks need an enabled table rule; the dialog is then opened on the
                    // rule's Name, PId and Id.
                    if (tableValidate == null || tableValidate.IsEnabled == "NO")
                    {
                        return false;
                    }
                    vm.Init(projectEditInfo, tableValidate.Name, tableValidate.PId, tableValidate.Id);
                    result = base.WindowManager.ShowDialog(vm);
                    break;
            }
            // Only a confirmed dialog reloads the edit info, and the return value reports that
            // confirmation.
            if (result == true)
            {
                wordEditView.ReloadEditInfo();
            }
            return result == true;
        }
    }
}
