/*
 * Code-behind for the template-creation window. It forwards tab actions to the data context by
 * method name through CallMethod.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using FileVerification.Common;
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// CreateTemplateView.xaml 的交互逻辑
    /// </summary>
    public partial class CreateTemplateView : WindowBase
    {
        public CreateTemplateView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ChangeTab runs before the switch happens. If it moved SelectedIndex itself, the pending
        /// change is cancelled and the collection view's current item is set back to that
        /// selection.
        /// </summary>
        private void TabInfoEdit_CurrentChanging(object sender, CurrentChangingEventArgs e)
        {
            var index = TabInfoEdit.SelectedIndex;
            DataContext.CallMethod("ChangeTab", null);

            if (TabInfoEdit.SelectedIndex != index)
            {
                e.Cancel = true;
                TabInfoEdit.Items.MoveCurrentTo(TabInfoEdit.SelectedItem);
            }
        }
        

        private void ChangeTabButton_Click(object sender, RoutedEventArgs e)
        {

            // The clicked button's data context is passed as the single argument of
            // TabProject_SelectionChanged.
            var btn = sender as Button;
            // The clicked tab header's data context identifies the target tab passed to TabProject_SelectionChanged.
            DataContext.CallMethod("TabProject_SelectionChanged", new[] { btn.DataContext });
        }

    }
}
