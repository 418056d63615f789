/*
 * Builds the Word table layout for the bidders' enterprise-situation section, keyed by the given
 * mark name. A fixed two-row header is laid out first, and its leaf cells are collected in
 * cellList. Body rows come from the project table named after the mark name plus "_mode". Each
 * value in those rows is looked up in the bidder file's validation list to decide whether it is
 * shown and how it is formatted. If that table has no rows, three blank rows aligned to the
 * header's leaf columns are emitted instead. If no project table carries the mark name itself, or
 * it has no rows, only the header is returned.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;


namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss
{
    public partial class WordEditVmBuss_RalvaDex : WordeEditVmBussBase
    {
        /// <summary>
        /// 获取项目表状态数据表
        /// </summary>
        public WordDataTable GetBidderCymdSituation(BidderFileInfo prjFile,List<ProjectTable> inputTableList,string markName)
        {
            string bookMark = markName;
            #region 控制sheet的标题
            #region 标题行的明细
            // The mark name serves as both MarkName and TableName. CellCount 10 matches the ten
            // leaf columns: five single captions, four sub-headings and one final caption.
            var worTable = new WordDataTable();
            worTable.MarkName = bookMark;
            worTable.TableName = bookMark;
            worTable.CellCount = 10;
            var row1 = new Row();
            worTable.Rows.Add(row1);
            var row2 = new Row();
            worTable.Rows.Add(row2);
            Cell cell;
            // Holds only the leaf header cells, one per column, in column order. The spanning
            // group caption is left out, so the blank-row fallback gets exactly ten cells, at
            // columns 1 to 10.
            List<Cell> cellList = new List<Cell>();

            // Running column number. The first five captions each take i++, so columns 1 to 5 are
            // used and i is left at 6.
            int i = 1;
            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;

            cell.ColIndex = i++;
            cell.OriginalValue = "企业名称";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 200;
            row1.Cells.Add(cell);
            cellList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;

            cell.ColIndex = i++;
            cell.OriginalValue = "社会信用代码";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 150;
            row1.Cells.Add(cell);
            cellList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;

            cell.ColIndex = i++;
            cell.OriginalValue = "联系电话";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 150;
            row1.Cells.Add(cell);
            cellList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;

            cell.ColIndex = i++;
            cell.OriginalValue = "地址";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 200;
            row1.Cells.Add(cell);
            cellList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;

            cell.ColIndex = i++;
            cell.OriginalValue = "经济性质(文件所列全部选项)";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 140;
            row1.Cells.Add(cell);
            cellList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            // Uses i without incrementing, so this group caption starts at column 6 in row 1. That
            // is the same column as the first sub-heading placed beneath it in row 2. ColSpan 3
            // widens it across the following columns.
            cell.ColIndex = i;
            cell.ColSpan = 3;
            cell.OriginalValue = "是否为专精特新中小企业";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 140;
            row1.Cells.Add(cell);

            // The four sub-headings in row 2 take columns 6, 7, 8 and 9 through i++, leaving i at
            // 10.
            cell = new Cell();
            cell.RowIndex = 2;

            cell.ColIndex = i++;
            cell.OriginalValue = "国";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            row2.Cells.Add(cell);
            cellList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;

            cell.ColIndex = i++;
            cell.OriginalValue = "省";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            row2.Cells.Add(cell);
            cellList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;

            cell.ColIndex = i++;
            cell.OriginalValue = "国家级“小巨人”";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 150;
            row2.Cells.Add(cell);
            cellList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;

            cell.ColIndex = i++;
            cell.OriginalValue = "制造业单项冠军";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            row2.Cells.Add(cell);
            cellList.Add(cell);

            // After the sub-headings have advanced i, this last caption lands in row 1 at column
            // 10.
            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = i++;
            cell.OriginalValue = "是否在联合面前作出书面声明";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 120;
            row1.Cells.Add(cell);
            cellList.Add(cell);
            #endregion
            #endregion
            // This table only decides whether any body is produced. If it is missing or its
            // TabRows is null, the header-only table is returned; its contents are not read
            // further here.
            var cymdSituationTable = inputTableList.FirstOrDefault(c => c.Name == markName);
            if (cymdSituationTable == null || cymdSituationTable.TabRows == null)
            {
                return worTable;
            }
            // The body values are read from the companion table whose name has "_mode" appended.
            var modelTable = inputTableList.FirstOrDefault(c => c.Name == bookMark + "_mode");
            // j is the column within a body row. m is the Word row index, starting at 3 because
            // rows 1 and 2 are the header.
            int j = 1;
            int m = 3;
            if (modelTable != null && modelTable.TabRows != null && modelTable.TabRows.Count > 0)
            {
                foreach (var row in modelTable.TabRows)
                {
                    // j restarts for every source row, so each body row begins at column 1.
                    // Columns count shown items only, so a skipped item shifts later values one
                    // column left.
                    j = 1;
                    var tableRow = new Row();
                    foreach (var item in row.TabRows)
                    {
                        var modelSingle = item.Value;

                        // Takes the first validation entry whose Identity equals the item's name.
                        // If none matches, or IsShowInWordTable is "0", the item is dropped and
                        // uses no column.
                        var jsonLeafItem = prjFile.ValidateList.FirstOrDefault(v => v.Identity == modelSingle.Name);
                        if (jsonLeafItem != null && jsonLeafItem.IsShowInWordTable != "0")
                        {
                            cell = new Cell();
                            cell.RowIndex = m;

                            cell.ColIndex = j;
                            if (jsonLeafItem.TypeInword == "checkbox")
                            {
                                // A checkbox with a null value is written as 是.
                                if (modelSingle.Value != null)
                                {
                                    // Only "false" in any letter case, or "否", gives 否. Any other
                                    // text, including an empty string, gives 是.
                                    if (modelSingle.Value.ToLower() == "false" || modelSingle.Value == "否")
                                    {
                                        cell.OriginalValue = YesOrNo.否.ToString();
                                    }
                                    else
                                    {
                                        cell.OriginalValue = YesOrNo.是.ToString();
                                    }
                                }
                                else
                                {
                                    cell.OriginalValue = YesOrNo.是.ToString();
                                }
                            }
                            else
                            {
                                DateTime temp;
                                // Type is lowercased before comparing, so it must be non-null for
                                // every non-checkbox item. A date-like type is reformatted only
                                // when the value is non-empty and parses. Otherwise the raw value
                                // is kept as written.
                                if (jsonLeafItem.Type.ToLower() == "date" && !string.IsNullOrEmpty(modelSingle.Value) &&
                                    DateTime.TryParse(modelSingle.Value, out temp))
                                {
                                    // Month and day are not padded here, so month 5, day 7 prints
                                    // as "/5/7" after the year.
                                    cell.OriginalValue = temp.ToString("yyyy/M/d");
                                }
                                else if (jsonLeafItem.Type.ToLower() == "time" && !string.IsNullOrEmpty(modelSingle.Value) &&
                                    DateTime.TryParse(modelSingle.Value, out temp))
                                {
                                    // The "time" type also prints only the date, padded (for
                                    // example "/05/07" after the year), with no clock part.
                                    cell.OriginalValue = temp.ToString("yyyy/MM/dd");
                                }
                                else if (jsonLeafItem.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(modelSingle.Value) &&
                                    DateTime.TryParse(modelSingle.Value, out temp))
                                {
                                    cell.OriginalValue = temp.ToString("yyyy/MM/dd HH:mm:ss");
                                }
                                else
                                {
                                    cell.OriginalValue = modelSingle.Value;
                                }

                            }

                            // Identity was matched against the item's name, so a cell is centred
                            // only when that name is literally "false". Every other cell is
                            // left-aligned.
                            if (jsonLeafItem.Identity == "false")
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            }
                            
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            tableRow.Cells.Add(cell);
                            j++;
                        }
                    }
                    // The row is added even when none of its items were shown. m still advances,
                    // so body row indices stay consecutive.
                    worTable.Rows.Add(tableRow);
                    m++;
                }
            }
            else
            {
                // Fallback when the "_mode" table is absent or empty. It writes three empty rows
                // at indices 3, 4 and 5 so the table still has space to fill in.
                for (var k = 0; k < 3; k++)
                {
                    var tableRow = new Row();
                    foreach (var tableCell in cellList)
                    {
                        cell = new Cell();
                        cell.RowIndex = m;

                        // Each blank cell copies ColIndex and ColSpan from one header leaf, so the
                        // row lines up with columns 1 to 10. OriginalValue is never set, so the
                        // cell carries no text.
                        cell.ColIndex = tableCell.ColIndex;
                        cell.ColSpan = tableCell.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        tableRow.Cells.Add(cell);
                    }
                    worTable.Rows.Add(tableRow);
                    m++;
                }
            }
            // Both branches fall through to here. The same table object carries the header rows
            // plus whichever body rows were built.
            return worTable;
        }
    }
}
