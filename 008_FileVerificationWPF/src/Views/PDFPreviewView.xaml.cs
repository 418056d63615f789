namespace FileVerification.WPF.Views {
    
    
    /// <summary>
    /// PDFPreviewView
    /// </summary>
    public class PDFPreviewView : FileVerification.WPFBase.CustomControls.WindowBase, System.Windows.Markup.IComponentConnector {
        
        
        #line 12 "..\..\..\Views\PDFPreviewView.xaml"
        internal System.Windows.Controls.RowDefinition rowButton;
        
        #line default
        #line hidden
        
        
        #line 14 "..\..\..\Views\PDFPreviewView.xaml"
        internal FileVerification.WPFBase.CustomControls.FButton btnSaveAs;
        
        #line default
        #line hidden
        
        
        #line 36 "..\..\..\Views\PDFPreviewView.xaml"
        internal FileVerification.WPFBase.UserControls.MoonPdfPanelView moonPdfPanel;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// PDFPreviewView
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PDFPreviewView() {
            JD3yyuH0Af3yDXSt3m.MJ9DHrateMyi1Ju4qJ.erGkUvHzPYwbb();
            this.InitializeComponent();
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
            System.Uri resourceLocater = new System.Uri(uYEu271dlGSe4kvsVj.yUp3eKFR4ukptlrqS2.vB1ni2UUj9(7132), System.UriKind.Relative);
            
            #line 1 "..\..\..\Views\PDFPreviewView.xaml"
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
            this.rowButton = ((System.Windows.Controls.RowDefinition)(target));
            return;
            case 2:
            this.btnSaveAs = ((FileVerification.WPFBase.CustomControls.FButton)(target));
            return;
            case 3:
            this.moonPdfPanel = ((FileVerification.WPFBase.UserControls.MoonPdfPanelView)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}
