/*
 * Builds WordDataTable models of bidder tables for writing into a Word document, each as a header
 * followed by one row per ProjectSpecializedRowInfo. Each data cell is kept only when its column
 * matches a ValidateInfo entry. Yes/no columns become YesOrNo names and date columns are
 * reformatted by the validation type; every other value is copied as is. GetBidderCymdSituation
 * hands off to GetBidderCymdSituationOld when FormatHelper.SortIdxCompare returns false. Otherwise
 * it lays out a two-row merged header through CreateTitleCell and pads the table with three blank
 * rows when no data rows exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Model;
using FileVerification.Common;
using System.Windows;
using FileVerification.Business;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.TalnoVia.VmBuss
{
	public partial class WordEditVmBuss_TalnoVia : WordeEditVmBussBase
	{
		/// <summary>
		/// 获取投标人参数表
		/// </summary>
		/// <param name="pt"></param>
		/// <param name="tvPrj"></param>
		/// <param name="vlPrj"></param>
		/// <returns></returns>
		private WordDataTable GetBidderBzsSituation(ProjectTable pt, TableValidate tvPrj, IList<ValidateInfo> vlPrj)
		{
			// Only pt is null-checked; tvPrj is dereferenced below, so it must be non-null.
			if (pt == null)
			{
				return null;
			}
			WordDataTable wdt = new WordDataTable();

			wdt.MarkName = pt.Name;

			//指定参数区域
			if (! string.IsNullOrEmpty(tvPrj.WordMark))
			{
				wdt.MarkName = tvPrj.WordMark;
			}
			// The header row goes on row 1, or on row 2 when IsUpdateTableTitle equals shifou_1,
			// and data rows follow directly after it.
			int rowIndex = 1;//行

			if (tvPrj.IsUpdateTableTitle == dataConstBase.shifou_1)
			{
				rowIndex = 2;
			}

			wdt.TableName = pt.Name;

			Row row = new Row();
			Cell cell = new Cell();

			int colIndex = 1;               //初始化列索引

			// Keys and values are the same constants: keys become the header text, and values act
			// as the filter for which data columns are emitted. Add throws if two of these
			// constants are equal.
			Dictionary<string, string> twList = new Dictionary<string, string>();
			twList.Add(dataConstBase.p8_1, dataConstBase.p8_1);
			twList.Add(dataConstBase.zhr_2, dataConstBase.zhr_2);
			twList.Add(dataConstBase.zbjl_3, dataConstBase.zbjl_3);
			twList.Add(dataConstBase.dljtlx_4,dataConstBase.dljtlx_4);
			twList.Add(dataConstBase.p9_1, dataConstBase.p9_1);

			// Holds one width per twList entry, read in step by i; adding a sixth twList entry
			// without a sixth width would throw IndexOutOfRangeException.
			float[] cellWidth = new float[] { 100, 400, 300, 200 ,200 };
			int i = 0;
			foreach (KeyValuePair<string, string> item in twList)
			{
				cell = new Cell();
				cell.RowIndex = rowIndex;                    //行索引
				cell.ColIndex = colIndex;                    //列索引
				cell.OriginalValue = item.Key;             //cell 原始值
				cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;  //水平居中
				cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;      //垂直居中(cell内容)
				cell.Style.Width = cellWidth[i++];                          //列宽 
				row.Cells.Add(cell);
				colIndex++;
			}

			// colIndex ends one past the last header column, so with five entries CellCount is 5.
			wdt.CellCount = colIndex - 1;

			wdt.Rows.Add(row);

			rowIndex++;


			//检查 投标文件 数据是否 全部包含  指标中的Name
			if (pt.TabRows != null && pt.TabRows.Count > 0)
			{
			
				//遍历表格的每一行
				foreach (ProjectSpecializedRowInfo rowInfo in pt.TabRows)
				{
					// Column positions restart per row and only advance for kept cells, so data
					// cells are packed left in the row's own cell order rather than aligned to the
					// header order.
					colIndex = 1; //列索引初始化
					row = new Row();    //行初始化

					foreach (KeyValuePair<string, ProjectSpecializedInfo> cellData in rowInfo.TabRows)
					{
						ProjectSpecializedInfo cellInfo = cellData.Value;         //表格行中单元格的信息                    
						// The cell is matched to its validation entry by LieName against ColName,
						// and the first match wins. It is kept only if that entry's Name is one of
						// the twList values.
						ValidateInfo vi = vlPrj.FirstOrDefault(c => c.LieName == cellInfo.ColName);     //获取单元格对应的校验信息

						if (vi != null && twList.ContainsValue(vi.Name))
						{
							cell = new Cell();                                    //单元格初始化  

							cell.RowIndex = rowIndex;                           //行索引
							cell.ColIndex = colIndex;                           //列索引

							cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;     //垂直居中(cell内容)
							// Yes/no cells are always centred, whatever their Identity.
							if (vi.TypeInword == dataConstBase.Yesorno)
							{
								if (cellInfo.Value != null && (cellInfo.Value.ToLower() == dataConstBase.shifou_1 || cellInfo.Value == dataConstBase.shifou_chinese))
								{
									// A value equal to dataConstBase.shifou_1 (compared
									// lower-cased) or to shifou_chinese is written as YesOrNo.否,
									// and every other value, including null, as yes. Check the
									// constants before touching this mapping.
									cell.OriginalValue = YesOrNo.否.ToString();
								}
								else
								{
									cell.OriginalValue = YesOrNo.是.ToString();
								}
                                //特殊化表格样式
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
							}
							else
							{


								DateTime d;


								//是否是特殊格式化日期规则
								if (vi.Type.ToLower() == dataConstBase.date_360 && ! string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out d)) {
									cell.OriginalValue = d.ToString("yyyy年MM月dd日");  //cell 原始值
								} else if (vi.Type.ToLower() == dataConstBase.datetime && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out d))
								{
									cell.OriginalValue = d.ToString("yyyy-MM-dd");  //cell 原始值
								}
								else if (vi.Type.ToLower() == dataConstBase.nllekyhiy && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out d))
								{
									cell.OriginalValue = d.ToString("yyyy/MM/dd");  //cell 原始值   
								}
								else
								{
									cell.OriginalValue = cellInfo.Value;  //cell 原始值
								}
								//特殊化表格样式
								if (vi.Identity == dataConstBase.shifou_1)
								{
									cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;  //水平居中
								}
                                else
                                {
									cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;  //水平居左

								}
							}

							cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;      //垂直居中(cell内容)

							row.Cells.Add(cell);

							colIndex++;
						}

					}
					wdt.Rows.Add(row);

					rowIndex++;
				}

			}

			return wdt;
		}

		/// <summary>
		/// 获取投标人表格（低版本使用旧的生成方式）
		/// </summary>
		/// <param name="prjFile"></param>
		/// <param name="inputTableList"></param>
		/// <param name="bidFile"></param>
		/// <param name="markName"></param>
		/// <returns></returns>
		public WordDataTable GetBidderCymdSituation(BidderFileInfo prjFile, List<ProjectTable> inputTableList, BidderFileInfo bidFile, string markName)
		{
			// When SortIdxCompare returns false for the project's CurrentUpdateVersion, the older
			// layout is built instead and nothing below runs.
			if (!FormatHelper.SortIdxCompare(prjFile.UpdateVersionInfo.CurrentUpdateVersion, "", false))
			{
				return GetBidderCymdSituationOld(prjFile, inputTableList, bidFile, markName);
			}
			// Both names come from markName, so the two table lookups further down search for the
			// same table.
			string tableName = markName;
			string bookMark = markName;

			WordDataTable wdt = new WordDataTable();
			wdt.MarkName = tableName;
			wdt.TableName = tableName;
			// CellCount is fixed at 10 here rather than counted from the header cells created
			// below.
			wdt.CellCount = 10;

			Row titleRow = new Row();
			wdt.Rows.Add(titleRow);
			Row subTitleRow = new Row();
			wdt.Rows.Add(subTitleRow);

			Cell cell;
			List<Cell> columnCells = new List<Cell>();   //实际数据列
			int colIndex = 1;

			//表头第一行
			cell = CreateTitleCell(1, colIndex++, "", 200);
			cell.RowSpan = 1;
			titleRow.Cells.Add(cell);
			columnCells.Add(cell);

			cell = CreateTitleCell(1, colIndex++, "", 150);
			cell.RowSpan = 1;
			titleRow.Cells.Add(cell);
			columnCells.Add(cell);

			cell = CreateTitleCell(1, colIndex++, "", 140);
			cell.RowSpan = 1;
			titleRow.Cells.Add(cell);
			columnCells.Add(cell);

			//合并列标题
			cell = CreateTitleCell(1, colIndex, "", 140);
			cell.ColSpan = 3;
			titleRow.Cells.Add(cell);

			//表头第二行
			cell = CreateTitleCell(2, colIndex++, "", 100);
			subTitleRow.Cells.Add(cell);
			columnCells.Add(cell);

			cell = CreateTitleCell(2, colIndex++, "", 100);
			subTitleRow.Cells.Add(cell);
			columnCells.Add(cell);

			cell = CreateTitleCell(2, colIndex++, "", 150);
			subTitleRow.Cells.Add(cell);
			columnCells.Add(cell);

			// This cell is placed in header row 1 at column 7, after the three sub-columns.
			cell = CreateTitleCell(1, colIndex++, "", 120);
			cell.RowSpan = 1;
			titleRow.Cells.Add(cell);
			columnCells.Add(cell);

			ProjectTable markTable = inputTableList.FirstOrDefault(t => t.Name == markName);
			// With no matching table, or null TabRows, the result is just the two header rows.
			if (markTable == null || markTable.TabRows == null)
			{
				return wdt;
			}
			ProjectTable dataTable = inputTableList.FirstOrDefault(t => t.Name == bookMark);

			int dataColIndex = 1;
			// Data starts at row 3 because rows 1 and 2 are taken by the header.
			int rowIndex = 3;
			Row row;
			if (dataTable != null && dataTable.TabRows != null && dataTable.TabRows.Count > 0)
			{
				foreach (ProjectSpecializedRowInfo rowInfo in dataTable.TabRows)
				{
					dataColIndex = 1;
					row = new Row();
					foreach (KeyValuePair<string, ProjectSpecializedInfo> cellData in rowInfo.TabRows)
					{
						ProjectSpecializedInfo cellInfo = cellData.Value;
						// Here the match is by Code against ColCode in prjFile.ValidateList. Any
						// IsShowInWordTable other than the empty string, including null, keeps the
						// cell.
						ValidateInfo vi = prjFile.ValidateList.FirstOrDefault(c => c.Code == cellInfo.ColCode);
						if (vi != null && vi.IsShowInWordTable != "")
						{
							cell = new Cell();
							cell.RowIndex = rowIndex;
							cell.ColIndex = dataColIndex;

							if (vi.TypeInword == dataConstBase.Yesorno)
							{
								// Uses the same yes/no mapping as GetBidderBzsSituation, but
								// alignment is then decided by Identity below, so yes/no cells are
								// not always centred here.
								if (cellInfo.Value != null && (cellInfo.Value.ToLower() == dataConstBase.shifou_1 || cellInfo.Value == dataConstBase.shifou_chinese))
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
								DateTime d;
								if (vi.Type.ToLower() == dataConstBase.date_360 && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out d))
								{
									cell.OriginalValue = d.ToString("yyyy年MM月dd日");
								}
								else if (vi.Type.ToLower() == dataConstBase.datetime && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out d))
								{
									cell.OriginalValue = d.ToString("yyyy-MM-dd");
								}
								else if (vi.Type.ToLower() == dataConstBase.nllekyhiy && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out d))
								{
									cell.OriginalValue = d.ToString("yyyy/MM/dd");
								}
								else
								{
									cell.OriginalValue = cellInfo.Value;
								}
							}

							if (vi.Identity == dataConstBase.shifou_1)
							{
								cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;  //水平居中
							}
							else
							{
								cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;  //水平居左
							}
							cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
							row.Cells.Add(cell);
							dataColIndex++;
						}
					}
					wdt.Rows.Add(row);
					rowIndex++;
				}
			}
			else
			{
				//无数据时补三行空行
				for (int emptyRow = 0; emptyRow < 3; emptyRow++)
				{
					row = new Row();
					foreach (Cell columnCell in columnCells)
					{
						cell = new Cell();
						cell.RowIndex = rowIndex;
						cell.ColIndex = columnCell.ColIndex;
						cell.ColSpan = columnCell.ColSpan;
						cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
						cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
						row.Cells.Add(cell);
					}
					wdt.Rows.Add(row);
					rowIndex++;
				}
			}
			return wdt;
		}

		/// <summary>
		/// Centres the text both ways and fixes the width; RowSpan and ColSpan are left for the
		/// caller to set.
		/// </summary>
		private static Cell CreateTitleCell(int rowIndex, int colIndex, string value, float width)
		{
			Cell cell = new Cell();
			cell.RowIndex = rowIndex;
			cell.ColIndex = colIndex;
			cell.OriginalValue = value;
			cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
			cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
			cell.Style.Width = width;
			return cell;
		}
	}
}
