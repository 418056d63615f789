/*
 * Code-behind for a WindowBase window that asks, on close, whether to save the edited project
 * information. A Yes/No/Cancel prompt decides what happens: Cancel keeps the window open, Yes
 * saves through the view model and then closes, and No closes without saving.
 */
using FileVerification.EnvironmentUtil;
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.WPFBase.CustomControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// ProjectReuseInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class ProjectReuseInfoView : WindowBase
    {
        public ProjectReuseInfoView()
        {
            Cryptographer.CheckCode();
            InitializeComponent();
        }

        protected override void CloseCommand_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            // The as-cast gives null if DataContext is not a ProjectReuseInfoViewModel, but vm is
            // only used on the Yes path.
            ProjectReuseInfoViewModel vm = this.DataContext as ProjectReuseInfoViewModel;
            var result = FileVerification.WPF.Bid.Common.StaticService.MessageBoxService.YesNoCancel("是否保存您所修改的项目工程信息？");
            // Returning before the base call leaves the window open.
            if (result == FileVerification.Common.MsgBoxResult.Cancel)
                return;

            if (FileVerification.Common.MsgBoxResult.Yes == result)
            {
                vm.SaveProjectInfo();
            }
            base.CloseCommand_Execute(sender, e);
        }
    }
}
