// ReSharper disable InconsistentNaming

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sj.VmBuss
{
    public partial class WordEditVmBuss_Sj : WordeEditVmBussBase
    {

        /// <summary>
        /// 获取认定结果
        /// </summary>
        /// <param name="bidderFile"></param>
        /// <param name="inputTableList"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordDataTable GetBiddersumRyhzTable(BidderFileInfo bidderFile, IList<ProjectTable> inputTableList, string markName)
        {
            // Picks the first input table of type TabRyhz. A null return here or below means there
            // is no table to build, and no header rows are produced.
            var table = inputTableList.FirstOrDefault(p => p.TableType == TableFromType.TabRyhz);
            if (table == null)
            {
                return null;
            }

            // Takes the first table validation whose DataConfigId matches the table's Id and that
            // has at least one column validation. Without a match the method returns null, even
            // when the table exists.
            var tableValidate =
                bidderFile.TableValidateList.FirstOrDefault(
                    p => p.DataConfigId == table.Id && p.ColumnValidateList.Any());
            if (tableValidate == null)
            {
                return null;
            }
            //开始获取Word数据并且添加到 Word中
            var isWordTable = new WordDataTable();
            // The bookmark name defaults to the table name. A non-empty WordMark from the
            // validation replaces it.
            isWordTable.MarkName = table.Name;
            if (!string.IsNullOrEmpty(tableValidate.WordMark))
            {
                isWordTable.MarkName = tableValidate.WordMark;
            }
            // Data starts at row 1, or at row 2 when IsUpdateTableTitle is exactly "yes". That
            // string match is case-sensitive.
            var rowIndex = 1; //word table rowindex
            if (tableValidate.IsUpdateTableTitle == "yes")
            {
                rowIndex = 2;
            }
            isWordTable.TableName = table.Name;
            // Eleven matches the rightmost header position. Columns 1 to 7 are single headers,
            // 待审核内容 sits at 8, and 评审意见 lands at 11.
            isWordTable.CellCount = 11;
            // Collects every header cell except 待审核内容 (eleven in all: seven first-row cells, 评审意见
            // and three second-row cells). It is later used as the column template for the blank
            // rows.
            var cellList = new List<Cell>();
            var colIndex = 1;
            // First header row: seven single-column headers, one two-column group header and 评审意见.
            // Each uses the same row index and centered alignment, with a fixed width per column.
            var row = new Row();
            var cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "姓名";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            row.Cells.Add(cell);
            cellList.Add(cell);
            colIndex++;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "身份证号";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 150;
            row.Cells.Add(cell);
            cellList.Add(cell);
            colIndex++;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "职业资格类型";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            row.Cells.Add(cell);
            cellList.Add(cell);
            colIndex++;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "职业资格等级";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 150;
            row.Cells.Add(cell);
            cellList.Add(cell);
            colIndex++;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "证书编号";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 200;
            row.Cells.Add(cell);
            cellList.Add(cell);
            colIndex++;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "有效期";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            row.Cells.Add(cell);
            cellList.Add(cell);
            colIndex++;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "数据来源";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            row.Cells.Add(cell);
            cellList.Add(cell);
            colIndex++;
            // This header gets ColSpan 2 and is added to the row but not to cellList. So blank
            // rows created later have no cell at column 8 from it, only from the second-row header
            // that also sits at 8.
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.ColSpan = 2;
            cell.OriginalValue = "待审核内容";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 200;
            row.Cells.Add(cell);
            // Jumps from 8 to 11, so 评审意见 is placed at column 11 rather than directly after the
            // spanned header.
            colIndex = colIndex + 3;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "评审意见";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 120;
            row.Cells.Add(cell);
            cellList.Add(cell);
            isWordTable.Rows.Add(row);
            rowIndex++;
            // Second header row: three sub-headers at columns 8, 9 and 10. They share one row
            // index that is one below the first header row.
            colIndex = 8;
            row = new Row();
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "最终结论";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            row.Cells.Add(cell);
            cellList.Add(cell);
            colIndex++;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "评标委员会待审核原因";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 100;
            row.Cells.Add(cell);
            cellList.Add(cell);
            colIndex++;
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "下次报名是否认定";
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.Width = 200;
            row.Cells.Add(cell);
            cellList.Add(cell);
            isWordTable.Rows.Add(row);
            rowIndex++;
            // Only columns not marked ExcelIsRead.No take part. They are used below solely to look
            // up each cell's configured horizontal alignment by name.
            var columns = table.TabColumns.Where(p => p.ExcelRead != ExcelIsRead.No).ToArray();

            // With data rows, one Word row is built per table row. Without any, the else branch
            // emits three empty rows shaped like the header template.
            if (table.TabRows != null && table.TabRows.Count > 0)
            {

              
                foreach (var item in table.TabRows)
                {
                    // Column numbering restarts at 1 for each data row and advances only for cells
                    // that are written. Skipped cells therefore shift later cells left rather than
                    // leaving gaps.
                    colIndex = 1;
                    row = new Row();
                    foreach (var column in item.TabRows)
                    {
                        var cellInfo = column.Value;
                        // The cell's validation is found by matching its Id against DataConfigId.
                        // Cells with no validation, or with IsShowInWordTable equal to 否, are left
                        // out of the Word row entirely.
                        var columnValidate = bidderFile.ValidateList.FirstOrDefault(p => p.DataConfigId == cellInfo.Id);
                        if (columnValidate==null
                            ||  columnValidate.IsShowInWordTable  == YesOrNo.否.ToString())
                        {
                            continue;
                        }
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;

                        //如果是Excel中的判断结果
                        if(columnValidate.TypeInword==TypeInWord.Excel)
                        {
                            // For Excel-typed results, only "yes" (any case) or "是" becomes 是.
                            // Anything else, including null, becomes 否, and the cell is centered.
                            if (cellInfo.Value!=null)
                            { 
                                if(cellInfo.Value.ToLower() == "yes"||cellInfo.Value== "是")
                                {
                                    cell.OriginalValue = YesOrNo.是.ToString();
                                }
                                else
                                {
                                    cell.OriginalValue = YesOrNo.否.ToString();
                                }
                            }
                            else
                            {
                                cell.OriginalValue = YesOrNo.否.ToString();
                            }
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else
                        {
                            // Type is compared lower-cased. datetime gives a year, zero-padded
                            // month and day with Chinese separators; datetime1 gives the same
                            // zero-padded parts separated by slashes; datetimechina uses Chinese
                            // separators without zero padding.
                            if (columnValidate.Type.ToLower() == "datetime"
                                && !string.IsNullOrEmpty(cellInfo.Value)
                            && DateTime.TryParse(cellInfo.Value, out var getDateTime))
                            {
                                cell.OriginalValue = getDateTime.ToString("yyyy年MM月dd日");
                            }
                            else if (columnValidate.Type.ToLower() == "datetime1"
                                && !string.IsNullOrEmpty(cellInfo.Value)
                                && DateTime.TryParse(cellInfo.Value, out getDateTime))
                            {
                                cell.OriginalValue = getDateTime.ToString("yyyy/MM/dd");
                            }
                            else if (columnValidate.Type.ToLower() == "datetimechina"
                                && !string.IsNullOrEmpty(cellInfo.Value)
                                && DateTime.TryParse(cellInfo.Value, out getDateTime))
                            {
                                cell.OriginalValue = getDateTime.ToString("yyyy年M月d日");
                            }
                            else
                            {
                                // Reached for any other type, or when a date value is empty or
                                // fails DateTime.TryParse. The raw text is then copied unchanged,
                                // and null stays null.
                                cell.OriginalValue = cellInfo.Value;
                            }
                        }
                        // Looks up the alignment configured for the column with this cell's name.
                        // Only 居左, 居中 and 居右 are recognised. Any other value, or no matching
                        // column, keeps whatever alignment the cell already has.
                        var horizontalAlignment = columns.Where(p => p.Name == cellInfo.Name)
                            .Select(p => p.WordHorizontalAlignment).FirstOrDefault();
                        switch (horizontalAlignment)
                        {
                            case "居左":
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                break;
                            case "居中":
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                break;
                            case "居右":
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                break;
                        }

                        // An Identity of "yes" forces centering. Because it runs last, it
                        // overrides the configured alignment.
                        if (columnValidate != null && columnValidate.Identity == "yes"  )
                        {
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        row.Cells.Add(cell);
                        colIndex++;
                    }
                    // Every table row adds a Word row, even when all its cells were skipped, so
                    // the row index still advances.
                    isWordTable.Rows.Add(row);
                    rowIndex++;
                }
            }
            else
            {
                // Three placeholder rows copy each template cell's ColIndex and ColSpan. They
                // carry no value and are left-aligned and vertically centered.
                for (int i = 0; i < 3; i++)
                {
                    row = new Row();
                    foreach (var cellInfo in cellList)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = cellInfo.ColIndex;
                        cell.ColSpan = cellInfo.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    isWordTable.Rows.Add(row);
                    rowIndex++;
                }
            }
            // Holds the two header rows followed by either the data rows or the three empty rows.
            return isWordTable;
        }

        /// <summary>
        /// 获取明细表Word数据
        /// </summary>
        /// <param name="bidderFile"></param>
        /// <param name="inputTableList"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordDataTable GetBjmxb(BidderFileInfo bidderFile, IList<ProjectTable> inputTableList)
        {

            // Same entry checks as the TabRyhz builder, but for the TabBjmxb table. A null return
            // means either no such table or no validation with column validations for it.
            var table = inputTableList.FirstOrDefault(p => p.TableType == TableFromType.TabBjmxb);
            if (table == null)
            {
                return null;
            }

            var tableValidate =
                bidderFile.TableValidateList.FirstOrDefault(
                    p => p.DataConfigId == table.Id && p.ColumnValidateList.Any());
            if (tableValidate == null)
            {
                return null;
            }

            #region 获取Word数据并且添加到 Word中
            var isWordTable = new WordDataTable();
            // Bookmark and table name start as the table name. A non-empty WordMark overrides only
            // the bookmark name.
            isWordTable.MarkName = table.Name;
            isWordTable.TableName = table.Name;
            if (!string.IsNullOrEmpty(tableValidate.WordMark))
            {
                isWordTable.MarkName = tableValidate.WordMark;
            }
            var rowIndex = 1; //word table rowindex
            // As in the other builder, "yes" shifts the first written row from 1 to 2.
            if (tableValidate.IsUpdateTableTitle == "yes")
            {
                rowIndex = 2;
            }

            //表标题
            isWordTable.TableName = table.Name;

            var row = new Row();
            var cell = new Cell();
            var colIndex = 1;
            // Unlike the fixed header of the other builder, headers here come from every column
            // not marked ExcelIsRead.No, in configured order.
            var columns = table.TabColumns.Where(p => p.ExcelRead != ExcelIsRead.No).ToArray();

            // Reads the project info entry whose Column is "Name". Any value other than 施工,
            // including a missing entry (null), makes isLargeProject true.
            var xmlx = bidderFile.ProjectInfoList.Where(p => p.Column == "Name")
                .Select(p => p.Value).FirstOrDefault();
            var isLargeProject = xmlx != "施工";

            // Fixed widths keyed by exact header text. Headers not listed here keep the Cell's
            // default width.
            var dictWidth = new Dictionary<string,float>();
            dictWidth.Add("姓名", 80);
            dictWidth.Add("施工项目", 120);
            dictWidth.Add("施工综合单价（元/平方米）", 200);
            dictWidth.Add("预计本项目所需时间", 100);
            dictWidth.Add("计划开工时间", 100);
            dictWidth.Add("计划竣工时间", 100);
            dictWidth.Add("工期", 100);
            foreach (var column in columns)
            {
                // When isLargeProject is true, the 计划开工时间 column is dropped from the header. The
                // data loop drops the same cell so the two stay aligned.
                if (isLargeProject && (column.Name == "计划开工时间"))
                {
                    continue;
                }
                // Header cells depend only on column configuration. They are not filtered by
                // ValidateList, unlike the data cells below.
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = column.Name;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                if (dictWidth.ContainsKey(column.Name))
                {
                    cell.Style.Width = dictWidth[column.Name];
                }

                row.Cells.Add(cell);
                colIndex++;
            }
            // colIndex ends one past the last header. For example, five eligible columns with one
            // dropped leave colIndex at 5, giving CellCount 4.
            isWordTable.CellCount = colIndex - 1;
            isWordTable.Rows.Add(row);
            rowIndex++;

            var sortIndex = 1;

            if (table.TabRows != null && table.TabRows.Count > 0)
            {
                // preKey holds the 序号 value of the row that started the current group. The group
                // lookup expects every row to carry a 序号 entry.
                string preKey = null;
                foreach (var item in table.TabRows)
                {
                    // rowspan is the size of the group this row starts, or -1 when the row
                    // continues an earlier group.
                    int rowspan = 0;
                    if (sortIndex++ <= table.TabRows.Count)
                    {
                        // A row whose 序号 equals preKey continues the current group. It is marked
                        // -1 so its 施工项目 cell is not emitted.
                        if (preKey != null && preKey == item.TabRows["序号"].Value)
                        {
                            rowspan = -1;
                        }
                        else
                        {
                            preKey = item.TabRows["序号"].Value;
                            // Counts consecutive rows from this row's position that share its 序号,
                            // stopping at the first different value. For 序号 values A, A, A, B, the
                            // first row gets 3, the next two get -1 and the B row gets 1.
                            for (int i = table.TabRows.IndexOf(item); i < table.TabRows.Count; i++)
                            {
                                if (preKey == table.TabRows[i].TabRows["序号"].Value)
                                {
                                    rowspan++;
                                    continue;
                                }
                                break;
                            }
                        }
                    }

                    // Column numbering restarts per row. It is also advanced for the suppressed
                    // 施工项目 cell so later cells keep their positions under a merged cell.
                    colIndex = 1;
                    row = new Row();
                    foreach (var column in item.TabRows)
                    {
                        var cellInfo = column.Value;
                        // Mirrors the header rule: on large projects the 计划开工时间 value is never
                        // written.
                        if (isLargeProject && cellInfo.Name == "计划开工时间")
                        {
                            continue;
                        }
                        // The lookup matches the cell's Id against DataConfigId. Cells without a
                        // validation, or with IsShowInWordTable set to 否, are skipped without
                        // advancing colIndex.
                        var columnValidate =
                            bidderFile.ValidateList.FirstOrDefault(p => p.DataConfigId == cellInfo.Id);
                        if (columnValidate == null
                            || columnValidate.IsShowInWordTable == YesOrNo.否.ToString())
                        {
                            continue;
                        }
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;
                        // 施工项目 cells are merged across a 序号 group. Only the group's first row
                        // writes one, with RowSpan set to the group size minus one (group of 3
                        // gives 2, a single row gives 0), vertically centered.
                        if(cellInfo.Name == "施工项目")
                        {
                            if (rowspan > 0)
                            {
                                cell.RowSpan = rowspan - 1;
                            }
                            else
                            {
                                // Continuation rows skip the 施工项目 cell but still consume its
                                // column number. This leaves that column free for the merged cell
                                // from the group's first row.
                                colIndex++;
                                continue;
                            }

                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        }
                        //如果是Excel中的判断结果
                        if (columnValidate.TypeInword == TypeInWord.Excel)
                        {
                            // Excel-typed results collapse to 是 only for "yes" (any case) or "是".
                            // Null or any other text becomes 否, and the cell is centered.
                            if (cellInfo.Value != null)
                            {
                                if (cellInfo.Value.ToLower() == "yes" || cellInfo.Value == "是")
                                {
                                    cell.OriginalValue = YesOrNo.是.ToString();
                                }
                                else
                                {
                                    cell.OriginalValue = YesOrNo.否.ToString();
                                }
                            }
                            else
                            {
                                cell.OriginalValue = YesOrNo.否.ToString();
                            }
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else
                        {

                            // Same three lower-cased date types and formats as the other builder.
                            // An empty or unparseable value falls through to the raw text.
                            if (columnValidate.Type.ToLower() == "datetime"
                                && !string.IsNullOrEmpty(cellInfo.Value)
                                && DateTime.TryParse(cellInfo.Value, out var getDateTime))
                            {
                                cell.OriginalValue = getDateTime.ToString("yyyy年MM月dd日");
                            }
                            else if (columnValidate.Type.ToLower() == "datetime1"
                                     && !string.IsNullOrEmpty(cellInfo.Value)
                                     && DateTime.TryParse(cellInfo.Value, out getDateTime))
                            {
                                cell.OriginalValue = getDateTime.ToString("yyyy/MM/dd");
                            }
                            else if (columnValidate.Type.ToLower() == "datetimechina"
                                     && !string.IsNullOrEmpty(cellInfo.Value)
                                     && DateTime.TryParse(cellInfo.Value, out getDateTime))
                            {
                                cell.OriginalValue = getDateTime.ToString("yyyy年M月d日");
                            }
                            else
                            {
                                cell.OriginalValue = cellInfo.Value;
                            }
                        }

                        // The configured alignment, looked up by the cell's name, replaces the
                        // earlier centering only for 居左, 居中 or 居右.
                        var horizontalAlignment = columns.Where(p => p.Name == cellInfo.Name)
                            .Select(p => p.WordHorizontalAlignment).FirstOrDefault();
                        switch (horizontalAlignment)
                        {
                            case "居左":
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                break;
                            case "居中":
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                break;
                            case "居右":
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                break;
                        }

                        // Identity "yes" re-centers the cell after the configured alignment.
                        // Identity columns are therefore always centered.
                        if (columnValidate != null && columnValidate.Identity == "yes")
                        {
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }

                        row.Cells.Add(cell);
                        colIndex++;
                    }
                    // One Word row per table row, after the header. The row index advances even if
                    // every cell was skipped.
                    isWordTable.Rows.Add(row);
                    rowIndex++;
                }
            }

            #endregion

            // With no data rows, the returned table holds only the header row.
            return isWordTable;
        }
    }

}
