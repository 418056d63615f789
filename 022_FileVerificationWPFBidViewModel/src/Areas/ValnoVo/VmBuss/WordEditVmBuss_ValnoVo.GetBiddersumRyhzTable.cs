/*
 * Builds the Word table data for one bidder's personnel table: it finds the project table with
 * code VALNOVO_RYHZ_TABLETWOSG and the bidder's matching table record, and returns null if either
 * is missing. It writes two header rows, then either the project's data rows (filtered, formatted
 * and aligned per cell from the bidder's validation entries) or three blank rows shaped like the
 * header. The header cells collected in lastRowCell are the only state linking the two phases, so
 * the headers must be built before any body row.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.ValnoVo.VmBuss
{
    #region Word编辑页面
    /// <summary>
    /// Word编辑页面-----水利施工资格预审文件
    /// </summary>
    public partial class WordEditVmBuss_ValnoVo : WordeEditVmBussBase
    {
        /// <summary>
        /// 投标人须知前附表(水利施工资格预审文件)
        /// </summary>
        /// <param name="bidderFile"></param>
        /// <returns></returns>
        public WordDataTable GetBiddersumRyhzTable(BidderFileInfo bidderFile, IList<ProjectTable> inputTableList, string markName)
        {
            // Without this table there is nothing to render, so the caller gets null rather than
            // an empty table.
            var tb = inputTableList.FirstOrDefault(p => p.Code == "VALNOVO_RYHZ_TABLETWOSG");//管理人员
            if (tb == null)
            {
                return null;
            }

            // The bidder's record for this table is found by matching its TableIdentity against
            // the project table's CodeIdentity; a bidder with no such record also yields null.
            var marika = bidderFile.TableValidateList.FirstOrDefault(q => q.TableIdentity == tb.CodeIdentity);
            if (marika == null)
            {
                return null;
            }
            WordDataTable wordTables = new WordDataTable();//文档表格数据
            // The mark name defaults to the table's name and is replaced only when the bidder's
            // record has a non-empty WordMark.
            wordTables.MarkName = tb.Name;
            if (!string.IsNullOrEmpty(marika.WordMark))
            {
                wordTables.MarkName = marika.WordMark;
            }
            // row is the 1-based row index stamped on every cell and is incremented after each Row
            // is added, so the first data row is 3.
            int row = 1;
            wordTables.TableName = tb.Name;
            // The table is 11 columns wide, the same count as the cells collected in lastRowCell
            // (columns 1 to 11).
            wordTables.CellCount = 11;
            // Collects one header cell per final column; the blank-row branch copies each one's
            // ColIndex and ColSpan.
            List<Cell> lastRowCell = new List<Cell>();
            //这里构造表头---需要合并单元格
            var colIndexLast = 1;
            // First header row: seven labelled cells in columns 1 to 7, each added to lastRowCell,
            // then one blank cell spanning two columns.
            Row headerRowLast = new Row();
            Cell cellOne = new Cell();
            cellOne.RowIndex = row;
            cellOne.RowSpan = 1;
            cellOne.ColIndex = colIndexLast;
            cellOne.OriginalValue = "姓  名";
            cellOne.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellOne.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellOne.Style.Width = 100;
            headerRowLast.Cells.Add(cellOne);
            lastRowCell.Add(cellOne);
            colIndexLast++;

            cellOne = new Cell();
            cellOne.RowIndex = row;
            cellOne.RowSpan = 1;
            cellOne.ColIndex = colIndexLast;
            cellOne.OriginalValue = "身份证号";
            cellOne.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellOne.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellOne.Style.Width = 150;
            headerRowLast.Cells.Add(cellOne);
            lastRowCell.Add(cellOne);
            colIndexLast++;

            cellOne = new Cell();
            cellOne.RowIndex = row;
            cellOne.RowSpan = 1;
            cellOne.ColIndex = colIndexLast;
            cellOne.OriginalValue = "岗位/职务";
            cellOne.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellOne.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellOne.Style.Width = 100;
            headerRowLast.Cells.Add(cellOne);
            lastRowCell.Add(cellOne);
            colIndexLast++;

            cellOne = new Cell();
            cellOne.RowIndex = row;
            cellOne.RowSpan = 1;
            cellOne.ColIndex = colIndexLast;
            cellOne.OriginalValue = "执（职）业资格/职称证书编号";
            cellOne.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellOne.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellOne.Style.Width = 100;
            headerRowLast.Cells.Add(cellOne);
            lastRowCell.Add(cellOne);
            colIndexLast++;

            cellOne = new Cell();
            cellOne.RowIndex = row;
            cellOne.RowSpan = 1;
            cellOne.ColIndex = colIndexLast;
            cellOne.OriginalValue = "专业";
            cellOne.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellOne.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellOne.Style.Width = 100;
            headerRowLast.Cells.Add(cellOne);
            lastRowCell.Add(cellOne);
            colIndexLast++;

            cellOne = new Cell();
            cellOne.RowIndex = row;
            cellOne.RowSpan = 1;
            cellOne.ColIndex = colIndexLast;
            cellOne.OriginalValue = "执（职）业资格等/职称等级";
            cellOne.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellOne.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellOne.Style.Width = 100;
            headerRowLast.Cells.Add(cellOne);
            lastRowCell.Add(cellOne);
            colIndexLast++;

            cellOne = new Cell();
            cellOne.RowIndex = row;
            cellOne.RowSpan = 1;
            cellOne.ColIndex = colIndexLast;
            cellOne.OriginalValue = "养老保险";
            cellOne.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellOne.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellOne.Style.Width = 100;
            headerRowLast.Cells.Add(cellOne);
            lastRowCell.Add(cellOne);
            colIndexLast++;

            // This spanning cell starts at column 8 and is not added to lastRowCell, so
            // placeholder rows never inherit its two-column span; columns 8 onward come from the
            // second header row.
            cellOne = new Cell();
            cellOne.RowIndex = row;
            cellOne.ColIndex = colIndexLast;
            cellOne.ColSpan = 2;
            cellOne.OriginalValue = "";
            cellOne.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellOne.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellOne.Style.Width = 200;
            headerRowLast.Cells.Add(cellOne);

            wordTables.Rows.Add(headerRowLast);
            row++;

            // Second header row restarts at column 8 and adds blank cells for columns 8, 9 and 10,
            // all recorded in lastRowCell.
            colIndexLast = 8;
            headerRowLast = new Row();
            cellOne = new Cell();
            cellOne.RowIndex = row;
            cellOne.ColIndex = colIndexLast;
            cellOne.OriginalValue = "";
            cellOne.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellOne.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellOne.Style.Width = 100;
            headerRowLast.Cells.Add(cellOne);
            lastRowCell.Add(cellOne);
            colIndexLast++;

            cellOne = new Cell();
            cellOne.RowIndex = row;
            cellOne.ColIndex = colIndexLast;
            cellOne.OriginalValue = "";
            cellOne.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellOne.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellOne.Style.Width = 100;
            headerRowLast.Cells.Add(cellOne);
            lastRowCell.Add(cellOne);
            colIndexLast++;

            cellOne = new Cell();
            cellOne.RowIndex = row;
            cellOne.ColIndex = colIndexLast;
            cellOne.OriginalValue = "";
            cellOne.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellOne.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellOne.Style.Width = 200;
            headerRowLast.Cells.Add(cellOne);
            lastRowCell.Add(cellOne);
            colIndexLast++;

            // After the three increments colIndexLast is 11, so this labelled cell fills the last
            // of the 11 columns.
            cellOne = new Cell();
            cellOne.RowIndex = 1;
            cellOne.RowSpan = 1;
            cellOne.ColIndex = colIndexLast;
            cellOne.OriginalValue = "拟在本标段的任职岗位";
            cellOne.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cellOne.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cellOne.Style.Width = 120;
            headerRowLast.Cells.Add(cellOne);
            lastRowCell.Add(cellOne);

            wordTables.Rows.Add(headerRowLast);
            row++;

            // Only columns whose source type is one of these two values are consulted later for a
            // column's horizontal alignment.
            var tabColumns = tb.TabColumns.Where(q => (q.ClieckSourceType == "投标行时" || q.ClieckSourceType == "投标人")).ToArray();
            Row enumerableRow;
            // A project table with a null or empty row list takes the placeholder branch below.
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {

                foreach (var rowData in tb.TabRows)
                {
                    // Column numbers restart at 1 for every data row and grow only when a cell is
                    // emitted, so hidden columns close up instead of leaving gaps.
                    colIndexLast = 1;
                    enumerableRow = new Row();
                    // Cells are taken in the order of their ColIndex, whatever order the
                    // dictionary holds them in.
                    foreach (var column in rowData.TabRows.OrderBy(p => p.Value.ColIndex))
                    {
                        ProjectSpecializedInfo cellInfo = column.Value;
                        // Each cell is shown only if the bidder has a validation entry with the
                        // same Id and that entry's IsShowInWordTable is not "否"; a cell with no
                        // entry is dropped.
                        ValidateInfo validateInfo = bidderFile.ValidateList.FirstOrDefault(q => q.Id == cellInfo.Id);//校会信息
                        if (validateInfo != null && validateInfo.IsShowInWordTable != "否")//要在文档中显示
                        {
                            cellOne = new Cell();
                            cellOne.RowIndex = row;
                            cellOne.ColIndex = colIndexLast;
                            // Check-type cells show 否 only when the value is "false" in any letter
                            // case or "否"; anything else, including a null value, shows 是.
                            if (validateInfo.TypeInword == "勾选")//单元格类型是单选框或者复选框
                            {
                                if (cellInfo.Value != null && (cellInfo.Value.ToLower() == "false" || cellInfo.Value == "否"))
                                {
                                    cellOne.OriginalValue = YesOrNo.否.ToString();
                                }
                                else
                                {
                                    cellOne.OriginalValue = YesOrNo.是.ToString();
                                }
                                cellOne.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;

                            }
                            else
                            {
                                //涉及到格式化日期显示格式
                                DateTime date;
                                // The date format is matched case-insensitively against Type, so
                                // Type must be non-null here. For example, Type "yyyy年MM月dd日" with
                                // value "2020-03-05" gives "2020年03月05日"; a value that fails to
                                // parse falls through to the raw text.
                                if (validateInfo.Type.ToLower() == "yyyy年mm月dd日" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out date))
                                {
                                    cellOne.OriginalValue = date.ToString("yyyy年MM月dd日");
                                }
                                else if (validateInfo.Type.ToLower() == "yyyy年mm月" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out date))
                                {
                                    cellOne.OriginalValue = date.ToString("yyyy年MM月");
                                }
                                else if (validateInfo.Type.ToLower() == "yyyy年" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out date))
                                {
                                    cellOne.OriginalValue = date.ToString("yyyy年");
                                }
                                else
                                {
                                    // Non-date types, empty values and unparsable dates are
                                    // written exactly as stored.
                                    cellOne.OriginalValue = cellInfo.Value;
                                }
                            }
                            // Alignment comes from the filtered column whose Code equals the
                            // dictionary key; an unknown or missing setting keeps the alignment
                            // already set, which is centred only for check-type cells.
                            var alingment = tabColumns.Where(p => p.Code == column.Key).Select(p => p.WordHorizontalAlignment).FirstOrDefault();
                            switch (alingment)
                            {
                                case "靠左":
                                    cellOne.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    break;
                                case "居中":
                                    cellOne.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    break;
                                case "靠右":
                                    cellOne.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                    break;
                                default:
                                    break;
                            }

                            // An entry whose Identity is "是" is always centred, overriding the
                            // column's configured alignment.
                            if (validateInfo != null && validateInfo.Identity == "是")
                            {
                                cellOne.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }

                            enumerableRow.Cells.Add(cellOne);
                            colIndexLast++;
                        }

                    }
                    // The row is added even when every cell in it was hidden, which gives an empty
                    // Row at that index.
                    wordTables.Rows.Add(enumerableRow);
                    row++;
                }

            }
            else
            {
                // With no project rows, three blank rows are written so the document still shows a
                // fillable table.
                for (int i = 0; i < 3; i++)
                {
                    enumerableRow = new Row();
                    // Each blank cell reuses a header cell's column and span, giving one cell per
                    // column 1 to 11, left-aligned, with no value or width.
                    foreach (var item in lastRowCell)
                    {
                        cellOne = new Cell();
                        cellOne.RowIndex = row;
                        cellOne.ColIndex = item.ColIndex;
                        cellOne.ColSpan = item.ColSpan;
                        cellOne.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cellOne.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        enumerableRow.Cells.Add(cellOne);
                    }
                    wordTables.Rows.Add(enumerableRow);
                    row++;
                }
            }

            // The result holds two header rows plus either one row per project row or three blank
            // rows.
            return wordTables;
        }
    }
    #endregion
}
