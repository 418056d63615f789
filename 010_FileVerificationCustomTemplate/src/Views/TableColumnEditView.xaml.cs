using System.Windows.Controls;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// TableColumnEditView.xaml 的交互逻辑
    /// </summary>
    public partial class TableColumnEditView : UserControl
    {
        public TableColumnEditView()
        {
            // Must run first so the XAML's named elements exist before use.
            InitializeComponent();
        }
    }
}
