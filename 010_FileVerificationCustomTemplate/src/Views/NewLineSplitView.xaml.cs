/*
 * Code-behind for the new-line split window; it only builds the XAML-defined content and adds no
 * logic of its own to the base window.
 */
using FileVerification.Common;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.UserControls;
using System.Windows;
using System.Windows.Controls;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// NewLineSplitView.xaml 的交互逻辑
    /// </summary>
    public partial class NewLineSplitView : WindowBase
    {
        public NewLineSplitView()
        {
            InitializeComponent();
        }
    }
}
