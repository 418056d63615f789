/*
 * Rebuilds bookmarked tables in a TX Text Control document from a list of WordDataTable
 * descriptions. UpdateTable first clears out deletable bookmarks and the tables tied to them. It
 * then renders each data table with CreateTable and loads the result at its bookmark, either in
 * place of an old table or after it. After loading it merges spans, converts check markers,
 * inserts addContent fields and scales oversized images. The control's input position and
 * selection act as a cursor that every step moves before it edits. Image positions gathered in
 * both branches feed a final pass that caps paragraph line spacing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using TXTextControl;

namespace FileVerification.WPFBase.Word
{
	public partial class WordOperate : IWordOperate
	{
		/// <summary>
		/// Types a paragraph break at the input position.
		/// </summary>
		private static void InsertNewLine(IFormattedText textControl)
		{
			// Assigning Selection.Text replaces whatever is selected, so any selected text is
			// overwritten; the only caller here sets the input position first.
			textControl.Selection.Text = Environment.NewLine;
		}

		/// <summary>
		/// Returns true once every table has been processed and false if any step throws; the
		/// exception is logged, and edits already made to the document stay in place. A null list
		/// skips both passes and still returns true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool UpdateTable(IFormattedText textControl, List<WordDataTable> wordDataTables)
		{
			bool result;
			try
			{
				// list holds the targets matched for one static table; dictionary keeps the old
				// column widths of the table being replaced, keyed by 1-based column; list2
				// gathers text positions of images placed inside new tables.
				List<DocumentTarget> list = null;
				Dictionary<int, double> dictionary = new Dictionary<int, double>();
				List<int> list2 = new List<int>();
				if (wordDataTables != null)
				{
					// The targets are copied into a list first, so removing targets inside the
					// loop does not disturb the enumeration.
					foreach (DocumentTarget documentTarget in (from p in textControl.DocumentTargets.OfType<DocumentTarget>()
						where p.Deleteable
						select p).ToList<DocumentTarget>())
					{
						if (documentTarget.Deleteable)
						{
							// Names with '#' are treated as "mark#suffix". For example,
							// "Price#Table" with only one target named "Price#Table" is renamed to
							// "Price" and kept with its table. With two or more such targets, it
							// falls through to the deletion below.
							int num = documentTarget.TargetName.IndexOf("#");
							if (num > -1)
							{
								string sourceMarkName = documentTarget.TargetName.Substring(0, num);
								if ((from p in textControl.DocumentTargets.OfType<DocumentTarget>()
									where p.TargetName == sourceMarkName + "#Table"
									select p).Count<DocumentTarget>() < 2)
								{
									documentTarget.TargetName = sourceMarkName;
									continue;
								}
							}
							// Targets without '#', or marks whose "#Table" target is duplicated,
							// lose their table and bookmark here.
							Table tableByName = WordOperate.GetTableByBookmarkName(textControl, documentTarget.TargetName);
							if (tableByName != null)
							{
								// The input position is set just inside the first cell so that
								// Tables.Remove() removes this table; the bookmark is removed
								// first so it does not outlive the table.
								int start = tableByName.Cells[1, 1].Start;
								WordOperate.SetInputPosition(textControl, start + 1);
								textControl.DocumentTargets.Remove(documentTarget);
								textControl.Tables.Remove();
								// Selects the single character just before the spot where the
								// table was.
								textControl.Selection = new Selection(textControl.Selection.Start - 1, 1);
								// When that character is a paragraph break, its font, size, bold
								// and paragraph format are captured, a fresh break is typed over
								// it, and the captured format is applied to the new break.
								if (textControl.Selection.Text == Environment.NewLine)
								{
									int start2 = textControl.Selection.Start;
									CusParagraphFormat cusParagraphFormat = new CusParagraphFormat();
									cusParagraphFormat.FontName = textControl.Selection.FontName;
									cusParagraphFormat.FontSize = textControl.Selection.FontSize;
									cusParagraphFormat.Bold = textControl.Selection.Bold;
									cusParagraphFormat.ParagraphFormat = WordOperate.CopyParagraphFormat(textControl.Selection.ParagraphFormat);
                                    textControl.Selection.Text = Environment.NewLine;
									textControl.Selection = new Selection(start2, 1);
									textControl.Selection.FontName = cusParagraphFormat.FontName;
									textControl.Selection.FontSize = cusParagraphFormat.FontSize;
									textControl.Selection.Bold = cusParagraphFormat.Bold;
									textControl.Selection.ParagraphFormat = cusParagraphFormat.ParagraphFormat;
								}
							}
							// A line left empty or all-whitespace at the cursor is removed. Its
							// selection starts two characters before the line, so the preceding
							// break goes with it.
							Line lineByStart = textControl.Lines.GetItem(textControl.Selection.Start);
							if (lineByStart != null && string.IsNullOrWhiteSpace(lineByStart.Text))
							{
								textControl.Selection = new Selection(lineByStart.Start - 2, lineByStart.Length);
								textControl.Selection.Text = "";
							}
						}
					}
					// Second pass: each usable data table is rendered at its bookmark.
					foreach (WordDataTable wt in wordDataTables)
					{
						// Null entries, tables without rows and tables without a MarkName are
						// skipped.
						if (wt != null && wt.Rows != null && wt.Rows.Count != 0 && !string.IsNullOrEmpty(wt.MarkName))
						{
							if (wt.IsDynamicTable)
							{
								// The last target named exactly MarkName is preferred; otherwise
								// the last target whose name merely starts with MarkName is used,
								// so "A" can match "A#Table" or "AB".
								DocumentTarget lastSameBookmark = textControl.DocumentTargets.OfType<DocumentTarget>().LastOrDefault((DocumentTarget p) => p.TargetName == wt.MarkName);
								if (lastSameBookmark == null)
								{
									lastSameBookmark = textControl.DocumentTargets.OfType<DocumentTarget>().LastOrDefault((DocumentTarget p) => p.TargetName.StartsWith(wt.MarkName));
								}
								if (lastSameBookmark != null)
								{
									string bookmarkName = lastSameBookmark.TargetName;
									Table existTable = WordOperate.GetTableByBookmarkName(textControl, bookmarkName);
									// When NotRelpaceWithExist is set, the existing table only has
									// its cell values restored if it is already the "#Table"
									// target or no data table claims its name; it is then renamed
									// to "mark#Table" and nothing new is inserted.
									if (existTable != null && wt.NotRelpaceWithExist)
									{
										if (lastSameBookmark.TargetName == wt.MarkName + "#Table" || !wordDataTables.Any((WordDataTable p) => p.TableName == lastSameBookmark.TargetName))
										{
											WordOperate.RestoreTableCellValues(existTable, wt);
											if (lastSameBookmark.TargetName != wt.MarkName + "#Table")
											{
												lastSameBookmark.TargetName = wt.MarkName + "#Table";
											}
											continue;
										}
									}
									// Default insert point is one character past the bookmark
									// start, with a paragraph break typed before the new table.
									int insertPosition = lastSameBookmark.Start + 1;
									bool insertNewLine = true;
									// A bookmark named exactly MarkName with NotRelpaceWithExist
									// set gets no table at all.
									if (bookmarkName != wt.MarkName || !wt.NotRelpaceWithExist)
									{
										string newTableName = wt.MarkName + "#Table";
										// A bookmark that is this table's own name or "mark#Table"
										// has its old table removed, and the new one is loaded at
										// the old table's start. No extra break is typed, because
										// the old break stays in place.
										if (bookmarkName == wt.TableName || bookmarkName == newTableName)
										{
											if (existTable != null)
											{
												int tableStart = existTable.Cells[1, 1].Start;
												insertPosition = tableStart - 1;
												WordOperate.SetInputPosition(textControl, tableStart + 1);
												textControl.DocumentTargets.Remove(lastSameBookmark);
												textControl.Tables.Remove();
												textControl.Selection = new Selection(textControl.Selection.Start - 1, 1);
												if (textControl.Selection.Text == Environment.NewLine)
												{
													int start4 = textControl.Selection.Start;
													CusParagraphFormat cusParagraphFormat3 = new CusParagraphFormat();
													cusParagraphFormat3.FontName = textControl.Selection.FontName;
													cusParagraphFormat3.FontSize = textControl.Selection.FontSize;
													cusParagraphFormat3.Bold = textControl.Selection.Bold;
													cusParagraphFormat3.ParagraphFormat = WordOperate.CopyParagraphFormat(textControl.Selection.ParagraphFormat);
													textControl.Selection.Text = Environment.NewLine;
													textControl.Selection = new Selection(start4, 1);
													textControl.Selection.FontName = cusParagraphFormat3.FontName;
													textControl.Selection.FontSize = cusParagraphFormat3.FontSize;
													textControl.Selection.Bold = cusParagraphFormat3.Bold;
													textControl.Selection.ParagraphFormat = cusParagraphFormat3.ParagraphFormat;
												}
												insertNewLine = false;
											}
										}
										else if (existTable != null)
										{
											// Without an existing table, the default insert point is kept.
											TableCell lastCell = existTable.Cells[existTable.Rows.Count, existTable.Columns.Count];
											// Otherwise the new table goes right after the last
											// cell of the existing table, leaving that table in
											// place.
											insertPosition = lastCell.Start + lastCell.Length;
										}
										if (wt.Rows.Count != 0 && wt.CellCount != 0)
										{
											WordOperate.SetInputPosition(textControl, insertPosition);
											// The typed break moves the cursor, so insertPosition
											// is updated to land after it.
											if (insertNewLine)
											{
												WordOperate.InsertNewLine(textControl);
												insertPosition = textControl.Selection.Start;
											}
											// CreateTable receives "mark#Table" as the name and
											// 0.0 as its third argument; the bytes are loaded in
											// TX Text Control's internal Unicode format.
											byte[] tableData = CreateTable(wt, newTableName, 0.0);
											WordOperate.SetInputPosition(textControl, insertPosition);
											textControl.Selection.Load(tableData, BinaryStreamType.InternalUnicodeFormat);
											WordOperate.SetInputPosition(textControl, insertPosition);
											// Tables.GetItem() finds the table at the input
											// position; if nothing is found there, the lookup is
											// retried one character earlier.
											Table newTable = textControl.Tables.GetItem();
											if (newTable == null)
											{
												WordOperate.SetInputPosition(textControl, insertPosition - 1);
												newTable = textControl.Tables.GetItem();
											}
											// For names longer than 40 characters, the first
											// target starting inside the first cell is given the
											// full name.
											if (newTableName.Length > 40 && newTable != null && newTable.Cells.Count > 0)
											{
												TableCell firstCell = newTable.Cells.GetItem(1, 1);
												int firstCellStart = firstCell.Start;
												int firstCellEnd = firstCellStart + firstCell.Length;
												DocumentTarget firstCellTarget = (from p in textControl.DocumentTargets.OfType<DocumentTarget>()
													where p.Start >= firstCellStart && p.Start <= firstCellEnd
													select p).FirstOrDefault<DocumentTarget>();
												if (firstCellTarget != null)
												{
													firstCellTarget.TargetName = newTableName;
												}
											}
											// With a child title, the first row is merged across
											// CellCount columns and its borders are set to white;
											// data rows then sit one row lower, hence the +1
											// offsets below.
											bool hasChildTitle = !string.IsNullOrEmpty(wt.TableChildTitle);
											if (hasChildTitle)
											{
												int count = (wt.CellCount == 0) ? 1 : wt.CellCount;
												newTable.Select(1, 1, 1, count);
												newTable.MergeCells();
												TableRow titleRow = (from p in newTable.Rows.Cast<TableRow>()
													select p).FirstOrDefault<TableRow>();
												if (titleRow != null)
												{
													titleRow.CellFormat.TopBorderColor = System.Drawing.Color.White;
													titleRow.CellFormat.LeftBorderColor = System.Drawing.Color.White;
													titleRow.CellFormat.RightBorderColor = System.Drawing.Color.White;
													titleRow.CellFormat.BottomBorderColor = System.Drawing.Color.White;
												}
											}
											// Rows and cells are walked from last to first, so
											// text edits in later cells do not move the positions
											// of cells still waiting to be handled.
											foreach (Row row in (from p in wt.Rows
												orderby p.RowIndex descending
												select p))
											{
												foreach (Cell cell in (from p in row.Cells
													orderby p.ColIndex descending
													select p))
												{
													// The selection runs from (row, col) to
													// (row+RowSpan, col+ColSpan). For example, RowIndex
													// 2, ColIndex 3, ColSpan 1, RowSpan 0 under a child
													// title selects row 3, columns 3 to 4.
													if (cell.ColSpan > 0 || cell.RowSpan > 0)
													{
														int mergeRow = cell.RowIndex;
														if (hasChildTitle)
														{
															mergeRow = cell.RowIndex + 1;
														}
														newTable.Select(mergeRow, cell.ColIndex, mergeRow + cell.RowSpan, cell.ColIndex + cell.ColSpan);
														newTable.MergeCells();
													}
													if (!string.IsNullOrEmpty(cell.OriginalValue))
													{
														// Check markers become ☑ and ▢ inside the cell text.
														// The cell is skipped when its row is beyond the
														// table or its value is 5000 characters or longer,
														// and in every case the addContent step is skipped
														// for this cell.
														if (cell.OriginalValue.Contains(Constants.WORD_CHECK) || cell.OriginalValue.Contains(Constants.WORD_UNCHECK))
														{
															int checkRow = hasChildTitle ? (cell.RowIndex + 1) : cell.RowIndex;
															if (newTable.Rows.Count < checkRow || cell.OriginalValue.Length >= 5000)
															{
																continue;
															}
															TableCell checkCell = newTable.Cells.GetItem(checkRow, cell.ColIndex);
															checkCell.Text = checkCell.Text.Replace(Constants.WORD_CHECK, "☑").Replace(Constants.WORD_UNCHECK, "▢");
															continue;
														}
													}
													// The cell text is reduced to one space and a
													// read-only "addContent" field carrying
													// AddContentString is inserted at the cell start,
													// tagged "DynamicTable".
													if (!string.IsNullOrEmpty(cell.AddContentString))
													{
														TableCell contentCell = newTable.Cells.GetItem(hasChildTitle ? (cell.RowIndex + 1) : cell.RowIndex, cell.ColIndex);
														contentCell.Text = " ";
														WordOperate.SetInputPosition(textControl, contentCell.Start);
														ApplicationField contentField = new ApplicationField(ApplicationFieldFormat.MSWord | ApplicationFieldFormat.Heiler | ApplicationFieldFormat.MSWordTXFormFields, "addContent", cell.AddContentString, new string[]
														{
															Constants.SpecCharType,
															"ColValue",
															"DynamicTable"
														});
														contentField.Editable = false;
														contentField.DoubledInputPosition = true;
														textControl.ApplicationFields.Add(contentField);
													}
												}
											}
											// Each page contributes a limit taken from its bounds
											// height and its Shift.X value.
											if (wt.Rows.Any((Row p) => p.Cells.Any((Cell g) => g.ImagePositions != null)))
											{
												var pageSizes = (from p in WordOperate.GetPages(textControl).OfType<TXTextControl.Page>()
													select new { Height = p.Bounds.Height, Width = (int)p.Shift.X }).ToList();
												// Every image whose text position lies between the
												// insert point and the end of the last cell is fixed
												// in place, exported at 96 dpi at most, and recorded
												// in list2.
												TableCell endCell = newTable.Cells.GetItem(newTable.Rows.Count, newTable.Columns.Count);
												int tableEnd = endCell.Start + endCell.Length;
												foreach (TXTextControl.Image image in textControl.Images.OfType<TXTextControl.Image>())
												{
													int position = image.TextPosition;
													if (position >= insertPosition && position <= tableEnd)
													{
														image.Moveable = false;
														image.ExportMaxResolution = 96;
														list2.Add(position);
														var pageSize = (from p in pageSizes
															where p.Height > position
															select p).FirstOrDefault();
														// Oversized images are scaled to the page width
														// minus 50, keeping the aspect ratio. For example,
														// width 600 and an image of 1100x550 give 550x275,
														// which sets both scalings to 50; integer division
														// truncates.
														if (pageSize != null && image.Size.Width > pageSize.Width)
														{
															int newWidth = pageSize.Width - 50;
															int newHeight = image.Size.Height * newWidth / image.Size.Width;
															image.HorizontalScaling = newWidth * 100 / image.Size.Width;
															image.VerticalScaling = newHeight * 100 / image.Size.Height;
														}
													}
												}
											}
										}
									}
								}
							}
							else
							{
								// Static tables replace every target whose name equals TableName
								// exactly.
								list = (from p in textControl.DocumentTargets.OfType<DocumentTarget>()
									where p.TargetName == wt.TableName
									select p).ToList<DocumentTarget>();
								if (list != null && list.Count > 0)
								{
									// num2 is the text position where the replacement goes.
									int num2 = -1;
									using (List<DocumentTarget>.Enumerator enumerator2 = list.GetEnumerator())
									{
										while (enumerator2.MoveNext())
										{
											DocumentTarget documentTarget2 = enumerator2.Current;
											// Widths are recorded only when the old table has
											// exactly CellCount columns; they are cleared for each
											// target, so they never carry over to the next one.
											dictionary.Clear();
											Table tableByName2 = WordOperate.GetTableByBookmarkName(textControl, documentTarget2.TargetName);
											if (tableByName2 != null)
											{
												if (tableByName2.Columns.Count == wt.CellCount)
												{
													for (int i = 1; i <= tableByName2.Columns.Count; i++)
													{
														dictionary.Add(i, (double)tableByName2.Columns[i].Width);
													}
												}
												// Same removal and break-restoring steps as in the
												// first pass, with the old table's start as the
												// insert point.
												num2 = tableByName2.Cells[1, 1].Start;
												WordOperate.SetInputPosition(textControl, num2 + 1);
												textControl.DocumentTargets.Remove(documentTarget2);
												textControl.Tables.Remove();
												textControl.Selection = new Selection(textControl.Selection.Start - 1, 1);
												if (textControl.Selection.Text == Environment.NewLine)
												{
													int start3 = textControl.Selection.Start;
													CusParagraphFormat cusParagraphFormat2 = new CusParagraphFormat();
													cusParagraphFormat2.FontName = textControl.Selection.FontName;
													cusParagraphFormat2.FontSize = textControl.Selection.FontSize;
													cusParagraphFormat2.Bold = textControl.Selection.Bold;
													cusParagraphFormat2.ParagraphFormat = WordOperate.CopyParagraphFormat(textControl.Selection.ParagraphFormat);
                                                    textControl.Selection.Text = Environment.NewLine;
													textControl.Selection = new Selection(start3, 1);
													textControl.Selection.FontName = cusParagraphFormat2.FontName;
													textControl.Selection.FontSize = cusParagraphFormat2.FontSize;
													textControl.Selection.Bold = cusParagraphFormat2.Bold;
													textControl.Selection.ParagraphFormat = cusParagraphFormat2.ParagraphFormat;
												}
											}
											else
											{
												// A bookmark without a table just gives up its
												// position and is removed.
												num2 = (int)documentTarget2.Start;
												WordOperate.SetInputPosition(textControl, num2);
												textControl.DocumentTargets.Remove(documentTarget2);
											}
											if (num2 != -1)
											{
												if (!wt.IsHideTable)
												{
													// A CellCount of 0 is treated as one column for the
													// child-title merge.
													int num3 = (wt.CellCount == 0) ? 1 : wt.CellCount;
													WordOperate.GetNextTableId(textControl);
                                                    // If the insert point sits inside an enclosing
                                                    // table, a width argument for CreateTable is derived
                                                    // from it; otherwise 0.0 is passed.
                                                    WordOperate.SetInputPosition(textControl, num2 - 1);
													double num4 = 0.0;
													Table table = textControl.Tables.GetItem();
													if (table != null)
													{
														int num5 = (from p in table.Columns.OfType<TableColumn>()
															select p.Width).Sum();
														List<TableCell> list3 = (from p in table.Cells.Cast<TableCell>()
															select p).ToList<TableCell>();
														foreach (TableCell tableCell in list3)
														{
															// The enclosing cell is the one that starts at or
															// before the cursor and ends after the selection.
															if (tableCell.Start <= textControl.Selection.Start + 1 && !(textControl.Selection.Start + textControl.Selection.Length >= tableCell.Start + tableCell.Length))
															{
																// The widths of the cells in the same column,
																// RowSpan+1 rows below that cell, are summed. With a
																// sum of 4800 and a total table width of 9600, the
																// value is 481.6*(4800-350)/9600 ≈ 223.24.
																int num6 = (from p in list3
																	where p.Row == tableCell.Row + tableCell.RowSpan + 1 && p.Column == tableCell.Column
																	select p.Width).Sum();
																num4 = 481.6 * (double)(num6 - 350) / (double)num5;
																break;
															}
														}
													}
                                                    // The table is named after the original target and
                                                    // loaded one character before num2; the lookup then
                                                    // tries num2 first and num2-1 second.
                                                    byte[] new1 = CreateTable(wt, documentTarget2.TargetName, num4);
													WordOperate.SetInputPosition(textControl, num2 - 1);
													textControl.Selection.Load(new1, BinaryStreamType.InternalUnicodeFormat);
													WordOperate.SetInputPosition(textControl, num2);
													table = textControl.Tables.GetItem();
													if (table == null)
													{
														WordOperate.SetInputPosition(textControl, num2 - 1);
														table = textControl.Tables.GetItem();
													}
													if (documentTarget2.TargetName.Length > 40 && table != null && table.Cells.Count > 0)
													{
														TableCell ce = table.Cells.GetItem(1, 1);
														int firstCellStart = ce.Start;
														int firstCellEnd = firstCellStart + ce.Length;
														DocumentTarget documentTarget3 = (from p in textControl.DocumentTargets.OfType<DocumentTarget>()
															where p.Start >= firstCellStart && p.Start <= firstCellEnd
															select p).FirstOrDefault<DocumentTarget>();
														if (documentTarget3 != null)
														{
															documentTarget3.TargetName = documentTarget2.TargetName;
														}
													}
													// Same child-title, merge, check-marker and field
													// steps as the dynamic branch, with two differences:
													// no 5000-character limit, and the field is tagged
													// with MarkName.
													bool flag = !string.IsNullOrEmpty(wt.TableChildTitle);
													if (flag)
													{
														table.Select(1, 1, 1, num3);
														table.MergeCells();
														TableRow tableRow = (from p in table.Rows.Cast<TableRow>()
															select p).FirstOrDefault<TableRow>();
														if (tableRow != null)
														{
															tableRow.CellFormat.TopBorderColor = System.Drawing.Color.White;
															tableRow.CellFormat.LeftBorderColor = System.Drawing.Color.White;
															tableRow.CellFormat.RightBorderColor = System.Drawing.Color.White;
															tableRow.CellFormat.BottomBorderColor = System.Drawing.Color.White;
														}
													}
													foreach (Row row in (from p in wt.Rows
														orderby p.RowIndex descending
														select p))
													{
														foreach (Cell cell in (from p in row.Cells
															orderby p.ColIndex descending
															select p))
														{
															if (cell.ColSpan > 0 || cell.RowSpan > 0)
															{
																int num7 = cell.RowIndex;
																if (flag)
																{
																	num7 = cell.RowIndex + 1;
																}
                                                                table.Select(num7, cell.ColIndex, num7 + cell.RowSpan, cell.ColIndex + cell.ColSpan);
                                                                table.MergeCells();
															}
															if (!string.IsNullOrEmpty(cell.OriginalValue))
															{
																if (cell.OriginalValue.Contains(Constants.WORD_CHECK) || cell.OriginalValue.Contains(Constants.WORD_UNCHECK))
																{
																	int num8 = flag ? (cell.RowIndex + 1) : cell.RowIndex;
																	if (table.Rows.Count >= num8)
                                                                    {
																		TableCell tableCell2 = table.Cells.GetItem(num8, cell.ColIndex);
																		tableCell2.Text = tableCell2.Text.Replace(Constants.WORD_CHECK, "☑").Replace(Constants.WORD_UNCHECK, "▢");
																	}
																	continue;
																}
															}
															if (!string.IsNullOrEmpty(cell.AddContentString))
															{
																TableCell tableCell3 = table.Cells.GetItem(flag ? (cell.RowIndex + 1) : cell.RowIndex, cell.ColIndex);
                                                                tableCell3.Text = " ";
																WordOperate.SetInputPosition(textControl, tableCell3.Start);
																ApplicationField applicationField = new ApplicationField(ApplicationFieldFormat.MSWord | ApplicationFieldFormat.Heiler | ApplicationFieldFormat.MSWordTXFormFields, "addContent", cell.AddContentString, new string[]
																{
																	Constants.SpecCharType,
																	"ColValue",
																	wt.MarkName
																});
                                                                applicationField.Editable = false;
																applicationField.DoubledInputPosition = true;
																textControl.ApplicationFields.Add(applicationField);
															}
														}
													}
													// Old widths are restored only when the column
													// counts match and the widths sum to within 50 of
													// 9630. For example, three columns of 3210 qualify,
													// while a total of 9000 does not.
													if (dictionary.Count > 0 && table.Columns.Count == dictionary.Count)
													{
														if (Math.Abs(dictionary.Sum((KeyValuePair<int, double> p) => p.Value) - 9630.0) < 50.0)
														{
															foreach (KeyValuePair<int, double> columnWidth in dictionary)
															{
																table.Columns[columnWidth.Key].Width = (int)columnWidth.Value;
															}
														}
													}
													// Images inside the new table, from num2 to the end
													// of the last cell, are fixed, recorded and scaled
													// as in the dynamic branch.
													if (wt.Rows.Any((Row p) => p.Cells.Any((Cell g) => g.ImagePositions != null)))
													{
														var list5 = (from p in WordOperate.GetPages(textControl).OfType<TXTextControl.Page>()
															select new { Height = p.Bounds.Height, Width = (int)p.Shift.X }).ToList();
														TableCell cell2 = table.Cells.GetItem(table.Rows.Count, table.Columns.Count);
														int num9 = cell2.Start + cell2.Length;
														foreach (TXTextControl.Image image in textControl.Images.OfType<TXTextControl.Image>())
														{
															int startInner = image.TextPosition;
															if (startInner >= num2 && startInner <= num9)
															{
																list2.Add(startInner);
																image.Moveable = false;
																image.ExportMaxResolution = 96;
																var pageSize = (from p in list5
																	where p.Height > startInner
																	select p).FirstOrDefault();
																if (pageSize != null && image.Size.Width > pageSize.Width)
																{
																	int num10 = pageSize.Width - 50;
																	int num11 = image.Size.Height * num10 / image.Size.Width;
																	image.HorizontalScaling = num10 * 100 / image.Size.Width;
																	image.VerticalScaling = num11 * 100 / image.Size.Height;
																}
															}
														}
													}
												}
												else
												{
													// A hidden table leaves only a bookmark with the
													// same name at num2-1, so a later update can still
													// find the spot; it is added only when the
													// collection allows it.
													DocumentTarget documentTarget4 = new DocumentTarget(documentTarget2.TargetName);
													textControl.Selection = new Selection(num2 - 1, 0);
													if (textControl.DocumentTargets.CanAdd)
													{
														textControl.DocumentTargets.Add(documentTarget4);
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
				// Paragraphs holding a recorded image have their line spacing capped at 100; a
				// position recorded twice is simply capped twice.
				if (list2.Count > 0)
				{
					foreach (int key in list2)
					{
						TXTextControl.Paragraph item = textControl.Paragraphs.GetItem(key);
						if (item.Format.LineSpacing > 100)
						{
							item.Format.LineSpacing = 100;
						}
					}
				}
				result = true;
			}
			catch (Exception exception)
			{
				// The exception text is logged after a fixed prefix.
				LogHelper.WriteLog("更新Word文档|" + exception);
				result = false;
			}
			return result;
		}
	}
}
