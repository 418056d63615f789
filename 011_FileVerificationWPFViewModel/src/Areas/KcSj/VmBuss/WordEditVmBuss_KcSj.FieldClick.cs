/*
 * Handles a click on a field in the Word document: it decides whether the field may be edited,
 * then opens the matching editor or applies a checkbox change. Four fixed field codes open a table
 * dialog at once. Any other code is mapped to its validation entry and project info, which must
 * pass the enabled, hidden-link and IsFieldCanEdit checks before validate.Type picks the editor.
 * Inline editors are shown through wordEditView with callbacks that later write the value back and
 * run afterFieldClick, while modal dialogs and grouped checkboxes update the document before
 * returning. A grouped checkbox click collects every field to rewrite in one dictionary, mirrors
 * the values into the shared StaticObj caches, and writes the dictionary to the document in a
 * single call at the end.
 */
using Caliburn.Micro;
using FileVerification.Common.Entities;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Interface;
using FileVerification.WPF.ViewModel.Word;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Business.Interface;


namespace FileVerification.WPF.ViewModel.Areas.KcSj.VmBuss
{
    public partial class WordEditVmBuss_KcSj : WordeEditVmBussBase
    {
        /// <summary>
        /// 点击文本域
        /// </summary>
        /// <param name="fieldRangeText">要修改的文本域的Range</param>
        /// <param name="prjInfoTextVmT"> 项目信息替换VM</param>
        /// <param name="currentDocUrl">当前的Word文件地址</param>
        public override bool FieldClick<T>(Model.BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText,
            string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The as cast gives null when the caller passes another type; prjInfoTextVm is only
            // used further down, as the target of the checkbox commands.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            // An empty code has nothing to look up, so the click is reported as not handled.
            if (string.IsNullOrEmpty(fieldCode))
            {
                return false;
            }
            else
            {
                // The four table fields skip all validation below. Each builds a fresh
                // WordTablesViewModel, gives it the bid file's edit info, a table key and a file
                // name, shows it modally and reports the click as handled whatever the dialog
                // returns.
                switch (fieldCode)
                {

                    case @"SingleCostDetail":

                        #region 打开单价明显表弹窗
                        var cost0 = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                        var fileInfo0 = prjFileInfo.GetEditInfo(true);
                        cost0.Init(fileInfo0, @"SingleCostDetail", @"单价明细表.xlsx", "");
                        this.WindowManager.ShowDialog(cost0);
                        return true;
                    #endregion

                    case @"总价明细表":

                        #region 打开总价明显表弹窗

                        var cost = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                        var fileInfo = prjFileInfo.GetEditInfo(true);
                        // Unlike the other three table cases, the name passed here has no file
                        // extension.
                        cost.Init(fileInfo, @"总价明细表", @"总价明细表", "");
                        this.WindowManager.ShowDialog(cost);
                        return true;

                    #endregion

                    case @"zzcsbj":

                        #region 打开资质厂设备表弹窗

                        var zzcsbjCost = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                        var fileInfozzcsbj = prjFileInfo.GetEditInfo(true);
                        zzcsbjCost.Init(fileInfozzcsbj, @"zzcsbj", @"资质厂设备清单表.xlsx", "");
                        this.WindowManager.ShowDialog(zzcsbjCost);
                        return true;

                    #endregion

                    case @"jsztfgA0":

                        #region  打开技术条款明细表弹窗
                        var jsztfg = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                        var fileInfo2 = prjFileInfo.GetEditInfo(true);

                        jsztfg.Init(fileInfo2, @"jsztfgA0", @"技术条款偏离表.xlsx", "");

                        this.WindowManager.ShowDialog(jsztfg);
                        return true;

                    #endregion

                    default:
                        break;
                }
            }
            // The validation lookups below use the code returned by
            // FormatHelper.GetSourceFieldCode. The table cases above, IsFieldCanEdit and the
            // checkbox parsing further down still use the raw fieldCode.
            var wordFieldCode = FormatHelper.GetSourceFieldCode(fieldCode);

            //当前处理的Word域
            var validate = prjFileInfo.ValidateList.FirstOrDefault(p => p.WordFieldName == wordFieldCode);
            // For BuyerName the match by name is replaced. The validation entry used is the one
            // whose WordFieldName equals the Id of the first project info picked by its ValueType.
            if (wordFieldCode == "BuyerName")
            {
                //招标书编号信息ID
                var tjzbhxrInfoId = prjFileInfo.ProjectInfoList.Where(p => p.ValueType == "").Select(p => p.Id).FirstOrDefault();
                validate = prjFileInfo.ValidateList.FirstOrDefault(p => p.WordFieldName == tjzbhxrInfoId);
            }
            // Fields with no validation entry cannot be edited through this method.
            if (validate == null)
            {
                return false;
            }

            #region 查找当前处理的项目信息
            // info may be null here. The hidden-link block skips a null info, and both text-edit
            // paths stop without editing when it is null.
            var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validate.WordFieldName);
            // An entry whose IsEnabled is "0" disables the field outright, before any hidden or
            // link rule is applied.
            if (validate.IsEnabled == "0")
            {
                return false;
            }
            Model.ProjectNumberInfo linkInfo = null;
            #region 如果此项目信息隐藏,且与其他物理机共享数据，则修改点击编辑域的值
            // A hidden info can only change through its link. With a LinkID the value must be
            // compatible with the linked info's value; without one, the click is refused whenever
            // the entry has an XmlNodePath.
            if (info != null && info.IsHide == true)
            {
                if (!string.IsNullOrEmpty(info.LinkID))
                {
                    linkInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == info.LinkID);
                    // When the linked info is not found, no compatibility check is made and the
                    // click goes on.
                    if (linkInfo != null)
                    {
                        //如果此项目信息隐藏,且链接的信息与当前验证信息不符
                        if (linkInfo.Value != validate.LinkValue)
                        {
                            // Compatible means the linked value is empty, or one side's comma or
                            // bar separated list contains the other; for example "a|b" against "a"
                            // passes and "c" against "a|b" is refused. An empty linked value
                            // never leads to the warning.
                            if (!string.IsNullOrEmpty(linkInfo.Value) && !linkInfo.Value.Split(',', '|').Contains(validate.LinkValue) && !validate.LinkValue.Split(',', '|').Contains(linkInfo.Value))
                            {
                                // The warning lists the values that were refused. For example, a
                                // LinkValue of "a|b" shows as "a 、 b", and empty pieces are
                                // dropped.
                                string shareValues = string.Join(" 、 ", validate.LinkValue.Split(',', '|').Where(x => !string.IsNullOrEmpty(x)));
                                this.MessageBoxService.Warning(@"此项与【" + linkInfo.Name + @"】相同,不能修改为：" + shareValues + "！");
                                return false;
                            }
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        return false;
                    }
                }

            }
            #endregion
            #region 设置文本域可编辑性
            // This is the last gate before an editor is chosen. It receives the raw fieldCode
            // rather than the mapped one.
            if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate))
            {
                return false;
            }
            #endregion

            #endregion

            // Cases that only show an inline editor break and the method returns false, because
            // the edit finishes later in the editor's callback. Only a confirmed project-info
            // dialog and the grouped checkbox path return true.
            switch (validate.Type)
            {
                case "wordTextEdit":
                    #region designation="wordTextEdit" value="1"
                    {
                        //弹出文本编辑窗口
                        if (info == null) return false;
                        var textInfoDialog = ViewModelExtensions.GetVM<WordTextEditViewModel>();
                        textInfoDialog.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                        // ShowDialog returns a nullable bool, and only an explicit true applies
                        // the change. Cancelling or closing the dialog leaves the document as it
                        // was.
                        if (this.WindowManager.ShowDialog(textInfoDialog) == true)
                        {
                            // The value is read from info after the dialog closes, so the dialog's
                            // edit must have reached info. When it is empty, the text cached for
                            // info.WordFieldName in the empty-value cache is written instead. The
                            // same text is stored in the text cache under fieldRangeText, which is
                            // one of the caches UpdateAllWord reads.
                            var wordValue = string.IsNullOrEmpty(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (key, oldValue) => wordValue);
                            afterFieldClick();
                        }
                    }
                    #endregion
                    break;
                case "wordInfoEdit":
                    #region designation="wordInfoEdit" value="2"
                    // This uses the same dialog flow as wordTextEdit, but deferred: the edit
                    // element is shown first, and the dialog opens only when its callback runs.
                    wordEditView.ShowEditElement(FieldEditElementType.编辑信息, new WordEditorViewModel(validate, info, null, (v, i) =>
                    {
                        //弹出文本编辑窗口
                        if (info == null) return;
                        var textInfoDialog = ViewModelExtensions.GetVM<WordTextEditViewModel>();
                        textInfoDialog.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                        if (this.WindowManager.ShowDialog(textInfoDialog) == true)
                        {
                            var wordValue = string.IsNullOrEmpty(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (key, oldValue) => wordValue);
                            afterFieldClick();
                        }
                    }));
                    #endregion
                    break;
                case "wordDateEdit":
                    #region designation="wordDateEdit" value="3"
                    wordEditView.ShowEditElement(FieldEditElementType.DateEditor, new WordEditorViewModel(validate, info, null, (v, i) =>
                    {
                        //弹出日期编辑窗口
                        if (info == null) return;
                        var textInfoDialog = ViewModelExtensions.GetVM<WordTextEditViewModel>();
                        textInfoDialog.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                        if (this.WindowManager.ShowDialog(textInfoDialog) == true)
                        {
                            // Instead of updating one field, a confirmed date edit refreshes the
                            // whole document from the shared caches. PrepareWordFieldText runs
                            // first, and the refresh is skipped when BaseDir plus currentDocUrl is
                            // not a Word file.
                            PrepareWordFieldText(prjFileInfo);
                            //更新当前域
                            if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache,
                                    StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                        }
                    }));
                    #endregion
                    break;
                case "gridEdit":
                    #region designation="gridEdit" value="6"
                    wordEditView.ShowEditElement(FieldEditElementType.TextBox, new WordEditorViewModel(validate, info, null, (v, i) =>
                    {
                        // The grid editor writes info.Value straight into the field, with no
                        // empty-value fallback and no cache update.
                        wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, info.Value);
                        afterFieldClick();
                    }));
                    #endregion
                    break;
                case "pureEditor":
                    #region designation="pureEditor" value="4"

                    #endregion
                    // pureEditor does nothing here; it ends at the final return false.
                    break;
                case "divisionBoxcombine":
                    #region designation="divisionBoxcombine" value="7"
                    // The combo editor's options come from the select-list entry named by
                    // LinkSelID, and element is null when none matches. Its callback only runs
                    // afterFieldClick and writes nothing to the document itself.
                    var element = prjFileInfo.SelectList.FirstOrDefault(p => p.Id == validate.LinkSelID);
                    wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, element, (v, i) =>
                    {
                        afterFieldClick();
                    }));
                    #endregion 
                    break;
                case "projectInfoEdit":
                    #region designation="projectInfoEdit" value="9"
                    // The project-info dialog edits a collection that starts out holding just this
                    // one info.
                    var prjInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validate.WordFieldName);
                    var prjInfos = new ThreadSafeObservableCollection<Model.ProjectNumberInfo>();
                    //先将当前信息加入
                    prjInfos.Add(prjInfo);
                    { 
                        var textInfoDialog = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                        textInfoDialog.Init(prjInfo.Name, prjInfos);
                        // Only a confirmed dialog refreshes the document and returns true. A
                        // cancelled dialog breaks out, and the method returns false.
                        if (this.WindowManager.ShowDialog(textInfoDialog) == true)
                        {
                            //重置
                            PrepareWordFieldText(prjFileInfo);
                            if (FileVerification.Common.FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                            {
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            }
                            return true;
                        } 
                        break;
                    }
                    #endregion
                default:
                    #region designation="checkBox" value="5"
                    // A checkbox entry whose field code has no "-" suffix gets an inline checkbox
                    // editor. So does every non-checkbox entry, in the else branch. Both return
                    // false, because the callback applies the value later.
                    if (validate.IsCheckBox == "1")
                    {
                        if (!fieldCode.Contains("-"))
                        {
                            var select = prjFileInfo.SelectList.FirstOrDefault(p => p.Id == validate.LinkSelID);
                            wordEditView.ShowEditElement(FieldEditElementType.复选框, new WordEditorViewModel(validate, info, select, (v, i) =>
                            {
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, info.Value);
                                afterFieldClick();
                            }));
                            return false;
                        }
                        string DocFieldContent = string.Empty;
                        // Codes here have the form prefix-option, for example "cRE-b" or
                        // "isUnionTender-true". Because the code contains "-", strArr has at least
                        // two parts.
                        var strArr = fieldCode.Split('-');

                        // isClick records that one of the true/false branches has already toggled
                        // the clicked box. The loop below then skips that box so its new state is
                        // kept.
                        bool isClick = false;//标记已经处理的复选框
                        var dic = new Dictionary<string, string>();

                        #region 复选框全量互斥复选框处理
                        // canUncheck is true when the field is required or when the bare prefix is
                        // not itself a field in the document; it decides whether unchecking gives
                        // "false" or "".
                        if (strArr[0] == validate.WordFieldName && (strArr.Length == 1 || strArr[1] == "true"))
                        {
                            var canUncheck = validate.IsRequired == "1" || !allFieldRangeText.Contains(strArr[0] + "");
                            // For example, "" becomes "true" and the box is checked. A second
                            // click turns "true" into "false", or into "" when canUncheck fails,
                            // and the box shows unchecked.
                            info.Value = info.Value == "true" ? (canUncheck ? "false" : "") : "true";
                            dic.AddOrUpdate(fieldRangeText.Trim(), info.Value == "true" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "true" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (oldKey, oldValue) => info.Value == "true" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                            isClick = true;
                        }
                        //全量互斥复选框
                        else if (strArr[0] == validate.WordFieldName && (strArr.Length == 1 || strArr[1] == "false"))
                        {
                            // This mirrors the branch above with the roles swapped. The box shows
                            // checked when info.Value is "false", and a second click turns it into
                            // "true" or "", under the same rule.
                            var canCheck = validate.IsRequired == "1" || !allFieldRangeText.Contains(strArr[0] + "");
                            info.Value = info.Value == "false" ? (canCheck ? "true" : "") : "false";
                            dic.AddOrUpdate(fieldRangeText.Trim(), info.Value == "false" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "false" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (oldKey, oldValue) => info.Value == "false" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                            isClick = true;
                        }
                        #endregion
                        if (strArr.Length > 1)
                        {
                            if (!isClick)
                            {
                                // Any other option selects itself, or clears the selection when it
                                // was already chosen. For example, info.Value "a" with a click on
                                // "cRE-b" gives "b"; clicking "cRE-b" again gives "".
                                if (info.Value != strArr[1])
                                {
                                    info.Value = strArr[1];
                                }
                                else
                                {
                                    info.Value = "";
                                }
                            }

                            // Every document field is reconciled with the new value. The bare
                            // prefix field receives the clicked option's text. Each sibling box
                            // with the same prefix is checked only when its option equals
                            // info.Value, so no sibling stays checked after a clear. For "cRE-b"
                            // with siblings "cRE-a" and "cRE-b", "cRE-a" is unchecked and "cRE-b"
                            // is checked.
                            foreach (var key in allFieldRangeText)
                            {
                                if (!isClick || key != fieldCode)
                                {
                                    if (key == fieldCode.Split('-')[0])
                                    {
                                        dic.AddOrUpdate(key, strArr[1]);
                                        StaticObj.WordTextFieldValueCache.AddOrUpdate(key, strArr[1], (oldKey, oldValue) => strArr[1]);
                                    }
                                    else if (key.Split('-')[0] == strArr[0])
                                    {
                                        if (key.Split('-')[1] == info.Value)
                                        {
                                            DocFieldContent = Constants.WORD_CHECK;
                                        }
                                        else
                                        {
                                            DocFieldContent = Constants.WORD_UNCHECK;
                                        }
                                        dic.AddOrUpdate(key, DocFieldContent);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(key, DocFieldContent, (oldKey, oldValue) => DocFieldContent);
                                    }
                                    // For an isBidDocument click, the X1 and X2 boxes are set
                                    // unchecked in the batch, whichever option was chosen.
                                    if (fieldCode.Split('-')[0] == "isBidDocument")
                                    {
                                        if (key.Trim() == "isBidDocument-X1" || key.Trim() == "isBidDocument-X2")
                                        {
                                            dic.AddOrUpdate(key.Trim(), Constants.WORD_UNCHECK);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), Constants.WORD_UNCHECK, (oldKey, oldValue) => oldKey);
                                        }
                                    }
                                }
                            }
                        }
                        // Each configured command name is invoked on the project-info view model
                        // with the info Id and true. CommandInfoChanged runs only when at least
                        // one command name is set, and it receives the same batch.
                        if (!string.IsNullOrEmpty(validate.CommandName))
                        {
                            var commandNames = validate.CommandName.Split('|');
                            foreach (var commandName in commandNames)
                            {
                                Caliburn.Micro.Action.Invoke(prjInfoTextVm, commandName, null, null, null, new object[2] { info.Id, true });
                            }
                            #region 2.触发命令
                            CommandInfoChanged(prjFileInfo, validate.WordFieldName, dic);
                            #endregion
                        }
                        #region 3.截取值进行联动
                        // LinkValueChanged runs on every grouped checkbox click. It gets the
                        // prefix, the clicked option and the same batch dictionary.
                        LinkValueChanged(prjFileInfo, strArr[0], strArr[1], dic);
                        #endregion
                        #region 4.投标文件复选框联动
                        // After a BuyerName or CJBidDocument click, every field whose key contains
                        // "投标文件" is reset. It takes the cached empty-value text for "投标文件" when
                        // one exists, and the unchecked mark otherwise.
                        if (validate.WordFieldName == "BuyerName" || fieldCode.Split('-')[0] == "CJBidDocument")
                        {
                            foreach (var key in allFieldRangeText)
                            {
                                if (key.Contains("投标文件"))
                                {
                                    DocFieldContent = Constants.WORD_UNCHECK;
                                    if (StaticObj.WordTextFieldEmptyValueCache.ContainsKey("投标文件"))
                                    {
                                        DocFieldContent = StaticObj.WordTextFieldEmptyValueCache["投标文件"];
                                    }
                                    dic.AddOrUpdate(key, DocFieldContent);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(key, DocFieldContent, (oldKey, oldValue) => DocFieldContent);
                                }
                            }
                        }
                        #endregion

                        #region 7.联合体投标域联动
                        if (fieldCode == "isUnionTender-true")   //如果是选中联合体投标，则同时填写一个空格
                        {
                            dic.AddOrUpdate("投标人（单位盖章）", "        ");
                        }
                        #endregion
                        #region 8.联合体投标书戳记的不需要再二次修改
                        // Any isUnionTender value other than "true" blanks the four consortium
                        // seal and date fields in both the text cache and the batch. It also
                        // writes the whole text cache to the document at once, before the batch
                        // write at the end.
                        if (info.WordFieldName == "isUnionTender" && info.Value != "true")
                        {
                            StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体牵头人投标人盖章", Constants.WORD_UNCHECK, (oldKey, oldValue) => Constants.WORD_UNCHECK);
                            dic.AddOrUpdate("联合体牵头人投标人盖章", Constants.WORD_UNCHECK);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体牵头人投标人盖章日期", Constants.WORD_UNCHECK, (oldKey, oldValue) => Constants.WORD_UNCHECK);
                            dic.AddOrUpdate("联合体牵头人投标人盖章日期", Constants.WORD_UNCHECK);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体成员法定代表人或其委托代理人签章", Constants.WORD_UNCHECK, (oldKey, oldValue) => Constants.WORD_UNCHECK);
                            dic.AddOrUpdate("联合体成员法定代表人或其委托代理人签章", Constants.WORD_UNCHECK);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体成员法定代表人或其委托代理人日期", Constants.WORD_UNCHECK, (oldKey, oldValue) => Constants.WORD_UNCHECK);
                            dic.AddOrUpdate("联合体成员法定代表人或其委托代理人日期", Constants.WORD_UNCHECK);
                            wordEditView.UpdateWordFieldText(prjFileInfo, StaticObj.WordTextFieldValueCache);
                        }
                        #endregion
                        #region 9.资格审查申请函
                        // The following rules are exclusive on info.WordFieldName: at most one of
                        // the prequalification, BuyerName or cRE adjustments applies per click.
                        if (info.WordFieldName == "资格预审情况" && info.Value != "true")
                        {
                            // Clearing the prequalification answer resets the seal and signature
                            // fields and empties the qualifications info, but only when that info
                            // exists.
                            var qualificationsInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == "qualifications");
                            if (qualificationsInfo != null)
                            {
                                dic.AddOrUpdate("（盖章）", Constants.WORD_UNCHECK);
                                dic.AddOrUpdate("（签章）", Constants.WORD_UNCHECK);
                                if (!string.IsNullOrEmpty(qualificationsInfo.Value))
                                {
                                    qualificationsInfo.Value = "";
                                }
                            }
                        }
                        else if (info.WordFieldName == "BuyerName")//联合体投标信息会影响投标承诺
                        {
                            // The BuyerName value decides which commitment fields get the text
                            // "投标人". "true" sets both, "false" only the second, "3" only the
                            // first, and any other value neither.
                            if (info.Value == "true")
                            {
                                dic.AddOrUpdate("投标承诺文字量变更", "投标人");
                                dic.AddOrUpdate("投标承诺文字量变更二", "投标人");
                            }
                            else if (info.Value == "false")
                            {
                                dic.AddOrUpdate("投标承诺文字量变更二", "投标人");
                            }
                            else if (info.Value == "3")
                            {
                                dic.AddOrUpdate("投标承诺文字量变更", "投标人");
                            }
                        }
                        else if (info.WordFieldName == "cRE")
                        {
                            // The first listed cRE value clears all three qualification fields.
                            // The second clears only the date field, and the third clears the
                            // certificate and head fields. Any value not listed clears all three.
                            if (info.Value == "zzxyfgqpdaw")
                            {
                                dic.AddOrUpdate("qualificationsCert", Constants.WORD_UNCHECK);  //资质业绩证件
                                dic.AddOrUpdate("qualificationsApprasialHead", Constants.WORD_UNCHECK);  //资质业绩有效期限
                                dic.AddOrUpdate("qualificationsApprasialDate", Constants.WORD_UNCHECK);  //资质业绩其他证件有效期
                            }
                            else if (info.Value == "shgqpzg1y")
                            {
                                dic.AddOrUpdate("qualificationsApprasialDate", Constants.WORD_UNCHECK);
                            }
                            else if (info.Value == "qtzzzjkjfsgx1yjqznfaq3gxw")
                            {
                                dic.AddOrUpdate("qualificationsCert", Constants.WORD_UNCHECK);
                                dic.AddOrUpdate("qualificationsApprasialHead", Constants.WORD_UNCHECK);
                            }
                            else
                            {
                                dic.AddOrUpdate("qualificationsCert", Constants.WORD_UNCHECK);
                                dic.AddOrUpdate("qualificationsApprasialHead", Constants.WORD_UNCHECK);
                                dic.AddOrUpdate("qualificationsApprasialDate", Constants.WORD_UNCHECK);
                            }
                        }

                        #endregion
                        //切换指定域
                        wordEditView.UpdateWordFieldText(prjFileInfo, dic);
                        // The grouped checkbox path reports the click as handled once the whole
                        // batch has been written.
                        return true;
                    }
                    else
                    {
                        var select = prjFileInfo.SelectList.FirstOrDefault(p => p.Id == validate.LinkSelID);
                        wordEditView.ShowEditElement(FieldEditElementType.复选框, new WordEditorViewModel(validate, info, select, (v, i) =>
                        {
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, info.Value);
                            afterFieldClick();
                        }));
                        return false;
                    }
                    #endregion
            }

            // Every switch case that breaks ends here. That includes the inline editors, whose
            // callbacks finish the edit later.
            return false;
        }


    }
}
