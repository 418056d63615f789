/*
 * Code-behind for a WindowBase text editing window whose Loaded handler readies the ftbContent box
 * for typing.
 */
using FileVerification.Common;
using FileVerification.WPFBase.CustomControls;
using System.Windows;
using System.Windows.Controls;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// TextEditView.xaml 的交互逻辑
    /// </summary>
    public partial class TextEditView : WindowBase
    {
        public TextEditView()
        {
            InitializeComponent();
        }

     
        private void WordEditWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(ftbContent.Text))
            {
                // Setting SelectionStart to the text length puts the caret after the last
                // character, so a 12-character text gets 12; empty text skips this step.
                ftbContent.SelectionStart = ftbContent.Text.Length;
            }
            // Focus is given even when the box is empty.
            ftbContent.Focus();
        }
    }
}
