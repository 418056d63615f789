/*
 * Fills table fields in a TX Text Control document from dictionaries of current, checkbox and
 * original values, and colours each field to show whether it has an edit entry or is under review.
 * ReplaceTableField decides the text and the background colour. It then calls SetFieldText, which
 * reformats the text through GetWordStringFormat (money, unit price, line splits, dates), writes
 * it and styles the field's range. Tables are found through a document target whose name contains
 * "voucher" or a given name, matched by position to the table's first cell. Smaller helpers give
 * the page collection, pick new table ids, add a detail table with a preset font and restore cell
 * text from a WordDataTable.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using TXTextControl;

namespace FileVerification.WPFBase.Word
{
    /// <summary>
    /// Word 相关的操作类
    /// </summary>
    public partial class WordOperate : IWordOperate
    {
        /// <summary>
        /// 替换表格域标签
        /// </summary>
        /// <param name="formattedText"></param>
        /// <param name="field"></param>
        /// <param name="validateInfos"></param>
        /// <param name="values"></param>
        /// <param name="checkboxValues"></param>
        /// <param name="originalValues"></param>
        /// <param name="reviewFields"></param>
        /// <param name="editFields"></param>
        private static void ReplaceTableField(IFormattedText formattedText, ApplicationField field, IList<ValidateInfo> validateInfos,
            ConcurrentDictionary<string, string> values, ConcurrentDictionary<string, string> checkboxValues,
            ConcurrentDictionary<string, string> originalValues, List<string> reviewFields, Dictionary<string, string> editFields)
        {
            //源文档
            string fieldCode = field.Parameters[1];
            //只要是附件类型就不进行替换
            if (field.Parameters[0] == Constants.AttachmentFileType) return;

            string wordFieldName = FormatHelper.GetSourceFieldCode(fieldCode);
            //复核
            bool isReview = reviewFields.Any(a => a == fieldCode);
            //修改
            var vaKey = editFields.Keys.FirstOrDefault(a => a == fieldCode);
            // When fieldCode is a key of editFields, vaKey equals fieldCode and isEdit is true.
            // Each branch below sets isEditTextSame to true when that edit entry differs from the
            // text it compares against. The colour then picks LightGreen over Yellow over
            // Gainsboro over None.
            bool isEdit = false;
            bool isEditTextSame = false;
            if (!string.IsNullOrEmpty(vaKey)) isEdit = true;

            // A field code named by any ValidateInfo skips the checkbox branch. It is also looked
            // up in values exactly as written, not reduced by GetSourceFieldCode.
            var validateInfo = validateInfos.Any(a => a.Field == fieldCode);

            //选项
            if (!validateInfo && fieldCode.Contains(Constants.WordCheckboxPrefix) &&
                !fieldCode.Contains(Constants.WordCheckboxControl))
            {
                //选项标签域
                if (checkboxValues.ContainsKey(fieldCode))
                {
                    // For a checkbox label field, any edit entry other than Constants.MODIFICATION
                    // makes the field LightGreen.
                    if (!string.IsNullOrEmpty(vaKey))
                        isEditTextSame = editFields[vaKey] != Constants.MODIFICATION;

                    // Example: a reviewed field whose edit entry equals MODIFICATION gets Yellow,
                    // because isEdit outranks isReview. With no edit entry it would get Gainsboro.
                    WordFieldBgColorType wordFieldBgColorType = isEditTextSame ? WordFieldBgColorType.LightGreen :
                        isEdit ? WordFieldBgColorType.Yellow :
                        isReview ? WordFieldBgColorType.Gainsboro : WordFieldBgColorType.None;
                    // Any stored checkbox value other than the two mark glyphs is written as
                    // WORD_CHECK. A box therefore stays unchecked only when its value is exactly
                    // WORD_UNCHECK.
                    if (checkboxValues[fieldCode] != Constants.WORD_CHECK &&
                        checkboxValues[fieldCode] != Constants.WORD_UNCHECK)
                    {
                        SetFieldText(formattedText, field, Constants.WORD_CHECK, true, wordFieldBgColorType);
                        return;
                    }


                    // The stored mark is written with styling forced on. SetFieldText sees a mark
                    // glyph and switches to the check-mark font.
                    SetFieldText(formattedText, field, checkboxValues[fieldCode], true, wordFieldBgColorType);

                    return;
                }

                //选项文本域或多行选项文本域
                string fieldCode2 = fieldCode.Split('-')[0];

                // Option text fields key on the part before the first '-', so "opt-2" looks up
                // "opt". The field is written as WORD_UNCHECK when it does not already show
                // WORD_CHECK or when its base code has a value.
                if (field.Text != Constants.WORD_CHECK || values.ContainsKey(fieldCode2))
                {
                    // This branch compares the edit entry with MODIFICATION1 rather than
                    // MODIFICATION.
                    if (!string.IsNullOrEmpty(vaKey))
                        isEditTextSame = editFields[vaKey] != Constants.MODIFICATION1;

                    WordFieldBgColorType wordFieldBgColorType =
                        isEditTextSame ? WordFieldBgColorType.LightGreen : isEdit ? WordFieldBgColorType.Yellow : isReview ? WordFieldBgColorType.Gainsboro : WordFieldBgColorType.None;

                    SetFieldText(formattedText, field, Constants.WORD_UNCHECK, true, wordFieldBgColorType);
                    return;
                }
                // A field that already shows WORD_CHECK and has no value for its base code keeps
                // its text and style.
                return;
            }

            // Codes absent from values fall through every branch and leave the field as it is.
            string finalFieldCode = validateInfo ? fieldCode : FormatHelper.GetSourceFieldCode(fieldCode);
            if (values.ContainsKey(finalFieldCode))
            {
                var value = values[finalFieldCode];
                // An empty or whitespace value is not written. Control moves to the original-value
                // restoration below.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    if (!string.IsNullOrEmpty(vaKey))
                        isEditTextSame = editFields[vaKey] != value;

                    WordFieldBgColorType wordFieldBgColorType =
                        isEditTextSame ? WordFieldBgColorType.LightGreen : isEdit ? WordFieldBgColorType.Yellow : isReview ? WordFieldBgColorType.Gainsboro : WordFieldBgColorType.None;
                    // Styling is requested only when a colour applies. When it is not,
                    // SetFieldText still resets the font to the normal font but leaves the
                    // background alone.
                    SetFieldText(formattedText, field, value,
                        wordFieldBgColorType != WordFieldBgColorType.None,
                        wordFieldBgColorType);
                    return;
                }
                //如果希望不做替换显示原始值，就采用下面的代码
                if (originalValues != null)
                {
                    //正常情况 当值被删除时,将值设为原来的值上
                    var key = Regex.Replace(finalFieldCode, @"#\d", "");
                    // The regex removes every "#" followed by one digit, so "amount#1" and
                    // "amount#2" both look up "amount". Only one digit goes: "amount#12" becomes
                    // "amount2". When originalValues is null, nothing in this block runs.
                    if (originalValues.ContainsKey(key))
                    {
                        value = originalValues[key];
                        // The edit entry is compared with the restored original text, so an
                        // unchanged edit value keeps Yellow rather than LightGreen.
                        if (!string.IsNullOrEmpty(vaKey))
                            isEditTextSame = editFields[vaKey] != value;

                        WordFieldBgColorType wordFieldBgColorType =
                            isEditTextSame ? WordFieldBgColorType.LightGreen : isEdit ? WordFieldBgColorType.Yellow : isReview ? WordFieldBgColorType.Gainsboro : WordFieldBgColorType.None;
                        SetFieldText(formattedText, field, value,
                            wordFieldBgColorType != WordFieldBgColorType.None, wordFieldBgColorType);
                    }
                    else if (originalValues.ContainsKey(finalFieldCode))
                    {
                        //删除历史时，替换到原来的值
                        if (!string.IsNullOrEmpty(vaKey))
                            isEditTextSame = editFields[vaKey] !=
                                             originalValues[finalFieldCode];

                        // This is the fallback when the stripped key is missing but the exact code
                        // exists in originalValues.
                        WordFieldBgColorType wordFieldBgColorType =
                            isEditTextSame ? WordFieldBgColorType.LightGreen : isEdit ? WordFieldBgColorType.Yellow : isReview ? WordFieldBgColorType.Gainsboro : WordFieldBgColorType.None;
                        SetFieldText(formattedText, field, originalValues[finalFieldCode],
                            wordFieldBgColorType != WordFieldBgColorType.None, wordFieldBgColorType);
                    }
                    else
                    {
                        // With no original value under either key, the constant NOT_CHINESE is
                        // written as the field text.
                        if (!string.IsNullOrEmpty(vaKey))
                            isEditTextSame = editFields[vaKey] != Constants.NOT_CHINESE;

                        WordFieldBgColorType wordFieldBgColorType =
                            isEditTextSame ? WordFieldBgColorType.LightGreen : isEdit ? WordFieldBgColorType.Yellow : isReview ? WordFieldBgColorType.Gainsboro : WordFieldBgColorType.None;

                        SetFieldText(formattedText, field, Constants.NOT_CHINESE, wordFieldBgColorType != WordFieldBgColorType.None,
                            wordFieldBgColorType);
                    }
                }
            }
        }

        /// <summary>
        /// 获取表格书签
        /// </summary>
        /// <param name="textControl"></param>
        /// <param name="table"></param>
        /// <param name="rowIdx"></param>
        /// <returns></returns>
        public static DocumentTarget GetTableBookmark(IFormattedText textControl, Table table, int rowIdx = 1)
        {
            // Rows.Count must exceed rowIdx, so the default rowIdx of 1 needs at least two rows.
            // Column 1 of that row is used as the anchor cell.
            if (table.Cells.Count > 0 && table.Rows.Count > rowIdx)
            {
                //首单元格书签
                TableCell firstCell = table.Cells.GetItem(rowIdx, 1);
                int firstCellStart = firstCell.Start;
                int firstCellEnd = firstCell.Start + firstCell.Length;
                // A target matches when it starts before the anchor cell by at most three
                // positions and its name contains "voucher" in any case. Example: with the cell at
                // 120, targets at 117 to 119 match but one at 116 does not. The first match in
                // DocumentTargets order is returned, or null.
                return textControl.DocumentTargets.Cast<DocumentTarget>().Where(a =>
                        a.Start < firstCellStart && a.ReferenceName.ToLower().Contains("voucher")
                                                 && (Math.Abs(a.Start - firstCellStart) < 4)).FirstOrDefault();
            }

            return null;
        }

        /// <summary>
        /// 获取表格书签名称
        /// </summary>
        /// <param name="textControl"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        public static string GetTableBookmarkName(IFormattedText textControl, Table table)
        {
            // Only the first cell of the first row is used, with no row-count check. The method
            // returns null when no target matches and an empty string only when the table has no
            // cells.
            if (table.Cells.Count > 0)
            {
                //首单元格书签
                TableCell firstCell = table.Cells.GetItem(1, 1);
                int firstCellStart = firstCell.Start;
                int firstCellEnd = firstCell.Start + firstCell.Length;
                return textControl.DocumentTargets.Cast<DocumentTarget>().Where(a =>
                        a.Start < firstCellStart && a.ReferenceName.ToLower().Contains("voucher")
                                                 && (Math.Abs(a.Start - firstCellStart) < 4))
                    .Select(a => a.ReferenceName).FirstOrDefault();
            }

            return string.Empty;
        }

        /// <summary>
        /// 通过书签获取表格
        /// </summary>
        /// <param name="formattedText"></param>
        /// <param name="bookmark"></param>
        /// <returns></returns>
        public static TXTextControl.Table GetTableByBookmark(IFormattedText formattedText, DocumentTarget bookmark)
        {
            // Both bounds equal bookmark.Start. A table is returned only when its first cell
            // starts exactly at the bookmark's start, and the first such table in collection order
            // wins.
            int bookmarkStart = bookmark.Start;
            int bookmarkEnd = bookmark.Start;
            foreach (TXTextControl.Table table in formattedText.Tables)
            {
                if (table.Cells.Count > 0)
                {
                    //首单元格书签
                    var firstCell = table.Cells.GetItem(1, 1);
                    int firstCellStart = firstCell.Start;
                    if (firstCellStart >= bookmarkStart && firstCellStart <= bookmarkEnd)
                        return table;
                }
            }

            return null;
        }

        /// <summary>
        /// 获取页面集合
        /// </summary>
        /// <param name="formattedText"></param>
        /// <returns></returns>
        public static PageCollection GetPages(IFormattedText formattedText)
        {
            // Server and UI controls each expose GetPages. Any other IFormattedText implementation
            // fails the cast below with InvalidCastException.
            if (formattedText is ServerTextControl serverTextControl)
                return serverTextControl.GetPages();

            return ((TextControl)formattedText).GetPages();
        }

        #region 获取域格式化信息

        /// <summary>
        /// 获取域的格式化信息
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public static string GetWordStringFormat(ApplicationField field)
        {
            // The format lives in the second parameter. Its text begins 8 characters after the
            // start of FIELD_FORMAT_STR and ends before the last FIELD_FORMAT_CLOSE. The close
            // marker must follow the format text, or Substring gets a negative length and throws.
            if (field.Parameters.Length > 1 && field.Parameters[1].Contains(Constants.FIELD_FORMAT_STR))
            {
                int begin = field.Parameters[1].IndexOf(Constants.FIELD_FORMAT_STR) + 8;
                int toIndex = field.Parameters[1].LastIndexOf(Constants.FIELD_FORMAT_CLOSE);
                string format = field.Parameters[1].Substring(begin, toIndex - begin).Trim();
                return format;
            }

            // An empty result tells SetFieldText to write the text unformatted.
            return "";
        }
        #endregion

        /// <summary>
        /// 设置域的文本
        /// </summary>
        /// <param name="textControl"></param>
        /// <param name="field"></param>
        /// <param name="text"></param>
        /// <param name="isSetStyle"></param>
        /// <param name="bgColorType"></param>
        public static void SetFieldText(IFormattedText textControl, ApplicationField field, string text,
            bool isSetStyle = true, WordFieldBgColorType bgColorType = WordFieldBgColorType.None)
        {
            // Null or empty text returns before anything happens. The field keeps its previous
            // text, font and background, whatever colour was requested.
            if (string.IsNullOrEmpty(text))
                return;

            #region 设置文本

            if (!string.IsNullOrEmpty(text))
            {
                string filedFormat = GetWordStringFormat(field);
                if (!string.IsNullOrEmpty(filedFormat))
                {
                    //大写
                    if (filedFormat == Constants.FIELD_FORMAT_FORMAT_MONEY_CHINESE)
                    {
                        // The money conversion runs only when the text parses as a decimal.
                        // Anything else is written unchanged.
                        if (decimal.TryParse(text, out var number))
                        {
                            text = Helper.MoneyToChinese(text);
                        }
                    }//单价转小写金额
                    else if (filedFormat.StartsWith(Constants.FIELD_FORMAT_STR_PRICE_CHINESE))
                    {
                        if (decimal.TryParse(text, out var number))
                        {
                            // The multiplier is whatever follows the prefix in the format, passed
                            // through Helper.ToDecimal. Example: text "12.5" with multiplier 2
                            // becomes "25.0", because decimal multiplication keeps the scale.
                            var unit = Helper.ToDecimal(filedFormat.Replace(Constants.FIELD_FORMAT_STR_PRICE_CHINESE, "").Trim());
                            text = (number * unit).ToString();
                        }
                        else
                        {
                            // Non-numeric text is only cleaned, never multiplied. Text containing
                            // PRICE_UNIT and starting with the month or year marker loses those
                            // markers and PRICE_UNIT_SPACE.
                            if (text.Contains(Constants.PRICE_UNIT) &&
                                (text.TrimStart().StartsWith(Constants.PRICE_UNIT_MONTH) ||
                                text.TrimStart().StartsWith(Constants.PRICE_UNIT_YEAR)))
                            {
                                text = text.Replace(Constants.PRICE_UNIT, "")
                                    .Replace(Constants.PRICE_UNIT_MONTH, "")
                                    .Replace(Constants.PRICE_UNIT_YEAR, "")
                                    .Replace(Constants.PRICE_UNIT_SPACE, "");
                            }
                        }
                    }//换行分割
                    else if (filedFormat == Constants.FieldFormatNewLineSplit)
                    {
                        // Text is split on Environment.NewLine only. Two parts are joined with
                        // FieldFormatNewLineSplitNewValue, three or more with FieldWhiteSpace, and
                        // single-line text is left alone. Example: "a⏎b⏎c" becomes three parts
                        // joined by FieldWhiteSpace.
                        string[] texts = text.Split(new[] { System.Environment.NewLine }, StringSplitOptions.None);
                        if (texts.Length > 1)
                        {
                            if (texts.Length == 2)
                            {
                                text = string.Join(Constants.FieldFormatNewLineSplitNewValue, texts);
                            }
                            else
                            {
                                text = string.Join(Constants.FieldWhiteSpace, texts);
                            }
                        }
                    }//日期小写
                    else if (DateTime.TryParse(text, out var dateTime))
                    {
                        // Date formats are tried only when the format is none of the money, price
                        // or line-split kinds and the text parses as a DateTime under the current
                        // culture. Non-date text with such a format is written unchanged.
                        switch (filedFormat)
                        {
                            case Constants.FIELD_FORMAT_DATE:
                                text = Helper.ToNumberDate(dateTime);
                                break;
                            case Constants.FIELD_FORMAT_YM:
                                text = Helper.ToNumberYearAndMonth(dateTime);
                                break;
                            case Constants.FIELD_FORMAT_DATE_MINUTE:
                                text = Helper.ToNumberDateAndMinute(dateTime);
                                break;
                            case Constants.FIELD_FORMAT_DATE_SECOND:
                                text = Helper.ToNumberDateAndSecond(dateTime);
                                break;
                            case Constants.FIELD_FORMAT_DATE_HOUR:
                                text = Helper.ToChineseNumberDateAndHour(dateTime);
                                break;
                            case Constants.FIELD_FORMAT_DATE_HOUR_MINUTE:
                                text = Helper.ChineseNumberDateAndHourMinute(dateTime);
                                break;
                            case Constants.FIELD_FORMAT_CHINESE_NUMVER_DATE_MINUTE:
                                text = Helper.ToChineseNumberDateAndMinute(dateTime);
                                break;
                            case Constants.FIELD_FORMAT_CHINESE_NUMVER_YEARMONTH:
                                text = Helper.ToChineseYearAndMonth(dateTime);
                                break;
                            case Constants.FIELD_FORMAT_CHINESE_NUMVER_YEARMONTHNum:
                                text = Helper.ToChineseNumberYearAndMonth(dateTime);
                                break;
                            case Constants.FIELD_FORMAT_CHINESE_NUMVER_DATE_MINUTE_NUMVER:
                                text = Helper.ToChineseDateAndNumberMinute(dateTime);
                                break;
                            case Constants.FIELD_FORMAT_CHINESE_NUMVER_DATE_SECOND_NUMVER:
                                text = Helper.ToChineseDateAndNumberSecond(dateTime);
                                break;
                            case Constants.FIELD_FORMAT_CHINESE:
                                text = Helper.ToChinese(dateTime);
                                break;

                            case Constants.FIELD_FORMAT_CHINESE_NUMBER:
                                text = Helper.ToChineseAndNumber(dateTime);
                                break;
                            case Constants.FIELD_FORMAT_CHINESE_NUMVER_DATE_SECOND:
                                text = Helper.ToChineseNumberDateAndSecond(dateTime);
                                break;
                            case Constants.FIELD_FORMAT_Y:
                                text = Helper.ToNumberYear(dateTime);
                                break;
                            // Any date text whose format matches no case is rewritten with
                            // DateTime.ToString() in the current culture, not left as typed.
                            default:
                                text = dateTime.ToString();
                                break;
                        }
                    }
                }
            }

            // The text is assigned before styling, so the selection below uses the field's
            // position and length after the new text is in place.
            field.Text = text;
            #endregion

            #region 设置样式

            // Text containing either mark glyph is styled even when isSetStyle is false. This
            // keeps checkboxes in the check-mark font.
            if (isSetStyle || text.Contains(Constants.WORD_UNCHECK) || text.Contains(Constants.WORD_CHECK))
            {
                if (!string.IsNullOrEmpty(text) && (text.Contains(Constants.WORD_UNCHECK) || text.Contains(Constants.WORD_CHECK)))
                {
                    //设置下背景颜色
                    textControl.Selection = new Selection(field.Start - 1, field.Length);

                    // Field Start is one-based while Selection starts at zero, hence the minus
                    // one. Each property is written only when it differs.
                    if (textControl.Selection.FontName != Constants.WORD_CHECK_FONTNAME)
                        textControl.Selection.FontName = Constants.WORD_CHECK_FONTNAME;

                    // Mark glyphs show only a Gainsboro background. Yellow and LightGreen requests
                    // fall to transparent here, so edited checkboxes carry no edit colour.
                    if (bgColorType == WordFieldBgColorType.Gainsboro)
                    {
                        if (textControl.Selection.TextBackColor != Color.Gainsboro)
                            textControl.Selection.TextBackColor = Color.Gainsboro;
                    }
                    else
                    {
                        if (textControl.Selection.TextBackColor != Color.Transparent)
                            textControl.Selection.TextBackColor = Color.Transparent;
                    }
                }
                else
                {
                    //设置下背景颜色
                    textControl.Selection = new Selection(field.Start - 1, field.Length);
                    if (textControl.Selection.FontName != Constants.WORD_NORMAL_FONTNAME)
                        textControl.Selection.FontName = Constants.WORD_NORMAL_FONTNAME;

                    // Ordinary text takes the requested colour. None, or any other value, clears
                    // the background to transparent.
                    switch (bgColorType)
                    {
                        case WordFieldBgColorType.Gainsboro:
                            if (textControl.Selection.TextBackColor != Color.Gainsboro)
                                textControl.Selection.TextBackColor = Color.Gainsboro;
                            break;
                        case WordFieldBgColorType.Yellow:
                            if (textControl.Selection.TextBackColor != Color.Yellow)
                                textControl.Selection.TextBackColor = Color.Yellow;

                            break;
                        case WordFieldBgColorType.LightGreen:
                            if (textControl.Selection.TextBackColor != Color.LightGreen)
                                textControl.Selection.TextBackColor = Color.LightGreen;

                            break;
                        default:
                            if (textControl.Selection.TextBackColor != Color.Transparent)
                                textControl.Selection.TextBackColor = Color.Transparent;
                            break;
                    }
                }

                // Returning here skips the plain font reset that follows, which applies only when
                // no styling was asked for.
                return;
            }

            // Without styling, only the font is reset to the normal font. Any earlier background
            // colour stays.
            textControl.Selection = new Selection(field.Start - 1, field.Length);

            if (textControl.Selection.FontName != Constants.WORD_NORMAL_FONTNAME)
                textControl.Selection.FontName = Constants.WORD_NORMAL_FONTNAME;

            #endregion
        }

        /// <summary>
        /// 获取表格
        /// </summary>
        /// <param name="formattedText"></param>
        /// <param name="bookmarkName"></param>
        /// <returns></returns>
        private static TXTextControl.Table GetTableByBookmarkName(IFormattedText formattedText, string bookmarkName)
        {
            // The first target whose name contains bookmarkName, ignoring case, is used. A partial
            // match counts, so "v1" also matches "V10". When none is found, the result is null.
            var keyPoint = formattedText.DocumentTargets.OfType<TXTextControl.DocumentTarget>().FirstOrDefault(c =>
                c.ReferenceName.ToLower().Contains(bookmarkName.ToLower()));
            if (keyPoint != null)
            {
                foreach (TXTextControl.Table table in formattedText.Tables)
                {
                    if (table.Cells.Count > 0)
                    {
                        //首单元格书签
                        TXTextControl.TableCell firstCell = table.Cells.GetItem(1, 1);
                        int firstCellStart = firstCell.Start;
                        int firstCellEnd = firstCell.Start + firstCell.Length;
                        // The table whose first cell contains the target's start, inclusive at
                        // both ends, is returned. Tables are checked in collection order.
                        if (keyPoint.Start >= firstCellStart && keyPoint.Start <= firstCellEnd)
                            return table;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 将表格数据的原始值赋回到表格单元格
        /// </summary>
        /// <param name="table"></param>
        /// <param name="dataTable"></param>
        private static void RestoreTableCellValues(TXTextControl.Table table, WordDataTable dataTable)
        {
            // Every cell of every data row is visited through a snapshot list. RowIndex and
            // ColIndex go to GetItem as given, and positions with no cell are skipped.
            foreach (var item in dataTable.Rows.SelectMany(a => a.Cells).ToList())
            {
                TXTextControl.TableCell cell = table.Cells.GetItem(item.RowIndex, item.ColIndex);
                if (cell != null)
                {
                    // The cell text is overwritten with OriginalValue, replacing whatever the cell
                    // held.
                    cell.Text = item.OriginalValue;
                }
            }
        }

        /// <summary>
        /// 获取下一个表格Id
        /// </summary>
        /// <param name="textControl"></param>
        /// <returns></returns>
        public static int GetNextTableId(IFormattedText textControl)
        {
            // With no tables the id is 10. When the largest existing id is below 100, the id is
            // 100. Otherwise it is the largest id plus 1: ids 10 and 12 give 100, ids 100 and 105
            // give 106.
            var oldtables = textControl.Tables.OfType<Table>().ToList();
            if (oldtables == null || oldtables.Count == 0) return 10;

            if (oldtables.Max(r => r.Id) < 100)
                return 100;

            return oldtables.Max(r => r.Id) + 1;
        }

        /// <summary>
        /// 添加明细表
        /// </summary>
        /// <param name="textControl"></param>
        /// <param name="rows"></param>
        /// <param name="cols"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private static Table AddDetailTable(IFormattedText textControl, int rows, int cols, int id)
        {
            textControl.Tables.Add(rows, cols, id);
            // The new table is fetched back by the id just used, so the id must not already belong
            // to another table.
            Table this_table = textControl.Tables.GetItem(id);
            if (this_table != null)
            {
                TableCell this_table_cell = this_table.Cells.GetItem(1, 1);
                int this_table_start = this_table_cell.Start;
                // The selection runs from just before the first cell to the end of the last cell,
                // covering the whole new table.
                TableCell endpointCell = this_table.Cells.GetItem(this_table.Rows.Count, this_table.Columns.Count);
                int endpoint = endpointCell.Start + endpointCell.Length;
                textControl.Selection = new Selection(this_table_start - 1, endpoint - this_table_start);
                if (textControl.Selection.FontName != "宋体")
                    textControl.Selection.FontName = "宋体";
                // The font size is set in the control's own FontSize units.
                if (textControl.Selection.FontSize != 210)
                    textControl.Selection.FontSize = 210;
                // Collapsing the selection to zero length keeps the font settings but leaves no
                // text selected for later edits.
                textControl.Selection.Length = 0;
            }

            return this_table;
        }
    }
}
