/*
 * Writes table content into Word documents in two ways. One way updates cells of an existing TX
 * Text Control table in place from Cell models, setting text, boldness, font, alignment and
 * borders. The other builds a whole new table with Aspose.Words inside the shared _wordDocument
 * and returns that document as .doc bytes. CreateTable first works out one width per column, then
 * writes an optional subtitle row and then every data row, placing the bookmark in the first cell.
 * It then removes rows recorded during image replacement before saving. UpdateField walks the
 * hidden text box fields and passes each one to ReplaceTableField.
 */
using Aspose.Words;
using Aspose.Words.Replacing;
using Aspose.Words.Tables;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using TXTextControl;
using Cell = FileVerification.Model.Cell;
using Image = System.Drawing.Image;

namespace FileVerification.WPFBase.Word
{
    public partial class WordOperate : IWordOperate
    {
        /// <summary>
        /// Forwards its arguments unchanged to SetWordTableContent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ApplyTableCellContent(Cell cell, TXTextControl.Table table, IFormattedText textControl)
        {
            SetWordTableContent(cell, table, textControl);
        }

        /// <summary>
        /// Cell indexes are passed straight to table.Cells.GetItem, so RowIndex and ColIndex must
        /// use the same numbering the TX table uses. A cell whose text already equals OriginalValue
        /// is left completely untouched, including its styling.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetWordTableContent(Cell cell, TXTextControl.Table table, IFormattedText textControl1)
        {
            var tableCell = table.Cells.GetItem(cell.RowIndex, cell.ColIndex);
            if (tableCell.Text == cell.OriginalValue)
                return;

            // Top is applied only when the style asks for top and the cell is not already top. In
            // every other case the cell is set to Center, unless it is already Center.
            if (tableCell.CellFormat.VerticalAlignment != TXTextControl.VerticalAlignment.Top &&
                cell.Style != null && cell.Style.VerticalAlignment == WdVerticalAlignment.wdAlignVerticalTop)
            {
                tableCell.CellFormat.VerticalAlignment = TXTextControl.VerticalAlignment.Top;
            }
            else if (tableCell.CellFormat.VerticalAlignment != TXTextControl.VerticalAlignment.Center)
            {
                tableCell.CellFormat.VerticalAlignment = TXTextControl.VerticalAlignment.Center;
            }

            // HasBorder is nullable, so only an explicit false hides the borders. A null style or
            // a null HasBorder keeps the current border colours.
            if (cell.Style != null && null != cell.Style.HasBorder && cell.Style.HasBorder == false)
            {
                tableCell.CellFormat.TopBorderColor = System.Drawing.Color.Transparent;
                tableCell.CellFormat.LeftBorderColor = System.Drawing.Color.Transparent;
                tableCell.CellFormat.RightBorderColor = System.Drawing.Color.Transparent;
                tableCell.CellFormat.BottomBorderColor = System.Drawing.Color.Transparent;
            }

            // The text must be written before Select so that the selection covers the new content.
            // The bold, font and alignment settings below then act on that selection.
            tableCell.Text = cell.OriginalValue;
            tableCell.Select();
            // IsBlod is nullable. Both a null value and a missing style give non-bold text.
            textControl1.Selection.Bold = cell.Style != null ? cell.Style.IsBlod.GetValueOrDefault() : false;

            // Text that contains either check-box marker constant keeps its current font. All
            // other text is switched to 宋体, and the font is only written when it differs.
            if (!string.IsNullOrEmpty(cell.OriginalValue) && (cell.OriginalValue.Contains(Constants.WORD_CHECK) || cell.OriginalValue.Contains(Constants.WORD_UNCHECK)))//填充、打印时候不修改复选框字体
            {
                // The check-box glyphs keep the font they were written in.
            }
            else if (textControl1.Selection.FontName != "宋体")
            {
                textControl1.Selection.FontName = "宋体";
            }

            // A missing style leaves paragraph alignment as it is. Any style alignment other than
            // center or right, including an unset one, gives left.
            if (cell.Style != null)
            {
                if (cell.Style.HorizontalAlignment == WdHorizontalAlignment.wdAlignHorizontalCenter)
                {
                    if (textControl1.Selection.ParagraphFormat.Alignment != HorizontalAlignment.Center)
                    {
                        textControl1.Selection.ParagraphFormat.Alignment = HorizontalAlignment.Center;
                    }
                }
                else if (cell.Style.HorizontalAlignment == WdHorizontalAlignment.wdAlignHorizontalRight)
                {
                    if (textControl1.Selection.ParagraphFormat.Alignment != HorizontalAlignment.Right)
                    {
                        textControl1.Selection.ParagraphFormat.Alignment = HorizontalAlignment.Right;
                    }
                }
                else if (textControl1.Selection.ParagraphFormat.Alignment != HorizontalAlignment.Left)
                {
                    textControl1.Selection.ParagraphFormat.Alignment = HorizontalAlignment.Left;
                }
            }

            // Collapses the selection so that the formatting changes above do not carry over to
            // whatever is typed or selected next.
            textControl1.Selection.Length = 0;
        }

