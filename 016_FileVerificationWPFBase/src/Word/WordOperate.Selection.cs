/*
 * Static helpers on the partial WordOperate class drive a TX Text Control document through the
 * IFormattedText interface, branching on whether it is an interactive TextControl or a
 * ServerTextControl. The small helpers read or move the input position, set selections, and look
 * up pages, sections and bookmarks (DocumentTargets). DynamicSwitchWord combines them to swap the
 * content between bookmarks for fragments loaded from template files, then restyles the inserted
 * text. Its order of steps matters because every insertion shifts the character positions that
 * later steps use. A shared lock serializes these swaps, and the caller's edit mode and selection
 * are restored at the end.
 */
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using TXTextControl;

namespace FileVerification.WPFBase.Word
{
    public partial class WordOperate : IWordOperate
    {
        #region public methods

        /// <summary>
        /// 设置光标和部分样式
        /// </summary>
        /// <param name="formattedText"></param>
        /// <param name="textPosition"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetInputPosition(IFormattedText formattedText, int textPosition)
        {
            // Only TextControl and ServerTextControl are handled; for any other IFormattedText the
            // method does nothing. The two branches run the same steps.
            if (formattedText is TextControl)
            {
                TextControl textControl = (TextControl)formattedText;
                // GetItem is given a character position here, so page is the page containing
                // textPosition; the padding and bookmark cleanup below only run when that is page
                // 1.
                Page page = textControl.GetPages().GetItem(textPosition);

                if (page.Number == 1)
                {
                    // tempPos walks backward from textPosition and ends up no more than 5
                    // characters past the end of the page it lands on.
                    int tempPos = textPosition;
                    //  第一页且编码在的起始页数
                    while (page.Start + page.Length < tempPos - 5)
                    {
                        // Each step back looks up the page again, so the loop ends once the page
                        // found for tempPos reaches within 5 characters of tempPos.
                        tempPos--;
                        page = textControl.GetPages().GetItem(tempPos);
                    }

                    textControl.InputPosition = new InputPosition(tempPos);
                    // Fills the gap between tempPos and textPosition with spaces so that
                    // textPosition exists as a real position. With textPosition 20 and tempPos 12
                    // this inserts 7 spaces; when tempPos equals textPosition the count is -1, so
                    // nothing is inserted.
                    textControl.Selection.Text = (textPosition - tempPos - 1) > 0 ? "".PadLeft(textPosition - tempPos - 1, ' ') : "";

                    // The check is repeated one character further on; bookmark cleanup only runs
                    // if that position is also on page 1.
                    page = textControl.GetPages().GetItem(textPosition + 1);

                    if (page.Number == 1)
                    {
                        //  检查是否有书签
                        var target = textControl.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(item => item.Start > textPosition);
                        if (target != null)
                        {
                            // Selects from textPosition up to one character before the first
                            // bookmark that starts after it.
                            textControl.Select(textPosition, (int)target.Start - 1 - textPosition);
                            // A range that holds only whitespace is collapsed. The padding just
                            // inserted can fall inside this range and be removed with it, which is
                            // why the padding is written again below.
                            if (textControl.Selection.Length > 0 && string.IsNullOrWhiteSpace(textControl.Selection.Text))
                            {
                                if (textControl.Selection.Text.Contains(Environment.NewLine))
                                {
                                    //  内容包含换行符，则要插入的字符要加换行
                                    textControl.Selection.Text = "" + Environment.NewLine;
                                }
                                else
                                {
                                    // A purely blank run without a line break is removed
                                    // completely.
                                    textControl.Selection.Text = "";
                                }
                            }
                        }

                        // This lookup only refreshes page; its result is not used afterward.
                        page = textControl.GetPages().GetItem(tempPos);
                    }

                    //  改完上面，恢复被影响的光标位置
                    textControl.InputPosition = new InputPosition(tempPos);
                    // Inserts the same space padding again, using the same count formula as the
                    // first insertion.
                    textControl.Selection.Text = (textPosition - tempPos - 1) > 0 ? "".PadLeft(textPosition - tempPos - 1, ' ') : "";
                }

                // Whichever branch ran, the caret finishes at the requested textPosition.
                textControl.InputPosition = new InputPosition(textPosition);
            }
            else if (formattedText is ServerTextControl)
            {
                ServerTextControl textControl = (ServerTextControl)formattedText;
                Page page = textControl.GetPages().GetItem(textPosition);

                if (page.Number == 1)
                {
                    int tempPos = textPosition;
                    //  第一页且编码在的起始页数
                    while (page.Start + page.Length < tempPos - 5)
                    {
                        tempPos--;
                        page = textControl.GetPages().GetItem(tempPos);
                    }

                    textControl.InputPosition = new InputPosition(tempPos);
                    textControl.Selection.Text = (textPosition - tempPos - 1) > 0 ? "".PadLeft(textPosition - tempPos - 1, ' ') : "";

                    page = textControl.GetPages().GetItem(textPosition + 1);

                    if (page.Number == 1)
                    {
                        //  检查是否有书签
                        var target = textControl.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(item => item.Start > textPosition);
                        if (target != null)
                        {
                            textControl.Select(textPosition, (int)target.Start - 1 - textPosition);
                            if (textControl.Selection.Length > 0 && string.IsNullOrWhiteSpace(textControl.Selection.Text))
                            {
                                if (textControl.Selection.Text.Contains(Environment.NewLine))
                                {
                                    //  内容包含换行符，则要插入的字符要加换行
                                    textControl.Selection.Text = "" + Environment.NewLine;
                                }
                                else
                                {
                                    textControl.Selection.Text = "";
                                }
                            }
                        }

                        page = textControl.GetPages().GetItem(tempPos);
                    }

                    //  改完上面，恢复被影响的光标位置
                    textControl.InputPosition = new InputPosition(tempPos);
                    textControl.Selection.Text = (textPosition - tempPos - 1) > 0 ? "".PadLeft(textPosition - tempPos - 1, ' ') : "";
                }

                textControl.InputPosition = new InputPosition(textPosition);
            }
        }

