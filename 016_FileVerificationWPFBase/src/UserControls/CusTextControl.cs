/*
 * Implements the context-menu actions of a user control that hosts a TX Text Control: inserting,
 * replacing and deleting attachment fields, deleting images and chapter fields, and resetting
 * chapters, plus bookmark and caret helpers. An attachment is copied into a new folder named by a
 * fresh GUID beside OpenFileName. That GUID is stored in the attachment's ApplicationField
 * parameters and in the bookmarks "guid_Start", "guid" and "guid_End" around the inserted block,
 * which is how the delete and replace actions find the block and the folder again. Every action
 * that changes attachments or chapters reports to AfterAddFileEvent with a WordFilePara naming the
 * operation. Attachment edits set IsUpdateBehind, save and restore the track-changes state, and
 * clear the undo history afterwards. LogCurrentPosition and RestorePosition share a nesting
 * counter, so only the outermost save records the caret and only the matching final restore
 * applies it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TXTextControl;
using Xceed.Wpf.Toolkit;
using System.Windows.Forms;
using FileVerification.WPFBase.Word;
using FileVerification.Common;
using FileVerification.Common.Entities;
using Exception = System.Exception;
using FileVerification.Model;
using Caliburn.Micro;
using System.Drawing;
using System.Windows.Forms.Integration;

namespace FileVerification.WPFBase.UserControls
{
    public partial class CusTextControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Inserts an attachment at the caret as a block of right-aligned text: a red header, a
        /// non-editable field holding the file name, and closing marks, bracketed by the "_Start"
        /// and "_End" bookmarks. A page that already has content needs the user's consent, and the
        /// block then starts on a new page.
        /// </summary>
        private void 添加附件_Click(object sender, EventArgs e)
        {
            var currentPage = TextControl.InputPosition.Page;
            var page = TextControl.GetPages()[currentPage];
            // isEmptyPage decides both whether the user is asked to confirm and whether section
            // breaks are added around the block.
            var isEmptyPage = WordOperate.IsEmptyPage(TextControl, currentPage);
            if (!isEmptyPage)
            {
                if (MessageBoxX.YesNo($"当前页有内容，添加附件将新起一页从第一行添加附件。{Environment.NewLine}是否继续？") != MsgBoxResult.Yes)
                {
                    return;
                }
            }

            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = "添加附件";
            dialog.Filter = Constants.AttachmentFileFilter;
            // WinForms FilterIndex is one-based, so this preselects the second entry of
            // AttachmentFileFilter.
            dialog.FilterIndex = 2;
            dialog.RestoreDirectory = true;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // The extension is checked before any folder is created or any text is changed, so
                // a mismatch leaves nothing behind.
                if(!FileHelper.CheckExtension(dialog.FileName,dialog.Filter))
                {
                    MessageBoxX.Warning("文件扩展名和附件文件类型不匹配");
                    return;
                }
                try
                {
                    var name = Path.GetFileName(dialog.FileName);

                    var guid = Guid.NewGuid().ToString();
                    // Names are compared without extensions, so "a.pdf" and "a.docx" count as
                    // duplicates. The check runs only when a project is loaded and a handler is
                    // subscribed.
                    if (ProjectFile != null && AfterAddFileEvent != null && ProjectFile.WordTemplateConfigList.Any(s=>Path.GetFileNameWithoutExtension(s.SourceFileName) == Path.GetFileNameWithoutExtension(name)))
                    {
                        MessageBoxX.Warning($"此招标文件已包含同名附件<{name}>，不能重复上传。");
                        return;
                    }

                    LogTrackChangesEnabled();
                    // The folder is a sibling of the open document named by the GUID. DeleteField
                    // and the replace handler rebuild this same path from the field parameters, so
                    // the layout must stay the same in all three places.
                    var folderName = Path.GetDirectoryName(OpenFileName) + "\\" + guid;
                    IsUpdateBehind = true;
                    Directory.CreateDirectory(folderName);
                    FileHelper.FileCopy(dialog.FileName, folderName + "\\" + name);
                    // Steps the caret forward one position at a time while an application field is
                    // at the caret, so the new block is never written inside an existing field.
                    var f = TextControl.ApplicationFields.GetItem();
                    while (f != null)
                    {
                        TextControl.InputPosition = new InputPosition(TextControl.InputPosition.TextPosition + 1);
                        f = TextControl.ApplicationFields.GetItem();
                    }
                    // On a non-empty page, closing text and a section break that begins at a new
                    // page are written first, so the attachment starts at the top of a fresh page.
                    if (!isEmptyPage)
                    {
                        TextControl.Selection.Text = Environment.NewLine + "】";
                        TextControl.Sections.Add(SectionBreakKind.BeginAtNewPage);
                    }

                    // The block's start position is remembered so that GetPrevBookmark can later
                    // find the bookmark that precedes the new block.
                    var currentPositon = TextControl.InputPosition.TextPosition;
                    // Collapses the selection so that the "_Start" bookmark is placed at a point
                    // rather than over selected text.
                    TextControl.Selection.Length = 0;
                    AddBookmark(guid + "_Start");
                    TextControl.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Right;
                    TextControl.Selection.FontSize = 30*10;

                    // Measures the inserted header by reading Selection.Start before and after
                    // writing it. For example, a start of 100 and an end of 108 select 8
                    // characters, which are then colored red.
                    var startInputPosition = TextControl.Selection.Start;
                    TextControl.Selection.Text = Environment.NewLine + $"【附件：" + Environment.NewLine;
                    var endInputPosition = TextControl.Selection.Start;
                    TextControl.Select(startInputPosition, endInputPosition - startInputPosition);
                    TextControl.Selection.ForeColor = System.Drawing.Color.Red;

                    // Puts the caret at the end of the header so the field follows it on the same
                    // right-aligned paragraph.
                    TextControl.InputPosition = new InputPosition(endInputPosition);
                    TextControl.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Right;

                    // The parameter layout is [0] the attachment type marker, [1] the GUID and [2]
                    // the file name. DeleteField, the replace handler and the attachment test read
                    // these indexes. The field is created non-editable.
                    var field = new ApplicationField(ApplicationFieldFormat.MSWord, $"《{name}》", name, new string[] { Constants.AttachmentFileType, guid, name })
                    { Editable = false, DoubledInputPosition = true };
                    TextControl.ApplicationFields.Add(field);
                    // Selects the field's text, starting one position before field.Start, to give
                    // it its own size and green color.
                    TextControl.Select(field.Start - 1, field.Length);
                    TextControl.Selection.FontSize = 21*10;
                    TextControl.Selection.ForeColor = System.Drawing.Color.Green;

                    TextControl.InputPosition = new InputPosition(field.Start + field.Length - 1);
                    TextControl.InputFormat.TextBackColor = System.Drawing.Color.Black;
                    TextControl.InputFormat.TextBackColor = System.Drawing.Color.Transparent;
                    TextControl.Selection.Text = "】";
                    // The bare GUID bookmark sits between the closing marks. The "_End" bookmark
                    // follows them and is kept so that the caret can be placed relative to it at
                    // the end.
                    AddBookmark(guid);
                    TextControl.Selection.Text = "】" + Environment.NewLine + "】";
                    var docTarget = AddBookmark(guid + "_End");
                    TextControl.Selection.FontSize = 21*10;
                    TextControl.Selection.ForeColor = System.Drawing.Color.Black;
                    TextControl.Selection.Text = "】" + Environment.NewLine + "】";
                    // On a page that already had content, checks whether non-blank text on the
                    // same page follows the block. If it does, another section break after the
                    // field pushes that text onto a new page.
                    if (!isEmptyPage)
                    {
                        var textEnd = TextControl.Selection.Start + TextControl.Selection.Length;
                        var line=TextControl.Lines.GetItem(textEnd + 1);
                        currentPage = TextControl.InputPosition.Page;
                        var currentPageTemp = TextControl.GetPages()[currentPage];
                        // count runs from textEnd to the end of the page. For example, a page
                        // starting at 500 with length 300 and a textEnd of 650 gives 150
                        // characters to inspect.
                        var count = currentPageTemp.Start + currentPageTemp.Length - textEnd;
                        TextControl.Select(textEnd, count);
                        if (line != null && line.Page == currentPage && !string.IsNullOrWhiteSpace(TextControl.Selection.Text))
                        {
                            TextControl.InputPosition = new InputPosition(field.Start + field.Length + 2);
                            TextControl.Sections.Add(SectionBreakKind.BeginAtNewPage);
                        }
                    }
                    // Leaves the caret two positions before the "_End" bookmark, inside the new
                    // block.
                    TextControl.InputPosition = new InputPosition(docTarget.Start - 2);
                    if (AfterAddFileEvent != null)
                    {
                        // The parent is the nearest bookmark before the block, with a trailing
                        // "_Start" or "_End" removed by ReplaceLast so that it names the owning
                        // block.
                        var prevTarget = GetPrevBookmark(currentPositon);
                        var parentBookmark = prevTarget == null ? null : Helper.ReplaceLast(Helper.ReplaceLast(prevTarget.TargetName, "_Start", ""), "_End", "");
                        // BeforeBookmark lists every bookmark name except those ending in the end
                        // or footer suffixes, ordered from the last position in the document to
                        // the first.
                        var beforeBookmark=AllBookmarkList.Where(x=> !x.TargetName.EndsWith(CShape.WordEndBookmarkName) && !x.TargetName.EndsWith(CShape.WordFooterBookmarkName)).OrderByDescending(x => x.Start).Select(x => x.TargetName).ToList();
                        AfterAddFileEvent?.Invoke(new WordFilePara() { Operate = WordFileOperate.Add, BookmarkName = guid,FileName=name, ParentBookmark= parentBookmark, BeforeBookmark= beforeBookmark });
                    }
                    IsContentChanged = true;
                    RestoreTrackChangesEnabled();
                }
                finally
                {
                    // Runs whether or not the insert succeeded. The flag is reset, and the undo
                    // history is emptied so the multi-step insert cannot be undone in part.
                    IsUpdateBehind = false;
                    TextControl.ClearUndo();
                }
            }
        }

        /// <summary>
        /// Removes the image at the caret and puts the caret, selection and scroll position back
        /// afterwards. Nothing happens when the caret is not on an image.
        /// </summary>
        private void 删除图片元素_Click(object sender, EventArgs e)
        { 
            var currentObject = TextControl.Images.GetItem();
            if (currentObject != null)
            {
                LogCurrentPosition();
                TextControl.Images.Remove(currentObject);
                RestorePosition();
            }
        }

        private void 删除附件元素_Click(object sender, EventArgs e)
        {
            // The menu item's Tag carries the field. A Tag of any other type becomes null, which
            // DeleteField ignores.
            var formatter = (sender as ToolStripMenuItem).Tag as ApplicationField;
            DeleteField(formatter);
        }

        /// <summary>
        /// Deletes either an attachment block or a chapter field after guard checks and the user's
        /// confirmation. An attachment takes its text range or whole page and its GUID folder with
        /// it and is reported as a Delete; a chapter field is only removed from the field
        /// collection. Afterwards the caret moves to inputPos when that is non-zero.
        /// </summary>
        public void DeleteField(ApplicationField field)
        {
            if (field != null)
            {
                // A field counts as an attachment when it has at least two parameters and the
                // first one is AttachmentFileType. Every other field is handled as a chapter
                // field.
                var isAttachment = field.Parameters.Length > 1 && field.Parameters[0] == Constants.AttachmentFileType;
                if (ProjectFile != null)
                {
                    if (isAttachment)
                    {
                        // Deletion is refused when the attachment's configuration entry, matched
                        // by SourceFileName against the field text, has an UpFileRuleCode listed
                        // in NotSupportDealAutoChapters.
                        var chapter = ProjectFile.WordTemplateConfigList.FirstOrDefault(s => s.SourceFileName == field.Text);
                        if (chapter != null && ProjectFile.WordTemplateConfigList.Any(s => s.UpFileRuleCode == chapter.UpFileRuleCode && Constants.NotSupportDealAutoChapters.Contains(s.UpFileRuleCode)))
                        {
                            MessageBoxX.Warning("此章节已生成资料请先清空上传文件夹下相关文件");
                            return;
                        }
                    }
                    else
                    {
                        // A chapter field whose Parameters[1] matches a configured BookMark is
                        // protected unless AllFieldList holds a field with that same
                        // Parameters[1].
                        if (ProjectFile.WordTemplateConfigList.FirstOrDefault(s => s.BookMark == field.Parameters[1]) != null)
                        {
                            if (!AllFieldList.Any(s => s.Parameters.Length > 1 && s.Parameters[1] == field.Parameters[1]))
                            {
                                MessageBoxX.Warning("此章节为解析章节，请勿删除。");
                                return;
                            }
                        }
                    }
                }

                if (MessageBoxX.YesCancel(isAttachment ? "是否确定删除附件域?" : "是否确定删除章节域?") == MsgBoxResult.Yes)
                {
                    // Zero means the caret is not moved after the try block.
                    var inputPos = 0;
                    try
                    {
                        IsUpdateBehind = true;
                        if (isAttachment)
                        {
                            // Moves the caret to the field first, because the page lookup below
                            // uses the caret's page.
                            TextControl.InputPosition = new InputPosition(field.Start);
                            TextControl.InputPosition.ScrollTo();
                            LogTrackChangesEnabled();
                            var guid = field.Parameters[1];
                            var fileName = field.Parameters[2];

                            TXTextControl.PageCollection pages = TextControl.GetPages();
                            var currentPage = pages[TextControl.InputPosition.Page];
                            // The block bounds come from the "_Start" and "_End" bookmarks. A
                            // value of -1 means that the bookmark was not found.
                            int fieldsStart = -1;
                            int fieldsEnd = -1;
                            var beginBookmark = AllBookmarkList.FirstOrDefault(x => x.TargetName == guid + "_Start");
                            if (beginBookmark != null)
                            {
                                fieldsStart = beginBookmark.Start;
                            }
                            var endBookmark = AllBookmarkList.FirstOrDefault(x => x.TargetName == guid + "_End");
                            if (endBookmark != null)
                            {
                                fieldsEnd = endBookmark.Start;
                            }
                            // Despite its name, pageLength holds the position of
                            // WordTitleSplitMark when searching from the start of the current
                            // page, or -1 when the mark is not found.
                            var pageLength = TextControl.Find(CShape.WordTitleSplitMark, currentPage.Start, FindOptions.NoMessageBox);

                            // Fallbacks for a missing "_Start": use the split mark when it lies
                            // before "_End", otherwise use the field's own start.
                            if (fieldsStart == -1 && fieldsEnd != -1 && pageLength != -1 && pageLength < fieldsEnd)
                            {
                                fieldsStart = pageLength;
                            }
                            else if (fieldsStart == -1)
                            {
                                fieldsStart = field.Start;
                            }
                            if (fieldsEnd == -1)
                            {
                                endBookmark = AllBookmarkList.FirstOrDefault(x => x.TargetName == guid + "_End");
                                if (endBookmark != null)
                                {
                                    fieldsEnd = endBookmark.Start;
                                }
                            }
                            // isContain becomes true when the page has non-blank text outside the
                            // block, found in any of three ranges: a range starting at fieldsEnd
                            // whose length is pageLength minus fieldsStart, the text before
                            // fieldsStart, and the text after fieldsEnd. Each check moves the
                            // selection, so the caret is saved first.
                            var isContain = false;
                            if (fieldsStart != -1 && fieldsEnd != -1)
                            {
                                LogCurrentPosition();
                                if (pageLength > fieldsStart)
                                {
                                    TextControl.Select(fieldsEnd, pageLength - fieldsStart);
                                    if (!string.IsNullOrWhiteSpace(TextControl.Selection.Text))
                                    {
                                        isContain = true;
                                        // Restoring more than once is harmless: after the first
                                        // restore the counter is zero, and each later call applies
                                        // the same saved state again.
                                        RestorePosition();
                                    }
                                }
                                if (fieldsStart > currentPage.Start)
                                {
                                    TextControl.Select(currentPage.Start, fieldsStart - currentPage.Start);
                                    if (!string.IsNullOrWhiteSpace(TextControl.Selection.Text))
                                    {
                                        isContain = true;
                                        RestorePosition();
                                    }
                                }

                                if (currentPage.Start + currentPage.Length > fieldsEnd)
                                {
                                    TextControl.Select(fieldsEnd, currentPage.Start + currentPage.Length - fieldsEnd);
                                    if (!string.IsNullOrWhiteSpace(TextControl.Selection.Text))
                                    {
                                        isContain = true;
                                        RestorePosition();
                                    }
                                }
                                RestorePosition();
                            }
                            // Despite its name, this is the attached file's full path. If the file
                            // exists, its GUID directory is passed to DeleteFileByDirectory.
                            var folderName = Path.GetDirectoryName(OpenFileName) + "\\" + guid + "\\" + fileName;

                            if (File.Exists(folderName))
                            {
                                FileHelper.DeleteFileByDirectory(new DirectoryInfo(Path.GetDirectoryName(folderName)));
                            }

                            // Computed before any removal, while currentPage still describes the
                            // page being deleted.
                            var pageStart = currentPage.Start - 4;
                            // When other content shares the page, only the block range is cleared,
                            // after special objects in it are removed. Otherwise the whole page is
                            // removed.
                            if (isContain)
                            {
                                if (fieldsEnd > fieldsStart)
                                {
                                    TextControl.Select(fieldsStart - 1, fieldsEnd - fieldsStart);
                                    WordOperate.RemoveSpecialObjectInSelection(TextControl, true);
                                    TextControl.Selection.Text = "";
                                }

                                inputPos = fieldsStart - 1;
                            }
                            else
                            {
                                WordOperate.RemovePage(TextControl, TextControl.InputPosition.Page, true);
                                inputPos = pageStart;
                            }
                            // The GUID is sent as both the new and the old bookmark name so that
                            // the handler can drop the attachment entry.
                            AfterAddFileEvent?.Invoke(new WordFilePara() { Operate = WordFileOperate.Delete, BookmarkName = guid, OldBookmarkName = guid, FileName = fileName });

                            RestoreTrackChangesEnabled();
                        }
                        else
                        {
                            inputPos = field.Start - 1;
                            TextControl.InputPosition = new InputPosition(field.Start);
                            LogTrackChangesEnabled();

                            TextControl.ApplicationFields.Remove(field);

                            RestoreTrackChangesEnabled();
                        }
                        IsContentChanged = true;
                    }
                    catch (Exception ex)
                    {
                        MessageBoxX.Error("删除" + (isAttachment ? "附件" : "章节") + "失败。" + ex.Message);
                        return;
                    }
                    finally
                    {
                        IsUpdateBehind = false;
                        TextControl.ClearUndo();
                    }

                    // Calls the selection-changed handler directly so that anything depending on
                    // the caret updates after the programmatic move.
                    if (inputPos != 0)
                    {
                        TextControl.InputPosition = new InputPosition(inputPos);
                        TextControl_SelectionChanged(null, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Asks the handler to reset the chapter named by the menu Tag's BookMark, and does nothing
        /// when no handler is subscribed. Passing true to LogCurrentPosition discards any earlier
        /// nesting so that a fresh position is saved. The handler's edits are grouped into one undo
        /// action and the position is restored even if the handler throws.
        /// </summary>
        public void ResetChapterMenu(object sender, EventArgs e)
        {
            var currentCtrlInfo = (sender as ToolStripMenuItem).Tag as WordTemplateConfigInfo;
            if (currentCtrlInfo != null && MessageBoxX.YesCancel("是否确定重置此章节内容?") == MsgBoxResult.Yes)
            {
                if (AfterAddFileEvent != null)
                {
                    LogCurrentPosition(true);
                    try
                    {
                        baseTextControl.TextControl.BeginUndoAction("");
                        AfterAddFileEvent?.Invoke(new WordFilePara() { Operate = WordFileOperate.ResetChapter, BookmarkName = currentCtrlInfo.BookMark});
                    }
                    finally
                    {
                        baseTextControl.TextControl.EndUndoAction();
                        RestorePosition();
                    }
                }
            }
        }

        /// <summary>
        /// Swaps the file behind an attachment field. The old GUID folder is deleted, the new file
        /// is copied under a new GUID, the field text and parameters are rewritten, the three
        /// bookmarks are renamed, and a Change carrying the old and new GUIDs is raised.
        /// </summary>
        private void 替换附件_Click(object sender, EventArgs e)
        {
            if (MessageBoxX.YesCancel("是否确定替换此附件?") == MsgBoxResult.Yes)
            {
                var formatter = (sender as ToolStripMenuItem).Tag as ApplicationField;
                // Confirmation comes first, and then only attachment fields go further. Any other
                // Tag ends the action silently.
                if (formatter != null && formatter.Parameters.Length > 1 && formatter.Parameters[0] == Constants.AttachmentFileType)
                {
                    OpenFileDialog dialog = new OpenFileDialog();
                    dialog.Title = "添加附件";
                    dialog.Filter = Constants.AttachmentFileFilter;
                    dialog.FilterIndex = 2;
                    dialog.RestoreDirectory = true;
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        if (!FileHelper.CheckExtension(dialog.FileName, dialog.Filter))
                        {
                            MessageBoxX.Warning("文件扩展名和附件文件类型不匹配");
                            return;
                        }
                        var name = Path.GetFileName(dialog.FileName);
                        var oldGuid = formatter.Parameters[1];

                        if (ProjectFile != null && AfterAddFileEvent != null && ProjectFile.WordTemplateConfigList.Any(s=>Path.GetFileNameWithoutExtension(s.SourceFileName) == Path.GetFileNameWithoutExtension(name)))
                        {
                            MessageBoxX.Warning("此招标文件已包含同名附件<" + name + ">，不能重复上传。");
                            return;
                        }

                        try
                        {
                            var fileName = formatter.Parameters[2];
                            var oldPath = Path.GetDirectoryName(OpenFileName) + "\\" + oldGuid + "\\" + fileName;

                            // The old directory is deleted only when the old file exists. A
                            // failure here stops the action before the document is touched.
                            if (File.Exists(oldPath))
                            {
                                FileHelper.DeleteFileByDirectory(new DirectoryInfo(Path.GetDirectoryName(oldPath)));
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBoxX.Error("删除旧文件失败" + ex.Message);
                            return;
                        }
                        LogTrackChangesEnabled();
                        var guid = Guid.NewGuid().ToString();
                        var folderName = Path.GetDirectoryName(OpenFileName) + "\\" + guid;
                        Directory.CreateDirectory(folderName);
                        FileHelper.FileCopy(dialog.FileName, folderName + "\\" + name);

                        formatter.Text = name;
                        // The parameters are rewritten with the same index layout that the insert
                        // uses, so a later delete or replace finds the new GUID and name.
                        formatter.Parameters = new string[] { Constants.AttachmentFileType, guid, name };
                        //替换文档标签
                        var ddtFirst = AllBookmarkList.FirstOrDefault(x => x.TargetName == oldGuid);
                        if (ddtFirst != null)
                        {
                            ddtFirst.TargetName = guid;
                        }
                        var ddt = AllBookmarkList.FirstOrDefault(x => x.TargetName == oldGuid + "_Start");
                        if (ddt != null)
                        {
                            ddt.TargetName = guid + "_Start";
                        }
                        var dd = AllBookmarkList.FirstOrDefault(x => x.TargetName == oldGuid + "_End");
                        if (dd != null)
                        {
                            dd.TargetName = guid + "_End";
                        }

                        //替换附件列表    
                        AfterAddFileEvent?.Invoke(new WordFilePara() { Operate = WordFileOperate.Change, BookmarkName = guid, OldBookmarkName = oldGuid, FileName = name });


                        IsContentChanged = true;
                        RestoreTrackChangesEnabled();
                    }
                }
            }
        }
        /// <summary>
        /// Returns the bookmark nearest before currentStart, or null if there is none. Sorting by
        /// distance is the same as taking the largest Start below it: bookmarks at 10, 40 and 80
        /// with a currentStart of 50 give 40.
        /// </summary>
        private DocumentTarget GetPrevBookmark(int currentStart)
        {
            var prevTarget = AllBookmarkList.Where(x => x.Start < currentStart)
                .OrderBy(x => currentStart - x.Start).FirstOrDefault();
            return prevTarget;
        }
        /// <summary>
        /// Returns the new target so that callers can read its Start later, as the insert does with
        /// the "_End" bookmark.
        /// </summary>
        public DocumentTarget AddBookmark(string bookmarkName)
        {
            DocumentTarget ddt = new DocumentTarget(bookmarkName);
            this.TextControl.DocumentTargets.Add(ddt);
            return ddt;
        }
        /// <summary>
        /// Removes the first target with this exact name, and does nothing when there is none.
        /// </summary>
        public void RemoveBookmark(string bookmarkName)
        {
            var ddt = this.TextControl.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x => x.TargetName == bookmarkName);
            if (ddt != null)
            {
                this.TextControl.DocumentTargets.Remove(ddt);
            }
        }

        /// <summary>
        /// Saves the scroll offset, caret and selection only on the outermost call and counts every
        /// nested call. Passing true resets the count so the current state is saved anew.
        /// </summary>
        public void LogCurrentPosition(bool isResetCount=false)
        {
            if (isResetCount)
            {
                recordCount = 0;
            }
            if (recordCount == 0)
            {
                recordScrollX = TextControl.ScrollLocation.X;
                recordScrollY = TextControl.ScrollLocation.Y;
                recordTextPosition = TextControl.InputPosition.TextPosition;
                recordStart = TextControl.Selection.Start;
                recordLength = TextControl.Selection.Length;
            }
            recordCount++;
        }
        /// <summary>
        /// Applies the saved state only when the count is one or less, and otherwise decrements it.
        /// For example, two saves followed by two restores apply the saved state only on the second
        /// restore.
        /// </summary>
        public void RestorePosition()
        {
            if (recordCount <= 1)
            {
                TextControl.InputPosition = new InputPosition(recordTextPosition);
                TextControl.Selection = new Selection(recordStart, recordLength);
                TextControl.ScrollLocation = new System.Drawing.Point(recordScrollX, recordScrollY);
                recordCount = 0;
            }
            else
            {
                recordCount--;
            }
        }
        /// <summary>
        /// Delegates to the base control. Each call is paired with RestoreTrackChangesEnabled after
        /// the edit.
        /// </summary>
        public void LogTrackChangesEnabled()
        {
            baseTextControl.LogTrackChangesEnabled();
        }

        public void RestoreTrackChangesEnabled()
        {
            baseTextControl.RestoreTrackChangesEnabled();
        }

        /// <summary>
        /// Finds the nearest end-suffix bookmarks before and after the caret. Returns true only
        /// when the later bookmark is more than one position past the earlier one, its name ends in
        /// "_End", and the caret's page is not empty. For example, bookmarks at 100 and 250 with
        /// the caret at 180 give inputPos 248 when both conditions hold. Otherwise the result is
        /// false and inputPos is 0.
        /// </summary>
        public bool IsSectionInBookmarkEnd(out int inputPos)
        {
            inputPos = 0;
            int currentStart = baseTextControl.TextControl.InputPosition.TextPosition;
            int page = baseTextControl.TextControl.InputPosition.Page;
            var endBookmarks = AllBookmarkList.Where(x => x.TargetName.EndsWith(CShape.WordEndBookmarkName));
            var startBookmark = endBookmarks.Where(x=>x.Start<currentStart).OrderByDescending(x => x.Start).FirstOrDefault();
            if (startBookmark == null) return false;
            var stopBookmark = endBookmarks.Where(x => x.Start > currentStart).OrderBy(x => x.Start).FirstOrDefault();
            if (stopBookmark == null) return false;
            bool result = stopBookmark.Start > startBookmark.Start + 1 && stopBookmark.TargetName.EndsWith("_End");
            if (result)
            {
                result = !WordOperate.IsEmptyPage(baseTextControl.TextControl, page);
                inputPos = stopBookmark.Start - 2;
            }
            return result;
        }
    }
}
