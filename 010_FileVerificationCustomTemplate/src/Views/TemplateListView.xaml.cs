/*
 * Template list window built on WindowBase; its constructor does nothing beyond loading the
 * matching XAML layout.
 */
using FileVerification.CustomTemplate.IView;
using FileVerification.WPFBase.CustomControls;
using System.Windows.Controls;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// 模板列表显示窗口
    /// </summary>
    /// <seealso cref="FileVerification.WPFBase.CustomControls.WindowBase" />
    public partial class TemplateListView : WindowBase
    {
        /// <summary>
        /// 初始化一个新实例
        /// </summary>
        public TemplateListView()
        {
            // Loads the XAML and assigns the fields for named controls, so it must run before any
            // of them is used.
            InitializeComponent();
        }
    }
}
