/*
 * Evaluation table window that finds its tab's item in the project XML config, builds a primary or
 * detail evaluation view model and grid for it, and publishes that view model as
 * WordEvaluateTableViewModel.EvaluateVm. The item's template attribute chooses primary or detail,
 * and isXLBSS chooses the Swb grid variant. As a Caliburn event aggregator subscriber, the window
 * rebuilds the grid on string messages while loaded and visible. Each rebuild reuses the item,
 * builder and view model kept from construction. Closing is handed to the view model's
 * CancelUpdateTable.
 */
using System;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;
using Caliburn.Micro;
using FileVerification.Model;
using FileVerification.WPF.Areas;
using FileVerification.WPF.Common;
using FileVerification.WPF.ViewModel;
using FileVerification.WPF.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPFBase.CustomControls;
using IEventAggregator = Caliburn.Micro.IEventAggregator;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// WordEvaluateTableView.xaml 的交互逻辑
    /// </summary>
    public partial class WordEvaluateTableView : WindowBase, IHandle<string>
    {
        #region ******************BoundProperties（绑定属性）**********************
        /// <summary>
        /// Config item for this tab, kept so Handle can rebuild with the same item.
        /// </summary>
        private XElement m_EvaluateListItem = null;
        /// <summary>
        /// Grid builder created in the constructor and reused for every rebuild.
        /// </summary>
        public BuildEvaluateBuss BuildEvaluateBussView;
        /// <summary>
        /// Only one of this and PrimaryEvaluateTableViewModel is set, depending on the template,
        /// and Handle checks for null to choose a branch.
        /// </summary>
        public DetailEvaluateViewModel DetailEvaluateViewModel;
        public PrimaryEvaluateTableViewModel PrimaryEvaluateTableViewModel;
        public string TabId;
        #endregion


        public WordEvaluateTableView()
        {
            InitializeComponent();
            // After subscribing, Handle may be called for any published string, but it acts only
            // while the window is loaded and visible.
            IoC.Get<IEventAggregator>().Subscribe(this);

            var wordevaluatetableviewmodel = ViewModelExtensions.GetVM<WordEvaluateTableViewModel>(false);
            TabId = wordevaluatetableviewmodel.PId;
            //找到评审定级表
            m_EvaluateListItem = wordevaluatetableviewmodel.CurrentProjectInfo.XElementConfig.XPathSelectElements("//*[@position='1']/items/item").FirstOrDefault(t => t.Attribute("id").Value == TabId);
            var type = m_EvaluateListItem.Attribute("template").Value;
            bool isXLBSS;

            // Example: template "EvaluateTableViewPrimary" sets isXLBSS true whatever the
            // templatefile is, while "WordPrimaryEvaluateGrid" sets it only when templatefile
            // contains the marker text.
            if (m_EvaluateListItem.Attribute("templatefile").Value.Contains("局级") || type == "EvaluateTableViewDetail" || type == "EvaluateTableViewPrimary")
            {
                isXLBSS = true;
            }
            else
            {
                isXLBSS = false;
            }



            if (type == "WordPrimaryEvaluateGrid" || type == "EvaluateTableViewPrimary")
            {
                // Primary path: the view model is created for the project's template file type and
                // initialised with the edit info and tab parameters. It is loaded with false, and
                // its grid is built from SwbPrimaryEvaluateInfoList or from
                // PrimaryEvaluateInfoList.
                var pvm = VmBussFactory.CreatePrimaryEvaluateViewModel(wordevaluatetableviewmodel.CurrentProjectInfo.TemplateFileType);
                pvm.Init(wordevaluatetableviewmodel.ProjectEditInfo,new ProjectInfoTabParam{ TabId = wordevaluatetableviewmodel.PId,TempId= wordevaluatetableviewmodel.TableId,TabName= wordevaluatetableviewmodel.Title });
                pvm.LoadData(wordevaluatetableviewmodel.ProjectEditInfo, false);
                PrimaryEvaluateTableViewModel = pvm;
                var view = BuildViewFactory.CreateEvaluateGrid(pvm.CurrentProjectInfo.TemplateFileType);
                BuildEvaluateBussView = view;

                // gridTb's DataContext holds the chosen view model, and that same value is
                // published as EvaluateVm at the end.
                gridTb.DataContext = pvm;

                if (isXLBSS)
                {
                    view.BuildPrimaryEvaluateSwbGrid(pvm, m_EvaluateListItem, pvm.ProjectEditInfo, pvm.ProjectEditInfo.SwbPrimaryEvaluateInfoList, gridTb, wordevaluatetableviewmodel.PId);
                }
                else
                {
                    view.BuildPrimaryEvaluateGrid(pvm, m_EvaluateListItem, pvm.ProjectEditInfo, pvm.ProjectEditInfo.PrimaryEvaluateInfoList, gridTb, wordevaluatetableviewmodel.PId);
                }
            }
            else if (type == "WordDetailEvaluateGrid" || type == "EvaluateTableViewDetail")
            {

                // Detail path: unlike primary, Init takes only the tab parameters and LoadData
                // receives isXLBSS. Both grid variants read TechArticlesList.
                var evm = VmBussFactory.CreateDetailEvaluateViewModel(wordevaluatetableviewmodel.CurrentProjectInfo.TemplateFileType);
               
                evm.Init(new ProjectInfoTabParam { TabId = wordevaluatetableviewmodel.PId, TempId = wordevaluatetableviewmodel.TableId, TabName = wordevaluatetableviewmodel.Title });
                evm.LoadData(wordevaluatetableviewmodel.ProjectEditInfo, isXLBSS);
                DetailEvaluateViewModel = evm;
                var view = BuildViewFactory.CreateEvaluateGrid(evm.CurrentProjectInfo.TemplateFileType);
                BuildEvaluateBussView = view;
                gridTb.DataContext = evm;

                if (isXLBSS)
                {
                    view.BuildDetailEvaluateSwbGrid(evm, m_EvaluateListItem, evm.ProjectEditInfo, evm.TechArticlesList, gridTb, wordevaluatetableviewmodel.PId);
                }
                else
                {
                    view.BuildDetailEvaluateGrid(evm, m_EvaluateListItem, evm.ProjectEditInfo, evm.TechArticlesList, gridTb, wordevaluatetableviewmodel.PId);
                }

            }

            // If the template matched neither branch, no grid is built and EvaluateVm gets
            // whatever DataContext gridTb already had.
            wordevaluatetableviewmodel.EvaluateVm = gridTb.DataContext;
        }
        /// <summary>
        /// 当接口范围发生变化要及时重刷
        /// </summary>
        /// <param name="message"></param>
        public System.Threading.Tasks.Task HandleAsync(string message, System.Threading.CancellationToken cancellationToken) { Handle(message); return System.Threading.Tasks.Task.CompletedTask; }

        /// <summary>
        /// Adapts Caliburn's asynchronous handler to this synchronous method and returns an already
        /// completed task.
        /// </summary>
        public void Handle(string message)
        {
            
            if (IsLoaded && IsVisible)
            {
                // Each of the four messages rebuilds only when its view model exists and its IsSwb
                // flag matches the message, so a primary window ignores detail messages and the
                // other way round.
                if (message == "ReBuildPrimaryEvaluateInterface" && PrimaryEvaluateTableViewModel != null && !PrimaryEvaluateTableViewModel.IsSwb)
                {

                    BuildEvaluateBussView.BuildPrimaryEvaluateGrid(PrimaryEvaluateTableViewModel, m_EvaluateListItem, PrimaryEvaluateTableViewModel.ProjectEditInfo, PrimaryEvaluateTableViewModel.PrimaryEvaluateInfoList, gridTb, TabId);
                }else  if (message == "ReBuildPrimarySWBEvaluateInterface" && PrimaryEvaluateTableViewModel != null && PrimaryEvaluateTableViewModel.IsSwb)
                {
                    BuildEvaluateBussView.BuildPrimaryEvaluateSwbGrid(PrimaryEvaluateTableViewModel, m_EvaluateListItem, PrimaryEvaluateTableViewModel.ProjectEditInfo, PrimaryEvaluateTableViewModel.PrimaryEvaluateInfoList, gridTb, TabId);
                }
                else if (message == "ReBuildDetailEvaluateInterface" && DetailEvaluateViewModel != null && !DetailEvaluateViewModel.IsSwb)
                {
                    BuildEvaluateBussView.BuildDetailEvaluateGrid(DetailEvaluateViewModel, m_EvaluateListItem, DetailEvaluateViewModel.ProjectEditInfo, DetailEvaluateViewModel.TechArticlesList, gridTb, TabId);
                }
                else if (message == "ReBuildDetailSWBEvaluateInterface" && DetailEvaluateViewModel != null && DetailEvaluateViewModel.IsSwb)
                {
                    BuildEvaluateBussView.BuildDetailEvaluateSwbGrid(DetailEvaluateViewModel, m_EvaluateListItem, DetailEvaluateViewModel.ProjectEditInfo, DetailEvaluateViewModel.TechArticlesList, gridTb, DetailEvaluateViewModel.TabId);
                }
                // Runs for any message received while loaded and visible, even one that rebuilt
                // nothing.
                ViewModelExtensions.GetVM<WordEvaluateTableViewModel>(false).EvaluateVm = gridTb.DataContext;
            }
        }
        private void WordDetailEvaluateInterrningView_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps pageGrid sized to the window's actual size.
            pageGrid.Width = ActualWidth;
            pageGrid.Height = ActualHeight;
        }
        /// <summary>
        /// The base handler is not called; closing is handed to CancelUpdateTable on the window's
        /// view model.
        /// </summary>
        protected override void CloseCommand_Execute(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            (this.DataContext as WordEvaluateTableViewModel).CancelUpdateTable();
        }
    }
}
