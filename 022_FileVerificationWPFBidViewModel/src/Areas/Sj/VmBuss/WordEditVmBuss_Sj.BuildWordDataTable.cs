/*
 * Builds a WordDataTable from a ProjectTable for the Sj area's Word editing. It writes a centred
 * header row of five fixed field names, then one row per source row. Each data row holds cells
 * only for fields that have a matching ValidateInfo and appear among the header names. Cell text
 * is formatted by the matched ValidateInfo's TypeInword or Type. The row and cell counters carry
 * over from the header into the data rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using Caliburn.Micro;
using Newtonsoft.Json;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sj.VmBuss
{
    public partial class WordEditVmBuss_Sj : WordeEditVmBussBase
    {


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private WordDataTable BuildWordDataTable(ProjectTable projectTable, TableValidate tableValidate, IList<ValidateInfo> validateInfos)
        {
            // A null projectTable yields null, so callers must handle a missing table;
            // tableValidate is dereferenced next and must be non-null.
            if (projectTable == null) return null;
            WordDataTable Table = new WordDataTable();
            Table.MarkName = projectTable.Name;
            // A non-empty WordMark replaces the table name as the mark name, while TableName below
            // always keeps projectTable.Name.
            if (!string.IsNullOrEmpty(tableValidate.WordMark))
            {
                Table.MarkName = tableValidate.WordMark;
            }
        
            // Row numbering is 1-based; when IsUpdateTableTitle equals the flag value, the header
            // goes in row 2 and data starts at 3.
            int nRowIndex = 1;
            if (tableValidate.IsUpdateTableTitle == "UNREADABLE_8306")
                nRowIndex = 2;
            Table.TableName = projectTable.Name;
            Row row = new Row();
            Cell cell = new Cell();
            int nCellIndex = 1;

            #region 标题

            // Keys equal values, so the ContainsValue check later simply filters fields by these
            // names.
            Dictionary<string, string> basicInfoColumns = new Dictionary<string, string>();
            basicInfoColumns.Add("ItemCode", "ItemCode");
            basicInfoColumns.Add("ItemName", "ItemName");
            basicInfoColumns.Add("Quantity", "Quantity");
            basicInfoColumns.Add("GclQuantities", "GclQuantities");
            basicInfoColumns.Add("Unit", "Unit");

            // Widths are matched to columns by position through colIndex, so this array needs at
            // least as many entries as basicInfoColumns.
            float[] widthArray = { 100, 400, 300, 200, 200 };

            int colIndex = 0;
            foreach (KeyValuePair<string, string> column in basicInfoColumns)
            {
                cell = new Cell();
                cell.RowIndex = nRowIndex;
                cell.ColIndex = nCellIndex;
                cell.OriginalValue = column.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = widthArray[colIndex];
                row.Cells.Add(cell);
                nCellIndex++;
                colIndex++;
            }
            // nCellIndex ends one past the last header cell; with five columns it reaches 6,
            // giving CellCount 5.
            Table.CellCount = (nCellIndex - 1);
            Table.Rows.Add(row);
            nRowIndex++;
            #endregion

            if (projectTable.TabRows != null && projectTable.TabRows.Count > 0)
            {
                foreach (var rowInfo in projectTable.TabRows)
                {
                    nCellIndex = 1;
                    row = new Row();
                    // Cells get consecutive ColIndex values in the order fields appear in
                    // rowInfo.TabRows, not in header order, and skipped fields leave no gap. A row
                    // with no matching fields is still added, with no cells.
                    foreach (var rowInfo2 in rowInfo.TabRows)
                    {
                        var cellInfo = rowInfo2.Value;

                        // validateInfos must be non-null here; when several entries share a name,
                        // FirstOrDefault takes the first.
                        var property = validateInfos.FirstOrDefault(_ => _.Name == cellInfo.Name);

                        if (property != null && basicInfoColumns.ContainsValue(property.Name))
                        {
                            cell = new Cell();
                            cell.RowIndex = nRowIndex;
                            cell.ColIndex = nCellIndex;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            // The yes/no branch: a null value shows 是; a value matching either
                            // marker (the first compared in lower case) shows whitespace; anything
                            // else shows 是.
                            if (property.TypeInword == "UNREADABLE_26626")
                            {
                                if (cellInfo.Value != null)
                                {
                                    if (cellInfo.Value.ToLower() == "UNREADABLE_8306" ||
                                    cellInfo.Value == "UNREADABLE_2970")
                                    {
                                        cell.OriginalValue = YesOrNo.whiteSpace.ToString();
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

                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                DateTime dtValue;
                                // Each date branch applies only when the type matches and the
                                // value parses; otherwise the raw value is used as is.
                                if (property.Type.ToLower() == "UNREADABLE_11140" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dtValue))
                                {
                                    cell.OriginalValue = dtValue.ToString("UNREADABLE_22846");
                                }
                                else if (property.Type.ToLower() == "UNREADABLE_22834" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dtValue))
                                {
                                    cell.OriginalValue = dtValue.ToString("UNREADABLE_11188");
                                }
                                else if (property.Type.ToLower() == "UNREADABLE_11160" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dtValue))
                                {
                                    cell.OriginalValue = dtValue.ToString("UNREADABLE_25722");
                                }
                                else
                                {
                                    cell.OriginalValue =
                                        cellInfo.Value;
                                }

                                // Fields whose Identity equals the flag value are centred, all
                                // others are left-aligned.
                                if (property.Identity == "UNREADABLE_8306")
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                else
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                }
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            }
                            row.Cells.Add(cell);
                            nCellIndex++;
                        }
                    }
                    Table.Rows.Add(row);
                    // The row number moves on for every source row, including rows that produced
                    // no cells.
                    nRowIndex++;
                }
            }
            return Table;
        }
    }
}
