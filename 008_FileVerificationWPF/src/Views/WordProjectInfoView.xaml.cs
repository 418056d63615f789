using System.Windows;
using System.Windows.Controls;
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.Core;
using FileVerification.Model;

namespace FileVerification.WPF.Views {
    /// <summary>
    /// WordProjectInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class WordProjectInfoView : WindowBase {
        public WordProjectInfoView() {
            InitializeComponent();
            // The grid's rows come from its DataSource property, which has no CLR accessor for XAML.
            prjInfoGrid.SetBinding(BaseModelGrid.DataSourceProperty, "ProjectEdit.ProjectNumberList");
        }
    }
}
