/*
 * Builds WordDataTable models for filling tables in a Word document, from a configured project
 * table and a bidder file's validation list. Each model is a header row and data rows of styled
 * cells. Both methods read the used columns first and store each column's width and alignment in
 * dictionaries keyed by column Id. They then look those up for every data cell, so each shown data
 * cell's Id must be a used column Id. A data cell is emitted only when its validfilterId matches a
 * ValidateInfo whose IsShowInWordTable is not "2", and that entry decides how the value is
 * formatted and aligned. GetXmfxtzgsb also sums one column into a closing total row and pads with
 * blank rows when there is no data, while GetLhtcydwzzfgTable can hide its header and renders a
 * paired check-box column.
 */
namespace FileVerification.WPF.Bid.ViewModel.Areas.KcSj.VmBuss
{
    using FileVerification.Common;
    using FileVerification.Common.Entities;
    using FileVerification.Model;
    using FileVerification.WPF.ViewModelBase.Buss;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;

    public partial class WordEditVmBuss_KcSj : WordeEditVmBussBase
    {
        /// <summary>
        /// Returns a table whose first row is the header, followed by one row per entry in
        /// tb.TabRows (or three blank rows when there are none), then a total row; RowIndex counts
        /// from 1 at the header.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordDataTable GetXmfxtzgsb(BidderFileInfo bidderFile, ProjectTable tb)
        {
            WordDataTable table = new WordDataTable();
            // The bookmark name defaults to tb.Name and is replaced by WordMark only when WordMark
            // is non-empty, while TableName keeps tb.Name either way.
            table.MarkName = tb.Name;
            if (!string.IsNullOrEmpty(tb.WordMark))
            {
                table.MarkName = tb.WordMark;
            }
            table.TableName = tb.Name;
            Row row = new Row();
            Cell cell = new Cell();
            int num = 1;
            int rowIndex = 1;
            // Only columns with IsUse set become header cells, kept in TabColumns order; CellCount
            // is their number, which may be zero.
            ProjectSpecializedInfo[] source = (from s in tb.TabColumns
                                               where s.IsUse
                                               select s).ToArray<ProjectSpecializedInfo>();
            table.CellCount = source.Length;
            // Width and alignment are kept per column Id for the data rows; Add throws if two used
            // columns share an Id.
            Dictionary<string, float> dictionary = new Dictionary<string, float>();
            Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
            // Holds the header cells so the blank-row branch can copy their positions.
            List<Cell> list = new List<Cell>();
            foreach (ProjectSpecializedInfo info in source)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = num;
                cell.OriginalValue = info.Name;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // A width that converts to 0 falls back to 100, so any Width value for which
                // Helper.ToInt yields 0 gives a width of 100.
                int num3 = Helper.ToInt(info.Width);
                if (num3 == 0)
                {
                    num3 = 100;
                }
                cell.Style.Width = new float?((float)num3);
                dictionary.Add(info.Id, num3);
                dictionary2.Add(info.Id, info.WordHorizontalAlignment);
                row.Cells.Add(cell);
                list.Add(cell);
                num++;
            }
            table.Rows.Add(row);
            rowIndex++;
            // Running total of the cells whose ValidateInfo Id is xmfxtzgstabtzje, shown in the
            // last row.
            decimal result = new decimal();
            if ((tb.TabRows != null) && (tb.TabRows.Count > 0))
            {
                foreach (ProjectSpecializedRowInfo info2 in tb.TabRows)
                {
                    // ColIndex restarts at 1 for every row and advances only for emitted cells, so
                    // a skipped cell shifts the following cells one column left.
                    num = 1;
                    row = new Row();
                    foreach (KeyValuePair<string, ProjectSpecializedInfo> pair in info2.TabRows)
                    {
                        ProjectSpecializedInfo cellInfo = pair.Value;
                        // A cell with no matching ValidateInfo, or whose match has
                        // IsShowInWordTable set to "2", is left out of the row entirely.
                        ValidateInfo info3 = bidderFile.ValidateList.FirstOrDefault<ValidateInfo>(s => s.Id == cellInfo.validfilterId);
                        if ((info3 != null) && (info3.IsShowInWordTable != "2"))
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = num;
                            // Throws KeyNotFoundException when the cell's Id is not among the used
                            // columns.
                            cell.Style.Width = dictionary[cellInfo.Id];
                            cell.OriginalValue = cellInfo.Value;
                            // The raw value is summed before the check-box or date rewriting
                            // below.
                            if (info3.Id == "xmfxtzgstabtzje")
                            {
                                result += Helper.ToDecimal(cellInfo.Value);
                            }
                            // Check-box cells show YesOrNo.是 for "yes" in any letter case or for
                            // "是", and YesOrNo.否 for anything else, null included.
                            if (info3.TypeInword == "checkbox")
                            {
                                if ((cellInfo.Value != null) && ((cellInfo.Value.ToLower() == "yes") || (cellInfo.Value == "是")))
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
                                DateTime time;
                                // For non-check-box cells, info3.Type must be non-null because
                                // ToLower is called on it; a date, datetime or time value that is
                                // empty or fails to parse falls through to the raw value.
                                if (((info3.Type.ToLower() == "date") && !string.IsNullOrEmpty(cellInfo.Value)) && DateTime.TryParse(cellInfo.Value, out time))
                                {
                                    cell.OriginalValue = time.ToString("yyyy-MM-dd");
                                }
                                else if (((info3.Type.ToLower() == "datetime") && !string.IsNullOrEmpty(cellInfo.Value)) && DateTime.TryParse(cellInfo.Value, out time))
                                {
                                    cell.OriginalValue = time.ToString("yyyy-MM-dd HH:mm:ss");
                                }
                                else if (((info3.Type.ToLower() == "time") && !string.IsNullOrEmpty(cellInfo.Value)) && DateTime.TryParse(cellInfo.Value, out time))
                                {
                                    cell.OriginalValue = time.ToString("HH:mm:ss");
                                }
                                else
                                {
                                    cell.OriginalValue = cellInfo.Value;
                                }
                            }
                            // Identity "0" forces centring and ignores the column's configured
                            // alignment.
                            if (info3.Identity == "0")
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                // The lookup is by the column Id, so each cell takes the alignment
                                // configured for its column.
                                string str = dictionary2[cellInfo.Id];
                                // Only the exact lower-case words left, center and right are
                                // recognised; any other value, null included, centres the cell.
                                if (str == "left")
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                }
                                else if (str == "center")
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                else if (str == "right")
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                }
                                else
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                            }
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cell);
                            num++;
                        }
                    }
                    // The row is added even if every cell in it was skipped.
                    table.Rows.Add(row);
                    rowIndex++;
                }
            }
            else
            {
                // With no data rows, three empty rows are added, each with one blank, left-aligned
                // cell per header cell at the same ColIndex and ColSpan; no width is set on these
                // cells.
                for (int i = 0; i < 3; i++)
                {
                    row = new Row();
                    foreach (Cell cell2 in list)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = cell2.ColIndex;
                        cell.ColSpan = cell2.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    table.Rows.Add(row);
                    rowIndex++;
                }
            }
            // The total row closes the table with a fixed label cell at ColIndex 1 spanning three
            // columns, then the sum at ColIndex 5.
            row = new Row();
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = 1;
            cell.ColSpan = 3;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.OriginalValue = "合 计（万元）";
            row.Cells.Add(cell);
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = 5;
            cell.ColSpan = 1;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            // A zero total shows as an empty cell; for example, if the summed values convert to 10
            // and 5, the cell shows 15.
            cell.OriginalValue = (result != 0M) ? result.ToString() : "";
            row.Cells.Add(cell);
            table.Rows.Add(row);
            return table;
        }

        /// <summary>
        /// Builds the table from the project table whose Id is WORD_TABLE_GYSJIG and names it after
        /// WORD_TABLE_QYYGZJIG, with an optional header row, one row per entry in its TabRows, and
        /// no total row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WordDataTable GetLhtcydwzzfgTable(BidderFileInfo prjinfo)
        {
            string markName = Constants.WORD_TABLE_QYYGZJIG;

            WordDataTable table = new WordDataTable();
            table.MarkName = markName;
            table.TableName = markName;
            Row row = new Row();
            Cell cell = new Cell();
            int num = 1;
            int rowIndex = 1;
            // If no project table has that Id, the table is returned with only its names set and
            // no rows.
            var tb = prjinfo.ProjectTableList.FirstOrDefault(px => px.Id == FileVerification.Common.Entities.Constants.WORD_TABLE_GYSJIG);
            if (tb != null)
            {
                // Columns are ordered by Sort here, and each data row's cells are ordered by their
                // own Sort below, while GetXmfxtzgsb keeps the stored order.
                var allTabColumns = tb.TabColumns.Where(s => s.IsUse).OrderBy(ss => ss.Sort).ToList();
                table.CellCount = allTabColumns.Count;
                Dictionary<string, float> dictionary = new Dictionary<string, float>();
                Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
                foreach (ProjectSpecializedInfo info in allTabColumns)
                {
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = num;
                    cell.OriginalValue = info.Name;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                    int num3 = Helper.ToInt(info.Width);
                    if (num3 == 0)
                    {
                        num3 = 100;
                    }
                    cell.Style.Width = new float?((float)num3);
                    dictionary.Add(info.Id, num3);
                    dictionary2.Add(info.Id, info.WordHorizontalAlignment);
                    // With IsHideHeader set, header cells are still built so that widths and
                    // alignments are recorded, but none is added to the row.
                    if (!tb.IsHideHeader)
                    {
                        row.Cells.Add(cell);
                    }
                    num++;
                }
                // A hidden header also leaves rowIndex at 1, so the first data row takes RowIndex
                // 1.
                if (!tb.IsHideHeader)
                {
                    row.IsHeader = true;
                    table.Rows.Add(row);
                    rowIndex++;
                }

                if ((tb.TabRows != null) && (tb.TabRows.Count > 0))
                {
                    foreach (ProjectSpecializedRowInfo info2 in tb.TabRows)
                    {
                        num = 1;
                        row = new Row();
                        foreach (KeyValuePair<string, ProjectSpecializedInfo> pair in info2.TabRows.OrderBy(ss => ss.Value.Sort))
                        {
                            ProjectSpecializedInfo cellInfo = pair.Value;
                            ValidateInfo info3 = prjinfo.ValidateList.FirstOrDefault<ValidateInfo>(s => s.Id == cellInfo.validfilterId);
                            if ((info3 != null) && (info3.IsShowInWordTable != "2"))
                            {
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.ColIndex = num;
                                cell.Style.Width = dictionary[cellInfo.Id];
                                // A column whose ValidateInfo Name equals
                                // WORD_CHECK_BOX_TABCOL_1_SELECT_NAME becomes two labelled options
                                // on separate lines. The select option is marked with WORD_CHECK
                                // when the value equals WORD_CHECK_BOX_TABCOL_1_SELECT; otherwise
                                // the unselect option gets WORD_CHECK and the other gets
                                // WORD_UNCHECK.
                                if (info3.Name == FileVerification.Common.Entities.Constants.WORD_CHECK_BOX_TABCOL_1_SELECT_NAME)
                                {
                                    cell.OriginalValue = cellInfo.Value == FileVerification.Common.Entities.Constants.WORD_CHECK_BOX_TABCOL_1_SELECT ? Constants.WORD_CHECK + FileVerification.Common.Entities.Constants.WORD_CHECK_BOX_TABCOL_1_SELECT + Environment.NewLine + Constants.WORD_UNCHECK + FileVerification.Common.Entities.Constants.WORD_CHECK_BOX_TABCOL_1_UNSELECT : Constants.WORD_UNCHECK + FileVerification.Common.Entities.Constants.WORD_CHECK_BOX_TABCOL_1_SELECT + Environment.NewLine + Constants.WORD_CHECK + FileVerification.Common.Entities.Constants.WORD_CHECK_BOX_TABCOL_1_UNSELECT;
                                }
                                else
                                {
                                    // The raw value is set first and then replaced for check-box
                                    // and date types, by the same rules as in GetXmfxtzgsb.
                                    cell.OriginalValue = cellInfo.Value;
                                    if (info3.TypeInword == "checkbox")
                                    {
                                        if ((cellInfo.Value != null) && ((cellInfo.Value.ToLower() == "yes") || (cellInfo.Value == "是")))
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
                                        DateTime time;
                                        if (((info3.Type.ToLower() == "date") && !string.IsNullOrEmpty(cellInfo.Value)) && DateTime.TryParse(cellInfo.Value, out time))
                                        {
                                            cell.OriginalValue = time.ToString("yyyy-MM-dd");
                                        }
                                        else if (((info3.Type.ToLower() == "datetime") && !string.IsNullOrEmpty(cellInfo.Value)) && DateTime.TryParse(cellInfo.Value, out time))
                                        {
                                            cell.OriginalValue = time.ToString("yyyy-MM-dd HH:mm:ss");
                                        }
                                        else if (((info3.Type.ToLower() == "time") && !string.IsNullOrEmpty(cellInfo.Value)) && DateTime.TryParse(cellInfo.Value, out time))
                                        {
                                            cell.OriginalValue = time.ToString("HH:mm:ss");
                                        }
                                        else
                                        {
                                            cell.OriginalValue = cellInfo.Value;
                                        }
                                    }
                                }
                                if (info3.Identity == "0")
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                else
                                {
                                    // Same column-keyed alignment rule as in GetXmfxtzgsb: values
                                    // other than left, center and right centre the cell.
                                    string str = dictionary2[cellInfo.Id];
                                    if (str == "left")
                                    {
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    }
                                    else if (str == "center")
                                    {
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    }
                                    else if (str == "right")
                                    {
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                    }
                                    else
                                    {
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    }
                                }
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                row.Cells.Add(cell);
                                num++;
                            }
                        }
                        table.Rows.Add(row);
                        rowIndex++;
                    }
                }
            }
            // No total row or blank padding is added, so with no TabRows the table holds at most
            // the header row.
            return table;
        }
    }
}
