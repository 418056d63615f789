/*
 * Builds a custom table for one project tab. On load it picks that tab's item from the project's
 * XML config and passes it, with the edit info, to a builder chosen by template file type, which
 * fills gridTb. RefreshView reruns the same build with the cached element.
 */
using FileVerification.WPF.Areas;
using FileVerification.WPF.ViewModelBase;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FileVerification.WPF.ViewModel;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.Model;
using FileVerification.Business.Interface;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// CustTableView.xaml 的交互逻辑
    /// </summary>
    public partial class CustTableView : UserControl, IRefreshView
    {
        /// <summary>
        /// This is null when DataContext is not a CustTableViewModel, and the load and refresh
        /// paths both read from it.
        /// </summary>
        public CustTableViewModel _vm
        {
            get
            {
                return DataContext as CustTableViewModel;
            }
        }

        public CustTableView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Holds the config item matched in the Loaded handler. It is null if no item matched, and
        /// RefreshView reuses it without querying the config again.
        /// </summary>
        XElement custSingleEle;
        private void CustTableView_OnLoaded(object sender, RoutedEventArgs e)
        {
            //自定义表格需要传到界面上，界面根据关键字索引获取自定义表格的数据
            custSingleEle = _vm.CurrentProjectInfo.XElementConfig.XPathSelectElements("config/items/item").FirstOrDefault(m => m.Attribute("CtrlTabId")?.Value == _vm.TabId);

            // The first item whose CtrlTabId equals TabId is used, and items without that
            // attribute never match.
            CreateCustTable(_vm, custSingleEle, _vm.PrjEditInfo);
        }
        /// <summary>
        /// The builder is picked by TemplateFileType, so different template types can lay out
        /// gridTb differently.
        /// </summary>
        private void CreateCustTable(CustTableViewModel vm, XElement custSingleEle, ProjectEditInfo prjEditInfo)
        {
            //根据项目节点获取配置数据，自定义表格数据，项目选项
            ViewTool.CreateViewTool(vm.CurrentProjectInfo.TemplateFileType).CreateCustTable(vm, custSingleEle, prjEditInfo, this.gridTb);
        }

        public void RefreshView(bool isScrollToBottom = false)
        {
            //刷新页面数据
            CreateCustTable(_vm, custSingleEle, _vm.PrjEditInfo);
            // Scrolling happens after the rebuild, so it reaches the bottom of the new content.
            if (isScrollToBottom) this.scrollViewer1.ScrollToBottom();
        }
    }
}
