/*
 * Code-behind for the chapter tree list. It stops bring-into-view requests from scrolling the list
 * and expands a node's parent when that node is added. It also makes SiteIsRequired, SiteIsOutput
 * and SiteIsPageBreak each behave as a single choice across all ChapterInfo rows. Each flag
 * handler runs on PreviewMouseDown and writes new values directly onto the row objects. It then
 * marks the event handled.
 */
using System;
using System.Linq;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using FileVerification.Model;
using FileVerification.WPFBase.CustomControls;
using ChapterInfo = FileVerification.Model.WordTemplateConfigInfo;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// ChapterListView.xaml 的交互逻辑
    /// </summary>
    public partial class ChapterListView : UserControl
    {
        public ChapterListView()
        {
            InitializeComponent();
        }

        private void tlChapter_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            //不移动
            e.Handled = true;
        }

        /// <summary>
        /// Only add events matter here. The expansion is queued on the dispatcher, so it runs after
        /// this handler returns rather than while the node change is still being reported. A node
        /// added at the root has no parent and is left as is.
        /// </summary>
        private void tvChapter_NodeChanged(object sender, TreeListNodeChangedEventArgs e)
        {
            if (e.ChangeType == NodeChangeType.Add)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (e.Node.ParentNode != null)
                    {
                        e.Node.ParentNode.IsExpanded = true;
                    }
                }));
            }
        }

        /// <summary>
        /// After this handler runs, at most one row has SiteIsRequired true. Clicking the row that
        /// is already checked clears it, so no row is required.
        /// </summary>
        private void wbtnRequired_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //获取当前单击行
            var parent = sender as RadioButton;

            // The clicked radio button's data context is the chapter row it sits in.
            var currentRow = parent.DataContext as ChapterInfo;

            // With three rows and row 1 clicked while unchecked, rows 0 and 2 become false and
            // row 1 becomes true.
            foreach (var row in tlChapter.Items.OfType<ChapterInfo>())
            {
                if (row == currentRow)
                {
                    //当前行
                    row.SiteIsRequired = !parent.IsChecked.GetValueOrDefault();
                }
                else
                {
                    //其他行
                    row.SiteIsRequired = false;
                }
            }

            // Marking the event handled keeps the RadioButton from applying its own check change.
            // Only the row values set above change.
            e.Handled = true;
        }

        /// <summary>
        /// Same exclusive toggle as the required flag, applied to SiteIsOutput.
        /// </summary>
        private void wbtnOutput_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //获取当前单击行
            var parent = sender as RadioButton;

            var currentRow = parent.DataContext as ChapterInfo;

            foreach (var row in tlChapter.Items.OfType<ChapterInfo>())
            {
                if (row == currentRow)
                {
                    //当前行
                    row.SiteIsOutput = !parent.IsChecked.GetValueOrDefault();
                }
                else
                {
                    //其他行
                    row.SiteIsOutput = false;
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Same exclusive toggle, applied to SiteIsPageBreak.
        /// </summary>
        private void wbtnPageBreak_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //获取当前单击行
            var parent = sender as RadioButton;

            var currentRow = parent.DataContext as ChapterInfo;

            foreach (var row in tlChapter.Items.OfType<ChapterInfo>())
            {
                if (row == currentRow)
                {
                    //当前行
                    row.SiteIsPageBreak = !parent.IsChecked.GetValueOrDefault();
                }
                else
                {
                    //其他行
                    row.SiteIsPageBreak = false;
                }
            }

            e.Handled = true;
        }
    }
}
