/*
 * Static helpers in WordOperate edit TX Text Control documents through IFormattedText, and a few
 * file-level helpers sit beside them. The page helpers read the layout pages from whichever
 * concrete control is passed, a TextControl or a ServerTextControl. They then work in character
 * positions: RemovePage deletes a page's bookmarks (DocumentTargets), fields and tables, then its
 * text. RemovePage also trims stacked blank lines with ClearMultiBlankLine and restores paragraph
 * alignment at the page seams. IsEmptyPage and RemoveSpecialObjectInSelection use the same
 * position windows, and all of these move the selection as a side effect. The file helpers open a
 * file through the shell, convert Word to PDF (Word COM automation, then Aspose.Words as fallback)
 * and drop paragraph styles whose names Common.Helper.IsMessyCode flags, saving under _lockObj.
 */
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.UserControls;
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using TXTextControl;
using HorizontalAlignment = TXTextControl.HorizontalAlignment;
using Table = TXTextControl.Table;

namespace FileVerification.WPFBase.Word
{
    public partial class WordOperate : IWordOperate
    {
        /// <summary>
        /// Deletes the empty lines standing right before the input position, so at most one empty
        /// line is left there.
        /// </summary>
        private static void ClearMultiBlankLine(IFormattedText formattedText)
        {
            // The walk starts at the current selection start and moves backward one line per pass,
            // so the caller must first put the input position just below the blank lines to trim.
            var position = formattedText.Selection.Start;
            while (position > 1)
            {
                var previous = formattedText.Lines.GetItem(position - 1);
                // beforePrevious is null when there is no previous line or it starts at position 1
                // or earlier. That ends the loop, so lines at the very top of the document are
                // never removed.
                var beforePrevious = previous == null || previous.Start <= 1 ? null : formattedText.Lines.GetItem(previous.Start - 1);
                // A line is removed only while both it and the line above it are blank. The last
                // blank line before non-blank text therefore survives, which leaves exactly one.
                if (beforePrevious == null || !string.IsNullOrWhiteSpace(previous.Text) || !string.IsNullOrWhiteSpace(beforePrevious.Text))
                {
                    break;
                }

                // The selection starts one before previous.Start, the same shift this file applies
                // whenever a line or page start becomes a selection. It spans the line's length,
                // and setting its text to empty deletes that blank line.
                formattedText.Selection = new Selection(previous.Start - 1, previous.Length);
                formattedText.Selection.Text = "";
                // If the deletion did not move the selection start back before the old position,
                // nothing more can be gained, and breaking here keeps the loop from running
                // forever.
                if (formattedText.Selection.Start >= position)
                {
                    break;
                }

                position = formattedText.Selection.Start;
            }
        }