        /// <summary>
        /// 获取TXTestControl的光标信息
        /// </summary>
        /// <param name="formattedText"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static InputPosition GetInputPosition(IFormattedText formattedText)
        {
            // Reads the caret from whichever control type is passed in.
            if (formattedText is TextControl)
            {
                TextControl textControl = (TextControl)formattedText;
                return textControl.InputPosition;
            }
            else if (formattedText is ServerTextControl)
            {
                ServerTextControl textControl = (ServerTextControl)formattedText;
                return textControl.InputPosition;
            }
            else
            {
                // Unsupported IFormattedText types report position 0 rather than throwing.
                return new InputPosition(0);
            }
        }

        /// <summary>
        /// 设置choosePath的选择范围
        /// </summary>
        /// <param name="formattedText"></param>
        /// <param name="start"></param>
        /// <param name="length"></param>
        /// <param name="isCheckLength">是否验证选择范围</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetSelection(IFormattedText formattedText, int start, int length, bool isCheckLength = false)
        {
            // Both branches select start/length; with isCheckLength they retry while the selection
            // comes back empty.
            if (formattedText is TextControl)
            {
                TextControl textControl = (TextControl)formattedText;
                textControl.Select(start, length);
                // The retry shortens the range from the end. For example, length 5 with an empty
                // selection tries 4, 3, 2 and stops at 1 even if the selection is still empty;
                // start never moves.
                if (isCheckLength)
                {
                    while (textControl.Selection.Length == 0)
                    {
                        if (length <= 1)
                        {
                            // A length of 1 or less is the floor, so the loop always ends.
                            break;
                        }

                        length--;
                        textControl.Select(start, length);
                    }
                }
            }
            else if (formattedText is ServerTextControl)
            {
                ServerTextControl textControl = (ServerTextControl)formattedText;
                textControl.Select(start, length);
                if (isCheckLength)
                {
                    // Same shrink-from-the-end retry as the TextControl branch, written as a
                    // single loop condition.
                    while (textControl.Selection.Length == 0 && length > 1)
                    {
                        length--;
                        textControl.Select(start, length);
                    }
                }
            }
        }

