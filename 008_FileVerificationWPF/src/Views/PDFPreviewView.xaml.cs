namespace FileVerification.WPF.Views {
    
    
    /// <summary>
    /// PDFPreviewView
    /// </summary>
    public partial class PDFPreviewView : FileVerification.WPFBase.CustomControls.WindowBase {
        
        /// <summary>
        /// PDFPreviewView
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PDFPreviewView() {
            this.InitializeComponent();
        }
    }
}