        /// <summary>
        /// 删除指定页
        /// </summary>
        /// <param name="formattedText">单行文本编辑器</param>
        /// <param name="pageIndex">要删除的页码(Index)</param>
        /// <param name="isNeedLog">是否记录日志，如果是否则不会生成日志</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemovePage(IFormattedText formattedText, int pageIndex, bool isNeedLog = false)
        {
            // If formattedText is neither concrete control, pages stays null and the indexer below
            // throws.
            PageCollection pages = null;
            if (formattedText is TextControl)
            {
                pages = (formattedText as TextControl).GetPages();
            }
            else if (formattedText is ServerTextControl)
            {
                pages = (formattedText as ServerTextControl).GetPages();
            }
            // pageIndex is a page number in the same scale as Page.Number; later code reads
            // pages[Number - 1] and pages[Number + 1] as the neighbouring pages.
            var page = pages[pageIndex];
            int pageStart = page.Start;
            // The window stops two characters short of the page end. Example: a page at Start 100
            // with Length 50 gives pageEnd 148, so objects starting at 100 through 147 are
            // collected.
            int pageEnd = page.Start + page.Length - 2;

            List<DocumentTarget> toDelObj = new List<DocumentTarget>();
            foreach (DocumentTarget obj in formattedText.DocumentTargets)
            {
                // Each bookmark in the window is marked Deleteable before it is queued, so the
                // later Remove is allowed on protected targets too.
                if (obj.Start >= pageStart && obj.Start < pageEnd)
                {
                    obj.Deleteable = true;
                    toDelObj.Add(obj);
                }
            }

            // Every list entry is a DocumentTarget, so this is a plain count. With more than one
            // bookmark on the page, the last one is kept: pageEnd moves to just before it and it
            // is dropped from the list. Example: bookmarks at 105, 120 and 140 give pageEnd 139,
            // and the one at 140 stays.
            if (toDelObj.Where(x => (x as DocumentTarget) != null).Count() > 1)
            {
                var lastAnchor = toDelObj.FindLastIndex(x => x as DocumentTarget != null);
                pageEnd = toDelObj[lastAnchor].Start - 1;
                for (int index = toDelObj.Count - 1; index >= lastAnchor; index--)
                {
                    toDelObj.RemoveAt(index);
                }
            }
            // Fields are collected with the possibly shortened pageEnd, so fields after a kept
            // bookmark stay.
            var toDelTextField = new List<TextField>();
            foreach (TextField textField in formattedText.TextFields)
            {
                if (textField.Start >= pageStart && textField.Start < pageEnd)
                {
                    textField.Deleteable = true;
                    toDelTextField.Add(textField);
                }
            }
            var toDelApplicationField = new List<ApplicationField>();
            foreach (ApplicationField applicationField in formattedText.ApplicationFields)
            {
                if (applicationField.Start >= pageStart && applicationField.Start < pageEnd)
                {
                    applicationField.Deleteable = true;
                    toDelApplicationField.Add(applicationField);
                }
            }
            var toDelTables = new List<Table>();
            foreach (Table table in formattedText.Tables)
            {
                // Tables without cells are skipped, and a table's position is taken from its first
                // cell (1,1).
                if (table.Cells.Count > 0)
                {
                    int tableStart = table.Cells.GetItem(1, 1).Start;
                    if (tableStart >= pageStart && tableStart < pageEnd)
                    {
                        toDelTables.Add(table);
                    }
                }
            }
            // Tables are first collected and then removed in a second pass, so the Tables
            // collection is not changed while it is enumerated. Each one is removed by placing the
            // input position at its first cell and calling the parameterless Tables.Remove.
            foreach (var table in toDelTables)
            {
                if (table.Cells.Count > 0)
                {
                    int tableStart = table.Cells.GetItem(1, 1).Start;
                    WordOperate.SetInputPosition(formattedText, tableStart);
                    formattedText.Tables.Remove();
                }
            }
            // Fields and bookmarks go after the tables, each by its own object, so their order
            // among themselves does not depend on positions.
            foreach (var textField in toDelTextField)
            {
                formattedText.TextFields.Remove(textField);
            }
            foreach (var textField in toDelApplicationField)
            {
                formattedText.ApplicationFields.Remove(textField);
            }
            foreach (var obj in toDelObj)
            {
                formattedText.DocumentTargets.Remove(obj);
            }
            // A log line is written only when logging is requested and a removed bookmark's name
            // starts with the "Sfs1655_" prefix; the line lists every removed bookmark name.
            if (isNeedLog && toDelObj.Count > 0)
            {
                if (toDelObj.Any(x => x.Name.StartsWith("Sfs1655_")))
                {
                    // StackFrame(1, true) describes the caller of this method. The file name and
                    // line come from debug symbols, so they may be null or 0 without them.
                    StackFrame sf = new StackFrame(1, true);
                    System.Reflection.MethodBase _MethodBase = sf.GetMethod();
                    string _ns = sf.GetFileName();
                    int _line = sf.GetFileLineNumber();
                    string info = string.Format("Action:RemovePage(File:{0},Line:{1},Function:{2}),WordDeleteInfo(", _ns, _line, _MethodBase.Name);
                    FileVerification.Common.LogHelper.WriteLog("WordDelete" + info + string.Join(",", toDelObj.Select(x => x.Name)));
                }
            }
            // The pages are read again because removing tables and fields changed the layout;
            // page2 is whatever page now holds the same number.
            if (formattedText is TextControl)
            {
                pages = (formattedText as TextControl).GetPages();
            }
            else if (formattedText is ServerTextControl)
            {
                pages = (formattedText as ServerTextControl).GetPages();
            }
            var page2 = pages[pageIndex];
            SetInputPosition(formattedText, page2.Start);

            int pageStart2 = page2.Start;
            // default(HorizontalAlignment) stands for "not recorded". These alignments are read
            // before the text deletion and written back at the end. A neighbour paragraph whose
            // alignment equals the default value is therefore never restored.
            HorizontalAlignment aglinPremium = default(HorizontalAlignment);
            HorizontalAlignment aglinNext = default(HorizontalAlignment);
            if (page2.Number > 1)
            {
                var pagePremium = pages[page2.Number - 1];
                // This reads the last paragraph of the preceding page, located by its final
                // character.
                aglinPremium = formattedText.Paragraphs.GetItem(pagePremium.Start + pagePremium.Length - 1).Format.Alignment;
            }
            if (page2.Number < pages.Count)
            {
                var pageNext = pages[page2.Number + 1];
                aglinNext = formattedText.Paragraphs.GetItem(pageNext.Start).Format.Alignment;
            }
            // This is the first bookmark at or after the page start by collection order, and it
            // may lie on a later page.
            var aim = formattedText.DocumentTargets.OfType<DocumentTarget>().FirstOrDefault(x => x.Start >= pageStart2);
            string oldBookmarkName = "";
            if (aim != null)
            {
                // The text is deleted from two characters before the page start up to the
                // bookmark, so the bookmark and everything after it stay. Example: pageStart2 200
                // and aim.Start 260 give Selection(198, 60).
                formattedText.Selection = new TXTextControl.Selection(pageStart2 - 2, aim.Start - pageStart2);
                formattedText.Selection.Text = "";
            }
            else
            {
                // With no later bookmark, the whole page length is deleted from one before its
                // start.
                formattedText.Selection = new TXTextControl.Selection(pageStart2 - 1, page2.Length);
                // The name of the first earlier bookmark is taken before the deletion; if the
                // deletion removes it, a target with that name is added again below.
                oldBookmarkName = formattedText.DocumentTargets.OfType<DocumentTarget>().Where(x => x.Start < pageStart2).Select(x => x.Name).FirstOrDefault();
                formattedText.Selection.Text = "";
            }
            if (!string.IsNullOrEmpty(oldBookmarkName) && !formattedText.DocumentTargets.OfType<DocumentTarget>().Any(x => x.Name == oldBookmarkName))
            {
                var target = new TXTextControl.DocumentTarget(oldBookmarkName);
                formattedText.DocumentTargets.Add(target);
            }
            // This collapses the selection and sets the font for text typed at the input position.
            // TX Text Control font sizes are in twips, so 210 is 10.5 points.
            formattedText.Selection.Length = 0;
            formattedText.Selection.FontName = "宋体";
            formattedText.Selection.FontSize = 210;
            // This runs only when both neighbours were recorded. pages is not read again after the
            // text deletion: pages[pageIndex - 1] is the preceding page and pages[pageIndex] is
            // the slot of the removed page. When that slot starts with non-blank text in the same
            // section, extra blank lines above it are trimmed.
            if (aglinPremium != default(HorizontalAlignment) && aglinNext != default(HorizontalAlignment))
            {
                var pagePremium = pages[pageIndex - 1];
                var pageNext = pages[pageIndex];
                var paragraph = formattedText.Paragraphs.GetItem(pageNext.Start);
                if (!string.IsNullOrWhiteSpace(paragraph.Text) && pagePremium.Section == pageNext.Section)
                {
                    SetInputPosition(formattedText, paragraph.Start);
                    ClearMultiBlankLine(formattedText);
                }
            }

            if (aglinPremium != default(HorizontalAlignment))
            {
                var pagePremium = pages[pageIndex - 1];
                formattedText.Paragraphs.GetItem(pagePremium.Start + pagePremium.Length - 1).Format.Alignment = aglinPremium;
            }
            if (aglinNext != default(HorizontalAlignment))
            {
                var pageNext = pages[pageIndex];
                formattedText.Paragraphs.GetItem(pageNext.Start).Format.Alignment = aglinNext;
            }
        }

