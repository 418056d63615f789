/*
 * Builds a WordDataTable for a bidder financial-situation table, to be placed at a template
 * bookmark. It uses the parsed input tables and the tender file's validation rules. Two header
 * rows come first: row 1 holds single-level columns and a bank financing group cell, and row 2
 * holds that group's sub-headers, giving ten numbered columns in all. Data rows start at row 3 and
 * are filled from the register-capital input table, with each value formatted by the rule whose
 * original name matches its column name. If that table is missing or empty, three blank rows
 * shaped like the header columns are added instead; if the situation input table is missing, the
 * result has headers only.
 */
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.TalnoVia.VmBuss
{
    /// <summary>
    /// 医疗联合体主文件“投标人近5年财务状况”表处理
    ///
    /// 调用途径：Doc_X99j_004_MainFunction_TalnoVia
    /// </summary>
    public partial class WordEditVmBuss_TalnoVia : WordeEditVmBussBase
    {
        /// <summary>
        /// 旧的投标人财务状况WordTable处理（现在不用了，采用新的）
        /// </summary>
        /// <param name="prjFile">招标文件</param>
        /// <param name="inputTableList">生成的解析表</param>
        /// <param name="bidFile">投标文件</param>
        /// <param name="markName">模板中的书签名</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public WordDataTable GetBidderCymdSituationOld(BidderFileInfo prjFile, List<ProjectTable> inputTableList, BidderFileInfo bidFile, string markName)
        {
            string bookMark = markName;  //书签名

            var TheWordTable = new WordDataTable();
            TheWordTable.MarkName = markName;
            TheWordTable.TableName = markName;
            // CellCount of 10 matches the column indexes 1 to 10 assigned below. The last column,
            // customer investment, takes 10 after the four row-2 sub-headers take 6 to 9.
            TheWordTable.CellCount = 10;

            // Both header rows are added before any cells, so they stay rows 1 and 2 and every
            // data row appended later follows them, matching DataRowBuildIndex starting at 3.
            var headerRow = new Row();
            TheWordTable.Rows.Add(headerRow);
            var headerRow2 = new Row();
            TheWordTable.Rows.Add(headerRow2);
            Cell cell;

            // headCellList collects each leaf header cell in column order; the blank-row branch
            // copies its ColIndex and ColSpan, so this list decides how many cells each blank row
            // gets.
            var headCellList = new List<Cell>();
            // colIndex is 1-based and post-incremented by each leaf header, so the first five
            // row-1 headers take columns 1 to 5.
            int colIndex = 1;

            cell = new Cell()
            {
                RowIndex = 1,
                RowSpan = 1,
                ColIndex = colIndex++,
                OriginalValue = "年份",
                Style = new XlStyle() { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 200 },
            };
            headerRow.Cells.Add(cell);
            headCellList.Add(cell);

            cell = new Cell()
            {
                RowIndex = 1,
                RowSpan = 1,
                ColIndex = colIndex++,
                OriginalValue = "业务委托单",
                Style = new XlStyle() { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 150 },
            };
            headerRow.Cells.Add(cell);
            headCellList.Add(cell);


            cell = new Cell()
            {
                RowIndex = 1,
                RowSpan = 1,
                ColIndex = colIndex++,
                OriginalValue = "正常支付金额(万元)",
                Style = new XlStyle() { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 150 },
            };
            headerRow.Cells.Add(cell);
            headCellList.Add(cell);


            cell = new Cell()
            {
                RowIndex = 1,
                RowSpan = 1,
                ColIndex = colIndex++,
                OriginalValue = "超30天支付金额(万元)",
                Style = new XlStyle() { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 200 },
            };
            headerRow.Cells.Add(cell);
            headCellList.Add(cell);

            cell = new Cell()
            {
                RowIndex = 1,
                RowSpan = 1,
                ColIndex = colIndex++,
                OriginalValue = "截至到投标截至日(万元)",
                Style = new XlStyle() { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 140 },
            };
            headerRow.Cells.Add(cell);
            headCellList.Add(cell);


            // The bank financing group cell spans four columns, but colIndex is not advanced
            // here, so the row-2 sub-headers start at this same column. It is also kept out of
            // headCellList, so blank rows take their columns from the row-2 cells instead.
            cell = new Cell()
            {
                RowIndex = 1,
                ColIndex = colIndex,
                ColSpan = 3,
                OriginalValue = "银行融资",
                Style = new XlStyle() { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 140 },
            };
            headerRow.Cells.Add(cell);

            //-------------第2行-----------

            cell = new Cell()
            {
                RowIndex = 2,
                ColIndex = colIndex++,
                OriginalValue = "机构名称",
                Style = new XlStyle() { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 100 },
            };
            headerRow2.Cells.Add(cell);
            headCellList.Add(cell);


            cell = new Cell()
            {
                RowIndex = 2,
                ColIndex = colIndex++,
                OriginalValue = "年度",
                Style = new XlStyle() { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 100 },
            };
            headerRow2.Cells.Add(cell);
            headCellList.Add(cell);



            cell = new Cell()
            {
                RowIndex = 2,
                ColIndex = colIndex++,
                OriginalValue = "融资金额(万元)",
                Style = new XlStyle() { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 150 },
            };
            headerRow2.Cells.Add(cell);
            headCellList.Add(cell);

            cell = new Cell()
            {
                RowIndex = 2,
                ColIndex = colIndex++,
                OriginalValue = "还清年月",
                Style = new XlStyle() { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 100 },
            };
            headerRow2.Cells.Add(cell);
            headCellList.Add(cell);


            // This header belongs to row 1 but is created after the row-2 sub-headers, so colIndex
            // has already reached 10; it is appended to headerRow after the group cell.
            cell = new Cell()
            {
                RowIndex = 1,
                RowSpan = 1,
                ColIndex = colIndex++,
                OriginalValue = "客户投资/参股公司金额(万元)",
                Style = new XlStyle() { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter, VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter, Width = 120 },
            };
            headerRow.Cells.Add(cell);
            headCellList.Add(cell);

            // The situation input table is only checked for presence here: if it or its rows are
            // null, the header-only table is returned, and no data row reads from it afterwards.
            var tbl = inputTableList.FirstOrDefault(p => p.TabName == Doc_X99j_004_MainFunction_TalnoVia.TableName_InputBidderCymdSituationTable);
            if (tbl == null || tbl.TabRows == null) { return TheWordTable; }

            // Data rows come from the register-capital input table found here; a null table, null
            // rows or zero rows all lead to the blank-row branch.
            var zgtbl = inputTableList.FirstOrDefault(p => p.TabName == Doc_X99j_004_MainFunction_TalnoVia.TableName_InputRegisterCapitalTable);
            // index is the column for the next data cell and is reset to 1 for each row.
            int index = 1;
            // Row numbering for data starts at 3, after the two header rows, and goes up by one
            // per appended row.
            int DataRowBuildIndex = 3;
            if (zgtbl != null && zgtbl.TabRows != null && zgtbl.TabRows.Count > 0)
            {
                foreach (var p in zgtbl.TabRows)
                {
                    index = 1;
                    var dataRow = new Row();
                    // Each entry's Value carries a column name and the entered text; entries are
                    // visited in the row's own order, which becomes the column order.
                    foreach (var d in p.TabRows)
                    {
                        var cellInfo = d.Value;

                        // Matching is by exact original name. An entry with no matching rule, or
                        // whose rule has IsShowInWordTable equal to "否", is skipped without using
                        // up a column; for example, if the second entry is hidden, the third lands
                        // in column 2.
                        var validateInfor = prjFile.ValidateList.FirstOrDefault(p0 => p0.NameOrigial == cellInfo.ColName);
                        if (validateInfor != null && validateInfor.IsShowInWordTable != "否")
                        {

                            cell = new Cell()
                            {
                                RowIndex = DataRowBuildIndex,
                                ColIndex = index,
                            };

                            // A yes/no column is written as 是 or 否. "true" in any letter
                            // case, or "是", gives 是. Any other text, and a null value, give 否.
                            if (validateInfor.TypeInword == dataConstBase.Yesorno)
                            {
                                if (cellInfo.Value != null)
                                {
                                    if (cellInfo.Value.ToLower() == "true" || cellInfo.Value == "是")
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
                            }
                            else
                            {
                                // Type is compared lower-cased, so "Date" also matches. Text that
                                // parses under the current culture is rewritten as year, month and
                                // day without zero padding, e.g. "2021-03-05" becomes 2021年3月5日;
                                // empty or unparseable text is copied unchanged.
                                if (validateInfor.Type.ToLower() == "date")
                                {
                                    DateTime dt;
                                    if (!string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt))
                                    {
                                        cell.OriginalValue = dt.ToString("yyyy年M月d日");
                                    }
                                    else
                                    {
                                        cell.OriginalValue = cellInfo.Value;
                                    }
                                }
                                else if (validateInfor.Type.ToLower() == "时间")
                                {
                                    DateTime dt;
                                    // This type keeps only year and month, e.g. "2021-03-05"
                                    // becomes 2021年3月; text that fails to parse passes through as
                                    // entered.
                                    if (!string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt))
                                    {
                                        cell.OriginalValue = dt.ToString("yyyy年M月");
                                    }
                                    else
                                    {
                                        cell.OriginalValue = cellInfo.Value;
                                    }
                                }
                                else if (validateInfor.Type.ToLower() == "datestring")
                                {
                                    DateTime dt;
                                    // This type gives a zero-padded ISO-style date, e.g.
                                    // "2021-3-5" becomes 2021-03-05; unparseable text is kept as
                                    // is.
                                    if (!string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt))
                                    {
                                        cell.OriginalValue = dt.ToString("yyyy-MM-dd");
                                    }
                                    else
                                    {
                                        cell.OriginalValue = cellInfo.Value;
                                    }
                                }
                                else
                                {
                                    // Any other type keeps the raw value, which may be null.
                                    cell.OriginalValue = cellInfo.Value;
                                }
                            }

                            // Only the exact string "true" centres the cell; "True" or any other
                            // value gives left alignment.
                            if (validateInfor.Identity == "true")
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            }
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            // Data cells carry no ColSpan, so they fill the columns one by one in
                            // order.
                            dataRow.Cells.Add(cell);
                            index++;
                        }
                    }

                    // The row is appended even if every entry was skipped, which leaves an empty
                    // row in the table.
                    TheWordTable.Rows.Add(dataRow);
                    DataRowBuildIndex++;
                }
            }
            else
            {

                // Three placeholder rows keep the table fillable when no data exists; they become
                // rows 3 to 5.
                for (int p = 0; p < 3; p++)
                {
                    var dataRow = new Row();
                    foreach (var c in headCellList)
                    {
                        // Each blank cell copies its header's column and span. Because the bank
                        // financing group cell is not in headCellList, each blank row gets ten
                        // cells for columns 1 to 10 and none for the group cell.
                        cell = new Cell()
                        {
                            RowIndex = DataRowBuildIndex,
                            ColIndex = c.ColIndex,
                            ColSpan = c.ColSpan,
                        };
                        // Blank cells are left-aligned, like data cells whose rule is not an
                        // identity column.
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        dataRow.Cells.Add(cell);
                    }

                    TheWordTable.Rows.Add(dataRow);
                    DataRowBuildIndex++;
                }
            }

            // The same instance is returned whether it holds only headers, data rows or blank
            // rows.
            return TheWordTable;
        }
    }
}
