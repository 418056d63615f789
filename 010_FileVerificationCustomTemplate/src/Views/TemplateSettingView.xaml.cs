/*
 * Template settings window built on WindowBase; the constructor only loads the window's XAML
 * layout, so its controls and bindings come from that markup.
 */
using FileVerification.Common;
using FileVerification.CustomTemplate.IView;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.UserControls;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// 模板设置界面
    /// </summary>
    /// <seealso cref="FileVerification.WPFBase.CustomControls.WindowBase" />
    public partial class TemplateSettingView : WindowBase
    {
        /// <summary>
        /// 初始化一个新实例
        /// </summary>
        public TemplateSettingView()
        {
            // Must run first: fields for named XAML controls stay null until this call creates
            // them.
            InitializeComponent();
        }
    }
}
