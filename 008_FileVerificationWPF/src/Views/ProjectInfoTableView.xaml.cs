namespace FileVerification.WPF.Views {
    
    
    /// <summary>
    /// ProjectInfoTableView
    /// </summary>
    public partial class ProjectInfoTableView : System.Windows.Controls.UserControl {
        
        /// <summary>
        /// ProjectInfoTableView
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ProjectInfoTableView() {
            this.InitializeComponent();
        }
    }
}
