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
            // Caliburn.Micro binds btnConfirm and btnCancel to view-model members with those
            // names.
            InitializeComponent();
        }
    }
}