        /// <summary>
        /// 删除选中区域中存在的特殊元素,包含锚点，文本域和文档域
        /// </summary>
        /// <param name="formattedText">单行文本编辑器</param>
        /// <param name="isNeedLog">是否记录日志，如果是否则不会生成日志</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveSpecialObjectInSelection(IFormattedText formattedText, bool isNeedLog = false)
        {
            // The window is exclusive at both ends and reaches one past the selection. Example:
            // Selection(50, 10) gives selStart 50 and selEnd 61, so objects starting at 51 through
            // 60 are collected; one at exactly 50 is kept.
            int selStart = formattedText.Selection.Start;
            int selEnd = formattedText.Selection.Start + formattedText.Selection.Length + 1;
            List<DocumentTarget> toDelObj = new List<DocumentTarget>();
            // Sorting by start lets the loop stop at the first object past selEnd. ToList takes a
            // snapshot before anything is removed.
            foreach (DocumentTarget obj in formattedText.DocumentTargets.OfType<DocumentTarget>().OrderBy(x => x.Start).ToList())
            {
                if (obj.Start > selEnd)
                {
                    break;
                }
                else if (obj.Start > selStart && obj.Start < selEnd)
                {
                    toDelObj.Add(obj);
                }
            }
            var toDelTextField = new List<TextField>();
            foreach (TextField textField in formattedText.TextFields.OfType<TextField>().OrderBy(x => x.Start).ToList())
            {
                if (textField.Start > selEnd)
                {
                    break;
                }
                else if (textField.Start > selStart && textField.Start < selEnd)
                {
                    toDelTextField.Add(textField);
                }
            }
            var toDelApplicationField = new List<ApplicationField>();
            foreach (ApplicationField applicationField in formattedText.ApplicationFields.OfType<ApplicationField>().OrderBy(x => x.Start).ToList())
            {
                if (applicationField.Start > selEnd)
                {
                    break;
                }
                else if (applicationField.Start > selStart && applicationField.Start < selEnd)
                {
                    toDelApplicationField.Add(applicationField);
                }
            }


            // Unlike RemovePage, nothing is marked Deleteable here, and the fields are removed
            // through the two-argument Remove overload before the bookmarks.
            foreach (var textField in toDelTextField)
            {
                formattedText.TextFields.Remove(textField, true);
            }
            foreach (var textField in toDelApplicationField)
            {
                formattedText.ApplicationFields.Remove(textField, true);
            }

            foreach (var obj in toDelObj)
            {
                formattedText.DocumentTargets.Remove(obj);
            }
            // This logs under the same condition and in the same format as RemovePage.
            if (isNeedLog && toDelObj.Count > 0)
            {
                if (toDelObj.Any(x => x.Name.StartsWith("Sfs1655_")))
                {
                    StackFrame sf = new StackFrame(1, true);
                    System.Reflection.MethodBase _MethodBase = sf.GetMethod();
                    string _ns = sf.GetFileName();
                    int _line = sf.GetFileLineNumber();
                    string info = string.Format("Action:RemovePage(File:{0},Line:{1},Function:{2}),WordDeleteInfo(", _ns, _line, _MethodBase.Name);
                    FileVerification.Common.LogHelper.WriteLog("WordDelete" + info + string.Join(",", toDelObj.Select(x => x.Name)));
                }
            }
        }
        /// <summary>
        /// 是否空白页
        /// </summary>
        /// <param name="formattedText">单行文本编辑器</param>
        /// <param name="pageIndex">页码Index</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsEmptyPage(IFormattedText formattedText, int pageIndex)
        {
            // The original input position is put back before every return, so the check leaves the
            // caret where it was.
            int oldInputPositionIndex = formattedText.Selection.Start;
            PageCollection pages = null;
            if (formattedText is TextControl)
            {
                pages = (formattedText as TextControl).GetPages();
            }
            else if (formattedText is ServerTextControl)
            {
                pages = (formattedText as ServerTextControl).GetPages();
            }
            var page = pages[pageIndex];
            int start = page.Start;
            // end is inclusive below, so this window is wider than the one in RemovePage and also
            // counts objects starting at Start + Length.
            int end = page.Start + page.Length;
            // The whole page is selected with the same one-back shift. Text made only of
            // whitespace, line breaks included, counts as empty.
            formattedText.Selection = new TXTextControl.Selection(start - 1, page.Length);
            if (!string.IsNullOrWhiteSpace(formattedText.Selection.Text))
            {
                formattedText.Selection = new TXTextControl.Selection(oldInputPositionIndex, 0);
                return false;
            }
            // Fields and tables count as content even when there is no text. Here the page end is
            // inclusive, and on these early returns the input position is put back as well.
            foreach (TextField textField in formattedText.TextFields)
            {
                if (textField.Start >= start && textField.Start <= end)
                {
                    SetInputPosition(formattedText, oldInputPositionIndex);
                    return false;
                }
            }
            foreach (ApplicationField applicationField in formattedText.ApplicationFields)
            {
                if (applicationField.Start >= start && applicationField.Start <= end)
                {
                    SetInputPosition(formattedText, oldInputPositionIndex);
                    return false;
                }
            }
            foreach (Table table in formattedText.Tables)
            {
                if (table.Cells.Count > 0)
                {
                    int tableStart = table.Cells.GetItem(1, 1).Start;
                    if (tableStart >= start && tableStart <= end)
                    {
                        SetInputPosition(formattedText, oldInputPositionIndex);
                        return false;
                    }
                }
            }
            SetInputPosition(formattedText, oldInputPositionIndex);
            return true;
        }
        /// <summary>
        /// 用系统默认程序打开文件
        /// </summary>
        /// <param name="fileName">文件地址</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenWordWithOffice(string fileName)
        {
            // Only FileName is set, so the file is started through the default start behaviour of
            // the running framework.
            var info = new ProcessStartInfo();
            info.FileName = fileName;
            try
            {
                Process.Start(info);
            }
            catch (Exception e)
            {
                // A failure is shown to the user in an error box and not rethrown, so callers get
                // no signal.
                MessageBoxX.Error("打开文件失败:" + e.Message, null);
            }
        }


