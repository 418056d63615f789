/*
 * Dialog that puts the given title into the text box ftbContent and returns the edited text
 * through TitleString; the two buttons set DialogResult to false or true and close.
 */
using System.Windows;
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// TitleModifyView.xaml 的交互逻辑
    /// </summary>
    public partial class TitleModifyView : WindowBase
    {
        public TitleModifyView(string title)
        {
            InitializeComponent();
            ftbContent.Text = title;
        }

        public string TitleString
        {
            get
            {
                return ftbContent.Text;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
