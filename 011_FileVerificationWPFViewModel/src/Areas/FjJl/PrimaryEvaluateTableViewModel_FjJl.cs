/*
 * Loads the preliminary evaluation summary table from a ProjectEditInfo, clears the change flag on
 * each row, updates the toolbar and, when a view is attached, announces whether the table was
 * opened from SWB or by conversion.
 */
using FileVerification.Business.Interface;
using Caliburn.Micro;
using FileVerification.Model;

namespace FileVerification.WPF.ViewModel.Areas.FjJl
{
    public class PrimaryEvaluateTableViewModel_FjJl : PrimaryEvaluateTableViewModel
    {
        public PrimaryEvaluateTableViewModel_FjJl(IMessageBoxService messageBoxService, IWindowManager windowMange)
            : base(messageBoxService, windowMange)
        {
        }

        public override void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
        {
            ProjectEditInfo = projectEditInfo;
            IsSwb = isSwb;
            // In SWB mode the rows are not refilled from projectEditInfo and the current
            // PrimaryEvaluateInfoList is kept; otherwise ResetList is used whenever the project
            // supplies a list.
            if (!isSwb)
            {
                if (projectEditInfo.PrimaryEvaluateInfoList != null)
                {
                    PrimaryEvaluateInfoList.ResetList(projectEditInfo.PrimaryEvaluateInfoList);
                }
            }
            if (PrimaryEvaluateInfoList != null)
            {
                // Clearing IsValueChange on each load means a freshly loaded table reports no
                // edits.
                foreach (var item in PrimaryEvaluateInfoList)
                {
                    item.IsValueChange = false;
                }
            }
            ToolBarVisible();
            // No message is published without an attached view; the message text tells listeners
            // how the table was opened.
            if (GetView() != null)
            {
                if (isSwb)
                {
                    EventAggregator.PublishOnUIThreadAsync("初步评审汇总表：SWB打开");
                }
                else
                {
                    EventAggregator.PublishOnUIThreadAsync("初步评审汇总表：转换打开");
                }
            }
        }
    }
}
