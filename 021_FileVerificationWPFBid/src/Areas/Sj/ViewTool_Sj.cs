/*
 * Builds the editable grid for the project table named "试验表", with a header row and one row of
 * text boxes per table row. CreateCustTable hands the view model's table list to
 * CreateSjTbSjfbjTablee, which reads the "BJFS" project number to decide whether the "专业工程" column
 * appears and which mode radio button starts checked. Each row ends with a cell of image buttons
 * made by CreateButton. Those buttons, like the radio buttons, call a named method on the grid's
 * DataContext through Caliburn.Micro, passing the table or row identifiers.
 */
using System.Windows.Controls;
using System.Windows.Media;
using FileVerification.Business;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPFBase.Core;
using FileVerification.Common;
using System;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using FileVerification.Business.Interface;
using System.Windows.Media.Imaging;
using FileVerification.WPF.Bid.Common;
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPF.Bid;
using FileVerification.WPFBase.UserControls;
using System.Xml.Linq;

namespace FileVerification.WPF.Bid.Areas.Sj
{
	/// <summary>
	/// View tool returned by ViewTool.CreateViewTool for the Sj template types; it draws the custom
	/// table into a caller-supplied Grid.
	/// </summary>
	public class ViewTool_Sj : FileVerification.WPF.Bid.Areas.ViewTool
	{
		/// <summary>
		/// Shared static brush used for the right and bottom borders of the mode cell and of every
		/// row's action cell.
		/// </summary>
		public static Brush TabBorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#81b1e1"));
		/// <summary>
		/// Ignores detailEvaElement and rebuilds the grid from the view model's ProjectTableList.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void CreateCustTable(CustTableViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjEditInfo, Grid grid)
		{
			CreateSjTbSjfbjTablee(grid, prjEditInfo, detailVm.ProjectTableList);
		}

