using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Areas;
using FileVerification.WPF.ViewModel;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.WPF.Views {
    
    
    /// <summary>
    /// PrimaryEvaluateTableView
    /// </summary>
    public partial class PrimaryEvaluateTableView : System.Windows.Controls.UserControl, Caliburn.Micro.IHandle<string> {
        
        /// <summary>
        /// PrimaryEvaluateTableView
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PrimaryEvaluateTableView() {
            this.InitializeComponent();
        }

        private FileVerification.WPF.Areas.BuildEvaluateBuss buildEvaluateGrid;
        private XElement XElementProject;
        private FileVerification.WPF.ViewModel.PrimaryEvaluateTableViewModel vm;
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            vm = this.DataContext as FileVerification.WPF.ViewModel.PrimaryEvaluateTableViewModel;
            Caliburn.Micro.IoC.Get<Caliburn.Micro.IEventAggregator>().Subscribe(this);

            buildEvaluateGrid = BuildViewFactory.CreateEvaluateGrid(vm.CurrentProjectInfo.TemplateFileType);
            XElementProject = vm.CurrentProjectInfo.XElementConfig.XPathSelectElements("//Project").First(o => o.Attribute("Name").Value == "初评数据");
            BuildEvaluateGrid(vm, XElementProject, vm.ProjectEditInfo, vm.PrimaryEvaluateInfoList, vm.TabId);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void BuildEvaluateGrid(FileVerification.WPF.ViewModel.PrimaryEvaluateTableViewModel vm, XElement XElementProject, FileVerification.Model.ProjectEditInfo ProjectEditInfo, ThreadSafeObservableCollection<PrimaryEvaluateInfo> PrimaryEvaluateInfoList, string TabId) {
            if (PrimaryEvaluateInfoList == null) {
                return;
            }
            if (vm.IsSwb) {
                buildEvaluateGrid.BuildPrimaryEvaluateSwbGrid(vm, XElementProject, ProjectEditInfo, PrimaryEvaluateInfoList, this.gridTb, TabId);
            } else {
                buildEvaluateGrid.BuildPrimaryEvaluateGrid(vm, XElementProject, ProjectEditInfo, PrimaryEvaluateInfoList, this.gridTb, TabId);
            }
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Handle(string message) {
            if (this.IsLoaded && this.IsVisible) {
                if (message == uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(5664) && !vm.IsSwb) {
                    buildEvaluateGrid.BuildPrimaryEvaluateGrid(vm, XElementProject, vm.ProjectEditInfo, vm.PrimaryEvaluateInfoList, gridTb, vm.TabId);
                }

                if (message == uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(5704) && vm.IsSwb) {
                    buildEvaluateGrid.BuildPrimaryEvaluateSwbGrid(vm, XElementProject, vm.ProjectEditInfo, vm.PrimaryEvaluateInfoList, gridTb, vm.TabId);
                }
            }
        }

        public System.Threading.Tasks.Task HandleAsync(string message, System.Threading.CancellationToken cancellationToken) { Handle(message); return System.Threading.Tasks.Task.CompletedTask; }
    }
}
