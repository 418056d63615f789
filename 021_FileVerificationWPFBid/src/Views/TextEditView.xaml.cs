/*
 * Text editing window that focuses its content box once loaded.
 */
namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// TextEditView.xaml 的交互逻辑
    /// </summary>
    public partial class TextEditView
    {
        public TextEditView()
        {
            InitializeComponent();
        }

        private void WordEditWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The caret is moved to the end of existing text so typing appends; empty text skips
            // this, and the box is only focused.
            if (!string.IsNullOrEmpty(this.ftbContent.Text))
            {
                this.ftbContent.SelectionStart = this.ftbContent.Text.Length;
            }
            this.ftbContent.Focus();
        }
    }
}
