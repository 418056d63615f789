/*
 * Code-behind for the main technical staff qualifications window; it only initializes the XAML
 * layout on WindowBase.
 */
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.CustomControls;
using System.Windows.Controls;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// 主要技术人员资质
    /// </summary>
    public partial class QualificationsEngineersView : WindowBase
    {
        public QualificationsEngineersView()
        {
            InitializeComponent();
        }
    }
}
