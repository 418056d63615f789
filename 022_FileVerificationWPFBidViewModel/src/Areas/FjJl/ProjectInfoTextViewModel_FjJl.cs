/*
 * Sets up a project-info tab and, when one field's value changes, resets the dependent field with
 * Id "14". The reset clears that field's value and gives it and its validation entry a matching
 * type code. Afterwards the visibility limits are reapplied through LimitVisible.
 */
using Caliburn.Micro;
using ClientDLL;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Linq;
using System.Windows.Controls;

namespace FileVerification.WPF.Bid.ViewModel.Areas.FjJl
{
	public class ProjectInfoTextViewModel_FjJl : ProjectInfoTextViewModel
	{
		public ProjectInfoTextViewModel_FjJl(IMessageBoxService messageBoxService, IWindowManager windowManager)
			: base(messageBoxService, windowManager)
		{
		}

		public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
		{
			// With no tab parameters the data loads at once. Otherwise the tab takes its name and
			// id, the id also serving as Pid, and data loads only when IsShowPage is set.
			if (param == null)
			{
				this.LoadData(projectEditInfo, isShowSelect);
				return;
			}
			base.DisplayName = param.TabName;
			this.TabId = param.TabId;
			this.Pid = param.TabId;
			if (param.IsShowPage)
			{
				this.LoadData(projectEditInfo, isShowSelect);
			}
		}

		public void ChangeJLLB(string id, bool liveUpdate = false)
		{
			ThreadSafeObservableCollection<ProjectNumberInfo> threadSafeObservableCollection;
			ThreadSafeObservableCollection<ValidateInfo> threadSafeObservableCollection2;
			// liveUpdate selects the current project's lists; otherwise the lists held by the edit
			// info are changed.
			if (liveUpdate)
			{
				threadSafeObservableCollection = base.CurrentProjectInfo.ProjectInfoList;
				threadSafeObservableCollection2 = base.CurrentProjectInfo.ValidateList;
			}
			else
			{
				threadSafeObservableCollection = base.ProjectEditInfo.AllProjectNumberList;
				threadSafeObservableCollection2 = base.ProjectEditInfo.ValidateList;
			}
			// If either list is missing, the method ends before LimitVisible runs.
			if (threadSafeObservableCollection == null || threadSafeObservableCollection2 == null)
			{
				return;
			}
			ProjectNumberInfo projectNumberInfo = threadSafeObservableCollection.FirstOrDefault((ProjectNumberInfo p) => p.Id == id);
			// The row with Id "14" is the one whose type follows the chosen value. Its validation
			// entry is found by that same Id.
			ProjectNumberInfo projectNumberInfo2 = threadSafeObservableCollection.FirstOrDefault((ProjectNumberInfo p) => p.Id == "14");
			ValidateInfo validateInfo = threadSafeObservableCollection2.FirstOrDefault((ValidateInfo P) => P.Id == projectNumberInfo2.Id);
			// If the dependent row or its validation entry is missing, nothing is changed, but
			// LimitVisible still runs.
			if (projectNumberInfo2 != null && validateInfo != null)
			{
				string value = projectNumberInfo.Value;
				// Each branch clears the dependent value and gives the row and its validation
				// entry the same code: 00A gives r, 00B gives or, 00C and 00D give c, and any
				// other value gives an empty code.
				if (value == "00A")
				{
					projectNumberInfo2.Value = "";
					projectNumberInfo2.Type = "r";
					validateInfo.Type = "r";
				}
				else if (value == "00B")
				{
					projectNumberInfo2.Value = "";
					projectNumberInfo2.Type = "or";
					validateInfo.Type = "or";
				}
				else if (value == "00C" || value == "00D")
				{
					// Only the c case also sets isNeedValid to false.
					projectNumberInfo2.isNeedValid = false;
					projectNumberInfo2.Type = "c";
					projectNumberInfo2.Value = "";
					validateInfo.Type = "c";
				}
				else
				{
					projectNumberInfo2.Type = "";
					projectNumberInfo2.Value = "";
					validateInfo.Type = "";
				}
			}
			this.LimitVisible(null);
		}
	}
}
