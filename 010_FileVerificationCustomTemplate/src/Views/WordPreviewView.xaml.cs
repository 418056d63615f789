/*
 * Preview window that calls HideTool on textControl1 right after InitializeComponent has created
 * it.
 */
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// WordPreviewView.xaml 的交互逻辑
    /// </summary>
    public partial class WordPreviewView : WindowBase
    {
        public WordPreviewView()
        {
            InitializeComponent();
            textControl1.HideTool();
        }
    }
}
