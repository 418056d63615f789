using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPFBase.Word;
using TXTextControl;

namespace FileVerification.WPFBase.UserControls
{
    /// <summary>
    /// The handlers and helpers that CusTextControl's other parts wire up or call and none of
    /// them held: context-menu entries, text-control events and the bookmark lookups.
    /// </summary>
    public partial class CusTextControl
    {
        /// <summary>
        /// Registers the dependency properties the main file declares; a new file name loads the
        /// document, the editable and configured bookmark lists rebuild their ranges.
        /// </summary>
        static CusTextControl()
        {
            FileNameProperty = DependencyProperty.Register(nameof(FileName), typeof(string), typeof(CusTextControl), new FrameworkPropertyMetadata(OnFileNameChanged));
            WordTemplateInfoProperty = DependencyProperty.Register(nameof(WordTemplateInfo), typeof(WordTemplateConfigInfo), typeof(CusTextControl), new FrameworkPropertyMetadata(null));
            ProjectFileProperty = DependencyProperty.Register(nameof(ProjectFile), typeof(BidderFileInfo), typeof(CusTextControl), new FrameworkPropertyMetadata(null));
            CanEditBookmarksProperty = DependencyProperty.Register(nameof(CanEditBookmarks), typeof(List<string>), typeof(CusTextControl), new FrameworkPropertyMetadata(OnCanEditBookmarksChanged));
            ConfigBookmarksProperty = DependencyProperty.Register(nameof(ConfigBookmarks), typeof(List<string>), typeof(CusTextControl), new FrameworkPropertyMetadata(OnConfigBookmarksChanged));
            ChapterBookmarkListProperty = DependencyProperty.Register(nameof(ChapterBookmarkList), typeof(List<string>), typeof(CusTextControl), new FrameworkPropertyMetadata(null));
            TableBookmarkListProperty = DependencyProperty.Register(nameof(TableBookmarkList), typeof(List<string>), typeof(CusTextControl), new FrameworkPropertyMetadata(null));
        }

        /// <summary>
        /// The bookmark the position stands in: the nearest one starting at or before it, or null.
        /// </summary>
        private DocumentTarget GetBookmarkByPosition(int position)
        {
            return AllBookmarkList.Where(x => x.Start <= position).OrderByDescending(x => x.Start).FirstOrDefault();
        }

        /// <summary>
        /// Marks every bookmark of a freshly loaded document as neither deletable nor editable;
        /// the caret rules open single ones again where editing is allowed.
        /// </summary>
        private void ProtectBookmarks()
        {
            foreach (var bookmark in AllBookmarkList)
            {
                bookmark.Deleteable = false;
                bookmark.Editable = false;
            }
        }

        private void SetLoadingState(bool isLoaded)
        {
            isDocumentLoading = !isLoaded;
        }

        // Scrolling or returning to the document leaves the floating editor behind its field.
        private void TextControl_MouseWheel(object sender, MouseEventArgs e)
        {
            HideWordEdit();
        }

        private void TextControl_GotFocus(object sender, EventArgs e)
        {
            HideWordEdit();
        }

        /// <summary>
        /// Opens the attachment file of the field in the menu's Tag, which lies in the folder named
        /// by the field's GUID beside the open document.
        /// </summary>
        private void OpenAttachment(object sender, EventArgs e)
        {
            var field = (sender as ToolStripMenuItem)?.Tag as ApplicationField;
            if (field == null || field.Parameters.Length < 3)
            {
                return;
            }
            var fileName = Path.GetDirectoryName(OpenFileName) + "\\" + field.Parameters[1] + "\\" + field.Parameters[2];
            if (!File.Exists(fileName))
            {
                MessageBoxX.Warning($"附件<{field.Parameters[2]}>不存在。");
                return;
            }
            Process.Start(fileName);
        }

        /// <summary>
        /// Inserts a locked signature field at the caret, where the signing step puts the seal.
        /// </summary>
        private void AddSignature(object sender, EventArgs e)
        {
            var field = new ApplicationField(ApplicationFieldFormat.MSWord, TextResource.TxTextControlSignature, $"【{TextResource.TxTextControlSignature}】", new string[] { TextResource.TxTextControlSignature })
            { Editable = false, DoubledInputPosition = true };
            TextControl.ApplicationFields.Add(field);
            IsContentChanged = true;
        }

        /// <summary>
        /// Turns the selected text into an editable parameter field holding that text.
        /// </summary>
        private void AddCurrentParat(object sender, EventArgs e)
        {
            var text = TextControl.Selection.Text;
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }
            TextControl.ApplicationFields.Add(new ApplicationField(ApplicationFieldFormat.MSWord, TextResource.SetCurrentParameter, text, new string[] { TextResource.SetCurrentParameter, text }));
            IsContentChanged = true;
        }

        private void UnBindTable(Table table)
        {
            if (table.SplitCells())
            {
                IsContentChanged = true;
            }
        }

        /// <summary>
        /// Settles every tracked change of the document the way 删除此修订ToolStripMenuItem_Click
        /// settles one.
        /// </summary>
        private void DeleteAllEdittingBookMardMenu_Click(object sender, EventArgs e)
        {
            foreach (var change in TextControl.TrackedChanges.Cast<TrackedChange>().ToArray())
            {
                TextControl.TrackedChanges.Remove(change, false);
            }
            IsContentChanged = true;
        }

        /// <summary>
        /// Makes the selection, without its leading blanks, a chapter range of its own: a
        /// "&lt;guid&gt;_D_begin" and a "&lt;guid&gt;_D_end" bookmark around it.
        /// </summary>
        private void AddChapterRange(object sender, EventArgs e)
        {
            var selectionText = TextControl.Selection.Text;
            var start = TextControl.Selection.Start + selectionText.Length - selectionText.TrimStart().Length;
            var end = TextControl.Selection.Start + TextControl.Selection.Length;
            var guid = Guid.NewGuid().ToString();
            LogCurrentPosition();
            try
            {
                TextControl.BeginUndoAction("");
                TextControl.InputPosition = new InputPosition(end);
                AddBookmark(guid + "_D_end");
                TextControl.InputPosition = new InputPosition(start);
                AddBookmark(guid + "_D_begin");
            }
            finally
            {
                TextControl.EndUndoAction();
                RestorePosition();
            }
            IsContentChanged = true;
        }

        /// <summary>
        /// Removes the empty page that was under the caret when the menu opened.
        /// </summary>
        private void DeleteCurrentPage(TXTextControl.Page page, bool isTrackChangesEnabled)
        {
            if (MessageBoxX.YesCancel("是否确定删除当前页?") != MsgBoxResult.Yes)
            {
                return;
            }
            WordOperate.RemovePage(TextControl, page.Number, isTrackChangesEnabled);
            IsContentChanged = true;
        }
    }
}
