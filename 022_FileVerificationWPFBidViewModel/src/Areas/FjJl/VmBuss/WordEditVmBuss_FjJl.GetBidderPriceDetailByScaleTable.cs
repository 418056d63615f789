/*
 * Turns the project table named "分部分项工程和其他项目" into a Word table model with one header row, one row
 * per data row, and three summary rows. A column or cell is kept only when a validation entry
 * shares its name and that entry's IsShowInWordTable is not "N". Each kept cell's text is
 * reformatted according to its validation entry's type. The material fees are summed into sumMate
 * while the rows are built. That sum fills the subtotal row, and after the tax payer amount is
 * added to it, it fills the final bid total.
 */
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


namespace FileVerification.WPF.Bid.ViewModel.Areas.FjJl.VmBuss
{
    public partial class WordEditVmBuss_FjJl : WordeEditVmBussBase
    {
        #region 分部分项工程报价明细表
        public WordDataTable GetBidderPriceDetailByScaleTable(BidderFileInfo prjFileInfo, IList<ProjectTable> inputTableList, ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList)
        {
            WordDataTable wordTable = new WordDataTable();
            wordTable.MarkName = "分部分项综合单价和其他项目报价明细表";
            wordTable.TableName = "分部分项综合单价和其他项目报价明细表";
            wordTable.TableChildTitle = "明细表";


            // Without this table the method returns a table with only its names set, with no rows
            // and no summary lines.
            ProjectTable projectTable = inputTableList.FirstOrDefault(p => p.Name == "分部分项工程和其他项目");
            if (projectTable == null)
            {
                return wordTable;
            }
            decimal sumMate = 0;
            // rowIndex is 1-based and runs header, data rows, then summary rows; cellIndex always
            // points to the next free column.
            int rowIndex = 1, cellIndex;
            Row row = new Row();
            Cell cell = new Cell();
            cellIndex = 1;
            foreach (var column in projectTable.TabColumns)
            {
                // Header columns are matched by Code, and data cells below by their Name. A row
                // lines up with the header only when each shown column's Code equals its cells'
                // Name. If several entries share a name, the first one is used.
                var valiColumn = prjFileInfo.ValidateList.FirstOrDefault(p => p.Name == column.Code);
                if (valiColumn != null && valiColumn.IsShowInWordTable != "N")
                {
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.OriginalValue = column.Name;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    row.Cells.Add(cell);
                    cellIndex++;
                }
            }
            // cellIndex has moved one past the last kept column, so 6 kept columns leave it at 7
            // and CellCount at 6.
            wordTable.CellCount = cellIndex - 1;
            wordTable.Rows.Add(row);
            rowIndex++;

            // A null or empty row list adds no data rows, but the three summary rows are still
            // appended with a sum of 0.
            if (projectTable.TabRows != null && projectTable.TabRows.Count > 0)
            {
                foreach (var rowInfo in projectTable.TabRows)
                {
                    cellIndex = 1;
                    row = new Row();
                    foreach (var cellInfo in rowInfo.TabRows)
                    {
                        var valiColumn = prjFileInfo.ValidateList.FirstOrDefault(p => p.Name == cellInfo.Value.Name);
                        if (valiColumn != null && valiColumn.IsShowInWordTable != "N")
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = cellIndex;

                            // The fee is only summed when its column is shown, because this check
                            // sits inside the visibility test. Fees of 100 and 250 give sumMate
                            // 350.
                            if (cellInfo.Value.Name == "materialFee")
                            {
                                decimal materialFee = cellInfo.Value.Value.ToDecimal();
                                sumMate += materialFee;
                            }

                            // "Setting" values become a yes/no mark. Only "no" in any letter case
                            // or "否" give 否; anything else, including null, gives 是.
                            if (valiColumn.TypeInword == "Setting")
                            {
                                if (cellInfo.Value.Value != null
                                    && (cellInfo.Value.Value.ToLower() == "no"
                                    || cellInfo.Value.Value == "否"))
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
                                DateTime date;
                                // Parsing uses the current culture. Text that does not parse, or
                                // an unknown type, falls through to the raw value.
                                if (valiColumn.Type.ToLower() == "date" && !String.IsNullOrEmpty(cellInfo.Value.Value) && DateTime.TryParse(cellInfo.Value.Value, out date))
                                {
                                    cell.OriginalValue = date.ToString("yyyy年M月d日");
                                }
                                else if (valiColumn.Type.ToLower() == "month" && !String.IsNullOrEmpty(cellInfo.Value.Value) && DateTime.TryParse(cellInfo.Value.Value, out date))
                                {
                                    cell.OriginalValue = date.ToString("yyyy年M月");
                                }
                                else if (valiColumn.Type.ToLower() == "year" && !String.IsNullOrEmpty(cellInfo.Value.Value) && DateTime.TryParse(cellInfo.Value.Value, out date))
                                {
                                    cell.OriginalValue = date.ToString("yyyy年");
                                }
                                else
                                {
                                    cell.OriginalValue = cellInfo.Value.Value;
                                }
                            }

                            // An Identity of "no" centres the cell, and any other value
                            // left-aligns it.
                            if (valiColumn.Identity == "no")
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            }
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cell);
                            cellIndex++;
                        }
                    }
                    wordTable.Rows.Add(row);
                    rowIndex++;
                }
            }

            #region 其他项目小计行

            cellIndex = 1;
            row = new Row();
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = cellIndex;
            // The span counts only the columns shown in the header.
            cell.ColSpan = wordTable.CellCount - 2;
            cell.OriginalValue = "综合合计";
            row.Cells.Add(cell);
            // The value cell starts right after the merged label. With 6 shown columns the label
            // spans 4, so the value goes in column 1 + 1 + 4 = 6.
            cellIndex = cellIndex + 1 + cell.ColSpan;

            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = cellIndex;
            // At this point sumMate holds only the material fees, because the tax payer amount is
            // added further down.
            cell.OriginalValue = sumMate.ToString();
            row.Cells.Add(cell);
            cellIndex++;
            wordTable.Rows.Add(row);
            rowIndex++;
            #endregion

           
            #region 分部分项工程和其他项目可组价合计
            cellIndex = 1;
            row = new Row();
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = cellIndex;
            cell.ColSpan = wordTable.CellCount - 2;

            cell.OriginalValue = "分部分项工程和其他项目可组价合计";
            row.Cells.Add(cell);
            // The value cell is placed just as in the subtotal row, right after the merged label.
            cellIndex = cellIndex + 1 + cell.ColSpan;

            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = cellIndex;

            // If the TaxPayer entry is absent, the value cell stays empty and the final total
            // equals the subtotal.
            var taxPayer = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Field == "TaxPayer");
            if (taxPayer != null)
            {
                var taxValue = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Field == "FineTaxValue");
                // The text shows the tax payer value followed by "（不含…）". The bracket holds
                // FineTaxValue, or is empty when that entry is missing.
                cell.OriginalValue = taxPayer.Value + "（不含" + (taxValue == null ? "" : taxValue.Value) + "）";
                // The addition comes after the subtotal row has been written, so only the final
                // total includes it. With a fee sum of 350 and a TaxPayer of 50, the subtotal
                // shows 350 and the total shows 400.
                decimal taxPayMoney = taxPayer.Value.ToDecimal();
                sumMate += taxPayMoney;

            }
            row.Cells.Add(cell);
            cellIndex++;
            wordTable.Rows.Add(row);
            rowIndex++;
            #endregion

            #region 投标报价
            cellIndex = 1;
            row = new Row();
            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = cellIndex;
            cell.ColSpan = wordTable.CellCount - 2;

            cell.OriginalValue = "投标报价合计";
            row.Cells.Add(cell);
            cellIndex = cellIndex + 1 + cell.ColSpan;

            cell = new Cell();
            cell.RowIndex = rowIndex;
            cell.ColIndex = cellIndex;
            // This is the only row that shows the combined sum. Unlike the rows above, rowIndex is
            // not advanced afterwards because no row follows.
            cell.OriginalValue = sumMate.ToString();
            row.Cells.Add(cell);
            cellIndex++;
            wordTable.Rows.Add(row);
            #endregion

            return wordTable;
        }
        #endregion
    }
}
