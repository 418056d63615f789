using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FileVerification.WPFBase.Core;
using FileVerification.WPFBase.CustomControls;
using System.Windows.Media.Imaging;
using Caliburn.Micro;
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.Model;
using System.Xml.Linq;
using FileVerification.Common;
using FileVerification.Common.Entities;
using System.Windows.Media;
using System.Linq.Expressions;

namespace FileVerification.WPF.Bid.Areas.Kcsj
{
    /// <summary>
    /// Kcsj variant of ViewTool whose custom table is the fee grid built by CreateSjTbSjfbjTablee.
    /// </summary>
    public class ViewTool_Kcsj : ViewTool
    {
        /// <summary>
        /// Shared light-grey brush for the right and bottom cell borders of the operations cells.
        /// </summary>
        public static Brush TabBorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CCCCCC"));

        /// <summary>
        /// Passes only the grid, the edit info and the view model's table list to the builder;
        /// detailEvaElement is not used.
        /// </summary>
        public override void CreateCustTable(CustTableViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjEditInfo, Grid grid)
        {
           ViewTool_Kcsj. CreateSjTbSjfbjTablee(grid, prjEditInfo, detailVm.ProjectTableList);
        }

        /// <summary>
        /// Rebuilds gridTb from scratch on each call: children, rows and columns are cleared first,
        /// so calling it again after data changes redraws the whole table.
        /// </summary>
        public static void CreateSjTbSjfbjTablee(Grid gridTb, ProjectEditInfo prjEditInfo, IList<ProjectTable> tables)
        {
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            // If no table has this name, the grid is left empty, and EndInit still runs to balance
            // the BeginInit above.
            var item = tables.FirstOrDefault(p => p.Name == "试验检测费用表");
            if (item == null)
            {
                gridTb.EndInit();
                return;
            }

            // curRow starts at 1 because row 0 holds the headers. curColumn is 1-based while
            // headers are added, and each header goes to column curColumn - 1.
            var curRow = 1;
            var curColumn = 1;
            int detailColumnCount1 = item.TabRows.Count;

            TableHelper.InitRows(1, 70, gridTb);


            // curColumn is still 1 here, so this adds exactly TabRows.Count data rows below the
            // 70-unit header row.
            TableHelper.InitRows(curColumn - 1 + detailColumnCount1, gridTb);


            // Reads the project number whose WordFieldName is TaxType. Any value other than the
            // literal below sets needIgnoreTaxType, which hides the FixedPriceTax header and
            // leaves that column out of the rendered cells.
            var taxType = prjEditInfo.AllProjectNumberList.Where(x => x.WordFieldName == "TaxType").Select(x => x.Value).FirstOrDefault();
            var needIgnoreTaxType = taxType != "一般计税";

            // Despite its name, this list selects the columns that do get a text box in each data
            // row; columns missing from it are skipped in the row loop.
            List<string> NeedInvisibleColumn = new List<string>();
            NeedInvisibleColumn.Add("Id");
            NeedInvisibleColumn.Add("ChargeProject");
            NeedInvisibleColumn.Add("UnitPrice");
            NeedInvisibleColumn.Add("TaxRate");
            // FixedPriceTax is listed only when the tax type equals the literal, so its cells
            // appear only under that tax type.
            if (!needIgnoreTaxType)
            {
                NeedInvisibleColumn.Add("FixedPriceTax");
            }
            NeedInvisibleColumn.Add("Remark");
            NeedInvisibleColumn.Add("ExtraColumn");

            foreach (var itemColumn in item.TabColumns)
            {
                if (needIgnoreTaxType && itemColumn.Name == "FixedPriceTax")
                {
                    continue;
                }

                // A column without a width gets an Auto-sized column; otherwise the width is
                // padded by 15 pixels, so a Width of "80" gives a 95-pixel column.
                if (string.IsNullOrEmpty(itemColumn.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(itemColumn.Width) + 5 + 10, gridTb, GridUnitType.Pixel);
                }

                // Headers show the raw column Name in row 0; curColumn ends one past the last
                // header, so the operations header lands right after it.
                gridTb.Children.Add(TableHelper.CreateTextBlock(itemColumn.Name, 0, curColumn - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                curColumn++;
            }

            #region 操作

            var border = new Border()
            {
                BorderBrush = TabBorderBrush,
                BorderThickness = new Thickness(0, 0, 1, 1),
                Padding = new Thickness(5),
            };
            border.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#BBDFE5"));

            var radiosp = new StackPanel();
            var radio_manually = new RadioButton();
            radio_manually.Content = "手动";
            // Exactly one of the three radios starts checked, the one matching the current tax
            // type; a tax type that matches none of them leaves all three unchecked.
            radio_manually.IsChecked = taxType == "一般计税";
            radio_manually.Checked += (o, e) =>
            {
                var radio = o as RadioButton;
                // The IsLoaded check keeps the SwitchTaxType call from running for Checked events
                // raised before the button is in the live visual tree.
                if (radio.IsLoaded)
                {
                    Caliburn.Micro.Action.Invoke(gridTb.DataContext, "SwitchTaxType", null, null, null, new object[] { "一般计税" });
                }
            };
            radiosp.Children.Add(radio_manually);
            radio_manually = new RadioButton();
            radio_manually.Content = "按金额模式";
            radio_manually.IsChecked = taxType == Constants.SjTaxType_Amount;
            radio_manually.Checked += (o, e) =>
            {
                var radio = o as RadioButton;
                if (radio.IsLoaded)
                {
                    Caliburn.Micro.Action.Invoke(gridTb.DataContext, "SwitchTaxType", null, null, null, new object[] { Constants.SjTaxType_Amount });
                }
            };
            radiosp.Children.Add(radio_manually);
            radio_manually = new RadioButton();
            radio_manually.Content = "按费用列表";
            radio_manually.IsChecked = taxType == Constants.SjTaxType_Tab;
            radio_manually.Checked += (o, e) =>
            {
                var radio = o as RadioButton;
                if (radio.IsLoaded)
                {
                    Caliburn.Micro.Action.Invoke(gridTb.DataContext, "SwitchTaxType", null, null, null, new object[] { Constants.SjTaxType_Tab });
                }
            };
            radiosp.Children.Add(radio_manually);
            border.Child = radiosp;



            // Adds the 200-pixel operations column at index curColumn - 1, which equals the number
            // of header columns added above.
            TableHelper.InitColumns(1, 200, gridTb, GridUnitType.Pixel);
            Grid.SetRow(border, 0);
            Grid.SetRowSpan(border, 1);
            Grid.SetColumn(border, curColumn - 1);
            Grid.SetColumnSpan(border, 1);
            gridTb.Children.Add(border);
            #endregion


            // Running number shown in identity columns, counting 1, 2, 3… across rows in the order
            // of TabRows.
            var permission = 1;
            foreach (var ch in item.TabRows)
            {
                // Cell columns are 0-based and count only the columns that are rendered, so after
                // the inner loop curColumn equals that count and places the row's operations cell.
                curColumn = 0;
                var maxLength = 0;
                string inputValid = string.Empty;
                int detailCellsMerge = 1;

                foreach (var itemColumn in item.TabColumns)
                {
                    if (NeedInvisibleColumn.Contains(itemColumn.Name))
                    {
                        // Validation rules are matched by column Id and supply the text box's
                        // input pattern and maximum length.
                        ValidateInfo validate = prjEditInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                        inputValid = validate.InputValid;
                        maxLength = Helper.ToInt(validate.MaxLength);

                        // Identity columns get a number TextBlock, and the text box for the same
                        // column is then placed in the same cell.
                        if (itemColumn.Identity && detailCellsMerge > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock((permission).ToString(), curRow, curColumn, 1, 1, HorizontalAlignment.Center, detailCellsMerge, 1, null));
                            permission++;
                        }

                        // detailCellsMerge is 1 and any column other than ChargeProject is reset
                        // to 1, so the merge value passed on is always 1 and every listed column
                        // gets a text box.
                        var newdetailCellsMerge = detailCellsMerge;
                        if (itemColumn.Name != "ChargeProject")
                        {
                            newdetailCellsMerge = 1;
                        }
                        if (newdetailCellsMerge > 0)
                        {
                            // The row's TabRows is looked up by column Id to get the
                            // ProjectSpecializedInfo whose Value property the text box edits.
                            ProjectSpecializedInfo spInfo = ch.TabRows[itemColumn.Id];
                            gridTb.Children.Add(TableHelper.CreateTextBox((object)spInfo, "Value", curRow, curColumn, maxLength, inputValid, 1, 1, newdetailCellsMerge, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                        }
                        curColumn++;
                    }
                }

                #region 操作


                var border2 = new Border()
                {
                    BorderBrush = TabBorderBrush,
                    BorderThickness = new Thickness(0, 0, 1, 1),

                };

                StackPanel sp = new StackPanel();

                var add = CreateButton("添加", 40, "AddBid", item.Id, HorizontalAlignment.Center);
                add.Margin = new Thickness(0, 0, 10, 0);
                // curRow starts at 1, so it equals TabRows.Count only on the last row; the add
                // button appears once, at the bottom of the table.
                if (curRow == item.TabRows.Count)
                {
                    sp.Children.Add(add);
                }

                // TableId and RowId are serialized to JSON and passed as the single argument to
                // DeleteBid, UpBid and DownBid.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("TableId", item.Id);
                dic.Add("RowId", ch.RowId);
                var update = CreateButton("删除", 40, "DeleteBid", JsonHelper.Serialize(dic), HorizontalAlignment.Center);
                sp.Children.Add(update);

                if (item.IsCanUpAndDown)
                {
                    var up = CreateButton("上移", 40, "UpBid", JsonHelper.Serialize(dic), HorizontalAlignment.Center);
                    // Up is disabled on the first row and down on the last, so a row can't move
                    // past either end; with one row, both are disabled.
                    up.IsEnabled = curRow > 1;
                    sp.Children.Add(up);
                    var down = CreateButton("下移", 40, "DownBid", JsonHelper.Serialize(dic), HorizontalAlignment.Center);
                    down.IsEnabled = curRow < item.TabRows.Count;
                    sp.Children.Add(down);
                }

                sp.Orientation = Orientation.Horizontal;
                sp.HorizontalAlignment = HorizontalAlignment.Center;
                sp.VerticalAlignment = VerticalAlignment.Center;


                border2.Child = sp;

                Grid.SetRow(border2, curRow);
                Grid.SetRowSpan(border2, 1);
                Grid.SetColumn(border2, curColumn);
                Grid.SetColumnSpan(border2, 1);
                gridTb.Children.Add(border2);
                #endregion

                curRow++;
            }
            // EndInit closes the batch started by BeginInit, and UpdateLayout forces a measure and
            // arrange pass so the rebuilt grid is laid out at once.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }
        /// <summary>
        /// Returns an image-only link-style button whose click calls the method named by rc on the
        /// button's DataContext; commandParameter, if not null, becomes the call's only argument.
        /// </summary>
        public static Button CreateButton(string text, double Width, string rc, object commandParameter, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left)
        {
            FButton bu = new FButton();
            // TryFindResource returns null when the style is not defined, and the button then
            // keeps its default style.
            var resBj = Application.Current.TryFindResource("LinkButtonStyle");
            if (resBj != null)
            {
                bu.Style = resBj as Style;
            }
            bu.Background = new SolidColorBrush(Colors.Transparent);
            bu.BorderThickness = new Thickness(0);
            bu.Margin = new Thickness(0, 0, 0, 0);


            BitmapImage source;

            // Chooses the icon and tooltip by the caption text: add and edit use a 43×27 button,
            // the other actions 30×24. Any other text gets the add icon with no tooltip or fixed
            // size.
            if (text == "添加")
            {
                source = new BitmapImage(new Uri("/FileVerification.WPF.Bid;component/Resourcses/Images/add-file-32.png", UriKind.RelativeOrAbsolute));

                bu.ToolTip = "添加";
                bu.Width = 43;
                bu.Height = 27;
            }
            else if (text == "编辑")
            {
                source = new BitmapImage(new Uri("/FileVerification.WPF.Bid;component/Resourcses/Images/edit.png", UriKind.RelativeOrAbsolute));
                bu.ToolTip = "编辑";
                bu.Width = 43;
                bu.Height = 27;
            }
            else if (text == "上移")
            {
                source = new BitmapImage(new Uri("/FileVerification.WPF.Bid;component/Resourcses/Images/up.png", UriKind.RelativeOrAbsolute));
                bu.ToolTip = "上移";
                bu.Width = 30;
                bu.Height = 24;
            }
            else if (text == "下移")
            {
                source = new BitmapImage(new Uri("/FileVerification.WPF.Bid;component/Resourcses/Images/down.png", UriKind.RelativeOrAbsolute));
                bu.ToolTip = "下移";
                bu.Width = 30;
                bu.Height = 24;
            }
            else if (text == "删除")
            {
                source = new BitmapImage(new Uri("/FileVerification.WPF.Bid;component/Resourcses/Images/delete.png", UriKind.RelativeOrAbsolute));
                bu.ToolTip = "删除";
                bu.Width = 30;
                bu.Height = 24;
            }
            else
            {
                source = new BitmapImage(new Uri("/FileVerification.WPF.Bid;component/Resourcses/Images/add-file-32.png", UriKind.RelativeOrAbsolute));
            }
            bu.Content = new Image() { Stretch = Stretch.Uniform, Source = source };

            // With a null rc no click handler is attached, so the button does nothing when
            // clicked.
            if (rc != null)
            {
                bu.Click += (o, e) =>
                {
                    var btnu = o as Button;
                    // The CommandParameter list is copied before the method name is removed, so
                    // the stored list keeps its first element for later clicks.
                    var button = btnu.CommandParameter as List<Object>;
                    var lstO = new List<Object>();
                    foreach (var item in button)
                    {
                        lstO.Add(item);
                    }
                    // For example, with ["DeleteBid", json], str becomes "DeleteBid" and the
                    // invoked call receives the single argument json.
                    var str = lstO[0].ToString();
                    lstO.RemoveAt(0);
                    Caliburn.Micro.Action.Invoke(btnu.DataContext, $"{str}", null, null, null, lstO.ToArray());

                };
            }

            // Builds the list that the click handler unpacks: element 0 is the method name, and
            // any following element is its argument.
            var lst = new List<Object>();
            lst.Add(rc);
            if (commandParameter != null)
            {
                lst.Add(commandParameter);
            }
            bu.CommandParameter = lst;

            return bu;
        }
    }
}
