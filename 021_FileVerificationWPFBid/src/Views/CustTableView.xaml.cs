/*
 * Builds a dynamic table for a project tab and rebuilds it on demand through IRefreshView. On
 * load, it finds the Table element whose Id matches the view model's TabId in the project's XML
 * config. It caches that element and passes it to a ViewTool chosen by the template file type,
 * which fills gridTb. RefreshView reuses the cached element, so Loaded must run before any
 * refresh.
 */
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.Bid.Areas;
using FileVerification.WPF.Bid.ViewModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// CustTableView.xaml 的交互逻辑
    /// </summary>
    public partial class CustTableView : UserControl, IRefreshView
    {
        public CustTableView()
        {
            InitializeComponent();
        }

        public CustTableViewModel _vm
        {
            get => this.DataContext as CustTableViewModel;
        }

        /// <summary>
        /// Set once in Loaded and reused by every RefreshView call; it is null if no configured
        /// table matches TabId.
        /// </summary>
        private XElement m_TabElement;

        private void CustTableView_Loaded(object sender, RoutedEventArgs e)
        {
            // FirstOrDefault yields null when nothing matches, but a Table without an Id attribute
            // throws here, because .Value is read on a null attribute.
            m_TabElement = this._vm.CurrentProjectInfo.XElementConfig.XPathSelectElements($"TableInfo/ProjectTables/Table")
                                                                           .FirstOrDefault(f => f.Attribute("Id").Value == _vm.TabId);
            CreateCustTable(this._vm, m_TabElement, _vm.PrjEditInfo);
        }

        private void CreateCustTable(CustTableViewModel _vm, XElement tabElement, ProjectEditInfo prjEditInfo)
        {
            var viewTool = ViewTool.CreateViewTool(_vm.CurrentProjectInfo.TemplateFileType);
            viewTool.CreateCustTable(_vm, tabElement, prjEditInfo, this.gridTb);
        }



        public void RefreshView(bool isScrollToBottom = false)
        {
            CreateCustTable(this._vm, m_TabElement, _vm.PrjEditInfo);
            // The grid is rebuilt first, so scrolling to the bottom reaches the newly generated
            // last row.
            if (isScrollToBottom)
            {
                this.scrollViewer1.ScrollToBottom();
            }
        }
    }
}
