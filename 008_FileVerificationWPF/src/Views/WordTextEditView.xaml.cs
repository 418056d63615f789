/*
 * A text-editing window bound to WordTextEditViewModel. On load it puts the caret after any
 * existing text and focuses the box. Double-clicking a history entry copies that entry's Value
 * into the view model's TextContent, replacing the current text.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.Core;
using FileVerification.Model;

namespace FileVerification.WPF.Views {
    /// <summary>
    /// WordTextEditView.xaml 的交互逻辑
    /// </summary>
    public partial class WordTextEditView : WindowBase {
        public WordTextEditView() {
            InitializeComponent();
        }

        private void WordEditWindow_Loaded(object sender, RoutedEventArgs e) {
            // With empty text the caret position is left unchanged.
            if (!string.IsNullOrEmpty(ftbContent.Text)) {
                ftbContent.SelectionStart = this.ftbContent.Text.Length;
            }
            this.ftbContent.Focus();
        }

        private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            if (this.lstHistory.SelectedItem != null) {
                (this.DataContext as WordTextEditViewModel).TextContent = (this.lstHistory.SelectedItem as FieldHistoryInfo).Value;
            }
        }
    }
}
