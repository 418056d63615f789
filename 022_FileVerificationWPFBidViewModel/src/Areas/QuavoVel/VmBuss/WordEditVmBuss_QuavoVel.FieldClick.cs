/*
 * Handles a click on a Word document field for this area by checking the field against its
 * validation entry and project info, then choosing how it may be edited. Bidder and consortium
 * fields open a table dialog. Other fields must pass the enabled flag, the hidden-field link check
 * and IsFieldCanEdit before an editor is chosen by TypeLinkId, Type or IsCheckBox. Some editors
 * are modal dialogs whose results are pushed back into the document through wordEditView and the
 * shared StaticObj caches. Others are inline editors shown by the view, and checkbox rows are
 * toggled in place. The method returns true only after the bidder table, an accepted table dialog
 * or an in-place checkbox row change.
 */
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using System.Linq;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System.Collections.Generic;
using System;
using FileVerification.WPF.ViewModelBase.Interface;
using FileVerification.Business.Interface;
using Caliburn.Micro;
using FileVerification.WPF.Bid.ViewModel.Word;

namespace FileVerification.WPF.Bid.ViewModel.Areas.QuavoVel.VmBuss
{
    public partial class WordEditVmBuss_QuavoVel : WordeEditVmBussBase
    {
        /// <summary>
        /// 点击域后
        /// </summary>
        public override bool FieldClick<T>(
            BidderFileInfo prjFileInfo,
            string fieldCode,
            string fieldRangeText,
            List<string> allFieldRangeText,
            string currentDocUrl,
            T prjInfoTextVmT,
            IWordEditViewModelService wordEditView,
            IWordOperate wordOperate,
            System.Action afterFieldClick)
        {
            // The `as` cast gives null when T is not ProjectInfoTextViewModel; the value is used
            // only as the target of the actions named in CommandName in the checkbox branch.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;

            // A null or empty field code has nothing to look up, so the click is ignored.
            if (string.IsNullOrEmpty(fieldCode))
            {
                return false;
            }

            // Bidder fields always open the bidder table. Consortium fields open it only when the
            // project accepts consortia and at least one project item needs consortium input.
            if (BaseEnv.BidderInfoFields.Contains(fieldCode)
                    || (prjFileInfo.IsAcceptConsortium
                        && BaseEnv.LhtInfoFields.Contains(fieldCode)
                        && prjFileInfo.ProjectInfoList.Any(a => a.NeedInputConsortium))
                )
            {
                var vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                var editInfo = prjFileInfo.GetEditInfo(true);

                // The dialog is modal, and true is returned whatever it returns.
                vm.Init(editInfo, "投标单位信息", "table9", "", 1);
                base.WindowManager.ShowDialog(vm);
                return true;
            }

            // The raw field code is reduced with GetSourceFieldCode, and the validation entry may
            // match any of its four Word field names.
            var code = FormatHelper.GetSourceFieldCode(fieldCode);
            var validate = prjFileInfo.ValidateList.FirstOrDefault(a => a.WordFieldName == code || a.WordFieldName2 == code || a.WordFieldName3 == code || a.WordFieldName4 == code);

            if (validate != null)
            {
                // The project item is found by the entry's primary WordFieldName, so a match
                // through names 2 to 4 still resolves to the primary item.
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(a => a.NameCode == validate.WordFieldName);
                //如果是否，判断验证不为可修改时不能修改
                if (validate.IsEnabled == "0")
                {
                    return false;
                }

                if (info != null)
                {
                    //隐藏域的时候
                    if (info.IsHide)
                    {
                        // A hidden field that has a link may be edited only when the linked item's
                        // value agrees with LinkValue, in either direction of the ',' or '|'
                        // split. With LinkValue "A|B", a linked value "B" passes. A value "C"
                        // shows "请先填入<name>的A或B再进行操作！" and stops. If the linked item is missing or
                        // its value is empty, the check is skipped.
                        if (!string.IsNullOrEmpty(info.LinkID))
                        {
                            //联动
                            var prjinfo = prjFileInfo.ProjectInfoList.FirstOrDefault(a => a.NameCode == info.LinkID);
                            if (prjinfo != null)
                            {
                                if (!string.IsNullOrEmpty(prjinfo.Value))
                                {
                                    if (prjinfo.Value != validate.LinkValue 
                                        && !prjinfo.Value.Split(new char[] { ',', '|' }).Contains(validate.LinkValue)
                                        && !validate.LinkValue.Split(new char[] { ',', '|' }).Contains(prjinfo.Value))
                                    {
                                        // Empty pieces, such as those left by a trailing
                                        // separator, are dropped before the options are joined
                                        // with 或.
                                        var v= string.Join("或",validate.LinkValue.Split(new char[] { ',', '|' }).Where(a=>!string.IsNullOrEmpty(a)));
                                        base.MessageBoxService.Warning("请先填入" + prjinfo.Name + "的" + v +"再进行操作！");
                                        return false;
                                    }

                                }
                            }
                        }
                        else
                        {
                            // A hidden field with no link is rejected only when it has an XML node
                            // path; otherwise it goes on to the checks below.
                            if (!string.IsNullOrEmpty(validate.XmlNodePath))
                            {
                                return false;
                            }
                        }
                    }
                }


                // This link check applies to every field, hidden or not.
                if (!IsFieldCanEdit(prjFileInfo, code, validate))
                {
                    return false;
                }

                //序列 表格
                if (!string.IsNullOrEmpty(validate.TypeLinkId))
                {
                    //报价项
                    var infos = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjFileInfo.ProjectInfoList.Where(a => a.HeadIndex.ToString() == validate.TypeLinkId).ToList());

                    if (infos != null)
                    {
                        var vm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);

                        vm.Init(validate.Name, infos);
                        var result = base.WindowManager.ShowDialog(vm);

                        if (result == true)
                        {
                            // After acceptance the field texts are prepared, and only when the
                            // current document is a Word file is the whole document refreshed from
                            // the shared caches.
                            PrepareWordFieldText(prjFileInfo);

                            if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                            {
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList,
                                 StaticObj.WordTextFieldValueCache,
                                 StaticObj.WordCheckBoxValueCache,
                                 StaticObj.WordTextFieldEmptyValueCache,
                                 null,
                                 StaticObj.DiabledWordFields,
                                 StaticObj.SyncCanEditWordFieldDict
                                 );
                            }

                            return true;
                        }

                        return false;
                    }
                }
                //文本框
                if (validate.Type == "1")
                {
                    // The text editor changes info.Value; without info the click is ignored.
                    if (info == null)
                    {
                        return false;
                    }

                    var vm = ViewModelExtensions.GetVM<WordTextEditViewModel>(true);

                    // The dialog edits info.Value, which is read back below.
                    vm.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);

