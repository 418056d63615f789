using System.Windows;
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// ParentChildTableSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class ParentChildTableSelectView : WindowBase
    {
        public ParentChildTableSelectView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes the window; the view model's ConfirmSave is attached to the same button.
        /// </summary>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
