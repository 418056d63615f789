/*
 * Builds Word table layouts (WordDataTable rows of Cell objects with 1-based row and column
 * indexes, spans, alignment and font settings) from project tables and the settings in
 * BidderFileInfo. GetDbTable_ZLAQBF turns one table into a two-level header plus one Word row per
 * source row. GetSupervisingEngineerDbTable produces one table per row of the safety summary
 * table. Each of those tables lays out label/value pairs two per row and then appends every
 * matching measurement table as a titled section. Both methods find a column's ValidateList entry
 * by name, and that entry controls visibility, date formatting, spans and alignment. Running row,
 * cell and column counters are reset at each row boundary.
 */
namespace FileVerification.WPF.Bid.ViewModel.Areas.FjJl.VmBuss
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using FileVerification.Common;
    using FileVerification.Model;
    using FileVerification.WPF.ViewModelBase.Buss;
    using ClientDLL;

    /// <summary>
    /// 文本、表格、图片替换
    /// </summary>
    public partial class WordEditVmBuss_FjJl : WordeEditVmBussBase
    {
        /// <summary>
        /// 获取从质量安全部门下发固定格式数据表
        /// </summary>
        /// <param name="prjFileInfo">校验结果文件</param>
        /// <param name="tb">数据表格</param>
        /// <returns>投标函附录偏离表</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private WordDataTable GetDbTable_ZLAQBF(BidderFileInfo prjFileInfo, ProjectTable tb)
        {
            // The method returns null when no table is given. It also returns null when
            // TableValidateList has no entry whose TableIndentity equals the table's Identity, so
            // callers must handle null rather than an empty table.
            if (tb == null)
            {
                return null;
            }

            var validateEntity = prjFileInfo.TableValidateList.FirstOrDefault(f => f.TableIndentity == tb.Identity);
            if (validateEntity == null)
            {
                return null;
            }

            var dbTable = new WordDataTable();

            // The bookmark name defaults to the table name and is replaced only by a non-empty
            // WordMark from the table's validation entry.
            dbTable.MarkName = tb.Name;
            dbTable.TableName = tb.Name;
            if (!string.IsNullOrEmpty(validateEntity.WordMark))
                dbTable.MarkName = validateEntity.WordMark;

            // rowIndex also acts as a mode switch. At 1, the first shown column builds the
            // two-level header below. When IsUpdateTableTitle is "是" it starts at 2, so that
            // branch never runs and every shown column becomes a plain centred header cell on row
            // 2.
            int rowIndex = 1;
            if (validateEntity.IsUpdateTableTitle == "是") { rowIndex = 2; dbTable.TableName = tb.Name; }

            // row, cell and columnIndex are running state for the header loop. row is pushed to
            // dbTable only when it is complete.
            var row = new Row();
            var cell = new Cell();
            int columnIndex = 1;


            // A column is kept only when ValidateList has an entry with the same Name whose
            // IsShowInWordTable is not "否". A column with no validation entry is dropped from the
            // header.
            foreach (var column in tb.TabColumns)
            {
                var columnValidate = prjFileInfo.ValidateList.FirstOrDefault(f => f.Name == column.Name);
                if (columnValidate != null && columnValidate.IsShowInWordTable != "否")
                {
                    // Only the first shown column can enter this branch, because the branch ends
                    // by moving rowIndex to 2.
                    if (rowIndex == 1)
                    {
                        // The first column's name goes in column 1. RowSpan is taken from the
                        // validation entry when set, and Convert.ToInt32 throws if that text is
                        // not numeric.
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = columnIndex;
                        cell.OriginalValue = column.Name;
                        if (!string.IsNullOrEmpty(columnValidate.RowSpan))
                            cell.RowSpan = Convert.ToInt32(columnValidate.RowSpan);
                        row.Cells.Add(cell);
                        columnIndex = columnIndex + 1;

                        // Worked layout: the name sits at column 1 and "检查项" at column 2 spanning
                        // 5, leaving columnIndex at 3. The loop below increments before placing
                        // each cell, so the five empty filler cells land at columns 4 through 8.
                        int insideColspan = 5;

                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = columnIndex;
                        cell.ColSpan = insideColspan;
                        cell.OriginalValue = "检查项";
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;

                        row.Cells.Add(cell);
                        columnIndex = columnIndex + 1;

                        for (int i = 0; i < insideColspan; i++)
                        {
                            columnIndex = columnIndex + 1;
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = columnIndex;
                            row.Cells.Add(cell);
                        }

                        // Once header row 1 is stored, row 2 starts with an empty cell at column
                        // 1, so later column names begin at column 2. For shown columns A, B, C
                        // this gives row 1 = A, 检查项, fillers and row 2 = blank, B, C.
                        dbTable.Rows.Add(row);

                        columnIndex = 1;
                        rowIndex = rowIndex + 1;
                        row = new Row();
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = columnIndex;
                        row.Cells.Add(cell);
                        columnIndex = columnIndex + 1;
                    }
                    else
                    {
                        // Every shown column after the first becomes a centred header cell on the
                        // current row.
                        cell = new Cell();
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = columnIndex;
                        cell.OriginalValue = column.Name;
                        row.Cells.Add(cell);
                        columnIndex = columnIndex + 1;
                    }
                }
            }
            // CellCount is fixed at 7 however many columns were shown. The last header row is
            // added even when no column passed the filter; it is then the empty row created before
            // the loop.
            dbTable.CellCount = 7;
            dbTable.Rows.Add(row);
            rowIndex = rowIndex + 1;

            // Each source row becomes one Word row, with no RowState filtering here. Its cells are
            // matched to ValidateList by the value's Name, using the same visibility rule as the
            // header.
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                foreach (var item in tb.TabRows)
                {
                    columnIndex = 1;
                    row = new Row();
                    foreach (var itemColumn in item.TabRows)
                    {
                        var columnValidate = prjFileInfo.ValidateList.FirstOrDefault(f => f.Name == itemColumn.Value.Name);
                        if (columnValidate != null && columnValidate.IsShowInWordTable != "否")
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = columnIndex;

                            // A boolean column prints "是" only when the value is non-null and
                            // equals "是" or exactly "true". Anything else, including null, "True"
                            // or "1", prints "否".
                            if (columnValidate.TypeInword == IsAssertType.bool_.ToString())
                            {
                                if (itemColumn.Value.Value != null && (itemColumn.Value.Value.ToLower() == "是" || itemColumn.Value.Value == "true"))
                                    cell.OriginalValue = YesOrNo.是.ToString();
                                else
                                    cell.OriginalValue = YesOrNo.否.ToString();

                            }
                            else if (columnValidate.Type.ToLower() == "date" && !string.IsNullOrEmpty(itemColumn.Value.Value) && DateTime.TryParse(itemColumn.Value.Value, out DateTime dt))
                            {
                                // Date types are reformatted only when the text parses with
                                // DateTime.TryParse under the current culture. For example,
                                // "2021-3-5" becomes "2021/03/05" for date, "2021" for year and
                                // "03/2021" for month. In these custom formats "/" is the
                                // culture's date separator.
                                cell.OriginalValue = dt.ToString("yyyy/MM/dd");
                            }
                            else if (columnValidate.Type.ToLower() == "year" && !string.IsNullOrEmpty(itemColumn.Value.Value) && DateTime.TryParse(itemColumn.Value.Value, out dt))
                            {
                                cell.OriginalValue = dt.ToString("yyyy");
                            }
                            else if (columnValidate.Type.ToLower() == "month" && !string.IsNullOrEmpty(itemColumn.Value.Value) && DateTime.TryParse(itemColumn.Value.Value, out dt))
                            {
                                cell.OriginalValue = dt.ToString("MM/yyyy");
                            }
                            else
                            {
                                // Other types, and dates that are empty or do not parse, keep the
                                // stored text unchanged, including null.
                                cell.OriginalValue = itemColumn.Value.Value;
                            }

                            // Identity "是" columns are centred and all others left aligned; every
                            // data cell is vertically centred.
                            if (columnValidate.Identity == "是")
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            }
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cell);
                            columnIndex = columnIndex + 1;
                        }
                    }
                    dbTable.Rows.Add(row);
                    rowIndex = rowIndex + 1;
                }
            }

            return dbTable;
        }

        /// <summary>
        /// 获取专业工程师表格数据
        /// </summary>
        /// <param name="prjFileInfo">校验结果数据</param>
        /// <param name="inputTableList">数据表格列表</param>
        /// <param name="markName">书签名称</param>
        /// <returns>投标函附录偏离表</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<WordDataTable> GetSupervisingEngineerDbTable(BidderFileInfo prjFileInfo, List<ProjectTable> inputTableList, string markName)
        {
            // One WordDataTable is produced per row of the safety summary table, or exactly one
            // when that table is missing or has no rows. The returned list therefore always holds
            // at least one table.
            List<WordDataTable> tabs = new List<WordDataTable>();
            // Appending string.Empty lets a table with a null Name be tested without an exception.
            // Only the first table whose name matches is used.
            var _tb = inputTableList.FirstOrDefault(t => (t.Name + string.Empty).Contains("工程质量安全要求汇总表"));
            bool isExistsDynamicRow = _tb != null && _tb.TabRows != null && _tb.TabRows.Count > 0;
            int loopCount = isExistsDynamicRow ? _tb.TabRows.Count : 1;
            for (int j = 0; j < loopCount; j++)
            {
                string dbId = isExistsDynamicRow ? _tb.TabRows[j].TabRows.FirstOrDefault(t => t.Value.Name == "是否超标准指标").Value.Value : "";
                var dbTable = new WordDataTable();
                // A table is dynamic only when there are two or more source rows. Each dynamic
                // table gets the bookmark markName + "_" + RowId, and a RowId that parses as a
                // GUID is rewritten in the hyphenated "D" form. With exactly one row the plain
                // markName is used, but that row still supplies the values.
                dbTable.IsDynamicTable = loopCount > 1;
                if (dbTable.IsDynamicTable)
                {
                    string RowId = _tb.TabRows[j].RowId;
                    if (Guid.TryParse(RowId, out Guid guid)) { RowId = guid.ToString("D"); }
                    dbTable.MarkName = markName + "_" + RowId;
                }
                else
                {
                    dbTable.MarkName = markName;
                }
                dbTable.CellCount = 6;
                dbTable.TableName = markName;
                var row = new Row();
                var cell = new Cell();
                // index counts fields 1 and 2 within a Word row, so each row holds two label/value
                // pairs.
                int columnIndex = 1, rowIndex = 1, index = 0;

                // Without a summary table the loop runs over an empty list and no field rows are
                // written.
                foreach (var info in _tb != null ? _tb.TabColumns : new List<ProjectSpecializedInfo>())
                {
                    index++;
                    if (index == 1) { row = new Row(); columnIndex = 1; }
                    // Each field emits a label cell (ColSpan 0, since i is 0 there) and a value
                    // cell (ColSpan 1). The first field takes columns 1 and 2, columnIndex then
                    // jumps to 4, so the second field takes 4 and 5 and columnIndex ends at 7.
                    for (int i = 0; i <= 1; i++)
                    {
                        cell = new Cell();
                        cell.ColIndex = columnIndex;
                        cell.RowIndex = rowIndex;
                        if (i == 0)
                        {
                            cell.ColSpan = i;
                            cell.OriginalValue = info.Name;
                            columnIndex = columnIndex + 1;
                        }
                        else
                        {
                            cell.ColSpan = 1;
                            // A value is read only from source row j, by the entry whose Key
                            // equals the column name. Without dynamic rows the value cell is never
                            // assigned text, so the date reformatting below changes nothing.
                            if (isExistsDynamicRow)
                            {
                                cell.OriginalValue = _tb.TabRows[j].TabRows.FirstOrDefault(f => f.Key == info.Name).Value.Value;
                            }
                            if (info.Type.ToLower() == "date" && !string.IsNullOrEmpty(cell.OriginalValue) && DateTime.TryParse(cell.OriginalValue, out DateTime dt))
                            {
                                cell.OriginalValue = dt.ToString("yyyy/MM/dd");
                            }
                            else if (info.Type.ToLower() == "year" && !string.IsNullOrEmpty(cell.OriginalValue) && DateTime.TryParse(cell.OriginalValue, out dt))
                            {
                                cell.OriginalValue = dt.ToString("yyyy");
                            }
                            else if (info.Type.ToLower() == "month" && !string.IsNullOrEmpty(cell.OriginalValue) && DateTime.TryParse(cell.OriginalValue, out dt))
                            {
                                cell.OriginalValue = dt.ToString("MM/yyyy");
                            }
                            columnIndex = columnIndex + 2;
                        }
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        row.Cells.Add(cell);
                    }
                    // A row is flushed after every second field, and the check after the loop
                    // flushes a final single-field row. For example, three fields give rows [A, B]
                    // and [C].
                    if (index == 2)
                    {
                        dbTable.Rows.Add(row);
                        rowIndex = rowIndex + 1;
                        index = 0;
                    }
                }
                if (index == 1)
                {
                    dbTable.Rows.Add(row);
                    rowIndex = rowIndex + 1;
                }
                // The measurement sections are rebuilt inside the per-row loop. Every returned
                // table therefore carries its own copy of all matching tables after its fields, in
                // inputTableList order.
                foreach (var tb in inputTableList.Where(t => (t.Name + string.Empty).Contains("工程质量实测实量汇总表") || (t.Name + string.Empty).Contains("承台、预埋板实测实量汇总表")))
                {
                    // Each section opens with a title row: one bold 12pt cell spanning 5 that
                    // holds the source table's name.
                    row = new Row();
                    cell = new Cell();
                    columnIndex = 1;
                    cell.ColIndex = columnIndex;
                    cell.ColSpan = 5;
                    cell.RowIndex = rowIndex;
                    cell.OriginalValue = tb.Name;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.FontSize = 12f;
                    cell.Style.IsBlod = true;
                    row.Cells.Add(cell);
                    dbTable.Rows.Add(row);
                    rowIndex = rowIndex + 1;

                    row = new Row();
                    List<Cell> _templateRow = new List<Cell>();
                    // Header cells skip hidden columns and Identity "是" columns. Each cell
                    // advances columnIndex by 1 plus its ColSpan; for example, spans 0, 1, 2 place
                    // cells at columns 1, 2 and 4 and leave columnIndex at 7.
                    foreach (var column in tb.TabColumns)
                    {
                        var columnValidate = prjFileInfo.ValidateList.FirstOrDefault(f => f.Name == column.Name);
                        if (columnValidate != null && columnValidate.Identity != "是" && columnValidate.IsShowInWordTable != "否")
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = columnIndex;
                            cell.OriginalValue = column.Name;
                            if (!string.IsNullOrEmpty(columnValidate.ColSpan))
                                cell.ColSpan = Helper.ToInt(columnValidate.ColSpan);
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cell);
                            columnIndex = columnIndex + 1 + cell.ColSpan;
                            // _templateRow records each header cell's position and span for the
                            // blank rows built below.
                            _templateRow.Add(cell);
                        }
                    }
                    dbTable.Rows.Add(row);
                    rowIndex = rowIndex + 1;
                    if (tb.TabRows != null && tb.TabRows.Count > 0)
                    {
                        // Rows whose RowState equals the name of RowType.deleted are skipped. Data
                        // cells use the same filter, date formats and span stepping as the header,
                        // so each value lands under its header cell.
                        foreach (var rows in tb.TabRows.Where(t => t.RowState != RowType.deleted.ToString()))
                        {
                            columnIndex = 1;
                            row = new Row();
                            foreach (var itemColumn in rows.TabRows)
                            {
                                var columnValidate = prjFileInfo.ValidateList.FirstOrDefault(f => f.Name == itemColumn.Value.Name);
                                if (columnValidate != null && columnValidate.Identity != "是" && columnValidate.IsShowInWordTable != "否")
                                {
                                    cell = new Cell();
                                    cell.RowIndex = rowIndex;
                                    cell.ColIndex = columnIndex;
                                    cell.OriginalValue = itemColumn.Value.Value;

                                    if (columnValidate.Type.ToLower() == "date" && !string.IsNullOrEmpty(cell.OriginalValue) && DateTime.TryParse(cell.OriginalValue, out DateTime dt))
                                    {
                                        cell.OriginalValue = dt.ToString("yyyy/MM/dd");
                                    }
                                    else if (columnValidate.Type.ToLower() == "year" && !string.IsNullOrEmpty(cell.OriginalValue) && DateTime.TryParse(cell.OriginalValue, out dt))
                                    {
                                        cell.OriginalValue = dt.ToString("yyyy");
                                    }
                                    else if (columnValidate.Type.ToLower() == "month" && !string.IsNullOrEmpty(cell.OriginalValue) && DateTime.TryParse(cell.OriginalValue, out dt))
                                    {
                                        cell.OriginalValue = dt.ToString("MM/yyyy");
                                    }

                                    if (!string.IsNullOrEmpty(columnValidate.ColSpan))
                                        cell.ColSpan = Helper.ToInt(columnValidate.ColSpan);
                                    if (columnValidate.Identity == "是")
                                    {
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    }
                                    else
                                    {
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    }
                                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    row.Cells.Add(cell);
                                    columnIndex = columnIndex + 1 + cell.ColSpan;
                                }
                            }
                            dbTable.Rows.Add(row);
                            rowIndex = rowIndex + 1;
                        }
                    }
                    else
                    {
                        // A section with no rows at all gets three blank rows, each copying every
                        // header cell's ColIndex and ColSpan. A section whose rows are all deleted
                        // gets neither data rows nor blank rows.
                        for (int i = 0; i < 3; i++)
                        {
                            var row1 = new Row();
                            foreach (var _cell in _templateRow)
                            {
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.ColIndex = _cell.ColIndex;
                                cell.ColSpan = _cell.ColSpan;
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                row1.Cells.Add(cell);
                            }
                            dbTable.Rows.Add(row1);
                            rowIndex = rowIndex + 1;
                        }
                    }

                }
                // Tables are added in source-row order, so the list matches the summary table's
                // row order.
                tabs.Add(dbTable);
            }
            return tabs;
        }
    }
}
