/*
 * Hosts a WinForms rich-text editor inside a WPF user control and adds the bookmark checks and
 * context-menu actions that work on its document. Most members work on baseTextControl.TextControl
 * and on the AllBookmarkList and AllFieldList collections, comparing bookmark start offsets with
 * the caret or selection position. Bookmarks whose target names end in "_b" or "_s" mark section
 * boundaries, and several checks test which of the two suffixes lies on each side of the caret.
 * The IsUpdateBehind flag is raised while the bookmark container refreshes, so the mouse and
 * input-position handlers leave the word editor visible during that refresh. HideEditElement
 * clears the overlay editor that InitializeComponent creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.Core;
using FileVerification.WPFBase.Word;
using TXTextControl;
using Screen = System.Windows.Forms.Screen;
using System.Windows.Interop;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using MessageBoxOptions = System.Windows.Forms.MessageBoxOptions;

namespace FileVerification.WPFBase.UserControls
{
    /// <summary>
    /// CusTextControl.xaml 的交互逻辑
    /// </summary>
    public partial class CusTextControl : System.Windows.Controls.UserControl
    {
        #region 布局

        /// <summary>
        /// The contentLoaded guard makes repeated calls do nothing. The text control host goes into
        /// the grid first and the canvas second, so the collapsed editor host draws above the
        /// document when it is shown.
        /// </summary>
        public void InitializeComponent()
        {
            if (contentLoaded)
            {
                return;
            }
            contentLoaded = true;
            var rootGrid = new Grid();
            baseTextControl = new BaseTextControl();
            rootGrid.Children.Add(new WindowsFormsHost { Child = baseTextControl });
            dpEditElement = new CusEditor();
            editElementHost = new WindowsFormsHost();
            editElementHost.Visibility = Visibility.Collapsed;
            editElementHost.Child = dpEditElement;
            // The editors are placed with Canvas.Left/Top over the field they edit.
            var editCanvas = new Canvas();
            editCanvas.Children.Add(editElementHost);
            rootGrid.Children.Add(editCanvas);
            this.Content = rootGrid;
        }

        #endregion

        #region 起止标签相关

        public bool IsSectionInBookmarkBegin(out int inputPos)
        {
            inputPos = 0;
            // The caret offset is compared with bookmark starts using strict less-than and
            // greater-than, so a bookmark that starts exactly at the caret counts as neither the
            // previous nor the next boundary.
            var currentStart = baseTextControl.TextControl.InputPosition.TextPosition;
            var currentPage = baseTextControl.TextControl.InputPosition.Page;
            var tableBookmarkList = AllBookmarkList.Where(x => x.TargetName.EndsWith("_b") || x.TargetName.EndsWith("_s"));
            var beforeBookmark = tableBookmarkList.Where(x => x.Start < currentStart).OrderByDescending(x => x.Start).FirstOrDefault();
            if (beforeBookmark == null)
            {
                return false;
            }
            var afterBookmark = tableBookmarkList.Where(x => x.Start > currentStart).OrderBy(x => x.Start).FirstOrDefault();
            if (afterBookmark == null)
            {
                return false;
            }
            // There must be more than one character between the two boundaries, and the one before
            // the caret must end in "_b". Example: "x_b" at 100, next boundary at 150, caret at
            // 120 gives true if the page is not empty, and inputPos becomes 102.
            var result = afterBookmark.Start > (beforeBookmark.Start + 1) && beforeBookmark.TargetName.EndsWith("_b");
            if (result)
            {
                result = !WordOperate.IsEmptyPage(baseTextControl.TextControl, currentPage);
                inputPos = beforeBookmark.Start + 2;
            }
            return result;
        }

        public bool IsSectionInBookmarkEndWithBegin(out int inputPos)
        {
            inputPos = 0;
            var currentStart = baseTextControl.TextControl.InputPosition.TextPosition;
            var currentPage = baseTextControl.TextControl.InputPosition.Page;
            var tableBookmarkList = AllBookmarkList.Where(x => x.TargetName.EndsWith("_b") || x.TargetName.EndsWith("_s"));
            var beforeBookmark = tableBookmarkList.Where(x => x.Start < currentStart).OrderByDescending(x => x.Start).FirstOrDefault();
            if (beforeBookmark == null)
            {
                return false;
            }
            var afterBookmark = tableBookmarkList.Where(x => x.Start > currentStart).OrderBy(x => x.Start).FirstOrDefault();
            if (afterBookmark == null)
            {
                return false;
            }
            // Here the boundary before the caret must end in "_s" and the one after must end in
            // "_b". The region between them is then tested for whitespace-only content.
            var result = afterBookmark.Start > (beforeBookmark.Start + 1) && afterBookmark.TargetName.EndsWith("_b") && beforeBookmark.TargetName.EndsWith("_s");
            if (result)
            {
                // LogCurrentPosition is paired with RestorePosition in the finally block, so the
                // temporary selection below never leaves the caret moved.
                this.LogCurrentPosition(true);
                try
                {
                    baseTextControl.TextControl.BeginUndoAction("");
                    // This is the gap between the two starts minus two. Because the check above
                    // requires a gap of at least 2, the count is never negative, and a gap of
                    // exactly 2 is widened to 1. Example: starts 200 and 210 select 8 characters
                    // from 200.
                    var selectCount = afterBookmark.Start - 1 - beforeBookmark.Start - 1;
                    if (selectCount == 0)
                    {
                        selectCount = 1;
                    }
                    baseTextControl.TextControl.Select(beforeBookmark.Start, selectCount);
                    //判断选中的内容是否为空
                    result = string.IsNullOrWhiteSpace(baseTextControl.TextControl.Selection.Text);
                    // The selection is collapsed before the undo action closes and the position is
                    // restored, so no highlighted range stays visible.
                    baseTextControl.TextControl.Selection.Length = 0;
                    if (result && WordOperate.IsEmptyPage(baseTextControl.TextControl, currentPage))
                    {
                        result = false;
                    }
                }
                finally
                {
                    baseTextControl.TextControl.EndUndoAction();
                    RestorePosition();
                }
                if (result)
                {
                    result = !WordOperate.IsEmptyPage(baseTextControl.TextControl, currentPage);
                    // On success the caret target is two characters before the "_s" boundary.
                    inputPos = beforeBookmark.Start - 2;
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the same suffix test as the out overload for any offset, without selecting text or
        /// checking for an empty page.
        /// </summary>
        public bool IsSectionInBookmarkEndWithBegin(int currentStart)
        {
            var tableBookmarkList = AllBookmarkList.Where(x => x.TargetName.EndsWith("_b") || x.TargetName.EndsWith("_s"));
            var beforeBookmark = tableBookmarkList.Where(x => x.Start < currentStart).OrderByDescending(x => x.Start).FirstOrDefault();
            if (beforeBookmark == null)
            {
                return false;
            }
            var afterBookmark = tableBookmarkList.Where(x => x.Start > currentStart).OrderBy(x => x.Start).FirstOrDefault();
            if (afterBookmark == null)
            {
                return false;
            }
            return afterBookmark.Start > (beforeBookmark.Start + 1) && afterBookmark.TargetName.EndsWith("_b") && beforeBookmark.TargetName.EndsWith("_s");
        }
        #endregion

        #region 工具栏相关

        private void TextControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Selection changes that carry an original source hide the word editor.
            if (e.OriginalSource != null)
            {
                HideWordEdit();
            }
        }

        private void TextControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // While IsUpdateBehind is set by the asynchronous container refresh, these events are
            // ignored so the editor is not hidden by the refresh itself.
            if (!IsUpdateBehind)
            {
                HideWordEdit();
            }
        }

        private void TextControl_InputPositionChanged(object sender, EventArgs e)
        {
            if (!IsUpdateBehind)
            {
                HideWordEdit();
            }
        }

        #endregion

        #region 操作相关

        private void 调整表格列宽ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var table = ((System.Windows.Forms.ToolStripMenuItem)sender).Tag as TXTextControl.Table;
            if (table == null)
            {
                return;
            }

            var pages = baseTextControl.TextControl.GetPages();
            var currentPage = baseTextControl.TextControl.InputPosition.Page;
            // The table is scaled to the text width of the page the caret is on.
            var pageWidth = pages[currentPage].TextBounds.Width;
            var columns = table.Columns.Cast<TXTextControl.TableColumn>();
            columns.First().Position = 0;
            // The total is taken once before the loop, so every column is scaled by the same
            // original total. Example: widths 1000 and 3000 with a page width of 8000 become 2000
            // and 6000. A zero total leaves the widths unchanged instead of dividing by zero.
            var totalWidth = columns.Sum(x => x.Width);
            foreach (var column in columns)
            {
                if (totalWidth > 0)
                {
                    column.Width = column.Width * pageWidth / totalWidth;
                }
            }
        }

        private void 直接删除内容ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var start = baseTextControl.TextControl.Selection.Start;
            var end = start + baseTextControl.TextControl.Selection.Length;
            // Each check uses the half-open range [start, end) on object start offsets. An empty
            // selection therefore matches nothing and goes straight to the confirmation.
            if (ChapterBookmarkList != null && AllBookmarkList.Any(x => x.Start >= start && x.Start < end && ChapterBookmarkList.Contains(x.TargetName)))
            {
                MessageBoxX.Warning("选择区域包含招标文件跳转目录，请细分选择范围");
                return;
            }
            if (AllFieldList.Any(x => x.Start >= start && x.Start < end))
            {
                MessageBoxX.Warning("选择区域包含编辑域，请细分选择范围");
                return;
            }
            if (ProjectFile != null && AllBookmarkList.Any(x => x.Start >= start && x.Start < end && x.TargetName.StartsWith("IPF")))
            {
                MessageBoxX.Warning("选择区域包含投标文件节点，请细分选择范围");
                return;
            }
            var result = MessageBoxX.YesCancel("此删除可能会破坏格式. 是否确认删除？");
            if (result == MsgBoxResult.Yes)
            {
                // Special objects in the selection are removed first, then the text. The caret
                // goes back to the old selection start.
                WordOperate.RemoveSpecialObjectInSelection(baseTextControl.TextControl, true);
                baseTextControl.TextControl.Selection.Text = "";
                baseTextControl.TextControl.InputPosition = new InputPosition(start);
            }
        }

        private void DeleteWithBoomarkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var deleteBoomarkName = "";
            // Finds the first bookmark whose span, with both ends inclusive, contains the
            // selection start.
            var bookmark = AllBookmarkList.FirstOrDefault(x => x.Start <= baseTextControl.TextControl.Selection.Start && (x.Start + x.Length) >= baseTextControl.TextControl.Selection.Start);
            if (bookmark != null)
            {
                deleteBoomarkName = bookmark.TargetName;
            }
            baseTextControl.TextControl.Selection.Text = "";
            // AllBookmarkList is queried again after the text is removed. A locked target with the
            // same name is recreated only when deleting the text removed the bookmark.
            if (!string.IsNullOrEmpty(deleteBoomarkName) && !AllBookmarkList.Any(x => x.TargetName == deleteBoomarkName))
            {
                // For "_s" names a space goes in before the new target. For "_b" names the space
                // follows it, so the two kinds end up on opposite sides of the inserted character.
                if (deleteBoomarkName.EndsWith("_s"))
                {
                    baseTextControl.TextControl.Selection.Text = " ";
                }
                var docTarget = new DocumentTarget(deleteBoomarkName);
                docTarget.Deleteable = false;
                docTarget.Editable = false;
                baseTextControl.TextControl.DocumentTargets.Add(docTarget);
                if (deleteBoomarkName.EndsWith("_b"))
                {
                    baseTextControl.TextControl.Selection.Text = " ";
                }
                // The container refresh is queued on the dispatcher. Exceptions are swallowed, and
                // IsUpdateBehind is cleared after the try block whether or not the refresh fails.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    //刷新目录
                    try
                    {
                        IsUpdateBehind = true;
                        (this.TextControl.TableControl.Controls[0] as TCContainerCtrl).RefreshContainer();
                    }
                    catch
                    {

                    }
                    IsUpdateBehind = false;
                }));
            }
        }

        private void 删除此修订ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var menuItem = (System.Windows.Forms.ToolStripMenuItem)sender;
            // A tagged menu item removes only its own tracked change. A tag of any other type does
            // nothing.
            if (menuItem.Tag != null)
            {
                //删除某个修订
                var trackedChange = menuItem.Tag as TXTextControl.TrackedChange;
                if (trackedChange != null)
                {
                    baseTextControl.TextControl.TrackedChanges.Remove(trackedChange, false);
                    return;
                }
            }
            else
            {
                //删除选择区域的部分修订
                var start = baseTextControl.TextControl.Selection.Start;
                var end = baseTextControl.TextControl.Selection.Start + baseTextControl.TextControl.Selection.Length;
                // The overlap test includes both ends, so a change that only touches the selection
                // edge is also removed. Example: a change at 10 with length 5 and a selection from
                // 15 to 20 give 15 <= 15. ToArray takes a snapshot so the collection is not
                // changed while it is being enumerated.
                var trackedChanges = baseTextControl.TextControl.TrackedChanges.Cast<TXTextControl.TrackedChange>().Where(x => Math.Max(x.Start, start) <= Math.Min(x.Start + x.Length, end)).ToArray();
                for (int i = trackedChanges.Length - 1; i >= 0; i--)
                {
                    baseTextControl.TextControl.TrackedChanges.Remove(trackedChanges[i], false);
                }
            }
        }

        public bool IsToolExpand
        {
            get
            {
                return baseTextControl.IsToolExpand;
            }
        }

        /// <summary>
        /// Only the key "IsPageHeaderFooterOnEditMenuVisiable" is recognised. Any other key returns
        /// false with a null result.
        /// </summary>
        public bool GetPara(string paraType, out object result)
        {
            if (paraType == "IsPageHeaderFooterOnEditMenuVisiable")
            {
                var resultValue = true;
                if (ViewModel != null && ViewModel.CurrentProjectInfo != null)
                {
                    if (ViewModel.CurrentProjectInfo.XElementConfig.GetXmlAttributeValue("IndustryEdition").ParseEnum<IndustryEdition>() == IndustryEdition.十九版评标
                        || (ProjectFile != null && ProjectFile.IndustryName == "十九版"))
                    {
                        //十九版评标业务中使用的模板是另外一个目录，所以需要手动指定
                        var bookmak = this.GetBookmarkByPosition(TextControl.Selection.Start);
                        // A config entry matches the bookmark at the selection start under its
                        // plain name or with a "_b" or "_s" suffix. Only IsHtChapter == true hides
                        // the item, and the default is true.
                        var configItem = ViewModel.CurrentProjectInfo.WordTemplateConfigList.FirstOrDefault(x => x.BookMark == bookmak.TargetName || x.BookMark + "_b" == bookmak.TargetName || x.BookMark + "_s" == bookmak.TargetName);
                        if (configItem != null && configItem.IsHtChapter == true)
                        {
                            resultValue = false;
                        }
                    }
                }
                result = resultValue;
                return true;
            }
            result = null;
            return false;
        }
        #endregion

        #region 文档状态相关

        private void OnDocumentLoaded()
        {
            ProtectBookmarks();
            // When the document has exactly one bookmark, that bookmark is removed from the
            // document targets after protection is applied.
            if (AllBookmarkList.Count() == 1)
            {
                var onlyBookmark = AllBookmarkList.First();
                baseTextControl.TextControl.DocumentTargets.Remove(onlyBookmark);
            }
            isEditable = false;
            // The change handler runs with null arguments. IsContentChanged is reset last, so
            // whatever the handler and the two key events set does not mark the freshly loaded
            // document as changed.
            TextControl_Changed(null, null);
            EnvironmentTool.keybd_event((byte)118, (byte)0, 1u, 0);
            EnvironmentTool.keybd_event((byte)118, (byte)0, 3u, 0);
            IsContentChanged = false;
        }

        private bool IsBookmarkReadOnly(string bookmarkName)
        {
            // A bookmark is read-only unless its name appears in CanEditBookmarks.
            return !CanEditBookmarks.Contains(bookmarkName);
        }

        private void HideEditElementOnDispatcher()
        {
            // Dispatcher.Invoke runs synchronously, so a caller on another thread waits until the
            // editor is hidden.
            this.Dispatcher.Invoke(new Action(HideEditElement));
        }

        private void HideEditElement()
        {
            // Nothing happens unless an element is attached and the editor host is visible. Both
            // are collapsed, and focus returns to the text control.
            if (hostElement != null && editElementHost.Visibility == Visibility.Visible)
            {
                hostElement.Visibility = Visibility.Collapsed;
                hostElement = null;
                editElementHost.Visibility = Visibility.Collapsed;
                baseTextControl.TextControl.Focus();
            }
        }

        #endregion
    }
}
