/*
 * Builds the Word table model for the bidder's professional-matter summary from the main P072
 * table and four related tables (P074, P075, P076, P078). It first regroups the data into one flat
 * list: for each P072 row, a single-row main table followed by four related tables holding only
 * the related rows whose category cell equals that row's P072 value. It then renders that list in
 * order into one WordDataTable. A main table becomes an optional title row plus a block of
 * label/value header rows, built from a title dictionary and bidderFile.ValidateList. A related
 * table becomes a title row, a column-header row and either its data rows or three blank rows. One
 * row counter runs on across every rendered table, while the column counter restarts for each row.
 */
using Caliburn.Micro;
using ClientDLL;
using Ciac.EbidFile;
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using Microsoft.JScript;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;


namespace FileVerification.WPF.Bid.ViewModel.Areas.Sl.VmBuss
{
	/// <summary>
	/// this类不会连续被 调用，因为中间涉及用户选择
	/// </summary>
	public partial class WordEditVmBuss_Sl : WordeEditVmBussBase
	{
		/// <summary>
		/// 获取投标人-专业事项单位摘要表 数据
		/// </summary>
		/// <param name="bidderFile">标段配置文件</param>
		/// <param name="inputTableList">配置表格数据</param>
		/// <param name="bidInfoList">项目数据</param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public WordDataTable GetBidderSqrSituation(BidderFileInfo bidderFile,  List<ProjectTable> inputTableList, ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList,String markName)
		{
			WordDataTable wordDataTable = new WordDataTable();
			wordDataTable.CellCount = 24;
			wordDataTable.MarkName = markName;
			wordDataTable.TableName = markName;
			Row row = new Row();
			Cell cell = new Cell();
			// colIndx is reset at the start of every row, but rowIndx is shared by all tables and
			// only grows, so each table's rows continue numbering after the previous table's.
			int colIndx = 1;
			int rowIndx = 1;
            ProjectTable projectTable = inputTableList.FirstOrDefault(r => r.Id == Constants.TABLE_P072);
			List<ProjectTable> projectTableList = new List<ProjectTable>();

            ProjectTable kfqk = inputTableList.FirstOrDefault(r => r.Id == Constants.TABLE_P074);//投标人开发情况统计表_特殊新增
            ProjectTable ztbb = inputTableList.FirstOrDefault(r => r.Id == Constants.TABLE_P075);//投标人当前正在开发的ZTBB情况统计表_特殊新增
            ProjectTable grzcN = inputTableList.FirstOrDefault(r => r.Id == Constants.TABLE_P076);//投标人当前投标人的个人注册人员情况表_特殊新增
            ProjectTable grzcZLED = inputTableList.FirstOrDefault(r => r.Id == Constants.TABLE_P078);//投标人造价人员情况表_特殊新增


            // Without the P072 table the caller gets back the table with only its cell count and
            // names set, and no rows.
            if (projectTable == null)
			{
				return wordDataTable;
			}
			// With no P072 rows, one placeholder group is built: a main table with an empty row
			// collection plus four related tables. A related table whose source is missing keeps
			// TabRows null and is skipped entirely when rendering. One whose source exists gets an
			// empty collection and later renders as a title, a header and three blank rows.
			if (projectTable.TabRows == null || projectTable.TabRows.Count == 0)
			{
				//专业事项类型
				ProjectTable projectTable1 = new ProjectTable();
				projectTable1.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
				projectTable1.Id = projectTable.Id;
				projectTable1.Bookmark = markName;
				projectTable1.Name = markName;//投标人专业事项单位摘要表
				projectTable1.TabColumns = projectTable.TabColumns;
				projectTableList.Add(projectTable1);
                //投标人开发情况统计表
                ProjectTable projectTable1_kfqk = new ProjectTable();
                // A Pid equal to the main table's Id marks this as a related table. Main tables
                // leave Pid unassigned, and the render loop tells the two kinds apart only by
                // whether Pid is empty.
                projectTable1_kfqk.Pid = projectTable.Id;
                if (kfqk != null)
                {
                    projectTable1_kfqk.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    projectTable1_kfqk.TabColumns = kfqk.TabColumns;
                    projectTable1_kfqk.Name = kfqk.Name;//投标人开发情况统计表
                }
                //投标人当前正在开发的ZTBB情况统计表
                ProjectTable projectTable1_ztbb = new ProjectTable();
                projectTable1_ztbb.Pid = projectTable.Id;
                if (ztbb != null)
                {
                    projectTable1_ztbb.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    projectTable1_ztbb.TabColumns = ztbb.TabColumns;
                    projectTable1_ztbb.Name = ztbb.Name;//投标人当前正在开发的ZTBB情况统计表
                }
                //投标人当前投标人的个人注册人员情况表
                ProjectTable projectTable1_grzcN = new ProjectTable();
                projectTable1_grzcN.Pid = projectTable.Id;
                if (grzcN != null)
                {
                    projectTable1_grzcN.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    projectTable1_grzcN.TabColumns = grzcN.TabColumns;
                    projectTable1_grzcN.Name = grzcN.Name;//投标人当前投标人的个人注册人员情况表
                }
                //投标人造价人员情况表
                ProjectTable projectTable1_grzcZLED = new ProjectTable();
                projectTable1_grzcZLED.Pid = projectTable.Id;
                if (grzcZLED != null)
                {
                    projectTable1_grzcZLED.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    projectTable1_grzcZLED.TabColumns = grzcZLED.TabColumns;
                    projectTable1_grzcZLED.Name = grzcZLED.Name;//投标人造价人员情况表
                }
                // Related tables are added even when TabRows is still null; the render loop
                // filters those out.
                projectTableList.Add(projectTable1_kfqk);
                projectTableList.Add(projectTable1_ztbb);
                projectTableList.Add(projectTable1_grzcN);
                projectTableList.Add(projectTable1_grzcZLED);
            }
			else
			{
				// Each P072 row becomes its own group. For example, a main table with three rows
				// yields fifteen list entries, each a single-row main table followed by its four
				// related tables.
				foreach (var row1 in projectTable.TabRows)
				{
					ProjectTable pt = new ProjectTable();
					pt.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
					pt.Id = projectTable.Id;
					pt.Bookmark = markName;
					// The group's name is the row's P072 cell value, which is also the key the
					// related rows are matched on below.
					pt.Name = row1.TabRows.FirstOrDefault(i => i.Key == Constants.TABLE_CELL_P072).Value.Value;
					pt.TabColumns = projectTable.TabColumns;
					pt.TabRows.Add(row1);
                    //投标人开发情况统计表
                    ProjectTable projectTable1_kfqk = new ProjectTable();
                    projectTable1_kfqk.Pid = projectTable.Id;
                    if (kfqk != null)
                    {
                        projectTable1_kfqk.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        projectTable1_kfqk.TabColumns = kfqk.TabColumns;
                        projectTable1_kfqk.Name = kfqk.Name;//投标人开发情况统计表
                    }
                    //投标人当前正在开发的ZTBB情况统计表
                    ProjectTable projectTable1_ztbb = new ProjectTable();
                    projectTable1_ztbb.Pid = projectTable.Id;
                    if (ztbb != null)
                    {
                        projectTable1_ztbb.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        projectTable1_ztbb.TabColumns = ztbb.TabColumns;
                        projectTable1_ztbb.Name = ztbb.Name;//投标人当前正在开发的ZTBB情况统计表
                    }
                    //投标人当前投标人的个人注册人员情况表
                    ProjectTable projectTable1_grzcN = new ProjectTable();
                    projectTable1_grzcN.Pid = projectTable.Id;
                    if (grzcN != null)
                    {
                        projectTable1_grzcN.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        projectTable1_grzcN.TabColumns = grzcN.TabColumns;
                        projectTable1_grzcN.Name = grzcN.Name;//投标人当前投标人的个人注册人员情况表
                    }
                    //投标人造价人员情况表
                    ProjectTable projectTable1_grzcZLED = new ProjectTable();
                    projectTable1_grzcZLED.Pid = projectTable.Id;
                    if (grzcZLED != null)
                    {
                        projectTable1_grzcZLED.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        projectTable1_grzcZLED.TabColumns = grzcZLED.TabColumns;
                        projectTable1_grzcZLED.Name = grzcZLED.Name;//投标人造价人员情况表
                    }
                    // Matching is plain string equality between the related row's category cell
                    // (P119_NEW here) and the group's P072 value. If two P072 rows carry the same
                    // value, the same related row is added to both groups. A related row that
                    // matches no group appears nowhere.
                    if (kfqk != null && kfqk.TabRows != null && kfqk.TabRows.Count > 0)
                    {
                        foreach (var row2 in kfqk.TabRows)
                        {
                            string value1 = row2.TabRows.FirstOrDefault(i => i.Key == Constants.TABLE_CELL_P119_NEW).Value.Value;//专业事项分类
                            string value = row1.TabRows.FirstOrDefault(i => i.Key == Constants.TABLE_CELL_P072).Value.Value;//专业事项类型
                            if (value == value1)
                            {
                                projectTable1_kfqk.TabRows.Add(row2);
                            }
                        }
                    }
                    // Same filter as above, keyed on the P120_NEW cell.
                    if (ztbb != null && ztbb.TabRows != null && ztbb.TabRows.Count > 0)
                    {
                        foreach (var row3 in ztbb.TabRows)
                        {
                            string value1 = row3.TabRows.FirstOrDefault(i => i.Key == Constants.TABLE_CELL_P120_NEW).Value.Value;//专业事项分类
                            string value = row1.TabRows.FirstOrDefault(i => i.Key == Constants.TABLE_CELL_P072).Value.Value;//专业事项类型
                            if (value == value1)
                            {
                                projectTable1_ztbb.TabRows.Add(row3);
                            }
                        }
                    }
                    // Same filter, keyed on the P122_NEW cell.
                    if (grzcN != null && grzcN.TabRows != null && grzcN.TabRows.Count > 0)
                    {
                        foreach (var row4 in grzcN.TabRows)
                        {
                            string value1 = row4.TabRows.FirstOrDefault(i => i.Key == Constants.TABLE_CELL_P122_NEW).Value.Value;//专业事项分类
                            string value = row1.TabRows.FirstOrDefault(i => i.Key == Constants.TABLE_CELL_P072).Value.Value;//专业事项类型
                            if (value == value1)
                            {
                                projectTable1_grzcN.TabRows.Add(row4);
                            }
                        }
                    }
                    // Same filter, keyed on the P124_NEW cell.
                    if (grzcZLED != null && grzcZLED.TabRows != null && grzcZLED.TabRows.Count > 0)
                    {
                        foreach (var row5 in grzcZLED.TabRows)
                        {
                            string value1 = row5.TabRows.FirstOrDefault(i => i.Key == Constants.TABLE_CELL_P124_NEW).Value.Value;//专业事项分类
                            string value = row1.TabRows.FirstOrDefault(i => i.Key == Constants.TABLE_CELL_P072).Value.Value;//专业事项类型
                            if (value == value1)
                            {
                                projectTable1_grzcZLED.TabRows.Add(row5);
                            }
                        }
                    }
               
                    // pt is built first but added here, ahead of its related tables, so each
                    // group's summary block precedes its four related tables in the output.
                    projectTableList.Add(pt);
                    projectTableList.Add(projectTable1_kfqk);
                    projectTableList.Add(projectTable1_ztbb);
                    projectTableList.Add(projectTable1_grzcN);
                    projectTableList.Add(projectTable1_grzcZLED);
                }
			}
            // Each entry becomes one header row of a main table, and each name in it becomes a
            // label cell plus a value cell; the three-name entry therefore produces six cells.
            Dictionary<int, List<String>> titleDic = new Dictionary<int, List<String>>();

            List<String> list = new List<string> { "投标人专业事项单位摘要投标人其他", "投标人当前正在开发的ZTBB情况统计(个)" };
            titleDic.Add(1, list);

            list = new List<string> { "投标人真实退休人员情况统计(个)", "投标人开发情况统计(个)" };
            titleDic.Add(2, list);

            list = new List<string> { "投标人开发情况统计(专业)", "投标人真实退休人员情况统计(专业)", "投标人当前投标人的个人注册人员情况统计" };
            titleDic.Add(3, list);
            // A fourth header row, for INPUT_PersonCancelCarInfo, is added only when the bidder
            // file's level attribute passes FormatHelper.SortIdxCompare against
            // INPUT_SPECIALITY_Up.
            if (FormatHelper.SortIdxCompare(XmlHelper.GetXmlAttributeValue(bidderFile.XElementConfig, Constants.ATTRIBUTE_LEVEL), Constants.INPUT_SPECIALITY_Up, true))
            {
                list = new List<string> { Constants.INPUT_PersonCancelCarInfo };
                titleDic.Add(4, list);
            }
            // The main table's title row is shown only when more than one table across all groups
            // has rows. For example, one P072 row with no related matches gives a count of 1 and
            // no title row, and the placeholder case gives 0.
            bool hasMoreTable = projectTableList.Count(r => r.TabRows!=null && r.TabRows.Count>0) > 1;
            // Tables with null TabRows produce no output at all.
            foreach (ProjectTable pjtb in projectTableList.Where(r => r.TabRows != null))
			{
				colIndx = 1;
				row = new Row();
				cell = new Cell();
				// Main tables (Pid empty) render as the label/value header block; related tables
				// take the else branch.
				if (string.IsNullOrEmpty(pjtb.Pid))
				{
					if (hasMoreTable)
					{
						cell.RowIndex = rowIndx;
						cell.ColIndex = colIndx;
						cell.ColSpan = 23;
						// The title joins markName, Constants.MarkName, the group name (the P072
						// value) and Constants.SignRszy into one bold, borderless cell spanning 23
						// columns.
						cell.OriginalValue = markName + Constants.MarkName + pjtb.Name + Constants.SignRszy;
						cell.Style.IsBlod = true;
						cell.Style.FontSize = 12;
						cell.Style.HasBorder = false;
						cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
						cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
						row.Cells.Add(cell);
						wordDataTable.Rows.Add(row);
						rowIndx += 1;
					}
					#region 表头
					// Validation entries whose ColSpan equals TableCellValidateNum are excluded
					// from the lookup by name. The query is lazy, so it is re-run for each name
					// below.
					IEnumerable<ValidateInfo> valiateList1 = bidderFile.ValidateList.Where(x => x.ColSpan != Constants.TableCellValidateNum);
					foreach (var item in titleDic)
					{
						row = new Row();
						colIndx = 1;
						foreach (var name in item.Value)
						{
							var column1 = valiateList1.FirstOrDefault(r => r.Id == name);
							// j == 0 emits the label cell and j == 1 the value cell, so each name
							// takes two cells in the row.
							for (int j = 0; j <= 1; j++)
							{
								cell = new Cell();
								cell.RowIndex = rowIndx;
								cell.ColIndex = colIndx;
								cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
								if (j == 0)//标题栏的字段 根据匹配规则设置
								{
									if (name == Constants.INPUT_PersonCancelCarInfo)//投标人当前投标人的个人断卡统计
									{
										cell.ColSpan = 11;
									}
									else
									{
										cell.ColSpan = 3;
									}
									// Each cell advances colIndx by its ColSpan and then by one
									// more at the end of the loop. For example, a label at column
									// 1 with span 3 leaves colIndx at 5 for its value cell.
									colIndx += cell.ColSpan;
									cell.OriginalValue = name;
								}
								else//具体标题的值
								{
									// The value cell's span comes from the validation entry whose
									// Id equals the label name. Its text comes from the table's
									// first row, which for a main table built from P072 rows is
									// that group's only row.
									cell.ColSpan = column1.ColSpan.ToInt();
									colIndx += cell.ColSpan;
									if (pjtb != null && pjtb.TabRows != null && pjtb.TabRows.Count > 0 && pjtb.TabRows[0].TabRows != null)
									{
										foreach (var item2 in pjtb.TabRows[0].TabRows)
										{
											if (item2.Key == column1.Id)
											{
												if (name == Constants.INPUT_PersonCancelCarInfo)//投资部门管理员的个人断卡统计
												{
													// The cancel-card value is shown as two checkboxes:
													// the first is checked when the stored value equals
													// TABLENUMBER_2, the second when it equals
													// TABLENUMBER_3.
													cell.OriginalValue = string.Format(@"投资部门专业负责人：{0}，投资部门管理员：{1}", item2.Value.Value == Constants.TABLENUMBER_2 ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, item2.Value.Value == Constants.TABLENUMBER_3 ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
												}
												else
												{
													cell.OriginalValue = item2.Value.Value;
												}
												// Only the first cell whose key matches is used.
												break;
											}
										}
									}
									else//投资部门管理员的个人断卡统计
									{
										// With no row data, only the cancel-card value cell gets
										// text, with both boxes unchecked; the other value cells
										// are left without an OriginalValue.
										if (name == Constants.INPUT_PersonCancelCarInfo)//投资部门管理员的个人断卡统计
										{
											cell.OriginalValue = string.Format(@"投资部门专业负责人：{0}，投资部门管理员：{1}", Constants.WORD_UNCHECK, Constants.WORD_UNCHECK);
										}
									}
								}
								row.Cells.Add(cell);
								colIndx += 1;
							}
						}
						wordDataTable.Rows.Add(row);
						rowIndx += 1;
					}
					#endregion
				}
				else
				{
					//标题
					cell.ColIndex = colIndx;
					// A related table's title spans 23 columns and shows only the table's own
					// name, unlike the composed title of a main table.
					cell.ColSpan = 23;
					cell.RowIndex = rowIndx;
					cell.OriginalValue = pjtb.Name;
					cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
					cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
					cell.Style.FontSize = 12;
					cell.Style.IsBlod = true;
					row.Cells.Add(cell);
					wordDataTable.Rows.Add(row);
					rowIndx += 1;
					row = new Row();
					//根据匹配规则设置生成
					List<Cell> headerColCells = new List<Cell>();
					// Sorting by Idx fixes the header order, and the same list limits which cells
					// of each data row are rendered.
					var tabCols = pjtb.TabColumns.OrderBy(r => r.Idx).ToList();
					foreach (ProjectSpecializedInfo column in tabCols)
					{
						var validate = bidderFile.ValidateList.FirstOrDefault(r => r.Id == column.Id);
						// Columns with no validation entry, or marked with TABLENUMBER_0 as not
						// shown in the Word table, get neither a header cell nor data cells.
						if (validate == null || validate.IsShowInWordTable == Constants.TABLENUMBER_0)//隐藏的字段
						{
							continue;
						}
						cell = new Cell();
						cell.RowIndex = rowIndx;
						cell.ColIndex = colIndx;
						cell.OriginalValue = column.Name;
						cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
						cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
						// A column with a ColSpan advances colIndx by the span plus one, and one
						// without a ColSpan by one only. For example, a span of 2 followed by an
						// empty span places the two cells at columns 1 and 4.
						if (!string.IsNullOrEmpty(validate.ColSpan))
						{
							cell.ColSpan = validate.ColSpan.ToInt();
							colIndx += cell.ColSpan;
						}
						row.Cells.Add(cell);
						colIndx += 1;
						// Header cells are kept so that blank rows can copy their positions and
						// spans.
						headerColCells.Add(cell);
					}
					wordDataTable.Rows.Add(row);
					rowIndx += 1;
					if (pjtb.TabRows != null && pjtb.TabRows.Count > 0)
					{
						foreach (var row1 in pjtb.TabRows)
						{
							colIndx = 1;
							row = new Row();
							// Data cells follow the row's own Idx order and recompute colIndx with
							// the same span rule as the header. A cell therefore lands under its
							// header only while both orderings and the skipped columns agree.
							foreach (var column in row1.TabRows.OrderBy(r => r.Value.Idx))
							{
								// Cells whose column is not in the table's TabColumns are dropped.
								if (tabCols.Any(r => r.Id == column.Value.Id))
								{
									ProjectSpecializedInfo rowItem = column.Value;
									var validate = bidderFile.ValidateList.FirstOrDefault(r => r.Id == column.Value.Id);
									if (validate == null || validate.IsShowInWordTable == Constants.TABLENUMBER_0)//隐藏的字段
									{
										continue;
									}
									cell = new Cell();
									cell.RowIndex = rowIndx;
									cell.ColIndex = colIndx;
									cell.OriginalValue = rowItem.Value;
									DateTime date;
									// Type is lower-cased before comparing. Dates, times and
									// datetimes are reformatted only when the value is non-empty
									// and parses; otherwise the cell keeps the raw text set just
									// above.
									if (validate.Type.ToLower() == Constants.VALIDATE_TYPE_DATE && !string.IsNullOrEmpty(rowItem.Value) && DateTime.TryParse(rowItem.Value, out date))//日期
									{
										cell.OriginalValue = date.ToString(Constants.Format_Date);
									}
									else if (validate.Type.ToLower() == Constants.VALIDATE_TYPE_TIME && !string.IsNullOrEmpty(rowItem.Value) && DateTime.TryParse(rowItem.Value, out date))//时间
									{
										cell.OriginalValue = date.ToString(Constants.Format_Time);
									}
									else if (validate.Type.ToLower() == Constants.VALIDATE_TYPE_DATETIME && !string.IsNullOrEmpty(rowItem.Value) && DateTime.TryParse(rowItem.Value, out date))//日期时间
									{
										cell.OriginalValue = date.ToString(Constants.Format_DateTime);
									}
									if (!string.IsNullOrEmpty(validate.ColSpan))
									{
										cell.ColSpan = validate.ColSpan.ToInt();
										colIndx += cell.ColSpan;
									}
									// Cells whose validation Identity equals
									// VALIDATE_IDENTITY_TABLE are centred; all other cells are
									// left-aligned.
									if (validate.Identity == Constants.VALIDATE_IDENTITY_TABLE)
									{
										cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
									}
									else
									{
										cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
									}
									cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
									row.Cells.Add(cell);
									colIndx += 1;
								}
							}
							wordDataTable.Rows.Add(row);
							rowIndx += 1;
						}
					}
					else//如果没有，就填充空格
					{
						// A related table with no matching rows still gets three blank rows, each
						// copying every header cell's ColIndex and ColSpan so the empty grid lines
						// up with the header.
						for (int i = 0; i < 3; i++)
						{
							row = new Row();
							//表头
							foreach (var headerCell in headerColCells)
							{
								cell = new Cell();
								cell.RowIndex = rowIndx;
								cell.ColIndex = headerCell.ColIndex;
								cell.ColSpan = headerCell.ColSpan;
								cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
								cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
								row.Cells.Add(cell);
							}
							wordDataTable.Rows.Add(row);
							rowIndx += 1;
						}
					}
				}
			}
			// Every added row was followed by one increment, so rowIndx now equals the number of
			// rows plus one.
			return wordDataTable;
		}
    }
}
