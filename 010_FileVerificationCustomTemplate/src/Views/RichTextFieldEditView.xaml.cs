/*
 * Hosts a TX Text Control editor in which template fields and tables, picked from a DevExpress
 * grid, are inserted into a rich-text template. Double-clicking a grid row either builds a merge
 * ApplicationField, after a date-type or option dialog when needed, or builds a WordDataTable from
 * a ProjectTable and writes it at a bookmark. The view model's ContainWordFieldNames list and the
 * private tableBankMarkDic track what the document holds. Delete events and UpdateControl keep
 * that list and dictionary in step with the editor. UpdateControl runs whenever the data context
 * changes, at once if the document is loaded, or else through AfterLoadDocument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FileVerification.CustomTemplate.ViewModel;
using FileVerification.IDataService;
using TXTextControl;
using FileVerification.WPFBase.CustomControls;
using FileVerification.Model;
using FileVerification.WPFBase.UserControls;
using System.Windows.Forms;
using FileVerification.Business;
using System.Drawing;
using FileVerification.WPF.ViewModelBase;
using RichTextBox = System.Windows.Controls.RichTextBox;
using FileVerification.WPFBase.Word;
using FileVerification.Common;
using FileVerification.Common.Entities;
using Common= FileVerification.Common;
using ListBox = System.Windows.Controls.ListBox;
using System.Collections;
using Clipboard = System.Windows.Clipboard;
using ToolBar = System.Windows.Controls.ToolBar;
using SystemColors = System.Drawing.SystemColors;
using HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment;
using VerticalAlignment = FileVerification.Common.WdVerticalAlignment;

namespace FileVerification.CustomTemplate.Views
{
	/// <summary>
	/// RichTextFieldEditView.xaml 的交互逻辑
	/// </summary>
	public partial class RichTextFieldEditView : WindowBase, IView.IRichTextFieldEditView
	{
		/// <summary>
		/// Load options that show application fields by display name and accept the two internal
		/// merge-field type names from TXUtil.
		/// </summary>
		private LoadSettings _loadSettings = new LoadSettings
		{
			ApplicationFieldFormat = ApplicationFieldFormat.FFDisplayName,
			ApplicationFieldTypeNames =
				new[] {TXUtil.TYPE_INTERNAL_DATABASE_MERGEFIELD, TXUtil.TYPE_INTERNAL_MAILMERGE}
		};

		/// <summary>
		/// Maps an editor Table.ID to the ProjectTable bookmark name written with that table. It is
		/// filled when a table is inserted, rebuilt by UpdateControl, and read and pruned by
		/// TextControl_TableDeleted.
		/// </summary>
		private Dictionary<int, string> tableBankMarkDic=new Dictionary<int, string>();
		/// <summary>
		/// Wires the data-context hook, hides the shared loading form once the window has rendered,
		/// and subscribes to field and table deletion on the editor.
		/// </summary>
		public RichTextFieldEditView()
		{
			InitializeComponent();
			AfterDataObjChanged = AfterDataContextChanged;
			ContentRendered += (o, e) => FileVerification.WPFBase.UserControls.SubBaseForm.HideCurrentLoadingForm();
			textControl1.AfterDeleteFieldEvent += TextControl1_AfterDeleteFieldEvent;
		    textControl1.TextControl.TableDeleted+= TextControl_TableDeleted;
		}

	    /// <summary>
	    /// Handles only tables recorded in tableBankMarkDic. It finds the ProjectTable whose
	    /// Bookmark matches the stored name and removes that table's Code from
	    /// ContainWordFieldNames. The dictionary entry is dropped only when such a ProjectTable is
	    /// found.
	    /// </summary>
	    private void TextControl_TableDeleted(object sender, TableEventArgs e)
	    {
            if (e.Table != null && tableBankMarkDic.ContainsKey(e.Table.ID))
            {
                RichTextFieldEditViewModel vm = DataContext as RichTextFieldEditViewModel;
                ProjectTable table = vm.TemplateFileInfo.TableList.FirstOrDefault(q => q.Bookmark == tableBankMarkDic[e.Table.ID]);
                if (table != null)
                {
                    if (vm.ContainWordFieldNames.Contains(table.Code))
                    {
                        vm.ContainWordFieldNames.Remove(table.Code);
                    }

                    tableBankMarkDic.Remove(e.Table.ID);
                }
            }
        }

        /// <summary>
        /// Takes the named parts OverflowGrid and MainPanelBorder from the toolbar's control
        /// template. It collapses the first and zeroes the margin of the second, and skips either
        /// one if the template lacks it.
        /// </summary>
        private void GetTemplateType_ScrollViewerLoaded(object sender, RoutedEventArgs e)
		{
			ToolBar myToolBar = sender as ToolBar;
			var overflowGrid = myToolBar.Template.FindName("OverflowGrid", myToolBar) as FrameworkElement;
			if (overflowGrid != null)
			{
				overflowGrid.Visibility = Visibility.Collapsed;
			}


			var mainPanelBorder = myToolBar.Template.FindName("MainPanelBorder", myToolBar) as FrameworkElement;
			if (mainPanelBorder != null)
			{
				mainPanelBorder.Margin = new Thickness(0);
			}
		}

		/// <summary>
		/// IsContentChanged is read before SaveFile runs, so the view model's IsNeedSave flag
		/// reflects the edits made since the last load or save.
		/// </summary>
		private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
		{
			RichTextFieldEditViewModel viewModel = DataContext as RichTextFieldEditViewModel;
			if (textControl1.IsContentChanged)
			{
				viewModel.TemplateFileInfo.IsNeedSave = true;
			}

			textControl1.SaveFile();
		}


		/// <summary>
		/// Marking the event handled stops it from bubbling, so ancestor scroll viewers do not
		/// scroll to bring the editor into view.
		/// </summary>
		private void TextControl_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
		{
			e.Handled = true;
		}
		/// <summary>
		/// 保存
		/// </summary>
		public void SaveDocument()
		{
			textControl1.SaveFile();
		}
		/// <summary>
		/// 富文本是否修改
		/// </summary>
		/// <returns></returns>
		public bool IsWordContentChanged()
		{
			return textControl1.IsContentChanged;
		}

		/// <summary>
		/// 拖入Word
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TvFieldAndTable_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
		{
			// The try/finally resets IsUpdateBehind on every exit path, including the many early
			// returns when a dialog is cancelled or an insert fails.
			try
			{
				textControl1.IsUpdateBehind = true;
				ValidateInfo rowInfo = gcFieldAndTable.CurrentItem as ValidateInfo;
				if (rowInfo == null)
				{
					return;
				}

				// Only Edit rows (single fields) and Personality rows (tables) are handled; a row
				// of any other template type does nothing.
				if ((rowInfo.TemplateType == TemplateType.Edit || rowInfo.TemplateType == TemplateType.Personality))
				{
					if (rowInfo.TemplateType == TemplateType.Edit)
					{
						// When the editor refuses new text fields, the user is warned and nothing
						// is inserted.
						if (!textControl1.TextControl.TextFields.CanAdd)
						{
							MessageBoxX.Warning(FileVerification.Common.Entities.Constants.MSG_TemplateSaveReplace);
							return;
						}

						RichTextFieldEditViewModel vm = DataContext as RichTextFieldEditViewModel;

						// The field kind defaults to APPLICATIONKEY. The switch below replaces it
						// according to rowInfo.Type, and may collect a date type or an option
						// selection.
						string fieldName = FormatHelper.APPLICATIONKEY;
						string dataTypeName = string.Empty;
						bool isAllSelected = false;
						string selectedStr = string.Empty;

						IList<OptionInfo> optionInfos = new List<OptionInfo>();
						switch (rowInfo.Type)
						{
							// Date and datetime fields ask for a date type. Cancelling the dialog
							// aborts the whole insert, and the chosen type later becomes part of
							// the field's second parameter.
							case FormatHelper.FORM_DATE_TYPE:
							case FormatHelper.FORM_DATETIME_TYPE:
								fieldName = FormatHelper.APPLICATIONDATE;
								DateTypeSelectViewModel selectVm = ViewModelExtensions.GetVM<DateTypeSelectViewModel>();
								if (vm.WindowManager.ShowDialog(selectVm) == true)
								{
									dataTypeName = selectVm.DateType;
								}
								else
								{
									return;
								}

								break;
							// File and image rows change only the field kind; they need no dialog.
							case FormatHelper.FORM_FILE_TYPE:
							case FormatHelper.FORM_IMAGE_TYPE:
								fieldName = FormatHelper.APPLICATIONFILE;
								break;
							// Plain checkbox rows take their options from the first SelectList
							// entry of checkbox type. The dialog returns either select-all or a
							// single chosen option string.
							case FormatHelper.FORM_CHECKBOX_TYPE:
								fieldName = FormatHelper.APPLICATIONSELECT;
								OptionSelectViewModel selectVm1 = ViewModelExtensions.GetVM<OptionSelectViewModel>();
								optionInfos = vm.SelectList.Where(x => x.Type == FormatHelper.FORM_CHECKBOX_TYPE).Select(x => x.OptionList)
									.FirstOrDefault();
								selectVm1.Init(optionInfos);
								if (vm.WindowManager.ShowDialog(selectVm1) == true)
								{
									isAllSelected = selectVm1.IsSelectAll;
									selectedStr = selectVm1.OptionTypeComboxContent;
								}
								else
								{
									return;
								}

								break;
							// Other rows become select fields when CheckBoxType is non-empty or
							// IsCheckBox is exactly "true". Their options come from the SelectList
							// entry linked to this row's Id. Any other row stays a key field.
							default:
								if (!string.IsNullOrEmpty(rowInfo.CheckBoxType))
								{
									fieldName = FormatHelper.APPLICATIONSELECT;
									OptionSelectViewModel selectVm2 = ViewModelExtensions.GetVM<OptionSelectViewModel>();
									optionInfos = vm.SelectList.Where(x => x.LinkId == rowInfo.Id).Select(x => x.OptionList)
										.FirstOrDefault();
									selectVm2.Init(optionInfos);
									if (vm.WindowManager.ShowDialog(selectVm2) == true)
									{
										isAllSelected = selectVm2.IsSelectAll;
										selectedStr = selectVm2.OptionTypeComboxContent;
									}
									else
									{
										return;
									}
								}
								else if (rowInfo.IsCheckBox == "true")
								{
									fieldName = FormatHelper.APPLICATIONSELECT;
									OptionSelectViewModel selectVm2 = ViewModelExtensions.GetVM<OptionSelectViewModel>();
									optionInfos = vm.SelectList.Where(x => x.LinkId == rowInfo.Id).Select(x => x.OptionList)
										.FirstOrDefault();
									selectVm2.Init(optionInfos);
									if (vm.WindowManager.ShowDialog(selectVm2) == true)
									{
										isAllSelected = selectVm2.IsSelectAll;
										selectedStr = selectVm2.OptionTypeComboxContent;
									}
									else
									{
										return;
									}
								}
								else
								{
									fieldName = FormatHelper.APPLICATIONKEY;
								}

								break;
						}

						//Word插入选择域
						if (isAllSelected)
						{
							// With select-all, one field is inserted for each option, and each
							// carries WordFieldName plus the separator plus that option's value.
							// Two options therefore give two consecutive fields, each followed by
							// its option text.
							foreach (OptionInfo option in optionInfos)
							{
								textControl1.TextControl.Focus();
								textControl1.TextControl.InputPosition = new InputPosition(textControl1.TextControl.Selection.Start);
								ApplicationField applicationField = new ApplicationField(ApplicationFieldFormat.FFDisplayName,
									TXUtil.TYPE_INTERNAL_DATABASE_MERGEFIELD, FormatHelper.FULLAPPLICATIONAFFIELDNAME + rowInfo.Name + ".", new string[]
									{
										fieldName, rowInfo.WordFieldName + FormatHelper.CHANGSEPRATORSTR + option.Value
									});
								applicationField.Editable = false;
								applicationField.Name = rowInfo.Id;
								applicationField.DoubledInputPosition = true;
								// A failed Add stops the loop, and any fields already inserted for
								// earlier options stay in the document.
								if (!textControl1.TextControl.TextFields.Add(applicationField))
								{
									MessageBoxX.Warning(FileVerification.Common.Entities.Constants.MSG_TemplateSaveReplace);
									return;
								}
								else
								{
									// The range from one character before the field over its
									// length is coloured blue. For select fields that range gets
									// the unchecked mark in Segoe UI Symbol, and the option text
									// is then typed after the field in the normal window-text
									// colour.
									textControl1.TextControl.Select(applicationField.Start - 1, applicationField.Length);
									textControl1.TextControl.Selection.ForeColor = Color.Blue;
									if (fieldName == FormatHelper.APPLICATIONSELECT)
									{
										textControl1.TextControl.Selection.FontName = "Segoe UI Symbol";
										textControl1.TextControl.Selection.Text = FileVerification.Common.Entities.Constants.WORD_UNCHECK;
										textControl1.TextControl.InputPosition = new InputPosition(applicationField.Start + applicationField.Length);
										textControl1.TextControl.Selection.Text = option.Value;
										textControl1.TextControl.Selection.ForeColor = SystemColors.WindowText;
									}
									else
									{
										textControl1.TextControl.Selection.FontName = "宋体";
									}
								}
							}
						}
						else
						{
							// A single chosen option gives one field. Its label text is written at
							// Start + Length - 1 after the text colour is reset.
							if (!string.IsNullOrEmpty(selectedStr))
							{
								textControl1.TextControl.Focus();
								textControl1.TextControl.InputPosition = new InputPosition(textControl1.TextControl.Selection.Start);

								ApplicationField applicationField = new ApplicationField(ApplicationFieldFormat.FFDisplayName,
									TXUtil.TYPE_INTERNAL_DATABASE_MERGEFIELD, FormatHelper.FULLAPPLICATIONAFFIELDNAME + rowInfo.Name + ".", new string[]
									{
										fieldName, rowInfo.WordFieldName + FormatHelper.CHANGSEPRATORSTR + selectedStr
									});
								applicationField.Editable = false;
								applicationField.Name = rowInfo.Id;
								applicationField.DoubledInputPosition = true;
								if (!textControl1.TextControl.TextFields.Add(applicationField))
								{
									MessageBoxX.Warning(FileVerification.Common.Entities.Constants.MSG_TemplateSaveReplace);
									return;
								}
								else
								{
									textControl1.TextControl.Select(applicationField.Start - 1,
										applicationField.Length);
									textControl1.TextControl.Selection.ForeColor = Color.Blue;

									if (fieldName == FormatHelper.APPLICATIONSELECT)
									{
										textControl1.TextControl.Selection.FontName = "Segoe UI Symbol";
										textControl1.TextControl.Selection.Text = FileVerification.Common.Entities.Constants.WORD_UNCHECK;
										textControl1.TextControl.InputPosition =
											new InputPosition(applicationField.Start + applicationField.Length - 1);
										textControl1.TextControl.Selection.ForeColor = SystemColors.WindowText;
										textControl1.TextControl.Selection.Text = selectedStr;
									}
									else
									{
										textControl1.TextControl.Selection.FontName = "宋体";
									}
								}
							}
							else
							{
								// No option selection: the second parameter is WordFieldName
								// alone, or WordFieldName, separator, date type and "_date" when a
								// date type was chosen. Range types append their type name as a
								// third parameter.
								textControl1.TextControl.Focus();
								textControl1.TextControl.InputPosition = new InputPosition(textControl1.TextControl.Selection.Start);
								List<string> parameters = new List<string>
								{
									fieldName,
									string.IsNullOrEmpty(dataTypeName)
										? rowInfo.WordFieldName
										: rowInfo.WordFieldName + FormatHelper.CHANGSEPRATORSTR +
										  dataTypeName + "_date"
								};

								if (rowInfo.Type == FormatHelper.FORM_DATETIMERANGE_TYPE)
								{
									parameters.Add(FormatHelper.FORM_DATETIMERANGE_TYPE);
								}
								else if (rowInfo.Type == FormatHelper.FORM_DATERANGE_TYPE)
								{
									parameters.Add(FormatHelper.FORM_DATERANGE_TYPE);
								}

								// For date ranges, content on the current line is first pushed
								// onto a new line and the formatting is reset. A non-deletable
								// "_date_start" bookmark is then placed, and the field goes on its
								// own line before a "_date_end" bookmark.
								// TextControl1_AfterDeleteFieldEvent later removes everything
								// between these two bookmarks.
								if (rowInfo.Type == FormatHelper.FORM_DATERANGE_TYPE)
								{
									Line line = textControl1.GetCurrentLine();
									if (line != null && !string.IsNullOrEmpty(line.Text))
									{
										textControl1.TextControl.Selection.Text = "\r\n";
										textControl1.TextControl.InputFormat.TextColor = SystemColors.WindowText;
										textControl1.TextControl.InputFormat.Underline = false;
										textControl1.TextControl.Selection.FontSize = 210;
										textControl1.TextControl.Selection.Bold = false;
										textControl1.TextControl.Selection.ParagraphFormat.Alignment =
											TXTextControl.HorizontalAlignment.Left;
									}

									DocumentTarget operTarget = new DocumentTarget(rowInfo.WordFieldName + "_date_start");
									operTarget.Deleteable = false;
									textControl1.TextControl.DocumentTargets.Add(operTarget);

									textControl1.TextControl.Selection.Text = "\r\n";
								}

								ApplicationField applicationField = new ApplicationField(ApplicationFieldFormat.FFDisplayName,
									TXUtil.TYPE_INTERNAL_DATABASE_MERGEFIELD, FormatHelper.FULLAPPLICATIONAFFIELDNAME + rowInfo.Name + ".",
									parameters.ToArray());
								applicationField.Editable = false;
								applicationField.Name = rowInfo.Id;
								applicationField.DoubledInputPosition = true;
								if (!textControl1.TextControl.TextFields.Add(applicationField))
								{
									MessageBoxX.Warning(FileVerification.Common.Entities.Constants.MSG_TemplateSaveReplace);
									return;
								}

								if (rowInfo.Type == FormatHelper.FORM_DATERANGE_TYPE)
								{
									textControl1.TextControl.Selection.Text = "\r\n";
									DocumentTarget operTarget = new DocumentTarget(rowInfo.WordFieldName + "_date_end");
									operTarget.Deleteable = false;
									textControl1.TextControl.DocumentTargets.Add(operTarget);
								}

								// The field is coloured and given its font. The caret is then
								// placed at Start + Length - 1, and the input colour is reset so
								// that text typed afterwards is not blue.
								textControl1.TextControl.Select(applicationField.Start - 1, applicationField.Length);
								textControl1.TextControl.Selection.ForeColor = Color.Blue;
								if (fieldName == FormatHelper.APPLICATIONSELECT)
								{
									textControl1.TextControl.Selection.FontName = "Segoe UI Symbol";
									textControl1.TextControl.Selection.Text = FileVerification.Common.Entities.Constants.WORD_UNCHECK;
									textControl1.TextControl.InputPosition =
										new InputPosition(applicationField.Start + applicationField.Length);
								}
								else
								{
									textControl1.TextControl.Selection.FontName = "宋体";
								}

								textControl1.TextControl.InputPosition =
									new InputPosition(applicationField.Start + applicationField.Length - 1);
								textControl1.TextControl.Focus();
								textControl1.TextControl.InputFormat.TextColor = SystemColors.WindowText;
							}
						}

						// Each WordFieldName is recorded once, whichever branch above inserted it.
						RichTextFieldEditViewModel richVm = DataContext as RichTextFieldEditViewModel;
						if (!richVm.ContainWordFieldNames.Contains(rowInfo.WordFieldName))
						{
							richVm.ContainWordFieldNames.Add(rowInfo.WordFieldName);
						}
					}
					else
					{
						// Table branch: the selection is collapsed to its start so the table is
						// inserted at the caret rather than over selected text.
						textControl1.TextControl.Focus();
						textControl1.TextControl.InputPosition = new InputPosition(textControl1.TextControl.Selection.Start);
						textControl1.TextControl.Selection.Length = 0;
						if (!textControl1.TextControl.Tables.CanAdd)
						{
							MessageBoxX.Warning(FileVerification.Common.Entities.Constants.MSG_TemplateSaveAppendError);
							return;
						}

						Line line = textControl1.GetCurrentLine();
						if (line != null && !string.IsNullOrEmpty(line.Text))
						{
							textControl1.TextControl.Selection.Text = Environment.NewLine;
							//强制换行，避免在有内容的行插入
							textControl1.TextControl.InputFormat.TextColor = SystemColors.WindowText;
							textControl1.TextControl.InputFormat.Underline = false;
							textControl1.TextControl.Selection.FontSize = 210;
							textControl1.TextControl.Selection.Bold = false;
							textControl1.TextControl.Selection.ParagraphFormat.Alignment =
								TXTextControl.HorizontalAlignment.Left;
						}

						// The ProjectTable is matched by Code. If none matches, no table or
						// bookmark is written, but the code is still added to
						// ContainWordFieldNames below.
						RichTextFieldEditViewModel vm = DataContext as RichTextFieldEditViewModel;

						ProjectTable projectTable = vm.TemplateFileInfo.TableList.FirstOrDefault(q => q.Code == rowInfo.Code);

						if (projectTable != null)
						{
							// The bookmark named after the ProjectTable is placed at the insertion
							// point. UpdateTable then fills the table from the WordDataTable,
							// whose MarkName is that same bookmark.
							DocumentTarget operTarget = new DocumentTarget(projectTable.Bookmark);
							textControl1.TextControl.DocumentTargets.Add(operTarget);
							WordDataTable wordTableObject = ExecuteInsertTable(projectTable);
							WordOperate.UpdateTable((IFormattedText) textControl1.TextControl,
								new List<WordDataTable>() { wordTableObject });
						}

						if (!vm.ContainWordFieldNames.Contains(rowInfo.Code))
						{
							vm.ContainWordFieldNames.Add(rowInfo.Code);
						}

						int tableId = WordOperate.GetNextTableId((IFormattedText) textControl1.TextControl) - 1; //上面插入表格时已新增，这里需要减1
						// The ID-to-bookmark pair recorded here is what lets
						// TextControl_TableDeleted find this table's code when the user deletes
						// the table.
						if (projectTable != null && !tableBankMarkDic.ContainsKey(tableId))
						{
							tableBankMarkDic.Add(tableId, projectTable.Bookmark);
						}
					}
				}
			}
			finally
			{
				textControl1.IsUpdateBehind = false;
			}
		}

		/// <summary>
		/// 插入表格
		/// </summary>
		/// <param name="projectTable"></param>
		/// <returns></returns>
		private WordDataTable ExecuteInsertTable(ProjectTable projectTable)
		{
			// Builds a header row from TabColumns and then one row per TabRows entry, with row and
			// column indexes starting at 1. A column width that Helper.ToInt turns into 0 becomes
			// 100, so widths "0" and "80" give cells 100 and 80 wide.
			WordDataTable wordDataTable = new WordDataTable();
			wordDataTable.MarkName = projectTable.Bookmark;
			wordDataTable.TableName = projectTable.Name;
			Row row = new Row();
			Cell cell = new Cell();
			int columnIndex = 1;
			int rowIndex = 1;
			wordDataTable.CellCount = projectTable.TabColumns.Count;
			//添加列头特性栏列表
			Dictionary<string, float> widthDic = new Dictionary<string, float>();
			Dictionary<string, string> textAlignment = new Dictionary<string, string>();
			foreach (var columnData in projectTable.TabColumns)
			{
				cell = new Cell();
				cell.RowIndex = rowIndex;
				cell.ColIndex = columnIndex;
				cell.OriginalValue = columnData.Name;
				cell.Style.HorizontalAlignment =
					WdHorizontalAlignment.wdAlignHorizontalCenter;
				cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
				int width =
					FileVerification.Common.Helper.ToInt(columnData.Width);
				if (width == 0)
				{
					width = 100;
				}

				cell.Style.Width = width;
				// Both lookups are keyed by column Id, and Dictionary.Add throws if two columns
				// share an Id.
				widthDic.Add(columnData.Id, width);
				textAlignment.Add(columnData.Id, columnData.WordHorizontalAlignment);
				row.Cells.Add(cell);
				columnIndex++;
			}

			wordDataTable.Rows.Add(row);
			rowIndex++;
			//添加单元格数据列表
			if (projectTable.TabRows != null && projectTable.TabRows.Count > 0)
			{
				// Cells follow the order of each row's own entries. An entry whose Id matches no
				// column is skipped without advancing columnIndex, so later cells shift left.
				foreach (ProjectSpecializedRowInfo rowSpecializedData in projectTable.TabRows)
				{
					columnIndex = 1;

					row = new Row();

					foreach (var cellInfo in rowSpecializedData.TabRows)
					{
						ProjectSpecializedInfo columnData =
							projectTable.TabColumns.FirstOrDefault(v => v.Id == cellInfo.Value.Id);
						if (columnData == null)
						{
							continue;
						}

						cell = new Cell();
						cell.RowIndex = rowIndex;
						cell.ColIndex = columnIndex;
						cell.Style.Width = widthDic[cellInfo.Value.Id];
						cell.OriginalValue = cellInfo.Value.Value;

						// Checkbox cells show 是 when the value is "true" in any case or equals
						// FORM_CHECKED_TEXT. A null or any other value shows 否.
						if (columnData.Type == FormatHelper.FORM_CHECKBOX_TYPE)
						{
							if (cellInfo.Value.Value != null)
							{
								if (cellInfo.Value.Value.ToLower() == "true" ||
								    cellInfo.Value.Value == FormatHelper.FORM_CHECKED_TEXT)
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
								cell.OriginalValue = YesOrNo.否.ToString();
							}
						}
						else
						{
							// Date, datetime and time cells are reformatted only when
							// DateTime.TryParse succeeds. Empty or unparseable values pass through
							// unchanged, and the column type is lower-cased before it is compared.
							if (columnData.Type.ToLower() == FormatHelper.FORM_DATETIME_TYPE &&
							    !string.IsNullOrEmpty(cellInfo.Value.Value) &&
							    DateTime.TryParse(cellInfo.Value.Value, out DateTime dt))
							{
								cell.OriginalValue = dt.ToString("yyyy-MM-dd HH:mm:ss");
							}
							else if (columnData.Type.ToLower() == FormatHelper.FORM_DATE_TYPE &&
							         !string.IsNullOrEmpty(cellInfo.Value.Value) &&
							         DateTime.TryParse(cellInfo.Value.Value, out DateTime date))
							{
								cell.OriginalValue = date.ToString("yyyy-MM-dd");
							}
							else if (columnData.Type.ToLower() == FormatHelper.FORM_TIME_TYPE &&
							         !string.IsNullOrEmpty(cellInfo.Value.Value) &&
							         DateTime.TryParse(cellInfo.Value.Value, out DateTime time))
							{
								cell.OriginalValue = time.ToString("HH:mm:ss");
							}
							else
							{
								cell.OriginalValue = cellInfo.Value.Value;
							}
						}

						// Identity columns are always centred. Other columns map "Left", "Center"
						// or "Right" from the column setting, and any other value falls back to
						// centre.
						if (columnData.Identity)
						{
							cell.Style.HorizontalAlignment =
								WdHorizontalAlignment.wdAlignHorizontalCenter;
						}
						else
						{
							switch (textAlignment[columnData.Id])
							{
								case "Left":
									cell.Style.HorizontalAlignment =
										WdHorizontalAlignment.wdAlignHorizontalLeft;
									break;
								case "Center":
									cell.Style.HorizontalAlignment =
										WdHorizontalAlignment.wdAlignHorizontalCenter;
									break;
								case "Right":
									cell.Style.HorizontalAlignment =
										WdHorizontalAlignment.wdAlignHorizontalRight;
									break;
								default:
									cell.Style.HorizontalAlignment =
										WdHorizontalAlignment.wdAlignHorizontalCenter;
									break;
							}
						}
						cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

						row.Cells.Add(cell);
						columnIndex++;
					}

					wordDataTable.Rows.Add(row);
					rowIndex++;
				}
			}

			return wordDataTable;
		}

		/// <summary>
		/// 控制文本域删除
		/// </summary>
		/// <param name="wordFeildName"></param>
		private void TextControl1_AfterDeleteFieldEvent(string wordFeildName)
		{
			// Removes the deleted field's name from ContainWordFieldNames. For rich-text fields
			// that have both "_date_start" and "_date_end" bookmarks, it selects from one
			// character before the start bookmark through two characters past the distance between
			// them, then strips special objects and clears the text. With bookmarks at 10 and 20,
			// the selection starts at 9 and is 12 long.
			RichTextFieldEditViewModel viewModel = DataContext as RichTextFieldEditViewModel;
			if (viewModel.ContainWordFieldNames.Contains(wordFeildName))
			{
				viewModel.ContainWordFieldNames.Remove(wordFeildName);
			}

			var validatorRule =
				viewModel.TemplateFileInfo.FieldList.FirstOrDefault(x => x.WordFieldName == wordFeildName);
			if (validatorRule != null && validatorRule.Type == Constants.RichTextFieldType) //复合标签类型无特性栏,特殊处理()
			{
				List<DocumentTarget> lstBookMarkCollection = textControl1.TextControl.DocumentTargets.OfType<DocumentTarget>().ToList();
				DocumentTarget firstBookmark =
					lstBookMarkCollection.FirstOrDefault(x => x.TargetName == wordFeildName + "_date_start");
				DocumentTarget secondBookmark =
					lstBookMarkCollection.FirstOrDefault(x => x.TargetName == wordFeildName + "_date_end");
				if (firstBookmark != null && secondBookmark != null)
				{
					WordOperate.SetSelection((IFormattedText) textControl1.TextControl, firstBookmark.Start - 1,
						secondBookmark.Start - firstBookmark.Start + 2);
					WordOperate.RemoveSpecialObjectInSelection((IFormattedText) textControl1.TextControl);
					textControl1.TextControl.Selection.Text = "";
					textControl1.TextControl.Selection.Length = 0;
				}
			}
		}

		/// <summary>
		/// When the view model has no TemplateFileInfo, nothing is refreshed. Otherwise
		/// UpdateControl runs now, or is stored as the editor's after-load callback when the
		/// document is not yet loaded.
		/// </summary>
		private void AfterDataContextChanged()
		{
			RichTextFieldEditViewModel vm = DataContext as RichTextFieldEditViewModel;
			if (vm.TemplateFileInfo == null)
			{
				return;
			}

			if (textControl1.IsDocumentLoaded)
			{
				UpdateControl();
			}
			else
			{
				textControl1.AfterLoadDocument = UpdateControl;
			}

		}

		private void UpdateControl()
		{
			RichTextFieldEditViewModel vm = DataContext as RichTextFieldEditViewModel;

			//获取文档现有表格对应的特性栏集合
			vm.ContainWordFieldNames.Clear();
			// Only fields with at least two parameters count. The code is taken from the second
			// parameter through GetSourceFieldCode, and Distinct keeps each code once.
			vm.ContainWordFieldNames.AddRange(textControl1.AllFieldList.Where(x => x.Parameters.Length >= 2).Select(x=> FormatHelper.GetSourceFieldCode(x.Parameters[1])).Distinct());
			//获取文档现有表格对应的标签集合
			tableBankMarkDic.Clear();
			// Only tables with a positive ID are scanned. A bookmark whose start falls within the
			// first cell, from its Start to Start + Length inclusive, and whose name matches a
			// ProjectTable bookmark, links that table. With a cell at 50 of length 3, bookmarks at
			// 50 through 53 qualify, and the first match is kept.
			foreach (Table table in textControl1.TextControl.Tables.OfType<Table>().Where(x=>x.ID>0))
			{
				if (table.Cells != null && table.Cells.Count > 0)
				{
					int firstCellStart = table.Cells.GetItem(1, 1).Start;
					int firstCellEnd = table.Cells.GetItem(1, 1).Start + table.Cells.GetItem(1, 1).Length;
					foreach (var bookmark in textControl1.TextControl.DocumentTargets.OfType<DocumentTarget>().Where(x=>x.Start>=firstCellStart&&x.Start<=firstCellEnd).ToList())
					{
						if (vm.TemplateFileInfo.TableList.FirstOrDefault(x => x.Bookmark == bookmark.TargetName)!=null)
						{
							if (!tableBankMarkDic.ContainsKey(table.ID))
							{
								tableBankMarkDic.Add(table.ID, bookmark.TargetName);
							}
						}
					}
				}
			}
		}
	}
}
