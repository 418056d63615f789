/*
 * Builds a Word table layout from the bidder's "授权委托书" table. For each kept row it emits a block
 * of labelled fields, then three sub-tables built from the "川新号", "药安通" and "独药含珍" tables, holding
 * their rows whose "sqrmc" value matches that row. Work runs in two phases. First a flat list of
 * ProjectTable groups is assembled: one main table with no Pid, then three children whose Pid is
 * the base table's Id. Then that list is walked in order to lay out rows and cells, with rowIndex
 * running across all groups and colIndex reset for each row. markName names the output table and
 * also decides which base rows are kept.
 */
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Linq.Expressions;

namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss
{
    public partial class WordEditVmBuss_IxreRa : WordeEditVmBussBase
    {
        /// <summary>
        /// Returns an empty table, apart from CellCount and names, when no "授权委托書" table exists. If
        /// nothing qualifies, it returns a placeholder layout; otherwise one group of sections per
        /// kept base row.
        /// </summary>
        public WordDataTable GetBidderSqrSituation(BidderFileInfo bidderFile, List<ProjectTable> inputTableList, ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList, string markName)
        {
            WordDataTable dataTable = new WordDataTable();
            // Full-width cells below start at column 1 with ColSpan 23, and column indices advance
            // by ColSpan + 1. Spanning 23 from column 1 therefore ends at column 24, matching this
            // count.
            dataTable.CellCount = 24;
            dataTable.MarkName = markName;
            dataTable.TableName = markName;
            Row row = new Row();
            Cell cell = new Cell();
            int colIndex = 1;
            int rowIndex = 1;
            // Everything else is keyed off this base table. Its Id becomes the Pid of every child
            // section, and its rows drive how many groups are produced.
            ProjectTable baseTable = inputTableList.FirstOrDefault(m => m.Name == "授权委托书");
            List<ProjectTable> tableList = new List<ProjectTable>();

            // Any of these three source tables may be absent. A child section only gets a row
            // collection when its source table exists.
            ProjectTable cxggTable = inputTableList.FirstOrDefault(m => m.Name == "川新号");
            ProjectTable yatgTable = inputTableList.FirstOrDefault(m => m.Name == "药安通");
            ProjectTable dycxgTable = inputTableList.FirstOrDefault(m => m.Name == "独药含珍");
            // The null-conditional chain lets these counts run before the null check and yield 0
            // for a missing table. They only feed the placeholder decision below, telling whether
            // any base row carries the flag key that the current markName filters on.
            int nCXHCount = baseTable?.TabRows?.Where(p => p.TabRows.ContainsKey("sfqywtsqjtsft")).Count() ?? 0;
            int nYATCount = baseTable?.TabRows?.Where(p => p.TabRows.ContainsKey("sfywtysftyat")).Count() ?? 0;
            // With no base table, the result has CellCount, MarkName and TableName set but no
            // rows.
            if (baseTable == null)
            {
                return dataTable;
            }
            // A placeholder group is used when the base has no rows, or when the mark's flag key
            // appears in no row. Example: markName "1新号件是否包含" with no row containing
            // "sfqywtsqjtsft" gives nCXHCount 0, so the placeholder is used. For any other
            // markName, only an empty base triggers it.
            if (baseTable.TabRows == null || baseTable.TabRows.Count == 0 || (nCXHCount == 0 && markName == "1新号件是否包含") || (nYATCount == 0 && markName == "2药安通件是否包含"))
            {
                // newTable is given no Pid, so the layout loop treats it as the main section. Its
                // empty row collection makes the labelled block print with blank values.
                ProjectTable newTable = new ProjectTable();
                newTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                newTable.Id = baseTable.Id;
                newTable.Bookmark = markName;
                newTable.Name = markName;
                newTable.TabColumns = baseTable.TabColumns;
                // Setting Pid marks this as a child section for the layout loop. When the source
                // table is absent, TabRows is not assigned here, so the TabRows != null filter in
                // the layout loop decides whether it is drawn.
                ProjectTable cxggCloneTable = new ProjectTable();
                cxggCloneTable.Pid = baseTable.Id;
                if (cxggTable != null)
                {
                    cxggCloneTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    cxggCloneTable.TabColumns = cxggTable.TabColumns;
                    cxggCloneTable.Name = cxggTable.Name;
                }
                ProjectTable yatCloneTable = new ProjectTable();
                yatCloneTable.Pid = baseTable.Id;
                if (yatgTable != null)
                {
                    yatCloneTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    yatCloneTable.TabColumns = yatgTable.TabColumns;
                    yatCloneTable.Name = yatgTable.Name;
                }
                ProjectTable dycxgCloneTable = new ProjectTable();
                dycxgCloneTable.Pid = baseTable.Id;
                if (dycxgTable != null)
                {
                    dycxgCloneTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    dycxgCloneTable.TabColumns = dycxgTable.TabColumns;
                    dycxgCloneTable.Name = dycxgTable.Name;
                }
                // The order main-then-three-children matters: the layout loop draws tables in list
                // order, so each main block is followed by its own sub-tables.
                tableList.Add(newTable);
                tableList.Add(cxggCloneTable);
                tableList.Add(yatCloneTable);
                tableList.Add(dycxgCloneTable);
            }
            else
            {
                // Each kept base row becomes its own group of four tables, in the same order as
                // the placeholder group.
                foreach (var item in baseTable.TabRows)
                {
                    if (markName == "1新号件是否包含")
                    {
                        // FirstOrDefault on a dictionary returns a default pair with a null Value
                        // when the key is absent. The ?. therefore treats a missing flag as "not
                        // 1", and the row is skipped.
                        var tempPair = item.TabRows.FirstOrDefault(m => m.Key == "sfqywtsqjtsft");
                        if (tempPair.Value?.Value != "1")
                        {
                            continue;
                        }
                    }
                    // The test is the reverse of the one above: a row is skipped only when this
                    // flag is "1". A missing flag or any other value keeps the row.
                    if (markName == "2药安通件是否包含")
                    {
                        var tempPair = item.TabRows.FirstOrDefault(m => m.Key == "sfywtysftyat");
                        if (tempPair.Value?.Value == "1")
                        {
                            continue;
                        }
                    }
                    // cloneTable holds just this one base row. That is why the main-section layout
                    // reads its values from TabRows[0].
                    ProjectTable cloneTable = new ProjectTable();
                    cloneTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    cloneTable.Id = baseTable.Id;
                    cloneTable.Bookmark = markName;
                    // The name comes from the row's "zxs" field. It is appended into the heading
                    // text when a heading row is emitted.
                    cloneTable.Name = item.TabRows.FirstOrDefault(m => m.Key == "zxs").Value.Value;
                    cloneTable.TabColumns = baseTable.TabColumns;
                    cloneTable.TabRows.Add(item);
                    ProjectTable cxggCloneTable = new ProjectTable();
                    cxggCloneTable.Pid = baseTable.Id;
                    if (cxggTable != null)
                    {
                        cxggCloneTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        cxggCloneTable.TabColumns = cxggTable.TabColumns;
                        cxggCloneTable.Name = cxggTable.Name;
                    }
                    ProjectTable yatCloneTable = new ProjectTable();
                    yatCloneTable.Pid = baseTable.Id;
                    if (yatgTable != null)
                    {
                        yatCloneTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        yatCloneTable.TabColumns = yatgTable.TabColumns;
                        yatCloneTable.Name = yatgTable.Name;
                    }
                    ProjectTable dycxgCloneTable = new ProjectTable();
                    dycxgCloneTable.Pid = baseTable.Id;
                    if (dycxgTable != null)
                    {
                        dycxgCloneTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        dycxgCloneTable.TabColumns = dycxgTable.TabColumns;
                        dycxgCloneTable.Name = dycxgTable.Name;
                    }
                    // Source rows are matched to the base row by exact string equality of "sqrmc".
                    // A source row is added under every base row sharing that value, so repeated
                    // sqrmc values in the base repeat the child rows.
                    if (cxggTable != null && cxggTable.TabRows != null && cxggTable.TabRows.Count > 0)
                    {
                        foreach (var xghRow in cxggTable.TabRows)
                        {
                            var xghSqrmc = xghRow.TabRows.FirstOrDefault(m => m.Key == "sqrmc").Value.Value;
                            var sqrmcPair = item.TabRows.FirstOrDefault(m => m.Key == "sqrmc");
                            if (xghSqrmc == sqrmcPair.Value.Value)
                            {
                                cxggCloneTable.TabRows.Add(xghRow);
                            }
                        }
                    }

                    if (yatgTable != null && yatgTable.TabRows != null && yatgTable.TabRows.Count > 0)
                    {
                        foreach (var yatRow in yatgTable.TabRows)
                        {
                            var yatSqrmc = yatRow.TabRows.FirstOrDefault(m => m.Key == "sqrmc").Value.Value;
                            var sqrmcPair = item.TabRows.FirstOrDefault(m => m.Key == "sqrmc");
                            if (yatSqrmc == sqrmcPair.Value.Value)
                            {
                                yatCloneTable.TabRows.Add(yatRow);
                            }
                        }
                    }

                    if (dycxgTable != null && dycxgTable.TabRows != null && dycxgTable.TabRows.Count > 0)
                    {
                        foreach (var dycRow in dycxgTable.TabRows)
                        {
                            var dycSqrmc = dycRow.TabRows.FirstOrDefault(m => m.Key == "sqrmc").Value.Value;
                            var sqrmcPair = item.TabRows.FirstOrDefault(m => m.Key == "sqrmc");
                            if (dycSqrmc == sqrmcPair.Value.Value)
                            {
                                dycxgCloneTable.TabRows.Add(dycRow);
                            }
                        }
                    }
                    // These four are appended in the same fixed order as the placeholder group, so
                    // each main table directly precedes its children.
                    tableList.Add(cloneTable);
                    tableList.Add(cxggCloneTable);
                    tableList.Add(yatCloneTable);
                    tableList.Add(dycxgCloneTable);
                }
            }
            // 定义字典来存储键值对及其对应的值列表
            Dictionary<int, List<string>> tempDict = new Dictionary<int, List<string>>();

            // 添加键为1的项的值
            List<string> tempValue = new List<string> { "姓名", "性别" };
            // Each dictionary entry becomes one row of the main section. Each label in its list
            // produces a label cell followed by a value cell.
            tempDict.Add(1, tempValue);

            // 添加键为2的项的值
            tempValue = new List<string> { "身份证件种类", "国籍/地区" };
            tempDict.Add(2, tempValue);


            // 添加键为3的项的值
            tempValue = new List<string> { "证件号码", "股份", "委托书签署日期" };
            tempDict.Add(3, tempValue);

            // Counts tables with at least one row, across main and child sections. A heading row
            // is added before a main block only when this exceeds 1. Example: one kept base row
            // with no matching source rows gives 1, so no heading is added.
            int nMarkSum = tableList.Where(m => m.TabRows != null && m.TabRows.Count > 0).Count();

            // Tables whose TabRows was never assigned are skipped entirely. Tables with an empty
            // collection are still drawn.
            foreach (ProjectTable doc in tableList.Where(m => m.TabRows != null))
            {
                // colIndex restarts at 1 for each table, while rowIndex keeps counting across all
                // tables so cell row indices stay sequential in the output.
                colIndex = 1;
                row = new Row();
                cell = new Cell();
                if (string.IsNullOrEmpty(doc.Pid))
                {
                    IEnumerable<ValidateInfo> validateList;
                    if (nMarkSum > 1)
                    {
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;
                        cell.ColSpan = 23;
                        string str = "";
                        // The heading prefix depends on whether this table's rows carry the
                        // "sfqywtsqjtsft" key. Otherwise the other prefix is used, which includes
                        // the empty placeholder. The full text is prefix + doc.Name + "是否适用".
                        if (doc.TabRows.Any(m => m.TabRows.ContainsKey("sfqywtsqjtsft")))
                        {
                            str = "1新号件是否包含";
                        }
                        else
                        {
                            str = "2药安通件是否包含";
                        }
                        cell.OriginalValue = str+doc.Name+"是否适用";
                        cell.Style.IsBlod = true;
                        cell.Style.FontSize = 12;
                        cell.Style.HasBorder = false;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                        dataTable.Rows.Add(row);
                        rowIndex++;
                    }
                    // Only validation entries under Parent "授权委托书" are searched for the labels.
                    // The Where is lazy and is re-enumerated for every FirstOrDefault below.
                    validateList = bidderFile.ValidateList.Where(m => m.Parent == "授权委托书");
                    foreach (var dic in tempDict)
                    {
                        row = new Row();
                        colIndex = 1;
                        foreach (var key in dic.Value)
                        {
                            var validate = validateList.FirstOrDefault(m => m.Name == key);
                            // Two cells per label: i == 0 writes the label text, i == 1 writes the
                            // matching value.
                            for (int i = 0; i <= 1; i++)
                            {
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.ColIndex = colIndex;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                if (i == 0)
                                {
                                    // Worked example: a label at column 1 with ColSpan 3 moves
                                    // colIndex to 4, and the ++ below makes it 5. A value cell at
                                    // 5 with ColSpan 6 then moves it to 11, then 12 for the next
                                    // label.
                                    cell.ColSpan = 3;
                                    colIndex += cell.ColSpan;
                                    cell.OriginalValue = key;
                                }
                                else
                                {
                                    cell.ColSpan = Helper.ToInt(validate.ColSpan);
                                    colIndex += cell.ColSpan;
                                    // The value is the entry in the first row whose key equals the
                                    // validation Id. If the table has no rows or no key matches,
                                    // OriginalValue is left unset and the cell prints blank.
                                    if (doc != null && doc.TabRows != null && doc.TabRows.Count > 0 && doc.TabRows[0].TabRows != null)
                                    {
                                        foreach (var item in doc.TabRows[0].TabRows)
                                        {
                                            if (item.Key == validate.Id)
                                            {
                                                cell.OriginalValue = item.Value.Value;
                                                break;
                                            }
                                        }
                                    }


                                }
                                row.Cells.Add(cell);
                                colIndex++;
                            }
                        }
                        dataTable.Rows.Add(row);
                        rowIndex++;
                    }
                }
                else if (!string.IsNullOrEmpty(doc.Pid))
                {
                    // The title uses colIndex 1 but does not advance it, so the header row below
                    // also starts at column 1.
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 23;
                    cell.RowIndex = rowIndex;
                    cell.OriginalValue = doc.Name;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.FontSize = 12;
                    cell.Style.IsBlod = true;
                    row.Cells.Add(cell);
                    dataTable.Rows.Add(row);
                    rowIndex++;
                    row = new Row();
                    List<Cell> cellList = new List<Cell>();//存储表头行的单元格，用于生成空行
                    // Columns are taken in Index order. A column is shown only when the whole
                    // ValidateList, not filtered by Parent, has an entry with the same Name whose
                    // IsShowInWordTable is not "0". The first entry with that name wins.
                    List<ProjectSpecializedInfo> tabCols = doc.TabColumns.OrderBy(m => m.Index).ToList();
                    foreach (var column in tabCols)
                    {
                        ValidateInfo validate = bidderFile.ValidateList.FirstOrDefault(m => m.Name == column.Name);
                        if (validate != null && validate.IsShowInWordTable != "0")
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = colIndex;
                            cell.OriginalValue = column.Name;
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            // When ColSpan is empty, the cell keeps its default span and colIndex
                            // advances by 1 only.
                            if (!string.IsNullOrEmpty(validate.ColSpan))
                            {
                                cell.ColSpan = Helper.ToInt(validate.ColSpan);
                                colIndex += cell.ColSpan;
                            }
                            row.Cells.Add(cell);
                            colIndex++;
                            // cellList keeps the header cells' positions and spans, so blank rows
                            // can reproduce the same grid.
                            cellList.Add(cell);
                        }
                    }
                    dataTable.Rows.Add(row);
                    rowIndex++;

                    if (doc.TabRows != null && doc.TabRows.Count > 0)
                    {
                        foreach (var project in doc.TabRows)
                        {
                            colIndex = 1;
                            row = new Row();
                            // Entries are ordered by the Index of the column with the same name,
                            // so cells follow header order. Entries with no matching column are
                            // dropped by the check below.
                            foreach (var column in project.TabRows.OrderBy(m => tabCols.FirstOrDefault(p => m.Key == p.Name)?.Index))
                            {
                                if (tabCols.Any(m => m.Name == column.Key))
                                {
                                    ProjectSpecializedInfo info = column.Value;
                                    var validate = bidderFile.ValidateList.FirstOrDefault(m => m.Name == column.Key);
                                    // This is the same visibility and span rule as the header.
                                    // Data cells line up under their header cells as long as both
                                    // rows see the same columns in the same order.
                                    if (validate != null && validate.IsShowInWordTable != "0")
                                    {
                                        cell = new Cell();
                                        cell.RowIndex = rowIndex;
                                        cell.ColIndex = colIndex;
                                        cell.OriginalValue = info.Value;
                                        // Empty values, or values DateTime.TryParse rejects, keep
                                        // their raw text. Parsable values are reformatted with the
                                        // pattern for the column's type: date, year or month. The
                                        // type name is compared case-insensitively through
                                        // ToLower.
                                        if (validate.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out DateTime value1))
                                        {
                                            cell.OriginalValue = value1.ToString("yyyy年MM月dd日");
                                        }
                                        else if (validate.Type.ToLower() == "year" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out DateTime value2))
                                        {
                                            cell.OriginalValue = value2.ToString("yyyy年");
                                        }
                                        else if (validate.Type.ToLower() == "month" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out DateTime value3))
                                        {
                                            cell.OriginalValue = value3.ToString("yyyy-MM");
                                        }

                                        if (!string.IsNullOrEmpty(validate.ColSpan))
                                        {
                                            cell.ColSpan = Helper.ToInt(validate.ColSpan);
                                            colIndex += cell.ColSpan;
                                        }
                                        // Validation entries with Identity "1" are centred; all
                                        // others are left-aligned.
                                        if (validate.Identity == "1")
                                        {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        }
                                        else
                                        {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        }
                                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                        row.Cells.Add(cell);
                                        colIndex++;
                                    }
                                }
                            }
                            dataTable.Rows.Add(row);
                            rowIndex++;
                        }
                    }
                    else
                    {
                        // With no data rows, three blank rows copy each header cell's ColIndex and
                        // ColSpan, so the empty sub-table still shows its grid.
                        for (int i = 0; i < 3; i++)//生成三个空行
                        {
                            row = new Row();
                            foreach (var c in cellList)
                            {
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.ColIndex = c.ColIndex;
                                cell.ColSpan = c.ColSpan;
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                row.Cells.Add(cell);
                            }
                            dataTable.Rows.Add(row);
                            rowIndex++;
                        }
                    }

                }



            }

            // All rows were appended with sequential rowIndex values across every section, so the
            // table can be emitted as one block under markName.
            return dataTable;
        }
    }
}
