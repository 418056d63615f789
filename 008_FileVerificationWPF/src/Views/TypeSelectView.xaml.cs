using FileVerification.WPFBase.CustomControls;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// 类型选择: the window of TypeSelectViewModel; named elements bind to it by convention.
    /// </summary>
    public partial class TypeSelectView : WindowBase
    {
        public TypeSelectView()
        {
            InitializeComponent();
        }
    }
}
