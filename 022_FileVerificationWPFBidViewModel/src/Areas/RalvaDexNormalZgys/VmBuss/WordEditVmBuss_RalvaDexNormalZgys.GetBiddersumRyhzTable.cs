/*
 * Builds a two-row header and the data rows of a Word table model for a staff table (name,
 * intended post, education, degree, major, qualification) whose project-table code is "9.3". The
 * layout comes from the project table found in the input list, and the mark name comes from the
 * bidder file's validation entry. Each data cell's display text and alignment come from the
 * ValidateInfo entry matched through the cell's ValidateId. If the project table has no rows,
 * three empty placeholder rows are added instead. These reuse the column positions collected from
 * the header cells.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using Microsoft.JScript;
using Microsoft.JScript.Vsa;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormalZgys.VmBuss
{
    public partial class WordEditVmBuss_RalvaDexNormalZgys : WordeEditVmBussBase
    {
        /// <summary>
        /// Returns null when either the project table or its validation entry for "9.3" is missing,
        /// so callers must handle a null result. Otherwise it returns a table holding header rows 1
        /// and 2 followed by data or placeholder rows starting at row index 3.
        /// </summary>
        public WordDataTable GetBiddersumRyhzTable(BidderFileInfo bidderFile, IList<ProjectTable> inputTableList, string markName)
        {
           
            //获取要填充的word表格数据
            ProjectTable tb = inputTableList.FirstOrDefault(p => p.Code == "9.3");
            // Without the project table there are no columns, rows or name to build from, so no
            // table is produced.
            if (tb == null)
            {
                return null;
            }

            //获取标准表格控价数据（避免当前方法不标准）
            var tableValidate = bidderFile.TableValidateList.FirstOrDefault(f => f.TableCode == "9.3");
            // The validation entry is required even though only its WordMark is read below; a
            // bidder file lacking it yields no table.
            if (tableValidate == null)
            {
                return null;
            }

            //创建表格
            var table = new WordDataTable();
            table.MarkName = tb.Name;

            // A non-empty WordMark from the validation entry takes precedence over the project
            // table's name as the mark name; an empty or null WordMark keeps the name.
            if (!string.IsNullOrEmpty(tableValidate.WordMark))
            {
                table.MarkName = tableValidate.WordMark;
            }

            // Row indexes are 1-based and advance once per row added, so header rows are 1 and 2
            // and the first body row is 3.
            int rowIndex = 1;

            table.TableName = tb.Name;
            // Nine matches the nine leaf columns gathered in tableFirtCells: five single header
            // cells, then the three cells under the merged qualification header, then the trailing
            // column.
            table.CellCount = 9;
            // Collects the header cells that define one column each; the placeholder rows copy
            // their ColIndex and ColSpan, so this list fixes the blank-row layout.
            List<Cell> tableFirtCells = new List<Cell>();

            int colIndex = 1;
            Row row1 = new Row();
            Cell cell = new Cell()
            {
                RowIndex = rowIndex,
                RowSpan = 1,
                ColIndex = colIndex,
                OriginalValue = "姓名",
                Style =
                {
                    VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter,
                    HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter,
                    Width = 100
                }
            };
            row1.Cells.Add(cell);
            tableFirtCells.Add(cell);

            colIndex++;
            cell = new Cell()
            {
                RowIndex = rowIndex,
                RowSpan = 1,
                ColIndex = colIndex,
                OriginalValue = "拟担任本合同任务岗位",
                Style =
                {
                    VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter,
                    HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter,
                    Width = 150
                }
            };
            row1.Cells.Add(cell);
            tableFirtCells.Add(cell);

            colIndex++;
            cell = new Cell()
            {
                RowIndex = rowIndex,
                RowSpan = 1,
                ColIndex = colIndex,
                OriginalValue = "学历",
                Style =
                {
                    VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter,
                    HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter,
                    Width = 100
                }
            };
            row1.Cells.Add(cell);
            tableFirtCells.Add(cell);

            colIndex++;
            cell = new Cell()
            {
                RowIndex = rowIndex,
                RowSpan = 1,
                ColIndex = colIndex,
                OriginalValue = "学位",
                Style =
                {
                    VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter,
                    HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter,
                    Width = 100
                }
            };
            row1.Cells.Add(cell);
            tableFirtCells.Add(cell);

            colIndex++;
            cell = new Cell()
            {
                RowIndex = rowIndex,
                RowSpan = 1,
                ColIndex = colIndex,
                OriginalValue = "专业",
                Style =
                {
                    VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter,
                    HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter,
                    Width = 100
                }
            };
            row1.Cells.Add(cell);
            tableFirtCells.Add(cell);

            colIndex++;
            // The merged qualification header spans columns 6 and 7 and is not added to
            // tableFirtCells. Its sub-columns from the second header row stand in for it, so it
            // cannot produce an extra placeholder cell.
            cell = new Cell()
            {
                RowIndex = rowIndex,
                ColIndex = colIndex,
                ColSpan = 2,
                OriginalValue = "执（职）业资格",
                Style =
                {
                    VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter,
                    HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter,
                    Width = 200
                }
            };
            row1.Cells.Add(cell);
            table.Rows.Add(row1);

            rowIndex++;
            // The second header row starts at column 6 because only the merged qualification
            // header has sub-headings. Columns 1 to 5 hold no cells in this row.
            colIndex = 6;
            row1 = new Row();

            cell = new Cell()
            {
                RowIndex = rowIndex,
                ColIndex = colIndex,
                OriginalValue = "名称",
                Style =
                {
                    VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter,
                    HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter,
                    Width = 100
                }
            };
            row1.Cells.Add(cell);
            tableFirtCells.Add(cell);
            colIndex++;

            cell = new Cell()
            {
                RowIndex = rowIndex,
                ColIndex = colIndex,
                OriginalValue = "级别",
                Style =
                {
                    VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter,
                    HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter,
                    Width = 100
                }
            };
            row1.Cells.Add(cell);
            tableFirtCells.Add(cell);
            colIndex++;

            cell = new Cell()
            {
                RowIndex = rowIndex,
                ColIndex = colIndex,
                OriginalValue = "证书编号",
                Style =
                {
                    VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter,
                    HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter,
                    Width = 200
                }
            };
            row1.Cells.Add(cell);
            tableFirtCells.Add(cell);
            colIndex++;

            cell = new Cell()
            {
                RowIndex = 1,
                RowSpan = 1,
                ColIndex = colIndex,
                OriginalValue = "专业类型",
                Style =
                {
                    VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter,
                    HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter,
                    Width = 120
                }
            };
            row1.Cells.Add(cell);
            tableFirtCells.Add(cell);
            table.Rows.Add(row1);

            // rowIndex is now 3, the first body row.
            rowIndex++;

            //----------------------人员数据填充-开始----------------------
            ProjectSpecializedInfo[] sectionCategorys = tb.TabColumns.Where(f => f.Section > 3).ToArray();

            //如果有行数据，就按行填充；如果没有，就填充空白行
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                foreach (var itemRow in tb.TabRows)
                {
                    //开启新行的列索引
                    colIndex = 1;
                    row1 = new Row();
                    // Cells are placed in SectionIndex order, with the dictionary key breaking
                    // ties. ColIndex therefore follows this sort order and not the dictionary's
                    // own enumeration order.
                    foreach (var column in itemRow.TabRows.OrderBy(p => p.Value.SectionIndex).ThenBy(p => p.Key))
                    {
                        var cellInfo = column.Value;

                        //获取当前单元格对应的校验信息
                        ValidateInfo validateInfo = bidderFile.ValidateList.FirstOrDefault(v => v.Id == cellInfo.ValidateId);
                        // A cell whose ValidateId matches no ValidateInfo is dropped entirely and
                        // does not consume a column index.
                        if (validateInfo != null)
                        {
                            // Only the exact string "0" hides a cell; null or any other value
                            // shows it. Because colIndex advances only for shown cells, later
                            // cells move left to close the gap.
                            if (validateInfo.IsShowInWordTable != "0")//若设置为不显示，则不对单元格进行填充
                            {
                                cell = new Cell()
                                {
                                    RowIndex = rowIndex,
                                    ColIndex = colIndex,
                                };

                                //针对 表格数据 中复选框和时间类型进行格式转换
                                if (validateInfo.TypeInword == "checkbox")
                                {
                                    // Only "false" in any letter case or "否" maps to 否. Everything
                                    // else, including a null or empty value, maps to 是, so an
                                    // unset checkbox prints as yes.
                                    if (cellInfo.Value != null && (cellInfo.Value.ToLower() == "false" || cellInfo.Value == "否"))
                                    {
                                        cell.OriginalValue = YesOrNo.否.ToString();
                                    }
                                    else
                                    {
                                        cell.OriginalValue = YesOrNo.是.ToString();
                                    }

                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                else
                                {
                                    DateTime date;
                                    // Each branch requires a non-empty value that
                                    // DateTime.TryParse accepts under the current culture. If
                                    // parsing fails, the raw text falls through to the final else
                                    // unchanged. In these custom formats "/" and ":" are culture
                                    // separators, so the printed separators follow the current
                                    // culture.
                                    if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out date))
                                    {
                                        cell.OriginalValue = date.ToString("yyyy/MM/dd");
                                    }
                                    else if (validateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out date))
                                    {
                                        cell.OriginalValue = date.ToString("yyyy/MM/dd HH:mm:ss");
                                    }
                                    else if (validateInfo.Type.ToLower() == "time" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out date))
                                    {
                                        cell.OriginalValue = date.ToString("HH:mm:ss");
                                    }
                                    else
                                    {
                                        cell.OriginalValue = cellInfo.Value;
                                    }
                                }

                                //根据列类别，确定对齐方式
                                var type = sectionCategorys.Where(x => x.ValidateId == column.Value.ValidateId).Select(p => p.CategoryName).FirstOrDefault();
                                // The category comes from the first project column with Section
                                // above 3 and the same ValidateId. If no such column exists, or
                                // the category is not one of the three cases, the cell keeps its
                                // default alignment.
                                switch (type)
                                {
                                    case "repeat":
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        break;
                                    case "bold":
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                    case "empty":
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                        break;
                                }

                                //若是取值类型，则直接确认为默认居中
                                if (validateInfo != null && validateInfo.Identity == "0")
                                {
                                    // This check runs after the category switch, so Identity "0"
                                    // overrides any left or right alignment chosen above and
                                    // always centres the cell.
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                row1.Cells.Add(cell);

                                // colIndex counts only the cells actually added, so a row's last
                                // ColIndex can be lower than nine when cells are hidden or
                                // unmatched.
                                colIndex++;
                            }
                        }
                    }

                    // The row is added even if every cell was skipped, which leaves an empty row
                    // that still advances rowIndex.
                    table.Rows.Add(row1);
                    rowIndex++;
                }
            }
            else
            {
                //如果没有数据，则默认添加3条（用于辅助企业自主填充）
                for (int index = 0; index < 3; index++)
                {
                    row1 = new Row();
                    // Each blank row gets one empty cell per leaf header column, nine in total,
                    // placed at that column's index. Left alignment is set so text typed in later
                    // starts at the cell edge.
                    foreach (var cell1 in tableFirtCells)
                    {
                        cell = new Cell()
                        {
                            RowIndex = rowIndex,
                            ColIndex = cell1.ColIndex,
                            ColSpan = cell1.ColSpan,
                            Style =
                            {
                                HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft,
                                VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter
                            }
                        };
                        row1.Cells.Add(cell);
                    }
                    table.Rows.Add(row1);
                    rowIndex++;
                }
            }

            // The caller receives the header rows plus either the data rows or the three
            // placeholder rows, never both.
            return table;
        }
    }
}
