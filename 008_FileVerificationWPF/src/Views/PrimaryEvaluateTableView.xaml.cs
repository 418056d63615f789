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
    public class PrimaryEvaluateTableView : System.Windows.Controls.UserControl, Caliburn.Micro.IHandle<string>, Caliburn.Micro.IHandle, System.Windows.Markup.IComponentConnector {
        
        
        #line 22 "..\..\..\Views\PrimaryEvaluateTableView.xaml"
        internal System.Windows.Controls.ScrollViewer scrollViewer1;
        
        #line default
        #line hidden
        
        
        #line 24 "..\..\..\Views\PrimaryEvaluateTableView.xaml"
        internal System.Windows.Controls.Grid gridTb;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// PrimaryEvaluateTableView
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PrimaryEvaluateTableView() {
            JD3yyuH0Af3yDXSt3m.MJ9DHrateMyi1Ju4qJ.erGkUvHzPYwbb();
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
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(7248), System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\PrimaryEvaluateTableView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.Loaded += new System.Windows.RoutedEventHandler(this.UserControl_Loaded);
            return;
            case 2:
            this.scrollViewer1 = ((System.Windows.Controls.ScrollViewer)(target));
            return;
            case 3:
            this.gridTb = ((System.Windows.Controls.Grid)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
