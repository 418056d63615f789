/*
 * Builds three two-column WordDataTable objects for a bidder's quote-list deviation section. Each
 * one is built from the bidder's non-specialized project tables with IndexNo 0, 1 or 2
 * respectively. Each qualifying project table becomes one row: the left cell holds a numbered
 * label, and the right cell holds one numbered sentence per inner row that has at least three
 * non-serial values. A ※ mark is added when the matched cascade option in bidder.SelectList has no
 * child options. If no row is produced, two placeholder rows are added instead, and every table
 * ends with one single-cell closing row; the methods share no state.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.Pelterix.VmBuss
{
    public partial class WordEditVmBuss_Pelterix : WordeEditVmBussBase
    {

        /// <summary>
        /// Builds the table for project tables with IndexNo 0. Sentences take the form "投标报价 +
        /// value0 + value1", optionally followed by a confirmation of value2.
        /// </summary>
        private WordDataTable GetWordDataTable_YC_SuKuAddTable(BidderFileInfo bidder)
        {
            WordDataTable table = new WordDataTable();
            // MarkName and TableName are given the same literal, so the table is registered and
            // looked up under one identifier.
            table.MarkName = @"YC_SuKuAddTable";
            table.TableName = @"YC_SuKuAddTable";
            // Two columns per row: a 100-wide label cell and a 550-wide text cell.
            table.CellCount = 2;
            // Accumulates the sentences for the current project table. It is cleared after each
            // row so that text never carries over to the next table.
            string value = "";
            // Counts the rows created so far. It is post-incremented when a row is made, so after
            // the first table's row it is 1, which is also the number passed to NumberToChinese
            // for that row's label.
            int index = 0;
            #region 新增数据
            // Only non-specialized tables with IndexNo 0 feed this table; an empty
            // ProjectTableList leads straight to the placeholder rows below.
            var projectTablesYZ = bidder.ProjectTableList.Where(m => m.IsSpecialized == false && m.IndexNo == 0);
            if (null != projectTablesYZ && projectTablesYZ.Count() > 0)
            {
                foreach (var item in projectTablesYZ)
                {
                    var tabRows = item.TabRows;
                    // A project table with null or empty TabRows produces no row at all and does
                    // not advance index.
                    if (null != tabRows && tabRows.Count > 0)
                    {
                        // Each qualifying project table yields exactly one Row. The counter is
                        // added to whatever RowIndex a new Row starts with, so the first table
                        // gets offset 0 and the second gets offset 1.
                        Row row = new Row();
                        row.RowIndex = row.RowIndex + index++;
                        // Numbers the sentences inside one text cell. It restarts at 1 for every
                        // project table and only advances when a sentence is actually written.
                        int Index = 1;
                        foreach (var irow in tabRows)
                        {
                            if (null != irow.TabRows && irow.TabRows.Count > 0)
                            {
                                //核对的数据
                                var valueList = new List<string>();
                                // Collects every cell value of the inner row in order, except the
                                // cell named 序号. The positions in valueList therefore count from
                                // the first non-serial column.
                                foreach (var kvtd in irow.TabRows)
                                {
                                    var tdv = kvtd.Value;
                                    if (tdv.Name != @"序号")
                                        valueList.Add(tdv.Value);
                                }
                                // Rows with fewer than three values are skipped silently, because
                                // positions 0 to 2 are read below.
                                if (valueList.Count >= 3)
                                {
                                    string newRowstr = "";
                                    // Finds the first depth-2 cascade option whose CascadeItem
                                    // appears inside valueList[2], and yields null when there is
                                    // none. This is computed even in the 大写 branch, where it goes
                                    // unused.
                                    var djLevelId = bidder.SelectList.Where(m => m.Cascadedepth == 2).Select(m => m).Where(m => valueList[2].Contains(m.CascadeItem)).Select(m => m.Id).FirstOrDefault();
                                    // A null or empty id counts as "no child level". Otherwise the
                                    // option has children if any SelectList entry names it as
                                    // ParentId.
                                    bool hasChildLevel = !string.IsNullOrEmpty(djLevelId) && bidder.SelectList.Any(item2 => item2.ParentId == djLevelId);
                                    // When value2 is exactly 大写 or 大小写, the sentence drops the
                                    // confirmation clause and the ※ mark. Any other text is
                                    // confirmed and may be marked.
                                    if (valueList[2] == "大写" || valueList[2] == "大小写")
                                    {
                                        newRowstr = string.Format("{0}、投标报价{1}{2}。", Index++, valueList[0], valueList[1]);
                                    }
                                    else
                                    {
                                        // Example: with Index 1 and values A, B, C where C's
                                        // option has no children, this produces "1、投标报价AB确认为C。※".
                                        newRowstr = string.Format("{0}、投标报价{1}{2}确认为{3}。{4}", Index++, valueList[0], valueList[1], valueList[2], hasChildLevel ? "" : @"※");
                                    }
                                    // A newline is appended after every sentence, so the last one
                                    // leaves a trailing separator for the trim below.
                                    value += newRowstr + Environment.NewLine;
                                }
                            }
                        }
                        // Helper.TrimEnd is given the joined text and Environment.NewLine, the
                        // separator added after each sentence.
                        value = Helper.TrimEnd(value, Environment.NewLine); ;
                        Cell ctd1 = new Cell();
                        ctd1.Style.Width = 100;
                        ctd1.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                        ctd1.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
                        ctd1.RowIndex = row.RowIndex;
                        ctd1.ColIndex = 1;
                        //second:报价比较
                        string chineseNo = Helper.NumberToChinese(index);
                        ctd1.OriginalValue = string.Format(@"九、{0}、报价清单偏离分析：", chineseNo);
                        row.Cells.Add(ctd1);

                        Cell ctd2 = new Cell();
                        ctd2.Style.Width = 550;
                        ctd2.RowIndex = row.RowIndex;
                        ctd2.ColIndex = 2;
                        // The text cell can be empty when no inner row had three values; the row
                        // is still added with its label.
                        ctd2.OriginalValue = value;
                        row.Cells.Add(ctd2);
                        table.Rows.Add(row);
                        value = "";
                    }
                }
            }
            // The fallback runs only when no project table produced a row. It adds two labelled
            // rows with empty text so the table never holds just the closing row.
            if (table.Rows.Count() == 0)
            {
                Row row_3 = new Row();
                // index is still 0 here, so the placeholders get offsets 0 and 1, matching the
                // numbering of the data path.
                row_3.RowIndex = row_3.RowIndex + index++;
                Cell ctd1_3 = new Cell();
                ctd1_3.Style.Width = 100;
                ctd1_3.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                ctd1_3.RowIndex = row_3.RowIndex;
                ctd1_3.ColIndex = 1;
                // The placeholder labels use the fixed digits 1 and 2, not NumberToChinese output.
                ctd1_3.OriginalValue = @"九、1、报价清单偏离分析：";
                row_3.Cells.Add(ctd1_3);

                Cell ctd2_3 = new Cell();
                ctd2_3.Style.Width = 550;
                ctd2_3.RowIndex = row_3.RowIndex;
                ctd2_3.ColIndex = 2;
                ctd2_3.OriginalValue = "";
                row_3.Cells.Add(ctd2_3);
                table.Rows.Add(row_3);

                Row row_4 = new Row();
                row_4.RowIndex = row_4.RowIndex + index++;
                Cell ctd1_4 = new Cell();
                ctd1_4.Style.Width = 100;
                ctd1_4.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                ctd1_4.RowIndex = row_4.RowIndex;
                ctd1_4.ColIndex = 1;
                ctd1_4.OriginalValue = @"九、2、报价清单偏离分析：";
                row_4.Cells.Add(ctd1_4);

                Cell ctd2_4 = new Cell();
                ctd2_4.Style.Width = 550;
                ctd2_4.RowIndex = row_4.RowIndex;
                ctd2_4.ColIndex = 2;
                ctd2_4.OriginalValue = "";
                row_4.Cells.Add(ctd2_4);
                table.Rows.Add(row_4);
            }
            #endregion

            #region 最后一行 九、四、偏差值
            Row rowOne = new Row();
            // The closing row's index is derived from the current count. For example, two data
            // rows give RowIndex 3, and the fallback also gives 3.
            rowOne.RowIndex = table.Rows.Count() + 1;
            Cell ctdOne = new Cell();
            ctdOne.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
            ctdOne.RowIndex = rowOne.RowIndex;
            ctdOne.ColIndex = 1;
            ctdOne.OriginalValue = @"九、四、报价清单偏离分析：";
            // This single cell spans one column and has no width or horizontal alignment set,
            // unlike the cells in the data rows.
            ctdOne.ColSpan = 1;
            rowOne.Cells.Add(ctdOne);
            table.Rows.Add(rowOne);
            #endregion
            return table;
        }

        /// <summary>
        /// Builds the table for project tables with IndexNo 1. Each sentence concatenates up to
        /// seven values, and the cascade depth used for the ※ check is chosen from the first
        /// non-empty value among positions 2, 3, 4, 5 and 1.
        /// </summary>
        private WordDataTable GetWordDataTable_YC_SuKuAddTableSync(BidderFileInfo bidder)
        {
            WordDataTable table = new WordDataTable();
            table.MarkName = @"YC_SuKuAddTableSync";
            table.TableName = @"YC_SuKuAddTableSync";
            table.CellCount = 2;
            string value = "";
            int index = 0;
            #region 新增数据
            // The same selection as the IndexNo 0 table, but restricted to IndexNo 1.
            var projectTablesYZ = bidder.ProjectTableList.Where(m => m.IsSpecialized == false && m.IndexNo == 1);
            if (null != projectTablesYZ && projectTablesYZ.Count() > 0)
            {
                foreach (var item in projectTablesYZ)
                {
                    var tabRows = item.TabRows;
                    if (null != tabRows && tabRows.Count > 0)
                    {
                        Row row = new Row();
                        row.RowIndex = row.RowIndex + index++;
                        int Index = 1;
                        foreach (var irow in tabRows)
                        {
                            if (null != irow.TabRows && irow.TabRows.Count > 0)
                            {
                                //核对的数据
                                var valueList = new List<string>();
                                foreach (var kvtd in irow.TabRows)
                                {
                                    var tdv = kvtd.Value;
                                    if (tdv.Name != @"序号")
                                        valueList.Add(tdv.Value);
                                }
                                if (valueList.Count >= 3)
                                {
                                    string newRowstr = "";
                                    while (valueList.Count < 7) valueList.Add("");
                                    // Stays empty if positions 2, 3, 4, 5 and 1 are all empty; the
                                    // row then gets the ※ mark.
                                    var djLevelId = "";
                                    // The branch order sets the priority: position 2 matches depth
                                    // 2 first, then 3 with depth 3, 4 with depth 4, 5 with depth
                                    // 5, and finally 1 with depth 1. Only the first non-empty
                                    // position is used.
                                    if (!string.IsNullOrEmpty(valueList[2]))
                                    {
                                        // Each option is mapped to its Id when its CascadeItem
                                        // appears in valueList[2], otherwise to an empty string.
                                        // The empty strings are then filtered out, so
                                        // FirstOrDefault yields the first match or null.
                                        djLevelId = bidder.SelectList.Where(m => m.Cascadedepth == 2).Select(m => valueList[2].Contains(m.CascadeItem) ? m.Id : "").Where(m => !string.IsNullOrEmpty(m)).FirstOrDefault();
                                    }
                                    else if (!string.IsNullOrEmpty(valueList[3]))
                                    {
                                        // After padding, the count exceeds seven only if the row
                                        // originally had more than seven values. Only then is
                                        // position 7 available as an extra filter.
                                        if (valueList.Count > 7)
                                        {
                                            // A depth-3 option must appear in both valueList[7]
                                            // and valueList[3]. Example: with values A, B, empty,
                                            // C and eight or more entries, only options contained
                                            // in both the eighth value and C qualify.
                                            djLevelId = bidder.SelectList.Where(m => m.Cascadedepth == 3 && valueList[7].Contains(m.CascadeItem)).Select(m => valueList[3].Contains(m.CascadeItem) ? m.Id : "").Where(m => !string.IsNullOrEmpty(m)).FirstOrDefault();
                                        }
                                        else
                                        {
                                            // Without an eighth value, any depth-3 option
                                            // contained in valueList[3] qualifies.
                                            djLevelId = bidder.SelectList.Where(m => m.Cascadedepth == 3 && !string.IsNullOrEmpty(valueList[3])).Select(m => valueList[3].Contains(m.CascadeItem) ? m.Id : "").Where(m => !string.IsNullOrEmpty(m)).FirstOrDefault();
                                        }
                                    }
                                    else if (!string.IsNullOrEmpty(valueList[4]))
                                    {
                                        djLevelId = bidder.SelectList.Where(m => m.Cascadedepth == 4).Select(m => valueList[4].Contains(m.CascadeItem) ? m.Id : "").Where(m => !string.IsNullOrEmpty(m)).FirstOrDefault();
                                    }
                                    else if (!string.IsNullOrEmpty(valueList[5]))
                                    {
                                        djLevelId = bidder.SelectList.Where(m => m.Cascadedepth == 5).Select(m => valueList[5].Contains(m.CascadeItem) ? m.Id : "").Where(m => !string.IsNullOrEmpty(m)).FirstOrDefault();
                                    }
                                    else if (!string.IsNullOrEmpty(valueList[1]))
                                    {
                                        // Position 1 is checked last, and only when positions 2 to
                                        // 5 are all empty.
                                        djLevelId = bidder.SelectList.Where(m => m.Cascadedepth == 1).Select(m => valueList[1].Contains(m.CascadeItem) ? m.Id : "").Where(m => !string.IsNullOrEmpty(m)).FirstOrDefault();
                                    }
                                    // Same child check as in the other tables: a null or empty id
                                    // always leads to the ※ mark.
                                    bool hasChildLevel = !string.IsNullOrEmpty(djLevelId) && bidder.SelectList.Any(item2 => item2.ParentId == djLevelId);
                                    // Example: with Index 2 and values A, B, empty, C, then
                                    // padding, this gives "2、ABC。" followed by ※ when C's option
                                    // has no children. The empty padded values add nothing to the
                                    // text.
                                    newRowstr = string.Format("{0}、{1}{2}{3}{4}{5}{6}{7}。{8}", Index++, valueList[0], valueList[1], valueList[2], valueList[3], valueList[4], valueList[5], valueList[6], hasChildLevel ? "" : @"※");
                                    value += newRowstr + Environment.NewLine;
                                }
                            }
                        }
                        // Sentence joining, trimming, labelling and cell layout from here on match
                        // the IndexNo 0 table.
                        value = Helper.TrimEnd(value, Environment.NewLine); ;
                        Cell ctd1 = new Cell();
                        ctd1.Style.Width = 100;
                        ctd1.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                        ctd1.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
                        ctd1.RowIndex = row.RowIndex;
                        ctd1.ColIndex = 1;
                        //second:报价比较
                        string chineseNo = Helper.NumberToChinese(index);
                        ctd1.OriginalValue = string.Format(@"九、{0}、报价清单偏离分析：", chineseNo);
                        row.Cells.Add(ctd1);

                        Cell ctd2 = new Cell();
                        ctd2.Style.Width = 550;
                        ctd2.RowIndex = row.RowIndex;
                        ctd2.ColIndex = 2;
                        ctd2.OriginalValue = value;
                        row.Cells.Add(ctd2);
                        table.Rows.Add(row);
                        value = "";
                    }
                }
            }
            // Same placeholder fallback as the IndexNo 0 table: two labelled rows with empty text
            // when no data row was produced.
            if (table.Rows.Count() == 0)
            {
                Row row_3 = new Row();
                row_3.RowIndex = row_3.RowIndex + index++;
                Cell ctd1_3 = new Cell();
                ctd1_3.Style.Width = 100;
                ctd1_3.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                ctd1_3.RowIndex = row_3.RowIndex;
                ctd1_3.ColIndex = 1;
                ctd1_3.OriginalValue = @"九、1、报价清单偏离分析：";
                row_3.Cells.Add(ctd1_3);

                Cell ctd2_3 = new Cell();
                ctd2_3.Style.Width = 550;
                ctd2_3.RowIndex = row_3.RowIndex;
                ctd2_3.ColIndex = 2;
                ctd2_3.OriginalValue = "";
                row_3.Cells.Add(ctd2_3);
                table.Rows.Add(row_3);

                Row row_4 = new Row();
                row_4.RowIndex = row_4.RowIndex + index++;
                Cell ctd1_4 = new Cell();
                ctd1_4.Style.Width = 100;
                ctd1_4.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                ctd1_4.RowIndex = row_4.RowIndex;
                ctd1_4.ColIndex = 1;
                ctd1_4.OriginalValue = @"九、2、报价清单偏离分析：";
                row_4.Cells.Add(ctd1_4);

                Cell ctd2_4 = new Cell();
                ctd2_4.Style.Width = 550;
                ctd2_4.RowIndex = row_4.RowIndex;
                ctd2_4.ColIndex = 2;
                ctd2_4.OriginalValue = "";
                row_4.Cells.Add(ctd2_4);
                table.Rows.Add(row_4);
            }
            #endregion

            #region 最后一行 九、四、偏差值
            Row rowOne = new Row();
            // The closing row's index is the current row count plus one, as in the other tables.
            rowOne.RowIndex = table.Rows.Count() + 1;
            Cell ctdOne = new Cell();
            ctdOne.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
            ctdOne.RowIndex = rowOne.RowIndex;
            ctdOne.ColIndex = 1;
            ctdOne.OriginalValue = @"九、四、报价清单偏离分析：";
            ctdOne.ColSpan = 1;
            rowOne.Cells.Add(ctdOne);
            table.Rows.Add(rowOne);
            #endregion
            return table;
        }
        /// <summary>
        /// Builds the table for project tables with IndexNo 2. The row building, sentence wording
        /// and 大写 or 大小写 handling are the same as in the IndexNo 0 table.
        /// </summary>
        private WordDataTable GetWordDataTable_YC_SuKuAddTableYingTao(BidderFileInfo bidder)
        {
            WordDataTable table = new WordDataTable();
            table.MarkName = @"YC_SuKuAddTableYingTao";
            table.TableName = @"YC_SuKuAddTableYingTao";
            table.CellCount = 2;
            string value = "";
            int index = 0;
            #region 新增数据
            // Only non-specialized tables with IndexNo 2 are read here.
            var projectTablesYZ = bidder.ProjectTableList.Where(m => m.IsSpecialized == false && m.IndexNo == 2);
            if (null != projectTablesYZ && projectTablesYZ.Count() > 0)
            {
                foreach (var item in projectTablesYZ)
                {
                    var tabRows = item.TabRows;
                    if (null != tabRows && tabRows.Count > 0)
                    {
                        Row row = new Row();
                        row.RowIndex = row.RowIndex + index++;
                        int Index = 1;
                        foreach (var irow in tabRows)
                        {
                            if (null != irow.TabRows && irow.TabRows.Count > 0)
                            {
                                //核对的数据
                                var valueList = new List<string>();
                                foreach (var kvtd in irow.TabRows)
                                {
                                    var tdv = kvtd.Value;
                                    if (tdv.Name != @"序号")
                                        valueList.Add(tdv.Value);
                                }
                                if (valueList.Count >= 3)
                                {
                                    string newRowstr = "";
                                    // Depth-2 lookup against valueList[2], as in the IndexNo 0
                                    // table; the result is null when no CascadeItem is contained
                                    // in that value.
                                    var djLevelId = bidder.SelectList.Where(m => m.Cascadedepth == 2).Select(m => m).Where(m => valueList[2].Contains(m.CascadeItem)).Select(m => m.Id).FirstOrDefault();
                                    bool hasChildLevel = !string.IsNullOrEmpty(djLevelId) && bidder.SelectList.Any(item2 => item2.ParentId == djLevelId);
                                    // Exactly 大写 or 大小写 drops the confirmation clause and the ※
                                    // mark from the sentence.
                                    if (valueList[2] == "大写" || valueList[2] == "大小写")
                                    {
                                        newRowstr = string.Format("{0}、投标报价{1}{2}。", Index++, valueList[0], valueList[1]);
                                    }
                                    else
                                    {
                                        newRowstr = string.Format("{0}、投标报价{1}{2}确认为{3}。{4}", Index++, valueList[0], valueList[1], valueList[2], hasChildLevel ? "" : @"※");
                                    }
                                    value += newRowstr + Environment.NewLine;
                                }
                            }
                        }
                        value = Helper.TrimEnd(value, Environment.NewLine); ;
                        Cell ctd1 = new Cell();
                        ctd1.Style.Width = 100;
                        ctd1.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                        ctd1.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
                        ctd1.RowIndex = row.RowIndex;
                        ctd1.ColIndex = 1;
                        //second:报价比较
                        string chineseNo = Helper.NumberToChinese(index);
                        ctd1.OriginalValue = string.Format(@"九、{0}、报价清单偏离分析：", chineseNo);
                        row.Cells.Add(ctd1);

                        Cell ctd2 = new Cell();
                        ctd2.Style.Width = 550;
                        ctd2.RowIndex = row.RowIndex;
                        ctd2.ColIndex = 2;
                        ctd2.OriginalValue = value;
                        row.Cells.Add(ctd2);
                        table.Rows.Add(row);
                        value = "";
                    }
                }
            }
            // Placeholder rows numbered 1 and 2 with empty text are added when no IndexNo 2 table
            // produced a row.
            if (table.Rows.Count() == 0)
            {
                Row row_3 = new Row();
                row_3.RowIndex = row_3.RowIndex + index++;
                Cell ctd1_3 = new Cell();
                ctd1_3.Style.Width = 100;
                ctd1_3.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                ctd1_3.RowIndex = row_3.RowIndex;
                ctd1_3.ColIndex = 1;
                ctd1_3.OriginalValue = @"九、1、报价清单偏离分析：";
                row_3.Cells.Add(ctd1_3);

                Cell ctd2_3 = new Cell();
                ctd2_3.Style.Width = 550;
                ctd2_3.RowIndex = row_3.RowIndex;
                ctd2_3.ColIndex = 2;
                ctd2_3.OriginalValue = "";
                row_3.Cells.Add(ctd2_3);
                table.Rows.Add(row_3);

                Row row_4 = new Row();
                row_4.RowIndex = row_4.RowIndex + index++;
                Cell ctd1_4 = new Cell();
                ctd1_4.Style.Width = 100;
                ctd1_4.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                ctd1_4.RowIndex = row_4.RowIndex;
                ctd1_4.ColIndex = 1;
                ctd1_4.OriginalValue = @"九、2、报价清单偏离分析：";
                row_4.Cells.Add(ctd1_4);

                Cell ctd2_4 = new Cell();
                ctd2_4.Style.Width = 550;
                ctd2_4.RowIndex = row_4.RowIndex;
                ctd2_4.ColIndex = 2;
                ctd2_4.OriginalValue = "";
                row_4.Cells.Add(ctd2_4);
                table.Rows.Add(row_4);
            }
            #endregion

            #region 最后一行 九、四、偏差值
            Row rowOne = new Row();
            // The closing row's index is the row count plus one, placed after either the data rows
            // or the placeholder rows.
            rowOne.RowIndex = table.Rows.Count() + 1;
            Cell ctdOne = new Cell();
            ctdOne.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
            ctdOne.RowIndex = rowOne.RowIndex;
            ctdOne.ColIndex = 1;
            ctdOne.OriginalValue = @"九、四、报价清单偏离分析：";
            ctdOne.ColSpan = 1;
            rowOne.Cells.Add(ctdOne);
            table.Rows.Add(rowOne);
            #endregion
            return table;
        }
    }
}
