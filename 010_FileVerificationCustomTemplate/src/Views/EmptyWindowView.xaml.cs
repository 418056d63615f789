/*
 * Code-behind for a window that derives from WindowBase; its constructor only loads the XAML
 * markup.
 */
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// EmptyWindowView.xaml 的交互逻辑
    /// </summary>
    public partial class EmptyWindowView : WindowBase
    {
        public EmptyWindowView()
        {
            // Must run first: named elements from the XAML are null until this call.
            InitializeComponent();
        }
    }
}