		/// <summary>
		/// Clears the grid and rebuilds it: row 0 holds the headers and the mode selector, and rows
		/// 1..N hold the N table rows. For 3 table rows the grid gets 4 rows, and the action cell
		/// of row 3 carries the add button.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CreateSjTbSjfbjTablee(Grid gridTb, ProjectEditInfo prjEditInfo, IList<ProjectTable> tables)
		{
			// BeginInit batches the many child and definition changes until EndInit at the end.
			gridTb.BeginInit();
			gridTb.Children.Clear();
			gridTb.RowDefinitions.Clear();
			gridTb.ColumnDefinitions.Clear();
			ProjectTable projectTable = tables.FirstOrDefault((ProjectTable p) => p.Name == "试验表");
			// With no "试验表" table the grid is left cleared and empty.
			if (projectTable == null)
			{
				return;
			}
			// num is the next column position (one-based while building headers); num2 is the
			// current grid row, starting under the header row.
			int num = 1;
			int num2 = 1;
			int count = projectTable.TabRows.Count;
			TableHelper.InitRows(1, 70.0, gridTb);
			TableHelper.InitRows(num2 - 1 + count, gridTb);
			// First value whose WordFieldName is "BJFS", or null if none; null counts as not "LC".
			string text = (from x in prjEditInfo.AllProjectNumberList.Where((ProjectNumberInfo x) => x.WordFieldName == "BJFS")
				select x.Value).FirstOrDefault();
			// flag is true in every mode except "LC", and then the "专业工程" column is dropped from
			// both the header and the data cells.
			bool flag = text != "LC";
			// Names of the columns that get a cell in each data row; columns not listed get no
			// text box.
			List<string> list = new List<string>();
			list.Add("试验名称");
			list.Add("试验项目");
			list.Add("试验地点");
			list.Add("试验日期");
			if (!flag)
			{
				list.Add("专业工程");
			}
			list.Add("试验类型");
			list.Add("是否检测");
			foreach (ProjectSpecializedInfo tabColumn in projectTable.TabColumns)
			{
				if (flag && tabColumn.Name == "专业工程")
				{
					continue;
				}
				// An empty Width gives an auto-sized column; otherwise the column is Width plus 15
				// pixels, e.g. "100" becomes 115.
				if (string.IsNullOrEmpty(tabColumn.Width))
				{
					TableHelper.InitColumns(1, 50.0, gridTb, GridUnitType.Auto);
				}
				else
				{
					TableHelper.InitColumns(1, Convert.ToDouble(tabColumn.Width) + 15.0, gridTb, GridUnitType.Pixel);
				}
				gridTb.Children.Add(TableHelper.CreateTextBlock(tabColumn.Name, 0, num - 1, 1.0, 1.0, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
				num++;
			}
			// After the header loop, column num-1 is the extra action column, and its header cell
			// holds the mode radio buttons.
			System.Windows.Controls.Border border = new System.Windows.Controls.Border();
			border.BorderBrush = TabBorderBrush;
			border.BorderThickness = new Thickness(0.0, 0.0, 1.0, 1.0);
			border.Padding = new Thickness(5.0);
			border.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#e4edf7"));
			StackPanel stackPanel = new StackPanel();
			RadioButton radioButton = new RadioButton();
			radioButton.Content = "试验表";
			radioButton.IsChecked = text == "LC";
			// The IsLoaded test keeps a Checked event raised before the button is loaded from
			// calling CommandChange; once loaded, a user's choice passes the mode code to the
			// DataContext.
			radioButton.Checked += delegate(object o, RoutedEventArgs e)
			{
				if ((o as RadioButton).IsLoaded)
				{
					Caliburn.Micro.Action.Invoke(gridTb.DataContext, "CommandChange", null, null, null, new object[] { "LC" });
				}
			};
			stackPanel.Children.Add(radioButton);
			radioButton = new RadioButton();
			radioButton.Content = "基础SJFBJ";
			radioButton.IsChecked = text == "JCSJ";
			radioButton.Checked += delegate(object o, RoutedEventArgs e)
			{
				if ((o as RadioButton).IsLoaded)
				{
					Caliburn.Micro.Action.Invoke(gridTb.DataContext, "CommandChange", null, null, null, new object[] { "JCSJ" });
				}
			};
			stackPanel.Children.Add(radioButton);
			radioButton = new RadioButton();
			radioButton.Content = "钢筋SJFBJ";
			radioButton.IsChecked = text == "GJSJ";
			radioButton.Checked += delegate(object o, RoutedEventArgs e)
			{
				if ((o as RadioButton).IsLoaded)
				{
					Caliburn.Micro.Action.Invoke(gridTb.DataContext, "CommandChange", null, null, null, new object[] { "GJSJ" });
				}
			};
			stackPanel.Children.Add(radioButton);
			border.Child = stackPanel;
			TableHelper.InitColumns(1, 200.0, gridTb, GridUnitType.Pixel);
			Grid.SetRow(border, 0);
			Grid.SetRowSpan(border, 1);
			Grid.SetColumn(border, num - 1);
			Grid.SetColumnSpan(border, 1);
			gridTb.Children.Add(border);
			// num3 is the running sequence number shown in Identity columns across all rows.
			int num3 = 1;
			foreach (ProjectSpecializedRowInfo tabRow in projectTable.TabRows)
			{
				// Data columns are indexed from 0 here, unlike the header pass.
				num = 0;
				int num4 = 0;
				string inputValid = string.Empty;
				int num5 = 1;
				foreach (ProjectSpecializedInfo tabColumn2 in projectTable.TabColumns)
				{
					if (!list.Contains(tabColumn2.Name))
					{
						continue;
					}
					// The column's validation entry supplies the input rule and maximum length for
					// its text box.
					ValidateInfo validateInfo = prjEditInfo.ValidateList.FirstOrDefault((ValidateInfo a) => a.Id == tabColumn2.Id);
					inputValid = validateInfo.InputValid;
					num4 = validateInfo.MaxLength.ToInt();
					// num5 stays 1, so Identity columns always get a sequence-number text block,
					// and every cell spans a single column.
					if (tabColumn2.Identity && num5 > 0)
					{
						gridTb.Children.Add(TableHelper.CreateTextBlock(num3.ToString(), num2, num, 1.0, 1.0, HorizontalAlignment.Center, num5));
						num3++;
					}
					int columnSize = num5;
					if (tabColumn2.Name != "试验项目")
					{
						columnSize = 1;
					}
					if (columnSize > 0)
					{
						// The row's cell for this column is looked up by column Id and bound
						// through its "Name" property.
						ProjectSpecializedInfo content = tabRow.TabRows[tabColumn2.Id];
						gridTb.Children.Add(TableHelper.CreateTextBox(content, "Name", num2, num, num4, inputValid, 1.0, 1.0, columnSize, 1, true, null, Convert.ToDouble(tabColumn2.Width.ToDecimal()), true));
					}
					num++;
				}
				System.Windows.Controls.Border border2 = new System.Windows.Controls.Border();
				border2.BorderBrush = TabBorderBrush;
				border2.BorderThickness = new Thickness(0.0, 0.0, 1.0, 1.0);
				StackPanel stackPanel2 = new StackPanel();
				// Add only receives the table Id, while delete and move receive a JSON object
				// holding tableId and rowId.
				Button button = CreateButton("添加", 40.0, "CommandAdd", projectTable.Id, HorizontalAlignment.Center);
				button.Margin = new Thickness(0.0, 0.0, 10.0, 0.0);
				// The add button is placed only in the last row's action cell.
				if (num2 == projectTable.TabRows.Count)
				{
					stackPanel2.Children.Add(button);
				}
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary.Add("tableId", projectTable.Id);
				dictionary.Add("rowId", tabRow.RowId);
				button = CreateButton("删除", 40.0, "CommandDel", JsonHelper.Serialize(dictionary), HorizontalAlignment.Center);
				stackPanel2.Children.Add(button);
				if (projectTable.IsCanUpAndDown)
				{
					Button button2 = CreateButton("上移", 40.0, "CommandUp", JsonHelper.Serialize(dictionary), HorizontalAlignment.Center);
					// Up is disabled on the first row and down on the last, so a 3-row table
					// disables up on row 1 and down on row 3.
					button2.IsEnabled = num2 > 1;
					stackPanel2.Children.Add(button2);
					Button button3 = CreateButton("下移", 40.0, "CommandDwon", JsonHelper.Serialize(dictionary), HorizontalAlignment.Center);
					button3.IsEnabled = num2 < projectTable.TabRows.Count;
					stackPanel2.Children.Add(button3);
				}
				stackPanel2.Orientation = System.Windows.Controls.Orientation.Horizontal;
				stackPanel2.HorizontalAlignment = HorizontalAlignment.Center;
				stackPanel2.VerticalAlignment = VerticalAlignment.Center;
				border2.Child = stackPanel2;
				Grid.SetRow(border2, num2);
				Grid.SetRowSpan(border2, 1);
				Grid.SetColumn(border2, num);
				Grid.SetColumnSpan(border2, 1);
				gridTb.Children.Add(border2);
				num2++;
			}
			// UpdateLayout forces a layout pass so the rebuilt grid is measured right away.
			gridTb.EndInit();
			gridTb.UpdateLayout();
		}

		/// <summary>
		/// Makes an image button whose click calls the method named rc on the button's DataContext.
		/// CommandParameter holds rc first, then commandParameter when that is not null. For
		/// example, ("删除", …, "CommandDel", json) stores ["CommandDel", json] and a click calls
		/// CommandDel(json).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Button CreateButton(string text, double Width, string rc, object commandParameter, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left)
		{
			FButton fButton = new FButton();
			// The "style3" resource is applied only when the application defines it.
			object obj = Application.Current.TryFindResource("style3");
			if (obj != null)
			{
				fButton.Style = obj as Style;
			}
			fButton.Background = new SolidColorBrush(Colors.Transparent);
			fButton.BorderThickness = new Thickness(0.0);
			fButton.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
			BitmapImage bitmapImage;
			switch (text)
			{
			case "添加":
				bitmapImage = new BitmapImage(new Uri("/FileVerification.WPF.Bid;component/Images/补充.png", UriKind.RelativeOrAbsolute));
				fButton.ToolTip = "添加";
				fButton.Width = 43.0;
				fButton.Height = 27.0;
				break;
			case "复制":
				bitmapImage = new BitmapImage(new Uri("/FileVerification.WPF.Bid;component/Images/复制.png", UriKind.RelativeOrAbsolute));
				fButton.ToolTip = "复制";
				fButton.Width = 43.0;
				fButton.Height = 27.0;
				break;
			case "删除":
				bitmapImage = new BitmapImage(new Uri("/FileVerification.WPF.Bid;component/Images/删除.png", UriKind.RelativeOrAbsolute));
				fButton.ToolTip = "删除";
				fButton.Width = 30.0;
				fButton.Height = 24.0;
				break;
			case "上移":
				bitmapImage = new BitmapImage(new Uri("/FileVerification.WPF.Bid;component/Images/上移.png", UriKind.RelativeOrAbsolute));
				fButton.ToolTip = "上移";
				fButton.Width = 30.0;
				fButton.Height = 24.0;
				break;
			case "下移":
				bitmapImage = new BitmapImage(new Uri("/FileVerification.WPF.Bid;component/Images/下移.png", UriKind.RelativeOrAbsolute));
				fButton.ToolTip = "下移";
				fButton.Width = 30.0;
				fButton.Height = 24.0;
				break;
			// Any other text gets the add image with no tooltip and no fixed size.
			default:
				bitmapImage = new BitmapImage(new Uri("/FileVerification.WPF.Bid;component/Images/补充.png", UriKind.RelativeOrAbsolute));
				break;
			}
			fButton.Content = new System.Windows.Controls.Image
			{
				Stretch = Stretch.Uniform,
				Source = bitmapImage
			};
			// With rc null, no click handler is attached, though the parameter list is still set.
			if (rc != null)
			{
				fButton.Click += delegate(object o, RoutedEventArgs e)
				{
					Button button = o as Button;
					List<object> list = button.CommandParameter as List<object>;
					// Copies the list before removing the method name, so the stored
					// CommandParameter stays intact for later clicks.
					List<object> list2 = new List<object>();
					foreach (object item in list)
					{
						list2.Add(item);
					}
					string text2 = list2[0].ToString();
					list2.RemoveAt(0);
					Caliburn.Micro.Action.Invoke(button.DataContext, text2, null, null, null, list2.ToArray());
				};
			}
			List<object> parameterList = new List<object> { rc };
			if (commandParameter != null)
			{
				parameterList.Add(commandParameter);
			}
			fButton.CommandParameter = parameterList;
			return fButton;
		}
	}
}
