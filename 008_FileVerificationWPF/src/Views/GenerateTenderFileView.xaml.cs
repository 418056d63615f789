/*
 * Code-behind for a WindowBase window that builds its XAML content and closes itself when the
 * button wired to FButton_Click is pressed.
 */
using FileVerification.Common;
using FileVerification.WPFBase.CustomControls;
using System.Windows;
using System.Windows.Controls;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// GenerateTenderFileView.xaml 的交互逻辑
    /// </summary>
    public partial class GenerateTenderFileView : WindowBase
    {
        public GenerateTenderFileView()
        {
            InitializeComponent();
        }

        private void FButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing here is all the button does; no other state is touched in this class.
            this.Close();
        }
    }
}