                    var result = base.WindowManager.ShowDialog(vm);
                    if (result == true)
                    {
                        // An empty edited value falls back to the placeholder cached for
                        // info.WordFieldName.
                        var wordValue = string.IsNullOrEmpty(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;

                        wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                        // The shown text is recorded under the range text in the same text cache
                        // that UpdateAllWord receives.
                        StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (oldvalue, newvalue) => wordValue);

                        // The callback runs only when the dialog is accepted; the result is false
                        // either way.
                        afterFieldClick.Invoke();
                    }

                    return false;
                }
                //下拉
                else if (validate.Type == "2" || validate.Type == "3")
                {

                    // Types 2 and 3 get the inline combo editor. The method returns as soon as the
                    // editor is shown, without waiting for a choice.
                    wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor,
                      new WordEditorViewModel(validate, info, null, (vali, pnInfo) =>
                      {

                      }));

                    return false;
                }
                //单选
                else if (validate.Type == "11")
                {
                    // Type 11 follows the same inline pattern with a radio list.
                    wordEditView.ShowEditElement(FieldEditElementType.RadioButtonlist,
                     new WordEditorViewModel(validate, info, null, (vali, pnInfo) =>
                     {

                     }));

                    return false;
                }
                //时间
                else if (validate.Type == "5" || validate.Type == "6")
                {
                    // Types 5 and 6 follow the same inline pattern with a date editor.
                    wordEditView.ShowEditElement(FieldEditElementType.DateEditor,
                     new WordEditorViewModel(validate, info, null, (vali, pnInfo) =>
                     {

                     }));

                    return false;
                }
                //报价项
                else if (validate.Type == "10")
                {
                    //报价项只加本身这一项
                    var infos = prjFileInfo.ProjectInfoList.FirstOrDefault(a => a.NameCode == fieldCode);
                    var list = new ThreadSafeObservableCollection<ProjectNumberInfo>();

                    list.Add(infos);

                    if (infos != null)
                    {
                        var vm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);

                        vm.Init(infos.Name, list);
                        var result = base.WindowManager.ShowDialog(vm);

                        if (result == true)
                        {
                            PrepareWordFieldText(prjFileInfo);

                            if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                            {
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList,
                                 StaticObj.WordTextFieldValueCache,
                                 StaticObj.WordCheckBoxValueCache,
                                 StaticObj.WordTextFieldEmptyValueCache,
                                 null,
                                 StaticObj.DiabledWordFields,
                                 StaticObj.SyncCanEditWordFieldDict
                                 );
                            }
                        }

                        // False is returned even after an accepted dialog, unlike the table branch
                        // above.
                        return false;
                    }
                }
                //复选框
                else if (validate.IsCheckBox == "1")
                {
                    //复选框域对应
                    if (!fieldCode.Contains("-"))
                    {
                        // A code without a dash stands for the whole checkbox field. It gets the
                        // inline checkbox editor with the select item whose HeadIndex matches
                        // WordFieldName.
                        var select = prjFileInfo.SelectList.FirstOrDefault(a => a.HeadIndex.ToString() == validate.WordFieldName);

                        wordEditView.ShowEditElement(FieldEditElementType.Checkbox,
                     new WordEditorViewModel(validate, info, select, (vali, pnInfo) =>
                      {

                      }));

                        return false;
                    }

                    //复选框行对应
                    var values = fieldCode.Split(new char[] { '-' });
                    //this 我们名称为已勾选,对方名称为未勾选,或为收回勾选
                    string content = string.Empty;
                    var value = false;
                    var wordCacheDict = new Dictionary<string, string>();
                    var rowText = values.Length > 1 ? values[1] : string.Empty;

                    //内页改变样式
                    if (values[0] == validate.WordFieldName)
                    {
                        // A bare name or the row text "不勾选" toggles info.Value. For example, "勾选"
                        // becomes "不勾选", and WORD_CHECK is then written for the trimmed range
                        // text.
                        if (values.Length == 1 || values[1] == "不勾选")
                        {
                            info.Value = info.Value == "不勾选" ? "勾选" : "不勾选";
                            wordCacheDict.AddOrUpdate(fieldRangeText.Trim(), info.Value == "不勾选" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);

                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "不勾选" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (oldvalue, newvalue) => info.Value == "不勾选" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);

                            value = true;
                        }
                    }
                    // This mirror case runs only when the first toggle did not. In practice it is
                    // reached only for the row text "勾选", because a bare name is always handled
                    // above.
                    if (!value)
                    {
                        if (values[0] == validate.WordFieldName)
                        {
                            if (values.Length == 1 || values[1] == "勾选")
                            {
                                info.Value = info.Value == "勾选" ? "不勾选" : "勾选";
                                wordCacheDict.AddOrUpdate(fieldRangeText.Trim(), info.Value == "勾选" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);

                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "勾选" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (oldvalue, newvalue) => info.Value == "勾选" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);

                                value = true;
                            }
                        }
                    }

                    // Word选中行对应格，只有点击的时候可以改变Word
                    if (values.Length > 1)
                    {
                        //勾选对应
                        if (!value)
                        {
                            if (info.Value != values[1])
                            {
                                info.Value = values[1];
                            }
                            else
                            {
                                info.Value = "";
                                rowText = StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName);
                            }
                        }

                        // Every range of the same name is rewritten: the bare name gets the row
                        // text, and each dashed range gets a check mark only when its row text
                        // equals info.Value.
                        foreach (var fi in allFieldRangeText)
                        {

                            // After a toggle above, the clicked range is skipped because its mark
                            // was already set.
                            if (!(value && fi == fieldCode))
                            {
                                // The bare code (text before the dash) is the field that shows the
                                // chosen row text, so it gets that text as plain text, not a check
                                // mark.
                                if (fi == fieldCode.Split(new char[] { '-' })[0])
                                {
                                    wordCacheDict.AddOrUpdate(fi, rowText);

                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fi, rowText, (oldvalue, newvalue) => rowText);
                                }
                                else if (fi.Split(new char[] { '-' })[0] == values[0])
                                {
                                    // Only dashed names reach this point, because a bare range
                                    // equal to values[0] is caught by the first condition, so
                                    // index 1 exists.
                                    if (fi.Split(new char[] { '-' })[1] == info.Value)
                                    {
                                        content = Constants.WORD_CHECK;
                                    }
                                    else
                                    {
                                        content = Constants.WORD_UNCHECK;
                                    }

                                    wordCacheDict.AddOrUpdate(fi, content);

                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fi, content, (oldvalue, Newvalue) => content);
                                }
                            }
                        }
                    }

                    //执行事件
                    if (!string.IsNullOrEmpty(validate.CommandName))
                    {
                        // CommandName holds '|'-separated action names, each invoked on the
                        // project view model with info.Id. CommandInfoChanged then gets the same
                        // wordCacheDict.
                        var actions = validate.CommandName.Split(new char[] { '|' });
                        foreach (var action in actions)
                        {
                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, action, null, null, null, info.Id, true);
                        }

                        CommandInfoChanged(prjFileInfo, validate.WordFieldName, wordCacheDict);
                    }

                    // Linked fields receive the clicked row text when a toggle ran, and otherwise
                    // the new info.Value.
                    LinkValueChanged(prjFileInfo, values[0], value ? values[1] : info.Value, wordCacheDict);

                    // All the collected range changes are written to the document in one call.
                    wordEditView.UpdateWordFieldText(prjFileInfo, wordCacheDict);

                    return true;
                }
                else
                {
                    // Any field that is not a checkbox and not one of the types above still gets
                    // the inline checkbox editor, with its matching select item.
                    var info1 = prjFileInfo.SelectList.FirstOrDefault(a => a.HeadIndex.ToString() == validate.WordFieldName);

                    wordEditView.ShowEditElement(FieldEditElementType.Checkbox,
                      new WordEditorViewModel(validate, info, info1, (vali, pnInfo) =>
                      {

                      }));

                    return false;
                }
            }

            // A field with no validation entry cannot be edited here.
            return false;
        }

        /// <summary>
        /// A field without LinkID is always editable. With LinkID, it is editable only if some
        /// validation row named by LinkID has a project item with a non-empty value found inside
        /// LinkValue.
        /// </summary>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                var linkvalidates = prjFileInfo.ValidateList.Where(a => a.WordFieldName == validate.LinkID).ToList();

                foreach (var validateInfoLink in linkvalidates)
                {
                    var prjinfo = prjFileInfo.ProjectInfoList.FirstOrDefault(b => b.NameCode == validateInfoLink.WordFieldName);

                    if (prjinfo != null)
                    {
                        // This is a substring test on the whole LinkValue string, so a LinkValue
                        // of "是,否" accepts "否" as well as "是,否".
                        if (!string.IsNullOrEmpty(prjinfo.Value) && validate.LinkValue.Contains(prjinfo.Value))
                        {
                            return true;
                        }
                    }
                }
                // No linked row, no matching item or no agreeing value means the field is locked.
                return false;
            }
            return true;
        }
    }
}
