/*
 * Builds an in-memory Word table model for one bidder from the project table with a fixed code,
 * and returns null when either that project table or the bidder's validation entry for it is
 * missing. Two header rows are laid out first, and eleven of their cells are kept as column
 * templates. Body rows then come from the project table's rows, with each cell filtered, formatted
 * and aligned by the bidder's matching validation entry. When the project table has no rows, three
 * empty rows are built from the templates instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.TalnoVia.VmBuss
{
    public partial class WordEditVmBuss_TalnoVia : WordeEditVmBussBase
    {
        /// <summary>
        /// Both lookups use the same table code, so the project definition and the bidder's
        /// per-table settings must share it; if several entries match, the first one wins.
        /// </summary>
        public WordDataTable GetBiddersumRyhzTable(BidderFileInfo bidderFile, IList<ProjectTable> inputTableList,string markName)
        {
            var tb = inputTableList.FirstOrDefault(p => p.Code == "liverpool_ryhztab");
            if (tb == null)
            {
                return null;
            }

            // The bidder's TableValidateList supplies per-table settings such as WordMark; without
            // an entry for this table nothing is produced, even though the project table exists.
            var tableValidate = bidderFile.TableValidateList.FirstOrDefault(p => p.TableCode == "liverpool_ryhztab");
            if (tableValidate == null)
            {
                return null;
            }

            //投标人满意度表格
            var dataTable = new WordDataTable();
            // The project table's name is the default bookmark name; a non-empty WordMark on the
            // bidder's table validation replaces it.
            dataTable.MarkName = tb.Name;
            if (!string.IsNullOrEmpty(tableValidate.WordMark))
            {
                dataTable.MarkName = tableValidate.WordMark;
            }
            // Row numbering is 1-based: the two header rows take 1 and 2, so body rows start at 3.
            var rowIndex = 1;
            dataTable.TableName = tb.Name;
            // Eleven matches the number of template cells collected in rowCells below: seven from
            // the first header row and four from the second.
            dataTable.CellCount = 11;

            // rowCells collects the header cells that later serve as templates for blank rows;
            // only their ColIndex and ColSpan are read there.
            var rowCells = new List<Cell>();
            var colIndex = 1;
            var row = new Row();
            var cell1 = new Cell();
            cell1.RowIndex = rowIndex;
            cell1.RowSpan = 1;
            cell1.ColIndex = colIndex;
            cell1.OriginalValue = "序号";
            cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell1.Style.Width = 100;
            row.Cells.Add(cell1);
            rowCells.Add(cell1);
            colIndex++;

            cell1 = new Cell();
            cell1.RowIndex = rowIndex;
            cell1.RowSpan = 1;
            cell1.ColIndex = colIndex;
            cell1.OriginalValue = "医院名称";
            cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell1.Style.Width = 150;
            row.Cells.Add(cell1);
            rowCells.Add(cell1);
            colIndex++;

            cell1 = new Cell();
            cell1.RowIndex = rowIndex;
            cell1.RowSpan = 1;
            cell1.ColIndex = colIndex;
            cell1.OriginalValue = "产品名称";
            cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell1.Style.Width = 100;
            row.Cells.Add(cell1);
            rowCells.Add(cell1);
            colIndex++;

            cell1 = new Cell();
            cell1.RowIndex = rowIndex;
            cell1.RowSpan = 1;
            cell1.ColIndex = colIndex;
            cell1.OriginalValue = "规格型号";
            cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell1.Style.Width = 100;
            row.Cells.Add(cell1);
            rowCells.Add(cell1);
            colIndex++;

            cell1 = new Cell();
            cell1.RowIndex = rowIndex;
            cell1.RowSpan = 1;
            cell1.ColIndex = colIndex;
            cell1.OriginalValue = "到货验收时间";
            cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell1.Style.Width = 100;
            row.Cells.Add(cell1);
            rowCells.Add(cell1);
            colIndex++;

            cell1 = new Cell();
            cell1.RowIndex = rowIndex;
            cell1.RowSpan = 1;
            cell1.ColIndex = colIndex;
            cell1.OriginalValue = "收货人";
            cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell1.Style.Width = 100;
            row.Cells.Add(cell1);
            rowCells.Add(cell1);
            colIndex++;

            cell1 = new Cell();
            cell1.RowIndex = rowIndex;
            cell1.RowSpan = 1;
            cell1.ColIndex = colIndex;
            cell1.OriginalValue = "验收满意度";
            cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell1.Style.Width = 100;
            row.Cells.Add(cell1);
            rowCells.Add(cell1);
            colIndex++;

            // This last first-row cell starts at column 8 and spans two columns. It is not added
            // to rowCells, so it never becomes a blank-row template.
            cell1 = new Cell();
            cell1.RowIndex = rowIndex;
            cell1.ColIndex = colIndex;
            cell1.ColSpan = 2;
            cell1.OriginalValue = "备注";
            cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell1.Style.Width = 200;
            row.Cells.Add(cell1);
            dataTable.Rows.Add(row);
            rowIndex++;

            // The second header row holds cells only for columns 8 to 11; no cells are created for
            // columns 1 to 7 in this row.
            colIndex = 8;
            row = new Row();
            cell1 = new Cell();
            cell1.RowIndex = rowIndex;
            cell1.ColIndex = colIndex;
            cell1.OriginalValue = "填写说明";
            cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell1.Style.Width = 100;
            row.Cells.Add(cell1);
            rowCells.Add(cell1);
            colIndex++;

            cell1 = new Cell();
            cell1.RowIndex = rowIndex;
            cell1.ColIndex = colIndex;
            cell1.OriginalValue = "是否进口";
            cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell1.Style.Width = 100;
            row.Cells.Add(cell1);
            rowCells.Add(cell1);
            colIndex++;

            cell1 = new Cell();
            cell1.RowIndex = rowIndex;
            cell1.ColIndex = colIndex;
            cell1.OriginalValue = "制造商名称";
            cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell1.Style.Width = 200;
            row.Cells.Add(cell1);
            rowCells.Add(cell1);
            colIndex++;

            cell1 = new Cell();
            cell1.RowIndex = 1;
            cell1.RowSpan = 1;
            cell1.ColIndex = colIndex;
            cell1.OriginalValue = "采购产品货值";
            cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell1.Style.Width = 120;
            row.Cells.Add(cell1);
            rowCells.Add(cell1);
            dataTable.Rows.Add(row);
            rowIndex++;

            // Only columns belonging to this table are kept, and their array order sets the
            // left-to-right order of body cells.
            var allTabColumns = tb.TabColumns.Where(c => c.TableCode == tb.Code).ToArray();
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                foreach (var tabRow in tb.TabRows)
                {
                    colIndex = 1;
                    row = new Row();
                    // Entries are sorted by the position of their key in allTabColumns. A key
                    // missing from the array gets index -1 and sorts ahead of every known column,
                    // and OrderBy keeps the original order among ties.
                    foreach (var column in tabRow.TabRows.OrderBy(c => Array.FindIndex(allTabColumns, t => t.Id == c.Key)))
                    {
                        var cellInfo = column.Value;
                        // A cell's validation is found by the cell's Id, not by the column key, so
                        // the first ValidateList entry with that Id decides visibility, rendering
                        // type and centering.
                        var validate = bidderFile.ValidateList.FirstOrDefault(v => v.Id == cellInfo.Id);
                        // Cells without a validation entry, or marked as hidden, are skipped
                        // without advancing colIndex, so later cells shift left; for example, if
                        // the second of three entries is hidden, the third lands in column 2.
                        if (validate == null || validate.IsShowInWordTable == "NOT_SHOWN_IN_WORD")
                        {
                            continue;
                        }

                        cell1 = new Cell();
                        cell1.RowIndex = rowIndex;
                        cell1.ColIndex = colIndex;
                        // Checkbox fields are rendered as a YesOrNo enum name: a recognized
                        // checked value gives 是, and anything else, null included, gives 否. These
                        // cells are centered unless a column alignment below overrides it.
                        if (validate.TypeInword == "CHECKBOX_IN_WORD")
                        {
                            if (cellInfo.Value != null && (cellInfo.Value.ToLower() == "TRUE_VALUE" || cellInfo.Value == "CHECKED_VALUE"))
                            {
                                cell1.OriginalValue = YesOrNo.是.ToString();
                            }
                            else
                            {
                                cell1.OriginalValue = YesOrNo.否.ToString();
                            }
                            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else
                        {
                            DateTime date;
                            // Date-like types are reformatted only when the value is non-empty and
                            // DateTime.TryParse succeeds; otherwise the chain falls through to the
                            // raw text unchanged.
                            if (validate.Type.ToLower() == "DATE_TYPE" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out date))
                            {
                                cell1.OriginalValue = date.ToString("DATE_FORMAT");
                            }
                            else if (validate.Type.ToLower() == "DATETIME_TYPE" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out date))
                            {
                                cell1.OriginalValue = date.ToString("DATETIME_FORMAT");
                            }
                            else if (validate.Type.ToLower() == "MONTH_TYPE" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out date))
                            {
                                cell1.OriginalValue = date.ToString("MONTH_FORMAT");
                            }
                            else
                            {
                                cell1.OriginalValue = cellInfo.Value;
                            }
                        }

                        // The alignment comes from the column definition matched by key; when it
                        // is null or an unrecognized value, the alignment set earlier is left as
                        // it is.
                        var align = allTabColumns.Where(t => t.Id == column.Key).Select(t => t.Align).FirstOrDefault();
                        if (align == "ALIGN_LEFT")
                        {
                            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        }
                        else if (align == "ALIGN_CENTER")
                        {
                            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else if (align == "ALIGN_RIGHT")
                        {
                            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                        }

                        // This check runs after column alignment, so an identity field ends up
                        // centered whatever the column's setting.
                        if (validate.Identity == "TRUE_VALUE")
                        {
                            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        row.Cells.Add(cell1);
                        colIndex++;
                    }
                    // A body row is added even when every one of its cells was skipped, which
                    // produces a row with no cells.
                    dataTable.Rows.Add(row);
                    rowIndex++;
                }
            }
            else
            {
                //空白
                for (var i = 0; i < 3; i++)
                {
                    // Exactly three placeholder rows are produced, numbered 3 to 5. Each has one
                    // cell per template that copies its column index and span. No OriginalValue is
                    // assigned, so the cells carry no text.
                    row = new Row();

                    foreach (var c in rowCells)
                    {
                        cell1 = new Cell();
                        cell1.RowIndex = rowIndex;
                        cell1.ColIndex = c.ColIndex;
                        cell1.ColSpan = c.ColSpan;
                        cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell1);
                    }
                    dataTable.Rows.Add(row);
                    rowIndex++;
                }
            }
            // The caller receives either null, when the table or its validation is missing, or a
            // table with two header rows followed by body or placeholder rows.
            return dataTable;
        }
    }
}
