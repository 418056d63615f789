/*
 * Renders a project's detail-evaluation rows into a WPF Grid. It picks a merged-cell layout for
 * the tab whose TabName entry matches a fixed title, and the inherited generic layout for every
 * other tab. The merged layout takes its columns from the project table matched by the XML
 * element's pId. It writes a header row, then one grid row per top-level TechReviewArticles item
 * and one per visible, named child. Top-level rows sharing a Title, and optionally a score pair,
 * share one spanning cell, and edits to such a cell are copied to the rest of the group on
 * LostFocus.
 */
using System.Runtime.CompilerServices;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.Xml.Linq;
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.WPF.Areas.QuavoVel
{
	/// <summary>
	/// Only the detail-grid step is overridden here; every other tab is laid out by the base class
	/// CreateDetailTable.
	/// </summary>
	public class BuildEvaluateGrid_TalnoVia : BuildEvaluateBuss
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void BuildDetailEvaluateGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<TechReviewArticles> detailTable, Grid GridTb, string tabId = "")
		{
			ViewModel = detailVm;
			// The choice depends only on prjInfo: any number-list entry with WordFieldName
			// "TabName" and this exact title selects the merged layout below. Both builders
			// receive the same handler names for the add, delete, add-child and execute actions.
			if (prjInfo.AllProjectNumberList.Any(x => x.WordFieldName == "TabName" && x.Value == "检查类知识产权专家评审制Tab页"))
			{
				CreateYlZgysDetailTable(detailEvaElement, prjInfo, GridTb, "AddRow", "DeleteRow",
					"AddChildRow", "ExcuteHandle", detailTable);
			}
			else
			{
				CreateDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow",
					"AddChildRow", "ExcuteHandle", detailTable);
			}
		}


		/// <summary>
		/// 生成检查类知识产权专家评审制Tab页子表
		/// </summary>
		/// <param name="detailEvaElement"></param>
		/// <param name="prjinfo"></param>
		/// <param name="gridTb"></param>
		/// <param name="detailTable"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CreateYlZgysDetailTable(XElement detailEvaElement, ProjectEditInfo prjinfo, Grid gridTb, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
		{
			// With no rows or no target grid, nothing is drawn and gridTb keeps its current
			// contents.
			if (detailTable == null|| gridTb == null)
			{
				return;
			}

			// Clearing happens before the project lookup, so when no table matches pId the grid is
			// left empty rather than showing stale rows.
			gridTb.BeginInit();
			//清空Grid行
			gridTb.Children.Clear();
			gridTb.RowDefinitions.Clear();
			gridTb.ColumnDefinitions.Clear();
			var tabBorder = new Border {VerticalAlignment = VerticalAlignment.Top};
			var itemProject = prjinfo.AllProjectTableList.FirstOrDefault(p => p.Pid == detailEvaElement.Attribute("pId").Value);
			if (itemProject == null)
			{
				gridTb.EndInit();
				return;
			}

			var tabGrid = new Grid();
			int column = 1;
			int row = 1;
			int rowCount = 0;
			if (detailTable != null)
			{
				foreach (var d in detailTable)
				{
					// Each top-level row needs one grid row plus one per child that is not hidden.
					// For example, a row with three children, one of them hidden, adds 3, and a
					// row with null Children adds 1.
					rowCount += d.Children != null ? d.Children.Count(x => !x.IsHide) + 1 : 1;
				}
			}



			// One header row is created, then rowCount data rows; since row starts at 1, the row -
			// 1 term adds nothing.
			TableHelper.InitRowsAuto(1, 30, tabGrid);
			TableHelper.InitRows(row - 1 + (detailTable == null ? 0 : rowCount), tabGrid);
			foreach (var itemColumn in itemProject.TabColumns)
			{
				if (String.IsNullOrEmpty(itemColumn.Width))
				{
					// Columns without a configured width size to their content; configured widths
					// get 15 extra pixels.
					TableHelper.InitColumns(1, 50, tabGrid, GridUnitType.Auto);
				}
				else
				{
					TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width) + 15, tabGrid, GridUnitType.Pixel);
				}

				// Headers go in row 0 at column - 1 because column starts at 1. After this loop,
				// column equals the column count plus one, so column - 1 is the slot just past the
				// last data column.
				tabGrid.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, column - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
				column++;
			}

			//如果有删除按钮，添加删除操作
			if (detailTable != null)
			{
				// The 190-pixel operations column exists only when at least one top-level row is
				// editable; it holds the per-row buttons added below.
				if (detailTable.Any(x => x.IsCanEdit))
				{
					TableHelper.InitColumns(1, 190, tabGrid, GridUnitType.Pixel);
					Border border = TableHelper.CreateTextBlock("", 0, column - 1, 1, 1, HorizontalAlignment.Center, 1, 1,
						TableHelper.TabHaedBackground);

					tabGrid.Children.Add(border);
				}
			}

			{
				// pointAward numbers the Identity column once per Title group. columnKeys maps
				// each handled column name to the TechReviewArticles property its cell binds to.
				if (detailTable != null)
				{
					//悬赏项Idx从1开始
					var pointAward = 1;
					//序号Key
					Dictionary<string, string> columnKeys = new Dictionary<string, string>
					{
						{
							"Idx1Id", "Idx1"
						},
						{
							"Target1Id", "Target1"
						},
						{
							"Idx2Id", "Idx2"
						},
						{
							"Target2Id", "Target2"
						},
						{
							"Idx3Id", "Idx3"
						},
						{
							"Target3Id", "Target3"
						},
						{
							"IdxId", "Idx"
						},
						{
							"ExpectedId", "Expected"
						},
						{
							"TotalMinscore", "MaxAndMinScore"
						}
					};
					// Columns listed here may be edited on an editable row that was not
					// custom-added, unless that row is named 悬赏项.
					List<string> 悬赏项List = new List<string>
					{
						"Target3Id"
					};
					// This sets the toggle button label: when any row is already named "合类奖项", the
					// button offers to cancel it instead.
					var isPointHeleiAward = detailTable.Any(x => x.Name == "合类奖项");
					foreach (TechReviewArticles itemRow in detailTable)
					{
						// column restarts at 0 for data rows, matching the header cells placed at
						// column - 1 above.
						column = 0;
						int lastColumnCount = 0;
						string lastFolderSource = string.Empty; //新增数据来源单位
						int rowSpan = 1;
						int colSpan = 1;


						// Spans are computed only while the running grid row index has not passed
						// the number of top-level rows. Child rows also advance row, so later
						// top-level rows can keep spans of 1.
						if (row <= detailTable.Count)
						{
							// rowSpan groups rows by Title. The row with the smallest Idx gets the
							// group size, and the others get -1, so their merged cells are not
							// drawn. With Title A at Idx 1, 2 and 3, Idx 1 gets 3 and the other
							// two get -1. Idx must parse as an integer.
							if (detailTable.Any(x =>
								x.Title == itemRow.Title && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
							{
								rowSpan = -1;
							}
							else
							{
								rowSpan = detailTable.Count(x =>
							   x.Title == itemRow.Title && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
							}


							// colSpan applies the same rule but groups by Title plus both
							// TotalMinScore and TotalMaxScore, so a Title group can split. For
							// example, A at Idx 1 and 2 with scores 0–5, and A at Idx 3 with 0–10,
							// give 2, -1 and 1.
							if (detailTable.Any(x =>
								x.Title == itemRow.Title && x.TotalMinScore == itemRow.TotalMinScore && x.TotalMaxScore == itemRow.TotalMaxScore && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
							{
								colSpan = -1;
							}
							else
							{
								colSpan = detailTable.Count(x =>
									x.Title == itemRow.Title && x.TotalMinScore == itemRow.TotalMinScore && x.TotalMaxScore == itemRow.TotalMaxScore && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
							}
						}

						foreach (ProjectSpecializedInfo itemColumn in itemProject.TabColumns)
						{
							// For top-level rows, only columns named in columnKeys produce a cell
							// and advance column; unlisted columns are skipped entirely.
							if (columnKeys.ContainsKey(itemColumn.Name))
							{
								var validateInfo = prjinfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
								//序号
								if (itemColumn.Identity)
								{
									// The sequence number is written once per Title group and
									// spans rowSpan rows. Later rows of the group skip it but
									// still advance column.
									if (rowSpan > 0)
									{
										tabGrid.Children.Add(TableHelper.CreateTextBlock(pointAward++.ToString(), row, column, 0.5, 0.5, HorizontalAlignment.Center, rowSpan, 1, null));
									}
								}
								else if (string.IsNullOrEmpty(validateInfo.Type) || validateInfo.Type == FileVerification.Common.Entities.Constants.TextFieldType)
								{
									int columnSpan = 1;
									// The key is chosen by position, as the columnKeys entry at
									// the current column index, not from itemColumn.Name. The span
									// and alignment rules below therefore assume the displayed
									// columns follow the dictionary's order.
									var name = columnKeys.Keys.ToArray()[column];

									lastFolderSource = validateInfo.InputValid;
									lastColumnCount = Helper.ToInt(validateInfo.MaxLength);
									HorizontalAlignment horAlignment;
									// Idx1Id, Target1Id and TotalMinscore merge by Title
									// (rowSpan), and Idx2Id merges by Title and scores (colSpan).
									// Target3Id and Idx3Id stay single and left-aligned, and all
									// other columns stay single and centred.
									if (name == "Idx1Id" || name == "Target1Id" || name == "TotalMinscore")
									{

										columnSpan = rowSpan;
										horAlignment = HorizontalAlignment.Center;
									}
									else if (name == "Idx2Id")
									{

										columnSpan = colSpan;
										horAlignment = HorizontalAlignment.Center;
									}
									else if (name == "Target3Id" || name == "Idx3Id")
									{

										columnSpan = 1;
										horAlignment = HorizontalAlignment.Left;
									}
									else
									{
										columnSpan = 1;
										horAlignment = HorizontalAlignment.Center;
									}

									// A cell is read-only when its row cannot be edited. It is
									// also read-only when the row is not custom-added and either
									// the column is outside 悬赏项List or the row is named 悬赏项.
									if (!itemRow.IsCanEdit || (!itemRow.IsCustomAdd && (!悬赏项List.Contains(name) || itemRow.Name == "悬赏项")))
									{
										// A non-positive span means an earlier row of the group
										// already drew this merged cell, so nothing is added.
										if (columnSpan > 0)
											tabGrid.Children.Add(TableHelper.CreateTextBox(itemRow, columnKeys[itemColumn.Name], row, column, lastColumnCount, lastFolderSource, 0.5, 0.5, columnSpan, 1, false, null
											, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, horAlignment));
									}
									else
									{
										if (columnSpan > 0)
										{
											Border boderHe = TableHelper.CreateTextBox(itemRow, columnKeys[itemColumn.Name], row, column, lastColumnCount, lastFolderSource, 0.5, 0.5, columnSpan, 1, true, null
												, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left);
											tabGrid.Children.Add(boderHe);
											var textBox = boderHe.Child as FieldTextBox;
											// The Tag records the row, the whole table, the bound
											// property name and that property's value at build
											// time. The LostFocus handler compares against this
											// captured value, which is not refreshed after an
											// edit.
											textBox.Tag = new RowEditData<TechReviewArticles>
											{
												CurrentRowData = itemRow,
												AllRowData = detailTable,
												CurrentCellName = columnKeys[itemColumn.Name],
												CurrentCellValue = itemRow.GetPropertyIncludePrivate<string>(columnKeys[itemColumn.Name])
											};
											if (textBox != null)
											{
												textBox.LostFocus += (o, e) =>
												{
													// Values are copied only when the box is loaded and
													// its text differs from the captured value. Only
													// other rows, those with a different Idx, are
													// changed.
													if (textBox.IsLoaded)
													{
														var rowEditData = (textBox.Tag as RowEditData<TechReviewArticles>);

														if (rowEditData != null)
														{
															if (rowEditData.CurrentCellValue.ToSafeString() !=
																textBox.Text)
															{
																// A Target1 edit sets the Title of every other row
																// whose Title equals the old value. For example,
																// changing "A" to "B" retitles the other rows titled
																// "A".
																if (rowEditData.CurrentCellName == "Target1")
																{
																	foreach (var item in rowEditData.AllRowData
																		.Where(x => x.Title == rowEditData.CurrentCellValue.ToSafeString() && x.Idx != rowEditData.CurrentRowData.Idx))
																	{
																		item.Title = textBox.Text;
																	}
																}
																else if (rowEditData.CurrentCellName == "IdxId")
																{
																	foreach (var item in rowEditData.AllRowData
																		.Where(x => x.Title == rowEditData.CurrentRowData.Title && x.TotalMinScore == rowEditData.CurrentCellValue.ToSafeString() && x.Idx != rowEditData.CurrentRowData.Idx))
																	{
																		item.TotalMinScore = textBox.Text;
																	}
																}
																else if (rowEditData.CurrentCellName == "Idx2")
																{
																	// An Idx2 edit writes the new text into
																	// TotalMaxScore of the other same-Title rows that
																	// had the old TotalMaxScore, so the score-based
																	// group stays together.
																	foreach (var item in rowEditData.AllRowData
																		.Where(x => x.Title == rowEditData.CurrentRowData.Title && x.TotalMaxScore == rowEditData.CurrentCellValue.ToSafeString() && x.Idx != rowEditData.CurrentRowData.Idx))
																	{
																		item.TotalMaxScore = textBox.Text;
																	}
																}
																else if (rowEditData.CurrentCellName == "MaxAndMinScore")
																{
																	// A MaxAndMinScore edit writes the new text into
																	// FileNodeNew of the other same-Title rows whose
																	// FileNodeNew equals the old value.
																	foreach (var item in rowEditData.AllRowData
																		.Where(x => x.Title == rowEditData.CurrentRowData.Title && x.FileNodeNew == rowEditData.CurrentCellValue.ToSafeString() && x.Idx != rowEditData.CurrentRowData.Idx))
																	{
																		item.FileNodeNew = textBox.Text;
																	}
																}
															}
														}
													}
												};
											}
										}
									}
								}
								else
								{
									// Non-text columns on top-level rows get an empty placeholder
									// so the grid lines stay continuous.
									tabGrid.Children.Add(TableHelper.CreateTextBlock("", row, column, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
								}

								column++;
							}
						}

						var tabDictionary = new Dictionary<string, string>
						{
							{"ProjectId", itemProject.Id}
						};

						// Editable rows get a bordered panel in the trailing column. Only the row
						// named Resource.LevelName holds the 180-pixel toggle button wired to
						// routedEventHandler; rows that are not editable get a blank cell.
						if (itemRow.IsCanEdit)
						{
							var childBorder = new Border
							{
								BorderBrush = new SolidColorBrush(Colors.Gray),
								BorderThickness = new Thickness(0, 0, 0.5, 0.5)
							};
							StackPanel stackPanel = new StackPanel();
							if (itemRow.Name == Resource.LevelName)
							{
								Button button;
								if (isPointHeleiAward)
								{
									button = TableHelper.CreateButton("取消和类奖项", 180, routedEventHandler
										, false, HorizontalAlignment.Left);
									button.Height = 40;
								}
								else
								{
									button = TableHelper.CreateButton("合类奖项", 180, routedEventHandler
										, true, HorizontalAlignment.Left);
									button.Height = 40;
								}

								stackPanel.Children.Add(button);
								childBorder.Padding = new Thickness(10);
							}

							stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
							stackPanel.VerticalAlignment = VerticalAlignment.Center;
							childBorder.Child = stackPanel;
							Grid.SetRow(childBorder, row);
							Grid.SetRowSpan(childBorder, 1);
							Grid.SetColumn(childBorder, column);
							Grid.SetColumnSpan(childBorder, 1);
							tabGrid.Children.Add(childBorder);
						}
						else
						{
							tabGrid.Children.Add(TableHelper.CreateTextBlock("", row, column, 0.5, 0.5,
								HorizontalAlignment.Center, 1, 1, null));
						}

						// row advances once for the top-level row, so its children are placed
						// directly beneath it.
						row++;

						if (itemRow.Children != null && itemRow.Children.Count > 0)
						{
							foreach (TechReviewArticles childItem in itemRow.Children)
							{
								// Hidden children and children without a Name get no grid row.
								if (childItem.IsHide || string.IsNullOrEmpty(childItem.Name))
								{
									continue;
								}

								column = 0;
								// The "##换行##" marker in a child's Name becomes a line break, and
								// the change is written back to the child object.
								childItem.Name = childItem.Name.Replace("##换行##", Environment.NewLine);
								// Unlike top-level rows, children produce a cell for every column
								// in TabColumns, so their column indexes follow the header
								// exactly.
								foreach (ProjectSpecializedInfo itemColumn in itemProject.TabColumns)
								{
									var validateInfo = prjinfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);

									if (validateInfo != null)
									{
										if (!String.IsNullOrEmpty(validateInfo.MaxLength))
										{
											// MaxLength is applied only when configured; the reset
											// of lastColumnCount at the end of each column keeps
											// one column's length from carrying into the next.
											lastColumnCount = Convert.ToInt32(validateInfo.MaxLength);
										}
									}

									lastFolderSource = validateInfo.InputValid;

									if (itemColumn.Identity)
									{

										// The Identity column shows the child's IdxId in a
										// left-aligned box created with its editable flag false.
										tabGrid.Children.Add(
												TableHelper.CreateTextBox(childItem, "IdxId", row, column, lastColumnCount, lastFolderSource, 1, 1, 1, 1, false
													, null, 0, true, HorizontalAlignment.Left));

									}
									else if (string.IsNullOrEmpty(validateInfo.Type) || validateInfo.Type == FileVerification.Common.Entities.Constants.TextFieldType)
									{
										// Columns with a CommandName use the overload taking the
										// command, the child's ShowIdx and the grid's DataContext.
										// That overload returns a bare control, so it is wrapped
										// in a border and positioned by hand.
										if (!string.IsNullOrEmpty(validateInfo.CommandName))
										{
											var box = TableHelper.CreateTextBox(childItem
													, columnKeys[itemColumn.Name], lastColumnCount, lastFolderSource
													, validateInfo.CommandName
													, childItem.ShowIdx,
													gridTb.DataContext, itemRow.IsCanEdit, Convert.ToDouble(itemColumn.Width.ToDecimal())
												);
											Border childBorder = new Border
											{
												BorderBrush = new SolidColorBrush(Colors.Gray),
												BorderThickness = new Thickness(0, 0, 1, 1),
												Child = box
											};

											Grid.SetRow(childBorder, row);
											Grid.SetRowSpan(childBorder, 1);
											Grid.SetColumn(childBorder, column);
											Grid.SetColumnSpan(childBorder, 1);
											tabGrid.Children.Add(childBorder);
										}
										else
										{
											// Otherwise the child's text cell is editable exactly
											// when its parent row is.
											tabGrid.Children.Add(TableHelper.CreateTextBox(childItem, columnKeys[itemColumn.Name],
												row, column, lastColumnCount, lastFolderSource, 1, 1, 1, 1, itemRow.IsCanEdit, null, 0, true, HorizontalAlignment.Left));
										}
									}
									else if (validateInfo.Type == Resource.Combox)
									{
										IList<string> comboxList = new List<string>();
										// Children with no Type, or the text type, offer only
										// their own MaxAndMinScore when it is nonempty. Typed
										// children list every option of the first SelectList entry
										// matching their Type.
										if (string.IsNullOrEmpty(childItem.Type) || childItem.Type == FileVerification.Common.Entities.Constants.TextFieldType)
										{
											if (!string.IsNullOrEmpty(childItem.MaxAndMinScore))
											{
												comboxList.Add(childItem.MaxAndMinScore);
											}
										}
										else
										{
											//遍历下拉
											foreach (var item in prjinfo.SelectList.Where(v => v.Type == childItem.Type).FirstOrDefault().OptionList)
											{
												comboxList.Add(item.Value);
											}
										}

										if (comboxList.Count > 0)
										{
											// A single option gets a combo bound to FileNodeNew,
											// preselected with MaxAndMinScore or, when that is
											// empty, the column's DefaultData. No options means no
											// cell at all.
											if (comboxList.Count == 1)
											{
												//必为一行，表格内只有一个控件
												tabGrid.Children.Add(TableHelper.CreateComboBox(childItem
																	, "FileNodeNew", row, column
																	, comboxList,
																	validateInfo.ComboxCanEditable,
																	string.IsNullOrEmpty(childItem.MaxAndMinScore) ? itemColumn.DefaultData : childItem.MaxAndMinScore, 0, null, null, null, true, true, false
																));
											}
											else
											{
												// With several options, a blank entry is put first
												// unless one already exists, so an empty choice is
												// available.
												if (!comboxList.Contains(""))
												{
													comboxList.Insert(0, "");
												}


												tabGrid.Children.Add(TableHelper.CreateComboBox(childItem
													, "FileNodeNew", row, column
													, comboxList,
													validateInfo.ComboxCanEditable,
													//赋值下拉默认值为各子项下拉默认值          
													string.IsNullOrEmpty(childItem.MaxAndMinScore) ? itemColumn.DefaultData : childItem.MaxAndMinScore
													, 0, null, childItem.ShowIdx,
													gridTb.DataContext));
											}
										}
									}
									else
									{
										// Other field types show a text box for children that
										// cannot be edited. Editable children get a combo of the
										// SelectList options for the column's type, bound to
										// MaxAndMinScore and preselected from FileNodeNew or
										// DefaultData.
										if (!childItem.IsCanEdit)
										{
											tabGrid.Children.Add(TableHelper.CreateTextBox(childItem, columnKeys[itemColumn.Name],
												row, column, lastColumnCount, lastFolderSource, 1, 1, 1, 1, itemRow.IsCanEdit, null, Convert.ToDouble(itemColumn.Width.ToDecimal()), true, HorizontalAlignment.Left));
										}
										else
										{
											IList<string> comboxList = new List<string>();
											foreach (var item in prjinfo.SelectList.Where(v => v.Type == validateInfo.Type).FirstOrDefault().OptionList)
											{
												comboxList.Add(item.Value);
											}

											if (comboxList.Count > 0)
											{
												if (!comboxList.Contains(""))
												{
													comboxList.Insert(0, "");
												}

												tabGrid.Children.Add(TableHelper.CreateComboBox(childItem
													, "MaxAndMinScore", row, column, comboxList,
													validateInfo.ComboxCanEditable,
													//赋值下拉默认值为各子项下拉默认值
													string.IsNullOrEmpty(childItem.FileNodeNew) ? itemColumn.DefaultData : childItem.FileNodeNew, 0, null,
													null, null));
											}
										}
									}

									lastColumnCount = 0;
									lastFolderSource = null;
									column++;
								}

								// Editable children get a 60-pixel delete button in the trailing
								// column, passing their ShowIdx to the handler named by
								// deleteProjectSpecialized.
								if (childItem.IsCanEdit)
								{
									tabGrid.Children.Add(TableHelper.CreateButton("删除", row, column, 1, 1, 60,
										deleteProjectSpecialized, childItem.ShowIdx, HorizontalAlignment.Center, 1));
								}
								else
								{
									tabGrid.Children.Add(TableHelper.CreateTextBlock("", row, column, 1, 1,
										HorizontalAlignment.Center, 1, 1, null));
								}

								row++;
							}
						}
					}
				}

				// The finished table goes into a top-aligned border inside gridTb, and EndInit
				// closes the batch opened by BeginInit.
				tabBorder.Child = tabGrid;
				gridTb.Children.Add(tabBorder);

				gridTb.EndInit();
			}
		}
	}
}
