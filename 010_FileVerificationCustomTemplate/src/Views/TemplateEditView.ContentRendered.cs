using FileVerification.Common;
using FileVerification.CustomTemplate.IView;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.WPFBase.CustomControls;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using TXTextControl;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// 模板编辑界面
    /// </summary>
    public partial class TemplateEditView : WindowBase, ITemplateEditView
    {
        // Set while a tree selection moves the caret, so SelectChapter does not select back.
        private bool isMovingToChapter;
        // Set while SelectChapter selects a tree node, so tvNav_SelectedItemChanged does not move the caret.
        private bool isSelectingChapterNode;

        // Header and footer positions as HeaderFooterEditView stores them (HLastRowPosition, FLastRowPosition).
        private const string HEADER_FOOTER_POSITION_LEFT = "左对齐";
        private const string HEADER_FOOTER_POSITION_RIGHT = "右对齐";
        private const string HEADER_FOOTER_POSITION_MIDDLE = "水平居中";
        private const string HEADER_FOOTER_POSITION_DOUBLE_ENDS = "两端对齐";

        private void TemplateEditView_ContentRendered(object sender, System.EventArgs e)
        {
            AddCurrentHeaderAndFooter();
        }
    }
}
