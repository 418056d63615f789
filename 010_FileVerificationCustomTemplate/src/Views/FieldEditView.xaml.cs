/*
 * Code-behind for the field edit window, built on WindowBase; the constructor just loads its XAML.
 */
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// FieldEditView.xaml 的交互逻辑
    /// </summary>
    public partial class FieldEditView : WindowBase
    {
        public FieldEditView()
        {
            // Controls declared in the XAML exist only after this call returns.
            InitializeComponent();
        }
    }
}
