/*
 * Code-behind for the option selection window; its constructor builds the XAML-defined content and
 * the class adds nothing beyond the base window.
 */
using FileVerification.Common;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.UserControls;
using System.Windows;
using System.Windows.Controls;
using FileVerification.CustomTemplate.Views;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// OptionSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class OptionSelectView : WindowBase
    {
        public OptionSelectView()
        {
            InitializeComponent();
        }
    }
}
