/*
 * Builds the Word table for a bidder's website basic-information section from parsed input tables.
 * It finds the main information table and four child tables by name, then pairs each main row with
 * the child rows whose "mainId" equals that row's "code". The pairs go into one flat list: a main
 * entry, then its four child entries, repeated for each main row. A second pass turns that list
 * into WordDataTable rows. Main entries become a fixed grid of labelled validation fields, and
 * child entries become a titled grid of their own records.
 */
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;

namespace FileVerification.WPF.Bid.ViewModel.Areas.JaltaLin.VmBuss
{
    public partial class WordEditVmBuss_JaltaLin : WordeEditVmBussBase
    {
        /// <summary>
        /// 格式: 网站基本信息
        /// </summary>
        /// <param name="bidderFile"></param>
        /// <param name="inputTableList"></param>
        /// <param name="bidInfoList"></param>
        /// <param name="markName"></param>
        /// <returns></returns>
        public WordDataTable GetBidderSqrSituation(BidderFileInfo bidderFile, List<ProjectTable> inputTableList, ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList, string markName)
        {
            // Returned unchanged, with no rows, when the main table is absent, so callers get an
            // empty table carrying only the cell count and mark name.
            var dataTable = new WordDataTable();
            dataTable.CellCount = 24;
            dataTable.MarkName = markName;
            dataTable.TableName = markName;
            var row = new Row();
            var cell = new Cell();
            int colindex = 1;
            int rowidx = 1;
            // The main table is found by name; only the first match is used if several input
            // tables share that name.
            var table = inputTableList.FirstOrDefault(p => p.Name == Constants.WEBSITE_JB_INFO);
            List<ProjectTable> tables = new List<ProjectTable>();
            // The four child tables are optional, and each missing one still gets a placeholder
            // entry below, so every main entry is always followed by exactly four child entries.
            var table2 = inputTableList.FirstOrDefault(p => p.Name == "法定代表人");
            var table3 = inputTableList.FirstOrDefault(p => p.Name == "授权代表人");
            var table4 = inputTableList.FirstOrDefault(p => p.Name == "项目负责人");
            var table5 = inputTableList.FirstOrDefault(p => p.Name == "项目联系人");
            if (table == null) return dataTable;//解析表格为空，则不输出
            // With no main rows, one placeholder main entry and four empty child entries are still
            // emitted, so the document shows the labelled fields and blank child grids instead of
            // nothing.
            if (table.TabRows == null || table.TabRows.Count == 0)//解析表格没数据，则默认输出空数据
            {
                // Id is copied from the main table, but Pid is left unset; the output loop relies
                // on an empty Pid to recognise a main entry.
                var table1Item = new ProjectTable();
                table1Item.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                table1Item.Id = table.Id;
                table1Item.Bookmark = markName;
                table1Item.Name = markName;
                //子表有数据时，以子表行数为准,没有就按主表的默认空
                table1Item.TabColumns = table.TabColumns;

                // Pid is set even when the child table is missing. This marks the entry as a
                // child, so the output loop renders it with the child layout rather than the
                // main-entry layout.
                var table2Copy = new ProjectTable();
                table2Copy.Pid = table.Id;
                if (table2 != null)
                {
                    table2Copy.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    //子表有数据时，以子表行数为准,没有就按主表的默认空
                    table2Copy.TabColumns = table2.TabColumns;
                    table2Copy.Name = table2.Name;
                }
                var table3Copy = new ProjectTable();
                table3Copy.Pid = table.Id;
                if (table3 != null)
                {
                    table3Copy.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    //子表有数据时，以子表行数为准,没有就按主表的默认空
                    table3Copy.TabColumns = table3.TabColumns;
                    table3Copy.Name = table3.Name;
                }
                var table4Copy = new ProjectTable();
                table4Copy.Pid = table.Id;
                if (table4 != null)
                {
                    table4Copy.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    //子表有数据时，以子表行数为准,没有就按主表的默认空
                    table4Copy.TabColumns = table4.TabColumns;
                    table4Copy.Name = table4.Name;
                }
                var table5Copy = new ProjectTable();
                table5Copy.Pid = table.Id;
                if (table5 != null)
                {
                    table5Copy.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    //子表有数据时，以子表行数为准,没有就按主表的默认空
                    table5Copy.TabColumns = table5.TabColumns;
                    table5Copy.Name = table5.Name;
                }
                // The order matters: the output loop walks this list in order, so each main block
                // is printed before its four child blocks.
                tables.Add(table1Item);
                tables.Add(table2Copy);
                tables.Add(table3Copy);
                tables.Add(table4Copy);
                tables.Add(table5Copy);
            }
            else//有数据，则按行循环每一行输出
            {
                //翻译值
                foreach (var rowitem in table.TabRows)
                {
                    // Each main row becomes its own single-row entry. The main-entry branch of the
                    // output loop reads only TabRows[0], so one row per entry is what it expects.
                    var item = new ProjectTable();
                    item.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    item.Id = table.Id;
                    item.Bookmark = markName;
                    // The entry is named from the row's "name" cell, which becomes part of the
                    // section title when several entries are printed. Each main row is expected to
                    // carry a "name" entry.
                    item.Name = rowitem.TabRows.FirstOrDefault(p => p.Key == "name").Value.Value;
                    item.TabColumns = table.TabColumns;
                    item.TabRows.Add(rowitem);

                    // Fresh child containers are created for every main row, so child rows matched
                    // to one main row never leak into the next main row's block.
                    var table2Copy = new ProjectTable();
                    table2Copy.Pid = table.Id;
                    if (table2 != null)
                    {
                        table2Copy.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        //子表有数据时，以子表行数为准,没有就按主表的默认空
                        table2Copy.TabColumns = table2.TabColumns;
                        table2Copy.Name = table2.Name;
                    }
                    var table3Copy = new ProjectTable();
                    table3Copy.Pid = table.Id;
                    if (table3 != null)
                    {
                        table3Copy.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        //子表有数据时，以子表行数为准,没有就按主表的默认空
                        table3Copy.TabColumns = table3.TabColumns;
                        table3Copy.Name = table3.Name;
                    }
                    var table4Copy = new ProjectTable();
                    table4Copy.Pid = table.Id;
                    if (table4 != null)
                    {
                        table4Copy.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        //子表有数据时，以子表行数为准,没有就按主表的默认空
                        table4Copy.TabColumns = table4.TabColumns;
                        table4Copy.Name = table4.Name;
                    }
                    var table5Copy = new ProjectTable();
                    table5Copy.Pid = table.Id;
                    if (table5 != null)
                    {
                        table5Copy.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        //子表有数据时，以子表行数为准,没有就按主表的默认空
                        table5Copy.TabColumns = table5.TabColumns;
                        table5Copy.Name = table5.Name;
                    }

                    // Every child row is compared with the current main row, so a child row is
                    // attached to each main row whose "code" equals its "mainId". Duplicate codes
                    // therefore copy that child row under more than one main entry.
                    if (table2 != null && table2.TabRows != null && table2.TabRows.Count > 0)
                    {
                        foreach (var row2 in table2.TabRows)
                        {
                            // The comparison is a plain string equality between the child's
                            // "mainId" value and the main row's "code" value, so the match is
                            // case-sensitive and whitespace-sensitive.
                            var mainCode = row2.TabRows.FirstOrDefault(p => p.Key == "mainId").Value.Value;
                            if (mainCode == rowitem.TabRows.FirstOrDefault(p => p.Key == "code").Value.Value)
                            {
                                table2Copy.TabRows.Add(row2);
                            }
                        }
                    }
                    if (table3 != null && table3.TabRows != null && table3.TabRows.Count > 0)
                    {
                        foreach (var row2 in table3.TabRows)
                        {
                            var mainCode = row2.TabRows.FirstOrDefault(p => p.Key == "mainId").Value.Value;
                            if (mainCode == rowitem.TabRows.FirstOrDefault(p => p.Key == "code").Value.Value)
                            {
                                table3Copy.TabRows.Add(row2);
                            }
                        }
                    }
                    if (table4 != null && table4.TabRows != null && table4.TabRows.Count > 0)
                    {
                        foreach (var row2 in table4.TabRows)
                        {
                            var mainCode = row2.TabRows.FirstOrDefault(p => p.Key == "mainId").Value.Value;
                            if (mainCode == rowitem.TabRows.FirstOrDefault(p => p.Key == "code").Value.Value)
                            {
                                table4Copy.TabRows.Add(row2);
                            }
                        }
                    }
                    if (table5 != null && table5.TabRows != null && table5.TabRows.Count > 0)
                    {
                        foreach (var row2 in table5.TabRows)
                        {
                            var mainCode = row2.TabRows.FirstOrDefault(p => p.Key == "mainId").Value.Value;
                            if (mainCode == rowitem.TabRows.FirstOrDefault(p => p.Key == "code").Value.Value)
                            {
                                table5Copy.TabRows.Add(row2);
                            }
                        }
                    }
                    tables.Add(item);
                    tables.Add(table2Copy);
                    tables.Add(table3Copy);
                    tables.Add(table4Copy);
                    tables.Add(table5Copy);
                }
            }

            //添加自定义验证表头
            Dictionary<int, List<string>> lineValidateCol = new Dictionary<int, List<string>>();
            // Each dictionary entry is one output line of the main-entry grid, and the list holds
            // the ValidateList names whose label/value cell pairs go on that line, in
            // left-to-right order.
            var list = new List<string>() { "特别注明", "投标函中投标文件电子内容对应页码" };
            lineValidateCol.Add(1, list);
            list = new List<string>() { "注：", "云平台生成的投标文件电子内容打印标识的校验码是否与现场打印的投标函一致" };
            lineValidateCol.Add(2, list);
            list = new List<string>() { "投标函中投标文件电子内容对应页码", "现场递交的投标函上是否加盖投标人单位章", "投标人是否是线下递交纸质投标文件的投标人" };
            lineValidateCol.Add(3, list);
            // A fourth line holding only the "特别注明" pair is added only when both SortIdxCompare
            // checks pass for the bidder file's configured markName against the two section
            // constants.
            if (FormatHelper.SortIdxCompare(XmlHelper.GetXmlAttributeValue(bidderFile.XElementConfig, "markName"), Constants.WEBSITE_SQR_BASIC, true) && FormatHelper.SortIdxCompare(Constants.WEBSITE_XMBBL, XmlHelper.GetXmlAttributeValue(bidderFile.XElementConfig, "markName"), true))
            {
                list = new List<string>() { "特别注明" };
                lineValidateCol.Add(4, list);
            }

            // Entries named like the main table are excluded from both this count and the output.
            // With one main row there are five remaining entries, so section titles are printed
            // whenever any child placeholder exists.
            bool hasMuchTable = tables.Count(p => p.Name != Constants.WEBSITE_JB_INFO) > 1 ? true : false;
            //输出
            foreach (var table1 in tables.Where(p => p.Name != Constants.WEBSITE_JB_INFO))
            {
                // The column cursor and current row are reset for each entry, so every entry's
                // first line starts at column 1.
                colindex = 1;
                row = new Row();
                cell = new Cell();
                // An empty Pid identifies a main entry. Child entries take Pid from the main
                // table's Id, so they are told apart from main entries only when that Id is
                // non-empty.
                if (string.IsNullOrEmpty(table1.Pid))
                {
                    // The section title spans 23 columns and has no border. It is printed only
                    // when several entries share the table, so that each block can be told apart.
                    if (hasMuchTable)
                    {
                        //标题
                        cell.RowIndex = rowidx;
                        cell.ColIndex = colindex;
                        cell.ColSpan = 23;
                        cell.OriginalValue = markName + " " + table1.Name + " 表";
                        cell.Style.IsBlod = true;
                        cell.Style.FontSize = 12;
                        cell.Style.HasBorder = false;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                        dataTable.Rows.Add(row);
                        rowidx++;
                    }
                    // ValidateList entries whose name contains "主表款" are excluded before the label
                    // lookup, so those definitions never produce cells here. The query is deferred
                    // and is re-run for each lookup below.
                    var result = bidderFile.ValidateList.Where(validate => !validate.Name.Contains("主表款"));
                    foreach (var item in lineValidateCol)
                    {
                        // Each configured line becomes one output row. The row is added even when
                        // none of its names is found in ValidateList, in which case it is empty.
                        colindex = 1;
                        row = new Row();
                        foreach (var name in item.Value)
                        {
                            // A name without a matching validation definition is skipped entirely,
                            // taking neither its label cell nor its value cell. The following
                            // pairs shift left to fill the gap.
                            var validate = result.FirstOrDefault(p => p.Name == name);
                            if (validate != null)
                            {
                                // Each found name yields two cells: the label, then the value.
                                for (var i = 0; i <= 1; i++)//1为标题，2为校验码框
                                {
                                    cell = new Cell();
                                    cell.RowIndex = rowidx;
                                    cell.ColIndex = colindex;
                                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    if (i == 0)//标题打印
                                    {
                                        // The "特别注明" label is 11 columns wide and other labels are
                                        // 3. The cursor then moves past the span plus one more, so
                                        // a 3-wide label at column 1 puts the value cell at column
                                        // 5.
                                        if (name == "特别注明")
                                        {
                                            cell.ColSpan = 11;
                                        }
                                        else
                                        {
                                            cell.ColSpan = 3;
                                        }
                                        colindex += cell.ColSpan;
                                        cell.OriginalValue = name;
                                    }
                                    else//2为校验码打印
                                    {
                                        // The value cell's width comes from the validation
                                        // definition's ColSpan. With a width of 4 at column 5, the
                                        // next label starts at column 10.
                                        cell.ColSpan = validate.ColSpan.ToInt();
                                        colindex += cell.ColSpan;
                                        // Values are read only from the entry's first row; the
                                        // main-entry construction above gives each entry at most
                                        // one row.
                                        if (table1 != null && table1.TabRows != null && table1.TabRows.Count > 0 && table1.TabRows[0].TabRows != null)
                                        {
                                            //名称匹配校验码
                                            foreach (var tabColumn in table1.TabRows[0].TabRows)
                                            {
                                                // A cell in the row matches this field when its key
                                                // equals the validation definition's Id, not its
                                                // Name; only the first match is used.
                                                if (tabColumn.Key == validate.Id)
                                                {
                                                    // For "特别注明" the stored value only chooses the check
                                                    // mark. The value "checked" puts WORD_CHECK in both
                                                    // placeholders of the fixed notice text, and
                                                    // anything else puts WORD_UNCHECK in both.
                                                    if (name == "特别注明")
                                                    {
                                                        cell.OriginalValue = string.Format("1.投标文件正式稿电子文档内容分为两部分，第一部分内容为投标函及下载的云平台生成的盖章版投标文件电子内容文档（扫描件），{0} 我已知晓。第二部分内容为正式稿word文档中投标文件电子内容对应页码（备用稿不存在此部分内容），{1} 我已了解。\r\n2.若选择镇巴公共资源交易中心云协同电子辅助评标系统（CA及MIS系统未对接）线上投标方式，须在投标截止时间前取消线上投标，再通过新方式线下投标。填写下列内容及上传电子文档。", tabColumn.Value.Value == "checked" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, tabColumn.Value.Value == "checked" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                                    }
                                                    else
                                                    {
                                                        cell.OriginalValue = tabColumn.Value.Value;
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                        else//没有子表数据则打印空框（不打印对号）
                                        {
                                            // With no row data, only "特别注明" gets text, its notice
                                            // with both boxes unchecked. Every other value cell is
                                            // left blank.
                                            if (name == "特别注明")
                                            {
                                                cell.OriginalValue = string.Format("1.投标文件正式稿电子文档内容分为两部分，第一部分内容为投标函及下载的云平台生成的盖章版投标文件电子内容文档（扫描件），{0} 我已知晓。第二部分内容为正式稿word文档中投标文件电子内容对应页码（备用稿不存在此部分内容），{1} 我已了解。\r\n2.若选择镇巴公共资源交易中心云协同电子辅助评标系统（CA及MIS系统未对接）线上投标方式，须在投标截止时间前取消线上投标，再通过新方式线下投标。填写下列内容及上传电子文档。", Constants.WORD_UNCHECK, Constants.WORD_UNCHECK);
                                            }
                                        }
                                    }

                                    row.Cells.Add(cell);
                                    // This extra step is added after every cell, label or value,
                                    // on top of the span already added, which accounts for the
                                    // gaps in the worked column numbers above.
                                    colindex++;
                                }
                            }
                        }
                        // Every configured line is emitted, even an empty one, so rowidx advances
                        // once per line whether or not it holds cells.
                        dataTable.Rows.Add(row);
                        rowidx++;
                    }
                    // Main entries stop here and never get the column header or record rows below.
                    continue;
                }
                //标题
                cell.ColIndex = colindex;
                // Child block title: the cursor still equals 1 here and is not advanced after this
                // cell, so the header row below also starts at column 1.
                cell.ColSpan = 23;
                cell.RowIndex = rowidx;
                cell.OriginalValue = table1.Name;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.FontSize = 12;
                cell.Style.IsBlod = true;
                row.Cells.Add(cell);
                dataTable.Rows.Add(row);
                rowidx++;
                //表头
                row = new Row();
                // The header cells are kept so the blank-row fallback can reuse their positions
                // and widths.
                List<Cell> cols = new List<Cell>();
                // Columns are ordered by SortIdx. A null column list becomes empty, which yields
                // an empty header and record rows with no cells.
                var tabCols = table1.TabColumns?.OrderBy(p => p.SortIdx).ToList() ?? new List<ProjectSpecializedInfo>();
                foreach (var column in tabCols)//遍历主表列
                {
                    // A header cell is made only for columns that have a validation definition of
                    // the same name which is not marked hidden from the Word table; other columns
                    // are dropped from the header.
                    var validate = bidderFile.ValidateList.FirstOrDefault(p => p.Name == column.Name);
                    if (validate != null && validate.IsShowInWordTable != OperaticsConstant.FALSE)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowidx;
                        cell.ColIndex = colindex;
                        cell.OriginalValue = column.Name;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        // When ColSpan is empty the cell keeps its default span, and the cursor
                        // moves only by the extra step below.
                        if (!string.IsNullOrEmpty(validate.ColSpan))
                        {
                            cell.ColSpan = validate.ColSpan.ToInt();
                            colindex += cell.ColSpan;
                        }
                        row.Cells.Add(cell);
                        colindex++;
                        cols.Add(cell);
                    }
                }
                // The header row is added even when it has no cells.
                dataTable.Rows.Add(row);
                rowidx++;
                //表列数据
                if (table1.TabRows != null && table1.TabRows.Count > 0)
                {
                    foreach (var rowitem in table1.TabRows)
                    {
                        // Each record row restarts at column 1, so its cells line up with the
                        // header only if the same columns are kept in the same order.
                        colindex = 1;
                        row = new Row();
                        //翻译值
                        foreach (var column in rowitem.TabRows.OrderBy(p => p.Value.SortIdx))
                        {
                            // Row cells are ordered by their own SortIdx, and only those whose
                            // SortIdx matches a column of this table are printed.
                            if (tabCols.Any(p => p.SortIdx == column.Value.SortIdx))
                            {

                                //翻译一下值
                                var col = column.Value;
                                // This lookup also requires Identity "default", unlike the header
                                // lookup, which matches on name alone.
                                var validate = bidderFile.ValidateList.FirstOrDefault(p => p.Identity == "default" && p.Name == col.Name);
                                if (validate != null && validate.IsShowInWordTable != OperaticsConstant.FALSE)
                                {
                                    cell = new Cell();
                                    cell.RowIndex = rowidx;
                                    cell.ColIndex = colindex;
                                    cell.OriginalValue = col.Value;
                                    // Date values are reformatted only when the text parses;
                                    // otherwise, and for every other type, the stored text is
                                    // printed as is. The type name is compared case-insensitively.
                                    if (validate.Type.ToLower() == "date" && !string.IsNullOrEmpty(col.Value) && DateTime.TryParse(col.Value, out var newDate))
                                    {
                                        // "date" prints year, month and day with single-digit
                                        // months and days left unpadded.
                                        cell.OriginalValue = newDate.ToString("yyyy年M月d日");
                                    }
                                    else if (validate.Type.ToLower() == "datehan" && !string.IsNullOrEmpty(col.Value) && DateTime.TryParse(col.Value, out var newDatex))
                                    {
                                        // "datehan" is the same layout with month and day
                                        // zero-padded to two digits.
                                        cell.OriginalValue = newDatex.ToString("yyyy年MM月dd日");
                                    }
                                    else if (validate.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(col.Value) && DateTime.TryParse(col.Value, out var newDatexx))
                                    {
                                        // "datetime" adds the 24-hour time with seconds after the
                                        // unpadded date.
                                        cell.OriginalValue = newDatexx.ToString("yyyy年M月d日 HH:mm:ss");
                                    }
                                    // The data cells use the same span rule as the header cells,
                                    // which keeps each value under its column heading.
                                    if (!string.IsNullOrEmpty(validate.ColSpan))
                                    {
                                        cell.ColSpan = validate.ColSpan.ToInt();
                                        colindex += cell.ColSpan;
                                    }
                                    //电话居中
                                    if (validate.Identity == "Phone")
                                    {
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    }
                                    else
                                    {
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    }
                                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    row.Cells.Add(cell);
                                    colindex++;
                                }
                            }
                        }
                        dataTable.Rows.Add(row);
                        rowidx++;
                    }
                }
                else//无数据打印空框
                {

                    // A child table with no records gets three empty rows shaped like its header,
                    // so the document still shows fill-in lines.
                    for (var j = 0; j < 3; j++)
                    {
                        row = new Row();
                        foreach (var tabColumn in cols)
                        {
                            cell = new Cell();
                            cell.RowIndex = rowidx;
                            // Column position and width are copied from the matching header cell
                            // rather than recomputed, so the blank cells sit exactly under the
                            // header.
                            cell.ColIndex = tabColumn.ColIndex;
                            cell.ColSpan = tabColumn.ColSpan;
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cell);
                        }
                        dataTable.Rows.Add(row);
                        rowidx++;
                    }
                }
            }
            // Row indices in the result run consecutively from 1 across all titles, label lines,
            // headers and records.
            return dataTable;
        }
    }
}
