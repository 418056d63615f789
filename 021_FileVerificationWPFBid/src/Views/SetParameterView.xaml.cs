/*
 * Code-behind for a WindowBase window that calls Cryptographer.CheckCode before loading its XAML.
 * It closes itself when its cancel button is clicked.
 */
using FileVerification.EnvironmentUtil;
using FileVerification.WPFBase.CustomControls;
using System.Windows;
using System.Windows.Controls;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// SetParameterView.xaml 的交互逻辑
    /// </summary>
    public partial class SetParameterView : WindowBase
    {
        public SetParameterView()
        {
            Cryptographer.CheckCode();
            InitializeComponent();
        }

        /// <summary>
        /// Calls Close directly rather than the base CloseCommand_Execute.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
