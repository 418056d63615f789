/*
 * Handles clicks on Word form fields and table bookmarks in the bid-file editor. It decides which
 * editor to open and writes edited values back into the document and the shared StaticObj caches.
 * FieldClick maps the clicked field to a ValidateInfo rule and its ProjectNumberInfo, runs the
 * enabled, hidden-link and IsFieldCanEdit checks, then acts on the rule's Type. Depending on the
 * type it opens a dialog, shows an inline edit element, or toggles check-box marks in place.
 * TableClick trims the bookmark name, finds a TableValidate for it and opens a table or upload
 * dialog, reloading edit info when that dialog is confirmed.
 */
using Caliburn.Micro;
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
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sj.VmBuss
{
	public partial class WordEditVmBuss_Sj : WordeEditVmBussBase
	{
		public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
		{
			// The cast gives null when T is another type; the result is used only as the target
			// for the rule's commands in the check-box branch.
			ProjectInfoTextViewModel _prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
			if (string.IsNullOrEmpty(fieldCode))
			{
				return false;
			}
			// && binds tighter than ||, so bidder-info fields always open the dialog, while
			// consortium fields open it only when consortium is accepted and some project item has
			// an empty TabId.
			if (BaseEnv.BidderInfoFields.Contains(fieldCode) || prjFileInfo.IsAcceptConsortium && BaseEnv.LhtInfoFields.Contains(fieldCode) && prjFileInfo.ProjectInfoList.Any((ProjectNumberInfo x) => string.IsNullOrEmpty(x.TabId)))
			{
				WordTablesViewModel vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
				ProjectEditInfo editInfo = prjFileInfo.GetEditInfo(true);
				// The dialog result is ignored; the click reports true whether or not the user
				// confirms.
				vm.Init(editInfo, "项目信息", "", "", 1);
				base.WindowManager.ShowDialog(vm, null, null);
				return true;
			}
			// The normalized code is used for the rule lookup and the edit check, while the raw
			// fieldCode is kept because the check-box branch parses its "-" option suffix.
			string code = FormatHelper.GetSourceFieldCode(fieldCode);
			// If several rules list this code in AreaList, only the first one is used.
			ValidateInfo validate = prjFileInfo.ValidateList.FirstOrDefault((ValidateInfo v) => v.AreaList.Contains(code));
			if (validate == null)
			{
				return false;
			}
			// info may be null here; the TextField branch checks for that, and the other branches
			// pass it on as is.
			ProjectNumberInfo info = prjFileInfo.ProjectInfoList.FirstOrDefault((ProjectNumberInfo p) => p.UniqueId == validate.UniqueId);
			// IsEnabled is a string, and only the exact value "false" blocks the edit.
			if (validate.IsEnabled == "false")
			{
				return false;
			}
			if (info != null && info.IsHide)
			{
				if (!string.IsNullOrEmpty(info.LinkID))
				{
					ProjectNumberInfo linkInfo = prjFileInfo.ProjectInfoList.FirstOrDefault((ProjectNumberInfo v) => v.UniqueId == info.LinkID);
					// A hidden item is blocked only when its linked item has a value that matches
					// LinkValue neither exactly nor as one entry of a ','/'|' list. Example:
					// LinkValue "A|B" with linked value "B" passes, but with linked value "C" it
					// warns with "A、B". An empty linked value passes.
					if (linkInfo != null && !string.IsNullOrEmpty(linkInfo.Value) && linkInfo.Value != validate.LinkValue && !linkInfo.Value.Split(',', '|').Contains(validate.LinkValue) && !validate.LinkValue.Split(',', '|').Contains(linkInfo.Value))
					{
						string value = string.Join("、", validate.LinkValue.Split(',', '|').Where((string x) => !string.IsNullOrEmpty(x)));
						base.MessageBoxService.Warning("联动字段：[" + linkInfo.Name + "]，只能选择[" + value + "]中的一项，才能编辑该字段内容");
						return false;
					}
				}
				else if (!string.IsNullOrEmpty(validate.XmlNodePath))
				{
					// A hidden item with no LinkID is blocked when its rule has an XmlNodePath,
					// and editable otherwise.
					return false;
				}
			}
			if (!IsFieldCanEdit(prjFileInfo, code, validate))
			{
				return false;
			}
			if (!string.IsNullOrEmpty(validate.TypeLinkId))
			{
				// Every project item whose UniqueId equals the rule's TypeLinkId is edited
				// together in one dialog.
				ThreadSafeObservableCollection<ProjectNumberInfo> projectNumbers = new ThreadSafeObservableCollection<ProjectNumberInfo>((from x in prjFileInfo.ProjectInfoList
				where x.UniqueId == validate.TypeLinkId
				select x).ToList());
				WordProjectInfoViewModel vm2 = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
				vm2.Init(validate.Name, projectNumbers);
				bool? flag2 = base.WindowManager.ShowDialog(vm2, null, null);
				if (flag2 == true)
				{
					// On confirm, the field text caches are rebuilt first, so that UpdateAllWord
					// redraws every field from fresh values, but only when the open document is a
					// Word file.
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
			default:
				// For check-box rules, a fieldCode with a "-" is toggled in place; a bare name
				// opens the check-box table editor.
				if (validate.IsCheckBox == "true")
				{
					if (!fieldCode.Contains("-"))
					{
						SelectInfo selectInfo = prjFileInfo.SelectList.FirstOrDefault((SelectInfo x) => x.ValidateId == validate.ValidateID);
						wordEditView.ShowEditElement(FieldEditElementType.CheckboxTable, new WordEditorViewModel(validate, info, selectInfo, delegate(ValidateInfo validateInfo, ProjectNumberInfo projectInfo)
						{
							UpdateProjectInfo(prjFileInfo, projectInfo);
						}));
						return false;
					}
					// fieldCode here contains "-", so values holds at least two parts, as
					// "name-option".
					string r = string.Empty;
					string[] values = fieldCode.Split('-');
					bool flag = false;
					Dictionary<string, string> updateFields = new Dictionary<string, string>();
					// Yes/no toggle. Example: clicking "X-否" while Value is "是" sets Value to "否"
					// and marks the cell checked, and a second click flips it back and unchecks
					// it.
					if (values[0] == validate.WordFieldName && (values.Length == 1 || values[1] == "否"))
					{
						info.Value = ((info.Value != "否") ? "否" : "是");
						updateFields.AddOrUpdate(fieldRangeText.Trim(), (info.Value == "否") ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
						StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), (info.Value == "否") ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (string s, string s1) => (info.Value == "否") ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
						flag = true;
					}
					else if (values[0] == validate.WordFieldName && (values.Length == 1 || values[1] == "是"))
					{
						info.Value = ((info.Value != "是") ? "是" : "否");
						updateFields.AddOrUpdate(fieldRangeText.Trim(), (info.Value == "是") ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
						StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), (info.Value == "是") ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (string s, string s1) => (info.Value == "是") ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
						flag = true;
					}
					// Any other option works like a radio button. Clicking "X-B" sets Value to
					// "B", or clears it when Value is already "B", which leaves every "X-*" box
					// unchecked.
					if (values.Length > 1)
					{
						if (!flag)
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
						// A range named exactly as the base name gets the option text. Each
						// "name-option" range of the same group is checked when its option equals
						// the new Value. A dashless range equal to values[0] is caught by the
						// first test, so Split('-')[1] only runs on names that contain a dash.
						foreach (string s2 in allFieldRangeText)
						{
							if (flag && (s2 == fieldCode))
							{
								continue;
							}
							if (s2 == fieldCode.Split('-')[0])
							{
								updateFields.AddOrUpdate(s2, values[1]);
								StaticObj.WordTextFieldValueCache.AddOrUpdate(s2, values[1], (string s1, string s3) => values[1]);
							}
							else if (s2.Split('-')[0] == values[0])
							{
								r = ((s2.Split('-')[1] == info.Value) ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
								updateFields.AddOrUpdate(s2, r);
								StaticObj.WordCheckBoxValueCache.AddOrUpdate(s2, r, (string s1, string s2r) => r);
							}
						}
					}
					if (!string.IsNullOrEmpty(validate.CommandName))
					{
						// CommandName holds '|'-separated action names, each invoked with the
						// item's Id and true. CommandInfoChanged then runs with the fields
						// collected so far.
						string[] array = validate.CommandName.Split('|');
						foreach (string str in array)
						{
							Caliburn.Micro.Action.Invoke(_prjInfoTextVm, str, null, null, null, new object[2]
							{
								info.Id,
								true
							});
						}
						CommandInfoChanged(prjFileInfo, validate.WordFieldName, updateFields);
					}
					// Linked fields are added to updateFields before the single
					// UpdateWordFieldText call, so the view gets every change in one batch.
					LinkValueChanged(prjFileInfo, values[0], values[1], updateFields);
					wordEditView.UpdateWordFieldText(prjFileInfo, updateFields);
					return true;
				}
				// Other types that are not check-box rules also open the check-box table editor
				// and report false.
				SelectInfo selectInfo2 = prjFileInfo.SelectList.FirstOrDefault((SelectInfo x) => x.ValidateId == validate.ValidateID);
				wordEditView.ShowEditElement(FieldEditElementType.CheckboxTable, new WordEditorViewModel(validate, info, selectInfo2, delegate(ValidateInfo validateInfo, ProjectNumberInfo projectInfo)
				{
					UpdateProjectInfo(prjFileInfo, projectInfo);
				}));
				return false;
			case "TextField":
			{
				if (info == null) return false;
				WordTextEditViewModel wordTextEditViewModel = ViewModelExtensions.GetVM<WordTextEditViewModel>(true);
				wordTextEditViewModel.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
				bool? flag2 = base.WindowManager.ShowDialog(wordTextEditViewModel, null, null);
				if (flag2 == true)
				{
					// An empty value is shown as the cached empty-field placeholder for that
					// WordFieldName. The same text goes to the document and the text cache before
					// afterFieldClick runs, and the click reports false even when confirmed.
					string wordValue = string.IsNullOrEmpty(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
					wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
					StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (string s, string s1) => wordValue);
					afterFieldClick();
				}
				return false;
			}
			// These types edit the item in the check-box editor with no SelectInfo; changes come
			// back through UpdateProjectInfo.
			case "CheckBox":
			case "MultiValueLabel":
				wordEditView.ShowEditElement(FieldEditElementType.Checkbox, new WordEditorViewModel(validate, info, null, delegate(ValidateInfo validateInfo, ProjectNumberInfo projectInfo)
				{
					UpdateProjectInfo(prjFileInfo, projectInfo);
				}));
				return false;
			case "Image":
				wordEditView.ShowEditElement(FieldEditElementType.Image, new WordEditorViewModel(validate, info, null, delegate(ValidateInfo validateInfo, ProjectNumberInfo projectInfo)
				{
					UpdateProjectInfo(prjFileInfo, projectInfo);
				}));
				return false;
			case "TableControl":
			case "SpecialContent":
				wordEditView.ShowEditElement(FieldEditElementType.Table, new WordEditorViewModel(validate, info, null, delegate(ValidateInfo validateInfo, ProjectNumberInfo projectInfo)
				{
					UpdateProjectInfo(prjFileInfo, projectInfo);
				}));
				return false;
			case "Date":
			{
				// The click is ignored when no project item matches. A Date field needs a project item whose
				// UniqueId matches the rule.
				ProjectNumberInfo projectNumberInfo = prjFileInfo.ProjectInfoList.FirstOrDefault((ProjectNumberInfo x) => x.UniqueId == validate.UniqueId);
				if (projectNumberInfo == null)
				{
					return false;
				}
				// The dialog takes a collection, so the single item is wrapped in one.
				ThreadSafeObservableCollection<ProjectNumberInfo> projectNumbers2 = new ThreadSafeObservableCollection<ProjectNumberInfo> { projectNumberInfo };
				WordProjectInfoViewModel wordProjectInfoViewModel = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
				wordProjectInfoViewModel.Init(projectNumberInfo.Name, projectNumbers2);
				bool? flag2 = base.WindowManager.ShowDialog(wordProjectInfoViewModel, null, null);
				if (flag2 == true)
				{
					PrepareWordFieldText(prjFileInfo, null);
					if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
					{
						wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
					}
				}
				// Unlike the TypeLinkId branch, a confirmed Date edit still reports false.
				return false;
			}
			}
		}

		/// <summary>
		/// A rule with a LinkID is editable only if some linked rule's project item has a non-empty
		/// value that LinkValue contains as a substring. Example: LinkValue "A|B" with value "A"
		/// gives true, and with value "C" gives false. It also gives false when there are no linked
		/// rules or all their values are empty. A rule with no LinkID is always editable.
		/// </summary>
		public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
		{
			if (!string.IsNullOrEmpty(validate.LinkID))
			{
				{
					foreach (ValidateInfo validateInfoLink in prjFileInfo.ValidateList.Where((ValidateInfo x) => x.ValidateID == validate.LinkID).ToList())
					{
						ProjectNumberInfo projectNumberLink = prjFileInfo.ProjectInfoList.FirstOrDefault((ProjectNumberInfo x) => x.UniqueId == validateInfoLink.UniqueId);
						if (projectNumberLink != null && !string.IsNullOrEmpty(projectNumberLink.Value))
						{
							if (validate.LinkValue.Contains(projectNumberLink.Value))
							{
								return true;
							}
						}
					}
					return false;
				}
			}
			return true;
		}

		public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
		{
			// Bookmark suffixes are cut off in order. Example: "Tab1_TableStartbookmarkStart3"
			// becomes "Tab1_TableStart" and then "Tab1".
			if (bookMarkName.Contains("bookmarkStart"))
			{
				bookMarkName = bookMarkName.Split(new string[1] { "bookmarkStart" }, StringSplitOptions.None)[0];
			}
			bookMarkName = ((!bookMarkName.Contains("_TableStart")) ? bookMarkName : bookMarkName.Split(new string[1] { "_TableStart" }, StringSplitOptions.None)[0]);
			// The lookup first tries an enabled rule with this bookmark name, then any rule with
			// it, then a rule whose PId equals the name.
			TableValidate tableValidate = prjFileInfo.TableValidateList.FirstOrDefault((TableValidate p) => p.BookMarkName == bookMarkName && p.IsEnabled == "true");
			if (tableValidate == null)
			{
				tableValidate = prjFileInfo.TableValidateList.FirstOrDefault((TableValidate p) => p.BookMarkName == bookMarkName);
			}
			if (tableValidate == null)
			{
				tableValidate = prjFileInfo.TableValidateList.FirstOrDefault((TableValidate p) => p.PId == bookMarkName);
			}
			// The view model and edit info are shared by the default and DrawArea branches.
			WordTablesViewModel vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
			ProjectEditInfo editInfo = prjFileInfo.GetEditInfo(true);
			// Three bookmark names have fixed handling; any other name opens its own table rule.
			switch (bookMarkName)
			{
			default:
				// A missing rule, or one with IsEnabled "false", falls through to the final false.
				if (tableValidate != null && tableValidate.IsEnabled != "false")
				{
					vm.Init(editInfo, tableValidate.Name, tableValidate.PId, tableValidate.Id, 0);
					bool? flag2 = base.WindowManager.ShowDialog(vm, null, null);
					bool? flag = flag2;
					if (flag == true)
					{
						wordEditView.ReloadEditInfo(false);
					}
					// Edit info is reloaded only on confirm, and a null dialog result counts as
					// false.
					return flag2 ?? false;
				}
				break;
			case "AttachmentFileUpload":
			{
				// The attachment dialog depends only on the file's template type and not on any
				// table rule.
				AttachmentFileUploadViewModel viewModel = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
				bool? flag2 = base.WindowManager.ShowDialog(viewModel, null, null);
				bool? flag = flag2;
				if (flag == true)
				{
					wordEditView.ReloadEditInfo(false);
				}
				return flag2 ?? false;
			}
			case "DrawArea":
			{
				if (tableValidate != null && tableValidate.IsEnabled != "false")
				{
					// The draw area opens under the project-info title, scoped to the rule's PId
					// with no table id.
					vm.Init(editInfo, "项目信息", tableValidate.PId, "", 0);
					bool? flag2 = base.WindowManager.ShowDialog(vm, null, null);
					bool? flag = flag2;
					if (flag == true)
					{
						wordEditView.ReloadEditInfo(false);
					}
					return flag2 ?? false;
				}
				break;
			}
			case "FileUpload":
			{
				// The upload list uses a fixed template type and tab id and is shown in a 900 by
				// 556 window.
				CustTableViewModel vm2 = VmBussFactory.CreateCustTableViewModel(TemplateFileType.File_VerificationCheckList);
				vm2.Init(editInfo, new ProjectInfoTabParam
				{
					TabId = "FileUpload",
					TabName = "FileUpload"
				});
				bool? flag2 = EmptyWindowViewModel.ShowDialog(vm2, 900, 556);
				bool? flag = flag2;
				if (flag == true)
				{
					wordEditView.ReloadEditInfo(false);
				}
				return flag2 ?? false;
			}
			}
			// Reached when the default or DrawArea branch finds no usable rule.
			return false;
		}
	}
}
