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
    public partial class ProjectSpecializedView : System.Windows.Controls.UserControl {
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
        
        /// <summary>
        /// ProjectSpecializedView
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ProjectSpecializedView() {
            this.TempTemplateType = string.Empty;
            this.InitializeComponent();
            ucProjectTb.RoutedEventHandler = new RoutedEventHandler(Grid_SelectionChanged);
        }
        
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Grid_SelectionChanged(object sender, RoutedEventArgs e) {
        }
    }
}
