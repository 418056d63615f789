using System.Windows.Controls;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// TableListView.xaml 的交互逻辑
    /// </summary>
    public partial class TableListView : UserControl
    {
        public TableListView()
        {
            // Must run first so the XAML's named elements exist before use.
            InitializeComponent();
        }
    }
}