        /// <summary>
        /// 调用word的ExportAsFixedFormat转化为PDF
        /// </summary>
        /// <param name="sourcePath">要转换的文件的绝对地址</param>
        /// <param name="targetPath">转换后PDF地址</param>
        /// <returns>操作是否成功</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool WordToPdfEx(string sourcePath, string targetPath)
        {
            // This is an instance entry point, so callers holding IWordOperate reach the static
            // converter.
            return WordToPdf(sourcePath, targetPath);
        }
        /// <summary>
        /// 调用word的ExportAsFixedFormat转化为PDF
        /// </summary>
        /// <param name="sourcePath">要转换的文件的绝对地址</param>
        /// <param name="targetPath">转换后PDF地址</param>
        /// <returns>操作是否成功</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool WordToPdf(string sourcePath, string targetPath)
        {
            bool result = false;
            try
            {
                // Word is started hidden through COM from its registered class id; this needs Word
                // installed on the machine.
                Microsoft.Office.Interop.Word.Application appWord = (Microsoft.Office.Interop.Word.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));
                appWord.Visible = false;
                Microsoft.Office.Interop.Word.Documents docs = appWord.Documents;
                // Documents.Open takes every argument by ref as object, and Type.Missing leaves
                // each one at Word's default.
                object FileName = sourcePath;
                object ConfirmConversions = Type.Missing;
                object ReadOnly = Type.Missing;
                object AddToRecentFiles = Type.Missing;
                object PasswordDocument = Type.Missing;
                object PasswordTemplate = Type.Missing;
                object Revert = Type.Missing;
                object WritePasswordDocument = Type.Missing;
                object WritePasswordTemplate = Type.Missing;
                object Format = Type.Missing;
                object Encoding = Type.Missing;
                object Visible = Type.Missing;
                object OpenAndRepair = Type.Missing;
                object DocumentDirection = Type.Missing;
                object NoEncodingDialog = Type.Missing;
                Microsoft.Office.Interop.Word._Document doc = docs.Open(ref FileName, ref ConfirmConversions, ref ReadOnly, ref AddToRecentFiles, ref PasswordDocument, ref PasswordTemplate, ref Revert, ref WritePasswordDocument, ref WritePasswordTemplate, ref Format, ref Encoding, ref Visible, ref OpenAndRepair, ref DocumentDirection, ref NoEncodingDialog);
                Microsoft.Office.Interop.Word._Document doc1 = doc;
                string filename = targetPath;
                WdExportFormat exportFormat = WdExportFormat.wdExportFormatPDF;
                bool openAfterExport = false;
                WdExportOptimizeFor wdExportOptimizeFor = WdExportOptimizeFor.wdExportOptimizeForPrint;
                WdExportRange exportRange = WdExportRange.wdExportAllDocument;
                // from and to are ignored because exportRange covers the whole document.
                int from = 1;
                int to = 1;
                WdExportItem wdExportdocContent = WdExportItem.wdExportDocumentContent;
                bool includeDocProps = false;
                bool keepIRM = true;
                // No PDF bookmarks are created, structure tags are kept, missing fonts are
                // rendered as bitmaps, and useISO19005_1 false means no PDF/A output.
                WdExportCreateBookmarks createBookmarks = WdExportCreateBookmarks.wdExportCreateNoBookmarks;
                bool docStructTags = true;
                bool bitmapMissingFonts = true;
                bool useISO19005_1 = false;
                Encoding = Type.Missing; ;
                // Encoding is reused as the last ref argument, so Type.Missing is passed there
                // too.
                doc1.ExportAsFixedFormat(filename, exportFormat, openAfterExport, wdExportOptimizeFor, exportRange, from, to, wdExportdocContent, includeDocProps, keepIRM, createBookmarks, docStructTags, bitmapMissingFonts, useISO19005_1, ref Encoding);
                // result turns true only once Word's export returns. If Close then throws, the
                // fallback below still runs with result already true.
                result = true;
                Encoding = Type.Missing;
                OpenAndRepair = Type.Missing;
                DocumentDirection = Type.Missing;
                // Close gets Type.Missing for all three arguments, so Word's defaults apply to
                // saving changes, format and routing.
                doc.Close(ref Encoding, ref OpenAndRepair, ref DocumentDirection);
            }
            catch (Exception)
            {
                try
                {
                    // The fallback loads the source with Aspose.Words and saves it straight to
                    // PDF. When it succeeds, result stays false, so true always means Word itself
                    // exported.
                    Aspose.Words.Document doc = new Aspose.Words.Document(sourcePath);
                    var imagelSave = new Aspose.Words.Saving.ImageSaveOptions(Aspose.Words.SaveFormat.Png) { Resolution = 128 };
                    imagelSave.PrettyFormat = true;
                    imagelSave.UseAntiAliasing = true;
                    doc.Save(targetPath, Aspose.Words.SaveFormat.Pdf);
                }
                catch (Exception e)
                {
                    // Only a fallback failure is logged; the Word failure that led to it is
                    // discarded.
                    LogHelper.WriteLog("Aspose.Words 0" + e);
                    result = false;
                }

            }
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveSpecialStype(string fileName)
        {
            // This instance entry point forwards to the static file version.
            DoRemoveSpecialStype(fileName);
        }
        /// <summary>
        /// 删除word中乱码样式
        /// </summary>
        /// <param name="fileName"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DoRemoveSpecialStype(string fileName)
        {
            // hasMessyCodeSty is set when a garbled style is found, and only then is the file
            // saved back to disk.
            bool hasMessyCodeSty = false;
            // A ServerTextControl works without a window but must be created before Load; the
            // using block disposes it as well.
            using (ServerTextControl textControl = new ServerTextControl())
            {
                textControl.Create();
                // The file is opened for read and write, so a read-only or locked file throws here
                // before anything is checked.
                using (var file = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite))
                {
                    // The file is always loaded in the MS Word binary format.
                    textControl.Load(file, StreamType.MSWord);
                    file.Close();
                }
                // The check must run before the removal, because afterwards no flagged style would
                // remain and the file would never be saved.
                hasMessyCodeSty = textControl.ParagraphStyles.OfType<FormattingStyle>().Any(x => Common.Helper.IsMessyCode(x.Name));
                DoRemoveSpecialStype(textControl);
                if (hasMessyCodeSty)
                {
                    // Saving is serialized with other users of _lockObj. An unchanged file is
                    // never rewritten.
                    lock (_lockObj)
                    {
                        textControl.Save(fileName, StreamType.MSWord);
                    }
                }
                textControl.Dispose();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DoRemoveSpecialStype(IFormattedText formattedText)
        {
            ParagraphStyleCollection paragraphStyleCollection;
            // Any control that is not a ServerTextControl is cast to TextControl; another
            // IFormattedText type yields null there and throws at the loop.
            if (formattedText is ServerTextControl)
            {
                paragraphStyleCollection = (formattedText as ServerTextControl).ParagraphStyles;
            }
            else
            {
                paragraphStyleCollection = (formattedText as TextControl).ParagraphStyles;
            }
            foreach (FormattingStyle formattingStyle in paragraphStyleCollection)
            {
                // Styles are removed by name when Common.Helper.IsMessyCode flags that name.
                if (Common.Helper.IsMessyCode(formattingStyle.Name))
                {
                    paragraphStyleCollection.Remove(formattingStyle.Name);
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PreLoadTxControl()
        {
            // This creates a TextControl and its window handle, then keeps no reference to it.
            var txControl = new TextControl();
            txControl.CreateControl();
        }
    }
}
