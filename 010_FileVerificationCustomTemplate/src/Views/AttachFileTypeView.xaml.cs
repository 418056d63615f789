/*
 * Code-behind for a tree list of attachment file types. It stops bring-into-view requests from
 * scrolling the list, and it only lets cells open an editor on rows whose IsDelete flag is set.
 */
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid.TreeList;
using FileVerification.Model;
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// AttachFileTypeView.xaml 的交互逻辑
    /// </summary>
    public partial class AttachFileTypeView : UserControl
    {
        public AttachFileTypeView()
        {
            InitializeComponent();
        }

        private void tlAttachFileType_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }

        private void tvAttachFileType_ShowingEditor(object sender, TreeListShowingEditorEventArgs e)
        {
            var Row = tlAttachFileType.GetRow(e.RowHandle) as AttachmentFileInfo;
            // A row that is not an AttachmentFileInfo stays editable. Only a row that casts and
            // has IsDelete false is locked.
            if (Row != null)
            {
                if (!Row.IsDelete)
                    e.Cancel = true;
            }
        }
    }
}
