/*
 * Code-behind for the project info table control; it only loads its XAML and leaves all other work
 * to bindings.
 */
using FileVerification.Common;
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.WPFBase.CustomControls;
using System.Windows.Controls;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// ProjectInfoTableView.xaml 的交互逻辑
    /// </summary>
    public partial class ProjectInfoTableView : UserControl
    {
        public ProjectInfoTableView()
        {
            InitializeComponent();
        }
    }
}
