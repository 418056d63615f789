/*
 * Builds a form inside a WPF Grid from a list of ProjectNumberInfo items, one grid row per shown
 * item. Column 0 holds the title, or a check box when selection is on; column 1 holds an input
 * control chosen by the item's matching ValidateInfo type; column 2 holds a required marker and
 * column 3 a validation message. The ViewModel, ProjectEditInfo and DataSource dependency
 * properties only copy their values into plain fields. The rows are built when DataSource arrives
 * after ProjectEditInfo, or otherwise on Loaded. Input controls report focus changes to the view
 * model through InputEnter and InputLeave and can run pipe-separated command names, while the
 * static _isFirstTimeEnter flag and TabBorderBrush are shared by every instance.
 */
namespace FileVerification.WPFBase.CustomControls
{
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Interop;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Controls.Primitives;
    using Xceed.Wpf.Toolkit;
    using Xceed.Wpf.Toolkit.Primitives;
    using FileVerification.Common;
    using FileVerification.Common.Entities;
    using FileVerification.Model;
    using FileVerification.WPFBase.Converter;
    using FileVerification.WPFBase.Core;
    using System.Linq;
    using FileVerification.WPFBase.UserControls;
    using System.Xml.Linq;
    using Action = Caliburn.Micro.Action;

    /// <summary>
    /// 用于布置输入及显示控件的表
    /// </summary>
    public class BaseModelGrid : Grid
    {
        /// <summary>
        /// Set after a build triggered by a DataSource change; the Loaded handler checks it so that
        /// path does not build the rows again.
        /// </summary>
        private bool _isInited;
        /// <summary>
        /// Page view model copied from the ViewModel dependency property. Focus, selection and
        /// command callbacks in the builders are sent to it, so it must be set before the user
        /// interacts with the form.
        /// </summary>
        private object _viewModel;
        /// <summary>
        /// Supplies ValidateList, SelectList, IsShowSelect, IsDisabledEdit and TemplateTypeStr.
        /// CreateGridItems dereferences it for each item, so building requires it to be non-null.
        /// </summary>
        private ProjectEditInfo _projectEditInfo;
        /// <summary>
        /// Items to render, in display order. The picker buttons and the linked-type check in
        /// CreateTextControl also read it later to look up other items.
        /// </summary>
        private ThreadSafeObservableCollection<ProjectNumberInfo> _projectNumberList;

        /// <summary>
        /// 文本框背景色和边框
        /// </summary>
        public static Brush TabBorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF96A1B0"));

        /// <summary>
        /// 页容器视图模型
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(object), typeof(BaseModelGrid), new FrameworkPropertyMetadata(OnViewModelPropertyChanged));


        /// <summary>
        /// 数据集合
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register("DataSource", typeof(ThreadSafeObservableCollection<ProjectNumberInfo>), typeof(BaseModelGrid), new FrameworkPropertyMetadata(OnDataSourcePropertyChanged));

        /// <summary>
        /// 项目视图模型
        /// </summary>
        public static readonly DependencyProperty ProjectEditInfoProperty = DependencyProperty.Register("ProjectEditInfo", typeof(ProjectEditInfo), typeof(BaseModelGrid), new FrameworkPropertyMetadata(OnProjectEditInfoPropertyChanged));

        /// <summary>
        /// 是否首次进入控件
        /// </summary>
        public static bool _isFirstTimeEnter = true;

        /// <summary>
        /// 是否已根据数据动态创建控件
        /// </summary>
        public bool IsInited { get => _isInited; set => _isInited = value; }

        /// <summary>
        /// Maps a combo box's GetHashCode to the Text it had when built, for editable combo boxes
        /// only. The IsVisibleChanged handlers compare against it to detect a typed change. Entries
        /// are added with TryAdd, are not removed or updated here, and Children.Clear in
        /// CreateGridItems leaves them in place.
        /// </summary>
        private ConcurrentDictionary<int, string> _comboboxInitVals = new ConcurrentDictionary<int, string>();

        /// <summary>
        /// 页容器视图模型
        /// </summary>
        public object ViewModel { get => _viewModel; set => _viewModel = value; }

        /// <summary>
        /// 项目视图模型
        /// </summary>
        public ProjectEditInfo ProjectEditInfo { get => _projectEditInfo; set => _projectEditInfo = value; }

        /// <summary>
        /// 数据源
        /// </summary>
        public ThreadSafeObservableCollection<ProjectNumberInfo> ProjectNumberList { get => _projectNumberList; set => _projectNumberList = value; }


