/*
 * Builds the cells of grid-based forms in code. Init helpers add row and column definitions to a
 * Grid. Each factory creates one display or input control, binds most of them to a property of a
 * given source object, usually wraps the control in a Border that draws cell lines, and places it
 * with the attached Grid.Row/Column properties. Callers should create enough rows and columns with
 * the Init methods before adding the returned elements, because the factories only set those
 * attached values. Buttons dispatch through Caliburn.Micro using the action name stored in their
 * CommandParameter, while combo boxes and the last text box factory call methods by name on a grid
 * context object, taking the names from a '|'-separated string. The only state shared between
 * calls is the static border brush and the static cache of first texts for editable combo boxes.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.Converter;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.UserControls;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace FileVerification.WPFBase.Core
{
    /// <summary>
    /// All members are static, so callers use the class without creating an instance. Each factory
    /// call builds a new control tree, and the only things calls share are TabHaedBackground and
    /// the _customComboBoxTexts cache.
    /// </summary>
    public class TableHelper
    {
        /// <summary>
        /// Names of the view-model actions the evaluation tables' buttons call, and the tag key of a
        /// row's check group.
        /// </summary>
        public const string AddProjectSpecialized = Constant.AddProjectSpecialized;

        public const string DeleteProjectSpecialized = Constant.DeleteProjectSpecialized;

        public const string AddChildProjectSpecialized = Constant.AddChildProjectSpecialized;

        public const string DetailEvaluateTableChanged = "ExcuteHandle";

        public const string AttachedPropertyKeyCheckGroup = "CheckGroup";

        /// <summary>
        /// An empty vertical panel for a table's title and rows.
        /// </summary>
        public static StackPanel CreateSinglePanel()
        {
            return new StackPanel { Orientation = Orientation.Vertical };
        }


        /// <summary>
        /// One brush instance is used as the cell line colour by most factories, so changing this
        /// field before tables are built recolours their lines. CreateTextBox with a grid position
        /// builds its own brush of the same colour instead, so that factory is not affected by this
        /// field.
        /// </summary>
        public static Brush TabHaedBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CCDDEE"));



        /// <summary>
        /// Holds the text an editable combo box had when it was created, keyed by the box's
        /// GetHashCode value. The IsVisibleChanged handlers compare this text with the current text
        /// when the box is hidden. TryAdd keeps the first value stored for a key and never
        /// overwrites it, and the code shown never removes entries.
        /// </summary>
        private static ConcurrentDictionary<int, string> _customComboBoxTexts =new ConcurrentDictionary<int, string>();


        /// <summary>
        /// 追加列、行信息到控件
        /// </summary>
        /// <param name="ui"></param>
        /// <param name="row"></param>
        /// <param name="rowSpan"></param>
        /// <param name="column"></param>
        /// <param name="columnSpan"></param>
        /// <returns></returns>
        private static Border AddRowColumn(Border ui,int row,int rowSpan,int column,int columnSpan)
        {

            // Sets all four attached grid properties on the same border instance and then returns
            // it. This lets the call be written inline where the border is added to a grid.
            Grid.SetRow(ui, row);
            Grid.SetRowSpan(ui, rowSpan);
            Grid.SetColumn(ui, column);
            Grid.SetColumnSpan(ui, columnSpan);
            return ui;
        }


        /// <summary>
        /// 初始化列
        /// </summary>
        /// <param name="colCount"></param>
        /// <param name="columnWidth"></param>
        /// <param name="g"></param>
        public static void InitColumns(int colCount, double columnWidth, Grid g, GridUnitType gridUnitType = GridUnitType.Star)
        {
            // Adds colCount columns, and a count of zero or less adds none. With the default Star
            // unit, InitColumns(3, 2, g) gives three columns of 2* each, so they split the width
            // equally. A columnWidth of 0 leaves WPF's default of 1*, which has the same effect.
            for (int i = 0; i < colCount; i++)
            {
                var cd = new ColumnDefinition();
                // In Auto mode a column sizes to its content, and columnWidth is used only as a
                // floor. For example, 80 makes the column at least 80 wide even when its content
                // is narrower.
                if (gridUnitType == GridUnitType.Auto)
                {
                    cd.Width = GridLength.Auto;
                    if(columnWidth>0)
                        cd.MinWidth = columnWidth;
                }
                else
                {
                    // In Pixel or Star mode a non-positive columnWidth leaves the column at its
                    // default 1* width instead of creating a zero or negative length.
                    if (columnWidth > 0)
                        cd.Width = new GridLength(columnWidth, gridUnitType);
                }
                g.ColumnDefinitions.Add(cd);
            }
        }

        /// <summary>
        /// 初始化行
        /// </summary>
        /// <param name="rowCount"></param>
        /// <param name="rowHeight"></param>
        /// <param name="g"></param>
        public static void InitRows(int rowCount, double rowHeight, Grid g)
        {
            // The post-decrement loop runs exactly rowCount times, so InitRows(3, 30, g) adds
            // three 30-pixel rows, and zero or a negative count adds nothing.
            while (rowCount-- > 0)
            {
                var row = new RowDefinition();
                // A non-positive rowHeight keeps the default 1* height, so those rows share the
                // remaining space equally.
                if (rowHeight > 0)
                    row.Height = new GridLength(rowHeight, GridUnitType.Pixel);
                g.RowDefinitions.Add(row);
            }
        }

        /// <summary>
        /// 初始化行
        /// </summary>
        /// <param name="rowCount"></param>
        /// <param name="rowHeight"></param>
        /// <param name="g"></param>
        public static void InitRowsAuto(int rowCount, double rowHeight, Grid g)
        {
            // Same loop as InitRows, but a positive rowHeight makes each row Auto-sized rather
            // than fixed. This means the row height follows the tallest cell in that row.
            while (rowCount-- > 0)
            {
                var row = new RowDefinition();
                // rowHeight only chooses whether the row becomes Auto. With 0 or less the row
                // keeps its default star height.
                if (rowHeight > 0)
                    row.Height = new GridLength(rowHeight, GridUnitType.Auto);
                g.RowDefinitions.Add(row);
            }
        }

        /// <summary>
        /// 初始化行
        /// </summary>
        /// <param name="rowCount"></param>
        /// <param name="g"></param>
        public static void InitRows(int rowCount, Grid g)
        {
            // Rows get no explicit height, so they all keep the default 1* and divide the grid's
            // height evenly.
            while (rowCount-- > 0)
            {
                var row = new RowDefinition();
                g.RowDefinitions.Add(row);
            }
        }

        /// <summary>
        /// 创建多行textbox
        /// </summary>
        /// <param name="text"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="right"></param>
        /// <param name="bottom"></param>
        /// <param name="horizontalAlignment"></param>
        /// <param name="rowSpan"></param>
        /// <param name="columnSpan"></param>
        /// <param name="tabHaedBackground"></param>
        /// <returns></returns>
        public static Border CreateTextBlock(string text, int row, int column, double right = 0, double bottom = 0, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left, int rowSpan = 1, int columnSpan = 1, Brush tabHaedBackground = null)
        {
            // Each cell draws only its right and bottom lines, so neighbouring cells in the same
            // grid form single lines between them instead of doubled ones.
            var border = new Border
            {
                BorderBrush = TableHelper.TabHaedBackground,
                BorderThickness = new Thickness(0, 0, 1, 1),
                Padding = new Thickness(2)
            };
            // A read-only, borderless, transparent text box shows the text like a label, but its
            // text can still be selected. Wrapping lets long text grow the row height instead of
            // being cut off.
            var ctBox = new FieldTextBox
            {
                Background = new SolidColorBrush(Colors.Transparent),
                IsReadOnly = true,
                BorderThickness = new Thickness(0),
                HorizontalAlignment = horizontalAlignment,
                VerticalAlignment = VerticalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                TextWrapping = System.Windows.TextWrapping.Wrap,
                Text = text,
            };
            border.Child = ctBox;
            // The brush passed in only acts as a switch. Any non-null value gives the cell the
            // fixed light background below, and the brush itself is not applied.
            if (tabHaedBackground!=null)
            {
                border.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E5F3FF"));
            }
            // Span values of 1 keep the cell to a single grid slot. A larger columnSpan lets a
            // header stretch across several columns.
            Grid.SetRow(border, row);
            Grid.SetRowSpan(border, rowSpan);
            Grid.SetColumn(border, column);
            Grid.SetColumnSpan(border, columnSpan);
            return border;
        }

        /// <summary>
        /// 创建按钮
        /// </summary>
        /// <param name="text"></param>
        /// <param name="Width">列表中的控件可用宽度</param>
        /// <param name="rc"></param>
        /// <param name="commandParameter"></param>
        /// <param name="horizontalAlignment"></param>
        /// <returns></returns>
        public static Button CreateButton(string text, double Width, string rc,
            object commandParameter, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left)
        {
            // The Width parameter sets the button's width directly. It is not a grid position,
            // because this overload returns the bare button for the caller to place.
            var button = new FButton

            {
                HorizontalAlignment = horizontalAlignment,
                VerticalAlignment = VerticalAlignment.Center,
                Content = text,
                Width = Width
            };
            // A click handler is attached only when an action name is given. With a null rc the
            // button still gets a CommandParameter list, but clicking it invokes nothing.
            if (rc != null)
            {
                button.Click += (o, e) =>
                {

                    // The sender's own CommandParameter is read at click time, not the local list.
                    // So if a caller replaces the parameter list after creation, the new list is
                    // the one that gets dispatched.
                    Button b = o as Button;

                    // The stored list is copied before the action name is removed. Without the
                    // copy, every click would strip one more element from the shared list, and the
                    // next click would treat an argument as the action name.
                    List<object> commandParams = b.CommandParameter as List<object>;

                    List<object> newParams = new List<object>();
                    foreach (object obj in commandParams)
                    {
                        newParams.Add(obj);
                    }
                    // The first element is always the action name placed there below, and
                    // everything after it becomes the action's arguments.
                    String actionMethod = newParams[0].ToString();
                    newParams.RemoveAt(0);
                    // Caliburn.Micro looks up the named method on the button's DataContext and
                    // invokes it with the remaining elements as parameters. For example, with rc
                    // set to AddProjectSpecialized and commandParameter set to a row item, a click
                    // calls AddProjectSpecialized(item) on the view model.
                    global::Caliburn.Micro.Action.Invoke(b.DataContext, actionMethod, null, null, null, newParams.ToArray());
                };
            }
            // A null commandParameter is left out rather than added as a null element. In that
            // case the action is invoked with no arguments.
            List<object> commndParams = new List<object> { rc };
            if (commandParameter != null)
            {
                commndParams.Add(commandParameter);
            }

            // The action name and its argument live together in CommandParameter, which is what
            // the click handler above reads back.
            button.CommandParameter = commndParams;

            return button;
        }

        /// <summary>
        /// This overload takes no action name, so it builds the cell with a null action and
        /// parameter. The resulting button has no click dispatch, and the background brush passed
        /// to this overload is not forwarded.
        /// </summary>
        public static Border CreateButton(string text, int row, int column, double right, double bottom, double Width,
         HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left, int rowSpan = 1, int columnSpan = 1, Brush tabHaedBackground = null)
        {
            return CreateButton(text, row, column, right, bottom, Width, null, null, horizontalAlignment, rowSpan, columnSpan, null, null);
        }
        /// <summary>
        /// 创建多行按钮
        /// </summary>
        /// <param name="text"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="right"></param>
        /// <param name="bottom"></param>
        /// <param name="Width">列表中的控件可用宽度</param>
        /// <param name="rc"></param>
        /// <param name="commandParameter"></param>
        /// <param name="horizontalAlignment"></param>
        /// <param name="rowSpan"></param>
        /// <param name="columnSpan"></param>
        /// <param name="tabHaedBackground"></param>
        /// <param name="routedEventHandler"></param>
        /// <returns></returns>
        public static Border CreateButton(string text, int row, int column, double right, double bottom, double Width, string rc,
            object commandParameter, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left, int rowSpan = 1, int columnSpan = 1, Brush tabHaedBackground = null, string routedEventHandler=null)
        {
            // Same right and bottom cell lines as the other grid factories. Unlike the text block,
            // no padding is added, so the button fills the cell tightly.
            var border = new Border
            {
                BorderBrush = TableHelper.TabHaedBackground,
                BorderThickness = new Thickness(0, 0, 1, 1),
            };
            var button = new FButton

            {
                HorizontalAlignment = horizontalAlignment,
                VerticalAlignment = VerticalAlignment.Center,
                Content = text,
                Width= Width
            };
            // Uses the same click dispatch as the single-button overload: the first element of the
            // copied CommandParameter list is the Caliburn.Micro action name, and the rest are its
            // arguments.
            if (rc != null)
            {
                button.Click +=(o, e) => {

                    Button b = o as Button;

                    List<object> commandParams = b.CommandParameter as List<object>;

                    List<object> newParams = new List<object>();
                    foreach (object obj in commandParams)
                    {
                        newParams.Add(obj);
                    }
                    String actionMethod = newParams[0].ToString();
                    newParams.RemoveAt(0);
                    global::Caliburn.Micro.Action.Invoke(b.DataContext, actionMethod, null, null, null, newParams.ToArray()); 
                };
            }
            var commndParams = new List<object> { rc };
            if (commandParameter != null)
            {
                commndParams.Add(commandParameter);
            }
            button.CommandParameter = commndParams;
            // Here the given brush itself becomes the cell background, unlike CreateTextBlock,
            // which only checks whether a brush was passed.
            if (tabHaedBackground != null)
            {
                border.Background = tabHaedBackground;
            }

            border.Child = button;
            Grid.SetRow(border, row);
            Grid.SetRowSpan(border, rowSpan);
            Grid.SetColumn(border, column);
            Grid.SetColumnSpan(border, columnSpan);

            return border;
        }

        /// <summary>
        /// 创建多行文本框
        /// </summary>
        /// <param name="bindingSource"></param>
        /// <param name="bindingPath"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="maxLength"></param>
        /// <param name="inputValid"></param>
        /// <param name="right"></param>
        /// <param name="bottom"></param>
        /// <param name="rowSpan"></param>
        /// <param name="columnSpan"></param>
        /// <returns></returns>
        public static Border CreateTextBox(object bindingSource, string bindingPath, int row, int column, int maxLength, string inputValid,
            double right = 0, double bottom = 0, int rowSpan = 1, int columnSpan = 1, bool IsEnabled = true, Brush tabHaedBackground = null, double width = 0, bool isHasBorder = true, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left, bool isReadOnly = false)
        {

            // The line colour matches TabHaedBackground, but this is a separate brush, so
            // recolouring the shared field does not change these cells.
            var border = new Border
            {
                BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#CCDDEE")),
                BorderThickness = new Thickness(0, 0, 1, 1)
            };



            var textbox = new FieldTextBox();
            // The inner border is removed either when the caller asks for a borderless box or when
            // the box is not editable, so a display-only cell looks like plain text.
            if (!isHasBorder || IsEnabled == false)
            {
                textbox.BorderThickness = new Thickness(0);
            }
            textbox.HorizontalAlignment = HorizontalAlignment.Stretch;
            textbox.HorizontalContentAlignment = horizontalAlignment;
            textbox.VerticalAlignment = VerticalAlignment.Center;
            textbox.VerticalContentAlignment = VerticalAlignment.Center;
            textbox.TextWrapping = System.Windows.TextWrapping.Wrap;
            textbox.Margin = new Thickness(5);
            // An UndoLimit of 0 keeps no undo history for the box.
            textbox.UndoLimit = 0;
            // AcceptsReturn lets Enter insert a new line. Together with wrapping and the 35
            // minimum height, this lets the cell grow to hold several lines.
            textbox.AcceptsReturn = true;
            textbox.MinHeight = 35;
            // A maxLength of 0 means no byte limit is set on the FieldTextBox.
            if (maxLength != 0)
            { textbox.MaxByteLength = maxLength; }

            // A disabled request does not disable the control. The box stays enabled but becomes
            // read-only, transparent and borderless, so the user can still select and copy the
            // text.
            if (IsEnabled)
            {
                textbox.IsEnabled = true;
            }
            else
            {
                textbox.Background = new SolidColorBrush(Colors.Transparent);
                textbox.IsReadOnly = true;
                textbox.BorderThickness = new Thickness(0);
            }

            // A binding is created only when a path is given, and it uses the explicit source. An
            // empty path leaves the box unbound, showing only whatever is typed into it.
            if (!string.IsNullOrEmpty(bindingPath))
            {
                var binding = new Binding();
                binding.Source = bindingSource;
                if (bindingPath != null)
                {

                    binding.Path = new PropertyPath(bindingPath);
                    binding.Mode = BindingMode.TwoWay;

                    textbox.SetBinding(System.Windows.Controls.TextBox.TextProperty, binding);
                }
            }
            // The OR keeps read-only on when it was already set by IsEnabled being false. Passing
            // isReadOnly as false never makes a non-editable box editable again.
            textbox.IsReadOnly |= isReadOnly;
            if (width > 0)
            {
                textbox.Width = width;
            }
            // A null pattern leaves ValidRegex unset, so no input pattern is applied to the box.
            if (inputValid != null)
            {
                textbox.ValidRegex = inputValid;
            }


            // When a brush is supplied it fills the whole cell behind the text box, not just the
            // box itself.
            if (tabHaedBackground != null)
            {
                border.Background = tabHaedBackground;
            }
            textbox.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler((s, e) =>
            {
            }));
            border.Child = textbox;
            Grid.SetRow(border, row);
            Grid.SetRowSpan(border, rowSpan);
            Grid.SetColumn(border, column);
            Grid.SetColumnSpan(border, columnSpan);

            return border;
        }


        public static Border CreateMultiComboBox(object bindingSource, string bindingPath, int row, int column, CheckComboBoxData checkCmbData, object enumValue, double elementWidth, string commandName, object gridContext, bool dragRightBorder = false, bool dragBottomBorder = false, bool enabled = true)
        {
            // The border keeps its left and top lines at 1. dragRightBorder adds the right line
            // and dragBottomBorder adds the bottom line, because Thickness takes its values in the
            // order left, top, right, bottom.
            int bottom = dragRightBorder ? 1 : 0;
            int right = dragBottomBorder ? 1 : 0;
            var border = new Border
            {
                BorderBrush = TableHelper.TabHaedBackground,
                BorderThickness = new Thickness(1, 1, bottom, right),
                Padding = new Thickness(2, 1, 2, 1)
            };
            var checkCmbBox = new Xceed.Wpf.Toolkit.CheckComboBox();
            checkCmbBox.MinHeight = 23;

            // A fixed width also left-aligns the border, so the cell hugs the control instead of
            // stretching across its column. A width of 0 lets the control fill the column.
            if (elementWidth != 0)
            {
                checkCmbBox.Width = elementWidth;
                border.HorizontalAlignment = HorizontalAlignment.Left;
            }
            // The property and binding setup below happens between BeginInit and EndInit, so the
            // control receives these settings as one initialization.
            checkCmbBox.BeginInit();

            checkCmbBox.Delimiter = Constant.MULTIPLE_CHOICE_SEPARATOR;

            // The selected text binding has no explicit Source, so its path is resolved against
            // this DataContext. The joined text uses Constant.MULTIPLE_CHOICE_SEPARATOR, as set in
            // Delimiter above.
            checkCmbBox.DataContext = bindingSource;

            var bindingSelectText = new Binding();
            bindingSelectText.Path = new PropertyPath(bindingPath);
            bindingSelectText.Mode = BindingMode.TwoWay;
            checkCmbBox.SetBinding(Xceed.Wpf.Toolkit.CheckComboBox.TextProperty, bindingSelectText);

            // The list of options is bound one-way from checkCmbData.Items, so the control never
            // writes back to the item list.
            var bindingitemsSource = new Binding();
            bindingitemsSource.Source = checkCmbData;
            bindingitemsSource.Path = new PropertyPath("Items");
            bindingitemsSource.Mode = BindingMode.OneWay;
            checkCmbBox.SetBinding(Xceed.Wpf.Toolkit.CheckComboBox.ItemsSourceProperty, bindingitemsSource);
            // The checked items are bound two-way to checkCmbData.SelectedItems, so ticking an
            // entry updates that collection and changes to the collection update the ticks.
            var bindingSelectedSource = new Binding();
            bindingSelectedSource.Source = checkCmbData;
            bindingSelectedSource.Path = new PropertyPath("SelectedItems");
            bindingSelectedSource.Mode = BindingMode.TwoWay;
            checkCmbBox.SetBinding(Xceed.Wpf.Toolkit.CheckComboBox.SelectedItemsOverrideProperty, bindingSelectedSource);

            checkCmbBox.IsEnabled = enabled;

            // EndInit closes the initialization opened by BeginInit above.
            checkCmbBox.EndInit();
            border.Child = checkCmbBox;
            // Only the row and column are set, so this cell always occupies a single grid slot.
            Grid.SetRow(border, row);
            Grid.SetColumn(border, column);
            return border;
        }

        /// <summary>
        /// 创建多行时间控件
        /// </summary>
        /// <param name="bindingSource"></param>
        /// <param name="bindingPath"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="maxLength"></param>
        /// <param name="inputValid"></param>
        /// <param name="right"></param>
        /// <param name="bottom"></param>
        /// <param name="rowSpan"></param>
        /// <param name="columnSpan"></param>
        /// <returns></returns>
        public static Border CreateDateTimePicker(object bindingSource, string bindingPath, int row, int column, int maxLength, string inputValid,
            double right, double bottom, int rowSpan = 1, int columnSpan = 1, bool IsEnabled = true, Brush tabHaedBackground = null, string datetimeType = "")
        {
            var border = new Border
            {
                BorderBrush = TableHelper.TabHaedBackground,
                BorderThickness = new Thickness(0, 0, 1, 1)
            };

            // The type string picks the control. Constant.DATE_TYPE_TIME gives a time-only picker,
            // and every other value, including the default empty string, goes to the date picker
            // branch.
            if (datetimeType == Constant.DATE_TYPE_TIME)
            {
                // The time picker is bound through its TimeValueProperty with no converter, so the
                // source property's value is passed to it unchanged.
                var textbox = new CustTimePicker();
                textbox.Width = 100;
                textbox.HorizontalAlignment = HorizontalAlignment.Stretch;
                textbox.HorizontalContentAlignment = HorizontalAlignment.Left;
                textbox.VerticalAlignment = VerticalAlignment.Center;
                textbox.VerticalContentAlignment = VerticalAlignment.Center;
                textbox.Margin = new Thickness(1, 1, 1, 1);
                textbox.IsEnabled = IsEnabled;


                var binding = new Binding();

                // The binding uses an explicit Source and a two-way path, so edits in the picker
                // write straight back to bindingSource.
                binding = new Binding
                {
                    Source = bindingSource
                };
                binding.Path = new PropertyPath(bindingPath);
                binding.Mode = BindingMode.TwoWay;

                textbox.SetBinding(CustTimePicker.TimeValueProperty, binding);

                if (tabHaedBackground != null)
                {
                    border.Background = tabHaedBackground;
                }
                border.Child = textbox;
                textbox.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler((s, e) =>
                {
                }));

            }
            else
            {
                // For both date modes the display text comes from the custom FormatString
                // Constant.DATE_FORMAT2. The branches below differ in width, time picker
                // visibility and calendar closing.
                var textbox = new Xceed.Wpf.Toolkit.DateTimePicker();
                textbox.AutoCloseCalendar = true;
                textbox.Format = Xceed.Wpf.Toolkit.DateTimeFormat.Custom;
                // In date-only mode the time part is hidden and the calendar closes after a pick.
                // In the other mode the calendar stays open so the user can also set the time, and
                // the wider 150 box leaves room for the long time format.
                if (datetimeType == Constant.DATE_TYPE_DATE)
                {
                    textbox.FormatString = Constant.DATE_FORMAT2;
                    textbox.TimeFormat = Xceed.Wpf.Toolkit.TimeFormat.ShortTime;
                    textbox.AutoCloseCalendar = true;
                    textbox.TimePickerVisibility = Visibility.Collapsed;
                    textbox.Width = 100;
                }
                else
                {
                    textbox.Width = 150;
                    textbox.FormatString = Constant.DATE_FORMAT2;
                    textbox.AutoCloseCalendar = false;
                    textbox.TimePickerVisibility = Visibility.Visible;
                    textbox.TimeFormat = Xceed.Wpf.Toolkit.TimeFormat.LongTime;
                }
                textbox.HorizontalAlignment = HorizontalAlignment.Stretch;
                textbox.HorizontalContentAlignment = HorizontalAlignment.Left;
                textbox.VerticalAlignment = VerticalAlignment.Center;
                textbox.VerticalContentAlignment = VerticalAlignment.Center;
                textbox.Margin = new Thickness(1, 1, 1, 1);
                textbox.IsEnabled = IsEnabled;
                var binding = new Binding();
                binding = new Binding
                {
                    Source = bindingSource
                };
                binding.Path = new PropertyPath(bindingPath);
                binding.Mode = BindingMode.TwoWay;
                // The DateTimeConverter sits between the source property and the picker's Value in
                // both directions.
                binding.Converter = new Converter.DateTimeConverter();

                textbox.SetBinding(Xceed.Wpf.Toolkit.DateTimePicker.ValueProperty, binding);

                if (tabHaedBackground != null)
                {
                    border.Background = tabHaedBackground;
                }
                border.Child = textbox;
                textbox.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler((s, e) =>
                {
                }));
            }

            // The placement and span are applied after either branch, so both picker kinds are
            // positioned the same way.
            Grid.SetRow(border, row);
            Grid.SetRowSpan(border, rowSpan);
            Grid.SetColumn(border, column);
            Grid.SetColumnSpan(border, columnSpan);
            return border;
        }

        /// <summary>
        /// 创建单选控件
        /// </summary>
        /// <param name="guidStr"></param>
        /// <param name="bindingSource"></param>
        /// <param name="bindingPath"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="right"></param>
        /// <param name="bottom"></param>
        /// <param name="rowSpan"></param>
        /// <param name="columnSpan"></param>
        /// <returns></returns>
        public static Border CreateRadioButton(string guidStr, object bindingSource, string bindingPath, int row, int column,
            double right, double bottom, int rowSpan = 1, int columnSpan = 1, bool IsEnabled = true, Brush tabHaedBackground = null)
        {
            var border = new Border
            {
                BorderBrush = TableHelper.TabHaedBackground,
                BorderThickness = new Thickness(0, 0, 1, 1)
            };
            var checkBox = new RadioButton();
            checkBox.HorizontalAlignment = HorizontalAlignment.Center;
            checkBox.HorizontalContentAlignment = HorizontalAlignment.Center;
            checkBox.VerticalAlignment = VerticalAlignment.Center;
            checkBox.VerticalContentAlignment = VerticalAlignment.Center;
            checkBox.Margin = new Thickness(1, 1, 1, 1);
            checkBox.IsEnabled = IsEnabled;
            // bindingSource must be a ProjectSpecializedInfo; any other type makes the cast return
            // null and this line throw. Radio buttons whose Name plus guidStr match belong to one
            // group, so checking one unchecks the others with the same key.
            checkBox.GroupName = (bindingSource as ProjectSpecializedInfo).Name + guidStr;
            var binding = new Binding();
            binding = new Binding
            {
                Source = bindingSource
            };
            binding.Path = new PropertyPath(bindingPath);
            binding.Mode = BindingMode.TwoWay;
            // StrToBoolConverter translates between the bound source value and the bool IsChecked
            // state, in both directions.
            binding.Converter = new StrToBoolConverter();

            checkBox.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, binding);




            if (tabHaedBackground != null)
            {
                border.Background = tabHaedBackground;
            }
            border.Child = checkBox;
            checkBox.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler((s, e) =>
            {
            }));
            // The preview handler flips IsChecked and marks the event handled, so the button's
            // normal click handling does not run. Because of this, clicking an already checked
            // radio button unchecks it. If IsChecked is null, negating it leaves it null.
            checkBox.AddHandler(UIElement.PreviewMouseDownEvent, new RoutedEventHandler((s, e) =>
            {
                var rb = s as RadioButton;
                rb.IsChecked = !rb.IsChecked;
                e.Handled = true;
            }));

            Grid.SetRow(border, row);
            Grid.SetRowSpan(border, rowSpan);
            Grid.SetColumn(border, column);
            Grid.SetColumnSpan(border, columnSpan);

            return border;
        }

        /// <summary>
        /// 创建复选控件
        /// </summary>
        /// <param name="checkValues"></param>
        /// <param name="bindingSource"></param>
        /// <param name="bindingPath"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="right"></param>
        /// <param name="bottom"></param>
        /// <param name="rowSpan"></param>
        /// <param name="columnSpan"></param>
        /// <param name="isEnabled"></param>
        /// <param name="tabHaedBackground"></param>
        /// <returns></returns>
        public static Border CreateCustCheckBox(string[] checkValues, object bindingSource, string bindingPath, int row, int column,
          double right, double bottom, int rowSpan = 1, int columnSpan = 1, bool isEnabled = true, Brush tabHaedBackground = null)
        {
            // Unlike the other cells, this one takes its right and bottom line widths from the
            // right and bottom arguments. Passing 0 therefore removes that line.
            var border = new Border
            {
                BorderBrush = TableHelper.TabHaedBackground,
                BorderThickness = new Thickness(0, 0, right, bottom)
            };
            // The checkValues array is handed to CustCheckBox's constructor. The bound
            // CheckValueProperty then carries the control's value to and from the source property.
            var checkBox = new CustCheckBox(checkValues);

            checkBox.HorizontalAlignment = HorizontalAlignment.Center;
            checkBox.HorizontalContentAlignment = HorizontalAlignment.Center;
            checkBox.VerticalAlignment = VerticalAlignment.Center;
            checkBox.VerticalContentAlignment = VerticalAlignment.Center;
            checkBox.Margin = new Thickness(1, 1, 1, 1);
            checkBox.IsEnabled = isEnabled;

            var binding = new Binding();
            binding = new Binding
            {
                Source = bindingSource
            };
            binding.Path = new PropertyPath(bindingPath);
            binding.Mode = BindingMode.TwoWay;

            checkBox.SetBinding(CustCheckBox.CheckValueProperty, binding);

            if (tabHaedBackground != null)
            {
                border.Background = tabHaedBackground;
            }
            border.Child = checkBox;
            checkBox.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler((s, e) =>
            {
            }));
            Grid.SetRow(border, row);
            Grid.SetRowSpan(border, rowSpan);
            Grid.SetColumn(border, column);
            Grid.SetColumnSpan(border, columnSpan);

            return border;
        }


        /// <summary>
        /// 创建combox
        /// </summary>
        /// <param name="bindingSource"></param>
        /// <param name="bindingPath"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="itemSource"></param>
        /// <param name="enumValue"></param>
        /// <param name="elementWidth"></param>
        /// <param name="commandName"></param>   变更原始值的方法和response上下文中对应的方法
        /// <param name="commandParam"></param>   选择事件的额外参数
        /// <param name="gridContext"></param>    
        /// <param name="dragRightBorder"></param>
        /// <param name="dragBottomBorder"></param>
        /// <returns></returns>
        public static Border CreateComboBox(object bindingSource, string bindingPath, int row, int column, IList<string> itemSource, bool isEditable
         , object enumValue, double elementWidth, string commandName, object commandParam, object gridContext, bool dragRightBorder = false, bool dragBottomBorder = false,
            bool isEnable = true, bool isRead = false)
        {
            // The left and top lines are always 1. dragRightBorder sets the right line and
            // dragBottomBorder sets the bottom line, because Thickness takes left, top, right,
            // bottom.
            int bottom = dragRightBorder ? 1 : 0;
            int right = dragBottomBorder ? 1 : 0;
            var border = new Border
            {
                BorderBrush = TableHelper.TabHaedBackground,
                BorderThickness = new Thickness(1, 1, bottom, right),
                Padding = new Thickness(2, 1, 2, 1)
            };


            // The application's CustomComboBox style is applied only when that resource exists. If
            // it is missing, the box keeps its default look.
            var combobox = new NoMouseWheelCombox();


            if (elementWidth != 0)
            {
                combobox.Width = elementWidth;
                border.HorizontalAlignment = HorizontalAlignment.Left;
            }
            var style = Application.Current.TryFindResource("CustomComboBox");
            if (style!= null)
                combobox.Style = style as Style;
            // The selection binding has no Source, so its path is resolved against bindingSource
            // through DataContext. The items are the string list passed in.
            combobox.DataContext = bindingSource;
            combobox.ItemsSource = itemSource;


            var binding = new Binding();
            binding.Path = new PropertyPath(bindingPath);
            binding.Mode = BindingMode.TwoWay;
            combobox.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, binding);
            combobox.IsEnabled = isEnable;
            combobox.IsEditable = isEditable;
            combobox.IsReadOnly = isRead;
            combobox.Height = 25;
            border.Child = combobox;
            // The text is cached only for editable boxes, because only they can end up with typed
            // text that differs from a list item.
            if (isEditable)
            {
                _customComboBoxTexts.TryAdd(combobox.GetHashCode(),combobox.Text);
            }
            // With no command names, the box only updates its bound property and never calls into
            // gridContext.
            if (!string.IsNullOrWhiteSpace(commandName))
            {
                combobox.AddHandler(System.Windows.Controls.Primitives.Selector.SelectionChangedEvent, new RoutedEventHandler((s, e) =>
                {
                    var combox = s as ComboBox;
                    // The IsLoaded check skips selection changes that happen before the box is
                    // loaded, such as the first value arriving through the binding, so commands
                    // run only for later selection changes.
                    if (combox.IsLoaded)
                    {
                        var obj = gridContext;

                        // The argument is the selected item and the extra parameter joined by
                        // Constant.MULTIPLE_CHOICE_SEPARATOR. A null selected item or a null
                        // parameter contributes an empty string on its side of the separator.
                        var args = combox.SelectedItem?.ToString() + Constant.MULTIPLE_CHOICE_SEPARATOR + commandParam?.ToString();
                        // Several method names can be chained with '|'. For example,
                        // "Update|Refresh" calls Update and then Refresh on gridContext, each with
                        // the same argument.
                        var commands = commandName.Split('|');
                        foreach (var cmd in commands)
                        {
                            obj.CallMethod(cmd, args);
                        }

                    }
                    // Marking the event handled stops this SelectionChanged from bubbling up to
                    // enclosing selector controls, whether or not commands ran.
                    e.Handled = true;
                }));
                if (isEditable)
                {
                    // Typed text does not always raise a selection change, so for editable boxes
                    // the commands also run when the box becomes hidden.
                    combobox.IsVisibleChanged += ((s, e) =>
                    {
                        var newVal = e.NewValue;
                        if (newVal is Boolean && (bool)newVal == false)
                        {
                            var combox = s as ComboBox;
                            string oriText;
                            // The commands run only when the current text differs from the text
                            // cached at creation. The cache is not updated afterwards, so every
                            // later hide with a still-different text calls them again, passing the
                            // raw text rather than the joined argument.
                            if (_customComboBoxTexts.TryGetValue(combox.GetHashCode(),out oriText) && oriText!=combox.Text)
                            {
                                var commands = commandName.Split('|');
                                foreach (var cmd in commands)
                                {
                                    gridContext.CallMethod(cmd, combox.Text);
                                }
                            }
                        }
                    });
                }
            }
            Grid.SetRow(border, row);
            Grid.SetColumn(border, column);
            return border;
        }


        /// <summary>
        /// 创建列表数据源的 combox
        /// </summary>
        /// <param name="bindingSource"></param>
        /// <param name="bindingPath"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="itemSource"></param>
        /// <param name="isEditable"></param>
        /// <param name="isUseEnumDes"></param>
        /// <param name="enumValue"></param>
        /// <param name="elementWidth"></param>
        /// <param name="commandName"></param>
        /// <param name="gridContext"></param>
        /// <param name="dragRightBorder"></param>
        /// <param name="dragBottomBorder"></param>
        /// <param name="isEnable"></param>
        /// <returns></returns>
        private static Border CreateItemsComboBox(object bindingSource, string bindingPath, int row, int column, IList<string> itemSource, bool isEditable, bool isUseEnumDes
          , object enumValue, double elementWidth, string commandName, object gridContext, bool dragRightBorder = false, bool dragBottomBorder = false, bool isEnable = true)
        {
            // The border lines follow the same rule as CreateComboBox: the left and top lines are
            // fixed, and the two flags add the right and bottom lines.
            int bottom = dragRightBorder ? 1 : 0;
            int right = dragBottomBorder ? 1 : 0;
            var border = new Border
            {
                BorderBrush = TableHelper.TabHaedBackground,
                BorderThickness = new Thickness(1, 1, bottom, right),
                Padding = new Thickness(2, 1, 2, 1)
            };
            // When enum descriptions are requested, an EnumComboBox is used and is given the item
            // list as its EnumTypeProperty value. Otherwise the plain branch lists the strings
            // directly.
            if (isUseEnumDes)
            {
                var combobox = new EnumComboBox();
                if (elementWidth != 0)
                {
                    combobox.Width = elementWidth;
                    border.HorizontalAlignment = HorizontalAlignment.Left;
                }
                combobox.DataContext = bindingSource;
                combobox.IsEditable = isEditable;
                combobox.SetValue(EnumComboBox.EnumTypeProperty, itemSource);

                // The value bindings are created only when enumValue is non-null. Without it, the
                // box shows choices but is not bound to the source.
                if (enumValue != null)
                {
                    var binding = new Binding();
                    binding.Path = new PropertyPath(bindingPath);
                    binding.Mode = BindingMode.TwoWay;
                    combobox.SetBinding(EnumComboBox.SelectedEnumValueProperty, binding);
                    combobox.SetBinding(ComboBox.TextProperty, binding);
                }
                // IsEnabled follows the property named by
                // Constant.IS_ENABLE_PARENT_CONTROL_PROPERTY on the nearest BaseModelGrid
                // ancestor. The binding only resolves once the box is inside such a grid.
                var enablebinding = new Binding(Constant.IS_ENABLE_PARENT_CONTROL_PROPERTY)
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(BaseModelGrid), 1)
                };
                combobox.SetBinding(FrameworkElement.IsEnabledProperty, enablebinding);

                border.Child = combobox;
                if (isEditable)
                {
                    _customComboBoxTexts.TryAdd(combobox.GetHashCode(), combobox.Text);
                }
                if (!string.IsNullOrWhiteSpace(commandName))
                {
                    combobox.AddHandler(System.Windows.Controls.Primitives.Selector.SelectionChangedEvent, new RoutedEventHandler((s, e) =>
                    {
                        var combox = s as EnumComboBox;
                        if (combox.IsLoaded)
                        {
                            // In this branch gridContext is cast to ProjectNumberInfo before the
                            // methods are called, so another type gives null here. The selected
                            // item itself, not a joined string, is passed as the argument.
                            var g = gridContext as ProjectNumberInfo;
                            var commands = commandName.Split('|');
                            foreach (var cmd in commands)
                            {
                                g.CallMethod(cmd, combox.SelectedItem);
                            }
                        }
                        e.Handled = true;
                    }));
                    // Uses the same hide check as CreateComboBox: if the text differs from the
                    // cached first text, each named method receives the current text.
                    combobox.IsVisibleChanged += ((s, e) => {
                        var newVal = e.NewValue;
                        if (newVal is Boolean && (bool)newVal == false)
                        {
                            var combox = s as EnumComboBox;
                            string oriText;
                            if (_customComboBoxTexts.TryGetValue(combox.GetHashCode(), out oriText) && oriText != combox.Text)
                            {
                                var g = gridContext as ProjectNumberInfo;
                                var commands = commandName.Split('|');
                                foreach (var cmd in commands)
                                {
                                    g.CallMethod(cmd, combox.Text);
                                }
                            }
                        }
                    });
                }
            }
            else
            {
                // The plain branch styles and sizes the box the same way CreateComboBox does,
                // using the string list as its items.
                var combobox = new NoMouseWheelCombox();
                var style = Application.Current.TryFindResource("CustomComboBox");
                if (style != null)
                    combobox.Style = style as Style;
                if (elementWidth != 0)
                {
                    combobox.Width = elementWidth;
                    border.HorizontalAlignment = HorizontalAlignment.Left;
                }
                combobox.DataContext = bindingSource;
                combobox.ItemsSource = itemSource;
                var binding = new Binding();
                binding.Path = new PropertyPath(bindingPath);
                binding.Mode = BindingMode.TwoWay;
                combobox.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, binding);
                // SelectedItem and Text are both bound to the same path. For an editable box this
                // means typed text also reaches the source, not just list picks.
                combobox.SetBinding(ComboBox.TextProperty, binding);

                var enablebinding = new Binding(Constant.IS_ENABLE_PARENT_CONTROL_PROPERTY)
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(BaseModelGrid), 1)
                };
                combobox.SetBinding(FrameworkElement.IsEnabledProperty, enablebinding);

                combobox.IsEditable = isEditable;
                // Assigning IsEnabled here sets a local value, which in WPF takes the place of the
                // ancestor binding set just above. So in this branch the isEnable argument decides
                // whether the box is enabled.
                combobox.IsEnabled = isEnable;
                border.Child = combobox;
                if (isEditable)
                {
                    _customComboBoxTexts.TryAdd(combobox.GetHashCode(), combobox.Text);
                }
                if (!string.IsNullOrWhiteSpace(commandName))
                {
                    combobox.AddHandler(System.Windows.Controls.Primitives.Selector.SelectionChangedEvent, new RoutedEventHandler((s, e) =>
                    {
                        var combox = s as ComboBox;
                        if (combox.IsLoaded)
                        {
                            var g = gridContext;
                            var commands = commandName.Split('|');
                            foreach (var cmd in commands)
                            {
                                g.CallMethod(cmd, combox.SelectedItem);
                            }
                        }
                        e.Handled = true;
                    }));
                    combobox.IsVisibleChanged += ((s, e) => {
                        var newVal = e.NewValue;
                        if (newVal is Boolean && (bool)newVal == false)
                        {
                            var combox = s as ComboBox;
                            string oriText;
                            if (_customComboBoxTexts.TryGetValue(combox.GetHashCode(), out oriText) && oriText != combox.Text)
                            {
                                var g = gridContext as ProjectNumberInfo;
                                var commands = commandName.Split('|');
                                foreach (var cmd in commands)
                                {
                                    g.CallMethod(cmd, combox.Text);
                                }
                            }
                        }
                    });
                }
            }

            Grid.SetRow(border, row);
            Grid.SetColumn(border, column);
            return border;
        }




        /// <summary>
        /// 创建报表构建时使用的 combox
        /// </summary>
        /// <param name="bindingSource"></param>
        /// <param name="bindingPath"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="type"></param>
        /// <param name="enumValue"></param>
        /// <param name="elementWidth"></param>
        /// <param name="commandName"></param>
        /// <returns></returns>
        public static Border CreateComboBox(object bindingSource, string bindingPath, int row, int column, Type type, bool isEditable, bool isUseEnumDes
          , object enumValue, double elementWidth, string commandName, object gridContext, bool dragRightBorder = false, bool dragBottomBorder = false)
        {
            int bottom = dragRightBorder ? 1 : 0;
            int right = dragBottomBorder ? 1 : 0;
            var border = new Border
            {
                BorderBrush = TableHelper.TabHaedBackground,
                BorderThickness = new Thickness(1, 1, bottom, right),
                Padding = new Thickness(2, 1, 2, 1)
            };
            // Same layout as CreateItemsComboBox, but the choices come from an enum type instead
            // of a string list. The commands behave the same way.
            if (isUseEnumDes)
            {
                var combobox = new EnumComboBox();
                if (elementWidth != 0)
                {
                    combobox.Width = elementWidth;
                    border.HorizontalAlignment = HorizontalAlignment.Left;
                }
                combobox.DataContext = bindingSource;
                combobox.IsEditable = isEditable;
                // The EnumComboBox receives the enum Type itself and builds its own choices from
                // it.
                combobox.SetValue(EnumComboBox.EnumTypeProperty, type);

                if (enumValue != null)
                {
                    var binding = new Binding();
                    binding.Path = new PropertyPath(bindingPath);
                    binding.Mode = BindingMode.TwoWay;
                    combobox.SetBinding(EnumComboBox.SelectedEnumValueProperty, binding);
                    combobox.SetBinding(ComboBox.TextProperty, binding);
                }
                var enablebinding = new Binding(Constant.IS_ENABLE_PARENT_CONTROL_PROPERTY)
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(BaseModelGrid), 1)
                };
                combobox.SetBinding(FrameworkElement.IsEnabledProperty, enablebinding);

                border.Child = combobox;
                if (isEditable)
                {
                    _customComboBoxTexts.TryAdd(combobox.GetHashCode(), combobox.Text);
                }
                if (!string.IsNullOrWhiteSpace(commandName))
                {
                    combobox.AddHandler(System.Windows.Controls.Primitives.Selector.SelectionChangedEvent, new RoutedEventHandler((s, e) =>
                    {
                        var combox = s as EnumComboBox;
                        if (combox.IsLoaded)
                        {
                            var g = gridContext as ProjectNumberInfo;
                            var commands = commandName.Split('|');
                            foreach (var cmd in commands)
                            {
                                g.CallMethod(cmd, combox.SelectedItem);
                            }
                        }
                        e.Handled = true;
                    }));
                    combobox.IsVisibleChanged +=( (s, e) => {
                        var newVal = e.NewValue;
                        if (newVal is Boolean && (bool)newVal == false)
                        {
                            var combox = s as EnumComboBox;
                            string oriText;
                            if (_customComboBoxTexts.TryGetValue(combox.GetHashCode(), out oriText)&& oriText!=combox.Text)
                            {
                                var g = gridContext as ProjectNumberInfo;
                                var commands = commandName.Split('|');
                                foreach (var cmd in commands)
                                {
                                    g.CallMethod(cmd, combox.Text);
                                }
                            }
                        }
                    });
                }
            }
            else
            {
                var combobox = new NoMouseWheelCombox();
                var style =Application.Current.TryFindResource("CustomComboBox");
                if (style != null)
                    combobox.Style = style as Style;
                if (elementWidth != 0)
                {
                    combobox.Width = elementWidth;
                    border.HorizontalAlignment = HorizontalAlignment.Left;
                }
                combobox.DataContext = bindingSource;
                // Enum.GetValues supplies every member of the type as an item, so SelectedItem
                // holds an enum value and not a string.
                combobox.ItemsSource = Enum.GetValues(type);
                var binding = new Binding();
                binding.Path = new PropertyPath(bindingPath);
                binding.Mode = BindingMode.TwoWay;
                combobox.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, binding);
                // Binding Text as well lets an editable box push typed text to the same source
                // path. No IsEnabled value is assigned in this overload, so the ancestor binding
                // stays in control.
                combobox.SetBinding(ComboBox.TextProperty, binding);

                var enablebinding = new Binding(Constant.IS_ENABLE_PARENT_CONTROL_PROPERTY)
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(BaseModelGrid), 1)
                };
                combobox.SetBinding(FrameworkElement.IsEnabledProperty, enablebinding);

                combobox.IsEditable = isEditable;
                border.Child = combobox;
                if (isEditable)
                {
                    _customComboBoxTexts.TryAdd(combobox.GetHashCode(), combobox.Text);
                }
                if (!string.IsNullOrWhiteSpace(commandName))
                {
                    combobox.AddHandler(System.Windows.Controls.Primitives.Selector.SelectionChangedEvent, new RoutedEventHandler((s, e) =>
                    {
                        var combox = s as ComboBox;
                        if (combox.IsLoaded)
                        {
                            var g = gridContext;
                            var commands = commandName.Split('|');
                            foreach (var cmd in commands)
                            {
                                g.CallMethod(cmd, combox.SelectedItem);
                            }

                        }
                        e.Handled = true;
                    }));
                    combobox.IsVisibleChanged += ((s, e) => {
                        var newVal = e.NewValue;
                        if (newVal is Boolean && (bool)newVal == false)
                        {
                            var combox = s as ComboBox;
                            string oriText;
                            if (_customComboBoxTexts.TryGetValue(combox.GetHashCode(), out oriText) && oriText != combox.Text)
                            {
                                var g = gridContext as ProjectNumberInfo;
                                var commands = commandName.Split('|');
                                foreach (var cmd in commands)
                                {
                                    g.CallMethod(cmd, combox.Text);
                                }
                            }
                        }
                    });
                }
            }

            Grid.SetRow(border, row);
            Grid.SetColumn(border, column);
            return border;
        }

        /// <summary>
        /// 创建文本
        /// </summary>
        /// <param name="bindingSource"></param>
        /// <param name="bindingPath"></param>
        /// <param name="maxLength"></param>
        /// <param name="inputValid"></param>
        /// <param name="IsEnabled"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        public static FieldTextBox CreateTextBox(object bindingSource, string bindingPath, int maxLength, string inputValid, string commndName,    //变更原始值的方法和response上下文中对应的方法
            string commandParam, object gridContext, bool IsEnabled = true, double width = 0)
        {
            // Returns the bare text box with no border or grid position, for callers that place it
            // themselves.
            var textbox = new FieldTextBox
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                HorizontalContentAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                TextWrapping = System.Windows.TextWrapping.Wrap,
                Margin = new Thickness(1, 1, 1, 1),
                UndoLimit = 0
            };
            // As in the grid text box, 0 means no byte limit is set on the FieldTextBox.
            if (maxLength != 0)
            { textbox.MaxByteLength = maxLength; }

            textbox.IsEnabled = IsEnabled;

            if (width > 0)
            {
                textbox.Width = width;
            }
            // The binding uses an explicit source and a two-way path, so edits are written back to
            // bindingSource.
            var binding = new Binding();
            binding = new Binding
            {
                Source = bindingSource
            };
            binding.Path = new PropertyPath(bindingPath);
            binding.Mode = BindingMode.TwoWay;

            textbox.SetBinding(TextBox.TextProperty, binding);

            if (inputValid != null)
            {
                textbox.ValidRegex = inputValid;
            }

            // The commands run when focus leaves the box, after the two-way binding has normally
            // written the text back.
            textbox.AddHandler(UIElement.LostFocusEvent,
                new RoutedEventHandler((s, e) =>
                {
                    var editbox = s as TextBox;
                    // Focus changes before the box is loaded do not call any methods.
                    if (editbox.IsLoaded)
                    {
                        var g = gridContext;
                        if (!string.IsNullOrEmpty(commndName))
                        {
                            // Each '|'-separated name is called on gridContext with the fixed
                            // commandParam, not the typed text. An empty or null name string calls
                            // nothing.
                            var commands = commndName.Split('|');
                            foreach (var cmd in commands)
                            {
                                g.CallMethod(cmd, commandParam);
                            }
                        }
                    }
                }));

            return textbox;
        }


    }
}
