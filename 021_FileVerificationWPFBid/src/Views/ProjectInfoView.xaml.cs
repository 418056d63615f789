/*
 * Window for editing basic project information over a ProjectInfoViewModel. It routes name
 * searches and jumps between required fields to the selected tab's text view model and view. When
 * a WordEditView is attached, both the close command and the Closing event hide the window instead
 * of closing it, so the same instance can be shown again. Unsaved changes are confirmed before
 * closing. The maximize and normal buttons set a global popup flag before resizing that editor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using FileVerification.WPFBase.CustomControls;
using System.Windows.Input;
using FileVerification.WPF.Bid.ViewModel;
using static FileVerification.WPF.Bid.Common.StaticService;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv;
using System.ComponentModel;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// ProjectInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class ProjectInfoView : WindowBase
    {
        /// <summary>
        /// When set, this window acts as a reusable panel of that editor: closing hides it, and the
        /// resize buttons act on it.
        /// </summary>
        public WordEditView WordEditView { get; set; }
        /// <summary>
        /// Static, so the last required field jumped to is shared across instances.
        /// </summary>
        public static string SelectFieldId { get; set; } = "";

        public ProjectInfoView()
        {
            InitializeComponent();
            // Clears the static value left by an earlier window, so each new window starts with no
            // selected field.
            SelectFieldId = "";
        }

        protected override void CloseCommand_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            ProjectInfoViewModel vm = this.DataContext as ProjectInfoViewModel;
            // Yes saves and then closes, Cancel keeps the window open, and No closes and discards
            // the edits.
            if (vm.ProjectEditInfo.IsNeedSave)
            {
                var result = MessageBoxService.YesNoCancel("项目基本信息已修改，请问是否保存后关闭");
                if (result == MsgBoxResult.Cancel)
                {
                    return;
                }
                else if (MsgBoxResult.Yes == result)
                {
                    vm.SaveProjectInfo(true);
                }
            }
            // Hiding keeps this instance alive for the attached editor to show again.
            if (this.WordEditView != null)
            {
                this.Hide();
            }
            else
            {
                base.CloseCommand_Execute(sender, e);
            }
        }

        public void SaveBtnFocused()
        {
            var task = this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Records this window as the focused element within the focus scope that contains
                // the save button.
                System.Windows.Input.FocusManager.SetFocusedElement(System.Windows.Input.FocusManager.GetFocusScope(this.btnSavePrj), this);
            }), System.Windows.Threading.DispatcherPriority.Send);
            var result = task.Result;
        }

        private void txtPrjSearch_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var txtbox = sender as ImageTextBox;
                // Only text tabs support search; any other tab type yields null and the key is
                // ignored.
                ProjectInfoTextViewModel module = (this.DataContext as ProjectInfoViewModel).SelectedTab as ProjectInfoTextViewModel;
                if (module != null)
                {
                    module.SearchByName((txtbox as System.Windows.Controls.TextBox).Text.Trim());
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as FButton;
            ProjectInfoTextViewModel module = (this.DataContext as ProjectInfoViewModel).SelectedTab as ProjectInfoTextViewModel;
            // The button's Tag holds the search term, so a button without a Tag does nothing.
            if (module != null && btn.Tag != null)
            {
                module.SearchByName(btn.Tag.ToString().Trim());
            }
        }


        private void btnEditViewMax_Click(object sender, RoutedEventArgs e)
        {
            if (this.WordEditView != null)
            {
                // The global flag is set before the editor resizes, so it is already in place when
                // EditViewMax runs.
                BaseEnv.IsQuickEditFormPopup = true;
                this.WordEditView.EditViewMax(false);
            }
        }

        private void btnEditViewNormal_Click(object sender, RoutedEventArgs e)
        {
            if (this.WordEditView != null)
            {
                BaseEnv.IsQuickEditFormPopup = false;
                this.WordEditView.ShowEditInfoUnderFixed(false);
            }
        }

        private void WindowBase_Closing(object sender, CancelEventArgs e)
        {
            // Also catches Alt+F4 and the system menu, which bypass CloseCommand_Execute.
            if (this.WordEditView != null)
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        private void TabInfoEdit_Loaded(object sender, RoutedEventArgs e)
        {
            StackPanel tabPanel = TabInfoEdit.Template.FindName("HeaderPanel", TabInfoEdit) as StackPanel;
            if (tabPanel != null)
            {
                // The header panel stacks along the strip: vertical when tabs dock left,
                // horizontal otherwise.
                tabPanel.Orientation = TabInfoEdit.TabStripPlacement == Dock.Left ? Orientation.Vertical : Orientation.Horizontal;
            }
            // The scroll area docks on the same side as the tab strip. Vertical scrolling is
            // enabled only for a left strip, because a top strip grows sideways.
            ScrollViewer svTab = TabInfoEdit.Template.FindName("PART_ScrollContent", TabInfoEdit) as ScrollViewer;
            if (svTab != null)
            {
                DockPanel.SetDock(svTab, TabInfoEdit.TabStripPlacement);
                svTab.VerticalScrollBarVisibility = TabInfoEdit.TabStripPlacement == Dock.Left ? ScrollBarVisibility.Auto : ScrollBarVisibility.Disabled;
            }
            if (TabInfoEdit.TabStripPlacement == Dock.Top)
            {
                //设置TabHeader水平居中停靠，如果不设置最多显示四个标签，添加多个标签时会显示为空白(使用StackPanel时，StackPanelTabPanel.Measure(constraint)返回的constraint有问题，超过限制)
                //参考 https://stackoverflow.com/questions/8761255/tabpanel-in-tabcontrol-cut-off-when-there-are-more-than-a-certain-number-of-tabs
                TabPanel tabPan = TabInfoEdit.Template.FindName("HeaderPanel", TabInfoEdit) as TabPanel;
                if (tabPan != null)
                {
                    tabPan.MaxWidth = TabInfoEdit.ActualWidth;
                }
            }
        }

        private void GoNextRequiredField_Click(object sender, RoutedEventArgs e)
        {
            ProjectInfoTextViewModel module = (this.DataContext as ProjectInfoViewModel).SelectedTab as ProjectInfoTextViewModel;
            ProjectInfoTextView view = module.GetView() as ProjectInfoTextView;
            string fieldId;
            // A null or empty id means there is no further required field, so the selection is
            // left unchanged.
            view.NextRequiredField(out fieldId);
            if (!string.IsNullOrEmpty(fieldId))
            {
                module.ProjectInfoFieldSelect(fieldId);
                // Selects the field in the view model, then stores its id in the shared static
                // property.
                SelectFieldId = fieldId;
            }
        }
    }
}