        /// <summary>
        /// 初始化类
        /// </summary>
        public BaseModelGrid()
        {
            // Deferred build. If DataSource was set before ProjectEditInfo,
            // OnDataSourcePropertyChanged skipped building, so the rows are built once the control
            // loads, provided the list is present.
            this.Loaded += (a, b) =>
            {
                // This path does not set IsInited, so each later Loaded event rebuilds the rows as
                // long as the list is non-null.
                if (ProjectNumberList != null && !IsInited)
                {
                    // CreateGridItems reads ProjectEditInfo.ValidateList for each item, so
                    // ProjectEditInfo must already be set when Loaded fires.
                    CreateGridItems();
                }
            };
        }
        /// <summary>
        /// 视图模型属性改变
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        public static void OnViewModelPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // The cast holds because the property is registered only for BaseModelGrid. The value
            // is stored without a type check because the property is typed object.
            var content = (BaseModelGrid)obj;
            content.ViewModel = args.NewValue;
        }

        /// <summary>
        /// 项目视图模型发生了改变
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        public static void OnProjectEditInfoPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var content = (BaseModelGrid)obj;
            // Only a ProjectEditInfo instance is copied. A null new value fails the is test, so
            // clearing the binding leaves the previous ProjectEditInfo in place.
            if (args.NewValue is ProjectEditInfo)
            {
                content.ProjectEditInfo = args.NewValue as ProjectEditInfo;
            }
        }

        /// <summary>
        /// 数据源发生了改变
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        public static void OnDataSourcePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var content = (BaseModelGrid)obj;
            // Null, or a collection of another type, is ignored, so the grid keeps its old list
            // and controls.
            if (args.NewValue is ThreadSafeObservableCollection<ProjectNumberInfo>)
            {
                var projectNumberInfos = args.NewValue as ThreadSafeObservableCollection<ProjectNumberInfo>;
                //创建动态表格
                content.ProjectNumberList = projectNumberInfos;
                // The grid is built here only when ProjectEditInfo is already known; otherwise the
                // Loaded handler builds it. Each new collection rebuilds the whole grid, because
                // CreateGridItems clears the previous children first.
                if (content.ProjectEditInfo != null)
                {
                    content.CreateGridItems();
                    // Marking the grid as built stops the Loaded handler from building it a second
                    // time.
                    content.IsInited = true;
                }

            }
        }

        /// <summary>
        /// 创建Grid内的控件
        /// </summary>
        private void CreateGridItems()
        {
            // Children and row definitions are cleared so that a rebuild replaces the rows instead
            // of appending to them. Column definitions are left as they are; cells are placed in
            // columns 0 to 3 by index.
            this.Children.Clear();
            RowDefinitions.Clear();
            // FindResource searches up the element tree and then the application resources, and
            // throws when the key is missing, so the hosting resources must define this brush.
            Brush rowTitleBackground = (Brush)FindResource("ProjectFormBaseGridLabelBackground");
            var gridBack = rowTitleBackground;
            // The same brush fills the grid and each title, marker and message cell.
            this.Background = gridBack;
            var redforeGround = new SolidColorBrush(Colors.Red);
            // Counts rendered rows, not items. Skipped items use no grid row, so with five items
            // where the second is hidden, the four shown land in rows 0 to 3.
            var row = 0;
            foreach (ProjectNumberInfo baseInfo in ProjectNumberList)
            {
                // Matched by Id with FirstOrDefault, so when ValidateList holds several entries
                // for one Id the first wins. An item with no entry is not shown at all.
                ValidateInfo validate = ProjectEditInfo.ValidateList.Where(v => v.Id == baseInfo.Id).FirstOrDefault();

                // Hidden items and the tip and special-character types produce no row and no row
                // definition.
                if (validate == null || baseInfo.IsHide || baseInfo.Type == Constants.TipType || baseInfo.Type == Constants.SpecCharType)
                {
                    continue;
                }

                var maxInputLength = 0;
                int maxLength = Helper.ToInt(validate.MaxLength);
                var regexValid = "";
                // The flags are string-encoded. Multiline and required need exactly "1", while
                // enabled is true for anything except "0", including null or empty.
                var isMultiline = validate.IsMultiLine == "1";
                var isRequired = validate.IsRequired == "1";
                bool isEnable = validate.IsEnabled != "0";
                var validMessage = validate.InputValid;
                bool isDecimal = false;
                // RowHeight is used only to size the grid row below, not to limit input; MaxLength
                // feeds the text box limit.
                maxInputLength = validate.RowHeight;

                // With IsShowSelect the title becomes a check box bound two-way to the item's
                // IsChecked, and toggling it either way asks the view model to run ChooseChanged.
                if (ProjectEditInfo.IsShowSelect)
                {
                    this.Children.Add(CreateLabel3(out CheckBox checkBox, rowTitleBackground, baseInfo.Name, row, 0, null, baseInfo, "IsChecked", HorizontalAlignment.Left, false, false, null, false, true, toolTip: baseInfo.ToolTip));
                    // The grid is stored in Tag so that CheckBox_Checked can reach it from the
                    // sender.
                    checkBox.Tag = this;
                    // 定义选中复选框事件
                    checkBox.Checked += CheckBox_Checked;
                    // Both events go to one handler, so checking and unchecking trigger the same
                    // call.
                    checkBox.Unchecked += CheckBox_Checked;

                }
                else
                {
                    this.Children.Add(CreateLabel(rowTitleBackground, baseInfo.Name, row, 0, null, HorizontalAlignment.Left, false, false, null, false, true, toolTip: baseInfo.ToolTip));
                }
                // A RowHeight of 0 gives an automatic row with a 30-pixel minimum. Any other value
                // becomes a fixed pixel height, so a RowHeight of 80 gives a row exactly 80 high
                // whatever its content.
                if (maxInputLength == 0)
                {
                    RowDefinitions.Add(new RowDefinition()
                    {
                        MinHeight = 30,
                    });
                }
                else
                {
                    RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(maxInputLength)
                    });
                }
                //最后一行底部有分割线
                bool leadedRow = row == ProjectNumberList.Count;
                // The branches are tested in order and the first match wins. The date test uses
                // Contains, so any type whose text includes Constants.DateFieldType is treated as
                // a date.
                if (validate.Type == Constants.IsCheckedFieldType)
                {
                    // Builds a yes/no pair with no commands and no enable path. WordFieldName is
                    // passed as the border tag, and the buttons are enabled only while
                    // ProjectEditInfo.IsDisabledEdit is false.
                    this.Children.Add(CreateCheckBoxControl(this, baseInfo, "Value", row, 1, typeof(Boolean), "", "", ViewModel, "", "否", "是", false, false, leadedRow, baseInfo.WordFieldName, ProjectEditInfo.IsDisabledEdit == false));
                }
                else if (validate.Type.Contains(Constants.DateFieldType) || validate.Type == Constants.YearDateFieldFieldType || validate.Type == Constants.DateTimeFieldType)
                {
                    // Date-only types are normalised before binding. A non-empty value without a
                    // hyphen is parsed with DateTime.TryParse, then rewritten as yyyy-MM-dd when
                    // the type equals DateFieldType, or as yyyy-MM for other types containing it;
                    // an unparseable value becomes empty. Values that already contain a hyphen are
                    // kept as they are.
                    if (validate.Type.ToLower() != Constants.DateTimeFieldType && validate.Type != Constants.YearDateFieldFieldType
                        && !string.IsNullOrEmpty(baseInfo.Value) && baseInfo.Value.IndexOf('-') == -1)
                    {
                        DateTime curDataTime;
                        if (DateTime.TryParse(baseInfo.Value, out curDataTime))
                        {
                            if (validate.Type == Constants.DateFieldType)
                            {
                                // This writes into the item itself, so the model's Value changes
                                // even if the user never edits the field.
                                baseInfo.Value = curDataTime.ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                baseInfo.Value = curDataTime.ToString("yyyy-MM");
                            }
                        }
                        else
                        {
                            baseInfo.Value = "";
                        }

                    }


                    // CreateDatePicker chooses the control by the exact type: DateFieldType or
                    // YearDateFieldFieldType get a date picker, and DateTimeFieldType gets a
                    // YearDatePicker. Anything else, including other types that merely contain
                    // DateFieldType, gets a date-time picker.
                    this.Children.Add(CreateDatePicker(this, baseInfo, "Value", row, 1, typeof(DateTime), "", validate.CommandName, validate.Type, false, leadedRow, isEnable: ProjectEditInfo.IsDisabledEdit == false));
                }
                else if (validate.Type == Constants.TextFieldType || validate.Type == Constants.AreaFieldType || validate.Type == Constants.NumberFieldType)
                {
                    // Number fields replace the InputValid text with Constants.NumberType. Because
                    // of the positional call below, this value ends up as the text box's
                    // ValidRegex.
                    if (validate.Type == Constants.NumberFieldType)
                    {
                        validMessage = Constants.NumberType;
                    }
                    // The field is editable only when it is enabled and the project is not locked
                    // for editing. Otherwise a grey read-only box bound to the same Value is
                    // shown.
                    if (isEnable && ProjectEditInfo.IsDisabledEdit == false)
                    {
                        // Positional mapping: the empty local regexValid lands in the tips
                        // parameter, so no tip is drawn, and validMessage lands in the regexValid
                        // parameter. isDecimal is false here, so the trailing-dot completion in
                        // the lost-focus handler is not used from this call, and isVlidateText
                        // true enables the box.
                        this.Children.Add(
                         CreateTextControl(baseInfo, "Value", row, 1, maxLength, regexValid, isMultiline, isRequired, validMessage, isDecimal,
                              validate.CommandName, this, true, false, leadedRow, validate, baseInfo.ToolTip));
                    }
                    else
                    {
                        // The read-only box receives isRequired but no bottom border, and it gets
                        // no commands or validation.
                        this.Children.Add(CreateTextBoxReadolny(this, baseInfo, "Value", row, 1, regexValid,
                                                             isMultiline, isRequired, false));

                    }
                }
                else if (validate.Type == Constants.RichTextFieldType)
                {
                    // Passes Constants.RichTextFieldType as the text to display and isRequired as
                    // the border flag, which sets the right border width.
                    this.Children.Add(CreateRichTextControl(Constants.RichTextFieldType, this, baseInfo, row, 1, regexValid,
                    isMultiline, isRequired, false));
                }
                else if (validate.Type == Constants.CheckBoxFieldType && !string.IsNullOrEmpty(validate.CheckBoxType))
                {
                    // The option set is found by the entry's CheckBoxType. When none matches,
                    // column 1 stays empty but the marker and message cells are still added.
                    SelectInfo selectInfo = ProjectEditInfo.SelectList.Where(v => v.Type == validate.CheckBoxType).FirstOrDefault();
                    if (selectInfo != null)
                    {
                        // isReturnIdx is true for every CheckBoxValueMember other than the exact
                        // text Idx. The enabled flag here depends only on IsDisabledEdit, not on
                        // validate.IsEnabled.
                        this.Children.Add(CreateCheckBox(this, selectInfo.OptionList, validate.CheckBoxValueMember != "Idx", baseInfo, "Value", row, 1, 0, 0, validate.CommandName, 1, 1, ProjectEditInfo.IsDisabledEdit == false));
                    }
                }
                else if (validate.Type == Constants.CheckBoxMultFieldType && !string.IsNullOrEmpty(validate.CheckBoxType))
                {
                    SelectInfo selectInfo = ProjectEditInfo.SelectList.Where(v => v.Type == validate.CheckBoxType).FirstOrDefault();
                    if (selectInfo != null)
                    {
                        // Options are copied by their Value text, and an empty entry is put first
                        // when none exists, giving a blank choice at the top.
                        ObservableCollection<string> filterList = new ObservableCollection<string>();
                        foreach (OptionInfo info in selectInfo.OptionList)
                        {
                            filterList.Add(info.Value);
                        }
                        if (!filterList.Contains(""))
                        {
                            filterList.Insert(0, "");
                        }

                        // The stored value is a semicolon-separated list and empty pieces are
                        // dropped, so A;;B gives two selections, A and B, and a null Value gives
                        // none.
                        string[] txtValues = (baseInfo.Value == null ? "" : baseInfo.Value).Split(';').Where(x => !string.IsNullOrEmpty(x)).ToArray();


                        // The wrapper holds both the choices and the current selection.
                        // CreateMultiCheckComboBoxControl binds ItemsSource to Items and the
                        // selected items two-way to SelectItems.
                        CheckComboBoxData singleCheckBoxData = new CheckComboBoxData()
                        {
                            Items = filterList,
                            SelectItems = new ObservableCollection<string>(txtValues)
                        };
                        this.Children.Add(CreateMultiCheckComboBoxControl(this, baseInfo, "Value", row, 1, singleCheckBoxData, baseInfo.Value, 0, validate.CommandName, ViewModel, false, leadedRow, isEnable && ProjectEditInfo.IsDisabledEdit == false));
                    }
                }
                else

                {
                    // Any other type is treated as the name of an option set, so SelectList is
                    // searched for an entry whose Type equals the validate type. If none matches,
                    // no input control is added for the row.
                    SelectInfo selectInfo = ProjectEditInfo.SelectList.Where(v => v.Type == validate.Type).FirstOrDefault();

                    if (selectInfo != null)

                    {
                        IList<string> filterList = new List<string>();
                        foreach (OptionInfo info in selectInfo.OptionList)
                        {
                            filterList.Add(info.Value);
                        }
                        if (!filterList.Contains(""))
                        {
                            filterList.Insert(0, "");
                        }
                        // ComboxCanEditable becomes the combo's IsEditable. isEditableTextBox is
                        // passed as false, so this call uses the NoMouseWheelCombox branch of
                        // CreateComboBox.
                        var comboxItemEanble = validate.ComboxCanEditable;
                        {
                            this.Children.Add(CreateComboBox(this, baseInfo, "Value", row, 1, filterList, comboxItemEanble, false, baseInfo.Value, 0, validate.CommandName, ViewModel, false, leadedRow, isEnable && ProjectEditInfo.IsDisabledEdit == false));
                        }
                    }
                }

                // Only required rows get a message. PropertyValidConverter receives the item's
                // IsRequired and Value, and its result becomes the text of the column 3 cell,
                // re-evaluated when either source property raises a change.
                var multiBinding = new MultiBinding();
                if (isRequired)
                {
                    multiBinding.Converter = new PropertyValidConverter();
                    multiBinding.Bindings.Add(new Binding
                    {
                        Source = baseInfo,
                        Path = new PropertyPath("IsRequired")
                    });
                    multiBinding.Bindings.Add(new Binding
                    {
                        Source = baseInfo,
                        Path = new PropertyPath("Value")
                    });
                    multiBinding.ConverterParameter = "Value";
                }
                else
                {
                    // A null binding makes CreateLabel show the empty text passed for column 3
                    // instead.
                    multiBinding = null;
                }
                // The marker cell shows the literal "1" only for required rows and is blank
                // otherwise; it is drawn in red.
                var middleValue = string.Empty;
                if (isRequired)
                {
                    middleValue = "1";
                }
                // isRequired goes to the isLegalPerson parameter, so on a required multiline row
                // this cell does not get the 60-pixel minimum height.
                this.Children.Add(
                       CreateLabel(rowTitleBackground, middleValue, row, 2, redforeGround, HorizontalAlignment.Left, true, leadedRow, null, isMultiline, true, isRequired, toolTip: baseInfo.ToolTip));
                //右边验证消息
                this.Children.Add(
                    CreateLabel(rowTitleBackground, "", row, 3, redforeGround, HorizontalAlignment.Left, true, leadedRow, multiBinding, isMultiline, true, toolTip: baseInfo.ToolTip));
                // Incremented only after all four cells are added, which keeps every cell of one
                // item on the same grid row.
                row++;
            }
        }

        /// <summary>
        /// 选择框选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Handles both Checked and Unchecked. It proceeds only for a CheckBox whose Tag holds
            // a BaseModelGrid.
            if (sender is CheckBox checkBox && checkBox.Tag is BaseModelGrid baseModelGrid)
            {
                // Reflection looks for a public method named ChooseChanged on the view model of
                // the grid found in Tag.
                if (baseModelGrid.ViewModel.GetType().GetMethod("ChooseChanged") != null)
                {
                    // Caliburn.Micro's Action.Invoke runs ChooseChanged on this grid's ViewModel
                    // with no parameters.
                    Action.Invoke(ViewModel, "ChooseChanged", null, null, null, (object[])null);
                }
            }
        }

        //2.3.9.5.新增带勾填表文本框
        private static Border CreateTextBoxReadolny(BaseModelGrid grid, object bindingSource, string bindingPath, int row, int column, string tips, bool multiline, bool isRequired = false, bool validateBorder = false)
        {
            // Only the bottom edge depends on validateBorder; the left, top and right edges are
            // always 1.
            int bottom = validateBorder ? 1 : 0;

            Border controlWarp = new Border()
            {
                BorderBrush = TabBorderBrush,
                BorderThickness = new Thickness(1, 1, 1, bottom),
                Padding = new Thickness(2, 1, 2, 1)
            };

            // Read-only and greyed, so the box shows the bound Value without accepting input.
            TextBox outputTextBox = new TextBox();
            outputTextBox.MinHeight = 23;
            outputTextBox.IsReadOnly = true;
            var converter = new System.Windows.Media.BrushConverter();
            var brush = (Brush)converter.ConvertFromString("#E3E9EF");
            outputTextBox.Background = brush;
            Brush foreground = new SolidColorBrush(Colors.Gray);
            outputTextBox.Foreground = foreground;
            //初始化光标位置，防止触发文本变换事件。
            outputTextBox.UndoLimit = 0;
            // Wrapping and Return are on, so long text breaks into several lines inside the box.
            outputTextBox.TextWrapping = TextWrapping.Wrap;
            outputTextBox.AcceptsReturn = true;

            //多行输入不增加高度，以滚动条方式
            if (multiline)
            {
                // Multiline rows get a three-line box with a permanent vertical scroll bar inside
                // a border at least 60 high; single-line rows centre their text instead.
                outputTextBox.MinLines = 3;
                controlWarp.MinHeight = 60;
                outputTextBox.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible;
            }
            else
            {
                //单行居中
                outputTextBox.VerticalContentAlignment = VerticalAlignment.Center;

            }
            outputTextBox.MinWidth = 250;

            // The binding uses an explicit Source, so it does not depend on the DataContext.
            Binding bindMe = new Binding();
            bindMe.Source = bindingSource;
            bindMe.Path = new PropertyPath(bindingPath);
            var model = bindingSource as ProjectNumberInfo;
            // Most builders here name their control decorater_ followed by the item Id. model is
            // bindingSource cast to ProjectNumberInfo, so any other source makes this line throw a
            // NullReferenceException.
            outputTextBox.Name = "decorater_" + model.Id;
            outputTextBox.SetBinding(TextBox.TextProperty, bindMe);

            // With tip text, the box and the tip go on a Canvas. The box is fixed at 250 wide and
            // the tip starts 255 from the left, 5 pixels past the box.
            if (!string.IsNullOrWhiteSpace(tips))
            {
                if (!multiline)
                {
                    outputTextBox.Height = 28;
                }
                outputTextBox.Width = 250;
                Canvas containMask = new Canvas();
                containMask.Children.Add(outputTextBox);
                TextBlock tbMask = new TextBlock();
                tbMask.Margin = new Thickness(255, 4, 0, 0);
                tbMask.Text = tips;
                containMask.Children.Add(tbMask);
                controlWarp.Child = containMask;
            }
            else
            {
                controlWarp.Child = outputTextBox;
            }

            // While the shared static _isFirstTimeEnter is true, focus is reported to the view
            // model with the item Id, and the box is focused again after a layout pass. In both
            // branches the event is marked handled, so it does not bubble further.
            outputTextBox.AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler((s, e) =>
            {
                if (_isFirstTimeEnter)
                {
                    e.Handled = true;
                    // 触发InputEnter事件
                    grid.ViewModel.CallMethod("InputEnter", model.Id);
                    var tbox = s as TextBox;
                    tbox.UpdateLayout();
                    tbox.Focus();
                }
                else
                {
                    e.Handled = true;
                }
            }));

            // Leaving the box calls InputLeave with null, where most other builders pass the Id.
            outputTextBox.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler((s, e) =>
            {
                // 触发InputLeave事件
                grid.ViewModel.CallMethod("InputLeave", null);
            }));

            Grid.SetColumn(controlWarp, column);
            Grid.SetRow(controlWarp, row);
            return controlWarp;
        }

        //2.3.9.5.新增带勾填表文本框
        private static Border CreateRichTextControl(string richTextField, BaseModelGrid grid, object bindingSource, int row, int column, string tips, bool multiline, bool border = false, bool validateBorder = false)
        {
            // The border flag draws the right edge and validateBorder draws the bottom edge.
            int right = border ? 1 : 0;
            int bottom = validateBorder ? 1 : 0;

            Border controlWarp = new Border()
            {
                BorderBrush = TabBorderBrush,
                BorderThickness = new Thickness(1, 1, right, bottom),
                Padding = new Thickness(2, 1, 2, 1)
            };

            TextBox outputTextBox = new TextBox();
            outputTextBox.MinHeight = 23;
            outputTextBox.IsReadOnly = true;
            var converter = new System.Windows.Media.BrushConverter();
            var brush = (Brush)converter.ConvertFromString("#E3E9EF");
            outputTextBox.Background = brush;
            Brush foreground = new SolidColorBrush(Colors.Gray);
            outputTextBox.Foreground = foreground;
            //初始化光标位置，防止触发文本变换事件。
            outputTextBox.UndoLimit = 0;
            outputTextBox.TextWrapping = TextWrapping.Wrap;
            outputTextBox.AcceptsReturn = true;
            // Like the other builders, this requires a ProjectNumberInfo source for the control
            // name.
            var model = bindingSource as ProjectNumberInfo;
            outputTextBox.Name = "decorater_" + model.Id;
            //多行输入不增加高度，以滚动条方式
            if (multiline)
            {
                outputTextBox.MinLines = 3;
                controlWarp.MinHeight = 60;
                outputTextBox.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible;
            }
            else
            {
                //单行居中
                outputTextBox.VerticalContentAlignment = VerticalAlignment.Center;

            }
            outputTextBox.MinWidth = 250;
            // Text is assigned once from richTextField and not bound, so this control neither
            // shows nor writes the model's Value.
            outputTextBox.Text = richTextField;

            if (!string.IsNullOrWhiteSpace(tips))
            {
                if (!multiline)
                {
                    outputTextBox.Height = 28;
                }
                outputTextBox.Width = 250;
                Canvas containMask = new Canvas();
                containMask.Children.Add(outputTextBox);
                TextBlock tbMask = new TextBlock();
                tbMask.Margin = new Thickness(255, 4, 0, 0);
                tbMask.Text = tips;
                containMask.Children.Add(tbMask);
                controlWarp.Child = containMask;
            }
            else
            {
                controlWarp.Child = outputTextBox;
            }

            // Same focus handling as the read-only box: InputEnter with the Id while the shared
            // flag is true, and the event is always handled.
            outputTextBox.AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler((s, e) =>
            {
                if (_isFirstTimeEnter)
                {
                    e.Handled = true;
                    // 触发InputEnter事件
                    grid.ViewModel.CallMethod("InputEnter", model.Id);
                    var tbox = s as TextBox;
                    tbox.UpdateLayout();
                    tbox.Focus();
                }
                else
                {
                    e.Handled = true;
                }
            }));

            // InputLeave receives null here as well.
            outputTextBox.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler((s, e) =>
            {
                // 触发InputLeave事件
                grid.ViewModel.CallMethod("InputLeave", null);
            }));

            Grid.SetColumn(controlWarp, column);
            Grid.SetRow(controlWarp, row);
            return controlWarp;
        }

        //2.3.9.5.新增带勾填表文本框
        private Border CreateTextControl(object bindingSource, string bindingPath, int row, int column, int maxLenth, string tips, bool multiline, bool isRequired, string regexValid, bool isDecimal, string commandName, BaseModelGrid grid, bool isVlidateText = false, bool border = false, bool validateBorder = false, ValidateInfo validateInfo = null, string toolTip = "")
        {
            // Only the bottom edge depends on validateBorder, matching the other input borders.
            int bottom = validateBorder ? 1 : 0;

            Border controlWarp = new Border()
            {
                BorderBrush = TabBorderBrush,
                BorderThickness = new Thickness(1, 1, 1, bottom),
                Padding = new Thickness(2, 1, 2, 1)
            };

            // The DockPanel fills its last child, so the optional button and tip are added first
            // and docked right, and the text box is added last so that it takes the remaining
            // width.
            DockPanel dockPanel = new DockPanel();
            dockPanel.LastChildFill = true;

            FieldTextBox outputTextBox = new FieldTextBox();
            // validateInfo is dereferenced here, so despite its null default it must be supplied.
            // The name uses the ValidateInfo Id, which equals the item Id because of the lookup in
            // CreateGridItems.
            outputTextBox.Name = "decorater_" + validateInfo.Id;
            // The TextBoxWarpError style is applied only if the application defines it;
            // TryFindResource returns null instead of throwing.
            object tbStyle = Application.Current.TryFindResource("TextBoxWarpError");
            if (tbStyle != null)
            {
                outputTextBox.Style = tbStyle as Style;
            }

            if (!string.IsNullOrEmpty(toolTip))
            {
                outputTextBox.ToolTip = toolTip;
            }

            outputTextBox.MinHeight = 23;
            //初始化光标位置，防止触发文本变换事件。
            outputTextBox.UndoLimit = 0;

            //多行输入不增加高度，以滚动条方式
            if (maxLenth > 100)
            {
                outputTextBox.TextWrapping = TextWrapping.Wrap;
                outputTextBox.AcceptsReturn = true;
            }

            if (multiline)
            {
                outputTextBox.MinLines = 3;
                controlWarp.MinHeight = 60;
                outputTextBox.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible;
            }
            else
            {
                //单行居中
                outputTextBox.VerticalContentAlignment = VerticalAlignment.Center;
            }
            // isVlidateText enables the box, and CreateGridItems passes true because it only calls
            // this builder for editable fields.
            outputTextBox.IsEnabled = isVlidateText;
            outputTextBox.MinWidth = 250;


            // The width follows the column's rendered width minus one pixel, so a 400-wide column
            // gives 399. Before the first layout ActualWidth is 0 and only the 250 minimum
            // applies; the width is not updated if the column later resizes.
            if (grid.ColumnDefinitions.Count > column &&
                grid.ColumnDefinitions[column].ActualWidth > 0)
            {

                outputTextBox.Width = grid.ColumnDefinitions[column].ActualWidth - 1;
            }

            // A MaxLength of 0 means no limit; any other value goes to FieldTextBox.MaxByteLength.
            if (maxLenth != 0)
            {
                //2.3.9.5.控制长度的使用 ：通过英文半角截断
                outputTextBox.MaxByteLength = maxLenth;
            }

            // Text is bound with an explicit Source, so edits go straight to the item's Value.
            Binding bindMe = new Binding();
            bindMe.Source = bindingSource;
            bindMe.Path = new PropertyPath(bindingPath);
            outputTextBox.SetBinding(TextBox.TextProperty, bindMe);

            // 进入控件事件
            outputTextBox.AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler((s, e) =>
            {
                // Same flag-guarded focus handling as the read-only box. The model cast happens
                // inside the handler, at focus time.
                if (_isFirstTimeEnter)
                {
                    e.Handled = true;
                    var model = bindingSource as ProjectNumberInfo;
                    // 触发InputEnter事件
                    grid.ViewModel.CallMethod("InputEnter", model.Id);
                    var tbox = s as FieldTextBox;
                    tbox.UpdateLayout();
                    tbox.Focus();
                }
                else
                {
                    e.Handled = true;
                }
            }));
            // Expands a single-line box automatically. When an editable box holds more than 60
            // characters while MinLines is still 1, it switches to three lines with wrapping and a
            // scroll bar, so typing the 61st character triggers it. MinLines then stays 3, so this
            // runs once, and shortening the text does not undo it.
            outputTextBox.AddHandler(TextBoxBase.TextChangedEvent, new RoutedEventHandler((s, e) =>
            {
                TextBox tbox = s as TextBox;
                if (tbox.IsReadOnly != true)
                {
                    if (tbox.Text.Length > 60 && tbox.MinLines == 1)
                    {
                        outputTextBox.MinLines = 3;
                        controlWarp.MinHeight = 60;
                        outputTextBox.TextWrapping = TextWrapping.Wrap;
                        outputTextBox.AcceptsReturn = true;
                        outputTextBox.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible;
                    }
                }
                // TextChanged is marked handled on every change, so it does not bubble to
                // ancestors.
                e.Handled = true;
            }));

            // 离开控件事件处理
            outputTextBox.AddHandler(LostFocusEvent, new RoutedEventHandler((s, e) =>
            {
                // InputLeave is sent first and unconditionally; everything after it runs only for
                // editable boxes.
                var tbBox = s as TextBox;
                // 触发InputLeave事件
                grid.ViewModel.CallMethod("InputLeave", null);
                var model = bindingSource as ProjectNumberInfo;
                if (tbBox.IsReadOnly != true)
                {
                    // Only one rule is checked, in this priority: fixed length, then maximum
                    // value, then the linked identity check. With FixLength 6, a 5-character entry
                    // is flagged while a 7-character one passes. FixLength must parse as an
                    // integer or Convert.ToInt32 throws.
                    if (validateInfo != null)
                    {
                        if (!string.IsNullOrEmpty(validateInfo.FixLength))
                        {
                            if (tbBox.Text.Length < Convert.ToInt32(validateInfo.FixLength))
                            {

                                model.SetErrorMessage(bindingPath, validateInfo.Name + "固定长度为" + validateInfo.FixLength + "位");
                                model.ValidRaisePropertyChangedPublic(() => model.Value);
                            }
                        }
                        else if (validateInfo.MaxValue != null && validateInfo.MaxValue > 0)
                        {
                            // Blank text skips the maximum check. Non-blank text is parsed as a
                            // decimal, so with a maximum of 100, "100" passes and "100.5" is
                            // flagged. Text that is not a number is flagged too.
                            if (tbBox.Text.Trim().Length > 0
                               && (!decimal.TryParse(tbBox.Text, out decimal inputValue) || inputValue > validateInfo.MaxValue))
                            {
                                model.SetErrorMessage(bindingPath, validateInfo.Name + "只能小于等于" + validateInfo.MaxValue.ToString());
                                model.ValidRaisePropertyChangedPublic(() => model.Value);
                            }
                        }
                        //2.3.9.6.添加证件校验
                        else if (!string.IsNullOrEmpty(validateInfo.TypeLinkId) && !string.IsNullOrEmpty(tbBox.Text))
                        {
                            // The linked item is looked up by TypeLinkId in the grid's full list.
                            // The identity check runs only when that item's Value equals the fixed
                            // literal and the input is not empty.
                            var numberType = grid.ProjectNumberList.Where(x => x.Id == validateInfo.TypeLinkId).FirstOrDefault();

                            // FormatHelper.IsIDCardNumber decides validity; a failure records the
                            // error on this item's Value path.
                            if (numberType != null && numberType.Value == "身份证")
                            {
                                if (FormatHelper.IsIDCardNumber(tbBox.Text) == false)
                                {
                                    model.SetErrorMessage(bindingPath, validateInfo.Name + "必须为合法身份证");
                                    model.ValidRaisePropertyChangedPublic(() => model.Value);
                                }

                            }


                        }
                    }
                    //数字校验
                    if (isDecimal && tbBox.Text.EndsWith(".") && model != null)
                    {
                        // A decimal entry ending in a dot is completed with a 0, so "12." becomes
                        // "12.0", by setting the property by name. When this happens, the commands
                        // below do not run for this focus loss.
                        model.SetPropetyValue(bindingPath, tbBox.Text + "0");
                    }
                    //执行命令
                    else if (!string.IsNullOrEmpty(commandName))
                    {
                        var viewModel = grid.ViewModel;
                        // Command names are pipe-separated and run in order through Caliburn.Micro
                        // with the item Id and the current text, so A|B runs A and then B.
                        var commandList = commandName.Split('|');
                        foreach (string command in commandList)
                        {
                            Action.Invoke(viewModel, command, null, null, null, model.Id, tbBox.Text);
                        }
                    }
                }
            }));

            // Set unless null. From CreateGridItems this is the InputValid text or
            // Constants.NumberType.
            if (regexValid != null)
            {
                outputTextBox.ValidRegex = regexValid;
            }

            // A picker button appears when ZbrAttributeType, or failing that ZbdlAttributeType,
            // equals the same fixed literal, so at most one button is added. The button follows
            // the box's enabled state.
            if (validateInfo != null && validateInfo.ZbrAttributeType == "文本框")
            {
                var button = new Button();
                button.Width = 30;
                button.Background = new SolidColorBrush(Colors.Transparent);
                button.BorderThickness = new Thickness(0);
                button.Margin = new Thickness(0, 0, 0, 0);
                button.IsEnabled = isVlidateText;
                button.ToolTip = "选择当事人";
                // The icon is loaded from a relative URI, so the image must be available at
                // Icons/Student_50px.png relative to the application.
                button.Content = new Image() { Stretch = System.Windows.Media.Stretch.None, Source = (ImageSource)new BitmapImage(new Uri("Icons/Student_50px.png", UriKind.RelativeOrAbsolute)) };
                button.Click += (o, e)
                    =>
                {
                    // The choice list is read from Datas\InitChooseItems.Xml under the application
                    // base directory.
                    var selectPath = $@"{AppDomain.CurrentDomain.BaseDirectory}Datas\InitChooseItems.Xml";
                    //弹出右侧组控件
                    ChooseProjectBaseInfoView projectNumberView = new ChooseProjectBaseInfoView(ProjectEditInfo.TemplateTypeStr, "當事人", selectPath);
                    // The dialog is owned by the visible window that holds the grid, and
                    // ShowDialog blocks until it closes. TemplateTypeStr is read from this grid's
                    // ProjectEditInfo when the button is clicked.
                    projectNumberView.Owner = ControlHelper.GetVisibleWindow(grid);
                    projectNumberView.ShowDialog();

                    // On OK with a chosen element, each item of the grid that has a
                    // ZbrAttributeType takes the element's attribute of that name. Items whose
                    // attribute is absent keep their value.
                    if (projectNumberView.DialogResult == true && projectNumberView.ChooseData != null)
                    {
                        foreach (var projectNumber in grid.ProjectNumberList)
                        {
                            if (!string.IsNullOrEmpty(projectNumber.ZbrAttributeType))
                            {
                                XAttribute attr = projectNumberView.ChooseData.Attribute(projectNumber.ZbrAttributeType);
                                if (attr != null)
                                {
                                    projectNumber.Value = attr.Value;
                                }
                            }
                        }                     
                    }
                };
                DockPanel.SetDock(button, Dock.Right);
                dockPanel.Children.Add(button);
            }
            else if (validateInfo != null && validateInfo.ZbdlAttributeType == "文本框")
            {
                // Same button for the Zbdl attribute set. It has a 2-pixel left margin and its own
                // caption, and it fills the items that have a ZbdlAttributeType.
                var button = new Button();
                button.Width = 30;
                button.Background = new SolidColorBrush(Colors.Transparent);
                button.BorderThickness = new Thickness(0);
                button.Margin = new Thickness(2, 0, 0, 0);
                button.IsEnabled = isVlidateText;
                button.ToolTip = "选择代理人";
                button.Content = new Image() { Stretch = System.Windows.Media.Stretch.None, Source = (ImageSource)new BitmapImage(new Uri("Icons/Student_50px.png", UriKind.RelativeOrAbsolute)) };
                button.Click += (o, e)
                    =>
                {
                    var selectPath = $@"{AppDomain.CurrentDomain.BaseDirectory}Datas\InitChooseItems.Xml";
                    //弹出右侧组控件
                    ChooseProjectBaseInfoView projectNumberView = new ChooseProjectBaseInfoView(ProjectEditInfo.TemplateTypeStr, "代理人", selectPath);
                    projectNumberView.Owner = ControlHelper.GetVisibleWindow(grid);
                    projectNumberView.ShowDialog();

                    if (projectNumberView.DialogResult == true && projectNumberView.ChooseData != null)
                    {
                        foreach (var projectNumber in grid.ProjectNumberList)
                        {
                            if (!string.IsNullOrEmpty(projectNumber.ZbdlAttributeType))
                            {
                                XAttribute attr = projectNumberView.ChooseData.Attribute(projectNumber.ZbdlAttributeType);
                                if (attr != null)
                                {
                                    projectNumber.Value = attr.Value;
                                }
                            }
                        }
                    }
                };
                DockPanel.SetDock(button, Dock.Right);
                dockPanel.Children.Add(button);
            }


            //2.3.9.5.带勾填内容控件
            if (!string.IsNullOrWhiteSpace(tips))
            {
                // Tips are docked right before the box is added, so they sit at the right edge
                // while the box fills the rest. A single-line box is then fixed at 28 high.
                if (!multiline)
                {
                    outputTextBox.Height = 28;
                }
                outputTextBox.MinWidth = 250;
                TextBlock tbMask = new TextBlock();                

                tbMask.Margin = new Thickness(0, 4, 0, 0);
                tbMask.Text = tips;
                DockPanel.SetDock(tbMask, Dock.Right);
                dockPanel.Children.Add(tbMask);
                DockPanel.SetDock(outputTextBox, Dock.Left);
                dockPanel.Children.Add(outputTextBox);
            }
            else
            {
                // Without tips, the box is the only child besides any picker button and fills the
                // panel.
                DockPanel.SetDock(outputTextBox, Dock.Left);
                dockPanel.Children.Add(outputTextBox);
            }

            // The border wraps the whole panel and is the cell placed in the grid.
            controlWarp.Child = dockPanel;
            Grid.SetColumn(controlWarp, column);
            Grid.SetRow(controlWarp, row);
            return controlWarp;
        }

        /// <summary>
        /// Title cell variant in which a check box carries the title text and is bound two-way to
        /// bindingPath on bindingSource. The check box is returned through the out parameter so the
        /// caller can attach handlers, and the border, padding, multiline height and column 2 rules
        /// match CreateLabel.
        /// </summary>
        private static Border CreateLabel3(out CheckBox oCheckBox, Brush backGround, string txtValue, int row, int column, Brush foreGround, object bindingSource, string bindingPath, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left, bool right = false, bool bottom = false, BindingBase binding = null, bool isMultiline = false, bool isVlidateText = false, bool isLegalPerson = false, string toolTip = "")
        {

            int rightThikness = right ? 1 : 0;
            int bottomThikness = bottom ? 1 : 0;

            var controlWarp = new Border()
            {
                Background = backGround,
                BorderBrush = TabBorderBrush,
                BorderThickness = new Thickness(1, 1, rightThikness, bottomThikness),
                HorizontalAlignment = HorizontalAlignment.Stretch
            };

            var tbBlock = new TextBlock();

            if (!string.IsNullOrEmpty(toolTip))
            {
                tbBlock.ToolTip = toolTip;
            }
            tbBlock.HorizontalAlignment = horizontalAlignment;
            tbBlock.VerticalAlignment = VerticalAlignment.Center;
            tbBlock.TextWrapping = TextWrapping.WrapWithOverflow;
            if (horizontalAlignment == HorizontalAlignment.Left)
            {
                tbBlock.Padding = new Thickness(6, 0, 0, 0);
            }
            // Column 2 cells draw only top and bottom lines, overriding the right and bottom
            // flags.
            if (column == 2)
            {
                controlWarp.BorderThickness = new Thickness(0, 1, 0, 1);
            }
            // A supplied binding replaces the fixed text.
            if (binding == null)
            {
                tbBlock.Text = txtValue;
            }
            else
            {
                tbBlock.SetBinding(TextBlock.TextProperty, binding);
            }
            if (foreGround != null)
            {
                tbBlock.Foreground = foreGround;
            }

            // Multiline rows get a 60-pixel minimum height unless isLegalPerson is set.
            if (isMultiline && !isLegalPerson)
            {
                controlWarp.MinHeight = 60;
            }

            // The TextBlock becomes the check box content, so clicking the title also toggles the
            // check box.
            oCheckBox = new CheckBox();
            oCheckBox.Margin = new Thickness(5, 1, 1, 1);
            oCheckBox.VerticalContentAlignment = VerticalAlignment.Center;
            oCheckBox.HorizontalContentAlignment = HorizontalAlignment.Left;
            oCheckBox.HorizontalAlignment = HorizontalAlignment.Left;


            // TwoWay writes the check state back to the item, which drives the selection callback
            // through Checked and Unchecked.
            Binding myBinding = new Binding();
            myBinding.Source = bindingSource;
            myBinding.Path = new PropertyPath(bindingPath);
            myBinding.Mode = BindingMode.TwoWay;
            oCheckBox.SetBinding(CheckBox.IsCheckedProperty, myBinding);
            oCheckBox.Content = tbBlock;



            controlWarp.Child = oCheckBox;
            Grid.SetRow(controlWarp, row);
            Grid.SetColumn(controlWarp, column);
            return controlWarp;
        }

        /// <summary>
        /// 2.3.9.5.2.通用普通label，实现随机宽度
        /// </summary>
        /// <param name="backGround"></param>
        /// <param name="txtValue"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="foreGround"></param>
        /// <param name="horizontalAlignment"></param>
        /// <param name="right"></param>
        /// <param name="bottom"></param>
        /// <param name="binding"></param>
        /// <param name="isMultiline"></param>
        /// <param name="isVlidateText"></param>
        /// <param name="isLegalPerson"></param>
        /// <param name="toolTip"></param>
        /// <returns></returns>
        private static Border CreateLabel(Brush backGround, string txtValue, int row, int column, Brush foreGround, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left, bool right = false, bool bottom = false, BindingBase binding = null, bool isMultiline = false, bool isVlidateText = false, bool isLegalPerson = false, string toolTip = "")
        {
            // The right and bottom flags draw those edges; the left and top edges are always 1.
            int rightThikness = right ? 1 : 0;
            int bottomThikness = bottom ? 1 : 0;

            var controlWarp = new Border()
            {
                Background = backGround,
                BorderBrush = TabBorderBrush,
                BorderThickness = new Thickness(1, 1, rightThikness, bottomThikness),
            };

            var tbBlock = new TextBlock();
            if (!string.IsNullOrEmpty(toolTip))
            {
                tbBlock.ToolTip = toolTip;
            }

            tbBlock.HorizontalAlignment = horizontalAlignment;
            tbBlock.VerticalAlignment = VerticalAlignment.Center;
            tbBlock.TextWrapping = TextWrapping.WrapWithOverflow;
            if (horizontalAlignment == HorizontalAlignment.Left)
            {
                tbBlock.Padding = new Thickness(6, 0, 0, 0);
            }
            // The column 2 rule wins over the flags, so the marker cell, created with right set to
            // true, still ends with thickness 0,1,0,1.
            if (column == 2)
            {
                controlWarp.BorderThickness = new Thickness(0, 1, 0, 1);
            }
            // With a binding, such as the validation MultiBinding for column 3, txtValue is
            // ignored.
            if (binding == null)
            {
                tbBlock.Text = txtValue;
            }
            else
            {
                tbBlock.SetBinding(TextBlock.TextProperty, binding);
            }
            if (foreGround != null)
            {
                tbBlock.Foreground = foreGround;
            }

            // CreateGridItems passes isRequired as isLegalPerson for the marker cell, which
            // suppresses this minimum there.
            if (isMultiline && !isLegalPerson)
            {
                controlWarp.MinHeight = 60;
            }

            controlWarp.Child = tbBlock;
            Grid.SetRow(controlWarp, row);
            Grid.SetColumn(controlWarp, column);
            return controlWarp;
        }

        /// <summary>
        /// Public builder for a group of option check boxes. The border has only a right edge of
        /// width right, and rowSpan and columnSpan place it over several cells.
        /// </summary>
        public static Border CreateCheckBox(BaseModelGrid grid, IList<OptionInfo> optionList, bool isReturnIdx, object bindingSource, string bindingPath, int row, int column, double right, double bottom, string commandName, int rowSpan = 1, int columnSpan = 1, bool isEnabled = true, Brush tabHaedBackground = null)
        {
            var borderControl = new Border()
            {
                BorderBrush = TabBorderBrush,
                BorderThickness = new Thickness(0, 0, right, 0)
            };
            // CheckBoxGroup receives the options and whether its value is reported as indexes.
            var checkBoxGroup = new CheckBoxGroup(optionList, isReturnIdx);

            // Two-way on CheckValue, so ticking options writes the group's value into the item.
            Binding myBinding = new Binding();
            myBinding.Source = bindingSource;
            myBinding.Path = new PropertyPath(bindingPath);
            myBinding.Mode = BindingMode.TwoWay;

            var model = bindingSource as ProjectNumberInfo;
            checkBoxGroup.Name = "decorater_" + model.Id;
            checkBoxGroup.SetBinding(CheckBoxGroup.CheckValueProperty, myBinding);

            if (tabHaedBackground != null)
            {
                borderControl.Background = tabHaedBackground;
            }

            // When command names are given, each value change calls every pipe-separated command
            // with the item Id and then marks the event handled.
            if (!string.IsNullOrWhiteSpace(commandName))
            {
                checkBoxGroup.AddHandler(CheckBoxGroup.CheckValueChangeEvent, new RoutedEventHandler((s, e) =>
                {
                    var paretn = grid.ViewModel;
                    foreach (string commName in commandName.Split('|'))
                    {
                        paretn.CallMethod(commName, model.Id);
                    }

                    e.Handled = true;
                }));
            }

            // Unlike the text builders, focus is reported without the _isFirstTimeEnter check, and
            // InputLeave also receives the Id.
            checkBoxGroup.AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler((s, e) =>
            {
                grid.ViewModel.CallMethod("InputEnter", model.Id);
            }));
            checkBoxGroup.AddHandler(LostFocusEvent, new RoutedEventHandler((s, e) =>
            {
                grid.ViewModel.CallMethod("InputLeave", model.Id);
            }));
            // Enabled state is fixed at build time rather than bound.
            checkBoxGroup.IsEnabled = isEnabled;
            borderControl.Child = checkBoxGroup;
            Grid.SetRow(borderControl, row);
            // The spans default to 1, which keeps the group within a single cell.
            Grid.SetRowSpan(borderControl, rowSpan);
            Grid.SetColumn(borderControl, column);
            Grid.SetColumnSpan(borderControl, columnSpan);
            return borderControl;
        }

        /// <summary>
        /// 多值复选下拉框
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="bindingSource"></param>
        /// <param name="bindingPath"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="inputItemList"></param>
        /// <param name="selectedText"></param>
        /// <param name="right"></param>
        /// <param name="commandName"></param>
        /// <param name="gridContext"></param>
        /// <param name="border"></param>
        /// <param name="validateBorder"></param>
        /// <param name="isEnable"></param>
        /// <returns></returns>
        private static Border CreateMultiCheckComboBoxControl(BaseModelGrid grid, object bindingSource, string bindingPath, int row, int column,
            CheckComboBoxData inputItemList, object selectedText,
            double right, string commandName, object gridContext, bool border = false, bool validateBorder = false, bool isEnable = true)
        {
            int bottom = validateBorder ? 1 : 0;
            var borderControl = new Border()
            {
                BorderBrush = TabBorderBrush,
                BorderThickness = new Thickness(1, 1, 1, bottom),
                Padding = new Thickness(2, 1, 2, 1)
            };

            CheckComboBox inputComboBox = new CheckComboBox();
            inputComboBox.MinHeight = 23;

            // A non-zero right becomes a fixed width and left-aligns the border. CreateGridItems
            // passes 0, so the box stretches.
            if (right != 0)
            {
                inputComboBox.Width = right;
                borderControl.HorizontalAlignment = HorizontalAlignment.Left;
            }

            // BeginInit and EndInit defer the control's initialisation processing until its
            // delimiter, bindings and enabled state are all set.
            inputComboBox.BeginInit();
            // The semicolon delimiter matches the split in CreateGridItems, so the Text bound to
            // Value is the selections joined with semicolons, such as A;B.
            inputComboBox.Delimiter = ";";
            // Value is bound through DataContext, while Items and SelectItems are bound with an
            // explicit Source to the CheckComboBoxData.
            inputComboBox.DataContext = bindingSource;
            Binding valueBind = new Binding();
            valueBind.Path = new PropertyPath(bindingPath);
            valueBind.Mode = BindingMode.TwoWay;

            var model = bindingSource as ProjectNumberInfo;
            inputComboBox.Name = "decorater_" + model.Id;


            inputComboBox.SetBinding(CheckComboBox.TextProperty, valueBind);


            Binding itemsBinding = new Binding();
            itemsBinding.Source = inputItemList;
            itemsBinding.Path = new PropertyPath("Items");
            itemsBinding.Mode = BindingMode.OneWay;
            inputComboBox.SetBinding(ItemsControl.ItemsSourceProperty, itemsBinding);


            Binding selectedItemsBinding = new Binding();
            selectedItemsBinding.Source = inputItemList;
            selectedItemsBinding.Path = new PropertyPath("SelectItems");
            selectedItemsBinding.Mode = BindingMode.TwoWay;
            inputComboBox.SetBinding(Xceed.Wpf.Toolkit.Primitives.Selector.SelectedItemsOverrideProperty, selectedItemsBinding);

            inputComboBox.IsEnabled = isEnable;
            inputComboBox.EndInit();

            borderControl.Child = inputComboBox;
            inputComboBox.AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler((s, e) =>
            {
                // Focus moving onto a dropdown item is ignored, so moving between the list's items
                // does not report InputEnter or InputLeave.
                if (e.OriginalSource.GetType() == typeof(ComboBoxItem))
                {

                }
                else
                {
                    grid.ViewModel.CallMethod("InputEnter", model.Id);
                }


            }));
            // Same ComboBoxItem filter for focus loss, so only leaving the whole control reports
            // InputLeave with the Id.
            inputComboBox.AddHandler(LostFocusEvent, new RoutedEventHandler((s, e) =>
            {
                if (e.OriginalSource.GetType() == typeof(ComboBoxItem))
                {

                }
                else
                {
                    grid.ViewModel.CallMethod("InputLeave", model.Id);
                }


            }));
            Grid.SetColumn(borderControl, column);
            Grid.SetRow(borderControl, row);
            return borderControl;
        }

        /// <summary>
        /// 下拉框
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="bindingSource"></param>
        /// <param name="bindingPath"></param>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="inputItemList"></param>
        /// <param name="isEditable"></param>
        /// <param name="isEditableTextBox"></param>
        /// <param name="selectedText"></param>
        /// <param name="right"></param>
        /// <param name="commandName"></param>
        /// <param name="gridContext"></param>
        /// <param name="border"></param>
        /// <param name="validateBorder"></param>
        /// <param name="isEnable"></param>
        /// <returns></returns>
        private Border CreateComboBox(BaseModelGrid grid, object bindingSource, string bindingPath, int row, int column, IList<string> inputItemList, bool isEditable, bool isEditableTextBox, object selectedText, double right, string commandName, object gridContext, bool border = false, bool validateBorder = false, bool isEnable = true)
        {
            int bottom = validateBorder ? 1 : 0;
            var borderControl = new Border()
            {
                BorderBrush = TabBorderBrush,
                BorderThickness = new Thickness(1, 1, 1, bottom),
                Padding = new Thickness(1),
            };

            {

                // ComboBoxXStyle is applied to either combo kind only if the application defines
                // it.
                object cboStyle = Application.Current.TryFindResource("ComboBoxXStyle");

                // There are two control kinds: EnumComboBox when isEditableTextBox is set, and
                // NoMouseWheelCombox otherwise.
                if (isEditableTextBox)
                {
                    // The item list is handed over once through EnumTypeProperty, so later changes
                    // to the list are not picked up.
                    var customCombobox = new UserControls.EnumComboBox();
                    if (cboStyle != null)
                    {
                        customCombobox.Style = cboStyle as Style;
                    }
                    if (right != 0)
                    {
                        customCombobox.Width = right;
                        borderControl.HorizontalAlignment = HorizontalAlignment.Left;
                    }

                    customCombobox.DataContext = bindingSource;

                    // 自定义下拉不支持datasource 更换
                    customCombobox.SetValue(EnumComboBox.EnumTypeProperty, inputItemList);

                    // Without an initial value, no binding to bindingPath is created. With one,
                    // both SelectedEnumValue and Text are bound two-way to the same path.
                    if (selectedText != null)
                    {
                        Binding myBinding = new Binding();
                        myBinding.Path = new PropertyPath(bindingPath);
                        myBinding.Mode = BindingMode.TwoWay;
                        customCombobox.SetBinding(EnumComboBox.SelectedEnumValueProperty, myBinding);

                        customCombobox.SetBinding(ComboBox.TextProperty, myBinding);
                    }

                    customCombobox.IsEnabled = isEnable;
                    customCombobox.IsEditable = isEditable;
                    var model = bindingSource as ProjectNumberInfo;
                    customCombobox.Name = "decorater_" + model.Id;

                    borderControl.Child = customCombobox;

                    // The text at build time is recorded only for editable boxes, to be compared
                    // when the box is hidden.
                    if (isEditable)
                    {
                        _comboboxInitVals.TryAdd(customCombobox.GetHashCode(), customCombobox.Text);
                    }

                    if (!string.IsNullOrWhiteSpace(commandName))
                    {

                        // Selection changes call each command with the Id and the selected item,
                        // and the event is stopped from bubbling.
                        customCombobox.AddHandler(System.Windows.Controls.Primitives.Selector.SelectionChangedEvent, new RoutedEventHandler((s, e) =>
                        {
                            foreach (string commName in commandName.Split('|'))
                            {
                                grid.ViewModel.CallMethod(commName, model.Id, customCombobox.SelectedItem);
                            }

                            e.Handled = true;
                        }));

                        // When the combo becomes hidden and its text differs from the text
                        // recorded at build time, each command is called on gridContext with the
                        // Id and the current text.
                        customCombobox.IsVisibleChanged += (s, e) =>
                        {
                            var newValue = e.NewValue;

                            if (newValue is bool isVisible)
                            {
                                if (!isVisible)
                                {

                                    if (_comboboxInitVals.TryGetValue(s.GetHashCode(), out string prevText))
                                    {
                                        if (prevText != customCombobox.Text)
                                        {
                                            foreach (string commName in commandName.Split('|'))
                                            {
                                                gridContext.CallMethod(commName, model.Id, customCombobox.Text);
                                            }
                                        }
                                    }

                                }
                            }

                        };

                    }
                    //add eventhandler for subelements
                    customCombobox.AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler((s, e) =>
                    {
                        // Focus events from dropdown items are filtered out, as in the
                        // multi-select box.
                        if (e.OriginalSource.GetType() == typeof(ComboBoxItem))
                        {

                        }
                        else
                        {
                            grid.ViewModel.CallMethod("InputEnter", model.Id);
                        }


                    }));
                    customCombobox.AddHandler(LostFocusEvent, new RoutedEventHandler((s, e) =>
                    {
                        if (e.OriginalSource.GetType() == typeof(ComboBoxItem))
                        {

                        }
                        else
                        {
                            grid.ViewModel.CallMethod("InputLeave", model.Id);
                        }


                    }));
                }
                else
                {
                    // NoMouseWheelCombox takes the options as ItemsSource, and Value is bound
                    // through DataContext.
                    var inputComboBox = new NoMouseWheelCombox();
                    if (cboStyle != null)
                    {
                        inputComboBox.Style = cboStyle as Style;
                    }
                    inputComboBox.MinHeight = 23;

                    if (right != 0)
                    {
                        inputComboBox.Width = right;
                        borderControl.HorizontalAlignment = HorizontalAlignment.Left;
                    }
                    inputComboBox.IsEditable = isEditable;
                    inputComboBox.DataContext = bindingSource;
                    inputComboBox.ItemsSource = (IEnumerable)inputItemList;

                    Binding valueBind = new Binding();
                    valueBind.Path = new PropertyPath(bindingPath);
                    valueBind.Mode = BindingMode.TwoWay;

                    var model = bindingSource as ProjectNumberInfo;
                    inputComboBox.Name = "decorater_" + model.Id;
                    // Value is bound two-way to both SelectedItem and Text, so picking an entry
                    // and typing into an editable box both write Value.
                    inputComboBox.SetBinding(ComboBox.SelectedItemProperty, valueBind);
                    inputComboBox.SetBinding(ComboBox.TextProperty, valueBind);
                    // The command list is kept in Tag for the shared handlers
                    // ComBoxSelectItemCommand and ComBoxInputTextCommand, which read it back from
                    // the sender.
                    inputComboBox.Tag = commandName;

                    if (isEditable)
                    {
                        // Records the text at build time for editable boxes only;
                        // ComBoxInputTextCommand compares the later text against it.
                        _comboboxInitVals.TryAdd(inputComboBox.GetHashCode(), inputComboBox.Text);
                    }
                    inputComboBox.IsEnabled = isEnable;

                    borderControl.Child = inputComboBox;

                    if (!string.IsNullOrWhiteSpace(commandName))
                    {
                        // Selection always triggers the commands, but the text check on hiding is
                        // wired only for editable boxes, the only ones with a recorded text.
                        inputComboBox.AddHandler(System.Windows.Controls.Primitives.Selector.SelectionChangedEvent, new RoutedEventHandler(ComBoxSelectItemCommand));
                        if (isEditable)
                        {
                            inputComboBox.IsVisibleChanged += ComBoxInputTextCommand;
                        }
                    }
                    //add eventhandler for subelements
                    inputComboBox.AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler((s, e) =>
                    {
                        // Dropdown items are filtered as before, so the view model hears
                        // InputEnter and InputLeave only for the combo itself.
                        if (e.OriginalSource.GetType() == typeof(ComboBoxItem))
                        {

                        }
                        else
                        {
                            grid.ViewModel.CallMethod("InputEnter", model.Id);
                        }


                    }));
                    inputComboBox.AddHandler(LostFocusEvent, new RoutedEventHandler((s, e) =>
                    {
                        if (e.OriginalSource.GetType() == typeof(ComboBoxItem))
                        {

                        }
                        else
                        {
                            grid.ViewModel.CallMethod("InputLeave", model.Id);
                        }


                    }));
                }

            }
            Grid.SetColumn(borderControl, column);
            Grid.SetRow(borderControl, row);
            return borderControl;
        }

        private static Border CreateDatePicker(BaseModelGrid grid, object bindingSource, string bindingPath, int row, int column, Type propertyType, string tips, string commandName, string dateType, bool border = false, bool validateBorder = false, bool isEnable = true)
        {
            int bottom = validateBorder ? 1 : 0;
            var controlWarp = new Border()
            {
                BorderBrush = TabBorderBrush,
                BorderThickness = new Thickness(1, 1, 1, bottom),
                Padding = new Thickness(1),
                HorizontalAlignment = HorizontalAlignment.Stretch
            };

            // The picker kind is chosen by the exact dateType, with three branches; only the first
            // and last bind IsEnabled when enabled.
            if (dateType == Constants.YearDateFieldFieldType || dateType == Constants.DateFieldType)
            {
                var decoratecontrol = new HandyControl.Controls.DatePicker();
                decoratecontrol.MinHeight = 23;
                // Fixed at 120 by 30 and left-aligned, so the picker does not stretch with the
                // column.
                decoratecontrol.Height = 30;
                decoratecontrol.Width = 120;
                decoratecontrol.DataContext = bindingSource;
                decoratecontrol.HorizontalAlignment = HorizontalAlignment.Left;
                decoratecontrol.HorizontalContentAlignment = HorizontalAlignment.Left;
                decoratecontrol.VerticalAlignment = VerticalAlignment.Center;
                decoratecontrol.VerticalContentAlignment = VerticalAlignment.Center;
                decoratecontrol.Margin = new Thickness(1, 1, 1, 1);
                // The clear button is shown only when the field is editable.
                decoratecontrol.ShowClearButton = isEnable;

                // Value reaches SelectedDate through DataContext with no converter, while the
                // date-time branch uses DateTimeConverter.
                Binding bindMe = new Binding();
                bindMe.Path = new PropertyPath(bindingPath);
                bindMe.Mode = BindingMode.TwoWay;

                var model = bindingSource as ProjectNumberInfo;
                decoratecontrol.Name = "decorater_" + model.Id;

                decoratecontrol.SetBinding(DatePicker.SelectedDateProperty, bindMe);

                // When enabled, IsEnabled is bound to a property named IsSelected on the nearest
                // BaseModelGrid ancestor; otherwise the picker is simply disabled.
                if (isEnable)
                {
                    Binding IsEnableValidBinding = new Binding("IsSelected");
                    IsEnableValidBinding.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(BaseModelGrid), 1);
                    decoratecontrol.SetBinding(UIElement.IsEnabledProperty, IsEnableValidBinding);

                }
                else
                {
                    decoratecontrol.IsEnabled = false;
                }


                // The flag is cleared before InputEnter and restored afterwards, so GotFocus
                // events raised during that span, including by SetFocus, are marked handled
                // without a second InputEnter. The field is static, so the pause applies to every
                // grid at once.
                decoratecontrol.AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler((s, e) =>
                {
                    if (_isFirstTimeEnter)
                    {
                        e.Handled = true;
                        _isFirstTimeEnter = false;
                        grid.ViewModel.CallMethod("InputEnter", model.Id);
                        // The focus target is the window handle of the HwndSource that presents
                        // the picker.
                        FocusExtension.SetFocus(((HwndSource)PresentationSource.FromVisual(s as HandyControl.Controls.DatePicker)).Handle);
                        _isFirstTimeEnter = true;
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }));
                decoratecontrol.AddHandler(LostFocusEvent, new RoutedEventHandler((s, e) =>
                {
                    grid.ViewModel.CallMethod("InputLeave", model.Id);
                }));

                controlWarp.Child = decoratecontrol;
            }
            else if (dateType == Constants.DateTimeFieldType)
            {

                // DateTimeFieldType gets a YearDatePicker 80 wide whose Text is bound with an
                // explicit Source. This branch sets no enable binding and no command handling.
                var yearControl = new YearDatePicker();
                yearControl.Width = 80;
                yearControl.HorizontalAlignment = HorizontalAlignment.Stretch;
                yearControl.HorizontalContentAlignment = HorizontalAlignment.Left;
                yearControl.VerticalAlignment = VerticalAlignment.Center;
                yearControl.VerticalContentAlignment = VerticalAlignment.Center;
                yearControl.Margin = new Thickness(1, 1, 1, 1);

                Binding bindMe = new Binding();
                bindMe.Source = bindingSource;
                bindMe.Path = new PropertyPath(bindingPath);
                bindMe.Mode = BindingMode.TwoWay;

                var model = bindingSource as ProjectNumberInfo;
                yearControl.Name = "decorater_" + model.Id;

                // Binds through the DatePicker Text property, so Value is exchanged as text rather
                // than as a date.
                yearControl.SetBinding(DatePicker.TextProperty, bindMe);

                yearControl.AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler((s, e) =>
                {
                    if (_isFirstTimeEnter)
                    {
                        e.Handled = true;
                        _isFirstTimeEnter = false;
                        grid.ViewModel.CallMethod("InputEnter", model.Id);
                        FocusExtension.SetFocus(((HwndSource)PresentationSource.FromVisual(s as HandyControl.Controls.DatePicker)).Handle);
                        _isFirstTimeEnter = true;
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }));
                yearControl.AddHandler(LostFocusEvent, new RoutedEventHandler((s, e) =>
                {
                    grid.ViewModel.CallMethod("InputLeave", model.Id);
                }));
                controlWarp.Child = yearControl;
            }
            else
            {
                // Every other date type gets a CustDateTimePicker 170 wide.
                CustDateTimePicker customTimePicker = new CustDateTimePicker();
                customTimePicker.MinHeight = 23;
                customTimePicker.Width = 170;
                customTimePicker.DataContext = bindingSource;
                customTimePicker.HorizontalAlignment = HorizontalAlignment.Left;
                customTimePicker.HorizontalContentAlignment = HorizontalAlignment.Left;
                customTimePicker.VerticalAlignment = VerticalAlignment.Center;
                customTimePicker.VerticalContentAlignment = VerticalAlignment.Center;
                customTimePicker.Margin = new Thickness(1, 1, 1, 1);
                customTimePicker.ShowClearButton = isEnable;

                if (isEnable)
                {
                    Binding IsEnableValidBinding = new Binding("IsSelected");
                    IsEnableValidBinding.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(BaseModelGrid), 1);
                    customTimePicker.SetBinding(UIElement.IsEnabledProperty, IsEnableValidBinding);

                }
                else
                {
                    customTimePicker.IsEnabled = false;
                }

                Binding bindMe = new Binding();
                bindMe.Path = new PropertyPath(bindingPath);
                bindMe.Mode = BindingMode.TwoWay;
                // DateTimeConverter converts between Value and SelectedDateTime in both
                // directions.
                bindMe.Converter = new DateTimeConverter();
                var model = bindingSource as ProjectNumberInfo;
                customTimePicker.Name = "decorater_" + model.Id;
                customTimePicker.SetBinding(HandyControl.Controls.DateTimePicker.SelectedDateTimeProperty, bindMe);

                // Same flag guard as the date picker, but the refocus uses Focus after a layout
                // pass instead of SetFocus.
                customTimePicker.AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler((s, e) =>
                {
                    if (_isFirstTimeEnter)
                    {
                        e.Handled = true;
                        _isFirstTimeEnter = false;
                        grid.ViewModel.CallMethod("InputEnter", model.Id);
                        var tbox = s as HandyControl.Controls.DateTimePicker;
                        tbox.UpdateLayout();
                        tbox.Focus();
                        _isFirstTimeEnter = true;
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }));
                customTimePicker.AddHandler(LostFocusEvent, new RoutedEventHandler((s, e) =>
                {
                    grid.ViewModel.CallMethod("InputLeave", model.Id);
                }));

                // Commands run on SelectedDateTimeChanged only while the picker is visible. Each
                // is called with the Id read from the DataContext, or an empty Id when the
                // DataContext is not a ProjectNumberInfo.
                if (!string.IsNullOrWhiteSpace(commandName))
                {
                    customTimePicker.AddHandler(HandyControl.Controls.DateTimePicker.SelectedDateTimeChangedEvent, new RoutedEventHandler((s, e) =>
                    {
                        if (customTimePicker.IsVisible)
                        {
                            foreach (string commName in commandName.Split('|'))
                            {
                                string curShowId = "";
                                if (customTimePicker.DataContext != null && customTimePicker.DataContext is ProjectNumberInfo)
                                {
                                    curShowId = (customTimePicker.DataContext as ProjectNumberInfo).Id;
                                }
                                grid.ViewModel.CallMethod(commName, curShowId);
                            }
                        }
                    }));
                }

                controlWarp.Child = customTimePicker;
            }


            Grid.SetColumn(controlWarp, column);
            Grid.SetRow(controlWarp, row);
            return controlWarp;
        }

        /// <summary>
        /// Shared SelectionChanged handler for NoMouseWheelCombox. It calls each pipe-separated
        /// command from Tag on this grid's view model with the Id from the combo's DataContext, and
        /// only while the combo is visible, so selection changes on a hidden combo run nothing.
        /// </summary>
        public void ComBoxSelectItemCommand(object sender, RoutedEventArgs e)
        {
            var comboBox = sender as System.Windows.Controls.ComboBox;
            // Tag must be set; CreateComboBox stores the command string there before attaching
            // this handler.
            string commandName = comboBox.Tag.ToString();
            if (!string.IsNullOrWhiteSpace(commandName) && comboBox.IsVisible)
            {
                foreach (string commName in commandName.Split('|'))
                {
                    string curShowId = "";
                    if (comboBox.DataContext != null && comboBox.DataContext is ProjectNumberInfo)
                    {
                        curShowId = (comboBox.DataContext as ProjectNumberInfo).Id;
                    }
                    // Only the Id is passed, not the selected item as in the EnumComboBox path.
                    ViewModel.CallMethod(commName, curShowId);
                }
            }
        }

        /// <summary>
        /// 输入框离开时，值发生了改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComBoxInputTextCommand(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Acts only when the combo goes from visible to hidden.
            var newValue = e.NewValue;
            if (newValue is bool isVisible && !isVisible)
            {
                var comboBox = sender as ComboBox;
                // Looks up the text recorded at build time by the sender's hash code. No entry, or
                // unchanged text, means nothing runs; a box built with A, edited to B and then
                // hidden calls each command with the Id.
                if (_comboboxInitVals.TryGetValue(sender.GetHashCode(), out string prevText) && prevText != comboBox.Text)
                {
                    string commandName = comboBox.Tag.ToString();
                    if (!string.IsNullOrWhiteSpace(commandName))
                    {
                        foreach (string commName in commandName.Split('|'))
                        {
                            string curShowId = "";
                            if (comboBox.DataContext != null && comboBox.DataContext is ProjectNumberInfo)
                            {
                                curShowId = (comboBox.DataContext as ProjectNumberInfo).Id;
                            }
                            ViewModel.CallMethod(commName, curShowId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a yes/no radio pair for a boolean field. Only the Yes button is bound to the
        /// value.
        /// </summary>
        private static Border CreateCheckBoxControl(BaseModelGrid grid, object bindingSource, string bindingPath, int row,
            int column, Type propertyType, string txtValue, string commandName, object viewModel, string enabledPath, string noText, string yesText,
            bool isMultiline, bool border = false, bool validateBorder = false, string tag = "", bool isVlidateText = true)
        {

            int right = border ? 1 : 0;
            int bottom = validateBorder ? 1 : 0;

            // Tag carries the tag argument, which CreateGridItems fills with the item's
            // WordFieldName.
            Border controlWarp = new Border()
            {
                BorderBrush = TabBorderBrush,
                BorderThickness = new Thickness(1, 1, right, bottom),
                Padding = new Thickness(2, 1, 2, 1),
                Tag = tag
            };

            object rdoStyle = Application.Current.TryFindResource("RDButtonStyle");
            Canvas txtDecorater = new Canvas();

            // viewModel is also tried as a ProjectNumberInfo for the enabledPath check. A
            // non-empty enabledPath naming a boolean property that is false disables the whole
            // canvas; CreateGridItems passes an empty path.
            var viewModelInfo = viewModel as ProjectNumberInfo;
            if (!string.IsNullOrEmpty(enabledPath))
            {
                var value = viewModelInfo.GetType().GetProperty(enabledPath);
                if (value != null && !(bool)value.GetValue(viewModelInfo, null))
                {
                    txtDecorater.IsEnabled = false;
                }
            }

            var rdoYes = new RadioButton();
            if (rdoStyle != null)
            {
                rdoYes.Style = rdoStyle as Style;
            }

            // Empty yes text falls back to a plain caption. Otherwise the text wraps in a
            // TextBlock, and the button's MaxWidth follows the width of the enclosing Canvas.
            if (string.IsNullOrWhiteSpace(yesText))
            {
                rdoYes.Content = "是";
            }
            else
            {
                TextBlock tbOtherText = new TextBlock();
                tbOtherText.TextWrapping = TextWrapping.Wrap;
                tbOtherText.Text = yesText;
                rdoYes.Content = tbOtherText;
                Binding bindMeYesWidth = new Binding()
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Canvas), 1),
                    Path = new PropertyPath("ActualWidth")
                };
                rdoYes.SetBinding(FrameworkElement.MaxWidthProperty, bindMeYesWidth);
            }

            // Two-way on IsChecked, so checking Yes writes true to the bound value.
            Binding bindMe = new Binding();
            bindMe.Source = bindingSource;
            bindMe.Path = new PropertyPath(bindingPath);
            bindMe.Mode = BindingMode.TwoWay;

            var model = bindingSource as ProjectNumberInfo;
            rdoYes.Name = "decorater_" + model.Id;
            rdoYes.SetBinding(ToggleButton.IsCheckedProperty, bindMe);

            // Yes reports both InputEnter and InputLeave with the item Id.
            rdoYes.AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler((s, e) =>
            {
                grid.ViewModel.CallMethod("InputEnter", model.Id);
            }));
            rdoYes.AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler((s, e) =>
            {
                grid.ViewModel.CallMethod("InputLeave", model.Id);
            }));

            var rdoNo = new RadioButton();
            if (rdoStyle != null)
            {
                rdoNo.Style = rdoStyle as Style;
            }
            if (string.IsNullOrWhiteSpace(noText))
            {
                rdoNo.Content = "否";
            }
            else
            {
                TextBlock tbOtherText = new TextBlock();
                tbOtherText.TextWrapping = TextWrapping.Wrap;
                tbOtherText.Text = noText;
                rdoNo.Content = tbOtherText;
            }
            // No reports InputEnter only; it has no InputLeave handler.
            rdoNo.AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler((s, e) =>
            {
                grid.ViewModel.CallMethod("InputEnter", model.Id);
            }));
            // The "no" button is not bound. It is checked once at build time when the value is
            // false, or when the property is missing, and left unchecked when the value is null
            // or not a boolean word.
            PropertyInfo noProPerty = (bindingSource as ProjectNumberInfo).GetType().GetProperty(bindingPath);
            if (noProPerty != null)
            {
                var noValue = noProPerty.GetValue(bindingSource, null);

                if (noValue == null)
                {
                    rdoNo.IsChecked = false;
                }
                else if (bool.TryParse(Convert.ToString(noValue), out bool isYes) && !isYes)
                {
                    rdoNo.IsChecked = true;
                }
            }
            else
            {
                rdoNo.IsChecked = true;
            }

            // A non-empty txtValue is parsed as XAML and must produce a TextBlock, which is shown
            // on the canvas with the view model as its data context.
            if (!string.IsNullOrWhiteSpace(txtValue))
            {
                TextBlock tbBlock = XamlReader.Parse(txtValue) as TextBlock;
                tbBlock.DataContext = viewModel;
                txtDecorater.Children.Add(tbBlock);
            }

            // Each command name becomes a Command binding on both buttons, with the parameter Yes
            // for the first button and 0 for the second.
            if (!string.IsNullOrWhiteSpace(commandName))
            {
                var commNames = commandName.Split('|');
                foreach (var com in commNames)
                {
                    rdoYes.SetBinding(ButtonBase.CommandProperty, new Binding(com));
                    rdoYes.CommandParameter = "Yes";
                    rdoNo.SetBinding(ButtonBase.CommandProperty, new Binding(com));
                    rdoNo.CommandParameter = "0";
                }
            }

            // When editable, both buttons bind IsEnabled to IsSelected on the nearest
            // BaseModelGrid ancestor; otherwise both are disabled. CreateGridItems passes the
            // negation of IsDisabledEdit here.
            if (isVlidateText)
            {
                Binding IsEnableValidBinding = new Binding("IsSelected");
                IsEnableValidBinding.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(BaseModelGrid), 1);
                rdoYes.SetBinding(UIElement.IsEnabledProperty, IsEnableValidBinding);
                rdoNo.SetBinding(UIElement.IsEnabledProperty, IsEnableValidBinding);
            }
            else
            {
                rdoYes.IsEnabled = false;
                rdoNo.IsEnabled = false;
            }

            // Multiline stacks the two buttons vertically in a scroll viewer 70 high whose width
            // follows the canvas. Single-line places them side by side on the canvas.
            if (isMultiline)
            {
                ScrollViewer sv = new ScrollViewer();
                //设置自适应宽度
                Binding bindMeWidth = new Binding("ActualWidth")
                { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Canvas), 1), };
                sv.SetBinding(FrameworkElement.WidthProperty, bindMeWidth);
                sv.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                sv.Height = 70;

                StackPanel stpRdo = new StackPanel();

                //设置自适应宽度
                Binding bindMeRdoWidth = new Binding("ActualWidth")
                { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(ScrollViewer), 1), };
                rdoNo.SetBinding(FrameworkElement.MaxWidthProperty, bindMeRdoWidth);
                rdoYes.SetBinding(FrameworkElement.MaxWidthProperty, bindMeRdoWidth);

                stpRdo.Children.Add(rdoYes);
                // The StackPanel ignores DockPanel.SetDock and stacks its children in insertion
                // order, Yes then No.
                DockPanel.SetDock(rdoYes, Dock.Top);
                stpRdo.Children.Add(rdoNo);
                DockPanel.SetDock(rdoNo, Dock.Top);
                sv.Content = stpRdo;
                txtDecorater.Children.Add(sv);
            }
            else
            {
                // Both buttons share one parent and have no GroupName, so WPF groups them:
                // choosing No unchecks Yes, which writes false through the Yes binding. The
                // margins of 2 and 80 set the two buttons apart.
                txtDecorater.Children.Add(rdoYes);
                txtDecorater.Children.Add(rdoNo);
                rdoYes.Margin = new Thickness(2, 5, 0, 0);
                rdoNo.Margin = new Thickness(80, 5, 0, 0);

            }
            controlWarp.Child = txtDecorater;
            Grid.SetColumn(controlWarp, column);
            Grid.SetRow(controlWarp, row);
            return controlWarp;

        }
    }
}