        /// <summary>
        /// 获取TXTestControl当前光标所在节
        /// </summary>
        /// <param name="formattedText"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Section GetCurrentSection(IFormattedText formattedText)
        {
            // GetItem without arguments returns the section at the current input position, so
            // callers must place the caret first.
            if (formattedText is TextControl)
            {
                TextControl textControl = (TextControl)formattedText;
                return textControl.Sections.GetItem();
            }
            else
            {
                // Any object that is not a TextControl is cast to ServerTextControl.
                ServerTextControl textControl = (ServerTextControl)formattedText;
                return textControl.Sections.GetItem();
            }
        }

        /// <summary>
        /// 获取当前Word的页码
        /// </summary>
        /// <param name="formattedText"></param>
        /// <param name="start"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetPageIndex(IFormattedText formattedText, int start)
        {
            // Returns the Number of the first page in enumeration order whose range from Start to
            // Start + Length, both ends included, contains start.
            if (formattedText is TextControl)
            {
                TextControl textControl = (TextControl)formattedText;
                foreach (Page item in textControl.GetPages())
                {
                    // Both bounds are inclusive, so a position exactly at a page boundary matches
                    // the earlier of the two pages.
                    if (item.Start <= start && start <= item.Start + item.Length)
                    {
                        return item.Number;
                    }
                }

                // A position that no page range contains is reported as page 1.
                return 1;
            }
            else
            {
                // Same scan as the TextControl branch, run over the server control's pages.
                ServerTextControl textControl = (ServerTextControl)formattedText;
                foreach (Page item in textControl.GetPages())
                {
                    if (item.Start <= start && start <= item.Start + item.Length)
                    {
                        return item.Number;
                    }
                }

                // Same page 1 fallback when no page matches.
                return 1;
            }
        }

        /// <summary>
        /// 获取所有Word 节
        /// </summary>
        /// <param name="formattedText"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Section> GetSections(IFormattedText formattedText)
        {
            // Returns a new list, so later edits to the document's sections do not change what the
            // caller already iterated.
            if (formattedText is TextControl)
            {
                TextControl textControl = (TextControl)formattedText;
                return textControl.Sections.OfType<Section>().ToList();
            }
            else
            {
                ServerTextControl textControl = (ServerTextControl)formattedText;
                return textControl.Sections.OfType<Section>().ToList();
            }
        }

        /// <summary>
        /// 获取所有Word书签
        /// </summary>
        /// <param name="formattedText"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IEnumerable<DocumentTarget> GetWordDocumentTargets(IFormattedText formattedText)
        {
            // The result is evaluated lazily; callers take ToList to snapshot the bookmarks before
            // editing the document.
            return formattedText.DocumentTargets.OfType<DocumentTarget>();
        }

        /// <summary>
        /// 在末尾加节
        /// </summary>
        /// <param name="formattedText"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddSectionLastPos(IFormattedText formattedText)
        {
            // Adds a section break of kind BeginAtNewPage through whichever control type is given;
            // other types are left unchanged.
            if (formattedText is TextControl)
            {
                TextControl textControl = (TextControl)formattedText;
                textControl.Sections.Add(SectionBreakKind.BeginAtNewPage);
            }
            else if (formattedText is ServerTextControl)
            {
                ServerTextControl textControl = (ServerTextControl)formattedText;
                textControl.Sections.Add(SectionBreakKind.BeginAtNewPage);
            }
        }

