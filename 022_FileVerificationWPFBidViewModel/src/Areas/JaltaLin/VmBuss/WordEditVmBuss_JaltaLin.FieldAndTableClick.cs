/*
 * Handles clicks on Word fields and table bookmarks in the bid-file editor. FieldClick looks up
 * the validate entry for a clicked field code and then opens a dialog, shows an inline edit
 * element, or toggles checkbox and option values directly. TableClick resolves a bookmark name to
 * a table-validate entry and opens the table editor or the attachment upload editor. Both methods
 * change values in prjFileInfo and the shared StaticObj caches, then write the results back into
 * the document through wordEditView. IsFieldCanEdit is called by FieldClick before any edit UI is
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

using Caliburn.Micro;
using FileVerification.WPF.Bid.ViewModel.Word;
using FileVerification.Model;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.Bid.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Interface;
using FileVerification.Business;
using FileVerification.Business.Interface;

namespace FileVerification.WPF.Bid.ViewModel.Areas.JaltaLin.VmBuss
{
    public partial class WordEditVmBuss_JaltaLin : WordeEditVmBussBase
    {

        /// <summary>
        /// 单个域点击处理
        /// </summary>
        public override bool FieldClick<T>(FileVerification.Model.BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The `as` cast gives null for any other view-model type. The result is only used
            // later as the target of the Caliburn action invocations.
            ProjectInfoTextViewModel prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;

            // An empty field code never reaches any lookup; the click is reported as unhandled.
            if (string.IsNullOrEmpty(fieldCode)) return false;

            // The normalized code is used to find the validate entry. The raw fieldCode is still
            // used for the bidder-field sets and for the dash-separated option parsing below.
            string code = FormatHelper.GetSourceFieldCode(fieldCode);
            //投标人相关信息（单位简介等走弹框编辑）
            if (BaseEnv.BidderInfoFields.Contains(fieldCode) || prjFileInfo.IsAcceptConsortium && BaseEnv.LhtInfoFields.Contains(fieldCode) && prjFileInfo.ProjectInfoList.Any(m => m.Value == "是"))
            {
                // Because && binds tighter than ||, this branch runs for any bidder-info field. It
                // also runs for a consortium field when the project accepts consortia and at least
                // one project info value equals "是". Both cases open the table dialog on
                // familyNameStatementTable1.
                WordTablesViewModel wordTablesViewModel = ViewModelExtensions.GetVM<WordTablesViewModel>(isResetState: false);
                var editInfo = prjFileInfo.GetEditInfo();
                wordTablesViewModel.Init(editInfo, familyNameStatementTable1, bQualificationReview, "", 0);
                // The dialog result is not checked, so this path returns true whether the user
                // accepts or cancels.
                base.WindowManager.ShowDialog(wordTablesViewModel);
                return true;
            }
            //获取当前域对应的验证项信息
            var validate = prjFileInfo.ValidateList.FirstOrDefault(item => item.FieldCode == code);
            // When no validate entry matches the code, the method falls through to the final
            // false.
            if (validate != null)
            {
                // info can be null here. Only the text-box branch checks for that before using it.
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(m => m.FieldCode == validate.FieldCode);
                // Disabled entries are ignored before any hidden-state or link checks.
                if (validate.IsEnabled == constDisable) return false;

                // A hidden field is blocked only when its linked item has a non-empty value that
                // does not match LinkValue. Values are split on ',' and '|' in both directions.
                // For example, a linked value "A" against LinkValue "B|C" matches nothing, so the
                // warning lists "B，C". A linked value "B" matches and editing continues.
                if (info != null && info.IsHide)
                {//已经隐藏
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        var temp = prjFileInfo.ProjectInfoList.FirstOrDefault(m => m.Id == info.LinkID);
                        if (temp != null && !string.IsNullOrEmpty(temp.Value) && temp.Value != validate.LinkValue
                            && !temp.Value.Split(new char[] { ',', '|' }).Contains(validate.LinkValue)
                            && !validate.LinkValue.Split(new char[] { ',', '|' }).Contains(temp.Value)
                            )
                        {
                            var linkValues = string.Join("，", validate.LinkValue.Split(new char[] { ',', '|' }).Where(m => !string.IsNullOrEmpty(m)));

                            MessageBoxService.Warning($"当前编辑区域：\"{temp.Name}\"为\"{linkValues}\"，暂不支持修改！");
                            return false;
                        }
                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        // A hidden field with no link but with an XmlNodePath is not editable. A
                        // hidden field with neither continues to the checks below.
                        return false;
                    }
                }

                //判断一下 是否能编辑
                if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate))
                {
                    // IsFieldCanEdit returns false when the field's linked value does not allow
                    // editing.
                    return false;
                }

                //是否模板填写
                if (!string.IsNullOrEmpty(validate.TypeLinkId))
                {
                    // Template filling edits every project info linked to TypeLinkId together in
                    // one dialog, instead of editing just this field.
                    ThreadSafeObservableCollection<ProjectNumberInfo> tempProj = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjFileInfo.ProjectInfoList.Where(m => m.LinkID == validate.TypeLinkId).ToList());
                    WordProjectInfoViewModel projectInfoViewModel = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                    projectInfoViewModel.Init(validate.Name, tempProj);
                    var showResult = base.WindowManager.ShowDialog(projectInfoViewModel);
                    if (showResult == true)
                    {
                        #region  对应Word的标签内容需要同步切换
                        // The field-text caches are rebuilt before the full document refresh, so
                        // UpdateAllWord reads the new selections. The refresh is skipped when the
                        // current document is not a Word file.
                        PrepareWordFieldText(prjFileInfo);//更新选中数据
                        if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                        {
                            wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, wordDataTables: null, diabledWordFields: StaticObj.DiabledWordFields, syncCanEditWordFieldDict: StaticObj.SyncCanEditWordFieldDict);//更新Word文本域
                        }
                        #endregion

                        // Only an accepted dialog returns true; cancelling returns false.
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

                // The edit UI is chosen by the type name text stored on the validate entry.
                switch (validate.Type)
                {
                    case "文本框":
                        {
                            // A text box needs a project info to read and store its value, so the
                            // click is dropped without one.
                            if (info == null) return false;
                            var showVm = ViewModelExtensions.GetVM<WordTextEditViewModel>(true);
                            showVm.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                            var showResult = base.WindowManager.ShowDialog(showVm);
                            if (showResult == true)
                            {
                                // If the value is empty after the dialog, the empty-value cache
                                // entry for the Word field name is shown instead.
                                // GetValueOrDefault gives null when that entry is missing.
                                var newValue = string.IsNullOrEmpty(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, newValue);
                                // The text cache is keyed by the clicked range text, so later full
                                // refreshes show the same value.
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, newValue, (m, n) => { return newValue; });
                                // The callback runs only after an accepted edit.
                                afterFieldClick();
                            }
                            // Breaking out of the switch leads to the final false, even after a
                            // successful update.
                            break;
                        }
                    case "单选一":
                        {
                            // The three single-choice types only show an inline element and return
                            // at once. The actual change happens later in SingleCheckBoxHanlder
                            // when the element reports a selection.
                            wordEditView.ShowEditElement(FieldEditElementType.SingleCheckBox1, new WordEditorViewModel(validate, info, null, (m, n) => SingleCheckBoxHanlder(prjFileInfo, m, n)));
                            return false;
                        }
                    case "单选二":
                        {
                            wordEditView.ShowEditElement(FieldEditElementType.SingleCheckBox2, new WordEditorViewModel(validate, info, null, (m, n) => SingleCheckBoxHanlder(prjFileInfo, m, n)));
                            return false;
                        }
                    case "单选三":
                        {
                            wordEditView.ShowEditElement(FieldEditElementType.SingleCheckBox3, new WordEditorViewModel(validate, info, null, (m, n) => SingleCheckBoxHanlder(prjFileInfo, m, n)));
                            return false;
                        }
                    case "截取输入内容":
                    case "复选":
                        {
                            // Both types edit a single project info in the same dialog used for
                            // template filling.
                            var prjInfoFieldCode = prjFileInfo.ProjectInfoList.FirstOrDefault(m => m.FieldCode == validate.FieldCode);
                            ThreadSafeObservableCollection<ProjectNumberInfo> tempProj = new ThreadSafeObservableCollection<ProjectNumberInfo> { prjInfoFieldCode };
                            WordProjectInfoViewModel projectInfoViewModel = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                            projectInfoViewModel.Init(prjInfoFieldCode.Name, tempProj);
                            var showResult = base.WindowManager.ShowDialog(projectInfoViewModel);
                            if (showResult == true)
                            {
                                #region // 对应Word的标签内容需要同步切换
                                PrepareWordFieldText(prjFileInfo);//更新选中数据
                                if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                                {
                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, wordDataTables: null, diabledWordFields: StaticObj.DiabledWordFields, syncCanEditWordFieldDict: StaticObj.SyncCanEditWordFieldDict);//更新Word文本域
                                }
                                #endregion
                            }
                            // Like the text box, an accepted dialog here still ends in the final
                            // false.
                            break;
                        }
                    default:
                        {
                            // Checkbox-style entries are handled in place. Other entries get the
                            // custom project element below.
                            if (validate.IsCheckBox == constCheckBox)//对应选项
                            {
                                // A code without a dash refers to the whole field rather than one
                                // option, so the inline custom element handles it.
                                if (!fieldCode.Contains("-"))
                                {
                                    var selectInfo = prjFileInfo.SelectList.FirstOrDefault(m => m.FieldCode == validate.FieldCode);
                                    wordEditView.ShowEditElement(FieldEditElementType.CustomProject, new WordEditorViewModel(validate, info, selectInfo, (m, n) => CustomProjectHanlder(prjFileInfo, m, n)));
                                    return false;
                                }
                                else
                                {
                                    string content = string.Empty;
                                    // The code has the form name-option, so "X-2" gives "X" and
                                    // "2". Since the code contains a dash, there are always at
                                    // least two parts.
                                    var values = fieldCode.Split('-');

                                    bool hadDeal = false;

                                    Dictionary<string, string> warningFields = new Dictionary<string, string>();
                                    // When the option part is constFalse, the value flips between
                                    // constFalse and constTrue. The clicked box shows as checked
                                    // when the new value is constFalse. For example, a value of
                                    // constTrue becomes constFalse, and the box is written as
                                    // WORD_CHECK.
                                    if (values[0] == validate.WordFieldName && (values.Length == 1 || values[1] == constFalse))
                                    {
                                        info.Value = info.Value == constFalse ? constTrue : constFalse;

                                        // warningFields gathers every field and its display text
                                        // so that a single UpdateWordFieldText call writes them
                                        // all at the end.
                                        Helper.AddOrUpdate(warningFields, fieldRangeText.Trim(), info.Value == constFalse ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == constFalse ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (m, n) =>
                                        {
                                            return info.Value == constFalse ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                                        });
                                        hadDeal = true;
                                    }
                                    else if (values[0] == validate.WordFieldName && (values.Length == 1 || values[1] == constTrue))
                                    {
                                        // This mirrors the branch above for a constTrue option
                                        // part. Here the box is checked when the new value is
                                        // constTrue.
                                        info.Value = info.Value == constTrue ? constFalse : constTrue;

                                        Helper.AddOrUpdate(warningFields, fieldRangeText.Trim(), info.Value == constTrue ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == constTrue ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (m, n) =>
                                        {
                                            return info.Value == constTrue ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                                        });
                                        hadDeal = true;
                                    }
                                    // This is always true here because the code contains a dash.
                                    if (values.Length > 1)
                                    {
                                        // For any other option the choice acts like a radio group.
                                        // Clicking a new option selects it, and clicking the
                                        // selected one clears it. With a value of "2", clicking
                                        // "X-2" sets "", and clicking "X-3" sets "3".
                                        if (!hadDeal)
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
                                        // Every field in the document that shares the clicked name
                                        // is refreshed. The bare name field gets the value as
                                        // text. Each option field is checked only when its suffix
                                        // equals the value, so with a value of "3", "X-3" is
                                        // checked and "X-2" is unchecked.
                                        foreach (var item in allFieldRangeText)
                                        {
                                            // After a toggle, the clicked field is skipped because
                                            // its display text was already recorded above.
                                            if (hadDeal && item == fieldCode) continue;

                                            if (item == fieldCode.Split('-')[0])
                                            {
                                                Helper.AddOrUpdate(warningFields, item, info.Value);

                                                StaticObj.WordTextFieldValueCache.AddOrUpdate(item, info.Value, (m, n) =>
                                                {
                                                    return info.Value;
                                                });

                                            }
                                            else if (item.Split('-')[0] == values[0])
                                            {
                                                // An item that reaches this point has the same
                                                // prefix as the clicked code but is not the bare
                                                // name, so it contains a dash and index 1 exists.
                                                if (item.Split('-')[1] == info.Value)
                                                {
                                                    // content is reused for each item. The lambda is run
                                                    // synchronously by AddOrUpdate, so it sees the
                                                    // current item's value.
                                                    content = Constants.WORD_CHECK;
                                                }
                                                else
                                                {
                                                    content = Constants.WORD_UNCHECK;
                                                }
                                                Helper.AddOrUpdate(warningFields, item, content);
                                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, content, (m, n) =>
                                                {
                                                    return content;
                                                });
                                            }

                                        }
                                    }
                                    //仅修改  域内容切换
                                    if (!string.IsNullOrEmpty(validate.CommandName))
                                    {
                                        // CommandName holds '|'-separated action names. Each one
                                        // is invoked on the project-info view model with this
                                        // info's Id.
                                        foreach (var hidName in validate.CommandName.Split('|'))
                                        {
                                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, hidName, null, null,
                                                 null, info.Id, true);
                                        }
                                        // Fields that change because of these commands are added
                                        // to the same batch.
                                        CommandInfoChanged(prjFileInfo, validate.WordFieldName, warningFields);
                                    }

                                    // Fields linked to this name and option are updated in
                                    // warningFields before the single write.
                                    LinkValueChanged(prjFileInfo, values[0], values[1], warningFields);

                                    // All collected field texts and checkbox states are written to
                                    // the document in one call.
                                    wordEditView.UpdateWordFieldText(prjFileInfo, warningFields);

                                    // The toggle is already applied to the document, so this path
                                    // reports the click as handled.
                                    return true;
                                }
                            }
                            else
                            {
                                // Other types without the checkbox flag open the inline custom
                                // element with the matching select-list entry. The edit finishes
                                // later in CustomProjectHanlder.
                                var selectInfo = prjFileInfo.SelectList.FirstOrDefault(m => m.FieldCode == validate.FieldCode);
                                wordEditView.ShowEditElement(FieldEditElementType.CustomProject, new WordEditorViewModel(validate, info, selectInfo, (m, n) => CustomProjectHanlder(prjFileInfo, m, n)));
                                return false;
                            }
                        }
                }

            }

            // This is reached when no validate entry exists and after the text-box and dialog
            // branches.
            return false;
        }

        /// <summary>
        /// 验证项域号是否可以编辑器弹出框点击
        /// </summary>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            //需要判断相关联是否能编辑
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                // LinkID is matched against the FieldCode of other validate entries, not against
                // an Id.
                var validateInfoLinkList = prjFileInfo.ValidateList.Where(item => item.FieldCode == validate.LinkID).ToList();
                foreach (var validateInfoLink in validateInfoLinkList)
                {
                    var prjInfoLink = prjFileInfo.ProjectInfoList.FirstOrDefault(m => m.FieldCode == validateInfoLink.FieldCode);
                    // This is a substring test on the LinkValue string. With LinkValue "A|B", a
                    // linked value of "A" allows editing, but so would any value that appears
                    // inside that text.
                    if (prjInfoLink != null && !string.IsNullOrEmpty(prjInfoLink.Value) && validate.LinkValue.Contains(prjInfoLink.Value))
                    {
                        return true;
                    }
                }
                // A link exists but no linked entry has a matching non-empty value, so the field
                // stays locked.
                return false;
            }
            // A field without a link is always editable here.
            return true;
        }

        /// <summary>
        /// Opens the editor for a clicked table bookmark and reloads the edit info after an
        /// accepted dialog. It returns the dialog result, with false when no editor was shown.
        /// </summary>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            if (bookMarkName.Contains("-"))
            {
                // Any suffix after the first dash is dropped, so "Tab-2" becomes "Tab".
                bookMarkName = bookMarkName.Split(new string[] { "-" }, StringSplitOptions.None)[0];
            }
            // Any suffix starting at a full-width parenthesis is also dropped, so "Tab（1）" becomes
            // "Tab".
            bookMarkName = bookMarkName.Contains("（") ? bookMarkName.Split(new string[] { "（" }, StringSplitOptions.None)[0] : bookMarkName;
            // The table entry is searched by field code first, then by exact bookmark name, then
            // by the bookmark name with "0" appended.
            var tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(m => m.FieldCode == bookMarkName);
            if (tableValidate == null)
            {
                tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(m => m.BookMarkName == bookMarkName);
            }
            if (tableValidate == null)
            {
                tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(m => m.BookMarkName == bookMarkName + "0");
            }
            // A new view model is created on each click, so state from a previous table does not
            // carry over.
            WordTablesViewModel wordTablesViewModel = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
            var editInfo = prjFileInfo.GetEditInfo();
            // The three statement tables are mapped to planningTable, so they share the planning
            // editor branch.
            if (bookMarkName == familyNameStatementTable || bookMarkName == organizationConstitutionTable || bookMarkName == familyNameStatementTable1)
            {
                bookMarkName = planningTable;
            }
            bool? showResult;
            switch (bookMarkName)
            {
                case planningTable:
                    // editInfo is read again here, replacing the value fetched above.
                    editInfo = prjFileInfo.GetEditInfo();
                    wordTablesViewModel.Init(editInfo, planningTableName, bQualificationReview, "", 0);
                    showResult = base.WindowManager.ShowDialog(wordTablesViewModel);
                    break;
                // The attachment bookmark name comes from an enum description, which is not a
                // compile-time constant, so it is matched with a `when` guard.
                case string attachmentName when attachmentName == TemplateFileType.AttachmentFileUpload.ToDescription():
                    //附件文件上传编辑器初始化修改为根据文件类型分账创建
                    var attachmentFileUploadVm = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                    // The upload view model depends on the template file type, and it replaces the
                    // table editor for this bookmark.
                    showResult = base.WindowManager.ShowDialog(attachmentFileUploadVm);
                    break;
                // Qualification review opens the same planning-table editor with the same
                // arguments.
                case qualificationReview:
                    editInfo = prjFileInfo.GetEditInfo();
                    wordTablesViewModel.Init(editInfo, planningTableName, bQualificationReview, "", 0);
                    showResult = base.WindowManager.ShowDialog(wordTablesViewModel);
                    break;
                default:
                    // Unknown or disabled tables show no dialog and return false.
                    if (tableValidate == null || tableValidate.IsEnabled == constDisable) return false;

                    // A generic table is opened using its own name, parent id and id.
                    wordTablesViewModel.Init(editInfo, tableValidate.Name, tableValidate.PId, tableValidate.Id, 0);
                    showResult = base.WindowManager.ShowDialog(wordTablesViewModel);
                    break;
            }

            // The edit info is reloaded only after an accepted dialog; cancelling leaves the view
            // unchanged.
            if (showResult == true)
            {
                wordEditView.ReloadEditInfo(false);
            }

            // A null dialog result counts as false.
            return showResult.GetValueOrDefault();
        }
    }
}
