/*
 * Code-behind for the bidder qualifications window; it only initializes the XAML-defined layout on
 * top of WindowBase.
 */
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.CustomControls;
using System.Windows.Controls;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// 投标人资质
    /// </summary>
    public partial class BidderQualificationsView : WindowBase
    {
        public BidderQualificationsView()
        {
            InitializeComponent();
        }
    }
}