        /// <summary>
        /// 创建表格
        /// </summary>
        /// <param name="bookMarkName">内容插入位置</param>
        /// <param name="tableMaxWidth">word表格最大宽度</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] CreateTable(WordDataTable dataTable, string bookMarkName, double tableMaxWidth = 0)
        {
            // A width of 0 means the caller gave no width, so a default is chosen from orientation
            // and column count. A landscape table whose first row has more than 15 cells gets 700,
            // other landscape tables get 680.8, and portrait tables get 481.6.
            if (tableMaxWidth == 0)
            {
                if (dataTable.IsLandscape)
                {
                    if (dataTable.Rows.Count > 0 && dataTable.Rows[0].Cells.Count > 15)
                    {
                        tableMaxWidth = 700;
                    }
                    else
                    {
                        tableMaxWidth = 680.8;
                    }
                }
                else
                {
                    tableMaxWidth = 481.6;
                }
            }
            // _wordDocument is shared across calls, so its sections are cleared first. Nothing
            // from an earlier table survives into this one.
            _wordDocument.Sections.Clear();
            DocumentBuilder builder = new DocumentBuilder(_wordDocument);
            builder.ParagraphFormat.Style.Font.Name = "宋体";
            builder.ParagraphFormat.Style.Font.Size = 10.5;
            builder.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
            builder.ParagraphFormat.LineSpacing = 18;
            // Every cell and row added below belongs to this single table until EndTable is
            // called.
            builder.StartTable();
            //空白模板中，如果row只有一行且内容为空，导出或打印异常，此处特殊处理
            var rowCount = dataTable.Rows.Count;
            if (rowCount == 1 && !dataTable.IsHideHeader && !dataTable.IsNotFillEmptyRows)
            {
                // The extra rows 2 to 4 have no Cell entries, so each of their columns goes
                // through the empty-cell branch further down.
                rowCount = 4;
            }
            // Guards the column loops against a CellCount of 0, which gives one column.
            var cellCount = (dataTable.CellCount == 0 ? 1 : dataTable.CellCount);

            var columnWidthDict = new Dictionary<int, double>();
            var allCellList = dataTable.Rows.SelectMany(r => r.Cells).ToList();
            // Only the first row flagged IsTitleRow is used. Its cells set the column widths and
            // are written in bold.
            var titleRow = dataTable.Rows.FirstOrDefault(c => c.IsTitleRow);
            //列数一定且为窗体式插表时使用
            var fullFormRows = new List<Cell>();
            if (titleRow != null)
            {
                // Column indexes are one-based. A column with no cell in the title row gets no
                // entry in fullFormRows.
                for (int j = 1; j <= cellCount; j++)
                {
                    var c = titleRow.Cells.FirstOrDefault(x => x.ColIndex == j);
                    if (c != null)
                    {
                        fullFormRows.Add(c);
                    }
                }
            }
            else
            {//获取第一行不为空的单元格
                for (int j = 1; j <= cellCount; j++)
                {
                    // Without a title row, each column takes its topmost existing cell from any
                    // row as the cell that decides its width.
                    var c = allCellList.Where(x => x.ColIndex == j).OrderBy(x => x.RowIndex).FirstOrDefault();
                    if (c != null)
                    {
                        fullFormRows.Add(c);
                    }
                }
            }
            //计算列宽
            for (int j = 1; j <= cellCount; j++)
            {
                var cell = fullFormRows.FirstOrDefault(c => c.ColIndex == j);
                if (cell != null)
                {
                    if (cell.Style != null && null != cell.Style.Width && cell.Style.Width > 0)
                    {
                        // The sum covers the style widths of all representative cells, and null
                        // widths add nothing. Example: style widths 1, 2 and 1 with tableMaxWidth
                        // 481.6 give sumWidth 4. The middle column then gets Math.Round(240.8, 2)
                        // - 0.01, which is 240.79.
                        double sumWidth = fullFormRows.Sum(c => c.Style?.Width).Value;
                        builder.CellFormat.Width = Math.Round(tableMaxWidth * cell.Style.Width.Value / (double)sumWidth, 2) - 0.01;
                    }
                    else
                    {
                        // A column without a positive style width gets an equal share. Example:
                        // 481.6 / 3 rounds to 160.53, and subtracting 0.01 gives 160.52.
                        builder.CellFormat.Width = Math.Round(tableMaxWidth / (double)cellCount, 2) - 0.01;
                    }
                    columnWidthDict.Add(j, builder.CellFormat.Width);
                }
                else
                {
                    // A column with no representative cell gets a width computed in inches and
                    // then converted to points.
                    builder.CellFormat.Width = ConvertUtil.InchToPoint(6.69 / ((double)cellCount - 1));
                    columnWidthDict.Add(j, builder.CellFormat.Width);
                }
            }
            var defaultWidth = columnWidthDict.Values.Sum();
            // When the widths add up to more than the maximum, each column is scaled by
            // tableMaxWidth / defaultWidth. The result is rounded to a whole number and 0.01 is
            // subtracted. Math.Round with no digit count rounds half to even.
            if (defaultWidth > tableMaxWidth)
            {
                for (int j = 0; j < columnWidthDict.Count; j++)
                {
                    var item = columnWidthDict.ElementAt(j);
                    // Handles a first column that alone fills the whole maximum. It takes whatever
                    // width the other columns leave, using their unscaled widths. Example: widths
                    // 481.6 and 100 give the first column 381.6, which brings the total to 481.6,
                    // so the loop stops.
                    if (j == 0 && columnWidthDict[item.Key] == tableMaxWidth)
                    {
                        var width = columnWidthDict[item.Key];
                        columnWidthDict[item.Key] = tableMaxWidth - columnWidthDict.Where(k => k.Key > item.Key).Sum(k => k.Value);
                        if (columnWidthDict[item.Key] < 10)//第一个单元格最小值10
                        {
                            // When the remainder is under 10, the first column falls back to the
                            // same proportional scaling that every other column gets.
                            columnWidthDict[item.Key] = Math.Round(width * tableMaxWidth / defaultWidth) - 0.01;
                        }
                        if (columnWidthDict.Values.Sum() <= tableMaxWidth)
                        {
                            break;
                        }
                        continue;
                    }
                    columnWidthDict[item.Key] = Math.Round(columnWidthDict[item.Key] * tableMaxWidth / defaultWidth) - 0.01;
                }
            }
            else if (defaultWidth < (tableMaxWidth - 50))
            {
                for (int j = 0; j < columnWidthDict.Count; j++)
                {
                    var item = columnWidthDict.ElementAt(j);
                    columnWidthDict[item.Key] = Math.Round(columnWidthDict[item.Key] * tableMaxWidth / defaultWidth) - 0.01;
                }
            }
            // A non-empty subtitle adds a row before the data rows. That row has one cell per
            // column, and only the first cell holds the subtitle.
            var hasChildTitle = !string.IsNullOrEmpty(dataTable.TableChildTitle);
            if (hasChildTitle)
            {
                for (int j = 1; j <= cellCount; j++)
                {
                    var cell = builder.InsertCell();
                    if (j == 1)
                    {
                        // The bookmark is placed in the subtitle's first cell, so the data rows
                        // below do not place it again.
                        builder.StartBookmark(bookMarkName);
                        builder.EndBookmark(bookMarkName);

                        // The subtitle is written as a separate run with its own font, size 14,
                        // bold and centred, rather than through the builder's current formatting.
                        var run = new Run(_wordDocument, AsposeNewLineFormat(dataTable.TableChildTitle));
                        run.Font.Name = "宋体";
                        run.Font.Size = 14;
                        run.Font.Bold = true;
                        cell.FirstParagraph.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                        cell.FirstParagraph.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                        cell.FirstParagraph.ParagraphFormat.LineSpacing = 18;
                        cell.FirstParagraph.AppendChild(run);
                    }

                    cell.CellFormat.Width = columnWidthDict[j];
                    cell.CellFormat.Shading.BackgroundPatternColor = Color.White;
                    cell.CellFormat.TopPadding = 5.6;
                    cell.CellFormat.BottomPadding = 2.8;
                    cell.CellFormat.VerticalAlignment = CellVerticalAlignment.Top;
                }
                builder.EndRow();
            }
            // Collects zero-based row indexes to delete once the table is finished.
            var handledRows = new List<int>();

            for (int i = 1; i <= rowCount; i++)
            {
                for (int j = 1; j <= cellCount; j++)
                {
                    // Each position is looked up in the flat cell list. When several cells share
                    // the same row and column, the first one wins, and positions with no cell
                    // still get a blank cell so that every row keeps cellCount cells.
                    var cell = allCellList.FirstOrDefault(c => c.RowIndex == i && c.ColIndex == j);
                    if (cell != null)
                    {
                        var c = builder.InsertCell();
                        builder.CellFormat.Width = columnWidthDict[j];
                        builder.CellFormat.Shading.BackgroundPatternColor = Color.White;
                        builder.CellFormat.TopPadding = 5.6;
                        builder.CellFormat.BottomPadding = 2.8;

                        builder.ParagraphFormat.ClearFormatting(); //切换row时恢复保存的样式，判重无此样式时生成的word带回状态所有会被还原
                        // Font size and boldness are reset for every cell so that a bold cell does
                        // not carry bold into the next cell.
                        builder.ParagraphFormat.Style.Font.Size = 10.5;
                        builder.ParagraphFormat.Style.Font.Bold = false;
                        builder.Font.Bold = false;

                        if (cell.Style != null)
                        {
                            if (cell.Style.IsBlod == true)
                            {
                                builder.ParagraphFormat.Style.Font.Bold = true;
                                builder.Font.Bold = true;
                            }
                            if (cell.Style.HorizontalAlignment == WdHorizontalAlignment.wdAlignHorizontalCenter)
                            {
                                builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                            }
                            else if (cell.Style.HorizontalAlignment == WdHorizontalAlignment.wdAlignHorizontalRight)
                            {
                                builder.ParagraphFormat.Alignment = ParagraphAlignment.Right;
                            }
                            else
                            {
                                builder.ParagraphFormat.Alignment = ParagraphAlignment.Left;
                            }
                            if (cell.Style.VerticalAlignment == WdVerticalAlignment.wdAlignVerticalCenter)
                            {
                                builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
                            }
                            else if (cell.Style.VerticalAlignment == WdVerticalAlignment.wdAlignVerticalBottom)
                            {
                                builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Bottom;
                            }
                            else
                            {
                                builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Top;
                            }
                            // A borderless cell gets white borders. Its top border turns black
                            // again from row 2 onwards, unless the first cell in the list for this
                            // column is also explicitly borderless.
                            if (cell.Style.HasBorder == false)
                            {
                                builder.CellFormat.Borders.Color = Color.White;
                                var firstCell = allCellList.FirstOrDefault(x => x.ColIndex == j);
                                if (!(null != firstCell && null != firstCell.Style?.HasBorder && firstCell.Style.HasBorder == false) && cell.RowIndex > 1)
                                {
                                    builder.CellFormat.Borders.Top.Color = Color.Black;
                                }
                            }
                            else
                            {
                                builder.CellFormat.Borders.Color = Color.Black;
                            }
                        }
                        // Without a subtitle, the bookmark goes into cell (1,1) only if that cell
                        // exists in the data. If it does not, no bookmark is placed.
                        if (!hasChildTitle && i == 1 && j == 1)
                        {
                            builder.StartBookmark(bookMarkName);
                            builder.EndBookmark(bookMarkName);
                        }
                        if (!string.IsNullOrEmpty(cell.OriginalValue))
                        {
                            var run = new Run(_wordDocument, AsposeNewLineFormat(cell.OriginalValue));
                            run.Font.Name = "宋体";
                            // Cells in the title row are always bold. Other cells are bold only
                            // when their style says so.
                            if (titleRow != null && titleRow.RowIndex == cell.RowIndex)
                            {
                                run.Font.Bold = true;//有表格标题时列标题加粗
                            }
                            else if (cell.Style != null && cell.Style.IsBlod == true)
                            {
                                run.Font.Bold = true;
                            }
                            c.FirstParagraph.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                            c.FirstParagraph.ParagraphFormat.LineSpacing = 18;
                            c.FirstParagraph.AppendChild(run);
                        }

                        if (cell.Images != null && cell.Images.Count > 0)
                        {
                            foreach (var imgPath in cell.Images)
                            {
                                // Image paths whose files do not exist are skipped without any
                                // error.
                                if (File.Exists(imgPath))
                                {
                                    var imgName = Path.GetFileName(imgPath);

                                    FindReplaceOptions findReplaceOptions = new FindReplaceOptions();
                                    ReplaceWithImageHandler faThenR = new ReplaceWithImageHandler(imgPath);
                                    findReplaceOptions.ReplacingCallback = faThenR;

                                    // First tries to replace every occurrence of the image's file
                                    // name anywhere in the document with the image itself. The
                                    // handler reports whether any replacement took place.
                                    _wordDocument.Range.Replace(imgName, "", findReplaceOptions);

                                    //通过标识的文本替换填入word文档的
                                    if (!faThenR.IsReplaced)
                                    {
                                        // No placeholder text was found, so the image is inserted
                                        // at the builder's position inside the current cell,
                                        // followed by a line break.
                                        var imgByteArray = File.ReadAllBytes(imgPath);
                                        using (MemoryStream ms = new MemoryStream(imgByteArray))
                                        {
                                            using (var image = Image.FromStream(ms))
                                            {
                                                var imgWidth = image.Width;
                                                var imgHeight = image.Height;
                                                var maxSize = imgWidth > imgHeight ? imgWidth : imgHeight;
                                                // Only JPEG files whose longer side is over 1500
                                                // pixels are shrunk, keeping their aspect ratio.
                                                // Example: a 3000 by 2000 image gives a ratio of 0.5
                                                // and is compressed to 1500 by 1000. Other images
                                                // are inserted as they are.
                                                if (maxSize > 1500 && (imgPath.ToLower().EndsWith(".jpg") || imgPath.ToLower().EndsWith(".jpeg")))
                                                {
                                                    var ratio = (decimal)1500 / maxSize;
                                                    builder.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                                                    builder.ParagraphFormat.LineSpacing = 12;
                                                    var compressImage = Helper.CompressImage(imgByteArray, 90, 256000, (int)((decimal)imgWidth * ratio), (int)((decimal)imgHeight * ratio));
                                                    builder.InsertImage(compressImage);
                                                    builder.InsertBreak(BreakType.LineBreak);
                                                }
                                                else
                                                {
                                                    builder.ParagraphFormat.LineSpacingRule = LineSpacingRule.Multiple;
                                                    builder.ParagraphFormat.LineSpacing = 12;
                                                    builder.InsertImage(imgByteArray);
                                                    builder.InsertBreak(BreakType.LineBreak);
                                                }
                                                image.Dispose();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // RowIndex is one-based, so subtracting 1 gives the
                                        // zero-based row index that DeleteRow expects. Each row is
                                        // recorded once, however many images in it were replaced.
                                        if (!handledRows.Contains(cell.RowIndex - 1))
                                        {
                                            handledRows.Add(cell.RowIndex - 1);//替换图片标识文本后需要删除一行，否则会出现空行
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        builder.InsertCell();
                        //Aspose word需要在builder.CellFormat之后再配置cell样式
                        builder.CellFormat.Width = columnWidthDict[j];
                        builder.ParagraphFormat.Style.Font.Size = 10.5;
                        builder.ParagraphFormat.Style.Font.Bold = false;
                        builder.CellFormat.Shading.BackgroundPatternColor = Color.White;
                        builder.CellFormat.TopPadding = 5.6;
                        builder.CellFormat.BottomPadding = 2.8;
                        builder.ParagraphFormat.Alignment = ParagraphAlignment.Left;
                        builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
                    }
                }
                // Turns off HeadingFormat so that no data row repeats as a header row on later
                // pages.
                builder.RowFormat.HeadingFormat = false;
                builder.EndRow();
            }
            builder.EndTable();
            //删除替换图片标识文本之后的空行
            if (handledRows.Count > 0)
            {
                // Indexes were added in ascending row order, so deleting from the end keeps the
                // indexes of the rows still to be deleted valid. All deletions act on the first
                // table in the document.
                for (int i = handledRows.Count - 1; i >= 0; i--)
                {
                    builder.DeleteRow(0, handledRows[i]);
                }
            }
            using (var ms = new MemoryStream())
            {
                // The whole shared document, which holds just this table after the earlier clear,
                // is saved in the binary .doc format, and its bytes are returned.
                _wordDocument.Save(ms, SaveFormat.Doc);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// 更新表单域
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool UpdateField(IFormattedText document, IList<ValidateInfo> validateInfos, ConcurrentDictionary<string, string> wordTextFieldValues, ConcurrentDictionary<string, string> wordCheckBoxValues, ConcurrentDictionary<string, string> wordTextFieldEmptyValues, List<string> diabledWordFields, Dictionary<string, string> syncCanEditWordFieldDict)
        {
            // ToList takes a snapshot of the fields whose text contains "HiddenTextBox" before any
            // of them is passed on. Every field is handed the same dictionaries and lists, and the
            // method returns true whatever happens.
            foreach (ApplicationField item in document.ApplicationFields.Cast<ApplicationField>().Where(v => v.Text.Contains("HiddenTextBox")).ToList())
            {

                ReplaceTableField(document, item, validateInfos, wordTextFieldValues, wordCheckBoxValues, wordTextFieldEmptyValues, diabledWordFields, syncCanEditWordFieldDict);

            }
            return true;
        }
    }
}
