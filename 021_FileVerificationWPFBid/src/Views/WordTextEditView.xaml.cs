/*
 * Code-behind for a WindowBase text-entry window. On load it puts the caret in ftbContent.
 * Double-clicking an entry in lstHistory copies that entry's value into the view model's
 * TextContent.
 */
using System.Windows.Controls;
using OpenLetterModel = FileVerification.Model;
using FileVerification.Common;
using System.Windows.Input;
using FileVerification.WPF.Bid.ViewModel;
using System.Windows.Interop;
using FileVerification.WPFBase.CustomControls;
using System.Windows;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// WordTextEditView.xaml 的交互逻辑
    /// </summary>
    public partial class WordTextEditView : WindowBase
    {
        public WordTextEditView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 选中输入框内容 解决按窗口快捷键失效
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the box has text, the caret moves past the last character; an empty box needs
            // no move.
            if (!string.IsNullOrEmpty(ftbContent.Text))
            {
                this.ftbContent.SelectionStart = this.ftbContent.Text.Length;
            }

            // Focus is set in both cases, so keys go to the box without a click.
            this.ftbContent.Focus();
        }

        /// <summary>
        /// 双击记录行加载记录值到当前表单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Row_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click with nothing selected does nothing. Otherwise the item must be a
            // FieldHistoryInfo and DataContext a WordTextEditViewModel, or the casts throw.
            if (this.lstHistory.SelectedItem != null)
            {               
                ((WordTextEditViewModel)base.DataContext).TextContent = ((FileVerification.Model.FieldHistoryInfo)this.lstHistory.SelectedItem).Value;
            }
        }

    }
}
