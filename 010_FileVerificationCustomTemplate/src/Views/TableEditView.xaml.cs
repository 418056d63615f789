using System.Windows.Controls;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// TableEditView.xaml 的交互逻辑
    /// </summary>
    public partial class TableEditView : UserControl
    {
        public TableEditView()
        {
            // Must run first so the XAML's named elements exist before use.
            InitializeComponent();
        }
    }
}
