/*
 * Tree-style evaluation table that loads its data when shown and stretches the last column to fill
 * the tree's width.
 */
using FileVerification.WPF.ViewModel;
using System.Windows.Controls;
using System.Windows;
namespace FileVerification.WPF.Views
{
    /// <summary>
    /// DetailEvaluateSwbTableView.xaml 的交互逻辑
    /// </summary>
    public partial class DetailEvaluateSwbTableView : UserControl
    {
        public DetailEvaluateSwbTableView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as DetailEvaluateViewModel;
            // A DataContext other than DetailEvaluateViewModel makes vm null and this call throws.
            vm.LoadData(vm.ProjectEditInfo, true);
        }

        private void GridViewRowPresenter_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // With two or more columns, the last column takes the tree width minus 70; for
            // example, 500 gives 430.
            if (sender is GridViewRowPresenter gvr)
                if (gvr.Columns.Count > 1)
                    gvr.Columns[gvr.Columns.Count - 1].Width = this.tvItemList.ActualWidth - 70;
        }
    }
}
