/*
 * Window for editing a project's base information. Before closing, it checks the view model for
 * unsaved project or evaluation edits and asks whether to save, discard or stay. When a
 * WordEditView is attached, the window is hidden rather than closed, through both the close
 * command and the Closing event, so it can be shown again. The search handlers forward a term to
 * the selected tab when that tab is a ProjectInfoTextViewModel. The category buttons set or clear
 * BaseEnv.IsQuickEditFormPopup before calling the attached editor.
 */
using FileVerification.Common;
using FileVerification.WPF.Common;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using DevExpress.XtraPrinting;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPF.ViewModel;
using System.ComponentModel;
using FileVerification.WPF.Areas;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// 编辑项目基础信息界面
    /// </summary>
    public partial class ProjectInfoView : WindowBase
    {
        /// <summary>
        /// Set when this window serves as the quick-edit form of a Word editor; a non-null value
        /// turns closing into hiding.
        /// </summary>
        private WordEditView wordEditView;
        /// <summary>
        /// 快速编辑的WordView
        /// </summary>
        public WordEditView WordEditView
        {
            get
            {
                return wordEditView;
            }
            set { wordEditView = value; }
        }

        public ProjectInfoView()
        {
            InitializeComponent();
        }

        protected override void CloseCommand_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            var vm = this.DataContext as ProjectInfoViewModel;

            if (vm.ProjectEditInfo.IsNeedSave || vm.IsEvaluateNeedSave)
            {
                // Cancel leaves the window open with its edits intact. Yes saves. No rebuilds
                // ProjectEditInfo from CurrentProjectInfo, which drops the unsaved edits.
                var result = StaticService.MessageBoxService.YesNoCancel("是否保存对当前页面编辑信息的修改？");
                if (result == FileVerification.Common.MsgBoxResult.Cancel)
                {
                    return;
                }
                else if (MsgBoxResult.Yes == result)
                {
                    vm.SaveProjectInfo(true);
                }
                else if (MsgBoxResult.No == result)
                {
                    vm.ProjectEditInfo = vm.CurrentProjectInfo.GetEditInfo(true);
                    
                }
            }
            if(this.WordEditView != null)
            {
                this.Hide();
            }
            else
            {
                base.CloseCommand_Execute(sender, e);
            }
        }
        #region 接口实现

        public void SaveBtnFocused()
        {
            var btnConfirm = this.Dispatcher.BeginInvoke(new Action(() =>
            {
                {
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this.btnSavePrj), this);
                }

            }), System.Windows.Threading.DispatcherPriority.Send);
            var result = btnConfirm.Result;
        }
        #endregion
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter runs a search, using the trimmed box text; a selected tab of any other
            // view model type is ignored.
            if (e.Key == Key.Return)
            {
                var txt = sender as ImageTextBox;
                var viewModel = (this.DataContext as ProjectInfoViewModel);
                var curTabViewModel = viewModel.SelectedTab as ProjectInfoTextViewModel;
                if (curTabViewModel != null)
                {
                    curTabViewModel.SearchByName(txt.Text.Trim());
                }
            }
        }

        private void List_button_Click(object sender, RoutedEventArgs e)
        {
            var btn=sender as FButton;
            var viewModel = (this.DataContext as ProjectInfoViewModel);
            var curTabViewModel = viewModel.SelectedTab as ProjectInfoTextViewModel;
            // The button's Tag carries the search term, so a button without a Tag does nothing.
            if (curTabViewModel != null&&btn.Tag!=null)
            {
                curTabViewModel.SearchByName(btn.Tag.ToString().Trim());
            }
        }

        private void hideAllCategory_Click(object sender, RoutedEventArgs e)
        {
            // Hiding sets the popup flag and calls EditViewMax(false), while displaying clears it
            // and calls ShowEditInfoUnderFixed(false); both do nothing without an attached editor.
            if (this.WordEditView != null)
            {
                BaseEnv.IsQuickEditFormPopup = true;
                this.WordEditView.EditViewMax( false);
            }
        }

        private void displayAllCategory_Click(object sender, RoutedEventArgs e)
        {
            if (this.WordEditView != null)
            {
                BaseEnv.IsQuickEditFormPopup = false;
                this.WordEditView.ShowEditInfoUnderFixed( false);
            }
        }

        private void WindowBase_Closing(object sender, CancelEventArgs e)
        {
            if(this.WordEditView!=null)
            {
                // Cancelling keeps the window object alive for reuse, matching the hide in
                // CloseCommand_Execute; without a WordEditView the window closes normally.
                e.Cancel = true;
                this.Hide();
            }
        }

        private void TabInfoEdit_Loaded(object sender, RoutedEventArgs e)
        {
            // Adjusts the named template parts to TabStripPlacement. With Dock.Left the header
            // panel is horizontal and the scroll viewer scrolls vertically as needed. Otherwise
            // the panel is vertical and vertical scrolling is disabled. A part missing from the
            // template is skipped.
            var pnlTabStrip = TabInfoEdit.Template.FindName("HeaderPanel", TabInfoEdit) as StackPanel;
            if (pnlTabStrip != null)
            {
                pnlTabStrip.Orientation = TabInfoEdit.TabStripPlacement == Dock.Left
                    ? Orientation.Horizontal : Orientation.Vertical;
            }

            var scrollViewer = TabInfoEdit.Template.FindName("HeaderScrollViewer", TabInfoEdit) as ScrollViewer;
            if (scrollViewer != null)
            {
                DockPanel.SetDock(scrollViewer, TabInfoEdit.TabStripPlacement);
                scrollViewer.VerticalScrollBarVisibility = TabInfoEdit.TabStripPlacement == Dock.Left
                    ? ScrollBarVisibility.Auto : ScrollBarVisibility.Disabled;
            }

            if (TabInfoEdit.TabStripPlacement == Dock.Top)
            {
                var panel = TabInfoEdit.Template.FindName("panel", TabInfoEdit) as System.Windows.Controls.Primitives.TabPanel;
                if (panel != null)
                {
                    // With headers on top, capping the panel at the control's width at load time
                    // makes the tab headers wrap within that width.
                    panel.MaxWidth = TabInfoEdit.ActualWidth;
                }
            }
        }
    }
}