        /// <summary>
        /// 动态切换Word正文（此处已改为可以浏览时增加或修改数据）(增加FileVerifyKeyDomainValue来保证键域对应数值roster)
        /// </summary>
        /// <param name="formattedText"></param>
        /// <param name="validateInfos"></param>
        /// <param name="switchWordBookmarks"></param>
        /// <param name="wordTextFieldValues">文本域的值</param>
        /// <param name="wordCheckBoxValues">复选框的值</param>
        /// <param name="wordTextFieldEmptyValues">key=键域,value=域名</param>
        /// <param name="wordDataTables"></param>
        /// <param name="diabledWordFields"></param>
        /// <param name="syncCanEditWordFieldDict"></param>
        /// <param name="isNewPage"></param>
        /// <param name="isBookmarBeginWithoutStart">允许模糊取词</param>
        /// <param name="titleConfig"></param>
        /// <param name="isSameBookmarkWithTarget">目标文件和需要转换到目标文件的文件是否书签相同</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DynamicSwitchWord(IFormattedText formattedText, IList<ValidateInfo> validateInfos, IDictionary<string, string> switchWordBookmarks,
             ConcurrentDictionary<string, string> wordTextFieldValues, ConcurrentDictionary<string, string> wordCheckBoxValues, ConcurrentDictionary<string, string> wordTextFieldEmptyValues,
             List<WordDataTable> wordDataTables, List<string> diabledWordFields, Dictionary<string, string> syncCanEditWordFieldDict, bool isNewPage = false, bool isBookmarBeginWithoutStart = false, WordTemplateConfigInfo titleConfig = null, bool isSameBookmarkWithTarget = false)
        {
            // All swaps that share _lockObj run one at a time, because each one moves the caret
            // and selection of formattedText and uses one temporary control throughout.
            lock (_lockObj)
            {
                // These load settings open template fragments so that application fields of the
                // two listed type names are recognized; the same settings are used whenever
                // fragment bytes are inserted.
                var oTemplateLoadSettings = new LoadSettings()
                {
                    ApplicationFieldFormat = ApplicationFieldFormat.FFE_ACROBAT,
                    //  按照模板域打开文档
                    ApplicationFieldTypeNames = new string[] { FileVerification.Common.Entities.Constants.WORD_FIELD_SHUOMINGZI, FileVerification.Common.Entities.Constants.WORD_FIELD_WENBENZHIJIAN_KUANG },
                };

                // The interactive control is made read-only during the swap and its previous mode
                // is restored after the loop; a ServerTextControl has no edit mode to save.
                var editMode = EditMode.ReadOnly;
                if (formattedText is TextControl)
                {
                    var tc = (TextControl)formattedText;
                    editMode = tc.EditMode;
                    tc.EditMode = EditMode.ReadOnly;
                }

                //  记录Selection
                var oSelect = formattedText.Selection;
                //  先选择一个字符控制插入的字符的样式【这样写会影响碎片插入前的的碎片地址】
                oSelect.Length = 0;

                // The temporary ServerTextControl is the staging area for every fragment in
                // switchWordBookmarks, and the using block disposes it when the loop ends.
                var tempWordFileName = "";
                using (var tempTextControl = new ServerTextControl())
                {
                    // Create must run before the temporary server control can load content.
                    tempTextControl.Create();
                    // Each entry maps a bookmark name (the key) to a template file path (the
                    // value). Keys with the table prefix or header suffix replace a whole table;
                    // other keys replace the text between two bookmarks.
                    foreach (var item in switchWordBookmarks)
                    {
                        // Table entries look up the table with the same bookmark name in both the
                        // template and the target.
                        if (item.Key.EndsWith(FileVerification.Common.Entities.Constants.WORD_TABLE_PREFIX) || item.Key.EndsWith(FileVerification.Common.Entities.Constants.WORD_TABLE_HEADER))
                        {
                            // The template file is cleared and loaded into the temporary control
                            // before the table lookup.
                            if (item.Value != tempWordFileName)
                            {
                                tempTextControl.Clear();
                                tempTextControl.Load(item.Value, StreamType.WordprocessingML, oTemplateLoadSettings);
                            }

                            var oTmpTable = GetTableByBookmarkName(tempTextControl, item.Key);
                            var oTable = GetTableByBookmarkName(formattedText, item.Key);
                            // Nothing happens unless both the template table and the target table
                            // are found.
                            if (oTmpTable != null && oTable != null)
                            {
                                //  处理表头
                                oTmpTable.Select();
                                var oTmpSections = tempTextControl.Sections;
                                // The template table is serialized as WordprocessingML bytes so it
                                // can be loaded into the target at a chosen position.
                                tempTextControl.Selection.Save(out byte[] oBytes, BinaryStreamType.WordprocessingML);
                                // oBeginPos is the position just before the first cell of the
                                // target table; the replacement is inserted there once the old
                                // table is gone.
                                var oStart = oTable.Cells[1, 1].Start;
                                var oBeginPos = oStart - 1;
                                // Placing the caret inside the target table is what makes the
                                // following Tables.Remove() act on this table.
                                SetInputPosition(formattedText, oStart + 1);

                                formattedText.Tables.Remove();
                                //  如果书签前只有一个换行符，且书签后面没换行符，那么是不会删除换行符的
                                formattedText.Selection = new Selection(formattedText.Selection.Start - 1, 1);
                                // The character just before the removed table is selected; if it
                                // is a line break, it is written back over itself.
                                if (formattedText.Selection.Text == Environment.NewLine)
                                {
                                    formattedText.Selection.Text = Environment.NewLine;
                                }

                                // SetInputPosition may pad with spaces on page 1, so the caret is
                                // set through it instead of directly.
                                SetInputPosition(formattedText, oBeginPos);

                                // Loading into the selection inserts the template table at the
                                // caret, using the same field settings as the template load.
                                formattedText.Selection.Load(oBytes, BinaryStreamType.WordprocessingML, oTemplateLoadSettings);
                            }
                        }
                        else if (System.IO.File.Exists(item.Value))
                        {
                            // The bookmark list is a snapshot taken before any edits, and the loop
                            // runs only for files that exist on disk.
                            var oTargetDocumentTargets = GetWordDocumentTargets(formattedText).ToList();
                            // Every begin bookmark is recorded once it has been handled, so each
                            // matching bookmark is processed at most once and the while loop
                            // always ends.
                            var beginBookmarkTemps = new List<DocumentTarget>(); // 防止死循环占满内存
                            while (oTargetDocumentTargets.Any(target => !beginBookmarkTemps.Contains(target) && target.Name.Equals(item.Key)))
                            {
                                // With isBookmarBeginWithoutStart, any unhandled bookmark whose
                                // name contains the key can be chosen as the begin; otherwise the
                                // name must equal the key. The loop condition itself always tests
                                // for an exact match.
                                var beginBookmark = isBookmarBeginWithoutStart ? oTargetDocumentTargets.FirstOrDefault(target => !beginBookmarkTemps.Contains(target) && target.Name.Contains(item.Key)) : oTargetDocumentTargets.FirstOrDefault(target => !beginBookmarkTemps.Contains(target) && target.Name.Equals(item.Key));
                                DocumentTarget endBookmark = null;
                                if (beginBookmark != null)
                                {
                                    beginBookmarkTemps.Add(beginBookmark);
                                    // The end bookmark is the first bookmark in the snapshot that
                                    // starts after the begin, not necessarily one with a matching
                                    // name.
                                    endBookmark = oTargetDocumentTargets.FirstOrDefault(target => target.Start > beginBookmark.Start);
                                }

                                if (beginBookmark != null && endBookmark != null)
                                {
                                    // Selects the content between the two bookmarks, leaving out
                                    // the character just before the end bookmark, and clears
                                    // special objects from it.
                                    SetSelection(formattedText, (int)beginBookmark.Start, (int)endBookmark.Start - (int)beginBookmark.Start - 1);
                                    RemoveSpecialObjectInSelection(formattedText, true);

                                    //  解决换行符导致域放到下一行的情况，异常时的换行不能乱插入，否则会导致页码错位
                                    SetSelection(formattedText, (int)beginBookmark.Start, (int)endBookmark.Start - (int)beginBookmark.Start - 2);

                                    // The template is reloaded for every bookmark pair, so each
                                    // pair starts from the unmodified template file.
                                    tempTextControl.Clear();
                                    tempTextControl.Load(item.Value, StreamType.WordprocessingML, oTemplateLoadSettings);

                                    #region 处理特殊命名书签

                                    // When the template has the same bookmarks as the target, the
                                    // temporary document is cut down to just the content between
                                    // the template's own matching begin and end bookmarks.
                                    if (isSameBookmarkWithTarget)
                                    {
                                        //  处理start和end命名冲突的情况（resources_start、resources_end）
                                        var oTmpDocumentTargets = GetWordDocumentTargets(tempTextControl).ToList();
                                        var targetBeginBookmarkTemps = new List<DocumentTarget>();
                                        while (oTmpDocumentTargets.Any(target => !targetBeginBookmarkTemps.Contains(target) && target.Name.Equals(item.Key)))
                                        {
                                            var targetBeginBookmark = isBookmarBeginWithoutStart ? oTmpDocumentTargets.FirstOrDefault(target => !targetBeginBookmarkTemps.Contains(target) && target.Name.Contains(item.Key)) : oTmpDocumentTargets.FirstOrDefault(target => !targetBeginBookmarkTemps.Contains(target) && target.Name.Equals(item.Key));
                                            DocumentTarget targetEndBookmark = null;
                                            if (targetBeginBookmark != null)
                                            {
                                                targetBeginBookmarkTemps.Add(targetBeginBookmark);
                                                targetEndBookmark = oTmpDocumentTargets.FirstOrDefault(target => target.Start > targetBeginBookmark.Start);
                                            }

                                            if (targetBeginBookmark != null && targetEndBookmark != null)
                                            {
                                                SetSelection(tempTextControl, (int)targetBeginBookmark.Start, (int)targetEndBookmark.Start - (int)targetBeginBookmark.Start - 1);
                                                // The cut-down range is saved and loaded back as the
                                                // whole temporary document; this reload does not
                                                // pass oTemplateLoadSettings.
                                                tempTextControl.Selection.Save(out byte[] oSelectionBytes, BinaryStreamType.WordprocessingML);
                                                tempTextControl.Clear();
                                                tempTextControl.Load(oSelectionBytes, BinaryStreamType.WordprocessingML);
                                            }
                                        }
                                    }

                                    #endregion 处理特殊命名书签

                                    //  先操作域，因为切换书签的过程会导致域的start错乱
                                    if (wordTextFieldValues != null && wordTextFieldValues.Count > 0)
                                    {
                                        // Field values are written into the temporary copy before
                                        // it is inserted, so positions in the target are not
                                        // involved.
                                        UpdateField(tempTextControl, validateInfos, wordTextFieldValues, wordCheckBoxValues, wordTextFieldEmptyValues, diabledWordFields, syncCanEditWordFieldDict);
                                    }

                                    //  先操作表格，因为切换书签的过程会导致域的start错乱
                                    if (wordDataTables != null && wordDataTables.Count > 0)
                                    {
                                        // A false result from UpdateTable throws, which skips the
                                        // restoring steps at the end of this method.
                                        var oResult = UpdateTable(tempTextControl, wordDataTables);
                                        if (!oResult)
                                        {
                                            throw new Exception("加载Word表格的结果返回失败");
                                        }
                                    }

                                    // oStart tracks the insertion point one character after the
                                    // begin bookmark and moves forward with every character or
                                    // break inserted below.
                                    var oStart = (int)beginBookmark.Start + 1;
                                    #region 样式过滤
                                    var oTmpSections = tempTextControl.Sections;
                                    //  取到临时文档的分节之后删除多余数据
                                    tempTextControl.Save(out byte[] oBytes, BinaryStreamType.WordprocessingML);
                                    // The font, size, weight and paragraph format of the
                                    // template's first paragraph are recorded so they can be
                                    // applied to the first inserted paragraph.
                                    var oFirstTempParagraph = tempTextControl.Paragraphs.GetItem(0);
                                    CusParagraphFormat oFirstCusParagraphFormat = null;
                                    if (oFirstTempParagraph != null)
                                    {
                                        oFirstTempParagraph.Select();
                                        oFirstCusParagraphFormat = new CusParagraphFormat()
                                        {
                                            FontName = tempTextControl.Selection.FontName,
                                            FontSize = tempTextControl.Selection.FontSize,
                                            Bold = tempTextControl.Selection.Bold,
                                            ParagraphFormat = CopyParagraphFormat(oFirstTempParagraph)
                                        };

                                    }

                                    // Indexing the pages collection with the page count gives the
                                    // last page, and the paragraph at its last character is the
                                    // template's final paragraph.
                                    var oTmpLastPage = tempTextControl.GetPages()[tempTextControl.Pages];
                                    var oTmpLastParagraph = tempTextControl.Paragraphs.GetItem((int)oTmpLastPage.Start + (int)oTmpLastPage.Length - 1);
                                    CusParagraphFormat oLastCusParagraphFormat = null;
                                    if (oTmpLastParagraph != null)
                                    {
                                        oTmpLastParagraph.Select();
                                        oLastCusParagraphFormat = new CusParagraphFormat()
                                        {
                                            FontName = tempTextControl.Selection.FontName,
                                            FontSize = tempTextControl.Selection.FontSize,
                                            Bold = tempTextControl.Selection.Bold,
                                            ParagraphFormat = CopyParagraphFormat(oTmpLastParagraph)
                                        };
                                    }
                                    #endregion

                                    #region 设置标题样式

                                    //  解决换行符导致域放到下一行的情况，切换时插入行必须使用的样式，这一步必须先于插入动态碎片
                                    if (isNewPage)
                                    {
                                        // Font sizes are set in twentieths of a point, so 210 is
                                        // 10.5 pt; the line break inserted here takes on this
                                        // font.
                                        formattedText.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                                        formattedText.Selection.FontSize = 210;
                                        formattedText.Selection.Bold = false;
                                        formattedText.Selection.Text = "" + Environment.NewLine + "";//  新增换行让光标换到下一行，避免插入的碎片吃掉自动编号
                                        // The caret goes back to oStart so the section break is
                                        // inserted at the new line.
                                        SetInputPosition(formattedText, oStart);

                                        if (formattedText is ServerTextControl)
                                        {
                                            ((ServerTextControl)formattedText).Sections.Add(SectionBreakKind.BeginAtNewLine);
                                            // The section break occupies one character, so oStart
                                            // moves past it.
                                            oStart += 1;
                                        }
                                        else
                                        {
                                            ((TextControl)formattedText).Sections.Add(SectionBreakKind.BeginAtNewLine);
                                            // Same one-character shift for the TextControl branch.
                                            oStart += 1;
                                        }
                                    }

                                    // With titleConfig, a read-only title field is inserted on its
                                    // own line and followed by its own section.
                                    if (titleConfig != null)
                                    {
                                        formattedText.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                                        formattedText.Selection.FontSize = 210;
                                        formattedText.Selection.Bold = false;
                                        formattedText.Selection.Text = "";
                                        SetInputPosition(formattedText, oStart);
                                        // An empty line is created at oStart, and the title field
                                        // is placed on it after oStart moves forward one
                                        // character.
                                        formattedText.Selection.Text = Environment.NewLine;
                                        SetInputPosition(formattedText, oStart);
                                        oStart += 1;

                                        // The field is given the title's Name as its text and its
                                        // BookMark as its only parameter; Editable false keeps
                                        // users from typing into it.
                                        var oTitleField = new ApplicationField(ApplicationFieldFormat.FFE_ACROBAT, Common.Entities.Constants.WORD_FIELD_SHUOMINGZI, titleConfig.Name, new string[] { titleConfig.BookMark })
                                        {
                                            Editable = false,
                                            DoubledInputPosition = true,
                                        };
                                        SetInputPosition(formattedText, oStart);
                                        formattedText.TextFields.Add(oTitleField);

                                        formattedText.Selection.Text = "";
                                        // oStart jumps to the end of the field, and each following
                                        // line break, empty write and section break moves it
                                        // forward by one.
                                        oStart = oTitleField.Start + oTitleField.Length;
                                        SetInputPosition(formattedText, oStart);
                                        formattedText.Selection.Text = Environment.NewLine;
                                        oStart += 1;
                                        SetInputPosition(formattedText, oStart);
                                        formattedText.Selection.Text = "";
                                        oStart += 1;
                                        SetInputPosition(formattedText, oStart);

                                        if (formattedText is ServerTextControl)
                                        {
                                            ((ServerTextControl)formattedText).Sections.Add(SectionBreakKind.BeginAtNewLine);
                                            oStart += 1;
                                        }
                                        else
                                        {
                                            ((TextControl)formattedText).Sections.Add(SectionBreakKind.BeginAtNewLine);
                                            oStart += 1;
                                        }

                                        //  设置标题域的学科
                                        formattedText.Selection = new Selection(oTitleField.Start - 1, oTitleField.Length + 1);
                                        formattedText.Selection.FontSize = 22 * 20;
                                        formattedText.Selection.Bold = true;
                                        formattedText.Selection.ParagraphFormat.Alignment = HorizontalAlignment.Center;
                                        formattedText.Selection.ParagraphFormat.HangingIndent = 0;
                                        formattedText.Selection.ParagraphFormat.LeftIndent = 0;

                                        SetInputPosition(formattedText, oStart);
                                    }

                                    #endregion

                                    // The section number is read at the caret before insertion;
                                    // the template's sections are mapped onto the sections from
                                    // this number onward.
                                    var oCurrentSection = GetCurrentSection(formattedText).Number;
                                    var oCurrentFontSize = formattedText.Selection.FontSize;
                                    // The start position is recorded before loading, because the
                                    // first inserted paragraph is found again by looking up this
                                    // position.
                                    var oTmpOldStart = formattedText.Selection.Start;
                                    formattedText.Selection.Load(oBytes, BinaryStreamType.WordprocessingML, oTemplateLoadSettings);
                                    // Loading the fragment can reformat its first paragraph, so
                                    // the template's recorded first-paragraph format is applied to
                                    // it here.
                                    formattedText.Paragraphs.GetItem(oTmpOldStart).Select();
                                    if (oFirstCusParagraphFormat != null)
                                    {
                                        formattedText.Selection.FontName = oFirstCusParagraphFormat.FontName;
                                        formattedText.Selection.FontSize = oFirstCusParagraphFormat.FontSize;
                                        formattedText.Selection.Bold = oFirstCusParagraphFormat.Bold;
                                        formattedText.Selection.ParagraphFormat = oFirstCusParagraphFormat.ParagraphFormat;
                                    }

                                    if (oLastCusParagraphFormat != null)
                                    {
                                        // The paragraph two characters before the end bookmark
                                        // counts as the last inserted paragraph and receives the
                                        // template's last-paragraph format.
                                        formattedText.Paragraphs.GetItem((int)endBookmark.Start - 2).Select();
                                        formattedText.Selection.FontName = oLastCusParagraphFormat.FontName;
                                        formattedText.Selection.FontSize = oLastCusParagraphFormat.FontSize;
                                        formattedText.Selection.Bold = oLastCusParagraphFormat.Bold;
                                        formattedText.Selection.ParagraphFormat = oLastCusParagraphFormat.ParagraphFormat;
                                    }

                                    //  设置节样式，这一步必须在之后，因为会导致start变化的操作需要放到前面完成
                                    var oTargetSection = GetSections(formattedText);
                                    // Page margins are copied section by section. For example, if
                                    // the current section is 3 and the template has 2 sections,
                                    // template sections 1 and 2 give their margins to target
                                    // sections 3 and 4; target section numbers that do not exist
                                    // are skipped.
                                    for (int i = 1; i <= oTmpSections.Count; i++)
                                    {
                                        var newNumber = oCurrentSection + i - 1;
                                        var currentTargetSection = oTargetSection.FirstOrDefault(section => section.Number == newNumber);
                                        if (currentTargetSection != null)
                                        {
                                            var currentTmpSection = oTmpSections[i];
                                            var currentTargetPageMargin = currentTmpSection.Format.PageMargins;
                                            // A new PageMargins object is built from the four
                                            // template values, and that new object is assigned to
                                            // the target section.
                                            PageMargins pm = new PageMargins(currentTargetPageMargin.Left, currentTargetPageMargin.Top, currentTargetPageMargin.Right, currentTargetPageMargin.Bottom);
                                            currentTargetSection.Format.PageMargins = pm;
                                        }
                                    }

                                    SetSelection(formattedText, (int)beginBookmark.Start, (int)endBookmark.Start - (int)beginBookmark.Start - 1, false);
                                    // Every PAGE field in the whole document, not only those in
                                    // this range, gets the check font.
                                    foreach (var field in formattedText.ApplicationFields.Cast<ApplicationField>().Where(apf => apf.TypeName.Equals("PAGE", StringComparison.OrdinalIgnoreCase)))
                                    {
                                        SetSelection(formattedText, (int)field.Start - 1, field.Length);
                                        formattedText.Selection.FontName = FileVerification.Common.Entities.Constants.WORD_CHECK_FONTNAME;
                                    }

                                    //  初始化一个无碎片数据，处理最后一个碎片后的样式
                                    formattedText.Selection.Length = 0;
                                }
                            }
                        }
                    }
                }

                // The saved edit mode is only written back if the loop finished without throwing.
                if (formattedText is TextControl)
                {
                    var tc = (TextControl)formattedText;
                    tc.EditMode = editMode;
                }

                // The caller's original selection object, collapsed to length 0 at the start, is
                // put back as the document's selection.
                formattedText.Selection = oSelect;
            }
        }

        #endregion public methods
    }
}
