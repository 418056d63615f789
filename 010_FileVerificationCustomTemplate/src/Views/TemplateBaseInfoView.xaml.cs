using System.Windows.Controls;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// TemplateBaseInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class TemplateBaseInfoView : UserControl
    {
        public TemplateBaseInfoView()
        {
            // Must run first so the XAML's named elements exist before use.
            InitializeComponent();
        }
    }
}
