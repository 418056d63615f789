/*
 * Builds the template editor's outline and table data, and applies template-type styling to the
 * editor. InitData walks the flat configuration list as a tree via ParentIdx, writing for each
 * entry a heading built from a Ref field plus three fixed document targets (before-title, title
 * bookmark, after-title), then recursing for its children at the next level. When a previous
 * document and configuration are supplied, each section's body text is copied across from the old
 * document. GetTableData turns a table configuration into a WordDataTable of header and data
 * cells. SetTemplateType adds bid-template brushes and then runs SetTableBookmark, which maps each
 * document table's ID to the configured bookmark found in its first cell.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using FileVerification.Common;
using FileVerification.CustomTemplate.Common;
using FileVerification.CustomTemplate.IView;
using FileVerification.Model;
using FileVerification.WPFBase.Word;
using TXTextControl;

namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// TemplateEditView.xaml 的交互逻辑
    /// </summary>
    public partial class TemplateEditView : IView.ITemplateEditView
    {
        /// <summary>
        /// 初始化文档内容
        /// </summary>
        /// <param name="toc">目录</param>
        /// <param name="tocList">目录配置</param>
        /// <param name="parentIdx">父级索引</param>
        /// <param name="level">目录级别</param>
        /// <param name="oldToc">旧目录</param>
        /// <param name="oldTocList">旧目录配置</param>
        private void InitData(IFormattedText toc, IList<WordTemplateConfigInfo> tocList, decimal parentIdx, int level, IFormattedText oldToc = null, IList<WordTemplateConfigInfo> oldTocList = null)
        {
            // Children of one parent are emitted in Idx order; with no children the method
            // adds nothing, which ends the recursion at the leaves.
            WordTemplateConfigInfo[] childList = tocList.Where(a => a.ParentIdx == parentIdx).OrderBy(a => a.Idx).ToArray();
            // Bid templates use slightly smaller heading sizes at levels 1 and 2; a null
            // TemplateFileInfo counts as not a bid template.
            bool isBidTemplate = TemplateFileInfo?.IsBidTemplate == true;
            if (childList.Length > 0)
            {
                // Each child is written at the current input position, so siblings follow one
                // another in Idx order.
                foreach (WordTemplateConfigInfo childItem in childList)
                {
                    // Types a spacer, steps the input position back two characters and breaks the
                    // paragraph there, so the section starts on a new line before the spacer.
                    toc.Selection.Text = "　";
                    WordOperate.SetInputPosition(toc, toc.Selection.Start - 2);
                    toc.Selection.Text = "\r\n";
                    // Body formatting (size 210, regular, left-aligned) for the paragraph that
                    // will hold the before-title target.
                    toc.Selection.FontSize = 210;
                    toc.Selection.Bold = false;
                    toc.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Left;

                    // Names follow the pattern BookMark + "_beforeTitle"; the old-document copy
                    // step finds this target by that exact name.
                    DocumentTarget documentTarget = new DocumentTarget(childItem.BookMark + "_beforeTitle");
                    toc.DocumentTargets.Add(documentTarget);
                    // Marked non-deletable so that editing the section cannot remove the markers
                    // the section layout relies on.
                    documentTarget.Deleteable = false;

                    toc.Selection.Text = "　";
                    toc.Selection.Text = "\r\n";

                    // Heading size by depth: level 1 gives 320 for bid templates and 360
                    // otherwise, level 2 gives 280 or 300, and level 3 or deeper always gives 240.
                    toc.Selection.FontSize = level == 1 ? (isBidTemplate ? 320 : 360) : (level == 2 ? (isBidTemplate ? 280 : 300) : 240);
                    toc.Selection.Bold = true;
                    toc.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Center;

                    // A spacer before the field gives the style selection below a character to
                    // start on, since it begins one position before the field.
                    toc.Selection.Text = "　";
                    // The field is a read-only Word Ref field whose parameter is the entry's
                    // bookmark, so the heading text shows the entry name and points at the title
                    // bookmark added below.
                    ApplicationField tocField = new ApplicationField(ApplicationFieldFormat.MSWord, "Ref", childItem.Name, new[] { childItem.BookMark })
                    {
                        Editable = false,
                        DoubledInputPosition = true,
                    };

                    toc.TextFields.Add(tocField);

                    // A configured title style overrides the default heading formatting; an id
                    // that matches no entry in StaticObj.TitleStyleList leaves the defaults in
                    // place.
                    if (childItem.SelectTitleStyleId != null)
                    {
                        var titleStyle = StaticObj.TitleStyleList.FirstOrDefault(a => a.TitleStyleId == childItem.SelectTitleStyleId);
                        if (titleStyle != null)
                        {
                            // Selects from one character before the field for the field's length,
                            // covering the spacer and the field text.
                            toc.Selection = new Selection(tocField.Start - 1, tocField.Length);
                            toc.Selection.FontName = titleStyle.TypeFace;
                            toc.Selection.FontSize = titleStyle.FontSize;
                            toc.Selection.Bold = titleStyle.IsFontBold;
                            toc.Selection.Italic = titleStyle.IsFontItalic;
                            if (titleStyle.TextUnderline != null)
                            {
                                // Parsing ignores case, but a value that names no
                                // FontUnderlineStyle member makes Enum.Parse throw.
                                FontUnderlineStyle fontUnderlineStyle = (FontUnderlineStyle)Enum.Parse(typeof(FontUnderlineStyle), titleStyle.TextUnderline, true);

                                toc.Selection.Underline = fontUnderlineStyle;
                            }

                            toc.Selection.Strikeout = titleStyle.IsTextStrikeout;
                            // Colours are applied only when both the font colour and the
                            // background colour are set; if either is null, neither is changed.
                            if (titleStyle.FontBackgroundColor != null && titleStyle.FontColor != null)
                            {
                                toc.Selection.ForeColor = ColorTranslator.FromHtml(titleStyle.FontColor);
                                toc.Selection.TextBackColor = ColorTranslator.FromHtml(titleStyle.FontBackgroundColor);
                            }
                        }
                    }

                    // Moves just past the field and clears the selection so the formatting set
                    // next applies only to newly typed text, not to the heading.
                    WordOperate.SetInputPosition(toc, tocField.Start + tocField.Length - 1);
                    toc.Selection.Length = 0;
                    toc.Selection.FontName = "宋体";
                    toc.Selection.Bold = false;
                    toc.Selection.Italic = false;
                    toc.Selection.Underline = FontUnderlineStyle.None;
                    toc.Selection.Strikeout = false;
                    // White text on a grey background for the spacer that follows the heading, in
                    // the 宋体 font with every style flag switched off.
                    toc.Selection.ForeColor = ColorTranslator.FromHtml("#FFFFFF");
                    toc.Selection.TextBackColor = ColorTranslator.FromHtml("#808080");
                    toc.Selection.Text = "　";

                    // The title target uses the bare bookmark name, which is the name the Ref
                    // field refers to and the name the old-document lookup matches for a first
                    // child.
                    DocumentTarget documentTargetTitle = new DocumentTarget(childItem.BookMark);
                    toc.DocumentTargets.Add(documentTargetTitle);
                    documentTargetTitle.Deleteable = false;
                    // Moves to the end of the new target so the text that follows lands after it.
                    WordOperate.SetInputPosition(toc, documentTargetTitle.Start + documentTargetTitle.Length);
                    toc.Selection.Length = 0;

                    // Resets body formatting before the two line breaks that open the section's
                    // body area.
                    toc.Selection.FontSize = 210;
                    toc.Selection.Bold = false;
                    toc.Selection.Text = "\r\n";
                    toc.Selection.ParagraphFormat.Alignment = TXTextControl.HorizontalAlignment.Left;

                    toc.Selection.Text = "\r\n";

                    toc.Selection.Text = "　";
                    toc.Selection.FontSize = 210;
                    toc.Selection.Bold = false;

                    // The after-title target marks the end of the section's own body; children are
                    // inserted relative to it below.
                    DocumentTarget documentTargetAfterTitle = new DocumentTarget(childItem.BookMark + "_afterTitle");
                    toc.DocumentTargets.Add(documentTargetAfterTitle);
                    documentTargetAfterTitle.Deleteable = false;
                    toc.Selection.Text = "　";

                    // Content is only carried over when both the old document and the old
                    // configuration list are given; otherwise the section keeps the blank layout
                    // just written.
                    if (oldToc != null && oldTocList != null)
                    {
                        // Targets are copied into a list once so the three name lookups below run
                        // over the same snapshot.
                        List<DocumentTarget> oldDocumentTargetList = oldToc.DocumentTargets.OfType<DocumentTarget>().ToList();
                        DocumentTarget oldBeforeTitlePosition = oldDocumentTargetList.FirstOrDefault(a => a.TargetName == childItem.BookMark + "_beforeTitle");
                        DocumentTarget oldAfterTitlePosition = oldDocumentTargetList.FirstOrDefault(a => a.TargetName == childItem.BookMark + "_afterTitle");

                        // If the entry had children in the old document, the old body ends at the
                        // first child's title bookmark rather than at the after-title target, so
                        // the copy takes only the parent's own text.
                        var oldFirstChild = oldTocList.Where(a => a.ParentIdx == childItem.Idx).OrderBy(a => a.Idx).FirstOrDefault();
                        if (oldFirstChild != null)
                        {
                            DocumentTarget firstChildPosition = oldDocumentTargetList.FirstOrDefault(a => a.TargetName == oldFirstChild.BookMark);
                            if (firstChildPosition != null)
                            {
                                oldAfterTitlePosition = firstChildPosition;
                            }
                        }

                        // Without a before-title target and an end target in the old document, the
                        // copy is skipped and only the rename check below runs.
                        if (oldBeforeTitlePosition != null && oldAfterTitlePosition != null)
                        {
                            // Current targets are looked up again by name, giving the same before
                            // and after positions written above for this entry.
                            DocumentTarget currentBeforeTitlePosition = toc.DocumentTargets.OfType<DocumentTarget>().FirstOrDefault(a => a.TargetName == childItem.BookMark + "_beforeTitle");
                            DocumentTarget currentFirstChildPosition = toc.DocumentTargets.OfType<DocumentTarget>().FirstOrDefault(a => a.TargetName == childItem.BookMark + "_afterTitle");
                            // The current end defaults to the after-title target and moves to the
                            // first child's bookmark only if a target with that name already
                            // exists in this document.
                            var firstChild = tocList.Where(a => a.ParentIdx == childItem.Idx).OrderBy(a => a.Idx).FirstOrDefault();
                            if (firstChild != null)
                            {
                                DocumentTarget firstChildPosition = toc.DocumentTargets.OfType<DocumentTarget>().FirstOrDefault(a => a.TargetName == firstChild.BookMark);
                                if (firstChildPosition != null)
                                {
                                    currentFirstChildPosition = firstChildPosition;
                                }
                            }

                            if (oldBeforeTitlePosition != null && oldAfterTitlePosition != null)
                            {
                                //保存前标题后标题之间的内容
                                WordOperate.SetSelection(oldToc, oldBeforeTitlePosition.Start, oldAfterTitlePosition.Start - oldBeforeTitlePosition.Start - 2, false);
                                // Serialises the old section body to bytes in TX Text Control's
                                // internal Unicode format so it can be loaded into the current
                                // document.
                                oldToc.Selection.Save(out byte[] srcBytes, BinaryStreamType.InternalUnicodeFormat);

                                // Reads the paragraph two positions before the old end marker so
                                // its indents and line spacing can be copied after the load.
                                TXTextControl.Paragraph oldTocParagraph = oldToc.Paragraphs.GetItem(oldAfterTitlePosition.Start - 2);

                                //前标题后标题之间的段落
                                WordOperate.SetSelection(toc, currentBeforeTitlePosition.Start, currentFirstChildPosition.Start - currentBeforeTitlePosition.Start - 2, false);
                                // Special objects inside the current range are removed first; the
                                // range is then selected again because removing them may change
                                // the positions.
                                WordOperate.RemoveSpecialObjectInSelection(toc, false);
                                WordOperate.SetSelection(toc, currentBeforeTitlePosition.Start, currentFirstChildPosition.Start - currentBeforeTitlePosition.Start - 2, false);
                                // Loading replaces the selected range with the old body, using
                                // this view's loadSetting.
                                toc.Selection.Load(srcBytes, BinaryStreamType.InternalUnicodeFormat, this.loadSetting);

                                // The paragraph two positions before the current end marker takes
                                // the old paragraph's left indent, hanging indent and line
                                // spacing.
                                TXTextControl.Paragraph tocParagraph = toc.Paragraphs.GetItem(currentFirstChildPosition.Start - 2);
                                tocParagraph.Format.LeftIndent = oldTocParagraph.Format.LeftIndent;
                                tocParagraph.Format.HangingIndent = oldTocParagraph.Format.HangingIndent;
                                tocParagraph.Format.LineSpacing = oldTocParagraph.Format.LineSpacing;
                                // The loaded text may replace the heading's formatting, so the
                                // title style is applied again to the field whose FieldName equals
                                // the entry's bookmark.
                                if (childItem.SelectTitleStyleId != null)
                                {
                                    var titleStyle = StaticObj.TitleStyleList.FirstOrDefault(a => a.TitleStyleId == childItem.SelectTitleStyleId);
                                    ApplicationField titleField = toc.ApplicationFields.Cast<ApplicationField>().FirstOrDefault(a => a.FieldName == childItem.BookMark);
                                    if (titleStyle != null && titleField != null)
                                    {
                                        toc.Selection = new Selection(titleField.Start - 1, titleField.Length);
                                        toc.Selection.FontName = titleStyle.TypeFace;
                                        toc.Selection.FontSize = titleStyle.FontSize;
                                        toc.Selection.Bold = titleStyle.IsFontBold;
                                        toc.Selection.Italic = titleStyle.IsFontItalic;
                                        if (titleStyle.TextUnderline != null)
                                        {
                                            FontUnderlineStyle fontUnderlineStyle = (FontUnderlineStyle)Enum.Parse(typeof(FontUnderlineStyle), titleStyle.TextUnderline, true);

                                            toc.Selection.Underline = fontUnderlineStyle;
                                        }

                                        toc.Selection.Strikeout = titleStyle.IsTextStrikeout;
                                        if (titleStyle.FontBackgroundColor != null && titleStyle.FontColor != null)
                                        {
                                            toc.Selection.ForeColor = ColorTranslator.FromHtml(titleStyle.FontColor);
                                            toc.Selection.TextBackColor = ColorTranslator.FromHtml(titleStyle.FontBackgroundColor);
                                        }
                                    }
                                }
                            }
                        }

                        //检查标题是否有改动
                        if (!string.IsNullOrEmpty(childItem.OldName) && childItem.OldName != childItem.Name)
                        {
                            // After a rename the field whose FieldName equals the bookmark gets
                            // the new name; an empty OldName or an unchanged name leaves it alone.
                            ApplicationField nameField = toc.ApplicationFields.Cast<ApplicationField>().FirstOrDefault(a => a.FieldName == childItem.BookMark);
                            if (nameField != null)
                            {
                                nameField.Text = childItem.Name;
                            }
                        }
                    }

                    // Children are written two positions before the end of the after-title target,
                    // so they land inside this section, ahead of the target.
                    WordOperate.SetInputPosition(toc, documentTargetAfterTitle.Start + documentTargetAfterTitle.Length - 2);
                    // Recursion uses this entry's Idx as the parent and one deeper level, so level
                    // 1 headings contain level 2 sections and so on.
                    this.InitData(toc, tocList, childItem.Idx, level + 1, oldToc, oldTocList);
                    // Moves back past the after-title target so the next sibling starts after this
                    // whole section, including its children.
                    WordOperate.SetInputPosition(toc, documentTargetAfterTitle.Start + documentTargetAfterTitle.Length);
                }
            }
        }

        /// <summary>
        /// 初始化表格数据
        /// </summary>
        /// <param name="item">表格配置数据</param>
        /// <returns>返回配置实体</returns>
        private WordDataTable GetTableData(ProjectTable item)
        {
            // Row and column indexes are 1-based; the header row, when shown, is row 1, so data
            // starts at row 2, or at row 1 when the header is hidden.
            WordDataTable wordTable = new WordDataTable();

            wordTable.MarkName = item.Bookmark;
            wordTable.TableName = item.Name;
            wordTable.IsHideHeader = item.IsHideHeader;

            Row rowInfo = new Row();
            Cell cell = new Cell();
            int col = 1;
            int row = 1;

            // CellCount counts every configured column, even though data rows may hold fewer
            // cells.
            wordTable.CellCount = item.TabColumns.Count;
            Dictionary<string, float> colWidthDict = new Dictionary<string, float>();
            Dictionary<string, string> colAlignDict = new Dictionary<string, string>();
            foreach (var cellInfo in item.TabColumns)
            {
                cell = new Cell();
                cell.RowIndex = row;
                cell.ColIndex = col;
                cell.OriginalValue = cellInfo.Name;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // A width that converts to 0 falls back to 100; for example an empty width gives a
                // 100-wide column if ToInt returns 0 for it.
                var width = cellInfo.Width.ToInt();
                if (width == 0)
                {
                    width = 100;
                }

                cell.Style.Width = width;
                // Both lookups are keyed by column Id, so two columns sharing an Id make
                // Dictionary.Add throw.
                colWidthDict.Add(cellInfo.Id, width);
                colAlignDict.Add(cellInfo.Id, cellInfo.WordHorizontalAlignment);
                // Header cells are always built so that widths and alignments get recorded, but
                // they are only added to the row when the header is shown.
                if (!item.IsHideHeader)
                {
                    rowInfo.Cells.Add(cell);
                }

                col++;
            }

            if (!item.IsHideHeader)
            {
                rowInfo.IsHeader = true;
                wordTable.Rows.Add(rowInfo);
                row++;
            }

            // A null or empty row list gives a table with at most the header row.
            if (item.TabRows != null && item.TabRows.Count > 0)
            {
                foreach (ProjectSpecializedRowInfo rowData in item.TabRows)
                {
                    col = 1;
                    rowInfo = new Row();

                    // Cells are placed in the order they are enumerated, not by column position; a
                    // cell whose Id matches no column is skipped and does not advance col.
                    foreach (var cellInfo in rowData.TabRows)
                    {
                        var col1 = item.TabColumns.FirstOrDefault(a => a.Id == cellInfo.Value.Id);
                        if (col1 != null)
                        {
                            cell = new Cell();
                            cell.RowIndex = row;
                            cell.ColIndex = col;
                            // The width comes from the header loop, so a data cell always takes
                            // its column's width.
                            cell.Style.Width = colWidthDict[cellInfo.Value.Id];

                            cell.OriginalValue = cellInfo.Value.Value;
                            // The checkbox type is compared case-sensitively, while the date and
                            // time types below are compared in lower case.
                            if (col1.Type == "checkbox")
                            {
                                // Only "false" in any case or "否" gives 否; any other value,
                                // including null, gives 是.
                                if (cellInfo.Value.Value != null && (cellInfo.Value.Value.ToLower() == "false" || cellInfo.Value.Value == "否"))
                                {
                                    cell.OriginalValue = YesOrNo.否.ToString();
                                }
                                else
                                {
                                    cell.OriginalValue = YesOrNo.是.ToString();
                                }
                            }
                            else if (col1.Type.ToLower() == "date1" && !string.IsNullOrEmpty(cellInfo.Value.Value) && DateTime.TryParse(cellInfo.Value.Value, out var dtValue1))
                            {
                                // date1 keeps only the date; for example "2020-01-02 13:45"
                                // becomes "2020-01-02". A value that does not parse falls through
                                // to the raw text.
                                cell.OriginalValue = dtValue1.ToString("yyyy-MM-dd");
                            }
                            else if (col1.Type.ToLower() == "date" && !string.IsNullOrEmpty(cellInfo.Value.Value) && DateTime.TryParse(cellInfo.Value.Value, out var dtValue2))
                            {
                                // date keeps date and minutes, so "2020-01-02 13:45:30" becomes
                                // "2020-01-02 13:45".
                                cell.OriginalValue = dtValue2.ToString("yyyy-MM-dd HH:mm");
                            }
                            else if (col1.Type.ToLower() == "time" && !string.IsNullOrEmpty(cellInfo.Value.Value) && DateTime.TryParse(cellInfo.Value.Value, out var dtValue3))
                            {
                                // time keeps only hours and minutes, giving "13:45" for the same
                                // input.
                                cell.OriginalValue = dtValue3.ToString("HH:mm");
                            }
                            else
                            {
                                // Any other type, or a date or time value that is empty or does
                                // not parse, keeps the stored text unchanged.
                                cell.OriginalValue = cellInfo.Value.Value;
                            }

                            // Identity columns are always centred and ignore the configured
                            // alignment.
                            if (col1.Identity)
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                // The configured label maps to left, centre or right alignment;
                                // any other value, including null, centres the cell.
                                switch (colAlignDict[col1.Id])
                                {
                                    case "左对齐":
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        break;

                                    case "居中":
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;

                                    case "右对齐":
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                        break;

                                    default:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                }
                            }

                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            rowInfo.Cells.Add(cell);
                            col++;
                        }
                    }

                    // Every configured row adds a row, even one in which no cell matched a column.
                    wordTable.Rows.Add(rowInfo);
                    row++;
                }
            }

            return wordTable;
        }

        /// <summary>
        /// 获取表格的书签名
        /// </summary>
        /// <param name="bookmarkName">书签名</param>
        /// <returns>返回书签名</returns>
        public string GetExistsTableBookmarkName(string bookmarkName)
        {
            // Existing bookmark names are read once and checked against each candidate name.
            List<TXTextControl.DocumentTarget> list = this.textControl1.TextControl.DocumentTargets.Cast<TXTextControl.DocumentTarget>().ToList();
            // A name not yet in the document is returned unchanged.
            if (list.Any(a => a.TargetName == bookmarkName))
            {
                // The first alternative adds "_2"; each later try rewrites the last character from
                // its own value plus one until no target has that name.
                string newBookmarkName = bookmarkName + "_2";
                while (list.Any(a => a.TargetName == newBookmarkName))
                {
                    newBookmarkName = newBookmarkName.Substring(0, newBookmarkName.Length - 1) + (newBookmarkName.Last().ToInt() + 1);
                }

                return newBookmarkName;
            }

            return bookmarkName;
        }

        /// <summary>
        /// 设置模板类型
        /// </summary>
        private void SetTemplateType()
        {
            // With no template info, neither the styling nor the table-bookmark mapping is set up.
            if (TemplateFileInfo != null)
            {
                if (TemplateFileInfo.IsBidTemplate)
                {
                    // Bid templates get extra line, image, glow and background resources under
                    // fixed keys for the view to use.
                    this.Resources.Add("LineColorBrush", new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#0070C0")));
                    this.Resources.Add("ImageColorBrush", new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("Blue")));
                    this.Resources.Add(
                        "HalcyonEffect",
                        new System.Windows.Media.Effects.DropShadowEffect
                        {
                            BlurRadius = 8.0,
                            Direction = 0.0,
                            Opacity = .7,
                            ShadowDepth = 0.0,
                            Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#0070C0"),
                        });
                    // Both gradient stops use the same colour at offsets 0 and 1, so the brush
                    // fills with one solid colour.
                    System.Windows.Media.LinearGradientBrush myRadialGradientBrush = new System.Windows.Media.LinearGradientBrush { GradientStops = new System.Windows.Media.GradientStopCollection() };
                    myRadialGradientBrush.GradientStops.Add(new System.Windows.Media.GradientStop { Offset = .0, Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#0070C0") });
                    myRadialGradientBrush.GradientStops.Add(new System.Windows.Media.GradientStop { Offset = 1, Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#0070C0") });
                    this.Resources.Add("BackgroundBrush", myRadialGradientBrush);
                }

                // If the document is already loaded the mapping is built at once; otherwise it is
                // deferred to the AfterLoadDocument callback, replacing any callback set before.
                if (this.textControl1.IsDocumentLoaded)
                {
                    this.SetTableBookmark();
                }
                else
                {
                    this.textControl1.AfterLoadDocument = this.SetTableBookmark;
                }
            }
        }

        /// <summary>
        /// 设置表格书签
        /// </summary>
        private void SetTableBookmark()
        {
            // The map is rebuilt from scratch on each call, so tables that are no longer in the
            // document drop out.
            this.tableIdDic.Clear();
            // This runs only from SetTemplateType after its null check, which is why
            // TemplateFileInfo is used below without one.
            if (this.textControl1.TextControl.Tables != null)
            {
                foreach (TXTextControl.Table table in this.textControl1.TextControl.Tables.OfType<TXTextControl.Table>().Where(a => a != null))
                {
                    if (table.Cells != null && table.Cells.Count > 0)
                    {
                        // Only the first cell (row 1, column 1) is searched, so a table is
                        // identified by a bookmark placed inside that cell.
                        var firstCell = table.Cells.GetItem(1, 1);
                        int beginPos = firstCell.Start;
                        int endpos = firstCell.Start + firstCell.Length;

                        // Start must lie strictly inside the cell range, so a target exactly at
                        // the cell's first position or at its end is not matched.
                        foreach (DocumentTarget bookmark in this.textControl1.TextControl.DocumentTargets.OfType<DocumentTarget>().Where(a => a.Start > beginPos && a.Start < endpos).ToList())
                        {
                            // A bookmark counts only if it names a table in the template
                            // configuration, and each table ID keeps the first such bookmark
                            // found.
                            if (TemplateFileInfo.TableList.FirstOrDefault(a => a.Bookmark == bookmark.TargetName) != null && !this.tableIdDic.ContainsKey(table.ID))
                            {
                                this.tableIdDic.Add(table.ID, bookmark.TargetName);
                            }
                        }
                    }
                }
            }
        }
    }
}
