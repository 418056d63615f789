using FileVerification.WPFBase.CustomControls;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// 参数设置: the window of SetParameterViewModel; named elements bind to it by convention.
    /// </summary>
    public partial class SetParameterView : WindowBase
    {
        public SetParameterView()
        {
            InitializeComponent();
        }
    }
}
