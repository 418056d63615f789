using FileVerification.WPFBase.CustomControls;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// 项目复用: the window of ProjectReuseInfoViewModel; named elements bind to it by convention.
    /// </summary>
    public partial class ProjectReuseInfoView : WindowBase
    {
        public ProjectReuseInfoView()
        {
            InitializeComponent();
        }
    }
}
