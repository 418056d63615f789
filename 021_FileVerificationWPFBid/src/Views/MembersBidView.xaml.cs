/*
 * Code-behind for a WindowBase window. The constructor calls Cryptographer.CheckCode, sets a
 * public flag, and then loads its XAML.
 */
using FileVerification.EnvironmentUtil;
using FileVerification.WPFBase.CustomControls;
using System.Windows;
using System.Windows.Controls;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// MembersBidView.xaml 的交互逻辑
    /// </summary>
    public partial class MembersBidView : WindowBase
    {
        public bool _isOpenAffirmView = false;
        public MembersBidView()
        {
            Cryptographer.CheckCode();
            // The flag is set before InitializeComponent, so it is already true while the XAML
            // loads.
            _isOpenAffirmView = true;
            InitializeComponent();
        }

    }
}
