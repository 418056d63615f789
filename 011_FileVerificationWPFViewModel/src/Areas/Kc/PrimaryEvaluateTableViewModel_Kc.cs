/*
 * Loads the Kc primary-evaluation table from either the project's main evaluation list or its Swb
 * list. It then clears each item's change flag and refreshes the toolbar, and once a view exists
 * it publishes an event so the grid redraws.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.WPF.ViewModel.Areas.Kc
{
	public class PrimaryEvaluateTableViewModel_Kc : PrimaryEvaluateTableViewModel
	{
		public PrimaryEvaluateTableViewModel_Kc(IMessageBoxService messageBoxService, IWindowManager windowMange) : base(messageBoxService, windowMange)
		{
		}

		public override void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
		{
			ProjectEditInfo = projectEditInfo;
			IsSwb = isSwb;
			if (!isSwb)
			{
				// If the chosen source list is null, ResetList is skipped and the collection keeps
				// whatever it held before.
				if (base.CurrentProjectInfo.PrimaryEvaluateInfoList != null)
				{
					PrimaryEvaluateInfoList.ResetList(base.CurrentProjectInfo.PrimaryEvaluateInfoList);
				}
			}
			else if (base.CurrentProjectInfo.SwbPrimaryEvaluateInfoList != null)
			{
				// The JSON round trip fills the table with fresh copies, so edits made here leave
				// the stored Swb items untouched.
				PrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(JsonHelper.Serialize(base.CurrentProjectInfo.SwbPrimaryEvaluateInfoList)));
			}
			if (PrimaryEvaluateInfoList != null)
			{
				foreach (PrimaryEvaluateInfo info in (Collection<PrimaryEvaluateInfo>)PrimaryEvaluateInfoList)
				{
					// Freshly loaded rows start out unedited.
					info.IsValueChange = false;
				}
			}
			ToolBarVisible();
			if (GetView() != null)
			{
				if (isSwb)
				{
					EventAggregatorExtensions.PublishOnUIThreadAsync(EventAggregator, EventTopic.SwbTableChange);
					return;
				}
				EventAggregatorExtensions.PublishOnUIThreadAsync(EventAggregator, EventTopic.DataGrid_LoadingRow);
			}
		}
	}
}
