/*
 * Builds the merge data for the opening-bid record table at the "[开标记录表]" mark in a Word document.
 * A fixed four-column header row comes first. Then one body row is added for each row of the
 * bidder's project table named "开标记录一览表". Rows that share a bidder name are merged vertically in
 * the serial-number and bidder-name columns: the first such row carries a row span, and the later
 * ones leave those cells out. Every cell takes its width from one list indexed by column number,
 * so header and body columns line up.
 */
using System.Collections.Generic;
using System.Linq;
using FileVerification.Model;
using FileVerification.Common;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss
{
    /// <summary>
    /// 医疗类评标资料审查WordEditVmBuss
    /// </summary>
    public partial class WordEditVmBuss_QuavoVel : WordeEditVmBussBase
    {
        /// <summary>
        /// 开标记录表 Word词融合数据
        /// </summary>
        /// <param name="a">数据对象</param>
        /// <returns>融合数据</returns>
        private WordDataTable BuildOpenBidRecordTable(BidderFileInfo a)
        {
            // The one mark string serves as both the mark name and the table name.
            string markName = "[开标记录表]";
            WordDataTable xs = new WordDataTable();
            xs.MarkName = markName;
            xs.TableName = markName;

            // Widths for columns 1 to 4 in order; each cell reads move[colIndex - 1], so this list
            // needs at least CellCount entries.
            List<float> move = new List<float>() { 0.5f, 0.5f, 2, 3 };

            #region 列明配置
            //字典: value=词融合字段名 , key= 实际填充Word 列明
            Dictionary<string, string> contentDataConfig = new Dictionary<string, string>();
            contentDataConfig.Add("序号", "序号");
            contentDataConfig.Add("投标人名称", "投标人名称");
            contentDataConfig.Add("投标保证金(元)", "投标保证金(元)");
            contentDataConfig.Add("砍价次数", "砍价次数");
            // Four columns, matching the four header cells and the four config entries.
            xs.CellCount = 4;
            Row row = new Row();
            Cell cell = new Cell();
            int colIndex = 1;
            int rowIndex = 1;
            #endregion
            #region 表头创建,可改变
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "序号";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = move[colIndex - 1];
            row.Cells.Add(cell);

            colIndex = 2;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "投标人名称";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = move[colIndex - 1];
            row.Cells.Add(cell);

            colIndex = 3;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "投标保证金(元)";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = move[colIndex - 1];
            row.Cells.Add(cell);

            colIndex = 4;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "砍价次数";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = move[colIndex - 1];
            row.Cells.Add(cell);

            row.IsHeader = true;
            #endregion

            // The header takes row 1, so body rows are numbered from 2.
            rowIndex++;
            xs.Rows.Add(row);
            // If no table has this name, or it has no rows, only the header row is returned.
            var primaryEvalue = a.ProjectTableList.FirstOrDefault(b => b.Name == "开标记录一览表");
            if (primaryEvalue != null && primaryEvalue.TabRows != null)
            {
                var primaryEvaTable = primaryEvalue.TabRows;
                foreach (var itemRow in primaryEvaTable)
                {
                    colIndex = 1;
                    row = new Row();
                    int start = rowIndex;//开始的行序
                    int sameCount = 1;
                    // sameCount is -1 when an earlier row has the same bidder name; otherwise it
                    // is 1 plus the number of later rows with that name, counted wherever they
                    // sit. Example: three rows for one bidder give 3 for the first and -1 for the
                    // other two.
                    if (primaryEvaTable.Any(x => primaryEvaTable.IndexOf(x) < primaryEvaTable.IndexOf(itemRow) && x.TabRows["投标人名称"]?.Value == itemRow.TabRows["投标人名称"]?.Value))
                    {
                        sameCount = -1;
                    }
                    else
                    {
                        sameCount = primaryEvaTable.Count(x => primaryEvaTable.IndexOf(x) > primaryEvaTable.IndexOf(itemRow) && x.TabRows["投标人名称"]?.Value == itemRow.TabRows["投标人名称"]?.Value) + 1;
                    }
                    #region  正文内容列

                    foreach (var item in contentDataConfig)
                    {
                        cell = new Cell();
                        cell.RowIndex = start;
                        cell.ColIndex = colIndex;
                        // The cell value is looked up by the field name held in the dictionary
                        // value, and a null entry gives a null value.
                        cell.OriginalValue = itemRow.TabRows[item.Value]?.Value;
                        cell.Style.Width = move[colIndex - 1];
                        // colIndex advances before the possible skip below, so later cells keep
                        // their column positions when merged cells are dropped.
                        colIndex++;

                        if (item.Key == "序号" || item.Key == "投标人名称")
                        {
                            // The span counts the rows merged below this one: the first of three
                            // same-name rows gets 2, a unique row gets 0, and a repeat gets -2.
                            cell.RowSpan = sameCount - 1;
                            // A repeat row drops these two cells, because the first row's span
                            // already covers them.
                            if (cell.RowSpan == -2)
                            {
                                continue;
                            }
                        }
                        // Deposit and bargaining-count columns are left-aligned, while the
                        // serial-number and name columns are centered.
                        cell.Style.HorizontalAlignment = item.Key == "投标保证金(元)" || item.Key == "砍价次数" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    #endregion
                    rowIndex++;
                    xs.Rows.Add(row);
                }
            }
            return xs;
        }
    }
}
