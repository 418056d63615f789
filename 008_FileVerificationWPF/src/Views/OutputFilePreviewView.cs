/*
 * Code-behind for the output and preview panel: it numbers DataGrid rows from 1 and stops elements
 * from scrolling themselves into view.
 */
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.WPF.ViewModel;
using System.Windows;
using System.Windows.Controls;
using FileVerification.WPF.Common;
using FileVerification.Common;
using Caliburn.Micro;
using DevExpress.XtraRichEdit;
using FileVerification.WPFBase.UserControls;
using FileVerification.WPFBase.CustomControls;
using FileVerification.Model;

namespace FileVerification.WPF.Views
{
    /// <summary>
    /// 输出和预览
    /// </summary>
    public partial class OutputFilePreviewView : UserControl
    {
        public OutputFilePreviewView()
        {
            InitializeComponent();
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so row index 0 shows header 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void Style_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled keeps the enclosing scroll position from jumping when an
            // element asks to be brought into view.
            e.Handled = true;
        }
    }
}
