/*
 * Runs the pre-generation checks on the current project's bid document and publishes their rows to
 * a bindable list. Each run first saves the open Word document, then runs editor-level checks for
 * garbled text and chapter bookmarks. Only if both pass does it run the project-specific business
 * checks. The rows are sorted, renumbered and swapped into the list, and the outcome turns file
 * generation on or off in GenerateBidderFileViewModel.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Business.TxFileUpdate;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace FileVerification.WPF.Bid.ViewModel
{
	public class CheckAndVerifyFileViewModel : BaseViewModel
	{
		#region Ctor
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CheckAndVerifyFileViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
		{
			_CheckAndVerifyFileInfoInfoList = new ThreadSafeObservableCollection<CheckAndVerifyFileInfo>();
		}
		#endregion

		#region Init
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Init()
		{
			// The business checker is chosen by the project's template file type, so Init must run
			// before CheckAndVerifyFileData reaches the business checks.
			_CheckVmBussBase = VmBussFactory.CreateCheckVmBuss(CurrentProjectInfo.TemplateFileType, WindowManager, MessageBoxService);
		}

		#endregion

		#region Properties
		public CheckVmBussBase CheckVmBussBase
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _CheckVmBussBase; }
		}
		#endregion

		#region Method
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CheckAndVerifyFileData(bool isCheckBuildFile = true)
		{
			try
			{
				var wordEditViewModel = GetVM<WordEditViewModel>();
				if (wordEditViewModel.WordEditView != null)
				{
					// Saving first lets the following checks see the user's latest edits.
					wordEditViewModel.WordEditView.SaveCurrentWord();
				}
				var isCheckSuccess = true;
				var result = new List<CheckAndVerifyFileInfo>();

				var errorResult = new List<CheckAndVerifyFileInfo>();

				var errorInfo = string.Empty;

				if (wordEditViewModel.WordEditView != null)
				{
					// The garbled-text failure goes into result rather than errorResult, so it
					// stays first with an empty Idx and is never renumbered.
					if (!wordEditViewModel.WordEditView.CheckChinessGarbled(out errorInfo))
					{
						isCheckSuccess = false;
						result.Add(new CheckAndVerifyFileInfo
						{
							Idx = "",
							CheckContent = "招标文件内容识别",
							CheckResult = "未通过",
							ErrorInfo = errorInfo,
							IsVisibilityLocation = Visibility.Visible,
						});
					}
					// Only template configs that have both a TemplateLinkId and a TemplateUrl are
					// checked for chapter bookmarks.
					if (!TxFileUpdateBase.CheckChapterBookmarkExist(CurrentProjectInfo, CurrentProjectInfo.WordTemplateConfigList.Where(x => !string.IsNullOrEmpty(x.TemplateLinkId) && !string.IsNullOrEmpty(x.TemplateUrl)).ToList(), out errorInfo))
					{
						isCheckSuccess = false;
						errorResult.Add(new CheckAndVerifyFileInfo
						{
							Idx = "",
							CheckContent = "章节书签存在性检测",
							CheckResult = "未通过",
							ErrorInfo = errorInfo,
							IsVisibilityLocation = Visibility.Visible,
						});
					}
				}

				// When either editor check fails, the business checks are skipped and
				// isCheckSuccess stays false; otherwise the business checker sets isCheckSuccess
				// through its out parameter.
				if (isCheckSuccess)
				{
					errorResult.AddRange(_CheckVmBussBase.GetCheckAndVerifyFileInfoInfoList(CurrentProjectInfo, out isCheckSuccess, isCheckBuildFile).ToList());
				}
				if (errorResult.Count > 0)
				{
					// "未通过" rows sort first, then "通过不完整", then all others, each group ordered by
					// its numeric Idx.
					errorResult = errorResult.OrderBy(x => x.CheckResult == "未通过" ? 0 : x.CheckResult == "通过不完整" ? 1 : 2).ThenBy(x => x.Idx.ToInt()).ToList();
					int i = result.Count;
					// Numbering continues after the rows already in result, e.g. after a
					// garbled-text row the sorted rows become 1, 2, 3, otherwise 0, 1, 2.
					errorResult.ForEach(x => x.Idx = (i++).ToString());
				}

				result.AddRange(errorResult);

				CheckAndVerifyFileInfoInfoList.ResetList(result);
				GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = isCheckSuccess;
			}
			catch (Exception e)
			{
				// On an exception the list and the generation flag keep their previous values.
				LogHelper.WriteLog("CheckAndVerifyFileData_Error: " + e);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LocateTextFieldWord(string wordFieldName)
		{
			var wordEditView = GetVM<WordEditViewModel>();
			wordEditView.LocateTextField(wordFieldName);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HideEditOrCheckInfo()
		{
			var wordEditView = GetVM<WordEditViewModel>();
			wordEditView.WordEditView.HideEditOrCheckInfo(true);
		}
		#endregion

		#region Field
		private CheckVmBussBase _CheckVmBussBase;
		private ThreadSafeObservableCollection<CheckAndVerifyFileInfo> _CheckAndVerifyFileInfoInfoList;
		#endregion

		#region Property
		public ThreadSafeObservableCollection<CheckAndVerifyFileInfo> CheckAndVerifyFileInfoInfoList
		{
		[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _CheckAndVerifyFileInfoInfoList; }
		[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Assigning the same instance raises no change notification.
				if (Equals(_CheckAndVerifyFileInfoInfoList, value))
					return;
				_CheckAndVerifyFileInfoInfoList = value;
				OnPropertyChanged(nameof(CheckAndVerifyFileInfoInfoList));
			}
		}
		#endregion
	}
}
