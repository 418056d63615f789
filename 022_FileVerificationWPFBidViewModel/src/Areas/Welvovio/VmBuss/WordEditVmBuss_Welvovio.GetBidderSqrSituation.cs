/*
 * Builds Word table layouts that present a bidder's private investment fund filing situation. It
 * takes the first input table with Id -3 or -4 and splits it into single-row tables, one per
 * source row. For each split table that has rows and an empty Pid, it emits a WordDataTable of
 * five-column rows. The rows hold fixed Chinese labels beside value cells. Values are filled by
 * matching the bidder file's validation entries for the bookmark against the cell keys of that
 * table's row. The returned list holds these layouts in source row order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Welvovio.VmBuss
{
    public partial class WordEditVmBuss_Welvovio : WordeEditVmBussBase
    {

        /// <summary>
        /// 获取投标人 私募投资基金备案情况
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<WordDataTable> GetBidderSqrSituation(BidderFileInfo bidderFile, List<ProjectTable> inputTableList, ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList, string markName)
        {
            // Collects one layout per qualifying split table. It stays empty when the source table
            // has no rows, and tables with a non-empty Pid add nothing to it.
            List<WordDataTable> wordList = new List<WordDataTable>();
            //标ID为-3 / -4 的数据源为数组表
            ProjectTable table = inputTableList.FirstOrDefault(w => w.Id == "-3" || w.Id == "-4");
            // Splitting into one table per source row lets the same bookmark section repeat once
            // for each row.
            List<ProjectTable> tableList = new List<ProjectTable>();

            // A table with Id -3 or -4 must be present, because its TabRows is read without a null
            // check. With no rows, a placeholder named after the bookmark is built. Its TabRows is
            // empty, so the filter below skips it and the method returns an empty list.
            if (table.TabRows == null || table.TabRows.Count == 0)
            {
                ProjectTable tempTable = new ProjectTable();
                tempTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                tempTable.Id = table.Id;
                tempTable.Bookmark = markName;
                tempTable.Name = markName;
                tempTable.TabColumns = table.TabColumns;
                tableList.Add(tempTable);
            }
            else
            {
                foreach (var row in table.TabRows)
                {
                    // Each split table gets its own new row collection holding only one source
                    // row, so item.TabRows[0] below is always that row.
                    ProjectTable newTable = new ProjectTable();
                    newTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    newTable.Id = table.Id;
                    newTable.Bookmark = markName;

                    // The table name is the value of the row cell keyed N, so each source row is
                    // expected to carry such a cell. This name is used only in the title caption
                    // when there are several tables.
                    newTable.Name = row.TabRows.FirstOrDefault(w => w.Key == "N").Value.Value;
                    newTable.TabColumns = table.TabColumns;
                    newTable.TabRows.Add(row);
                    tableList.Add(newTable);
                }
            }


            // True only when at least two split tables have rows. For example, three source rows
            // give 3 > 1, which is true, while one row gives false. The result decides whether the
            // title cell gets a caption.
            var isMorethanOne = tableList.Count(w => w.TabRows != null && w.TabRows.Count > 0) > 1;
            // Only tables with rows are processed, so the empty placeholder never yields a layout.
            foreach (var item in tableList.Where(w => w.TabRows != null && w.TabRows.Count > 0))
            {
                // Validation entries tied to this bookmark. The filter ignores the current item,
                // so every pass gets the same entries.
                var validList = bidderFile.ValidateList.Where(w => w.FindKey == markName).ToList();

                #region 根据数据源动态设置行名称

                // b.数据源定义：数据即为投标人响应文件中，招标文件/投标文件定义的指标对应的数据；

                Dictionary<string, string> dicValidName = new Dictionary<string, string>();
                // Maps each cell key of the table's single row to its value. Dictionary.Add throws
                // on a repeated key, so cell keys in a row must be unique. Validation entry Ids
                // are later looked up in this map, so an entry fills a cell only when its Id
                // equals one of the row's cell keys.
                if (item != null && item.TabRows != null && item.TabRows.Count > 0 && item.TabRows[0].TabRows != null)
                {
                    foreach (var val in item.TabRows[0].TabRows)
                    {
                        dicValidName.Add(val.Key, val.Value.Value);
                    }
                }

                #endregion

                //基金管理人登记编号
                var tempF_glr = validList.FirstOrDefault(w => w.Comments.IndexOf("基金管理人登记编号") >= 0);
                WordDataTable word;

                word = new WordDataTable();
                // Columns are numbered 1 to 5, and spans count extra columns beyond the first. For
                // example, a ColSpan 3 value starting at column 2 reaches column 5.
                word.CellCount = 5;
                word.TableName = markName;

                // tempF_glr is the first entry whose Comments contain the fund manager
                // registration number text at any position, including position 0. When its Id is a
                // row key, MarkName becomes bookmark_value: bookmark B with cell value X gives
                // B_X. Otherwise MarkName is the plain bookmark.
                if (tempF_glr != null && dicValidName.ContainsKey(tempF_glr.Id))
                {
                    word.MarkName = markName + "_" + dicValidName[tempF_glr.Id];
                }
                else
                {
                    word.MarkName = markName;
                }

                word.IsDynamicTable = true;
                word.NotRelpaceWithExist = true;

                //追加行首的Mark
                var rowItem = new Row();
                Cell cell;
                // cellIdx and rowIdx are 1-based positions. Each new row resets cellIdx and
                // advances rowIdx, so Cell.RowIndex and ColIndex place every cell, not the order
                // of the lists.
                int cellIdx = 1;
                int rowIdx = 1;
                // Only tables with an empty Pid are laid out. wordList.Add sits inside this
                // branch, so any other table contributes nothing to the result.
                if (string.IsNullOrEmpty(item.Pid))
                {
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    // Title row: the first cell spans four extra columns, covering columns 1 to 5.
                    // It is bold, size 12, borderless and centered both ways.
                    cell.ColSpan = 4;

                    cell.Style.Width = 200;
                    // The caption is set only when several tables exist, so a single table leaves
                    // the title text unset. For example, bookmark B and row name Y give B_Y（营业部）.
                    if (isMorethanOne)
                    {
                        cell.OriginalValue = markName + "_" + item.Name + "（营业部）";
                    }
                    cell.Style.IsBlod = true;

                    cell.Style.FontSize = 12;
                    cell.IsDynamicContent = true;
                    cell.Style.HasBorder = false;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                    rowItem.Cells.Add(cell);

                    // The remaining title-row cells carry only widths, alternating 100 and 200 as
                    // cellIdx runs from 2 to 5.
                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.Style.Width = 100;
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.Style.Width = 200;
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.Style.Width = 100;
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.Style.Width = 200;
                    rowItem.Cells.Add(cell);

                    word.Rows.Add(rowItem);

                    // Second row: the fund manager name label, with its value spanning columns 2
                    // to 5.
                    rowIdx++;
                    //-----------
                    rowItem = new Row();

                    cellIdx = 1;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "基金管理人名称";
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();
                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.ColSpan = 3;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    // This lookup uses IndexOf > 0, so the label text must appear after the first
                    // character of Comments. A Comments value that starts with the text is not
                    // matched, unlike the >= 0 test used for the registration number.
                    var tempF_N = validList.FirstOrDefault(w => w.Comments.IndexOf("基金管理人名称") > 0);
                    // The value cell is filled and marked dynamic only when the entry's Id is a
                    // key of the row map; otherwise it stays blank.
                    if (tempF_N != null && dicValidName.ContainsKey(tempF_N.Id))
                    {
                        cell.OriginalValue = dicValidName[tempF_N.Id];
                        cell.IsDynamicContent = true;
                    }
                    rowItem.Cells.Add(cell);

                    // Four width-only cells follow as cellIdx runs from 3 to 6, repeating the
                    // 100/200 width pattern of the title row.
                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.Style.Width = 100;
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.Style.Width = 200;
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.Style.Width = 100;
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.Style.Width = 200;
                    rowItem.Cells.Add(cell);

                    word.Rows.Add(rowItem);
                    // The registration number row is added only when FormatHelper.SortIdxCompare
                    // returns true for the bidder file's current update version against 5.2.1.
                    // rowIdx advances only inside this branch, so row numbers stay consecutive
                    // whether or not the row is present.
                    if (FormatHelper.SortIdxCompare(bidderFile.UpdateVersionInfo.CurrentUpdateVersion, "5.2.1", false))
                    {
                        rowIdx++;
                        //-----------
                        rowItem = new Row();

                        cellIdx = 1;
                        cell = new Cell();

                        cell.RowIndex = rowIdx;
                        cell.ColIndex = cellIdx;

                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.OriginalValue = "基金管理人登记编号";
                        rowItem.Cells.Add(cell);

                        cellIdx++;
                        cell = new Cell();
                        cell.RowIndex = rowIdx;
                        cell.ColIndex = cellIdx;
                        cell.ColSpan = 3;

                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        // This is the same lookup that decided MarkName, so the row shows the
                        // value that also suffixes the bookmark.
                        var vali_glr = validList.FirstOrDefault(w => w.Comments.IndexOf("基金管理人登记编号") >= 0);
                        if (vali_glr != null && dicValidName.ContainsKey(vali_glr.Id))
                        {
                            cell.OriginalValue = dicValidName[vali_glr.Id];
                            cell.IsDynamicContent = true;
                        }
                        rowItem.Cells.Add(cell);
                        word.Rows.Add(rowItem);
                    }

                    // Fund name and fund filing code row.
                    rowIdx++;
                    //-----------
                    rowItem = new Row();

                    cellIdx = 1;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "基金名称";
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();
                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    // ColSpan 1 makes the fund name value cover columns 2 and 3.
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowItem.Cells.Add(cell);

                    // Skips past the spanned columns. With cellIdx 2 and ColSpan 1, 2 + 1 + 1 = 4,
                    // so the filing code label lands on column 4 and its value on column 5.
                    cellIdx += cell.ColSpan + 1;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "基金备案编码";
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();
                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowItem.Cells.Add(cell);

                    word.Rows.Add(rowItem);

                    // Service time row: a label plus one value cell spanning columns 2 to 5.
                    rowIdx++;
                    //-----------
                    rowItem = new Row();

                    cellIdx = 1;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "役务发生时间";
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();
                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.ColSpan = 3;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowItem.Cells.Add(cell);

                    word.Rows.Add(rowItem);

                    // Fund type row, laid out like the fund name row: the value covers columns 2
                    // and 3, the filing time label sits at column 4 and its value at column 5.
                    rowIdx++;
                    //-----------
                    rowItem = new Row();

                    cellIdx = 1;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "基金类型(或投顾账户、资管计划)";
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowItem.Cells.Add(cell);


                    // Same jump as in the fund name row: 2 + 1 + 1 = 4.
                    cellIdx += cell.ColSpan + 1;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "备案时间";
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                    rowItem.Cells.Add(cell);
                    word.Rows.Add(rowItem);

                    //-----------
                    rowIdx++;
                    // Advisory contract block. It builds two table rows inside a single Row
                    // object.
                    rowItem = new Row();

                    cellIdx = 1;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    // RowSpan 1 adds one row, so the contract label covers this row and the copy
                    // row below, which starts at column 2, so column 1 there stays under this label.
                    cell.RowSpan = 1;
                    cell.ColIndex = cellIdx;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "投顾合同协议";
                    rowItem.Cells.Add(cell);

                    // Columns 2 to 5 hold the original-document label, its value, the fee model
                    // label and its value.
                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;


                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "原件";
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "收费模式";
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowItem.Cells.Add(cell);


                    // rowItem is not replaced here, so the copy-document cells join the contract
                    // row's Row object and differ only by RowIndex. cellIdx restarts at 2 because
                    // column 1 of this row lies under the contract label's RowSpan.
                    rowIdx++;
                    cellIdx = 2;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "复印件";
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowItem.Cells.Add(cell);

                    // Tier method label at column 4, with its value at column 5.
                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "靠档方式";
                    rowItem.Cells.Add(cell);


                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowItem.Cells.Add(cell);

                    // The single Row added here carries cells for two consecutive row indices.
                    word.Rows.Add(rowItem);

                    // Risk reserve proof row. Column 2 is a fixed label for the advisory account
                    // transaction record, and column 3 holds its value.
                    rowIdx++;
                    //-----------
                    rowItem = new Row();

                    cellIdx = 1;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "风险准备金证明";
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "投顾账户交易流水";
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    // Unlike the other lookups, this one picks an entry by a fixed Id instead of
                    // Comments text. That Id must still be a key of the row map to fill the cell.
                    var tempFship = validList.FirstOrDefault(w => w.Id == "8b45e1b6dc37a5103f39451ca3eb10c4");
                    if (tempFship != null && dicValidName.ContainsKey(tempFship.Id))
                    {
                        cell.OriginalValue = dicValidName[tempFship.Id];
                        cell.IsDynamicContent = true;
                    }
                    rowItem.Cells.Add(cell);


                    // Fee model label and a blank value at columns 4 and 5.
                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "收费模式";
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowItem.Cells.Add(cell);

                    word.Rows.Add(rowItem);


                    // Manager commitment letter row. Its value is fixed text pointing to an
                    // attachment, left aligned and spanning columns 2 to 5.
                    rowIdx++;
                    //-----------
                    rowItem = new Row();

                    cellIdx = 1;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "管理人承诺书";
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                    cell.ColSpan = 3;
                    cell.OriginalValue = "见附件";
                    rowItem.Cells.Add(cell);

                    word.Rows.Add(rowItem);

                    // Material page number row, with a blank value spanning columns 2 to 5.
                    rowIdx++;
                    //-----------
                    rowItem = new Row();

                    cellIdx = 1;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "材料页码";
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.ColSpan = 3;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                    rowItem.Cells.Add(cell);
                    word.Rows.Add(rowItem);

                    // Remarks row; the rows after it keep the same label plus spanned value shape.
                    rowIdx++;
                    //-----------
                    rowItem = new Row();

                    cellIdx = 1;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "备注";
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.ColSpan = 3;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                    rowItem.Cells.Add(cell);
                    word.Rows.Add(rowItem);

                    // Three filler rows follow, each with a label cell and a blank value spanning
                    // columns 2 to 5.
                    rowIdx++;
                    //-----------
                    rowItem = new Row();

                    cellIdx = 1;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "";
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.ColSpan = 3;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                    rowItem.Cells.Add(cell);
                    word.Rows.Add(rowItem);

                    rowIdx++;
                    //-----------
                    rowItem = new Row();

                    cellIdx = 1;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    // The label of this filler row holds a single Environment.NewLine.
                    cell.OriginalValue = "" + Environment.NewLine + "";
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.ColSpan = 3;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                    rowItem.Cells.Add(cell);
                    word.Rows.Add(rowItem);

                    rowIdx++;
                    //-----------
                    rowItem = new Row();

                    cellIdx = 1;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "";
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.ColSpan = 3;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                    rowItem.Cells.Add(cell);
                    word.Rows.Add(rowItem);

                    rowIdx++;
                    //-----------
                    rowItem = new Row();

                    cellIdx = 1;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "";
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.ColSpan = 3;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                    rowItem.Cells.Add(cell);
                    word.Rows.Add(rowItem);

                    // Final remarks row, with its value spanning columns 2 to 5.
                    rowIdx++;
                    //-----------
                    rowItem = new Row();

                    cellIdx = 1;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "备注";
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.ColSpan = 3;

                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                    rowItem.Cells.Add(cell);
                    word.Rows.Add(rowItem);

                    // Three width-only cells, with widths 200, 100 and 200, go into the same
                    // rowItem after it was added to word.Rows. cellIdx continues on from the
                    // remarks value cell.
                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.Style.Width = 200;

                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.Style.Width = 100;
                    rowItem.Cells.Add(cell);

                    cellIdx++;
                    cell = new Cell();

                    cell.RowIndex = rowIdx;
                    cell.ColIndex = cellIdx;
                    cell.Style.Width = 200;
                    rowItem.Cells.Add(cell);

                    rowIdx++;

                    // One layout per qualifying table, added in source row order.
                    wordList.Add(word);
                }
            }
            // May be empty, for example when the source table has no rows or no split table has an
            // empty Pid.
            return wordList;
        }
    }
}
