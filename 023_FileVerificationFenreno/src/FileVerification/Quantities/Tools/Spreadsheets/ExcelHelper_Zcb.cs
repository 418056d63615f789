/*
 * Converts spreadsheet data into ZcbqdProjectTable lists, reads NPOI cells as strings, and exports
 * a DevExpress tree list to Excel through a save dialog. OwnDataConvert and LiandDataConvert walk
 * the rows in order and carry the most recent heading row, so each detail row takes that heading's
 * Id as its Pid and a file type worked out from the heading text. Both then pass the finished list
 * to TenderBillTools.ResetQdRelationship. LiandDataConvert_Qdfx instead builds a flat list of top
 * nodes, classified per row and filled from fixed column indexes chosen by type. The NPOI
 * extensions chain together: CellValue uses GetCell for a bounds-checked lookup, GetRegion to send
 * merged cells to their region's top-left cell, and StringCellValue to turn the cell into text.
 */
using DevExpress.Xpf.Grid;
using FileVerification.Common;
using FileVerification.Fenreno.Model.ZcbGclqd;
using FileVerification.WPFBase.UserControls;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace FileVerification.Quantities.Tools.Spreadsheets
{
    /// <summary>
    /// Static helper class with no fields; every method works only on its arguments, and the NPOI
    /// methods are extension methods on IWorkbook, ISheet and ICell.
    /// </summary>
    public static class ExcelHelper_Zcb
    {
        /// <summary>
        /// 将DataGridView数据导出到Excel
        /// </summary>
        /// <param name="dgv">DataGridView</param>
        /// <param name="fileName">自定义名称</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExportExcel(TreeListView dgv, string fileName = null)
        {
            // Any exception thrown by the dialog or the export ends in MessageBoxX.Error with the
            // exception message appended; nothing is rethrown to the caller.
            try
            {
                SaveFileDialog saveFileDlg = new SaveFileDialog();
                saveFileDlg.Filter = "Excel文件(*.xls)|*.xls|Excel文件（*.xlsx)|*.xlsx";
                saveFileDlg.FilterIndex = 0;
                saveFileDlg.RestoreDirectory = true;
                saveFileDlg.Title = "导出Excel文件到";
                if (fileName != null)
                {
                    // The given name only pre-fills the dialog, so the user can still change both
                    // the folder and the name.
                    saveFileDlg.FileName = saveFileDlg.InitialDirectory + fileName;
                }
                // Cancelling, or confirming with an empty name, returns quietly without a message.
                if (saveFileDlg.ShowDialog() != DialogResult.OK || string.IsNullOrEmpty(saveFileDlg.FileName))
                {
                    return;
                }
                // The format is chosen by a case-insensitive suffix test, so "Report.XLS" goes to
                // ExportToXls, while ".xlsx" and any other ending go to ExportToXlsx.
                if (saveFileDlg.FileName.EndsWith(".xls", true, null))
                {
                    // TextExportMode.Text writes each cell as its displayed text rather than as
                    // its underlying value.
                    dgv.ExportToXls(saveFileDlg.FileName, new DevExpress.XtraPrinting.XlsExportOptions { TextExportMode = DevExpress.XtraPrinting.TextExportMode.Text });
                }
                else
                {
                    dgv.ExportToXlsx(saveFileDlg.FileName, new DevExpress.XtraPrinting.XlsxExportOptions { TextExportMode = DevExpress.XtraPrinting.TextExportMode.Text });
                }
                MessageBoxX.Info("导出数据成功！");
            }
            catch (Exception ex)
            {
                MessageBoxX.Error("导出数据失败！请关闭正在查看的模板再重试！" + ex.Message);
            }
        }

        /// <summary>
        /// 自有模板数据转化
        /// </summary>
        /// <param name="table">数据表</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ZcbqdProjectTable> OwnDataConvert(System.Data.DataTable table)
        {
            //清单数据集
            List<ZcbqdProjectTable> errores = new List<ZcbqdProjectTable>();
            // pname and pid keep the name and Id of the latest heading row across loop passes, and
            // every later detail row is attached to that heading.
            string pname = "";
            string pid = "";
            // Expected columns: 0 code, 1 name, 2 unit, 3 quantity, 4 price, 5 total, 6 remark.
            foreach (DataRow tb in table.Rows)
            {
                ZcbqdProjectTable tbdel = new ZcbqdProjectTable();
                tbdel.SubId = tb.ItemArray[0].ToString();
                tbdel.SubName = tb.ItemArray[1].ToString();
                tbdel.Unit = tb.ItemArray[2].ToString();
                // An empty cell leaves the property at its default; text that does not parse
                // becomes 0, because TryParse sets the out value to 0 on failure, and that 0 still
                // goes through CalcHlp.Det2.
                if (tb.ItemArray[3].ToString() != "")
                {
                    var rate = 0m; decimal.TryParse(tb.ItemArray[3].ToString(), out rate);
                    tbdel.Number = CalcHlp.Det2(rate);
                }
                if (tb.ItemArray[4].ToString() != "")
                {
                    var rate = 0m; decimal.TryParse(tb.ItemArray[4].ToString(), out rate);
                    tbdel.Price = CalcHlp.Det2(rate);
                }
                if (tb.ItemArray[5].ToString() != "")
                {
                    var rate = 0m; decimal.TryParse(tb.ItemArray[5].ToString(), out rate);
                    tbdel.Total = CalcHlp.Det2(rate);
                }

                tbdel.Remark = tb.ItemArray[6].ToString();

                // A new Guid is created for each row, so Ids differ on every import of the same
                // sheet.
                tbdel.Id = Guid.NewGuid().ToString();

                // A row with an empty code counts as a heading; its name then sets the type of
                // itself and of all following rows until the next heading.
                if (tbdel.SubId == "")
                {
                    pname = tbdel.SubName;
                    tbdel.IsTopNode = true;
                    pid = tbdel.Id;
                }
                // The type comes from the heading name rather than from this row's own text, so a
                // whole group is kept or dropped together.
                tbdel.EqdFileType = TenderBillTools.GetExcelRowType_Qd(pname);
                // Rows whose heading maps to NoType are left out, including the heading row
                // itself.
                if (tbdel.EqdFileType != ZcbqdFileType.NoType)
                {
                    // Headings get an empty Pid, while detail rows point at the current heading's
                    // Id.
                    tbdel.Pid = tbdel.IsTopNode ? "" : pid;  //跳过章\
                    errores.Add(tbdel);
                }

            }
            // Relationships are adjusted only after every row has been added, because
            // ResetQdRelationship receives the whole list.
            TenderBillTools.ResetQdRelationship(errores);
            return errores;
        }
        /// <summary>
        /// 链达模板数据转化
        /// </summary>
        /// <param name="table">数据表</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ZcbqdProjectTable> LiandDataConvert(System.Data.DataTable table)
        {
            // Expected columns: 0 code or heading, 1 name, 3 unit, 4 quantity, 6 price, 7 total;
            // columns 2 and 5 are not read.
            List<ZcbqdProjectTable> errores = new List<ZcbqdProjectTable>();
            //清单数据集
            string gname = "";
            string pid = "";
            // pnames records each heading text in the order seen and is used to detect a heading
            // that appears a second time.
            List<string> pnames = new List<string>();
            foreach (DataRow tb in table.Rows)
            {
                ZcbqdProjectTable tbdel = new ZcbqdProjectTable();
                tbdel.SubId = tb.ItemArray[0].ToString();
                tbdel.SubName = tb.ItemArray[1].ToString();
                tbdel.Unit = tb.ItemArray[3].ToString();
                tbdel.Remark = "";
                tbdel.Id = Guid.NewGuid().ToString();
                // Here a row is a heading when column 0 itself maps to a type; its code is cleared
                // and column 0 becomes its name, matching the shape OwnDataConvert produces.
                if (TenderBillTools.GetExcelRowType_Qd(tb.ItemArray[0].ToString()) != ZcbqdFileType.NoType)
                {
                    gname = tb.ItemArray[0].ToString();
                    tbdel.IsTopNode = true;
                    tbdel.SubId = "";
                    tbdel.SubName = tb.ItemArray[0].ToString();
                    pid = tbdel.Id;
                    pnames.Add(gname);
                }
                //跳过A类材料暂估价的预备、预额科目gname="预备、预额"
                if (gname == "" || gname.Contains("预备、预额") || tbdel.SubName == "" || tbdel.SubName == "投标人自主报价")
                {
                    continue;
                }
                // A heading whose text is now in pnames exactly twice is a repeat. For example,
                // heading A (Id a1) with details whose Pid is a1, then A again: pnames becomes [A,
                // A], the last entry is removed, and pid becomes a1 from the last added detail, so
                // the following rows continue the first A group and the repeated heading row is
                // not added.
                if (pnames.Where(x => x == gname).ToList().Count == 2 && tbdel.IsTopNode)
                {
                    pnames.RemoveAt(pnames.Count - 1);
                    pid = errores[errores.Count() - 1].Pid;
                }
                else
                {
                    // These parses run for details and for first-time headings; empty cells keep
                    // their defaults and unparsable text becomes 0 before CalcHlp.Det2.
                    if (tb.ItemArray[4].ToString() != "")
                    {
                        var rate = 0m; decimal.TryParse(tb.ItemArray[4].ToString(), out rate);
                        tbdel.Number = CalcHlp.Det2(rate);
                    }
                    if (tb.ItemArray[6].ToString() != "")
                    {
                        var rate = 0m; decimal.TryParse(tb.ItemArray[6].ToString(), out rate);
                        tbdel.Price = CalcHlp.Det2(rate);
                    }
                    if (tb.ItemArray[7].ToString() != "")
                    {
                        var rate = 0m; decimal.TryParse(tb.ItemArray[7].ToString(), out rate);
                        tbdel.Total = CalcHlp.Det2(rate);
                    }
                    // Like OwnDataConvert, the type comes from the current heading text in gname,
                    // so rows under a heading that maps to NoType are dropped.
                    tbdel.EqdFileType = TenderBillTools.GetExcelRowType_Qd(gname);
                    if (tbdel.EqdFileType != ZcbqdFileType.NoType)
                    {
                        tbdel.Pid = tbdel.IsTopNode ? "" : pid;  //跳过章\
                        errores.Add(tbdel);
                    }
                }
            }
            TenderBillTools.ResetQdRelationship(errores);
            return errores;
        }
        /// <summary>
        /// 链达模板清单费项数据转化
        /// </summary>
        /// <param name="table">数据表</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ZcbqdProjectTable> LiandDataConvert_Qdfx(System.Data.DataTable table)
        {
            // Builds a flat list with no parent links; each kept row is its own top node, and
            // ResetQdRelationship is not called here.
            List<ZcbqdProjectTable> errores = new List<ZcbqdProjectTable>();
            foreach (DataRow tb in table.Rows)
            {
                ZcbqdProjectTable tbdel = new ZcbqdProjectTable();
                tbdel.SubId = tb.ItemArray[1].ToString();
                tbdel.SubName = tb.ItemArray[2].ToString();
                var cidx = 0;
                // Column 0 is reduced to a number by removing "清单" and "表格" and parsing the rest,
                // for example "清单3" gives "3"; text that does not parse gives 0, so CodeIdx
                // becomes "0".
                int.TryParse(tb.ItemArray[0].ToString().Replace("清单", "").Replace("表格", ""), out cidx);
                tbdel.CodeIdx = cidx.ToString();
                tbdel.Remark = "";
                tbdel.Id = Guid.NewGuid().ToString();

                // Rows with an empty column 1 or column 2 are dropped before any classification.
                if (tbdel.CodeIdx != "投标报价汇总表" && !string.IsNullOrEmpty(tbdel.CodeIdx) && tbdel.SubId != "" && tbdel.SubName != "")
                {
                    // Classification reads the whole row, not just one heading text, so each row
                    // is typed on its own.
                    var type = TenderBillTools.GetExcelRowType_Qdfx(tb);
                    if (type != ZcbqdFileType.NoType)
                    {
                        tbdel.EqdFileType = type;
                        // Unit-price analysis rows read their cost parts from columns 6, 11, 12
                        // and 14 to 19; unlike the other converters, these values are stored as
                        // parsed and not passed through CalcHlp.Det2.
                        if (type == ZcbqdFileType.工程量清单单价分析表)
                        {
                            tbdel.EncodingCode = tb.ItemArray[1].ToString();
                            if (tb.ItemArray[6].ToString() != "")
                            {
                                var rate = 0m; decimal.TryParse(tb.ItemArray[6].ToString(), out rate);
                                tbdel.RgfTotal = rate;
                            }
                            if (tb.ItemArray[12].ToString() != "")
                            {
                                var rate = 0m; decimal.TryParse(tb.ItemArray[12].ToString(), out rate);
                                tbdel.ClfTotal = rate;
                            }
                            if (tb.ItemArray[11].ToString() != "")
                            {
                                var rate = 0m; decimal.TryParse(tb.ItemArray[11].ToString(), out rate);
                                tbdel.FcfCost = rate;
                            }
                            if (tb.ItemArray[14].ToString() != "")
                            {
                                var rate = 0m; decimal.TryParse(tb.ItemArray[14].ToString(), out rate);
                                tbdel.JxsyfCost = rate;
                            }
                            if (tb.ItemArray[15].ToString() != "")
                            {
                                var rate = 0m; decimal.TryParse(tb.ItemArray[15].ToString(), out rate);
                                tbdel.OtherCost = rate;
                            }
                            if (tb.ItemArray[16].ToString() != "")
                            {
                                var rate = 0m; decimal.TryParse(tb.ItemArray[16].ToString(), out rate);
                                tbdel.ManageCost = rate;
                            }
                            if (tb.ItemArray[17].ToString() != "")
                            {
                                var rate = 0m; decimal.TryParse(tb.ItemArray[17].ToString(), out rate);
                                tbdel.RateCost = rate;
                            }
                            if (tb.ItemArray[18].ToString() != "")
                            {
                                var rate = 0m; decimal.TryParse(tb.ItemArray[18].ToString(), out rate);
                                tbdel.Profit = rate;
                            }
                            if (tb.ItemArray[19].ToString() != "")
                            {
                                var rate = 0m; decimal.TryParse(tb.ItemArray[19].ToString(), out rate);
                                tbdel.ExtensivePrice = rate;
                            }
                        }
                        else if (type == ZcbqdFileType.工程量清单单价分析表_人工费)
                        {
                            tbdel.MaterialName = tb.ItemArray[2].ToString();
                            if (tb.ItemArray[3].ToString() != "")
                            {
                                var rate = 0m; decimal.TryParse(tb.ItemArray[3].ToString(), out rate);
                                tbdel.WorkDay = rate;
                            }

                            if (tb.ItemArray[4].ToString() != "")
                            {
                                var rate = 0m; decimal.TryParse(tb.ItemArray[4].ToString(), out rate);
                                tbdel.Price = rate;
                            }
                            if (tb.ItemArray[6].ToString() != "")
                            {
                                var rate = 0m; decimal.TryParse(tb.ItemArray[6].ToString(), out rate);
                                tbdel.Money = rate;
                            }
                        }
                        else if (type == ZcbqdFileType.工程量清单单价分析表_材料费_主材费)
                        {
                            tbdel.MaterialName = tbdel.SubName;
                            tbdel.Unit = tb.ItemArray[8].ToString();

                            if (tb.ItemArray[7].ToString() != "")
                            {
                                var rate = 0m; decimal.TryParse(tb.ItemArray[7].ToString(), out rate);
                                tbdel.MaterialNumber = rate;
                            }
                            if (tb.ItemArray[10].ToString() != "")
                            {
                                var rate = 0m; decimal.TryParse(tb.ItemArray[10].ToString(), out rate);
                                tbdel.MaterialCost = rate;
                            }
                            if (tb.ItemArray[9].ToString() != "")
                            {
                                var rate = 0m; decimal.TryParse(tb.ItemArray[9].ToString(), out rate);
                                tbdel.Price = rate;
                            }
                            if (tb.ItemArray[12].ToString() != "")
                            {
                                var rate = 0m; decimal.TryParse(tb.ItemArray[12].ToString(), out rate);
                                tbdel.Money = rate;
                            }
                        }
                        else if (type == ZcbqdFileType.工程量清单)
                        {
                            tbdel.SubId = tb.ItemArray[1].ToString();
                            if (tb.ItemArray[19].ToString() != "")
                            {
                                var rate = 0m; decimal.TryParse(tb.ItemArray[19].ToString(), out rate);
                                tbdel.ExtensivePrice = rate;
                            }
                        }
                        // Every kept row is stored as a top node with an empty Pid, whatever its
                        // type.
                        tbdel.Pid = "";
                        tbdel.IsTopNode = true;
                        errores.Add(tbdel);
                    }
                }
            }
            return errores;
        }

        #region NPOI操作执行厂家文件数据

        /// <summary>
        /// Sheet名称集合
        /// </summary>
        /// <param name="workbook"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string[] GetSheetNames(this IWorkbook workbook)
        {
            // Names are collected by index from 0 to NumberOfSheets minus 1, so the array follows
            // the workbook's sheet order.
            List<string> listSheets = new List<string>();
            var count = workbook.NumberOfSheets;
            for (int i = 0; i < count; i++)
            {
                listSheets.Add(workbook.GetSheetAt(i).SheetName);
            }
            return listSheets.ToArray();
        }


        /// <summary>
        /// 获取单元格数据
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="numRealValue">精度为11位小数，是否获取数字类型原值</param>
        /// <param name="isdate">处理日期长如1904</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string StringCellValue(this ICell cell, bool numRealValue = true, bool isdate = false)
        {
            // A null cell gives null here, while CellValue turns a missing cell into "".
            if (cell == null)
                return null;

            var type = cell.CellType;
            // For formulas the cached result type is used, so the value is the one last saved in
            // the file and nothing is recalculated.
            if (type == CellType.Formula)
            {
                type = cell.CachedFormulaResultType;
            }

            switch (type)
            {
                case CellType.Blank:
                    return "";
                case CellType.Boolean:
                    return cell.BooleanCellValue.ToString();
                case CellType.Error:
                    // ErrorCellValue is a numeric error code, so this returns that code as digits
                    // and not an Excel error text.
                    return cell.ErrorCellValue.ToString(CultureInfo.InvariantCulture);
                case CellType.Numeric:
                    // Date-formatted numbers become yyyy-MM-dd text whatever numRealValue is set
                    // to.
                    if (DateUtil.IsCellDateFormatted(cell))
                    {
                        var dt = cell.DateCellValue;
                        return dt?.ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        if (numRealValue)
                        {
                            // The raw double is formatted with default ToString, which uses the
                            // current culture.
                            return cell.NumericCellValue.ToString()?.Trim();
                        }
                        else
                        {
                            var style = cell.CellStyle;
                            // The Excel number format string is passed directly to double.ToString
                            // as a .NET format, so only formats that both understand give the
                            // expected text.
                            var dataFormatting = cell.Sheet.Workbook.CreateDataFormat().GetFormat(style.DataFormat);
                            if (string.Equals(dataFormatting, "General", StringComparison.OrdinalIgnoreCase))
                                dataFormatting = "G";
                            int ex = dataFormatting.IndexOf('_');
                            // Text from the first underscore onward is cut off, but only when the
                            // underscore is past position 0: "0.00_);[Red](0.00)" becomes "0.00".
                            if (ex > 0)  //处理特殊情况：n_）"  如0.00_);[Red](0.00)
                                dataFormatting = dataFormatting.Substring(0, ex);
                            return cell.NumericCellValue.ToString(dataFormatting);
                        }
                    }

                case CellType.String:
                    // String cells are trimmed; the remaining cell types fall to the default
                    // branch and give "".
                    return cell.StringCellValue?.Trim();
                default:
                    return "";
            }
        }


        /// <summary>
        /// 获取单元格数据：数字取原始值; 默认合并的单元格取基础数据
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="rownum"></param>
        /// <param name="colnum"></param>
        /// <param name="getMerged">获取合并单元格</param>
        /// <param name="numRealValue">精度为11位小数，是否获取数字类型原值</param>
        /// <param name="isdate">处理日期长如1904</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CellValue(this ISheet sheet, int rownum, int colnum, bool getMerged = true, bool numRealValue = true, bool isdate = false)
        {
            var icell = sheet.GetCell(rownum, colnum);
            if (icell == null)
                return "";

            // For a merged cell the value is read from the top-left cell of its region; for
            // example, with A1:C1 merged, asking for row 0, column 2 reads row 0, column 0. The
            // recursive call passes getMerged as false so it ends after one step.
            if (icell.IsMergedCell && getMerged)
            {
                var region = icell.GetRegion();
                return sheet.CellValue(region.FirstRow, region.FirstColumn, false, numRealValue, isdate);
            }
            else
                return icell.StringCellValue(numRealValue, isdate);
        }

        /// <summary>
        /// 获取单元格：位置不存在返回 null
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="rownum"></param>
        /// <param name="colnum"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ICell GetCell(this ISheet sheet, int? rownum, int? colnum)
        {
            // Any null input gives null rather than an exception, and the checks below do the same
            // for positions outside the sheet's stored rows and cells.
            if (sheet == null || !rownum.HasValue || !colnum.HasValue) return null;
            // Rows outside the range FirstRowNum to LastRowNum are rejected before GetRow is
            // called.
            if (rownum < sheet.FirstRowNum || rownum > sheet.LastRowNum) return null;
            var rowicell = sheet.GetRow(rownum.Value);
            // The column is checked against the row's FirstCellNum and LastCellNum, so columns to
            // the left or right of the stored cells give null.
            if (rowicell == null || rowicell.FirstCellNum > colnum || rowicell.LastCellNum < colnum) return null;
            return rowicell.GetCell(colnum.Value);
        }

        /// <summary>
        /// 获取合并单元格。非合并返回单元格范围
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CellRangeAddress GetRegion(this ICell cell)
        {
            if (cell == null) return null;
            // A cell that is not merged is returned as a one-cell range at its own row and column,
            // so callers can treat both cases alike.
            if (!cell.IsMergedCell) return new CellRangeAddress(cell.RowIndex, cell.RowIndex, cell.ColumnIndex, cell.ColumnIndex);

            // The sheet's merged regions are scanned in order and the first one containing the
            // cell is returned, so each call costs one pass over all regions.
            for (var i = 0; i < cell.Sheet.NumMergedRegions; i++)
            {
                var region = cell.Sheet.GetMergedRegion(i);
                if (region.IsInRange(cell.RowIndex, cell.ColumnIndex)) return region;
            }
            // Null is returned when the cell is marked as merged but no region contains it.
            return null;
        }
        #endregion
    }


}
