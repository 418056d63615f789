/*
 * Code-behind for the field list, a UserControl rather than a window, so it is hosted inside
 * another view's layout.
 */
using DevExpress.Xpf.Grid;
using FileVerification.WPFBase.CustomControls;
using System.Windows;
using System.Windows.Controls;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// FieldListView.xaml 的交互逻辑
    /// </summary>
    public partial class FieldListView : UserControl
    {
        public FieldListView()
        {
            // Builds the XAML-defined content; named child controls are null before this call.
            InitializeComponent();
        }
    }
}
