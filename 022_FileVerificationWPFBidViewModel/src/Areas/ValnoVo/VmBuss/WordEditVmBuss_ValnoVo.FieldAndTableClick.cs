/*
 * Handles clicks on Word fields and tables in this area's editing view: it decides whether a
 * clicked item may be edited and opens the editor that fits it. FieldClick finds the field's
 * validation rule and project entry, and applies the disabled, hidden-link and IsFieldCanEdit
 * checks. It then branches on the rule type to a modal dialog, an editor element shown in the
 * view, or an in-place checkbox toggle that keeps related ranges in step. Edits go back to the
 * document through wordEditView and are recorded in the shared StaticObj caches, which later full
 * refreshes also read. TableClick trims the bookmark name, finds its table rule, shows a table or
 * attachment dialog and reloads edit info when the dialog is confirmed.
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
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using static FileVerification.WPF.ViewModelBase.ViewModelExtensions;

namespace FileVerification.WPF.Bid.ViewModel.Areas.ValnoVo.VmBuss
{
    public partial class WordEditVmBuss_ValnoVo : WordeEditVmBussBase
    {
        /// <summary>
        /// FieldClick returns true only on three paths: the bidder-info table dialog, a confirmed
        /// linked-list dialog, and the checkbox toggle. Every other path returns false, including
        /// paths that have already shown an editor or applied a confirmed edit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The as-cast leaves prjInfoTextVm null for any other T; it is only used when checkbox
            // commands are invoked further down.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            if (string.IsNullOrEmpty(fieldCode))
            {
                return false;
            }
            // Later lookups match either this converted code or the raw fieldCode, so both
            // spellings of a field code find the same rule and entry.
            var code = FileVerification.Common.FormatHelper.GetSourceFieldCode(fieldCode);
            // Bidder-info fields open the table dialog at once. Consortium fields open it only
            // when the project accepts a consortium and at least one hidden project entry carries
            // a LinkID.
            if (BaseEnv.BidderInfoFields.Contains(fieldCode)
                || (prjFileInfo.IsAcceptConsortium &&
                    BaseEnv.LhtInfoFields.Contains(fieldCode) && prjFileInfo.ProjectInfoList.Any(c => c.IsHide && !string.IsNullOrEmpty(c.LinkID))))
            {
                var vm = GetVM<WordTablesViewModel>(false);
                var editInfo = prjFileInfo.GetEditInfo(true);
                vm.Init(editInfo, TableBookMarkName.项目经理简历表, TemplateFileType.项目经理简历.ToString(), "", 0);
                WindowManager.ShowDialog(vm);
                return true;
            }
            // The first rule whose Code matches either form of the code, or whose FieldName
            // matches the converted code, wins. With no match the method falls through and returns
            // false.
            var validate = prjFileInfo.ValidateList.FirstOrDefault(c => c.Code == code || c.Code == fieldCode || c.FieldName == code);
            if (validate != null)
            {
                // info may be null here. The text and projectInfo branches treat that case
                // differently, and the other branches pass it to the editor as it is.
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.Code == code || c.Code == fieldCode);
                // A disabled rule blocks editing before any hidden or link check runs.
                if (validate.IsEnabled == Constants.FALSE)
                {
                    return false;
                }
                // A hidden entry with a LinkID stays editable only when its linked entry's value
                // agrees with the rule's LinkValue.
                if (info != null && info.IsHide)
                {
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        var linkInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.ID == info.LinkID);
                        // Values are compared whole and as lists split on ',' or '|', in both
                        // directions. Example: linked value "A,B" with LinkValue "B" is allowed.
                        // Linked value "A" with LinkValue "B|C" is blocked, and the warning lists
                        // "B、C".
                        if (linkInfo != null && !string.IsNullOrEmpty(linkInfo.Value) && linkInfo.Value != validate.LinkValue
                            && !linkInfo.Value.Split(new char[] { ',', '|' }).Contains(validate.LinkValue)
                            && !validate.LinkValue.Split(new char[] { ',', '|' }).Contains(linkInfo.Value))
                        {
                            var strValues = string.Join("、", validate.LinkValue.Split(new char[] { ',', '|' }).Where(c => !string.IsNullOrEmpty(c)));
                            MessageBoxService.Warning("“" + linkInfo.Name + "”选择了：“" + strValues + "”，该内容不能编辑");
                            return false;
                        }
                    }
                    else
                    {
                        // A hidden entry without a LinkID is blocked only when the rule has an
                        // XmlNodePath; otherwise it goes on to the normal checks.
                        if (!string.IsNullOrEmpty(validate.XmlNodePath))
                        {
                            return false;
                        }
                    }
                }                
                if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate))
                {
                    return false;
                }
                // A rule with TypeLinkId edits every project entry whose PId equals that id in one
                // dialog. This replaces the type switch below.
                if (!string.IsNullOrEmpty(validate.TypeLinkId))
                {
                    var selectPrjList = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjFileInfo.ProjectInfoList.Where(c => c.PId == validate.TypeLinkId).ToList());
                    var ipdtVm = GetNewVM<WordProjectInfoViewModel>(true);
                    ipdtVm.Init(validate.Name, selectPrjList);
                    var isOk = WindowManager.ShowDialog(ipdtVm);
                    if (isOk == true)
                    {
                        // After a confirmed edit the field texts are rebuilt first, and then the
                        // whole document is refreshed from the caches, so every field that shows
                        // these entries updates, not just the clicked one.
                        PrepareWordFieldText(prjFileInfo);
                        // The refresh only runs when the current document path, joined to the
                        // project's base directory, is a Word file.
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
                    case "text":
                        // A text rule needs a project entry to read the current value and tooltip
                        // from, so a missing entry ends the click.
                        if (info == null) return false;
                        var editVm = GetVM<WordTextEditViewModel>(true);
                        editVm.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                        var isOk = WindowManager.ShowDialog(editVm);
                        if (isOk == true)
                        {
                            // When the entry's value is empty after the dialog, the range gets the
                            // placeholder stored for its WordFieldName in
                            // WordTextFieldEmptyValueCache instead of blank text.
                            var wordValue = string.IsNullOrEmpty(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                            // The value is cached under the range text, so the full refreshes
                            // elsewhere in this method, which read WordTextFieldValueCache, keep
                            // the edit.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (k, v) => { return wordValue; });
                            // The caller is told through afterFieldClick, because this branch
                            // still returns false.
                            afterFieldClick();
                        }
                        return false;
                    case "textarea":
                    case "richText":
                        // The callback records the chosen selection type in XmlSelectType, then
                        // picks the first project entry under v.Id, matching v.Value when one is
                        // given. If no entry matches, XmlSelectInfo keeps its previous value; a
                        // null selection changes nothing.
                        wordEditView.ShowEditElement(FieldEditElementType.WordEdit, new WordEditorViewModel(validate, info, null, valueChanageAction: (v, numberInfo) =>
                        {
                            if (v != null)
                            {
                                numberInfo.XmlSelectType = v.Id;
                                if (!string.IsNullOrEmpty(v.Value))
                                {
                                    var xmlInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.PId == v.Id && c.Value == v.Value);
                                    if (xmlInfo != null)
                                    {
                                        numberInfo.XmlSelectInfo = xmlInfo;
                                    }
                                }
                                else
                                {
                                    var xmlInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.PId == v.Id);
                                    if (xmlInfo != null)
                                    {
                                        numberInfo.XmlSelectInfo = xmlInfo;
                                    }
                                }
                            }
                        }));
                        // The editor element is shown and the method returns at once. Edits made
                        // there go through the callback, not this return value.
                        return false;
                    case "detailedTable":
                        // Same selection callback as the rich-text branch; only the element type
                        // differs, here a table editor.
                        wordEditView.ShowEditElement(FieldEditElementType.Table, new WordEditorViewModel(validate, info, null, valueChanageAction: (v, numberInfo) =>
                        {
                            if (v != null)
                            {
                                numberInfo.XmlSelectType = v.Id;
                                if (!string.IsNullOrEmpty(v.Value))
                                {
                                    var xmlInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.PId == v.Id && c.Value == v.Value);
                                    if (xmlInfo != null)
                                    {
                                        numberInfo.XmlSelectInfo = xmlInfo;
                                    }
                                }
                                else
                                {
                                    var xmlInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.PId == v.Id);
                                    if (xmlInfo != null)
                                    {
                                        numberInfo.XmlSelectInfo = xmlInfo;
                                    }
                                }
                            }
                        }));
                        // Returns right after showing the table editor, like the other element
                        // branches.
                        return false;
                    case "img":
                    case "file":
                        // Images and files share one image editor element and the same selection
                        // callback.
                        wordEditView.ShowEditElement(FieldEditElementType.Image, new WordEditorViewModel(validate, info, null, valueChanageAction: (v, numberInfo) =>
                        {
                            if (v != null)
                            {
                                numberInfo.XmlSelectType = v.Id;
                                if (!string.IsNullOrEmpty(v.Value))
                                {
                                    var xmlInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.PId == v.Id && c.Value == v.Value);
                                    if (xmlInfo != null)
                                    {
                                        numberInfo.XmlSelectInfo = xmlInfo;
                                    }
                                }
                                else
                                {
                                    var xmlInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.PId == v.Id);
                                    if (xmlInfo != null)
                                    {
                                        numberInfo.XmlSelectInfo = xmlInfo;
                                    }
                                }
                            }
                        }));
                        // Returns right after showing the image editor element.
                        return false;
                    case "projectInfo":
                        // Besides the two code forms, a code with '_' also matches on its first
                        // non-empty part. Example: "Abc_2" matches an entry coded "Abc", and
                        // "_Abc" matches "Abc".
                        var prjInfo1 = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.Code == code || c.Code == fieldCode
                            || (fieldCode.Contains("_") && c.Code == fieldCode.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries)[0]));
                        // The single matched entry is wrapped in a one-item list so the same
                        // project-info dialog used for TypeLinkId rules can edit it.
                        var singlePrjList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                        singlePrjList.Add(prjInfo1);
                        var singlePrjVm = GetNewVM<WordProjectInfoViewModel>(true);
                        singlePrjVm.Init(prjInfo1.Name, singlePrjList);
                        if (WindowManager.ShowDialog(singlePrjVm) == true)
                        {
                            // As with TypeLinkId, a confirmed edit rebuilds the field text and
                            // refreshes all fields, but this branch returns false either way.
                            PrepareWordFieldText(prjFileInfo);
                            if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                            {
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            }
                        }
                        return false;
                    default:
                        // Checkbox rules split into two kinds. Codes without the sync separator
                        // open a checkbox editor; codes with it are toggled in place here,
                        // together with their linked ranges.
                        if (validate.IsCheckBox == Constants.TRUE)
                        {
                            if (!fieldCode.Contains(StaticObj.SyncSplitChar))
                            {
                                // The select-list entry whose ID equals the field code supplies
                                // the options for the checkbox editor; it may be null.
                                var selectInfo = prjFileInfo.SelectList.FirstOrDefault(c => c.ID == fieldCode);
                                wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, selectInfo, valueChanageAction: (v, numberInfo) =>
                                {
                                    if (v != null)
                                    {
                                        numberInfo.XmlSelectType = v.Id;
                                        if (!string.IsNullOrEmpty(v.Value))
                                        {
                                            var xmlInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.PId == v.Id && c.Value == v.Value);
                                            if (xmlInfo != null)
                                            {
                                                numberInfo.XmlSelectInfo = xmlInfo;
                                            }
                                        }
                                        else
                                        {
                                            var xmlInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.PId == v.Id);
                                            if (xmlInfo != null)
                                            {
                                                numberInfo.XmlSelectInfo = xmlInfo;
                                            }
                                        }
                                    }
                                }));
                                return false;
                            }

                            //checkbox同时改变相同类型的值，如光盘序，图纸序等
                            string content1 = "";

                            // Manual-value checkboxes use the form "name-value" (for example
                            // "光盘序-①"), and a plain checkbox is just "name". Part [0] is the group
                            // name and part [1] is the option. A code without a '-' has no
                            // infoValues[1], so each read checks the length first.
                            var infoValues = fieldCode.Split(new char[] { '-' });
                            // isChange marks that one of the two toggle blocks below fired.
                            // updataWordFieldValueDict gathers every range to rewrite, so the
                            // document is updated once at the end.
                            bool isChange = false;
                            Dictionary<string, string> updataWordFieldValueDict = new Dictionary<string, string>();

                            // The group name must equal the rule's WordFieldName. A bare name, or
                            // an option part equal to WORD_CHECK, flips info.Value between
                            // WORD_CHECK and WORD_UNCHECK, and the range gets the new mark.
                            if (infoValues[0] == validate.WordFieldName)
                            {
                                if (infoValues.Length == 1 || infoValues[1] == Constants.WORD_CHECK)
                                {
                                    info.Value = info.Value == Constants.WORD_CHECK ? Constants.WORD_UNCHECK : Constants.WORD_CHECK;
                                    updataWordFieldValueDict.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (k, v) => { return info.Value == Constants.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK; });
                                    isChange = true;
                                }
                            }
                            // A bare name is always handled by the block above, so this block only
                            // runs when the option part equals WORD_UNCHECK. The range gets
                            // WORD_CHECK when info.Value ends as WORD_UNCHECK, and WORD_UNCHECK
                            // otherwise.
                            if (!isChange && infoValues[0] == validate.WordFieldName)
                            {
                                if (infoValues.Length == 1 || infoValues[1] == Constants.WORD_UNCHECK)
                                {
                                    info.Value = info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                                    updataWordFieldValueDict.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (k, v) => { return info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK; });
                                    isChange = true;
                                }
                            }
                            // If neither toggle fired, the clicked option is selected, or cleared
                            // when it was already selected. Example: with value "①", clicking
                            // "光盘序-①" leaves "" and clicking "光盘序-②" leaves "②".
                            if (infoValues.Length > 1) //手动输入checkbox值，如“光盘序：①”
                            {
                                if (!isChange)
                                {
                                    if (info.Value != infoValues[1])
                                    {
                                        info.Value = infoValues[1];
                                    }
                                    else
                                    {
                                        info.Value = "";
                                    }
                                }

                                // Every range in the same group is brought in line with
                                // info.Value, so choosing one option unticks the others.
                                foreach (var rangeText in allFieldRangeText) //手动输入checkbox值，如①该字段为文本框，设置为：‘001’，对应的打勾框就要设置为①
                                {
                                    // When a toggle already wrote the clicked range, that range is
                                    // skipped so its new mark is not overwritten.
                                    if ((isChange && rangeText == fieldCode))
                                    {
                                        continue;
                                    }
                                    // The bare group-name range is the text field, and it gets the
                                    // option text. Example: with ranges "光盘序", "光盘序-①" and "光盘序-②"
                                    // and value "②", the text shows "②", "①" is unticked and "②"
                                    // is ticked.
                                    if (rangeText == fieldCode.Split(new char[] { '-' })[0])
                                    {
                                        updataWordFieldValueDict.AddOrUpdate(rangeText, infoValues[1]);
                                        StaticObj.WordTextFieldValueCache.AddOrUpdate(rangeText, infoValues[1], (k, v) => { return infoValues[1]; });
                                    }
                                    else if (rangeText.Split(new char[] { '-' })[0] == infoValues[0])
                                    {
                                        // Part [1] always exists here: a range without '-' whose
                                        // only part equals the group name is the group-name range
                                        // itself, and the branch above already caught it.
                                        if (rangeText.Split(new char[] { '-' })[1] == info.Value)
                                        {
                                            content1 = Constants.WORD_CHECK;
                                        }
                                        else
                                        {
                                            content1 = Constants.WORD_UNCHECK;
                                        }
                                        updataWordFieldValueDict.AddOrUpdate(rangeText, content1);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(rangeText, content1, (k, v) => { return content1; });
                                    }
                                }
                            }

                            // Each '|'-separated command name is invoked by name on prjInfoTextVm
                            // with the entry id and true. The same dictionary is then passed to
                            // CommandInfoChanged, before the single document write.
                            if (!string.IsNullOrEmpty(validate.CommandName))
                            {
                                var commandNames = validate.CommandName.Split(new char[] { '|' });
                                foreach (var commandName in commandNames)
                                {
                                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, commandName, null, null, null, new object[] { info.Id, true });
                                }

                                CommandInfoChanged(prjFileInfo, validate.WordFieldName, updataWordFieldValueDict);
                            }

                            // The link update gets the group name and the clicked option, or the
                            // new info.Value for a bare name. It runs before the write below so
                            // its entries in the dictionary are included.
                            LinkValueChanged(prjFileInfo, infoValues[0], infoValues.Length > 1 ? infoValues[1] : info.Value, updataWordFieldValueDict);                            
                            // All collected ranges are written to the document in one call.
                            wordEditView.UpdateWordFieldText(prjFileInfo, updataWordFieldValueDict);

                            return true;
                        }
                        else
                        {
                            // For a non-checkbox rule of any other type, the select-list entry
                            // with the field's ID feeds the checkbox editor, with the same
                            // selection callback as above.
                            var prjInfo = prjFileInfo.SelectList.FirstOrDefault(c => c.ID == fieldCode);
                            wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, prjInfo, valueChanageAction: (v, numberInfo) =>
                            {
                                if (v != null)
                                {
                                    numberInfo.XmlSelectType = v.Id;
                                    if (!string.IsNullOrEmpty(v.Value))
                                    {
                                        var xmlInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.PId == v.Id && c.Value == v.Value);
                                        if (xmlInfo != null)
                                        {
                                            numberInfo.XmlSelectInfo = xmlInfo;
                                        }
                                    }
                                    else
                                    {
                                        var xmlInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.PId == v.Id);
                                        if (xmlInfo != null)
                                        {
                                            numberInfo.XmlSelectInfo = xmlInfo;
                                        }
                                    }
                                }
                            }));
                            return false;
                        }
                }
            }
            // Reached only when no validation rule matched the field.
            return false;
        }

        /// <summary>
        /// A rule without LinkID is always editable. A rule with one is editable only when some
        /// sibling rule, one whose ParentId equals that LinkID, has a project entry of the same
        /// Code whose non-empty value appears in LinkValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                // An empty sibling list, or no sibling with a matching non-empty value, returns
                // false.
                var xx = prjFileInfo.ValidateList.Where(c => c.ParentId == validate.LinkID).ToList();
                foreach (var validateInfoLink in xx)
                {
                    var prjInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.Code == validateInfoLink.Code);

                    // 是否符合条件要求则 判断 code== validateInfoLink.Code && prjInfo与当前值有关系
                    if (prjInfo != null && !string.IsNullOrEmpty(prjInfo.Value) && validate.LinkValue.Contains(prjInfo.Value))
                    {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when the shown dialog was confirmed, and reloads the view's edit info
        /// in that case.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            // The text from Contract_Label onward is cut off, and then the text from
            // Contract_SignDoc_Label onward, so the bookmark name becomes its base name before
            // lookup. Example: a name made of "X", the label and "1" becomes "X".
            if (bookMarkName.Contains(BookMarkConstants.Contract_Label))
            {
                bookMarkName = bookMarkName.Split(new string[] { BookMarkConstants.Contract_Label }, StringSplitOptions.None)[0];
            }
            bookMarkName = bookMarkName.Contains(BookMarkConstants.Contract_SignDoc_Label) ? bookMarkName.Split(new string[] { BookMarkConstants.Contract_SignDoc_Label }, StringSplitOptions.None)[0] : bookMarkName;
            // The table rule is looked up by BookMarkName first, then by PId and then by Id, using
            // the trimmed name. This runs before the remapping below, so lookup still uses the
            // clicked name.
            var validate = prjFileInfo.TableValidateList.FirstOrDefault(c => c.BookMarkName == bookMarkName);
            if (validate == null)
            {
                validate = prjFileInfo.TableValidateList.FirstOrDefault(c => c.PId == bookMarkName);
            }
            if (validate == null)
            {
                validate = prjFileInfo.TableValidateList.FirstOrDefault(c => c.Id == bookMarkName);
            }
            var vm = GetNewVM<WordTablesViewModel>(true);
            // Edit info is built here for the default branch; two named cases build it again
            // before use.
            ProjectEditInfo editInfo = prjFileInfo.GetEditInfo(true);
            // These four bookmark names are all routed to the same table dialog as 评分分项表.
            if (bookMarkName == TableBookMarkName.评估包编制要求 || bookMarkName == TableBookMarkName.清单袋装订 || bookMarkName == TableBookMarkName.项目经理简历表 || bookMarkName == TableBookMarkName.评标信息关键指标) { bookMarkName = TableBookMarkName.评分分项表; }
            bool? isClear;
            switch (bookMarkName)
            {
                // This case and 杂项费用报价表 open the table dialog on 评标资料汇总表 without needing a table
                // rule.
                case TableBookMarkName.评分分项表:
                    editInfo = prjFileInfo.GetEditInfo(true);
                    vm.Init(editInfo, TableBookMarkName.评标资料汇总表, TemplateFileType.项目经理简历.ToString(), "", 0);
                    isClear = WindowManager.ShowDialog(vm);
                    break;
                case TableBookMarkName.附件:
                    // Attachments open an upload dialog built for the project's template file type
                    // instead of the table dialog.
                    var vmAtt = VmBussFactory.CreateAttachmentFileUploadViewModel(templateFileType: prjFileInfo.TemplateFileType);
                    isClear = WindowManager.ShowDialog(vmAtt);
                    break;
                case TableBookMarkName.杂项费用报价表:
                    editInfo = prjFileInfo.GetEditInfo(true);
                    vm.Init(editInfo, TableBookMarkName.评标资料汇总表, TemplateFileType.项目经理简历.ToString(), "", 0);
                    isClear = WindowManager.ShowDialog(vm);
                    break;
                default:
                    // Other bookmarks need an enabled table rule. Without one, no dialog opens and
                    // false is returned.
                    if (validate == null || validate.IsEnabled == Constants.FALSE)
                    {
                        return false;
                    }
                    // The dialog opens on the rule's name, with its PId and Id passed along.
                    vm.Init(editInfo, validate.Name, validate.PId, validate.Id, 0);
                    isClear = WindowManager.ShowDialog(vm);
                    break;
            }
            // The view's edit info is reloaded only after a confirmed dialog; a cancelled or
            // closed dialog leaves it as it was.
            if (isClear == true)
            {
                wordEditView.ReloadEditInfo(false);
            }
            return isClear == true;
        }
    }
}
