/*
 * Code-behind that loads its XAML and gives the embedded project-table control a routed-event
 * handler. It also holds a project-table collection and the current bidder file info for other
 * code to set.
 */
using System.Windows;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.WPF.ViewModelBase;


namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    ///     ProjectSpecializedView.xaml 的交互逻辑
    /// </summary>
    public partial class ProjectSpecializedView
    {
        private ThreadSafeObservableCollection<ProjectTable> _projectTabList;
        private string tender_no = string.Empty;
        public BidderFileInfo CurrentBidderFileInfo;

        public ProjectSpecializedView()
        {
            InitializeComponent();
            // The delegate is assigned to the control's property rather than added with +=, so it
            // replaces any handler set there before.
            ucProjectTb.RoutedEventHandler = new RoutedEventHandler(UCProjectTable_RoutedEventHandlers);
        }

        public ThreadSafeObservableCollection<ProjectTable> ProjectTabList
        {
            get => _projectTabList;
            set => _projectTabList = value;
        }


        private void UCProjectTable_RoutedEventHandlers(object sender, RoutedEventArgs e)
        {
        }
    }
}
