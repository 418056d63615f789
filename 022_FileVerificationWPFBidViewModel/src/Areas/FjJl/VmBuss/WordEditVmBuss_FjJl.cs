/*
 * Decides what happens when the user clicks a field in the Word document being edited, and returns
 * true only when the click was fully handled here. The clicked field code is matched to a
 * validation rule in the bidder file info and its project value. Depending on the rule, the click
 * opens a modal dialog, shows an inline editor through the Word edit view, or flips checkbox and
 * option marks directly. Text and checkbox values that get written to the document are also stored
 * in the shared StaticObj caches, so later full refreshes of the document show the same values.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Word;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using Microsoft.JScript;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Action = System.Action;

namespace FileVerification.WPF.Bid.ViewModel.Areas.FjJl.VmBuss
{
    public  partial class WordEditVmBuss_FjJl : WordeEditVmBussBase
    {
		/// <summary>
		/// Both services go to the base class, which exposes the WindowManager and
		/// MessageBoxService used for the dialogs and warnings below.
		/// </summary>
		public WordEditVmBuss_FjJl(IWindowManager windowManager,IMessageBoxService messageBoxService):base(windowManager,messageBoxService)
		{
		}

		/// <summary>
		/// The result is true only on the paths that finish the edit: the applicant table dialog,
		/// the combo dialog, an accepted linked-list dialog and a direct checkbox or option toggle.
		/// Text edits, inline editors and the datetime dialog end at the final return false, even
		/// when the user accepts.
		/// </summary>
		public override bool FieldClick<T>(BidderFileInfo prjFileInfo,string fieldCode,string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl,T prjInfoTextVmT,IWordEditViewModelService wordEditView, IWordOperate wordOperate,Action afterFieldClick)
		{
			var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;//如果传入的对象不是 ProjectInfoTextViewModel 类型的实例，那么结果为 null
            // Empty codes and the two memo codes are not editable, so the click is ignored.
            if (string.IsNullOrEmpty(fieldCode)) return false;
            if (fieldCode == "memo-0" || fieldCode == "memo-1") return false;
            
            // Applicant fields, and consortium fields when the project accepts a consortium and
            // the code exists in ProjectInfoList, are edited together in one table dialog instead
            // of one field at a time.
            if (BaseEnv.BidderInfoFields.Contains(fieldCode)
                || (prjFileInfo.IsAcceptConsortium && BaseEnv.LhtInfoFields.Contains(fieldCode) && prjFileInfo.ProjectInfoList.Any(x => x.ProjectCode == fieldCode))
               )
            {
                var vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();

                ProjectEditInfo editInfo = prjFileInfo.GetEditInfo(true);

                vm.Init(editInfo, "类型", "申请人信息表", "", 0);

                WindowManager.ShowDialog(vm);

                return true;
            }

            // Clicked codes can carry decorations, so both the clicked code and each rule's
            // WordFieldName are reduced to a source code before matching. If no rule matches,
            // nothing else runs and the method returns false.
            var code = FormatHelper.GetSourceFieldCode(fieldCode);

            var validate = prjFileInfo.ValidateList.FirstOrDefault(x => FormatHelper.GetSourceFieldCode(x.WordFieldName) == code);
            if (validate != null)
            {

                // info is the project value stored under the rule's full WordFieldName. It can be
                // null, and only the text branch checks for that.
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.ProjectCode == validate.WordFieldName);

                #region 特殊处理

                // Both codes are edited through one combo dialog bound to the rule named
                // URI-IsHZGJM-0. This runs before the disabled and hidden checks, so those checks
                // never block these two fields.
                if (fieldCode == "IsHZGJM" || fieldCode == "IsConsortium")
                {
                    validate = prjFileInfo.ValidateList.FirstOrDefault(x => x.WordFieldName == ("URI-" + "IsHZGJM" + "-0"));
                    var wordEditorVm = ViewModelExtensions.GetVM<WordEditComboxViewModel>(false);
                    wordEditorVm.Init(validate, wordEditView);
                    WindowManager.ShowDialog(wordEditorVm);
                    return true;
                }

                //添加“不可编辑”的逻辑
                if (validate.IsEnabled == "False") return false;

                //隐藏字段不能编辑
                if (info != null && info.IsHide)
                {
                    // A hidden field with a link is editable only when the linked item's value
                    // matches LinkValue. A match is an equal value or a shared entry after
                    // splitting either side on ',' or '|'. For example, an item value of A|B with
                    // LinkValue B passes. An empty linked value, or a missing linked item, also
                    // passes.
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        var item = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.ProjectCode == info.LinkID);
                        if (item != null && !string.IsNullOrEmpty(item.Value) && item.Value != validate.LinkValue
                            && !item.Value.Split(new char[] { ',', '|' }).Contains(validate.LinkValue)
                            && !validate.LinkValue.Split(new char[] { ',', '|' }).Contains(item.Value))
                        {
                            // Blank entries are dropped so the warning lists only real values, for
                            // example "A,,B" becomes "A,B".
                            string str = string.Join(",", validate.LinkValue.Split(new char[] { ',', '|' }).Where(x => !string.IsNullOrEmpty(x)));
                            MessageBoxService.Warning("“" + item.Name + "”的值必须全部包含“" + str + "”值！");

                            return false;
                        }
                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        return false;
                    }
                }

                // The base class can still refuse the edit after the local checks have passed.
                if (!IsFieldCanEdit(prjFileInfo, fieldCode, validate))
                {
                    return false;
                }

                #endregion

                // A rule with TypeLinkId is edited as a list of every project value whose code
                // equals that id, instead of by its own type.
                if (!string.IsNullOrEmpty(validate.TypeLinkId))
                {
                    var prjList = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjFileInfo.ProjectInfoList.Where(x => x.ProjectCode == validate.TypeLinkId).ToList());

                    var vm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();

                    vm.Init(validate.Name, prjList);

                    var result = WindowManager.ShowDialog(vm);

                    if (result == true)
                    {
                        // After the dialog is accepted, the field texts are rebuilt from the
                        // updated project values. The whole document is then refreshed from the
                        // caches, but only when the open document is a Word file.
                        PrepareWordFieldText(prjFileInfo);

                        if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                        {
                            wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                        }

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }

                switch (validate.Type)
                {
                    case "text": 
                        {
                            // Without a stored project value there is nothing to show or write
                            // back.
                            if (info == null) return false;
                            var wordEditorVm = ViewModelExtensions.GetVM<WordTextEditViewModel>(true);
                            wordEditorVm.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);

                            var result = WindowManager.ShowDialog(wordEditorVm);

                            if (result == true)
                            {

                                // A cleared text falls back to the empty placeholder cached for
                                // the field, so the range still shows the placeholder and not
                                // nothing.
                                string wordValue = string.IsNullOrEmpty(info.Value) 
                                    ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) 
                                    : info.Value;

                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);

                                // The cache is keyed by the clicked range text. The callback runs
                                // only after the document and cache are updated, and only in this
                                // branch.
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (key, value) => wordValue);

                                afterFieldClick();
                            }

                            break;
                        }
                    case "number":
                    case "type-placeholder-1":
                        {
                            // Number, double and date types open an inline editor in the view
                            // rather than a dialog. Their value-change callbacks do nothing here.
                            wordEditView.ShowEditElement(FieldEditElementType.Number, new WordEditorViewModel(validate, info, null, valueChanageAction: (validateInfo,projecctNumInfo) =>
                            {
                            }));
                            break;
                        }

                    case "double":
                        {
                            wordEditView.ShowEditElement(FieldEditElementType.Double,new WordEditorViewModel(validate, info, null, valueChanageAction: (validateInfo, projecctNumInfo) =>
                            {
                            }));
                            break;
                        }
                    case "type-placeholder-2":
                    case "type-placeholder-3":
                        {
                            wordEditView.ShowEditElement(FieldEditElementType.DateEditor, new WordEditorViewModel(validate, info, null, valueChanageAction: (validateInfo, projecctNumInfo) =>
                            {
                            }));
                            break;
                        }
                    case "type-placeholder-4":
                        {
                            return false;
                        }
                    case "datetime":
                        {
                            // Only the project value that carries the rule's own WordFieldName is
                            // put in the dialog's list.
                            var wordEditorVm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();

                            var infos = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.ProjectCode == validate.WordFieldName);
                            var prjList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                            prjList.Add(infos);

                            wordEditorVm.Init(infos.Name, prjList);
                            
                            var result = WindowManager.ShowDialog(wordEditorVm);

                            if (result == true)
                            {
                                PrepareWordFieldText(prjFileInfo);

                                if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                                {
                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                                }

                                // On both accept and cancel this branch ends with false.
                                return false;
                            }
                            break;
                        }

                    default:
                        {
                            // Checkbox rules whose clicked code has a '-' suffix are toggled in
                            // place. Clicked codes without a suffix open the checkbox editor
                            // instead.
                            if (validate.IsCheckBox == "True")
                            {
                                if (fieldCode.Contains(@"-"))
                                {
                                    // keyValues gathers every range text and its new content, so
                                    // the document is updated in one call at the end.
                                    System.Collections.Generic.Dictionary<string, string> keyValues = new System.Collections.Generic.Dictionary<string, string>();

                                    string content = string.Empty;
                                    // Because the code contains '-', values always has at least
                                    // two parts, so values[1] below is safe.
                                    string[] values = fieldCode.Split('-');
                                    bool checkBoxOp = false;              //是否修改了一对CheckBox的积极

                                    // A suffix of True flips a yes/no pair. For example, a value
                                    // of True becomes False, and the clicked range gets the
                                    // unchecked mark.
                                    if (values[0] == validate.WordFieldName)
                                    {
                                        if (values.Length == 1 || values[1] == "True")
                                        {
                                            info.Value = info.Value ==  "True" ? "False" : "True";
                                            keyValues.AddOrUpdate(fieldRangeText.Trim(), info.Value == "True" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "True" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (key, oldValue)=> info.Value == "True" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                            checkBoxOp = true;

                                        }
                                    }

                                    if (values[0] == validate.WordFieldName)
                                    {
                                        // A suffix of False uses the opposite mapping: a stored
                                        // False is shown as checked on the False range.
                                        if (values.Length == 1 || values[1] == "False")
                                        {
                                            info.Value = info.Value == "False" ? "True" : "False";
                                            keyValues.AddOrUpdate(fieldRangeText.Trim(), info.Value == "False" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "False" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (key, oldValue) => info.Value == "False" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                            checkBoxOp = true;
                                        }
                                    }

                                    if (values.Length > 1)
                                    {

                                        // When neither pair toggle applied, the suffix is an
                                        // option value. Choosing a different option selects it,
                                        // and clicking the selected option clears it. For example,
                                        // with a stored value of B, clicking X-A stores A, and
                                        // clicking X-B stores "".
                                        if (!checkBoxOp)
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

                                       
                                        // Every range of the same field is brought in line with
                                        // the new value. The clicked range is skipped after a pair
                                        // toggle because its mark is already set.
                                        foreach (var fieldRangeTxt in allFieldRangeText)
                                        {
                                            if (checkBoxOp && fieldRangeTxt == fieldCode) continue;

                                            // The stored value is written to the bare name range,
                                            // so a cleared value leaves it empty.
                                            if (fieldRangeTxt == fieldCode.Split('-')[0])
                                            {
                                                // The value is copied to a local so the cache update
                                                // uses the value as it is at this point in the loop.
                                                string storedValue = info.Value;
                                                keyValues.AddOrUpdate(fieldRangeTxt, storedValue);
                                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeTxt, storedValue, (key, value) => storedValue);
                                            }
                                            else if (fieldRangeTxt.Split('-')[0] == values[0])
                                            {
                                                // Ranges that reach this branch share the prefix
                                                // without being the bare name, so they always
                                                // contain '-'. Only the range whose suffix equals
                                                // the stored value is checked.
                                                if (fieldRangeTxt.Split('-')[1] == info.Value)
                                                {
                                                    content = Constants.WORD_CHECK;
                                                }
                                                else
                                                {
                                                    content = Constants.WORD_UNCHECK;
                                                }

                                                keyValues.AddOrUpdate(fieldRangeTxt, content);
                                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeTxt, content, (key, value) => content);
                                            }
                                        }

                                    }

                                    if (!string.IsNullOrEmpty(validate.CommandName))
                                    {

                                        // Each '|'-separated command name is invoked on the
                                        // project info view model with the value's Id and true.
                                        // Related fields are then synced into keyValues.
                                        foreach (var cmdName in validate.CommandName.Split('|'))
                                        {
                                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, cmdName, null, null, null, new object[] { info.Id, true });
                                        }

                                        CommandInfoChanged(prjFileInfo, validate.WordFieldName, keyValues);
                                    }

                                    // Fields linked to this value can change their content in
                                    // keyValues before the single document update that follows.
                                    LinkValueChanged(prjFileInfo, values[0], values[1], keyValues);


                                    wordEditView.UpdateWordFieldText(prjFileInfo, keyValues);
                                
                                    return true;
                                }
                                else
                                {
                                    // The option group that contains this field is passed along,
                                    // so the checkbox editor can show the group's other choices.
                                    var fieldValidateInfo = prjFileInfo.SelectList.FirstOrDefault(x => x.SelectList.Any(s => s.WordFieldName == info.WordFieldName));
                                    wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, fieldValidateInfo, valueChanageAction: (validateInfo, projecctNumInfo) =>
                                    {
                                    }));
                                }                                   

                                break;

                            }

                            // Rules that are not checkboxes and have no other type handled above
                            // also open the checkbox editor, with their option group.
                            var selectInfo = prjFileInfo.SelectList.FirstOrDefault(x => x.SelectList.Any(s => s.WordFieldName == info.WordFieldName));
                            wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, selectInfo, valueChanageAction: (validateInfo, projecctNumInfo) =>
                            {
                            }));

                            break;
                        }
                }
            }
            return false;
		}
	}
}
