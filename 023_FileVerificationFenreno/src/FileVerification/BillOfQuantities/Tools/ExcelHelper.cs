/*
 * Turns spreadsheet data into lists of GlyhqdProjectTable and writes grid contents out to Excel
 * files. The three converters each walk the rows of a DataTable in order, read fixed column
 * positions, and use BillTools to classify rows and to post-process the result. Two converters
 * carry state from row to row: the current group and its Id decide the Pid of the rows that
 * follow. The NPOI extension methods read cell text. CellValue finds a cell with GetCell, follows
 * a merged area to its top-left cell with GetRegion, and formats the value with StringCellValue.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Forms;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Grid;
using FileVerification.Common;
using FileVerification.Fenreno.Model;
using FileVerification.WPFBase.UserControls;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
namespace FileVerification.BillOfQuantities.Tools
{
	public static class ExcelHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ExportExcel(TreeListView dgv, string fileName = null)
		{
			try
			{
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.Filter = "Excel 2007及以上.xlsx|*.xlsx|Excel 2007以前.xls|*.xls";
				saveFileDialog.FilterIndex = 0;
				saveFileDialog.RestoreDirectory = true;
				saveFileDialog.Title = "导出ExCel";
				if (fileName != null)
				{
					saveFileDialog.FileName = saveFileDialog.InitialDirectory + fileName;
				}
				if (saveFileDialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}
				if (string.IsNullOrEmpty(saveFileDialog.FileName))
				{
					return;
				}
				// The check ignores case, so ".XLS" also goes to the old format; every other name,
				// including one with no extension, is written as xlsx.
				if (saveFileDialog.FileName.EndsWith(".xls", true, null))
				{
					// TextExportMode.Text writes cells as their displayed text rather than as raw
					// typed values.
					dgv.ExportToXls(saveFileDialog.FileName, new XlsExportOptions(TextExportMode.Text));
				}
				else
				{
					dgv.ExportToXlsx(saveFileDialog.FileName, new XlsxExportOptions(TextExportMode.Text));
				}
				MessageBoxX.Info("导出成功！");
			}
			catch (Exception ex)
			{
				MessageBoxX.Error("导出失败:" + ex.Message);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<GlyhqdProjectTable> OwnDataConvert(DataTable table)
		{
			List<GlyhqdProjectTable> list = new List<GlyhqdProjectTable>();
			string text = "";
			string text2 = "";
			foreach (DataRow row in table.Rows)
			{
				GlyhqdProjectTable glyhqdProjectTable = new GlyhqdProjectTable();
				glyhqdProjectTable.SubId = row.ItemArray[0].ToString();
				glyhqdProjectTable.SubName = row.ItemArray[1].ToString();
				glyhqdProjectTable.Unit = row.ItemArray[2].ToString();
				// A non-empty cell that does not parse leaves d at 0, so Det2 receives 0 and no
				// error is raised; an empty cell leaves the property untouched.
				if (row.ItemArray[3].ToString() != "")
				{
					decimal d;
					d = default(decimal);
					decimal.TryParse(row.ItemArray[3].ToString(), out d);
					glyhqdProjectTable.Number = CalcHlp.Det2(d);
				}
				if (row.ItemArray[4].ToString() != "")
				{
					decimal d;
					d = default(decimal);
					decimal.TryParse(row.ItemArray[4].ToString(), out d);
					glyhqdProjectTable.Price = CalcHlp.Det2(d);
				}
				if (row.ItemArray[5].ToString() != "")
				{
					decimal d;
					d = default(decimal);
					decimal.TryParse(row.ItemArray[5].ToString(), out d);
					glyhqdProjectTable.Total = CalcHlp.Det2(d);
				}
				glyhqdProjectTable.Remark = row.ItemArray[6].ToString();
				// Each row gets a fresh Guid, so Ids differ between two imports of the same sheet.
				glyhqdProjectTable.Id = Guid.NewGuid().ToString();
				if (glyhqdProjectTable.SubId == "")
				{
					text = glyhqdProjectTable.SubName;
					glyhqdProjectTable.IsTopNode = true;
					text2 = glyhqdProjectTable.Id;
				}
				// The type comes from the current group name, not from this row. Rows whose group
				// maps to type 0 are dropped, and so is a header of such a group.
				glyhqdProjectTable.EqdFileType = BillTools.GetExcelRowType_Qd(text);
				if (glyhqdProjectTable.EqdFileType != 0)
				{
					glyhqdProjectTable.Pid = (glyhqdProjectTable.IsTopNode ? "" : text2);
					list.Add(glyhqdProjectTable);
				}
			}
			BillTools.ResetQdRelationship(list);
			return list;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<GlyhqdProjectTable> LiandDataConvert(DataTable table)
		{
			string gname;
			gname = "";
			List<GlyhqdProjectTable> list = new List<GlyhqdProjectTable>();
			string text = "";
			List<string> codeIdxList = new List<string>();
			foreach (DataRow row in table.Rows)
			{
				GlyhqdProjectTable glyhqdProjectTable = new GlyhqdProjectTable();
				glyhqdProjectTable.SubId = row.ItemArray[0].ToString();
				glyhqdProjectTable.SubName = row.ItemArray[1].ToString();
				glyhqdProjectTable.Unit = row.ItemArray[3].ToString();
				glyhqdProjectTable.Remark = "";
				glyhqdProjectTable.Id = Guid.NewGuid().ToString();
				// A header keeps its title in SubName and gets an empty SubId. It is recorded in
				// codeIdxList before any filter runs, so the duplicate count below includes it.
				if (BillTools.GetExcelRowType_Qd(row.ItemArray[0].ToString()) != 0)
				{
					gname = row.ItemArray[0].ToString();
					glyhqdProjectTable.IsTopNode = true;
					glyhqdProjectTable.SubId = "";
					glyhqdProjectTable.SubName = row.ItemArray[0].ToString();
					text = glyhqdProjectTable.Id;
					codeIdxList.Add(gname);
				}
				// Skips rows before the first header, every row of a group whose name contains
				// 独立费用, rows with no name, and rows named 税费.
				if (gname == "" || gname.Contains("独立费用") || glyhqdProjectTable.SubName == "" || glyhqdProjectTable.SubName == "税费")
				{
					continue;
				}
				// A header whose name is already in codeIdxList makes the count 2. That entry is
				// removed again, so the count stays at 1 and every later repeat is also caught.
				// The repeat is not added. Following rows take the Pid of the last added entry, so
				// after a child of the first "A" they stay under that first "A".
				if (codeIdxList.Where(x => x == gname).ToList().Count == 2 && glyhqdProjectTable.IsTopNode)
				{
					codeIdxList.RemoveAt(codeIdxList.Count - 1);
					text = list[list.Count() - 1].Pid;
					continue;
				}
				if (row.ItemArray[4].ToString() != "")
				{
					decimal d;
					d = default(decimal);
					decimal.TryParse(row.ItemArray[4].ToString(), out d);
					glyhqdProjectTable.Number = CalcHlp.Det2(d);
				}
				if (row.ItemArray[6].ToString() != "")
				{
					decimal d;
					d = default(decimal);
					decimal.TryParse(row.ItemArray[6].ToString(), out d);
					glyhqdProjectTable.Price = CalcHlp.Det2(d);
				}
				if (row.ItemArray[7].ToString() != "")
				{
					decimal d;
					d = default(decimal);
					decimal.TryParse(row.ItemArray[7].ToString(), out d);
					glyhqdProjectTable.Total = CalcHlp.Det2(d);
				}
				// The type is derived from the group name again, so each row of a group shares the
				// header's type.
				glyhqdProjectTable.EqdFileType = BillTools.GetExcelRowType_Qd(gname);
				if (glyhqdProjectTable.EqdFileType != 0)
				{
					glyhqdProjectTable.Pid = (glyhqdProjectTable.IsTopNode ? "" : text);
					list.Add(glyhqdProjectTable);
				}
			}
			BillTools.ResetQdRelationship(list);
			return list;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<GlyhqdProjectTable> LiandDataConvert_Qdfx(DataTable table)
		{
			List<GlyhqdProjectTable> list = new List<GlyhqdProjectTable>();
			foreach (DataRow row in table.Rows)
			{
				GlyhqdProjectTable glyhqdProjectTable = new GlyhqdProjectTable();
				glyhqdProjectTable.SubId = row.ItemArray[1].ToString();
				glyhqdProjectTable.SubName = row.ItemArray[2].ToString();
				int result = 0;
				// Column 0 may be written in parentheses: "(12)" becomes 12 and is stored as "12".
				// Text that does not parse gives 0, which the filter below rejects.
				int.TryParse(row.ItemArray[0].ToString().Replace("(", "").Replace(")", ""), out result);
				glyhqdProjectTable.CodeIdx = result.ToString();
				glyhqdProjectTable.Remark = "";
				glyhqdProjectTable.Id = Guid.NewGuid().ToString();
				// A row is kept only with a non-zero index and a non-empty code and name.
				if (!(glyhqdProjectTable.CodeIdx == "0") && !string.IsNullOrEmpty(glyhqdProjectTable.CodeIdx) && !(glyhqdProjectTable.SubId == "") && !(glyhqdProjectTable.SubName == ""))
				{
					GlyhqdFileType glyhqdFileType = BillTools.GetExcelRowType_Qdfx(row);
					if (glyhqdFileType != 0)
					{
						glyhqdProjectTable.EqdFileType = glyhqdFileType;
						if (glyhqdFileType == GlyhqdFileType.工程量清单单价分析表)
						{
							// A unit-price analysis row reads cost components from columns 6 and
							// 11–19; column 13 is not read.
							glyhqdProjectTable.Bm = row.ItemArray[1].ToString();
							if (row.ItemArray[6].ToString() != "")
							{
								decimal value;
								value = default(decimal);
								decimal.TryParse(row.ItemArray[6].ToString(), out value);
								glyhqdProjectTable.RgfTotal = value;
							}
							if (row.ItemArray[12].ToString() != "")
							{
								decimal value;
								value = default(decimal);
								decimal.TryParse(row.ItemArray[12].ToString(), out value);
								glyhqdProjectTable.ClfTotal = value;
							}
							if (row.ItemArray[11].ToString() != "")
							{
								decimal value;
								value = default(decimal);
								decimal.TryParse(row.ItemArray[11].ToString(), out value);
								glyhqdProjectTable.FcfCost = value;
							}
							if (row.ItemArray[14].ToString() != "")
							{
								decimal value;
								value = default(decimal);
								decimal.TryParse(row.ItemArray[14].ToString(), out value);
								glyhqdProjectTable.JxsyfCost = value;
							}
							if (row.ItemArray[15].ToString() != "")
							{
								decimal value;
								value = default(decimal);
								decimal.TryParse(row.ItemArray[15].ToString(), out value);
								glyhqdProjectTable.OtherCost = value;
							}
							if (row.ItemArray[16].ToString() != "")
							{
								decimal value;
								value = default(decimal);
								decimal.TryParse(row.ItemArray[16].ToString(), out value);
								glyhqdProjectTable.ManageCost = value;
							}
							if (row.ItemArray[17].ToString() != "")
							{
								decimal value;
								value = default(decimal);
								decimal.TryParse(row.ItemArray[17].ToString(), out value);
								glyhqdProjectTable.RateCost = value;
							}
							if (row.ItemArray[18].ToString() != "")
							{
								decimal value;
								value = default(decimal);
								decimal.TryParse(row.ItemArray[18].ToString(), out value);
								glyhqdProjectTable.Profit = value;
							}
							if (row.ItemArray[19].ToString() != "")
							{
								decimal value;
								value = default(decimal);
								decimal.TryParse(row.ItemArray[19].ToString(), out value);
								glyhqdProjectTable.ExtensivePrice = value;
							}
						}
						else if (glyhqdFileType == GlyhqdFileType.工程量清单单价分析表_人工费明细)
						{
							// A labour detail row takes its material name from column 2, work days
							// from column 3, price from column 4 and amount from column 6.
							glyhqdProjectTable.MaterialName = row.ItemArray[2].ToString();
							if (row.ItemArray[3].ToString() != "")
							{
								decimal value;
								value = default(decimal);
								decimal.TryParse(row.ItemArray[3].ToString(), out value);
								glyhqdProjectTable.WorkDay = value;
							}
							if (row.ItemArray[4].ToString() != "")
							{
								decimal value;
								value = default(decimal);
								decimal.TryParse(row.ItemArray[4].ToString(), out value);
								glyhqdProjectTable.Price = value;
							}
							if (row.ItemArray[6].ToString() != "")
							{
								decimal value;
								value = default(decimal);
								decimal.TryParse(row.ItemArray[6].ToString(), out value);
								glyhqdProjectTable.Money = value;
							}
						}
						else if (glyhqdFileType == GlyhqdFileType.工程量清单单价分析表_材料_主材费明细)
						{
							// A material detail row reuses SubName as MaterialName and reads
							// quantity, unit, price, cost and amount from columns 7, 8, 9, 10 and
							// 12.
							glyhqdProjectTable.MaterialName = glyhqdProjectTable.SubName;
							glyhqdProjectTable.Unit = row.ItemArray[8].ToString();
							if (row.ItemArray[7].ToString() != "")
							{
								decimal value;
								value = default(decimal);
								decimal.TryParse(row.ItemArray[7].ToString(), out value);
								glyhqdProjectTable.MaterialNumber = value;
							}
							if (row.ItemArray[10].ToString() != "")
							{
								decimal value;
								value = default(decimal);
								decimal.TryParse(row.ItemArray[10].ToString(), out value);
								glyhqdProjectTable.MaterialCost = value;
							}
							if (row.ItemArray[9].ToString() != "")
							{
								decimal value;
								value = default(decimal);
								decimal.TryParse(row.ItemArray[9].ToString(), out value);
								glyhqdProjectTable.Price = value;
							}
							if (row.ItemArray[12].ToString() != "")
							{
								decimal value;
								value = default(decimal);
								decimal.TryParse(row.ItemArray[12].ToString(), out value);
								glyhqdProjectTable.Money = value;
							}
						}
						else if (glyhqdFileType == GlyhqdFileType.工程量清单表_001)
						{
							// A plain bill row reads only the combined unit price in column 19.
							glyhqdProjectTable.SubId = row.ItemArray[1].ToString();
							if (row.ItemArray[19].ToString() != "")
							{
								decimal value;
								value = default(decimal);
								decimal.TryParse(row.ItemArray[19].ToString(), out value);
								glyhqdProjectTable.ExtensivePrice = value;
							}
						}
						glyhqdProjectTable.Pid = "";
						glyhqdProjectTable.IsTopNode = true;
						list.Add(glyhqdProjectTable);
					}
				}
			}
			return list;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string[] GetSheetNames(this IWorkbook workbook)
		{
			List<string> list = new List<string>();
			int numberOfSheets = workbook.NumberOfSheets;
			for (int i = 0; i < numberOfSheets; i++)
			{
				list.Add(workbook.GetSheetAt(i).SheetName);
			}
			return list.ToArray();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string StringCellValue(this ICell cell, bool numRealValue = true, bool isdate = false)
		{
			if (cell == null)
			{
				return null;
			}
			CellType cellType = cell.CellType;
			if (cellType == CellType.Formula)
			{
				cellType = cell.CachedFormulaResultType;
			}
			switch (cellType)
			{
			case CellType.Blank:
				return "";
			default:
				return "";
			case CellType.Boolean:
				return cell.BooleanCellValue.ToString();
			case CellType.String:
				return cell.StringCellValue?.Trim();
			case CellType.Numeric:
			{
				// A date-formatted numeric cell returns its date as yyyy-MM-dd.
				if (DateUtil.IsCellDateFormatted(cell))
				{
					return cell.DateCellValue?.ToString("yyyy-MM-dd");
				}
				if (numRealValue)
				{
					// With numRealValue the raw double is turned into text with the current
					// culture, e.g. 3.14159 stays "3.14159".
					return cell.NumericCellValue.ToString()?.Trim();
				}
				ICellStyle cellStyle = cell.CellStyle;
				// Otherwise the cell's number format string is applied as a .NET format string:
				// "General" maps to "G", and anything from the first '_' on is cut, so "0.00_ "
				// becomes "0.00" and 3.14159 gives "3.14".
				string text = cell.Sheet.Workbook.CreateDataFormat().GetFormat(cellStyle.DataFormat);
				if (string.Equals(text, "General", StringComparison.OrdinalIgnoreCase))
					text = "G";
				int num = text.IndexOf('_');
				if (num > 0)
				{
					text = text.Substring(0, num);
				}
				return cell.NumericCellValue.ToString(text);
			}
			case CellType.Error:
				// Error cells return the numeric error code as invariant-culture text.
				return cell.ErrorCellValue.ToString(CultureInfo.InvariantCulture);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string CellValue(this ISheet sheet, int rownum, int colnum, bool getMerged = true, bool numRealValue = true, bool isdate = false)
		{
			ICell cell = sheet.GetCell(rownum, colnum);
			if (cell == null)
			{
				return "";
			}
			if (cell.IsMergedCell && getMerged)
			{
				CellRangeAddress region = cell.GetRegion();
				return sheet.CellValue(region.FirstRow, region.FirstColumn, getMerged: false, numRealValue, isdate);
			}
			return StringCellValue(cell, numRealValue, isdate);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ICell GetCell(this ISheet sheet, int? rownum, int? colnum)
		{
			if (sheet == null || !rownum.HasValue || !colnum.HasValue)
			{
				return null;
			}
			if (rownum < sheet.FirstRowNum || rownum > sheet.LastRowNum)
			{
				return null;
			}
			IRow row = sheet.GetRow(rownum.Value);
			// NPOI's LastCellNum is one past the last cell index, so colnum equal to it passes
			// this check and is left to row.GetCell.
			if (row == null || row.FirstCellNum > colnum || row.LastCellNum < colnum)
			{
				return null;
			}
			return row.GetCell(colnum.Value);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static CellRangeAddress GetRegion(this ICell cell)
		{
			if (cell == null)
			{
				return null;
			}
			if (!cell.IsMergedCell)
			{
				return new CellRangeAddress(cell.RowIndex, cell.RowIndex, cell.ColumnIndex, cell.ColumnIndex);
			}
			for (int i = 0; i < cell.Sheet.NumMergedRegions; i++)
			{
				CellRangeAddress mergedRegion = cell.Sheet.GetMergedRegion(i);
				if (mergedRegion.IsInRange(cell.RowIndex, cell.ColumnIndex))
				{
					return mergedRegion;
				}
			}
			return null;
		}
	}
}
