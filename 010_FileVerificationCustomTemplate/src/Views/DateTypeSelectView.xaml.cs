/*
 * Code-behind for the date type selection window; it only builds the XAML-defined content, with
 * any behaviour coming from bindings or the base window.
 */
using FileVerification.Common;
using FileVerification.WPFBase.UserControls;
using System.Windows;
using System.Windows.Controls;
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// DateTypeSelectView.xaml 的交互逻辑
    /// </summary>
    public partial class DateTypeSelectView :WindowBase
    {
        public DateTypeSelectView()
        {
            InitializeComponent();
        }
    }
}
