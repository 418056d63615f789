/*
 * Handles clicks inside a bid document open in Word. FieldClick turns a clicked field into one of
 * three things: a dialog, an inline editor, or an in-place checkbox toggle. TableClick turns a
 * clicked table bookmark into a dialog. FieldClick first resolves the field to a ValidateInfo and
 * its ProjectNumberInfo. It then applies the enable and linkage gates, including IsFieldCanEdit,
 * and dispatches on TypeLinkId or on the field type. Edited values are written back through
 * wordEditView and mirrored into the StaticObj caches (WordTextFieldValueCache,
 * WordCheckBoxValueCache), which UpdateAllWord reads back when it refreshes the whole document.
 */
#region using
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Buss;
using FileVerification.WPF.Bid.ViewModel.Word;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

#endregion

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormalZgys.VmBuss
{
    /// <summary>
    /// 封装附件标书编写相关业务
    /// </summary>
    public partial class WordEditVmBuss_RalvaDexNormalZgys : WordeEditVmBussBase
    {
        #region 基础信息域
        /// <summary>
        /// Routes a clicked Word field to its editor. It returns true only on three paths: the
        /// bidder-info dialog (whatever the dialog result), the TypeLinkId dialog confirmed with
        /// OK, and the hyphenated checkbox toggle. Every other path returns false, including a
        /// single textbox or unit textbox that was saved.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, Action afterFieldClick)
        {
            // The "as" cast yields null when T is not ProjectInfoTextViewModel; the value is used
            // only as the target of command invocations in the hyphenated checkbox branch.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            if (string.IsNullOrEmpty(fieldCode))
            {
                return false;
            }
            // The normalized code is used to find the ValidateInfo, while the raw fieldCode is
            // still used for the bidder-info lists and for hyphen parsing below.
            var code = FormatHelper.GetSourceFieldCode(fieldCode);
            //判断是否是投标人基础信息
            bool isBidderInfo = EnvironmentUtil.BaseEnv.BaseEnv.BidderInfoFields.Contains(fieldCode) || (prjFileInfo.IsAcceptConsortium && EnvironmentUtil.BaseEnv.BaseEnv.LhtInfoFields.Contains(fieldCode) && prjFileInfo.ProjectInfoList.Any(m => m.IsLhtData));
            // Consortium fields count as bidder info only when the file accepts a consortium and
            // at least one project entry is flagged IsLhtData; such fields skip all validation
            // below and open the base-info table editor.
            if (isBidderInfo)
            {
                var prjInfoTextVM = ViewModelExtensions.GetVM<WordTablesViewModel>(false);
                var editInfo = prjFileInfo.GetEditInfo();
                prjInfoTextVM.Init(editInfo, "投标人基础信息", "3834", "");
                WindowManager.ShowDialog(prjInfoTextVM, null, null);
                return true;
            }
            // Only the first ValidateInfo whose WordFieldName equals the normalized code is used;
            // with no match the click is ignored.
            ValidateInfo validate = prjFileInfo.ValidateList.FirstOrDefault(m => m.WordFieldName == code);
            if (validate == null)
                return false;
            // The entry must match both the catalog and the id; it may be null here, and the
            // single-textbox branch returns false in that case.
            var info = prjFileInfo.ProjectInfoList.FirstOrDefault(m => m.CatalogId == validate.CatalogId && m.Id == validate.ProjectInfoId);
            if (validate.IsEnabled == Constants.NOT_ENABLE_INT) //不可用
            {
                return false;
            }
            //是否是系统内置字段
            if (info != null && info.IsHide)
            {
                //被其他字段控制并且没有特殊控制规则，则则不能编辑
                if (!string.IsNullOrEmpty(info.LinkID))
                {
                    // The hidden field is controlled by another entry whose Id, as a string,
                    // equals LinkID. Editing is blocked only if that entry has a value that
                    // matches none of the LinkValue tokens split on ',' or '|'. Example: LinkValue
                    // "A|B" with a controller value of "B" falls through, while "C" shows a
                    // warning listing "A或B".
                    ProjectNumberInfo info2 = prjFileInfo.ProjectInfoList.FirstOrDefault(m => m.Id.ToString() == info.LinkID);
                    if (info2 != null && !string.IsNullOrEmpty(info2.Value) && info2.Value != validate.LinkValue && !info2.Value.Split(',', '|').Contains(validate.LinkValue) && !validate.LinkValue.Split(',', '|').Contains(info2.Value))
                    {
                        var canEidtValues = string.Join("或", validate.LinkValue.Split(',', '|').Where(m => !string.IsNullOrEmpty(m)));
                        MessageBoxService.Warning("项目参数【" + info2.Name + "】 仅允许填写【" + canEidtValues + "】，因此当前项目参数不允许修改。");
                        return false;
                    }
                }
                else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                {
                    // A hidden field with no controlling link but with an XmlNodePath is never
                    // editable from a click.
                    return false;
                }
            }
            // This gate applies to visible fields too; unlike the token comparison above, it uses
            // substring matching on LinkValue.
            if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate))
            {
                return false;
            }
            //打开投标人信息窗口
            if (!string.IsNullOrEmpty(validate.TypeLinkId))
            {
                // Opens one editor over every visible entry of the catalog named by TypeLinkId. On
                // OK, PrepareWordFieldText rebuilds the field text, and the whole document is
                // refreshed from the caches only when the current path is a Word file.
                var noHideProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjFileInfo.ProjectInfoList.Where(m => m.CatalogId == validate.TypeLinkId && !m.IsHide).ToList());
                var projectInfo = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                projectInfo.Init(validate.Name, noHideProjectInfoList);
                bool? vm = WindowManager.ShowDialog(projectInfo, null, null);
                if (vm == true)
                {
                    PrepareWordFieldText(prjFileInfo);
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
                //单文本框
                case CustomFieldType.SINGLE_TEXTBOX:
                    {
                        if (info == null)
                            return false;
                        var textEdit = ViewModelExtensions.GetVM<WordTextEditViewModel>(true);
                        // The dialog receives the field's tooltip, its raw code, the clicked range
                        // text and the current value.
                        textEdit.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                        bool? rt2 = WindowManager.ShowDialog(textEdit, null, null);
                        if (rt2 == true)
                        {
                            // An empty value falls back to the cached empty-value text for the
                            // field name, so the Word field is not blanked; the cache keyed by
                            // range text lets later full refreshes reproduce the value.
                            var wordValue = string.IsNullOrEmpty(info.Value) ? Caliburn.Micro.ExtensionMethods.GetValueOrDefault(StaticObj.WordTextFieldEmptyValueCache, info.WordFieldName) : info.Value;
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                            //将当前标签值保存到缓存
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (key, oldValue) => wordValue);
                            //标签替换后的处理操作
                            afterFieldClick();
                        }
                        return false;
                    }
                //文本输入框带有联想下拉框
                case CustomFieldType.LINK_SELECT_COMBOBOX:
                case CustomFieldType.SELECT_COMBOBOX:
                    // Both combobox kinds share the LinkCombox inline editor with a callback that
                    // does nothing; nothing is written here, hence false.
                    wordEditView.ShowEditElement(FieldEditElementType.LinkCombox, new WordEditorViewModel(validate, info, null, (prjValidate, prjNumberInfo) => { }));
                    return false;
                //文本输入框带有条款引用
                case CustomFieldType.TEXTBOX_WITH_PRICEBOOK_REFERENCE:
                    wordEditView.ShowEditElement(FieldEditElementType.PriceBook, new WordEditorViewModel(validate, info, null, (prjValidate, prjNumberInfo) => { }));
                    return false;
                //文本输入框带有附件上传
                case CustomFieldType.TEXTBOX_WITH_ATTACHMENT:
                case CustomFieldType.ATTACHMENT:
                    // Both attachment kinds open the Attachment editor, whose callback opens the
                    // upload dialog through ShowAttchmentVm.
                    wordEditView.ShowEditElement(FieldEditElementType.Attachment, new WordEditorViewModel(validate, info, null, (prjValidate, prjNumberInfo) => ShowAttchmentVm(prjValidate)));
                    return false;
                //单文本框带单位
                case CustomFieldType.TEXTBOX_WITH_UNIT:
                    {
                        // Matches on ProjectInfoId alone, without the catalog check used
                        // elsewhere, and wraps the entry in a one-item list so the shared
                        // project-info dialog can edit it.
                        ProjectNumberInfo info2 = prjFileInfo.ProjectInfoList.FirstOrDefault(m => m.Id == validate.ProjectInfoId);
                        ThreadSafeObservableCollection<ProjectNumberInfo> noHideProjectInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                        noHideProjectInfoList.Add(info2);
                        //打开投标人信息窗口
                        var projectInfo = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                        projectInfo.Init(info2.Name, noHideProjectInfoList);
                        bool? vm = WindowManager.ShowDialog(projectInfo, null, null);
                        if (vm == true)
                        {
                            PrepareWordFieldText(prjFileInfo);
                            if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                            {
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            }
                        }
                        return false;
                    }
                default:
                    //选择框操作
                    if (validate.IsCheckBox == Constants.ENABLE_INT)
                    {
                        // A checkbox code without a hyphen is a plain choice field and is edited
                        // inline with its SelectInfo for the same catalog and id.
                        if (!fieldCode.Contains("-"))
                        {
                            SelectInfo input = prjFileInfo.SelectList.FirstOrDefault(m => m.CatalogId == validate.CatalogId && m.ProjectInfoId == validate.ProjectInfoId);
                            wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, input, (prjValidate, prjNumberInfo) => { }));
                        }
                        else
                        {
                            string content = string.Empty;
                            //是否需要添加下级
                            string[] values = fieldCode.Split('-');
                            bool isValide = false;
                            Dictionary<string, string> replaceText = new Dictionary<string, string>();
                            if (values[0] == validate.WordFieldName
                                && (values.Length == 1 || values[1] == Constants.NO_CHOOSE))
                            {
                                //打对钩
                                info.Value = info.Value == Constants.NO_CHOOSE ? Constants.YES_CHOOSE : Constants.NO_CHOOSE;
                                // Clicking the NO_CHOOSE box flips the value between NO_CHOOSE and
                                // YES_CHOOSE, and the box shows WORD_CHECK exactly when the value
                                // ends up as NO_CHOOSE. Example: a value of NO_CHOOSE becomes
                                // YES_CHOOSE and this box is unchecked.
                                replaceText.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.NO_CHOOSE ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.NO_CHOOSE ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (v1, v2) => info.Value == Constants.NO_CHOOSE ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                isValide = true;
                            }
                            else if (values[0] == validate.WordFieldName
                                && (values.Length == 1 || values[1] == Constants.YES_CHOOSE))
                            {
                                //再次点击打对钩，则更新成未打对钩状态
                                info.Value = info.Value == Constants.YES_CHOOSE ? Constants.NO_CHOOSE : Constants.YES_CHOOSE;
                                // This mirrors the NO_CHOOSE case for the YES_CHOOSE box, which is
                                // checked exactly when the value ends up as YES_CHOOSE.
                                replaceText.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.YES_CHOOSE ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == Constants.YES_CHOOSE ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (v1, v2) => info.Value == Constants.YES_CHOOSE ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                isValide = true;
                            }
                            //需要打开下拉多选框
                            if (values.Length > 1)
                            {
                                //只有点击调往下拉框之后才可改变值
                                if (!isValide)
                                {
                                    // For an ordinary option, clicking the option that is already
                                    // selected clears the value to "", and clicking any other
                                    // option selects it.
                                    if (info.Value != values[1])
                                    {
                                        info.Value = values[1];
                                    }
                                    else
                                    {
                                        info.Value = "";
                                    }
                                }
                                // Example: clicking "A-2" with ranges "A", "A-1" and "A-2" and a
                                // current value of "1" (neither choose constant) sets the value to
                                // "2". "A" then gets text "2", "A-1" gets WORD_UNCHECK and "A-2"
                                // gets WORD_CHECK; clicking "A-2" again unchecks both options.
                                foreach (var range in allFieldRangeText)
                                {
                                    if (isValide && range == fieldCode)
                                    {
                                        // The clicked yes/no range was already set by the toggle
                                        // above and is not overwritten.
                                        continue;
                                    }
                                    //如果文案中包括数字及横杆下拉框文案，则替换数字及横杆文案，其余的没点击到的替换成空白文案
                                    if (range == fieldCode.Split('-')[0])
                                    {
                                        // The bare field name receives the selected value as text
                                        // and is cached as text, not as a checkbox.
                                        replaceText.AddOrUpdate(range, info.Value);
                                        StaticObj.WordTextFieldValueCache.AddOrUpdate(range, info.Value, (v1, v2) => info.Value);
                                    }
                                    else if (range.Split('-')[0] == values[0])
                                    {
                                        // A range reaching this test contains a hyphen, because a
                                        // hyphenless range equal to values[0] matches the branch
                                        // above, so index 1 exists.
                                        if (range.Split('-')[1] == info.Value)
                                        {
                                            //如果点击的是下拉框中的值，则将关联的word域替换为选中
                                            content = Constants.WORD_CHECK;
                                        }
                                        else
                                        {
                                            //否则将非选中的替换成空
                                            content = Constants.WORD_UNCHECK;
                                        }
                                        replaceText.AddOrUpdate(range, content);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(range, content, (v1, v2) => content);
                                    }
                                }
                            }
                            //获取某个自定义标签关联的commandName中的command集合
                            if (!string.IsNullOrEmpty(validate.CommandName))
                            {
                                // Each '|'-separated command is invoked on the view model with the
                                // entry id and true before CommandInfoChanged adds its
                                // replacements to the same dictionary.
                                foreach (var commandName in validate.CommandName.Split('|'))
                                {
                                    //关联项目参数判断是否可以修改命令
                                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, commandName, null, null, null, new object[] { info.Id, true });
                                }
                                CommandInfoChanged(prjFileInfo, validate.WordFieldName, replaceText);
                            }
                            //自定义标签替换
                            LinkValueChanged(prjFileInfo, values[0], values[1], replaceText);
                            // All collected replacements, from the toggle, the options, the
                            // commands and the link changes, are written to Word in a single call.
                            wordEditView.UpdateWordFieldText(prjFileInfo, replaceText);
                            return true;
                        }
                    }
                    else
                    {
                        // A non-checkbox field of any other type falls back to the inline combobox
                        // editor.
                        SelectInfo input = prjFileInfo.SelectList.FirstOrDefault(m => m.CatalogId == validate.CatalogId && m.ProjectInfoId == validate.ProjectInfoId);
                        wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, input, (prjValidate, prjNumberInfo) => { }));
                    }
                    return false;
            }
        }
        /// <summary>
        /// A field with no LinkID is always editable. Otherwise it is editable only if some
        /// ValidateInfo with that Id points to an entry whose non-empty value is a substring of
        /// this field's LinkValue; if no such ValidateInfo exists, the result is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            //是否被关联控制
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                var ss = prjFileInfo.ValidateList.Where(m => m.Id == validate.LinkID).ToList();
                foreach (var validateInfoLink in ss)
                {
                    ProjectNumberInfo linkInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(m => m.Id == validateInfoLink.ProjectInfoId);
                    // Example: a LinkValue of "是|否" with a linked value of "否" makes the field
                    // editable; an empty linked value never does.
                    if (linkInfo != null && !string.IsNullOrEmpty(linkInfo.Value) && validate.LinkValue.Contains(linkInfo.Value))
                    {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }
        #endregion
        #region 表格数据域
        /// <summary>
        /// Opens the dialog for a clicked table bookmark and reloads the editor when the dialog
        /// returns OK. It returns the dialog result, with null read as false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            if (bookMarkName.Contains("_"))
            {
                // The bookmark is cut at the first '_' and then at the first '-'. Example:
                // "xyz-3_1" becomes "xyz-3" and then "xyz".
                bookMarkName = bookMarkName.Split(new string[] { "_" }, StringSplitOptions.None)[0];
            }
            bookMarkName = bookMarkName.Contains("-") ? bookMarkName.Split(new string[] { "-" }, StringSplitOptions.None)[0] : bookMarkName;
            // Lookup tries Code, then Name, then the entry named "序言". The fallback changes
            // validate but not bookMarkName, so an unmatched bookmark reaches the default case and
            // opens the dialog with the preface entry's Name, PId and Id.
            TableValidate validate = prjFileInfo.TableValidateList.FirstOrDefault(m => m.Code == bookMarkName);
            //增加是不是技术偏离增加book_mark
            if (validate == null)
            {
                validate = prjFileInfo.TableValidateList.FirstOrDefault(m => m.Name == bookMarkName);
            }
            //增加是不是序言，则直接给个书签
            if (validate == null)
            {
                validate = prjFileInfo.TableValidateList.FirstOrDefault(m => m.Name == "序言");
            }
            var prjInfoTextVM = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
            var editInfo = prjFileInfo.GetEditInfo();
            //投标人基础信息和投标人附件信息 的bookmark都统一成投标人基础信息
            if (bookMarkName == "tbrjcxx" || bookMarkName == "tbrxxb" || bookMarkName == "3834" || bookMarkName == "8595")
            {
                bookMarkName = "投标人基础信息";
            }
            switch (bookMarkName)
            {
                case "投标人基础信息":
                    {
                        // Edit info is fetched again right before Init, replacing the value read
                        // above.
                        editInfo = prjFileInfo.GetEditInfo();
                        prjInfoTextVM.Init(editInfo, "投标人基础信息", "3834", "");
                        bool? vm = WindowManager.ShowDialog(prjInfoTextVM, null, null);
                        if (vm == true)
                        {
                            wordEditView.ReloadEditInfo(false);
                        }
                        return vm.GetValueOrDefault();
                    }
                case "投标人附件信息":
                    {
                        // The attachment dialog is built for the file's template type instead of
                        // using the shared tables view model.
                        var attachmentFileUploadVM = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                        bool? vm = WindowManager.ShowDialog(attachmentFileUploadVM, null, null);
                        if (vm == true)
                        {
                            wordEditView.ReloadEditInfo(false);
                        }
                        return vm.GetValueOrDefault();
                    }
                case "序言":
                    {
                        editInfo = prjFileInfo.GetEditInfo();
                        prjInfoTextVM.Init(editInfo, "投标人基础信息", "3834", "");
                        bool? vm = WindowManager.ShowDialog(prjInfoTextVM, null, null);
                        if (vm == true)
                        {
                            wordEditView.ReloadEditInfo(false);
                        }
                        return vm.GetValueOrDefault();
                    }
                default:
                    {
                        // validate is null here only when no entry named "序言" exists either;
                        // disabled tables are ignored.
                        if (validate == null || validate.IsEnabled == Constants.NOT_ENABLE_INT)
                        {
                            return false;
                        }
                        //需要打开弹出框
                        prjInfoTextVM.Init(editInfo, validate.Name, validate.PId, validate.Id);
                        bool? vm = WindowManager.ShowDialog(prjInfoTextVM, null, null);
                        if (vm == true)
                        {
                            wordEditView.ReloadEditInfo(false);
                        }
                        return vm.GetValueOrDefault();
                    }
            }
        }
        /// <summary>
        /// Opens the region's attachment upload dialog for an attachment field.
        /// </summary>
        private void ShowAttchmentVm(ValidateInfo validate)
        {
            // The template type is read from ProjectFileManager.CurrentBidderFileInfo, so the
            // dialog follows whichever bidder file is current at click time.
            var vm = VmBussFactory.CreateAttachmentFileUploadViewModel(FileVerification.Business.DataManager.ProjectFileManager.CurrentBidderFileInfo.TemplateFileType);
            WindowManager.ShowDialog(vm, null, null);
        }
        #endregion
    }
}
