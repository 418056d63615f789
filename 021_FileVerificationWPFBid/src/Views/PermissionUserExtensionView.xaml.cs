/*
 * Code-behind for a user control that calls Cryptographer.CheckCode before InitializeComponent
 * loads its XAML, and adds no other members.
 */
using HandyControl.Controls;
using FileVerification.EnvironmentUtil;
using System.Windows;
using System.Windows.Controls;

namespace FileVerification.WPF.Bid.Views
{
    public partial class PermissionUserExtensionView : UserControl
    {
        public PermissionUserExtensionView()
        {
            Cryptographer.CheckCode();
            InitializeComponent();           
        }
    }
}
