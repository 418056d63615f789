using FileVerification.Common;
using FileVerification.Model;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace FileVerification.WPF.Views {
    
    
    /// <summary>
    /// ProjectSpecializedView
    /// </summary>
    public class ProjectSpecializedView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        private FileVerification.Common.ThreadSafeObservableCollection<FileVerification.Model.ProjectTable> _projectTabList;

        public FileVerification.Common.ThreadSafeObservableCollection<FileVerification.Model.ProjectTable> ProjectTabList {
            get {
                return _projectTabList;
            }
            set {
                _projectTabList = value;
            }
        }
        
        public FileVerification.Model.BidderFileInfo CurrentBidderFileInfo;
        private string TempTemplateType;
        
        #line 7 "..\..\..\..\Views\ProjectSpecializedView.xaml"
        internal FileVerification.WPFBase.UserControls.UCProjectTable ucProjectTb;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// ProjectSpecializedView
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ProjectSpecializedView() {
            JD3yyuH0Af3yDXSt3m.MJ9DHrateMyi1Ju4qJ.erGkUvHzPYwbb();
            this.TempTemplateType = string.Empty;
            this.InitializeComponent();
            ucProjectTb.RoutedEventHandler = new RoutedEventHandler(Grid_SelectionChanged);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Grid_SelectionChanged(object sender, RoutedEventArgs e) {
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
            System.Uri resourceLocater = new System.Uri(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(7742), System.UriKind.Relative);
            
            #line 1 "..\..\..\..\Views\ProjectSpecializedView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.ucProjectTb = ((FileVerification.WPFBase.UserControls.UCProjectTable)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
