/*
 * Handles a click on a field of the Word document being edited and decides which editor, if any,
 * the user gets. A few fixed field codes open table or project-number dialogs and then refresh the
 * whole document from the shared StaticObj caches. Every other code is matched to a rule in
 * prjFileInfo.ValidateList, checked for being enabled, hidden behind a link and editable, and then
 * routed by the rule's Type. It goes to a modal dialog, to an inline editor whose callback writes
 * the value later, or to an immediate checkbox or radio toggle. Changes land in the StaticObj text
 * and checkbox caches and reach the view through wordEditView.
 */
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDexNormal;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Word;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using Zenrefen.BaseInfoCheck;
using Helper = FileVerification.Common.Helper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormal.VmBuss
{
    public partial class WordEditVmBuss_RalvaDexNormal: WordeEditVmBussBase
    {

        /// <summary>
        /// Returns true for the table dialogs, the bid letter, a confirmed project-number dialog
        /// and the dash-coded checkbox toggle. Returns false for rejections and cancellations. It
        /// also returns false for the text, date, editor, sign, seal, select and checkbox-group
        /// paths, which write their value and call afterFieldClick themselves.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, Action afterFieldClick)
        {
            // The as-cast yields null when T is not ProjectInfoTextViewModel; prjInfoTextVm is
            // used only as the target of the CommandName invocations in the dash-coded checkbox
            // path.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            // Plain concatenation of base directory and document URL; this path gates, and for the
            // bid letter also addresses, the whole-document refreshes below.
            string docFullPath = prjFileInfo.BaseDir + currentDocUrl;

            // An empty or null code matches nothing below, so the click is ignored.
            if (string.IsNullOrEmpty(fieldCode))
            {
                return false;
            }

            // Field codes with dedicated handling are matched first; any code not listed here
            // falls through to the ValidateList-driven handling after the switch.
            switch (fieldCode)
            {               
                case "投标人报名登记表":
                    {
                        // Each table case builds a fresh WordTablesViewModel over the project's
                        // edit info, with a template constant and a title constant choosing the
                        // grid it shows, and returns true whatever the dialog result.
                        WordTablesViewModel wordTableVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                        ProjectEditInfo editInfo = prjFileInfo.GetEditInfo();
                        wordTableVm.Init(editInfo, Constants.WORD_CELL_SPECIALIZED_PROJECT, Constants.WORD_CELL_SPECIALIZED_PROJECT_TITLE);
                        WindowManager.ShowDialog(wordTableVm);
                        return true;
                    }

                // Same dialog as the case above; only the template and title constants differ.
                case "拟派出的项目经理及其资格情况表":
                    {
                        WordTablesViewModel wordTableVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                        ProjectEditInfo editInfo = prjFileInfo.GetEditInfo();
                        wordTableVm.Init(editInfo, Constants.WORD_CELL_SPRINKLE_PROJECT_TEMPLATE, Constants.WORD_CELL_SPRINKLE_PROJECT_TEMPLATE_TITLE);
                        WindowManager.ShowDialog(wordTableVm);
                        return true;
                    }

                case "投标函":
                    {
                        // The bid letter depends on two earlier steps: a '项目编号' entry must exist
                        // in ProjectInfoList, and the body numbering field must already be in the
                        // text cache. Missing either shows a warning naming the step to do first
                        // and returns false.
                        if (prjFileInfo.ProjectInfoList.Any(a => a.Name == "项目编号"))
                        {
                            if (StaticObj.WordTextFieldValueCache.Any(x => x.Key == "(函报字XXX年XXX第XX号)%(主书正文)"))
                            {
                                WordTablesViewModel wordTableVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                                ProjectEditInfo editInfo = prjFileInfo.GetEditInfo();
                                wordTableVm.Init(editInfo, Constants.WORD_FILED_BID, Constants.WORD_FILED_BID_TITLE);
                                // Chained assignment: the number derived from the project tables
                                // for '投标函' is written into the '项目编号' entry and also kept in
                                // content. FirstOrDefault cannot return null here because of the
                                // Any check above.
                                var content = prjFileInfo.ProjectInfoList.FirstOrDefault(a => a.Name == "项目编号").Value = Env_RalvaDexNormal.GetContent(prjFileInfo.ProjectTableList, "投标函");

                                // Name-to-Value pairs for every other project entry; ToDictionary
                                // throws ArgumentException if two entries share a Name.
                                var dic = prjFileInfo.ProjectInfoList.Where(x => x.Name != "项目编号").ToDictionary(a => a.Name, a => a.Value);

                                // The derived number is cached under the key '投标函', so it is part
                                // of the text cache handed to the refresh below.
                                StaticObj.WordTextFieldValueCache.AddOrUpdate("投标函", content, (k, v) => v = content);
                                wordEditView.UpdateWordFieldText(prjFileInfo, dic);

                                // The dialog opens after the field texts are updated, and the
                                // whole-document refresh runs after it closes, so table edits are
                                // included. This refresh goes through wordOperate with the table
                                // cache and a trailing true. The other refreshes in this method
                                // use wordEditView and pass null for tables.
                                WindowManager.ShowDialog(wordTableVm);
                                // The refresh runs only when FileHelper.IsWordFile accepts the
                                // path; the method returns true either way.
                                if (FileHelper.IsWordFile(docFullPath))
                                {
                                    wordOperate.UpdateAllWord(docFullPath,
                                    prjFileInfo.ValidateList,
                                    StaticObj.WordTextFieldValueCache,
                                    StaticObj.WordCheckBoxValueCache,
                                    StaticObj.WordTextFieldEmptyValueCache,
                                    StaticObj.WordTableCache,
                                    StaticObj.DiabledWordFields,
                                    StaticObj.SyncCanEditWordFieldDict, true);   
                                }
                                return true;
                            }
                            else
                            {
                                MessageBoxService.Warning("请先点击正文编辑项目编号域");
                                return false;
                            }
                        }
                        else
                        {
                            MessageBoxService.Warning("请先点击报名项目界面编辑项目名称");
                            return false;
                        }

                    }

                case "我公司的账户信息":
                    {
                        WordTablesViewModel wordTableVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                        ProjectEditInfo editInfo = prjFileInfo.GetEditInfo();
                        wordTableVm.Init(editInfo, Constants.WORD_FILED_ACCOUNT, Constants.WORD_FILED_ACCOUNT_TITLE);
                        WindowManager.ShowDialog(wordTableVm);
                        return true;
                    }

                // These certification-related fields share one handler that re-edits the project
                // number rather than the clicked field itself.
                case Constants.WORD_FILED_TBJ_XMJLSFYRZ:
                case Constants.WORD_FILED_BZJC1:
                case Constants.WORD_FILED_TBJ_XSSFYRZ:
                case Constants.WORD_FILED_BZJC2:
                case Constants.WORD_FILED_TBJ_JSSFYRZ:
                case Constants.WORD_FILED_BZJC3:
                case Constants.WORD_FILED_TBJ_GSFZRSFYRZ:
                    {
                        if (prjFileInfo.ProjectInfoList.Any(a => a.Name == "项目编号"))
                        {
                            // Collects every '项目编号' entry into the collection the project-info
                            // dialog edits.
                            var infoList = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjFileInfo.ProjectInfoList.Where(a => a.Name == "项目编号").ToList());
                            WordProjectInfoViewModel projectInfoVm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                            projectInfoVm.Init("项目信息", infoList);
                            // Only a confirmed dialog changes anything; cancelling falls through
                            // to the final return false of this case.
                            if (WindowManager.ShowDialog(projectInfoVm) == true)
                            {
                                // After confirmation the number is re-derived from the tables for
                                // '投标函' and overwrites the entry. PrepareWordFieldText then runs
                                // before the whole-document refresh.
                                string projectNumber = Env_RalvaDexNormal.GetContent(prjFileInfo.ProjectTableList, "投标函");
                                prjFileInfo.ProjectInfoList.FirstOrDefault(a => a.Name == "项目编号").Value = projectNumber;
                                PrepareWordFieldText(prjFileInfo, null);
                                // Recomputed with the same expression as at the top of the method,
                                // so it holds the same path.
                                docFullPath = prjFileInfo.BaseDir + currentDocUrl;
                                if (FileHelper.IsWordFile(docFullPath))
                                {
                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList,
                                    StaticObj.WordTextFieldValueCache,
                                    StaticObj.WordCheckBoxValueCache,
                                    StaticObj.WordTextFieldEmptyValueCache,
                                    null,
                                    StaticObj.DiabledWordFields,
                                    StaticObj.SyncCanEditWordFieldDict);
                                }
                                return true;
                            }
                        }
                        else
                        {
                            MessageBoxService.Warning("请先点击报名项目界面编辑项目名称");
                            return false;
                        }
                        // Reached when the project-info dialog is cancelled.
                        return false;
                    }

                // These two fields are not editable from the document: a warning is shown and the
                // click is rejected.
                case Constants.WORD_FILED_SFYHF:
                case Constants.WORD_FILED_SFYHF2:
                    {
                        MessageBoxService.Warning("该项不可在此编辑");
                        return false;
                    }
               
                default:
                    break;
            }

            //处理编辑弹出
            var validate = prjFileInfo.ValidateList.FirstOrDefault(x => x.WordFieldName == FormatHelper.GetSourceFieldCode(fieldCode));
            // The clicked code is normalized by FormatHelper.GetSourceFieldCode before matching a
            // rule by WordFieldName; with no rule the method ends with false.
            if (validate != null)
            {
                // info is the project entry sharing the rule's WordFieldName and may be null.
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(a => a.WordFieldName == validate.WordFieldName);

                //如果控件置为不可用(灰色)处理
                if (validate.IsEnabled == Constants.WORD_UNCHECK)
                {
                    // A disabled rule (IsEnabled equal to WORD_UNCHECK) ends the click without any
                    // message.
                    return false;
                }

                //如果是隐藏的域，不允许编辑，先根据后台配置联动关系，获取可以匹配的值
                if (info != null && info.IsHide)
                {
                    //处理联动关系
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        // LinkID holds the Id of the controlling project entry, not a field name.
                        var relate = prjFileInfo.ProjectInfoList.FirstOrDefault(a => a.Id == info.LinkID);
                        // The hidden field stays fixed unless the controlling value equals
                        // LinkValue, or either value, split on ',' or '|', contains the other as a
                        // whole item. An empty controlling value blocks unless it equals
                        // LinkValue. Example: relate.Value 'A|B' with LinkValue 'B' passes;
                        // relate.Value 'C' with LinkValue 'A,B' is blocked. A missing controlling
                        // entry does not block.
                        if (relate != null && relate.Value != validate.LinkValue && (string.IsNullOrEmpty(relate.Value) || (!relate.Value.Split(',', '|').Contains(validate.LinkValue) && !validate.LinkValue.Split(',', '|').Contains(relate.Value))))
                        {
                            // The warning lists the allowed values re-joined with commas and
                            // without empty parts, e.g. LinkValue 'A|B,' shows as 'A,B'.
                            var content = string.Join(",", validate.LinkValue.Split(',', '|').Where(a => !string.IsNullOrEmpty(a)));
                            MessageBoxService.Warning("依" + relate.Name + "填的值维持固定值" + content + "，非手动该区域内容");
                            return false;
                        }
                    }
                    //处理视图ViewModel属性计算
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        // A hidden field without a link but with an XmlNodePath is rejected
                        // silently; a hidden field with neither continues to the normal checks.
                        return false;
                    }
                }

                //处理可编辑性
                if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate))
                {
                    // IsFieldCanEdit has the last say for this click; a false result ends it with
                    // no editor.
                    return false;
                }

                //根据类型初始化编辑视图
                switch (validate.Type)
                {
                    case "text":
                        {
                            // The text dialog needs the project entry for its tooltip and value;
                            // without one the click is ignored.
                            if (info == null)
                            {
                                return false;
                            }
                            // Obtained with GetVM rather than GetNewVM; Init loads it with this
                            // field's rule, tooltip, codes and current value before the dialog
                            // opens.
                            WordTextEditViewModel vmInfoEdit = ViewModelExtensions.GetVM<WordTextEditViewModel>();
                            vmInfoEdit.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                            if (WindowManager.ShowDialog(vmInfoEdit) == true)
                            {
                                // info.Value is read after the dialog closes. When it is blank,
                                // the field's placeholder from WordTextFieldEmptyValueCache is
                                // written instead, or null when that cache has no entry for the
                                // field.
                                var wordValue = string.IsNullOrWhiteSpace(info.Value) ? Caliburn.Micro.ExtensionMethods.GetValueOrDefault(StaticObj.WordTextFieldEmptyValueCache, info.WordFieldName) : info.Value;

                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);

                                // Both the document text and the text cache are keyed by
                                // fieldRangeText, the clicked range's text, not by the field name.
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (k, v) =>
                                {

                                    return wordValue;
                                });

                                afterFieldClick();
                            }

                            // Returns false even after a confirmed edit; afterFieldClick has
                            // already signalled the change.
                            return false;
                        }
                    case "date":
                    case "editor":
                        {
                            // Inline editors return at once, and the callback runs later when the
                            // user commits. Only then is newInfo.Value written into the range and
                            // the text cache, skipped when the entry has no WordFieldName, and
                            // afterFieldClick called.
                            wordEditView.ShowEditElement(FieldEditElementType.TextBox, new WordEditorViewModel(validate, info, null, (v, newInfo) =>
                            {
                                //修改Word文档域的文本值，并添加缓存
                                if (!string.IsNullOrEmpty(info.WordFieldName))
                                {
                                    wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, newInfo.Value);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, newInfo.Value, (k, old) =>
                                    {
                                        return newInfo.Value;
                                    });
                                }

                                afterFieldClick();
                            }));

                            return false;
                        }
                    case "sign":
                        {                            
                            // Signature and seal values update the document range but are not
                            // stored in the text cache.
                            wordEditView.ShowEditElement(FieldEditElementType.Sign, new WordEditorViewModel(validate, info, null, (v, newInfo) =>
                            {
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, newInfo.Value);

                                afterFieldClick();
                            }));

                            return false;
                        }
                    case "seal":
                    case "stamp":
                        {
                            wordEditView.ShowEditElement(FieldEditElementType.Seal, new WordEditorViewModel(validate, info, null, (v, newInfo) =>
                            {
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, newInfo.Value);

                                afterFieldClick();
                            }));

                            return false;
                        }
                    case "select":
                        {
                            // The option list is the SelectList entry whose Code equals the rule's
                            // LinkType; null is passed on when none matches.
                            var selectInfo = prjFileInfo.SelectList.FirstOrDefault(a => a.Code == validate.LinkType);
                            wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, selectInfo, (v, newInfo) =>
                            {
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, newInfo.Value);


                                afterFieldClick();
                            }));

                            return false;
                        }
                    case "project":
                        {
                            // Looks up the same entry as info and wraps it alone in a collection;
                            // the dialog title is that entry's Name.
                            var projectInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(a => a.WordFieldName == validate.WordFieldName);
                            var infoList = new ThreadSafeObservableCollection<ProjectNumberInfo> { projectInfo };
                            WordProjectInfoViewModel projectInfoVm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                            projectInfoVm.Init(projectInfo.Name, infoList);
                            // On confirmation the field texts are prepared again and the whole
                            // document refreshed, returning true; a cancelled dialog returns
                            // false.
                            if (WindowManager.ShowDialog(projectInfoVm) == true)
                            {
                                PrepareWordFieldText(prjFileInfo, null);
                                if (FileHelper.IsWordFile(docFullPath))
                                {
                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList,
                                    StaticObj.WordTextFieldValueCache,
                                    StaticObj.WordCheckBoxValueCache,
                                    StaticObj.WordTextFieldEmptyValueCache,
                                    null,
                                    StaticObj.DiabledWordFields,
                                    StaticObj.SyncCanEditWordFieldDict);
                                }
                                return true;
                            }

                            return false;
                        }
                    default:
                        {
                            // Checkbox rules split on whether the clicked code carries a '-'. A
                            // plain field name opens a checkbox-group editor. 'field-option' codes
                            // are toggled right here.
                            if (validate.IsCheckBox == Constants.WORD_CHECK)
                            {
                                if (!fieldCode.Contains("-"))
                                {
                                    var selectInfo = prjFileInfo.SelectList.FirstOrDefault(a => a.Code == validate.LinkType);
                                    wordEditView.ShowEditElement(FieldEditElementType.CheckBoxGroup, new WordEditorViewModel(validate, info, selectInfo, (v, newInfo) =>
                                    {
                                        // When the rule's LinkID is 'xmjl_xmmc' and the entry's
                                        // value is '有', the callback clears the role-name entry
                                        // before writing the clicked range. It looks for
                                        // WORD_FILED_ROLE_NAME first, then WORD_FILED_ROLE_NAME2.
                                        if (validate.LinkID == "xmjl_xmmc")
                                        {
                                            if (info.Value == "有")
                                            {
                                                var nextInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(a => a.WordFieldName == Constants.WORD_FILED_ROLE_NAME);
                                                if (nextInfo == null)
                                                {
                                                    nextInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(a => a.WordFieldName == Constants.WORD_FILED_ROLE_NAME2);
                                                }

                                                if (nextInfo != null)
                                                {
                                                    nextInfo.Value = null;
                                                }
                                            }
                                        }

                                        wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, newInfo.Value);

                                        afterFieldClick();
                                    }));
                                    return false;
                                }
                                else
                                {
                                    //页面复选框变单选框(样式0和样式1)
                                    string content = string.Empty;
                                    // fieldCode contains '-' here, so values has at least two
                                    // parts and values[1] always exists; the values.Length == 1
                                    // tests below cannot be true in this branch.
                                    string[] values = fieldCode.Split('-');
                                    //只有两个值域时才可以切换，切换值域后自身值域文本
                                    bool isSwitch = false;
                                    //利用空间换时间，先把预期结果全部赋值后存到指定变量
                                    Dictionary<string, string> upddateValues = new Dictionary<string, string>();

                                    //内部字段处理规则：
                                    if (values[0] == validate.WordFieldName)
                                    {
                                        // A click on the check-mark option toggles the box. A
                                        // checked value becomes WORD_UNCHECK, or empty when isEdit
                                        // is false, and any other value becomes WORD_CHECK.
                                        if (values.Length == 1 || values[1] == Constants.WORD_CHECK)
                                        {
                                            // isEdit is false only for an optional field whose
                                            // range list also contains the field name with '-☑';
                                            // then unchecking clears the value instead of storing
                                            // WORD_UNCHECK.
                                            bool isEdit = validate.IsRequired == Constants.WORD_CHECK || !allFieldRangeText.Contains(values[0] + "-☑");

                                            info.Value = info.Value == Constants.WORD_CHECK ? (isEdit ? Constants.WORD_UNCHECK : "") : Constants.WORD_CHECK;
                                            // The trimmed range text gets WORD_CHECK when the new
                                            // value is WORD_CHECK and WORD_UNCHECK otherwise, in
                                            // both the batch and the checkbox cache, so a cleared
                                            // value also shows unchecked.
                                            Helper.AddOrUpdate(upddateValues, fieldRangeText.Trim(), info.Value == Constants.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (k, v) =>
                                            {
                                                return info.Value == Constants.WORD_CHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                                            });
                                            isSwitch = true;
                                        }
                                    }
                                    //外部字段处理规则：
                                    if (!isSwitch && values[0] == validate.WordFieldName)
                                    {
                                        // Mirror rule for the empty-box option, tried only when
                                        // the check-mark rule did not run. WORD_UNCHECK toggles to
                                        // WORD_CHECK, or to empty when isEdit is false, and
                                        // anything else becomes WORD_UNCHECK.
                                        if (values.Length == 1 || values[1] == Constants.WORD_UNCHECK)
                                        {
                                            bool isEdit = validate.IsRequired == Constants.WORD_CHECK || !allFieldRangeText.Contains(values[0] + "-□");                                        

                                            info.Value = info.Value == Constants.WORD_UNCHECK ? (isEdit ? Constants.WORD_CHECK : "") : Constants.WORD_UNCHECK;

                                            // Here the range shows the inverse of the value: the
                                            // box is written as WORD_CHECK when info.Value is
                                            // WORD_UNCHECK and as WORD_UNCHECK otherwise,
                                            // including after clearing to empty.
                                            Helper.AddOrUpdate(upddateValues, fieldRangeText.Trim(), info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);

                                            //暂时单个操作
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (k, v) =>
                                            {
                                                return info.Value == Constants.WORD_UNCHECK ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                                            });
                                            isSwitch = true;

                                        }
                                    }

                                 

                                    //需要集中处理的部分：
                                    var updateRows = new List<string>();

                                    // Always true in this branch. When neither toggle rule ran,
                                    // the clicked option acts as a radio choice: it becomes the
                                    // value, and clicking the option already selected clears it.
                                    if (values.Length > 1) //值域存在2个及以上，特殊处理，避免被上面if拦截
                                    {
                                        //如果上面没有处理能够更换值域文本
                                        if (!isSwitch)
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

                                        // Walks every range in the document to sync the field's
                                        // group. Example: ranges 'X', 'X-A' and 'X-B' with the
                                        // value 'A' give text 'A' for 'X', 'X-A' checked and 'X-B'
                                        // unchecked.
                                        foreach (var item in allFieldRangeText)
                                        {
                                            //避免没有切换判断进入复选框切换操作
                                            if (isSwitch && item == fieldCode)
                                            {
                                                // After a toggle the clicked range was already
                                                // written above, so it is skipped here.
                                                continue;
                                            }

                                            //选中的值域处理
                                            if (item == fieldCode.Split('-')[0])
                                            {
                                                // The bare field range holds the chosen option as
                                                // text, in both the batch and the text cache.
                                                Helper.AddOrUpdate(upddateValues, item, info.Value);
                                                StaticObj.WordTextFieldValueCache.AddOrUpdate(item, info.Value, (k, v) =>
                                                {
                                                    return info.Value;
                                                });
                                            }
                                            //其它项的值域处理
                                            else if (item.Split('-')[0] == values[0])
                                            {
                                                // An item reaching here starts with the field name
                                                // plus '-' and is not the bare name, so
                                                // Split('-')[1] exists; it is checked only when its
                                                // option equals the new value.
                                                if (item.Split('-')[1] == info.Value)
                                                {
                                                    content = Constants.WORD_CHECK;
                                                }
                                                else
                                                {
                                                    content = Constants.WORD_UNCHECK;
                                                }

                                                Helper.AddOrUpdate(upddateValues, item, content);
                                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, content, (k, v) =>
                                                {
                                                    return content;
                                                });
                                            }

                                            //全部处理
                                            if (info.WordFieldName == "是否有信息化系统" && info.Value != Constants.WORD_CHECK)
                                            {
                                                // While '是否有信息化系统' is not checked, each of the four
                                                // certification checkboxes found among the ranges is
                                                // forced unchecked in the batch and the checkbox
                                                // cache.
                                                if (item == Constants.WORD_FILED_TBJ_XMJLSFYRZ ||
                                                    item == Constants.WORD_FILED_TBJ_XSSFYRZ ||
                                                    item == Constants.WORD_FILED_TBJ_JSSFYRZ ||
                                                    item == Constants.WORD_FILED_TBJ_GSFZRSFYRZ)
                                                {
                                                    Helper.AddOrUpdate(upddateValues, item, Constants.WORD_UNCHECK);
                                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, Constants.WORD_UNCHECK, (k, v) =>
                                                    {
                                                        return Constants.WORD_UNCHECK;
                                                    });
                                                }

                                                // Meeting the company-head certification range also
                                                // re-derives the project number and queues '投标函' in
                                                // the batch with WORD_FILED_BID as its value. It
                                                // empties the first '关键岗位履历表' table that has rows
                                                // and queues its Id for a table rebuild. This
                                                // happens only if that range is in
                                                // allFieldRangeText.
                                                if (item == Constants.WORD_FILED_TBJ_GSFZRSFYRZ)
                                                {
                                                    var projectNumber = Env_RalvaDexNormal.GetContent(prjFileInfo.ProjectTableList, "投标函");
                                                    var numberInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.Name == "项目编号");
                                                    if (numberInfo != null)
                                                    {
                                                        numberInfo.Value = projectNumber;
                                                    }
                                                    Helper.AddOrUpdate(upddateValues, "投标函", Constants.WORD_FILED_BID);

                                                    var table = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.TableName == "关键岗位履历表" && x.TabRows.Count > 0);

                                                    if (table != null && table.TabRows.Count > 0)
                                                    {
                                                        table.TabRows.Clear();
                                                        updateRows.Add(table.Id);
                                                    }
                                                }
                                            }
                                        }
                                    }


                                    //①根据命令触发关系表命令
                                    if (!string.IsNullOrEmpty(validate.CommandName))
                                    {
                                        // Each '|'-separated command name is invoked by name on
                                        // prjInfoTextVm through Caliburn.Micro with info.Id and
                                        // true as arguments; CommandInfoChanged then receives the
                                        // batch once all have run.
                                        foreach (var cmd in validate.CommandName.Split('|'))
                                        {
                                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmd, null, null, null, new object[] { info.Id, true });
                                        }
                                        CommandInfoChanged(prjFileInfo, validate.WordFieldName, upddateValues);
                                    }
                                    //2.类似写法域，切换值域子项
                                    LinkValueChanged(prjFileInfo, values[0], values[1], upddateValues);

                                    // Unchecking the other-certificate option clears '其它证书名称2'
                                    // when it has a value and queues both of its ranges as
                                    // unchecked. The next two rules empty the table tied to their
                                    // option and queue it for a rebuild.
                                    if (info.WordFieldName == "单位资质证书_其他证书及名称" && info.Value != Constants.WORD_CHECK)
                                    {
                                        var ni = prjFileInfo.ProjectInfoList.FirstOrDefault(a => a.WordFieldName == "其它证书名称2");
                                        if (ni != null && !string.IsNullOrEmpty(ni.Value))
                                        {
                                            ni.Value = "";
                                            Helper.AddOrUpdate(upddateValues, "其它证书名称2", Constants.WORD_UNCHECK);
                                            Helper.AddOrUpdate(upddateValues, "其它证书名称2_B", Constants.WORD_UNCHECK);
                                        }
                                    }
                                    else if (info.WordFieldName == "单位资质证书_其他及名称2" && info.Value != Constants.WORD_CHECK)
                                    {
                                        var nextTable = prjFileInfo.ProjectTableList.FirstOrDefault(a => a.WordFieldName == "表1投标人企业概况_单位资质证书");
                                        if (nextTable != null && nextTable.TabRows.Count > 0)
                                        {
                                            nextTable.TabRows.Clear();
                                            updateRows.Add(nextTable.Id);
                                        }
                                    }
                                    else if (info.WordFieldName == "单位工商执照_其他及名称2" && info.Value != Constants.WORD_CHECK)
                                    {
                                        var nextTable = prjFileInfo.ProjectTableList.FirstOrDefault(a => a.WordFieldName == "表1投标人企业概况_投标人营业执照");
                                        if (nextTable != null && nextTable.TabRows.Count > 0)
                                        {
                                            nextTable.TabRows.Clear();
                                            updateRows.Add(nextTable.Id);
                                        }
                                    }

                                    // Only when some table was emptied above are the tables
                                    // prepared again and pushed to the view, before the field
                                    // texts.
                                    if (updateRows.Count > 0)
                                    {
                                        PrepareWordTable(prjFileInfo, updateRows);
     
                                        wordEditView.UpdateTable(StaticObj.WordTableCache);
                                    }

                                    // All collected range values reach the document in one call;
                                    // the cast selects the dictionary overload. This path returns
                                    // true without calling afterFieldClick.
                                    wordEditView.UpdateWordFieldText(prjFileInfo, (IDictionary<string, string>)upddateValues);
                                    return true;
                                }

                            }
                            else
                            {
                                // Non-checkbox rules of any other type get the checkbox-group
                                // editor with the LinkType option list; its callback writes the
                                // chosen value into the range only.
                                var selectInfo = prjFileInfo.SelectList.FirstOrDefault(a => a.Code == validate.LinkType);
                                wordEditView.ShowEditElement(FieldEditElementType.CheckBoxGroup, new WordEditorViewModel(validate, info, selectInfo, (v, newInfo) =>
                                {
                                    wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, newInfo.Value);

                                    afterFieldClick();
                                }));
                                return false;
                            }
                        }
                }    
             
            }

            // Reached when no validation rule matches the clicked field.
            return false;
        }
    }
}
