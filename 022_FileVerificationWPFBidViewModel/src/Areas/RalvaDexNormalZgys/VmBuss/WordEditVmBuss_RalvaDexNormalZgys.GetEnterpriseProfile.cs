/*
 * Builds in-memory Word table descriptions (a WordDataTable of Row and Cell objects carrying
 * position, text, width and alignment) from project tables. GetEnterpriseProfile turns one
 * ProjectTable into a one-row header of five field-name columns, followed by one row per source
 * row; it keeps only cells whose matching ValidateInfo names one of those five fields.
 * GetBidderCymdSituation builds a fixed ten-column, two-row header. It then fills the table from
 * the rows of the project-list table in the input list, or adds three blank rows laid out from the
 * header's leaf cells when that table has no rows. Both methods format each kept value the same
 * way: selection cells become a YesOrNo member name, date, date-time and time values are
 * reformatted when the validation type matches and the text parses, and anything else is copied
 * as-is. Row and column indices start at 1 and follow the order in which cells are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Caliburn.Micro;

using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using Microsoft.Win32;


namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormalZgys.VmBuss
{
    public partial class WordEditVmBuss_RalvaDexNormalZgys:WordeEditVmBussBase
    {
        /// <summary>
        /// Returns a header row plus one row per entry of prjTable.TabRows; validateList supplies
        /// the per-cell formatting rules, matched through RelateUI.
        /// </summary>
        private WordDataTable GetEnterpriseProfile(
            ProjectTable prjTable,
            TableValidate tableValidate, IList<ValidateInfo> validateList)
        {
            // Callers get null rather than an empty table when there is no source table, so they
            // must check before using the result.
            if (null == prjTable)
            {
                return null;
            }
            var tableDat = new WordDataTable();

            tableDat.MarkName = prjTable.Name;

            // A non-empty WordMark replaces the bookmark name only; TableName below still takes
            // the project table's name.
            if (!String.IsNullOrEmpty(tableValidate.WordMark))
            {
                tableDat.MarkName = tableValidate.WordMark;
            }
            // The header row goes on row 1, or on row 2 when IsUpdateTableTitle is True. With the
            // flag set, the header sits on row 2 and the first data row on row 3.
            int rowIndex = 1;
            if (tableValidate.IsUpdateTableTitle == ConstTrueOrFalse.True)
            {
                rowIndex = 2;
            }
            tableDat.TableName = prjTable.Name;
            var row1 = new Row();
            var cell = new Cell();

            int colindex = 1;

            // Keys and values are identical: the keys supply the header text, and the values are
            // what each cell's ValidateInfo.Name is tested against. Add throws ArgumentException
            // if any two of these constants are equal.
            Dictionary<string, string> prjTabColFieldNameMap = new Dictionary<string, string>();
            prjTabColFieldNameMap.Add(StrConsts.TSBD_FieldName_ZHMC,
                StrConsts.TSBD_FieldName_ZHMC);
            prjTabColFieldNameMap.Add(StrConsts.TSBD_FieldName_SL,
               StrConsts.TSBD_FieldName_SL);
            prjTabColFieldNameMap.Add(StrConsts.TSBD_FieldName_DW
,
               StrConsts.TSBD_FieldName_DW);
            prjTabColFieldNameMap.Add(StrConsts.TSBD_FieldName_Yetje,
               StrConsts.TSBD_FieldName_Yetje);
            prjTabColFieldNameMap.Add(StrConsts.TSBD_FieldName_brand
,
               StrConsts.TSBD_FieldName_brand);
            // Widths pair with the header columns by position, in the order the dictionary yields
            // its keys. There are five widths for five keys, so adding a key without adding a
            // width makes arrWidth[widx++] index past the end.
            float[] arrWidth = new float[] { 100, 400, 300, 200, 200 };
            int widx = 0;
            foreach (var kvp in prjTabColFieldNameMap)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colindex;
                cell.OriginalValue = kvp.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = arrWidth[widx++];
                row1.Cells.Add(cell);
                colindex++;
            }
            // After the loop, colindex is one past the last header column: 6 - 1 = 5 columns.
            tableDat.CellCount = colindex - 1;
            tableDat.Rows.Add(row1);
            rowIndex++;

            // A null or empty TabRows leaves a table that holds only the header row.
            if (prjTable.TabRows != null && prjTable.TabRows.Count > 0)
            {
                foreach (var tableRow in prjTable.TabRows)
                {
                    colindex = 1;
                    row1 = new Row();

                    // Each kept cell takes the next column number in the order the row yields its
                    // cells, not the column of the header it matches. A row with no kept cells is
                    // still added as an empty row.
                    foreach (var cells in tableRow.TabRows)
                    {
                        var cellInfo = cells.Value;
                        // Only the first ValidateInfo with the same RelateUI is used. A cell with
                        // no match, or whose match names a field outside the map, is skipped and
                        // does not consume a column number.
                        ValidateInfo cellValidInfo = validateList.
                            FirstOrDefault(p => p.RelateUI == cellInfo.RelateUI);
                        if (cellValidInfo != null &&
                            prjTabColFieldNameMap.ContainsValue(cellValidInfo.Name))
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = colindex;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                            // For selection cells, only a value equal to StrConsts.True after
                            // lower-casing, or exactly equal to StrConsts.TrueChinese, yields the
                            // 是 member name. Any other value, including null, yields 否.
                            if (cellValidInfo.TypeInword == StrConsts.TypeInword_Sel)
                            {
                                if (cellInfo.Value != null)
                                {
                                    if (cellInfo.Value.ToLower() == StrConsts.True ||
                                        cellInfo.Value == StrConsts.TrueChinese
                                        )
                                    {
                                        cell.OriginalValue = (YesOrNo.是).ToString();
                                    }
                                    else
                                    {
                                        cell.OriginalValue = (YesOrNo.否).ToString();
                                    }
                                }
                                else
                                {
                                    cell.OriginalValue = (YesOrNo.否).ToString();
                                }
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                DateTime dt;
                                // Each date branch needs both a matching lower-cased Type and a
                                // successful DateTime.TryParse, which uses the current culture. A
                                // date-typed value that does not parse falls through to the last
                                // branch and is kept as the raw text.
                                if (cellValidInfo.Type.ToLower() == StrConsts.Type_Date &&
                                    !String.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt))
                                {
                                    cell.OriginalValue = dt.ToString(StrConsts.Format_Date);
                                }
                                else if (cellValidInfo.Type.ToLower() == StrConsts.Type_DateTime &&
                               !String.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt))
                                {
                                    cell.OriginalValue = dt.ToString(StrConsts.Format_DateTime);
                                }
                                else if (cellValidInfo.Type.ToLower() == StrConsts.Type_Time &&
                           !String.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt))
                                {
                                    cell.OriginalValue = dt.ToString(StrConsts.Format_Time);
                                }
                                else
                                {
                                    cell.OriginalValue = cellInfo.Value;
                                }
                                // Cells marked as Identity are centred; all other text cells are
                                // left-aligned.
                                if (cellValidInfo.Identity == StrConsts.True)
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                else
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                }
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            }
                            row1.Cells.Add(cell);
                            colindex++;
                        }
                    }
                    tableDat.Rows.Add(row1);
                    rowIndex++;
                }
            }
            return tableDat;
        }


        /// <summary>
        /// Produces the ten-column table for the bookmark given by markName; only prjFile's
        /// ValidateList and inputTableList feed its content.
        /// </summary>
        public WordDataTable GetBidderCymdSituation
            (BidderFileInfo prjFile,
            List<ProjectTable> inputTableList,
            BidderFileInfo bidFile,
            String markName)
        {
            var bookMark = markName;
            #region 投标人在书册中根据表格构造人为的

            WordDataTable tableDat = new WordDataTable();
            tableDat.MarkName = markName;
            tableDat.TableName = markName;
            // The count of 10 matches the leaf columns 1 through 10 laid out below; the spanning
            // header cell adds no column of its own.
            tableDat.CellCount = 10;
            var row1 = new Row();
            tableDat.Rows.Add(row1);



            var row2 = new Row();
            tableDat.Rows.Add(row2);

            var cell = new Cell();
            // arrCell collects one header cell per physical column, which are columns 1–5, 6–9 and
            // 10. The blank-row branch copies these ColIndex and ColSpan values, and the spanning
            // JHFS header is left out of the list.
            List<Cell> arrCell = new List<Cell>();
            int colIndex = 1;

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = StrConsts.TSBD_FieldName_ZHMC;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 200;
            row1.Cells.Add(cell);
            arrCell.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = StrConsts.TSBD_FieldName_SL;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 150;
            row1.Cells.Add(cell);
            arrCell.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = StrConsts.TSBD_FieldName_DW;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 150;
            row1.Cells.Add(cell);
            arrCell.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = StrConsts.TSBD_FieldName_brand;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 200;
            row1.Cells.Add(cell);
            arrCell.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = StrConsts.TSBD_FieldName_Yetje;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 140;
            row1.Cells.Add(cell);
            arrCell.Add(cell);


            // The JHFS header starts at column 6 with ColSpan 3 and does not advance colIndex, so
            // the row-2 sub-headers that follow also start at column 6, beneath it.
            cell = new Cell();
            cell.RowIndex = 1;
            cell.ColIndex = colIndex;
            cell.ColSpan = 3;
            cell.OriginalValue = StrConsts.TSBD_FieldName_JHFS;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 140;
            row1.Cells.Add(cell);

            // Sub-headers on row 2 take columns 6 through 9, one after another.
            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = StrConsts.TSBD_FieldName_SFKG;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            row2.Cells.Add(cell);
            arrCell.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = StrConsts.TSBD_FieldName_SFZD;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            row2.Cells.Add(cell);
            arrCell.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = StrConsts.TSBD_FieldName_SM;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 150;
            row2.Cells.Add(cell);
            arrCell.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = StrConsts.TSBD_FieldName_BZ;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            row2.Cells.Add(cell);
            arrCell.Add(cell);

            // WCSJ returns to row 1 at column 10, the column left free after the sub-headers took
            // 6–9.
            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = StrConsts.TSBD_FieldName_WCSJ;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 120;
            row1.Cells.Add(cell);
            arrCell.Add(cell);

            // The TS table only gates the rest of the method. If it is missing or its TabRows is
            // null, the header-only table is returned, even when the project table has rows.
            var tableInfo = inputTableList.FirstOrDefault(p =>
                                         p.Name == StrConsts.TABLE_4_LISTNAME_TS);

            if (tableInfo == null || tableInfo.TabRows == null)
            {
                return tableDat;
            }

            var prjTableInfo = inputTableList.FirstOrDefault(p =>
                                         p.Name == StrConsts.TABLE_4_LISTNAME_PRJ);

            //投标人书册中数据
            int rowIndex = 3;
            int colindex;
           
            // Data rows come from the PRJ table and start at row 3, below the two header rows.
            if (prjTableInfo != null && prjTableInfo.TabRows != null && prjTableInfo.TabRows.Count > 0)
            {
                foreach (var tableRow in prjTableInfo.TabRows)
                {
                    colindex = 1;
                    row1 = new Row();
                    foreach (var cells in tableRow.TabRows)
                    {
                        var cellInfo = cells.Value;

                        // Validations come from prjFile.ValidateList. A cell is kept unless
                        // IsShowInWordTable equals False, so unlike GetEnterpriseProfile there is
                        // no filter by field name. Column numbers therefore follow the kept cells
                        // of the source row rather than the ten header columns.
                        ValidateInfo cellValidInfo = prjFile.ValidateList.
                            FirstOrDefault(p => p.RelateUI == cellInfo.RelateUI);
                        if (cellValidInfo != null
                            && cellValidInfo.IsShowInWordTable != StrConsts.False
                            )
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = colindex;

                            // Selection cells here are not forced to the centre. The Identity
                            // check after this block sets horizontal alignment for every kept
                            // cell, whatever its type.
                            if (cellValidInfo.TypeInword == StrConsts.TypeInword_Sel)
                            {
                                if (cellInfo.Value != null)
                                {
                                    if (cellInfo.Value.ToLower() == StrConsts.True ||
                                        cellInfo.Value == StrConsts.TrueChinese
                                        )
                                    {
                                        cell.OriginalValue = (YesOrNo.是).ToString();
                                    }
                                    else
                                    {
                                        cell.OriginalValue = (YesOrNo.否).ToString();
                                    }
                                }
                                else
                                {
                                    cell.OriginalValue = (YesOrNo.否).ToString();
                                }
                            }
                            else
                            {
                                DateTime dt;
                                // Same rule as in GetEnterpriseProfile: the type must match and
                                // the value must parse, otherwise the raw text is kept.
                                if (cellValidInfo.Type.ToLower() == StrConsts.Type_Date &&
                                    !String.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt))
                                {
                                    cell.OriginalValue = dt.ToString(StrConsts.Format_Date);
                                }
                                else if (cellValidInfo.Type.ToLower() == StrConsts.Type_DateTime &&
                               !String.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt))
                                {
                                    cell.OriginalValue = dt.ToString(StrConsts.Format_DateTime);
                                }
                                else if (cellValidInfo.Type.ToLower() == StrConsts.Type_Time &&
                           !String.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt))
                                {
                                    cell.OriginalValue = dt.ToString(StrConsts.Format_Time);
                                }
                                else
                                {
                                    cell.OriginalValue = cellInfo.Value;
                                }
                            }
                            if (cellValidInfo.Identity == StrConsts.True)
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            }

                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row1.Cells.Add(cell);

                            colindex++;
                        }
                    }
                    // Rows with no kept cells are still added, so each source row always takes one
                    // row index.
                    tableDat.Rows.Add(row1);
                    rowIndex++;
                }
            }
            else
            {
                // Without project rows, three empty placeholder rows fill rows 3, 4 and 5. Each
                // holds one text-less, left-aligned cell per entry of arrCell, copying that
                // header's ColIndex and ColSpan.
                for (int i = 0; i < 3; i++)
                {
                    row1 = new Row();
                    foreach (var pc in arrCell)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = pc.ColIndex;
                        cell.ColSpan = pc.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row1.Cells.Add(cell);
                    }
                    tableDat.Rows.Add(row1);
                    rowIndex++;
                }
            }
            // Both paths return the same table object, with the header rows first and data or
            // placeholder rows after them.
            return tableDat;

            #endregion
        }
    }
}
