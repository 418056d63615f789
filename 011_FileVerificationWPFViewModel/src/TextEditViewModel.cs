/*
 * Three view models for a tender-file workflow: a text-entry dialog, a check-and-verify panel, and
 * a two-page generate wizard. The check panel saves the open Word editor and project info, then
 * asks a template-specific check object for results. It adds a Chinese garbled-text check, sorts
 * the results, and writes the pass/fail outcome into the generate wizard's IsCanGenrateFile. The
 * view models reach each other through GetVM and share the base CurrentProjectInfo. The check
 * panel's Init must run before CheckAndVerifyFileData, because the check object is only created
 * there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.ViewModel
{
	/// <summary>
	/// Dialog model for entering one piece of text. Confirm closes with true only when TextContent
	/// has non-blank content, and Cancel always closes with false.
	/// </summary>
	public class TextEditViewModel : BaseViewModel
	{
		private string _title;

		private string _textContent;

		private string _tooTip;

		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				// The ordinal comparison means assigning an identical string, or null over null,
				// raises no change notification.
				if (!string.Equals(_title, value, StringComparison.Ordinal))
				{
					_title = value;
					OnPropertyChanged("Title");
				}
			}
		}

		public string TextContent
		{
			get
			{
				return _textContent;
			}
			set
			{
				if (!string.Equals(_textContent, value, StringComparison.Ordinal))
				{
					_textContent = value;
					OnPropertyChanged("TextContent");
				}
			}
		}

		public string TooTip
		{
			get
			{
				return _tooTip;
			}
			set
			{
				if (!string.Equals(_tooTip, value, StringComparison.Ordinal))
				{
					_tooTip = value;
					OnPropertyChanged("TooTip");
				}
			}
		}

		public TextEditViewModel(global::Caliburn.Micro.IWindowManager windowManager, global::FileVerification.Business.Interface.IMessageBoxService messageBoxService)
			: base(windowManager, messageBoxService)
		{
		}

		/// <summary>
		/// Only the title and tooltip are set here. TextContent is not cleared, so a reused
		/// instance keeps whatever text it last held.
		/// </summary>
		public void Init(string titleName, string tootip)
		{
			Title = titleName;
			TooTip = tootip;
		}

		public void Confirm()
		{
			// Whitespace-only text counts as empty. After the warning the dialog stays open.
			if (string.IsNullOrWhiteSpace(TextContent))
			{
				base.MessageBoxService.Warning("内容不能为空！");
			}
			else
			{
				// TryCloseAsync(true) reports confirmation to the caller; Cancel closes with false.
				TryCloseAsync(true);
			}
		}

		public void Cancel()
		{
			TryCloseAsync(false);
		}
	}
	/// <summary>
	/// Runs the document checks and shows their results. It also decides whether the generate
	/// wizard may produce a file.
	/// </summary>
	public class CheckAndVerifyFileViewModel : BaseViewModel
	{
		/// <summary>
		/// Stays null until Init runs. If CheckAndVerifyFileData runs before that, the dereference
		/// throws inside its try block, so the result is only a logged error and generation
		/// disabled.
		/// </summary>
		private global::FileVerification.WPF.ViewModelBase.Buss.CheckVmBussBase _checkVmBuss;

		private global::FileVerification.Common.ThreadSafeObservableCollection<global::FileVerification.Model.CheckAndVerifyFileInfo> _checkAndVerifyFileInfoList;

		public global::FileVerification.WPF.ViewModelBase.Buss.CheckVmBussBase CheckVmBussBase => _checkVmBuss;

		public global::FileVerification.Common.ThreadSafeObservableCollection<global::FileVerification.Model.CheckAndVerifyFileInfo> CheckAndVerifyFileInfoInfoList
		{
			get
			{
				return _checkAndVerifyFileInfoList;
			}
			set
			{
				if (!object.Equals(_checkAndVerifyFileInfoList, value))
				{
					_checkAndVerifyFileInfoList = value;
					OnPropertyChanged("CheckAndVerifyFileInfoInfoList");
				}
			}
		}

		public CheckAndVerifyFileViewModel(global::Caliburn.Micro.IWindowManager windowManager, global::FileVerification.Business.Interface.IMessageBoxService messageBoxService)
			: base(windowManager, messageBoxService)
		{
			// Created once here. CheckAndVerifyFileData refills it through ResetList instead of
			// replacing it, so bound views keep the same instance.
			_checkAndVerifyFileInfoList = new global::FileVerification.Common.ThreadSafeObservableCollection<global::FileVerification.Model.CheckAndVerifyFileInfo>();
		}

		public void Init()
		{
			// The check strategy depends on the project's template type. If that type changes,
			// Init has to be called again to get a matching check object.
			_checkVmBuss = global::FileVerification.WPF.ViewModel.Buss.VmBussFactory.CreateCheckVmBuss(base.CurrentProjectInfo.TemplateFileType, base.WindowManager, base.MessageBoxService);
		}

		public void HideWithMainWindow()
		{
			WordEditViewModel vM = GetVM<WordEditViewModel>();
			if (vM.WordEditView != null)
			{
				vM.WordEditView.HideEditOrCheckInfo(true);
			}
		}

		public void CheckAndVerifyFileData(bool isCheckBuildFile = true)
		{
			// Looks up the project entry by its exact name. If the entry is missing,
			// IsSupplementTender keeps its previous value. If it exists, the flag is true only
			// when the value is exactly "是".
			ProjectNumberInfo projectNumberInfo = global::System.Linq.Enumerable.FirstOrDefault<ProjectNumberInfo>(base.CurrentProjectInfo.ProjectInfoList, (ProjectNumberInfo p) => p.Name == "是否为补充投标文件");
			if (projectNumberInfo != null)
			{
				base.CurrentProjectInfo.IsSupplementTender = (projectNumberInfo.Value == "是");
			}
			try
			{
				WordEditViewModel vM = GetVM<WordEditViewModel>();
				if (vM.WordEditView != null)
				{
					// The current Word document is saved, and project info is written into it,
					// before any check runs, so the checks see the latest edits.
					vM.WordEditView.SaveCurrentWord();
				}
				ViewModelExtensions.GetVM<ProjectInfoViewModel>(false).SaveProjectInfoToWord(false);
				List<CheckAndVerifyFileInfo> list = new List<CheckAndVerifyFileInfo>();
				List<CheckAndVerifyFileInfo> list2;
				bool flag;
				// Custom-edited projects and self-made templates use the check variant that can be
				// limited to the fields present in the editor.
				if (base.CurrentProjectInfo.IsCustEditTemplate || base.CurrentProjectInfo.TemplateFileType == global::FileVerification.Common.TemplateFileType.自制模板)
				{
					// Without an open editor view no field list is passed, so every field is checked.
					List<string> allFileldIdList = GetVM<WordEditViewModel>().WordEditView?.GetExistFieldCodes();
					list2 = _checkVmBuss.GetCheckAndVerifyFileInfoInfoListWithCustEditTemplate(base.CurrentProjectInfo, out flag, isCheckBuildFile, allFileldIdList)?.ToList() ?? new List<CheckAndVerifyFileInfo>();
				}
				else
				{
					// A null result from either check call is treated as an empty list, so the
					// later ForEach and AddRange never see null.
					list2 = _checkVmBuss.GetCheckAndVerifyFileInfoInfoList(base.CurrentProjectInfo, out flag, isCheckBuildFile)?.ToList() ?? new List<CheckAndVerifyFileInfo>();
				}
				if (vM.WordEditView != null)
				{
					string errorInfo = null;
					// The garbled-text check runs only when every earlier check passed, because of
					// the short-circuit on flag. A failure adds one error row with Idx "0" and a
					// hidden locate button, and clears flag.
					if (flag && !vM.WordEditView.CheckChinessGarbled(out errorInfo))
					{
						flag = false;
						list.Add(new CheckAndVerifyFileInfo
						{
							Idx = "0",
							CheckContent = "中文乱码校验",
							CheckResult = "校验错误",
							ErrorInfo = errorInfo,
							IsVisibilityLocation = global::System.Windows.Visibility.Hidden
						});
					}
				}
				// When the garbled-text row was added, the other rows are renumbered after it.
				// With one row already in list, num starts at 1, so the results get Idx "1", "2",
				// "3" and so on, overwriting their own indexes.
				if (list.Count > 0)
				{
					int num = list.Count();
					list2.ForEach(delegate(CheckAndVerifyFileInfo x)
					{
						x.Idx = num++.ToString();
					});
				}
				list.AddRange(list2);
				// Sorting is descending by CheckListSort, so errors (2) come first, then passes
				// (1), then any other result (0). OrderByDescending is stable, so rows keep their
				// relative order within each group.
				CheckAndVerifyFileInfoInfoList.ResetList(global::System.Linq.Enumerable.OrderByDescending(list, (CheckAndVerifyFileInfo a) => CheckListSort(a)));
				// Generation is only allowed when every check passed. If an exception is thrown
				// anywhere above, this line is skipped, the list keeps its previous values and the
				// flag is cleared in the catch below.
				GetVM<GenerateTenderFileViewModel>().IsCanGenrateFile = flag;
			}
			catch (global::System.Exception ex)
			{
				LogHelper.WriteLog("检查校验文件发生异常" + ex);
				GetVM<GenerateTenderFileViewModel>().IsCanGenrateFile = false;
			}
		}

		/// <summary>
		/// Maps a result text to a sort rank: "校验错误" gives 2, "检测正确" gives 1, and any other value,
		/// including null, gives 0.
		/// </summary>
		public int CheckListSort(CheckAndVerifyFileInfo checkAndVerify)
		{
			int result = 0;
			string checkResult = checkAndVerify.CheckResult;
			if (!(checkResult == "检测正确"))
			{
				if (checkResult == "校验错误")
				{
					result = 2;
				}
			}
			else
			{
				result = 1;
			}
			return result;
		}

		/// <summary>
		/// Forwards to the Word editor so it can move to the named field, for example when a result
		/// row's locate button is used.
		/// </summary>
		public void LocateTextFieldWord(string wordFieldName)
		{
			GetVM<WordEditViewModel>().LocateTextField(wordFieldName);
		}
	}
	/// <summary>
	/// Wizard with a page index. Page 0 shows the PDF export tab, page 1 shows the generate tab,
	/// and reaching page 2 closes the dialog with true.
	/// </summary>
	public class GenerateTenderFileViewModel : BaseViewModel
	{
		private global::Caliburn.Micro.BindableCollection<global::FileVerification.WPF.ViewModelBase.Interface.ITabItem> _tabItems;

		private global::FileVerification.WPF.ViewModelBase.Interface.ITabItem _selectItem;

		private bool _isCanGenrateFile;

		private bool _isCanForceGenrate;

		private global::System.Windows.Visibility _imgIsVisible;

		private string _nextButtonContent;

		private string _generateFileText;

		private bool _previousButtonEnabled;

		private bool _nextButtonEnabled;

		private bool _isGenerating;

		private bool _isExporting;

		private int _pageCount;

		private int _currentPageIdx;

		public global::Caliburn.Micro.BindableCollection<global::FileVerification.WPF.ViewModelBase.Interface.ITabItem> TabItems
		{
			get
			{
				return _tabItems;
			}
			set
			{
				if (!object.Equals(_tabItems, value))
				{
					_tabItems = value;
					OnPropertyChanged("TabItems");
					NotifyOfPropertyChange(() => TabItems);
				}
			}
		}

		public global::FileVerification.WPF.ViewModelBase.Interface.ITabItem SelectItem
		{
			get
			{
				return _selectItem;
			}
			set
			{
				if (!object.Equals(_selectItem, value))
				{
					_selectItem = value;
					OnPropertyChanged("SelectItem");
				}
			}
		}

		public bool IsCanGenrateFile
		{
			get
			{
				return _isCanGenrateFile;
			}
			set
			{
				if (_isCanGenrateFile != value)
				{
					_isCanGenrateFile = value;
					OnPropertyChanged("IsCanGenrateFile");
				}
			}
		}

		/// <summary>
		/// Read once in the constructor. It is true only when the app setting equals exactly "Yes",
		/// and false when the setting is missing.
		/// </summary>
		public bool IsCanForceGenrate => _isCanForceGenrate;

		public global::System.Windows.Visibility ImgIsVisible
		{
			get
			{
				return _imgIsVisible;
			}
			set
			{
				if (_imgIsVisible != value)
				{
					_imgIsVisible = value;
					OnPropertyChanged("ImgIsVisible");
					OnPropertyChanged("ImgIsHidden");
					// Keeps ImgIsHidden the inverse of ImgIsVisible. Collapsed or Hidden gives
					// Visible, and Visible gives Hidden.
					ImgIsHidden = ((value != global::System.Windows.Visibility.Visible) ? global::System.Windows.Visibility.Visible : global::System.Windows.Visibility.Hidden);
				}
			}
		}

		/// <summary>
		/// Computed from _imgIsVisible rather than stored, so it always reflects the current
		/// ImgIsVisible value.
		/// </summary>
		public global::System.Windows.Visibility ImgIsHidden
		{
			get
			{
				if (_imgIsVisible != global::System.Windows.Visibility.Visible)
				{
					return global::System.Windows.Visibility.Visible;
				}
				return global::System.Windows.Visibility.Hidden;
			}
			set
			{
				if (_imgIsVisible != value)
				{
					OnPropertyChanged("ImgIsVisible");
				}
			}
		}

		public string NextButtonContent
		{
			get
			{
				return _nextButtonContent;
			}
			set
			{
				if (!string.Equals(_nextButtonContent, value, StringComparison.Ordinal))
				{
					_nextButtonContent = value;
					OnPropertyChanged("NextButtonContent");
				}
			}
		}

		public bool PreviousButtonEnabled
		{
			get
			{
				return _previousButtonEnabled;
			}
			set
			{
				if (_previousButtonEnabled != value)
				{
					_previousButtonEnabled = value;
					OnPropertyChanged("PreviousButtonEnabled");
				}
			}
		}

		public bool NextButtonEnabled
		{
			get
			{
				return _nextButtonEnabled;
			}
			set
			{
				if (_nextButtonEnabled != value)
				{
					_nextButtonEnabled = value;
					OnPropertyChanged("NextButtonEnabled");
				}
			}
		}

		public int CurrentPageIdx
		{
			get
			{
				return _currentPageIdx;
			}
			set
			{
				if (_currentPageIdx != value)
				{
					_currentPageIdx = value;
					OnPropertyChanged("CurrentPageIdx");
				}
			}
		}

		public GenerateTenderFileViewModel(global::Caliburn.Micro.IWindowManager windowManager, global::FileVerification.Business.Interface.IMessageBoxService messageBoxService)
			: base(windowManager, messageBoxService)
		{
			_tabItems = new global::Caliburn.Micro.BindableCollection<global::FileVerification.WPF.ViewModelBase.Interface.ITabItem>();
			_generateFileText = "生成文件";
			_isCanForceGenrate = (global::System.Configuration.ConfigurationManager.AppSettings["IsCanForceGenrate"] == "Yes");
		}

		/// <summary>
		/// Each call builds a new collection holding a freshly created tab view model and replaces
		/// TabItems. It then selects that single tab, so any previous tab instance is dropped.
		/// </summary>
		public void CreateTabItem(bool isPdf = false)
		{
			global::Caliburn.Micro.BindableCollection<global::FileVerification.WPF.ViewModelBase.Interface.ITabItem> bindableCollection = new global::Caliburn.Micro.BindableCollection<global::FileVerification.WPF.ViewModelBase.Interface.ITabItem>();
			if (isPdf)
			{
				ExportPDFViewModel newVM = GetNewVM<ExportPDFViewModel>(true);
				newVM.Init();
				bindableCollection.Add(newVM);
			}
			else
			{
				GenerateViewModel newVM2 = GetNewVM<GenerateViewModel>(true);
				bindableCollection.Add(newVM2);
			}
			TabItems = new global::Caliburn.Micro.BindableCollection<global::FileVerification.WPF.ViewModelBase.Interface.ITabItem>(bindableCollection);
			SelectItem = TabItems[0];
		}

		public void Init()
		{
			// Projects with other template types start on page 0 with the PDF export tab and Next
			// disabled. The two listed template types, and a null project, start directly on page
			// 1 with the generate tab and Next enabled.
			if (base.CurrentProjectInfo != null && base.CurrentProjectInfo.TemplateFileType != global::FileVerification.Common.TemplateFileType.技术模板 && base.CurrentProjectInfo.TemplateFileType != global::FileVerification.Common.TemplateFileType.行政商务模板)
			{
				ImgIsVisible = global::System.Windows.Visibility.Visible;
				CurrentPageIdx = 0;
				NextButtonContent = "生成文件";
				PreviousButtonEnabled = false;
				NextButtonEnabled = false;
				CreateTabItem(true);
			}
			else
			{
				ImgIsVisible = global::System.Windows.Visibility.Collapsed;
				CurrentPageIdx = 1;
				NextButtonContent = "下一步";
				PreviousButtonEnabled = false;
				NextButtonEnabled = true;
				CreateTabItem();
			}
		}

		/// <summary>
		/// Increments the page index first, then acts on the new value. Indexes other than 1 and 2
		/// only enable Previous and change nothing else.
		/// </summary>
		public void Next()
		{
			PreviousButtonEnabled = true;
			CurrentPageIdx++;
			GenerateViewModel vM = GetVM<GenerateViewModel>();
			switch (CurrentPageIdx)
			{
				case 1:
				{
					vM.SavePath = "";
					ImgIsVisible = global::System.Windows.Visibility.Hidden;
					NextButtonContent = "下一步";
					CreateTabItem();
					break;
				}
				case 2:
				{
					// An empty save path needs the user's confirmation. If they decline, the index
					// drops back to 1 and the dialog stays open. Otherwise the dialog closes with
					// true.
					if (string.IsNullOrEmpty(vM.SavePath) && !base.MessageBoxService.YesNo("未设置保存路径，默认为当前打开程序的目录下，并且生成的文件名为项目名称！"))
					{
						CurrentPageIdx--;
					}
					else
					{
						NextButtonContent = "生成文件";
						TryCloseAsync(true);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Always returns to the PDF export page and rebuilds its tab. Both buttons are disabled
		/// afterwards, matching the page-0 state set in Init.
		/// </summary>
		public void Previous()
		{
			ImgIsVisible = global::System.Windows.Visibility.Visible;
			CurrentPageIdx--;
			NextButtonContent = "生成文件";
			CreateTabItem(true);
			PreviousButtonEnabled = false;
			NextButtonEnabled = false;
		}
	}
}
