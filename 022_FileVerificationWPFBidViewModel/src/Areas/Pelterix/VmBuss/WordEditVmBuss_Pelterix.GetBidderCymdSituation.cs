/*
 * Builds in-memory Word table models (WordDataTable, rows and cells with 1-based RowIndex and
 * ColIndex) from project table data for one bidder. Each method first lays out header cells, then
 * adds data rows whose cells are kept only when a matching ValidateInfo in the bidder's
 * ValidateList allows them, or three blank rows when there is no data. Each method ends with a
 * total row that sums the values of one validation field. The methods share no state: every call
 * starts new local row and column counters, so they can be called in any order.
 */
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelterix.VmBuss
{
    public partial class WordEditVmBuss_Pelterix: WordeEditVmBussBase
    {
     


        /// <summary>
        /// Builds a fixed seven-column table with a two-row header. Data rows are taken from the
        /// table whose code is looked up with key 5081 + 97, but only when a table matching key
        /// 8385 or 5081 + 87 exists and has rows. A total row comes last.
        /// </summary>
        public WordDataTable GetBidderCymdSituation(BidderFileInfo prjFile, List<ProjectTable> inputTableList,string markName)
        {
            string mark_t1 = markName;
            string bookMark = markName;



            // CellCount of 7 matches the seven column positions laid out in the header below.
            WordDataTable tbCymd = new WordDataTable()
            {
                MarkName = mark_t1,
                TableName = mark_t1,
                CellCount = 7,
            };
            // Both header rows are added to the table before they are filled. Cells are appended
            // to these same Row objects afterwards, so adding them early is enough.
            Model.Row r = new Model.Row();
            tbCymd.Rows.Add(r);
            Model.Row r2 = new Model.Row();
            tbCymd.Rows.Add(r2);

            Model.Cell cell = new Model.Cell();
            // cell2 collects one header cell for each column position 1 to 7. It serves only as
            // the template for the blank rows built when there is no parent data.
            List<Model.Cell> cell2 = new List<Model.Cell>();
            // j is the next column index. It is incremented only where a following cell must move
            // to a new column. Cells that share a column with a cell in the other header row reuse
            // the current value.
            int j = 1;

            // Row 1, column 1, 200 wide. The post-increment leaves j at 2.
            cell = new Cell() { RowIndex = 1, RowSpan = 1, ColIndex = j++, OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(50810) };
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 200;
            r.Cells.Add(cell);
            cell2.Add(cell);
            // j is not incremented here, so this row-1 cell and the next row-2 cell both sit at
            // column 2. This cell stays out of cell2, so column 2 is represented by the row-2
            // cell.
            cell = new Cell() { RowIndex = 1, ColIndex = j, ColSpan = 1, OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(50818) };
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 140;
            r.Cells.Add(cell);

            // Row 2, column 2. After this cell j becomes 3.
            cell = new Cell() { RowIndex = 2, ColIndex = j++, OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(50834) };

            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            r2.Cells.Add(cell);
            cell2.Add(cell);
            // Row 2, column 3. After this cell j becomes 4.
            cell = new Cell() { RowIndex = 2, ColIndex = j++, OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(50842) };

            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            r2.Cells.Add(cell);
            cell2.Add(cell);

            // Row 1, column 4 with ColSpan 2, so it spans columns 4 and 5 above the two row-2
            // cells added next. j stays at 4.
            cell = new Cell() { RowIndex = 1, ColIndex = j, ColSpan = 2, OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(50852) };
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 140;
            r.Cells.Add(cell);

            // Row 2, column 4, using the same lookup key as the row-2 cell at column 2. After this
            // cell j becomes 5.
            cell = new Cell() { RowIndex = 2, ColIndex = j++, OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(50834) };
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            r2.Cells.Add(cell);
            cell2.Add(cell);

            // Row 2, column 5. After this cell j becomes 6.
            cell = new Cell() { RowIndex = 2, ColIndex = j++, OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(50860) };
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            r2.Cells.Add(cell);
            cell2.Add(cell);

            // Row 2, column 6, 150 wide. After this cell j becomes 7.
            cell = new Cell() { RowIndex = 2, ColIndex = j++, OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(50872) };
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 150;
            r2.Cells.Add(cell);
            cell2.Add(cell);

            // Row 1, column 7. After this cell j is 8, and cell2 holds exactly the seven cells for
            // columns 1 to 7.
            cell = new Cell() { RowIndex = 1, RowSpan = 1, ColIndex = j++, OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(50888) };
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 120;
            r.Cells.Add(cell);
            cell2.Add(cell);





            // Running total of the values of one validation field across all data rows. It is
            // shown in the total row.
            decimal sumWeight = default(decimal);
            // This table only acts as a gate. Its rows are not read; the data rows come from
            // tbParent below.
            ProjectTable tb = inputTableList.FirstOrDefault((ProjectTable t) => t.TableCode == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(8385) || t.TableCode == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(5081 + 87));
            if (tb == null || tb.TabRows == null)
            {
                // With no gate table, or when its rows are null, the result has only the two
                // header rows. No blank rows and no total row are added.
                return tbCymd;
            }


            ProjectTable tbParent = inputTableList.FirstOrDefault((ProjectTable t) => t.TableCode == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(5081 + 97));
            int cellCount_250 = 1;
            // Data rows start at row 3 because the two header rows occupy rows 1 and 2.
            int rowCount = 3;

            if (tbParent != null && tbParent.TabRows != null && tbParent.TabRows.Count > 0)
            {
                foreach (var pRow in tbParent.TabRows)
                {
                    // The column counter restarts at 1 for each parent row.
                    cellCount_250 = 1;
                    r = new Model.Row();
                    foreach (var cellPair in pRow.TabRows)
                    {
                        ProjectSpecializedInfo cellInfo = cellPair.Value;
                        // Takes the first ValidateInfo whose CodePath equals the cell's Mark.
                        ValidateInfo v = prjFile.ValidateList.FirstOrDefault(p => p.CodePath == cellInfo.Mark);
                        // Skipped cells do not advance cellCount_250, so later cells shift left.
                        // For example, a row of three values whose second is skipped fills columns
                        // 1 and 2.
                        if (v == null || v.IsShowInWordTable == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(4224))
                        {
                            continue;
                        }
                        cell = new Cell() { RowIndex = rowCount, ColIndex = cellCount_250 };
                        cell.OriginalValue = cellInfo.Value;
                        // Only the field whose Id matches this key is added to sumWeight. The
                        // addition happens before the cell is placed, but only for cells that were
                        // not skipped.
                        if (v.Id == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(50904))
                        {
                            sumWeight += Helper.ToDecimal(cellInfo.Value);
                        }
                        if (v.Identity == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(8306))
                        {
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else
                        {

                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;

                        }
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        r.Cells.Add(cell);
                        cellCount_250++;
                    }
                    // The row is added even if every cell was skipped, which gives an empty row at
                    // that index.
                    tbCymd.Rows.Add(r);

                    rowCount++;


                }

            }
            else
            {
                // No parent data: three blank rows with one empty cell per template column, at
                // rows 3 to 5.
                for (int tmp = 0; tmp < 3; tmp++)
                {
                    r = new Model.Row();
                    foreach (var c in cell2)
                    {
                        // Copies only position and span from the template, so blank cells carry no
                        // text and no width.
                        cell = new Cell() { RowIndex = rowCount, ColIndex = c.ColIndex, ColSpan = c.ColSpan };
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        r.Cells.Add(cell);

                    }
                    tbCymd.Rows.Add(r);

                    rowCount++;
                }
            }




            // The total row follows the last data or blank row at the current rowCount.
            r = new Model.Row();
            // The label cell spans columns 1 to 4. No cell is placed at column 5.
            cell = new Cell() { RowIndex = rowCount, ColIndex = 1, ColSpan = 4 };
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(50938);
            r.Cells.Add(cell);

            cell = new Cell() { RowIndex = rowCount, ColIndex = 6 };
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            // A zero total shows as empty. For example, values 30 and 70.5 give "100.5", while no
            // matching values leave sumWeight at 0 and show "".
            cell.OriginalValue = sumWeight != 0 ? sumWeight.ToString() : "";
            r.Cells.Add(cell);

            // Column 7 of the total row is present but left empty.
            cell = new Cell() { RowIndex = rowCount, ColIndex = 7 };
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.OriginalValue = "";
            r.Cells.Add(cell);

            tbCymd.Rows.Add(r);

            return tbCymd;
        }

        /// <summary>
        /// Builds a table whose header comes from the visible columns of tb. Data rows come from
        /// tb's own rows, filtered through the bidder's ValidateList. It finishes with a total row
        /// for the field matched by key 50950.
        /// </summary>
        public WordDataTable GetKcsjfqdTable(BidderFileInfo bidderFile, ProjectTable tb)
        {
            WordDataTable tab = new WordDataTable()
            {
                MarkName = tb.Name,
                TableName = tb.Name
            };

            // The bookmark falls back to the table name unless a WordMark is set.
            if (!string.IsNullOrEmpty(tb.WordMark))
            {
                tab.MarkName = tb.WordMark;
            }

            Model.Row r = new Model.Row();
            Model.Cell cell = new Model.Cell();

            // Both counters are 1-based. Row 1 is the header.
            int cellCount = 1;
            int rowCount = 1;

            // Drops columns whose IsHidden text equals the looked-up key. The remaining order
            // decides the header column positions.
            var cols = tb.TabColumns.Where(t => t.IsHidden.ToString() != TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(4224)).ToArray();
            // CellCount is the number of visible columns.
            tab.CellCount = cols.Length;
            Dictionary<string, float> colsDic = new Dictionary<string, float>();
            Dictionary<string, string> colsAlignDic = new Dictionary<string, string>();
            List<Cell> cs = new List<Cell>();
            foreach (var col in cols)
            {

                cell = new Cell() { RowIndex = rowCount, ColIndex = cellCount, OriginalValue = col.Name };
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // When the width converts to 0, the column gets 100 instead.
                int width = Helper.ToInt(col.Width);
                if (width == 0)
                {
                    width = 100;
                }
                cell.Style.Width = width;//控制列宽
                // Both dictionaries are keyed by column Id. A duplicate Id among visible columns
                // makes Add throw ArgumentException.
                colsDic.Add(col.Id, width);
                colsAlignDic.Add(col.Id, col.WordHorizontalAlignment);



                r.Cells.Add(cell);
                // cs keeps the header cells as the template for blank rows.
                cs.Add(cell);
                cellCount++;
            }




            // The header row is added only after all its cells exist.
            tab.Rows.Add(r);

            rowCount++;


            decimal sumWeight = default(decimal);
            // Rows present means data rows. Null or empty rows means three blank rows instead.
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                foreach (ProjectSpecializedRowInfo row in tb.TabRows)
                {
                    // The column counter restarts per data row. As with the header, only kept
                    // cells advance it.
                    cellCount = 1;
                    r = new Model.Row();
                    foreach (var cellPair in row.TabRows)
                    {
                        ProjectSpecializedInfo cellInfo = cellPair.Value;
                        // Takes the first ValidateInfo whose CodePath equals the cell's Mark. A
                        // cell with no match is dropped.
                        var validateInfo = bidderFile.ValidateList.FirstOrDefault(p => p.CodePath == cellInfo.Mark);
                        if (validateInfo == null || validateInfo.IsShowInWordTable == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(4224))
                        {
                            continue;
                        }
                        // Kept cells are numbered consecutively, so a skipped cell shifts the
                        // later cells one column left of their header.
                        cell = new Cell() { RowIndex = rowCount, ColIndex = cellCount };
                        // The width is looked up by the cell's Id. An Id that is not a visible
                        // column's Id makes the indexer throw KeyNotFoundException.
                        cell.Style.Width = colsDic[cellInfo.Id];  //控制列宽

                        cell.OriginalValue = cellInfo.Value;
                        // Only values of the field matching key 50950 count toward the total.
                        if (validateInfo.Id == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(50950))
                        {
                            sumWeight += Helper.ToDecimal(cellInfo.Value);
                        }

                        cell.OriginalValue = cellInfo.Value;







                        // Cells whose Identity matches this key are centred whatever the column's
                        // own alignment is.
                        if (validateInfo.Identity == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(8306))
                        {
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else
                        {
                            // The alignment is looked up by the ValidateInfo Id, not the cell Id,
                            // so that Id must also be a visible column Id or the indexer throws.
                            string align = colsAlignDic[validateInfo.Id];
                            // Maps the column's alignment text to left, centre or right. Any other
                            // value, including null, falls through to centre.
                            if (align == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(33124))
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            }
                            else if (align == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(33136))
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else if (align == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(33152))
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            }
                            else
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                        }



                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        r.Cells.Add(cell);
                        cellCount++;

                    }


                    // A row is added for each source row even when all its cells were dropped.
                    tab.Rows.Add(r);

                    rowCount++;


                }

            }
            else
            {
                // No source rows: three blank rows that mirror the header's column positions,
                // left-aligned unlike the centred header.
                for (int tmp = 0; tmp < 3; tmp++)
                {
                    r = new Model.Row();
                    foreach (Cell c in cs)
                    {
                        cell = new Cell() { RowIndex = rowCount, ColIndex = c.ColIndex, ColSpan = c.ColSpan };
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        r.Cells.Add(cell);
                    }
                    tab.Rows.Add(r);

                    rowCount++;
                }
            }


            // Total row: a label at column 1 and the sum at column 3 spanning two columns. No cell
            // is placed at column 2.
            r = new Model.Row();
            cell = new Cell() { RowIndex = rowCount, ColIndex = 1, ColSpan = 1 };
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(50938);
            r.Cells.Add(cell);

            cell = new Cell() { RowIndex = rowCount, ColIndex = 3, ColSpan = 2 };
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            // The sum is shown only when non-zero. A total of 0 leaves the cell empty.
            cell.OriginalValue = sumWeight != 0 ? sumWeight.ToString() : "";
            r.Cells.Add(cell);

            tab.Rows.Add(r);


            return tab;


        }



        /// <summary>
        /// Follows the same steps as GetKcsjfqdTable: a header from visible columns, then filtered
        /// data rows or three blank rows, then a total row. It differs only in the summed field key
        /// and in the total row layout.
        /// </summary>
        public WordDataTable GetGcsjfqdTable(BidderFileInfo bidderFile, ProjectTable tb)
        {
            WordDataTable tab = new WordDataTable()
            {
                MarkName = tb.Name,
                TableName = tb.Name
            };

            if (!string.IsNullOrEmpty(tb.WordMark))
            {
                tab.MarkName = tb.WordMark;
            }

            Model.Row r = new Model.Row();
            Model.Cell cell = new Model.Cell();

            int cellCount = 1;
            int rowCount = 1;

            // Hidden columns are left out of the header and the CellCount. The order of the
            // visible columns sets their header positions.
            var cols = tb.TabColumns.Where(t => t.IsHidden.ToString() != TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(4224)).ToArray();
            tab.CellCount = cols.Length;
            Dictionary<string, float> colsDic = new Dictionary<string, float>();
            Dictionary<string, string> colsAlignDic = new Dictionary<string, string>();
            List<Cell> cs = new List<Cell>();
            foreach (var col in cols)
            {

                cell = new Cell() { RowIndex = rowCount, ColIndex = cellCount, OriginalValue = col.Name };
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                int width = Helper.ToInt(col.Width);
                if (width == 0)
                {
                    width = 100;
                }
                cell.Style.Width = width;//控制列宽
                // A duplicate visible column Id makes Add throw ArgumentException.
                colsDic.Add(col.Id, width);
                colsAlignDic.Add(col.Id, col.WordHorizontalAlignment);



                r.Cells.Add(cell);
                cs.Add(cell);
                cellCount++;
            }




            tab.Rows.Add(r);

            rowCount++;


            decimal sumWeight = default(decimal);
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                foreach (ProjectSpecializedRowInfo row in tb.TabRows)
                {
                    cellCount = 1;
                    r = new Model.Row();
                    foreach (var cellPair in row.TabRows)
                    {
                        ProjectSpecializedInfo cellInfo = cellPair.Value;
                        // A cell without a ValidateInfo whose CodePath equals its Mark is dropped,
                        // and the later cells move left.
                        var validateInfo = bidderFile.ValidateList.FirstOrDefault(p => p.CodePath == cellInfo.Mark);
                        if (validateInfo == null || validateInfo.IsShowInWordTable == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(4224))
                        {
                            continue;
                        }
                        cell = new Cell() { RowIndex = rowCount, ColIndex = cellCount };
                        // Throws KeyNotFoundException if the cell's Id is not among the visible
                        // column Ids.
                        cell.Style.Width = colsDic[cellInfo.Id];  //控制列宽

                        cell.OriginalValue = cellInfo.Value;
                        // The summed field here is the one matching key 50984.
                        if (validateInfo.Id == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(50984))
                        {
                            sumWeight += Helper.ToDecimal(cellInfo.Value);
                        }

                        cell.OriginalValue = cellInfo.Value;







                        if (validateInfo.Identity == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(8306))
                        {
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else
                        {
                            // The alignment is looked up by the ValidateInfo Id. Unknown alignment
                            // texts end in the final centre branch.
                            string align = colsAlignDic[validateInfo.Id];
                            if (align == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(33124))
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            }
                            else if (align == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(33136))
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else if (align == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(33152))
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            }
                            else
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                        }



                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        r.Cells.Add(cell);
                        cellCount++;

                    }


                    tab.Rows.Add(r);

                    rowCount++;


                }

            }
            else
            {
                // Three empty, left-aligned rows copy the header's column positions when tb has no
                // rows.
                for (int tmp = 0; tmp < 3; tmp++)
                {
                    r = new Model.Row();
                    foreach (Cell c in cs)
                    {
                        cell = new Cell() { RowIndex = rowCount, ColIndex = c.ColIndex, ColSpan = c.ColSpan };
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        r.Cells.Add(cell);
                    }
                    tab.Rows.Add(r);

                    rowCount++;
                }
            }


            r = new Model.Row();
            // The label spans columns 1 and 2, nothing is placed at column 3, and the sum sits at
            // column 4 spanning two columns.
            cell = new Cell() { RowIndex = rowCount, ColIndex = 1, ColSpan = 2 };
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(50938);
            r.Cells.Add(cell);

            cell = new Cell() { RowIndex = rowCount, ColIndex = 4, ColSpan = 2 };
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            // As above, a zero total is written as an empty string.
            cell.OriginalValue = sumWeight != 0 ? sumWeight.ToString() : "";
            r.Cells.Add(cell);

            tab.Rows.Add(r);


            return tab;


        }





    }




}
