/*
 * Handles clicks on fields and bookmarked tables in the Word view of a bid file and routes each
 * one to the right editor. FieldClick looks up the validation entry for the clicked field code.
 * Depending on its type, it opens a dialog, shows an inline editor through wordEditView, or
 * toggles checkbox and option values in place. IsFieldCanEdit checks preset link conditions, and
 * TableClick turns a bookmark name into a table dialog. Edits are written to the StaticObj caches
 * keyed by field range text, and those caches are then passed back to wordEditView to redraw the
 * document.
 */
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
using StaticObj = FileVerification.WPF.ViewModelBase.Common.StaticObj;

namespace FileVerification.WPF.Bid.ViewModel.Areas.KcSj.VmBuss
{
    public  partial class WordEditVmBuss_KcSj : WordeEditVmBussBase
    {
        #region 业务方法
        /// <summary>
        /// Returns true only when the bidder/consortium info dialog opens or a dashed checkbox code
        /// is applied directly. Every other path returns false, even after a successful edit, and
        /// reports changes through afterFieldClick instead.
        /// </summary>
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT,
            IWordEditViewModelService wordEditView, IWordOperate wordOperate, Action afterFieldClick)
        {
            // The as cast yields null when T is not ProjectInfoTextViewModel; the result is only
            // used when invoking the validation entry's commands.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            if (string.IsNullOrEmpty(fieldCode)) return false;

            // && binds tighter than ||, so bidder info fields always open the dialog. Consortium
            // fields open it only when the file accepts consortiums and a "是否采纳联合体投标" project info
            // entry exists.
            if (BaseEnv.BidderInfoFields.Contains(fieldCode) || prjFileInfo.IsAcceptConsortium && BaseEnv.LhtInfoFields.Contains(fieldCode) &&
                prjFileInfo.ProjectInfoList.Any(p => p.Name == "是否采纳联合体投标"))
            {
                var wordProject = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                var editInfo = prjFileInfo.GetEditInfo();
                // Opens the base info table dialog; true is returned whatever the dialog result
                // is.
                wordProject.Init(editInfo, "基本信息", "BaseInfo");

                WindowManager.ShowDialog(wordProject);
                return true;
            }
            // The clicked code is turned into its source code before lookup; a code with no
            // validation entry falls through to the final false.
            var code = FormatHelper.GetSourceFieldCode(fieldCode);
            var validate = prjFileInfo.ValidateList.FirstOrDefault(p => p.Code == code);
            if (validate != null)
            {
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == validate.Name);
                // A validation entry marked "否" in IsEnabled blocks all editing of the field.
                if (validate.IsEnabled == "否") return false;
                // Hidden info is editable only if its linked info item holds a compatible value.
                if (info != null && info.IsHide)
                {
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        var infoLink = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.DBID == info.LinkID);
                        // The warning appears only when the values differ exactly and neither,
                        // split on ',' or '|', contains the other. For example, a linked value
                        // "A|B" with LinkValue "B" passes, while "C" against "B" warns. An empty
                        // linked value passes silently.
                        if (infoLink != null && !string.IsNullOrEmpty(infoLink.Value) && infoLink.Value != validate.LinkValue &&
                            !infoLink.Value.Split(',', '|').Contains(validate.LinkValue) &&
                            !validate.LinkValue.Split(',', '|').Contains(infoLink.Value))
                        {
                            MessageBoxService.Warning($"请先在项目情况扩充项设置\"{infoLink.Name}\"");
                            return false;
                        }
                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        // A hidden item with no link but with an XML node path is silently
                        // non-editable.
                        return false;
                    }
                }

                //如果有预设条件，从属于它的条件没有符合，则不可编辑
                if (!IsFieldCanEdit(prjFileInfo, code, validate))
                {
                    return false;
                }

                // Type decides the editor; any type not listed falls to the checkbox/checker
                // handling in default.
                switch (validate.Type)
                {
                    case "文本选择编辑":
                        if (info == null) return false;
                        var wordText = ViewModelExtensions.GetVM<WordTextEditViewModel>();
                        wordText.Init(validate, info.ToolTip, fieldCode, fieldRangeText,info.Value);
                        var dialogRes = WindowManager.ShowDialog(wordText);
                        if (dialogRes == true)
                        {
                            // An empty info value is replaced by the cached placeholder text for
                            // its Word field name, or null if none is cached, so the field still
                            // shows something.
                            var wordValue = string.IsNullOrEmpty(info.Value) ? Caliburn.Micro.ExtensionMethods.GetValueOrDefault(StaticObj.WordTextFieldEmptyValueCache, info.WordFieldName) : info.Value;
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);

                            //更新缓存的值
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x,y) => wordValue);
                            // afterFieldClick runs only when the text dialog is confirmed.
                            afterFieldClick();
                        }
                        return false;
                    case "时间段子信息项编辑":
                        // Inline editors report completion through the callback, whose arguments
                        // are ignored; only afterFieldClick is triggered.
                        wordEditView.ShowEditElement(FieldEditElementType.DuanEditor, new WordEditorViewModel(validate, info,null, (v, i) =>
                        {
                            afterFieldClick();
                        }));
                        return false;
                    case "选择编辑":
                        wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info,null, (v, i) =>
                        {
                            afterFieldClick();
                        }));
                        return false;
                    case "多选编辑":
                        wordEditView.ShowEditElement(FieldEditElementType.UIEditor, new WordEditorViewModel(validate, info,null, (v, i) =>
                        {
                            afterFieldClick();
                        }));
                        return false;
                    case "工程信息":
                        var p = prjFileInfo.ProjectInfoList.FirstOrDefault(v => v.Name == validate.Name);
                        //工程信息用的下面属性信息填充的，这个只是为了勾选
                        var tempCats = new ThreadSafeObservableCollection<ProjectNumberInfo> { p };
                        var wordProject = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                        wordProject.Init(p.Name, tempCats);
                        var res = WindowManager.ShowDialog(wordProject);
                        if (res == true)
                        {
                            // After confirmation, the field text caches are rebuilt first, and the
                            // whole document is redrawn from them only when the current document
                            // is a Word file.
                            PrepareWordFieldText(prjFileInfo);
                            if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache,
                                    null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                        }
                        return false;
                    default:
                        if (validate.IsCheckBox == "是")
                        {
                            // A code without '-' opens the checker editor; a dashed code such as
                            // "name-option" is applied directly below.
                            if (!fieldCode.Contains("-"))
                            {
                                var select = prjFileInfo.SelectList.FirstOrDefault(x => x.Name == validate.Name);
                                wordEditView.ShowEditElement(FieldEditElementType.Checker, new WordEditorViewModel(validate, info, select, (v, i) =>
                                {
                                    afterFieldClick();
                                }));
                                return false;
                            }
                            else
                            {
                                string content = string.Empty;
                                // values[0] is the Word field name and values[1] the option or
                                // check mark; the dash check above guarantees at least two parts.
                                var values = fieldCode.Split('-');
                                bool isSet = false;
                                var tempDic = new Dictionary<string, string>();

                                if (values[0] == validate.WordFieldName)
                                {
                                    // Toggle branch for a code whose suffix is the unchecked mark.
                                    // If info.Value was WORD_CHECK, it becomes WORD_UNCHECK and
                                    // the range text is mapped to the inverse of the new value,
                                    // WORD_CHECK.
                                    if (values.Length == 1 || values[1] == Constants.WORD_UNCHECK)
                                    {
                                        info.Value = info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                                        tempDic.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x,y) => info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);

                                        isSet = true;
                                    }
                                }
                                // Runs only if the first branch did not. A suffix equal to the
                                // checked mark toggles info.Value and caches the new value as it
                                // is.
                                if (!isSet && values[0] == validate.WordFieldName)
                                {
                                    if (values.Length == 1 || values[1] == Constants.WORD_CHECK)
                                    {
                                        info.Value = info.Value == Constants.WORD_CHECK ? Constants.WORD_UNCHECK : Constants.WORD_CHECK;
                                        tempDic.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x,y) => info.Value == Constants.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);

                                        isSet = true;
                                    }
                                }


                                // For option suffixes that are neither mark, clicking the selected
                                // option clears it and clicking another selects it. For example,
                                // with info.Value "A", clicking "X-A" gives "" and clicking "X-B"
                                // gives "B".
                                if (values.Length > 1)
                                {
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

                                    // Spreads the new value to every range of the same field. The
                                    // bare field name gets the text value, and each "name-option"
                                    // range is checked only if its option equals the new value.
                                    // The clicked range is skipped when a toggle branch already
                                    // set it.
                                    foreach (var fieldRange in allFieldRangeText)
                                    {
                                        if (isSet && fieldRange == fieldCode) continue;

                                        if (fieldRange == fieldCode.Split('-')[0])
                                        {
                                            tempDic.AddOrUpdate(fieldRange, info.Value);
                                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRange, info.Value,(x,y) => info.Value);
                                        }
                                        else if (fieldRange.Split('-')[0] == values[0])
                                        {
                                            // The else-if is reached only when fieldRange contains
                                            // a dash, because a bare name equal to values[0]
                                            // matches the branch above, so index 1 exists.
                                            if (fieldRange.Split('-')[1] == info.Value)
                                            {
                                                //进行选中    
                                                content = Constants.WORD_CHECK;
                                            }
                                            else
                                            {
                                                //进行不选中
                                                content = Constants.WORD_UNCHECK;
                                            }
                                            // Each range is written both to tempDic for this
                                            // redraw and to the shared checkbox cache for later
                                            // full redraws.
                                            tempDic.AddOrUpdate(fieldRange, content);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRange, content, (x,y) => content);
                                        }
                                    }
                                }
                                // 需求变更，重置投标保证金-保函投标保证金为空
                                var tempidslist = new List<string>();
                                // When the secondary deposit field is not unchecked, the rows of
                                // the "Amongother" table are cleared and its id is kept so the
                                // table is redrawn.
                                if (info.WordFieldName == Constants.WordFieldName_Project_SecondaryDeposit)
                                {
                                    if (info.Value != Constants.WORD_UNCHECK)
                                    {
                                        var itemTable = prjFileInfo.ProjectTableList.FirstOrDefault(t => t.Code == "Amongother");
                                        if (itemTable != null)
                                        {
                                            if (itemTable.TabRows.Count > 0)
                                            {
                                                itemTable.TabRows.Clear();
                                                tempidslist.Add(itemTable.Id);
                                            }
                                        }
                                    }
                                }

                                if (!string.IsNullOrEmpty(validate.CommandName))
                                {
                                    // CommandName holds '|'-separated command names, each invoked
                                    // on the project info view model with the info id.
                                    var commandNames = validate.CommandName.Split('|');
                                    foreach (var commandName in commandNames)
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, commandName,null,null,null, info.Id,true);
                                    }
                                }

                                // Dependent fields are updated into the same tempDic before
                                // anything is redrawn.
                                LinkValueChanged(prjFileInfo, values[0], values[1],tempDic);

                                if (tempidslist.Count > 0)
                                {
                                    // Cleared tables are regenerated and redrawn before the field
                                    // texts are applied.
                                    PrepareWordTable(prjFileInfo, tempidslist);
                                    wordEditView.UpdateTable(StaticObj.WordTableCache);
                                }

                                // All collected range updates are applied in a single call.
                                wordEditView.UpdateWordFieldText(prjFileInfo, tempDic);
                                return true;
                            }
                        }
                        else
                        {
                            // A non-checkbox entry with an unlisted type also opens the checker
                            // editor, using the matching select list entry.
                            var select = prjFileInfo.SelectList.FirstOrDefault(x => x.Name == validate.Name);
                            wordEditView.ShowEditElement(FieldEditElementType.Checker, new WordEditorViewModel(validate, info, select, (v, i) =>
                            {
                                afterFieldClick();
                            }));
                            return false;
                        }
                }
            }

            // Reached when no validation entry matches the source code.
            return false;
        }

        /// <summary>
        /// A field with no LinkID is always editable. Otherwise it is editable only if some
        /// validation entry whose DBID equals LinkID has a project info item with a non-empty value
        /// that appears in LinkValue. That test is substring containment, so a value "B" against
        /// LinkValue "A,B" returns true.
        /// </summary>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            //如果有预设条件，从属于它的条件没有符合，则不可编辑
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                var presetList = prjFileInfo.ValidateList.Where(p => p.DBID == validate.LinkID).ToList();

                foreach (var validateInfoLink in presetList)
                {
                    //查找对应的会填小项，和setid相同
                    var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == validateInfoLink.Name);
                    // Presets with no matching info or an empty value are skipped, so a field with
                    // no filled preset returns false.
                    if (info != null && !string.IsNullOrEmpty(info.Value))
                    {
                        if (validate.LinkValue.Contains(info.Value))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the opened dialog is confirmed, and in that case the edit info is
        /// reloaded.
        /// </summary>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            var bookMarkWord = bookMarkName;
            //处理列表的【前加序号】和【后加序号】和【第1序号】
            if (bookMarkWord.Contains("【"))
            {
                // Strips numbering suffixes, so "X【前加序号】" looks up "X".
                bookMarkWord = bookMarkWord.Split(new string[] { "【" }, StringSplitOptions.None)[0];
            }

            //处理文本表格
            bookMarkWord = bookMarkWord.Contains("无表格") ? bookMarkWord.Split(new string[] { "无表格" }, StringSplitOptions.None)[0] : bookMarkWord;

            // Looks up the table validation entry by name first, then by description.
            var item = prjFileInfo.TableValidateList.FirstOrDefault(p => p.Name == bookMarkWord);

            if (item == null)
            {
                item = prjFileInfo.TableValidateList.FirstOrDefault(x => x.Description == bookMarkWord);
            }

            if (item == null)
            {
                item = prjFileInfo.TableValidateList.FirstOrDefault(x => x.Name == bookMarkWord);
            }

            // The table dialog view model is created before the switch, although only the base
            // info and default cases use it.
            var wordProject = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
            var editInfo = prjFileInfo.GetEditInfo();
            switch (bookMarkWord)
            {
                case "基本账户信息":
                case "标书购买我方授权人信息":
                    // These two bookmarks open the base info dialog at the entry's parent id and
                    // need an enabled entry.
                    if (item == null || item.IsEnabled == "否") return false;
                    wordProject.Init(editInfo, "基本信息", item.PId);

                    var wordProjectRes = WindowManager.ShowDialog(wordProject);
                    if (wordProjectRes == true)
                    {
                        wordEditView.ReloadEditInfo(false);
                    }
                    return wordProjectRes == true;
                case "中标通知书":
                    // The notification bookmark opens an attachment upload dialog chosen by
                    // template file type and does not need a table validation entry.
                    var attachmentWord = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                    var attachmentWordRes = WindowManager.ShowDialog(attachmentWord);
                    if (attachmentWordRes == true)
                    {
                        wordEditView.ReloadEditInfo(false);
                    }
                    return attachmentWordRes == true;
                case "附带资质文件清单":
                    // The qualification file list opens a custom upload table for a fixed tab id
                    // in a 900 by 556 window.
                    var model = VmBussFactory.CreateCustTableViewModel(TemplateFileType.clupload_upload);
                    model.Init(editInfo, new ProjectInfoTabParam()
                    {
                                TabId = "ffb3bde7-d411-4e61-8901-c64bacbbf6f2",
                        TabName = "附带资质文件清单"
                    });
                    var modelRes = EmptyWindowViewModel.ShowDialog(model, 900, 556);
                    if (modelRes == true)
                    {
                        wordEditView.ReloadEditInfo(false);
                    }
                    return modelRes == true;
                default:
                    if (item == null || item.IsEnabled == "否") return false;
                    // The "xxjldw" table is blocked when a "是否共同投标" project info entry exists, and
                    // the user is told to add consortium details from the directory.
                    if (item.Code == "xxjldw")
                    {
                        if (prjFileInfo.ProjectInfoList.Any(p => p.Name == "是否共同投标"))
                        {
                            MessageBoxService.Warning("投标联合体信息已在左侧目录添加，请到目录添加对应主体的具体信息");
                            return false;
                        }
                    }
                    // The default case opens the table dialog at the entry's name, parent id and
                    // id.
                    wordProject.Init(editInfo, item.Name, item.PId, item.Id);
                    var res = WindowManager.ShowDialog(wordProject);
                    if (res == true)
                    {
                        wordEditView.ReloadEditInfo(false);
                    }
                    return res == true;
            }
        }
        #endregion
    }
}
