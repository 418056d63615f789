/*
 * Builds the evaluation grid inside GridTb once the control loads, and rebuilds it when a string
 * message arrives through the event aggregator. On Loaded it takes the DetailEvaluateViewModel
 * from DataContext and subscribes to the aggregator. It then finds the sub-project config element
 * whose 标识符 attribute equals the view model's TabId, and picks a grid builder by template file
 * type. These are kept in fields so Handle can rebuild later with the same inputs. IsSwb on the
 * view model chooses between the two grid layouts, both at load and on messages.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FileVerification.WPF.ViewModel;
using System.Xml.Linq;
using System.Xml.XPath;
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.Areas;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// 分册编写
    /// </summary>
    public partial class DetailEvaluateView : UserControl, IHandle<string>
    {
        public DetailEvaluateView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Config element matched in UserControl_Loaded, reused by Handle; it is null when no
        /// element has a matching 标识符.
        /// </summary>
        XElement curPrjModuleConfigElement;
        public BuildEvaluateBuss BuildEvaluateBussView;
        public DetailEvaluateViewModel DetailEvaluateViewModel;

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as DetailEvaluateViewModel;
            IEventAggregator eventAggregator=IoC.Get<IEventAggregator>();
            eventAggregator.Subscribe(this);
            var configElement = viewModel.CurrentProjectInfo.XElementConfig.XPathSelectElements("子项目工程配置信息").Where(o => o.Attribute("标识符").Value == viewModel.TabId).FirstOrDefault();
            curPrjModuleConfigElement = configElement;
            BuildEvaluateBussView = BuildViewFactory.CreateEvaluateGrid(viewModel.CurrentProjectInfo.TemplateFileType);
            DetailEvaluateViewModel = viewModel;
            this.BuildGridView(viewModel, configElement, viewModel.ProjectEditInfo, viewModel.TechArticlesList, viewModel.TabId);
        }

        /// <summary>
        /// 建立Grid的页面
        /// </summary>
        /// <param name="Id"></param>
        private void BuildGridView(DetailEvaluateViewModel viewModel, XElement configElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<TechReviewArticles> list,
            string Id = "")
        {
            // With no article list there is nothing to lay out, so GridTb is left as it is.
            if (list == null)
            {
                return;
            }
            if (viewModel.IsSwb)
            {
                BuildEvaluateBussView.BuildDetailEvaluateSwbGrid(viewModel, configElement, prjInfo, list, GridTb, Id);
            }
            else
            {
                BuildEvaluateBussView.BuildDetailEvaluateGrid(viewModel, configElement, prjInfo, list, GridTb, Id);
            }
        }

        /// <summary>
        /// Bridges Caliburn's async handler to Handle, running synchronously and returning an
        /// already completed task.
        /// </summary>
        public System.Threading.Tasks.Task HandleAsync(string message, System.Threading.CancellationToken cancellationToken) { Handle(message); return System.Threading.Tasks.Task.CompletedTask; }

        public void Handle(string message)
        {
            // Messages are ignored until Loaded has filled the fields, and also while the view is
            // hidden, so a view that is not shown does not rebuild its grid.
            if (this.IsLoaded && this.IsVisible)
            {
                if (message == "BuildDetailEvaluateGrid")
                {
                    // Each message rebuilds only when it matches the view model's mode:
                    // BuildDetailEvaluateGrid is ignored while IsSwb is true, and
                    // BuildDetailEvaluateSwbGrid while it is false.
                    if (!this.DetailEvaluateViewModel.IsSwb)
                    {
                        this.BuildEvaluateBussView.BuildDetailEvaluateGrid(DetailEvaluateViewModel, curPrjModuleConfigElement, DetailEvaluateViewModel.ProjectEditInfo,
                        DetailEvaluateViewModel.TechArticlesList, GridTb, DetailEvaluateViewModel.TabId);
                    }
                }
                if (message == "BuildDetailEvaluateSwbGrid")
                {
                    if (this.DetailEvaluateViewModel.IsSwb)
                    {
                        this.BuildEvaluateBussView.BuildDetailEvaluateSwbGrid(DetailEvaluateViewModel, curPrjModuleConfigElement, DetailEvaluateViewModel.ProjectEditInfo,
                        DetailEvaluateViewModel.TechArticlesList, GridTb, DetailEvaluateViewModel.TabId);
                    }
                }
            }
        }
    }
}
