/*
 * Code-behind for a UserControl whose constructor only builds the content declared in its XAML.
 */
using System.Windows.Controls;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// GenerateView.xaml 的交互逻辑
    /// </summary>
    public partial class GenerateView : UserControl
    {
        public GenerateView()
        {
            InitializeComponent();
        }
    }
}
