/*
 * Builds the WPF evaluation tables for the Welvovio area by filling a Grid with header cells and
 * per-row text boxes, combo boxes, check boxes and add/delete buttons. The four overrides choose a
 * builder from the tab id and from whether FormatHelper.SortIdxCompare accepts the project's
 * CurrentUpdateVersion against "1.7", and they pass rows already filtered by Group. Each builder
 * clears the target Grid between BeginInit and EndInit, sizes its columns, then merges repeated
 * cells by giving the first row of a group a row span and skipping the rows after it. The check
 * box handlers write the user's choice back into ProjectNumberInfo.Value, sharing the
 * selectedCheckBox and isEvent fields with the builders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.Core;
using FileVerification.WPFBase.CustomControls;

using FileVerification.WPF.ViewModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Data;


namespace FileVerification.WPF.Areas.Welvovio
{
    /// <summary>
    /// Overrides the four build hooks of BuildEvaluateBuss; the ViewModel property assigned in the
    /// detail overrides belongs to that base class.
    /// </summary>
    public class BuildEvaluateGrid_Welvovio : BuildEvaluateBuss
    {
       /// <summary>
       /// 构建明细评估表格
       /// </summary>
        public override void BuildDetailEvaluateGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo,ThreadSafeObservableCollection<TechReviewArticles> detailTable, Grid GridTb, string tabId = "")
        {
            // Stores the view model on the base before dispatching. Any tabId other than the three
            // handled below builds nothing, so the grid keeps whatever it already showed.
            this.ViewModel = detailVm;
            // For t0234pgsp both branches keep only rows whose Group is "检验依据"; the version test
            // below decides only which builder draws them.
            if (tabId == "t0234pgsp")
            {
                // When SortIdxCompare(CurrentUpdateVersion, "1.7") holds, the v1.7 builder is
                // used. It adds composite check-box and bound-field cells for some FieldCode
                // values and shows add/delete buttons only on custom-added rows.
                if (FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "1.7"))
                {
                    // The four GlobalProperty strings are handed down as the add, delete,
                    // add-child and routed-event names; the detail builders pass only the add and
                    // delete names on to TableHelper.CreateButton.
                    CreateWelvovioSDetailTable_1_7(GridTb, detailEvaElement, prjInfo, GlobalProperty.ADD_PROJECT_SPECIALIZED_DETAIL, GlobalProperty.DELETE_PROJECT_SPECIALIZED_DETAIL, GlobalProperty.ADD_PROJECT_SPECIALIZED_CHILD, GlobalProperty.DATAGRID_HAD_ROUTED_EVENT, detailTable.Where(o=>o.Group== "检验依据").ToList());
                }
                else
                {
                    // Older project versions use the plain detail builder, in which every row gets
                    // both an add and a delete button and the thnr column stays editable.
                    CreateWelvovioSDetailTable(GridTb, detailEvaElement, prjInfo, GlobalProperty.ADD_PROJECT_SPECIALIZED_DETAIL, GlobalProperty.DELETE_PROJECT_SPECIALIZED_DETAIL, GlobalProperty.ADD_PROJECT_SPECIALIZED_CHILD, GlobalProperty.DATAGRID_HAD_ROUTED_EVENT, detailTable.Where(o => o.Group == "检验依据").ToList());
                }
            }
            else if (tabId == "t0305pzy")
            {
                // For t0305pzy the version also changes the row filter. v1.7 keeps Group
                // "注册质量保证能力考核评审办法" and draws it with the v1.7 builder, which reads the t0234pgsp
                // column layout. Older versions keep Group "注册不良事件报告发放及结果" and use the four-column
                // builder keyed by t0305pzy.
                if (FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "1.7"))
                {
                    CreateWelvovioSDetailTable_1_7(GridTb, detailEvaElement, prjInfo, GlobalProperty.ADD_PROJECT_SPECIALIZED_DETAIL, GlobalProperty.DELETE_PROJECT_SPECIALIZED_DETAIL, GlobalProperty.ADD_PROJECT_SPECIALIZED_CHILD, GlobalProperty.DATAGRID_HAD_ROUTED_EVENT, detailTable.Where(o => o.Group == "注册质量保证能力考核评审办法").ToList());
                }
                else {
                    CreateWelvovio_ZdtbjfDetailTable(GridTb, detailEvaElement, prjInfo, GlobalProperty.ADD_PROJECT_SPECIALIZED_DETAIL, GlobalProperty.DELETE_PROJECT_SPECIALIZED_DETAIL, GlobalProperty.ADD_PROJECT_SPECIALIZED_CHILD, GlobalProperty.DATAGRID_HAD_ROUTED_EVENT, detailTable.Where(o => o.Group == "注册不良事件报告发放及结果").ToList());
                }
            }
            else if (tabId == "t3neelsk")
            {
                // t3neelsk has no version split; its rows are those whose Group is
                // "同版本和历史临床数据及现行适用标准对比", drawn with the t3neelsk column configuration.
                CreateTbbjHLynlxxpsTable(GridTb, detailEvaElement, prjInfo, GlobalProperty.ADD_PROJECT_SPECIALIZED_DETAIL, GlobalProperty.DELETE_PROJECT_SPECIALIZED_DETAIL, GlobalProperty.ADD_PROJECT_SPECIALIZED_CHILD, GlobalProperty.DATAGRID_HAD_ROUTED_EVENT, detailTable.Where(o => o.Group == "同版本和历史临床数据及现行适用标准对比").ToList());
            }
        }
        /// <summary>
        /// 构建明细评估表格（适用性文件）
        /// </summary>
        public override void BuildDetailEvaluateSwbGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo,ThreadSafeObservableCollection<TechReviewArticles> detailTable, Grid GridTb, string tabId = "")
        {
            // Unlike the detail grid above, the applicability-file variant ignores both the tab id
            // and the version, and passes the whole collection with no Group filter.
            this.ViewModel = detailVm;
            CreateWelvovioSDetailTable(GridTb, detailEvaElement, prjInfo, GlobalProperty.ADD_PROJECT_SPECIALIZED_DETAIL, GlobalProperty.DELETE_PROJECT_SPECIALIZED_DETAIL, GlobalProperty.ADD_PROJECT_SPECIALIZED_CHILD, GlobalProperty.DATAGRID_HAD_ROUTED_EVENT, detailTable);
        }
        /// <summary>
        /// 生成专家评审评分表格
        /// </summary>
        public override void BuildPrimaryEvaluateGrid(PrimaryEvaluateTableViewModel detailVm, XElement primaryEvaElement, ProjectEditInfo prjInfo,ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb, string tabId = "")
        {
            // This override does not assign ViewModel. The project version alone decides between
            // the v1.7 and the earlier primary builder, and both receive the full collection.
            if (FormatHelper.SortIdxCompare(detailVm.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "1.7"))
            {
                CreateWelvovioPrimaryTable_1_7(GridTb, primaryEvaElement, prjInfo, GlobalProperty.ADD_PROJECT_SPECIALIZED_DETAIL, GlobalProperty.DELETE_PROJECT_SPECIALIZED_DETAIL, GlobalProperty.DATAGRID_HAD_ROUTED_EVENT, detailTable);
            }
            else {
                CreateWelvovioPrimaryTable(GridTb, primaryEvaElement, prjInfo,GlobalProperty.ADD_PROJECT_SPECIALIZED_DETAIL, GlobalProperty.DELETE_PROJECT_SPECIALIZED_DETAIL, GlobalProperty.DATAGRID_HAD_ROUTED_EVENT, detailTable);
            }
        }
        /// <summary>
        /// 生成专家评审评分表格（适用性文件）
        /// </summary>
        public override void BuildPrimaryEvaluateSwbGrid(PrimaryEvaluateTableViewModel detailVm, XElement primaryEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb, string tabId = "")
        {

            // The applicability-file variant always uses the earlier primary builder, whatever the
            // project version, so its enabled rows keep their add and delete buttons.
            CreateWelvovioPrimaryTable(GridTb, primaryEvaElement, prjInfo, GlobalProperty.ADD_PROJECT_SPECIALIZED_DETAIL, GlobalProperty.DELETE_PROJECT_SPECIALIZED_DETAIL, GlobalProperty.DATAGRID_HAD_ROUTED_EVENT, detailTable);
        }

        /// <summary>
        /// Holds the sz check box from the most recent tfhwt_sz cell that was built.
        /// SelectedCheckBox_Checked reads this field, not its sender, so it acts on that latest
        /// instance.
        /// </summary>
        CheckBox selectedCheckBox;
        private void SelectedCheckBox_Checked(object sender, EventArgs e)
        {
            // Changes raised while the box is not loaded or not visible are ignored. The Tag holds
            // the sz ProjectNumberInfo. Checking writes "已选择" and unchecking writes an empty
            // string, which is the same marker the builder compares against to set IsChecked.
            if (selectedCheckBox.IsLoaded && selectedCheckBox.IsVisible)
            {
                if (selectedCheckBox.Tag is ProjectNumberInfo)
                {
                    var info = selectedCheckBox.Tag as ProjectNumberInfo;
                    info.Value = selectedCheckBox.IsChecked == true ? "已选择" : "";
                }
            }
        }

        /// <summary>
        /// Re-entry guard for OptionCheckBox_Checked. It is set while the handler rewrites
        /// ProjectNumberInfo.Value, so a nested Checked or Unchecked raised during that update
        /// returns at once.
        /// </summary>
        bool isEvent = false;
        private void OptionCheckBox_Checked(object sender, EventArgs e)
        {
            if (isEvent)
            {
                return;
            }
            isEvent = true;

            // Only a visible, initialized CheckBox whose Tag is a ProjectNumberInfo is handled.
            // Its Content is the token that is added to or removed from the comma-joined Value.
            // Several boxes share one Tag, so their tokens collect in a single string.
            var found = sender as CheckBox;
            if (found != null && found.IsInitialized && found.IsVisible)
            {
                string content = found.Content.ToSafeString();
                if (found.Tag is ProjectNumberInfo)
                {
                    var info = found.Tag as ProjectNumberInfo;
                    // Checking appends the token once. For example, Value "初检" plus a check on
                    // "复检" gives "初检，复检". Checking "初检" again changes nothing, because Contains
                    // already finds it.
                    if (found.IsChecked == true)
                    {
                        if (string.IsNullOrEmpty(info.Value))
                        {
                            info.Value = content;
                        }
                        else {
                            // Contains is a substring test, so a token that appears inside a
                            // longer token already in the value also counts as present, and
                            // nothing is appended.
                            if (!info.Value.Contains(content))
                            {
                                var text = info.Value;
                                // A separator is added unless the value already ends with a
                                // full-width comma.
                                if (!text.EndsWith("，"))
                                {
                                    text = text + "，";
                                }
                                // For example, unchecking "复检" from "初检，复检" leaves "初检，".
                                // Re-checking "复检" then skips the extra comma and gives "初检，复检"
                                // again.
                                text = text + content;
                                info.Value = text;
                            }
                        }
                    }
                    else if (found.IsChecked == false)
                    {
                        // Unchecking removes the token together with a trailing comma when one
                        // follows, and otherwise removes the bare token. For example, "初检，复检"
                        // minus "初检" becomes "复检". Replace removes every occurrence, not just the
                        // first.
                        if (!string.IsNullOrEmpty(info.Value))
                        {
                            if (info.Value.Contains(content + "，"))
                            {
                                info.Value = info.Value.Replace(content + "，", "");
                            }
                            else if (info.Value.Contains(content))
                            {
                                info.Value = info.Value.Replace(content, "");
                            }
                        }
                    }
                }
            }
            // Cleared on the normal exit path so the next click is processed.
            isEvent = false;
        }

        #region 到处表格外部方法，生成专家评分表格
        public void CreateWelvovioPrimaryTable(Grid gridTb, XElement primaryEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string routedEventHandler = null, ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaTable = null)
        {
            // Returns before touching the grid when there are no rows or no grid. After BeginInit,
            // the missing-configuration exit below calls EndInit before returning, so the
            // initialization stays paired.
            if (primaryEvaTable == null || gridTb == null)
                return;

            // Clears the children and the row and column definitions so a rebuild starts from an
            // empty grid. The finished table is later added inside secondBorder as the single new
            // child.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();//清空行列

            Border secondBorder = new Border();
            secondBorder.VerticalAlignment = VerticalAlignment.Top;

            // Matches the table configuration whose Pid equals the element's index attribute,
            // named by GlobalProperty.IDX_ATTRIBUTE_NAME. If that attribute is absent, .Value
            // throws a NullReferenceException. If no configuration matches, the grid stays empty.
            var tableConfigInfo = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == primaryEvaElement.Attribute(GlobalProperty.IDX_ATTRIBUTE_NAME).Value);

            if (tableConfigInfo == null)
            {
                gridTb.EndInit();
                return;
            }

            Grid tableGrid = new Grid();

            // columnsIndex starts at 1 because header cells are placed at columnsIndex - 1.
            // tableRowsCount starts at 1 because row 0 is the header, so the nth item lands in
            // grid row n.
            int columnsIndex = 1;
            int tableRowsCount = 1;
            int dataRowsCount = primaryEvaTable.Count;

            // Creates one 30-pixel header row, then one row per item. With 4 items that is 1 + (1
            // - 1 + 4) = 5 rows.
            TableHelper.InitRows(1, 30, tableGrid);//初始化表头行
            TableHelper.InitRows(tableRowsCount - 1 + dataRowsCount, tableGrid);//初始化其他行


            // Key order sets the column order, and the switch and branches below test these keys.
            // Header cells show the key itself. The value is the field name handed to
            // CreateTextBox for that column, and for hlzd it is "Value".
            Dictionary<string, string> tableHeads = new Dictionary<string, string>();
            tableHeads.Add("sxh", "序号");
            tableHeads.Add("thbh", "提问编号");
            tableHeads.Add("thnr", "提问内容");
            tableHeads.Add("tfhpfzh", "提问合格评分值");
            tableHeads.Add("fjny", "附加内容");
            tableHeads.Add("hlzd", "Value");

            // The widths line up with the six keys in order, and each column gets its width plus
            // 15 pixels: 60 becomes 75 and 300 becomes 315. Data cells index this array by
            // columnsIndex, so it needs an entry for every key.
            float[] widths = new float[] { 60, 110, 110, 150, 300, 150 };
            int w = 0;
            foreach ( KeyValuePair<string,string> item in tableHeads)
            {
                TableHelper.InitColumns(1, widths[w++]+15, tableGrid, GridUnitType.Pixel);
                tableGrid.Children.Add(TableHelper.CreateTextBlock(item.Key, 0, columnsIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                columnsIndex++;
            }

            if (primaryEvaTable != null)
            {
                // The seventh column, 100 pixels wide with a blank header, is created only when at
                // least one row IsEnabled; it holds the per-row operation buttons.
                if (primaryEvaTable.Any(p=>p.IsEnabled))
                {
                    TableHelper.InitColumns(1, 100, tableGrid, GridUnitType.Pixel);
                    var border = TableHelper.CreateTextBlock("", 0, columnsIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                    tableGrid.Children.Add(border);
                }
            }

            // The options of the select list typed "DjlxxzfA" feed the hlzd combo boxes. When that
            // type is absent the list stays empty and hlzd falls back to a text box. No blank
            // entry is added here, unlike the list built for the wzh combo box.
            var schemeConfigInfo = prjInfo.SelectList.Where(v => v.Type == "DjlxxzfA").FirstOrDefault();
            List<string> source = new List<string>();
            if (schemeConfigInfo != null)
                foreach (var configValue in schemeConfigInfo.OptionList)
                    source.Add(configValue.Value);


            foreach (PrimaryEvaluateInfo  itemRow in primaryEvaTable)
            {
                // columnsIndex restarts at 0 because data cells are placed at columnsIndex itself,
                // not columnsIndex - 1 as in the header. A span of -1 marks a cell merged into an
                // earlier row, and no control is created for it.
                columnsIndex = 0;
                int directionInput = 0;
                string stringFormat = string.Empty;
                int rowSpan = 1;
                int tfhfzRowSpan = 1;
                int fjjyRowSpan = 1;

                if(tableRowsCount <= primaryEvaTable.Count)
                {
                    // thbh merges rows that share Content. If SortIdxCompare(itemRow.Idx, x.Idx)
                    // holds for another row with the same Content, this row is inside a group and
                    // gets -1. Otherwise it opens the group and spans itself plus every
                    // same-Content row for which SortIdxCompare(x.Idx, itemRow.Idx) holds.
                    if(primaryEvaTable.Any(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx)))
                    {
                        rowSpan = -1;
                    }
                    else
                    {
                        rowSpan = primaryEvaTable.Count(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx)) + 1;
                    }
                    // The thnr span is whatever WordDataTable.GetMergeRowSpan reports for this row
                    // over the 提问编号 and 提问内容 fields, plus one for the row itself.
                    tfhfzRowSpan = WordDataTable.GetMergeRowSpan(primaryEvaTable, itemRow, "提问编号", "提问内容") + 1;

                    // tfhpfzh merges rows that share PSYS, ordered by numeric Idx, so every Idx
                    // must parse as an integer or int.Parse throws. For example, if Idx 4, 5 and 6
                    // share a PSYS, row 4 spans 2 + 1 = 3, and rows 5 and 6 get -1 because row 4
                    // precedes them.
                    if (primaryEvaTable.Any(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                    {
                        fjjyRowSpan = -1;
                    }
                    else {
                        fjjyRowSpan = primaryEvaTable.Count(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
                    }
                }

                foreach (KeyValuePair<string, string> item in tableHeads)
                {
                    int idxRowSpan = 1;
                    // Only thbh, thnr and tfhpfzh take a computed span; sxh, fjny and hlzd keep a
                    // span of 1.
                    switch (item.Key)
                    {
                        case "thbh":
                            idxRowSpan = rowSpan;
                            break;
                        case "thnr":
                            idxRowSpan = tfhfzRowSpan;
                            break;
                        case "tfhpfzh":
                            idxRowSpan = fjjyRowSpan;
                            break;
                    }

                    // hlzd binds the row's Value. It is a combo box over the DjlxxzfA options when
                    // any exist, and otherwise a text box enabled only for IsEnabled rows. This
                    // column ignores merge spans and is drawn on every row.
                    if (item.Key == "hlzd")
                    {
                        if (source.Count > 0)
                            tableGrid.Children.Add(TableHelper.CreateComboBox(itemRow, "Value", tableRowsCount, columnsIndex, source, false, null, 0, null, null, null));
                        else
                            tableGrid.Children.Add(TableHelper.CreateTextBox(itemRow, item.Value, tableRowsCount, columnsIndex, directionInput, stringFormat, 0.5, 0.5, idxRowSpan, 1, itemRow.IsEnabled, null, Convert.ToDouble(widths[columnsIndex]), true, HorizontalAlignment.Left));
                    }
                    else if (itemRow.FieldCode == "tfhwt_sz" && item.Key == "fjny")
                    {
                        // For the tfhwt_sz row, the fjny cell becomes a composite: a check box
                        // tied to the "sz" project number and a combo box tied to "wzh", each
                        // followed by a read-only label. Neither control is bound to the row
                        // itself.
                        if (idxRowSpan > 0)
                        {
                            Border tfhfzBorder = new Border();
                            tfhfzBorder.BorderBrush = new SolidColorBrush(Colors.Gray);
                            tfhfzBorder.BorderThickness = new Thickness(0, 0, 0.5, 0.5);

                            StackPanel tfhPanel = new StackPanel();
                            tfhPanel.Orientation = Orientation.Vertical;
                            tfhPanel.VerticalAlignment = VerticalAlignment.Center;
                            tfhPanel.HorizontalAlignment = HorizontalAlignment.Stretch;

                            // FirstOrDefault can return null, but sz.Value is read without a
                            // check, so the project number list must hold an entry with
                            // WordFieldName "sz" whenever a tfhwt_sz row is built. The box starts
                            // checked only when that Value is exactly "已选择".
                            var sz = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "sz");
                            // The new box replaces whatever the shared field held before. Checked
                            // and Unchecked both go to one handler, which reads IsChecked to tell
                            // them apart.
                            selectedCheckBox = new CheckBox();
                            selectedCheckBox.Margin = new Thickness(3, 8, 0, 0);
                            selectedCheckBox.IsChecked = sz.Value == "已选择";
                            selectedCheckBox.Tag = sz;
                            selectedCheckBox.Checked += new RoutedEventHandler(SelectedCheckBox_Checked);
                            selectedCheckBox.Unchecked += new RoutedEventHandler(SelectedCheckBox_Checked);

                            // A read-only, borderless, transparent FieldTextBox serves as a
                            // wrapping label. MaxWidth 180 keeps the first label from widening the
                            // cell.
                            FieldTextBox labelControl = new FieldTextBox();
                            labelControl.Background = new SolidColorBrush(Colors.Transparent);
                            labelControl.IsReadOnly = true;
                            labelControl.BorderThickness = new Thickness(0);
                            labelControl.HorizontalAlignment = HorizontalAlignment.Left;
                            labelControl.VerticalAlignment = VerticalAlignment.Center;
                            labelControl.TextWrapping = TextWrapping.Wrap;
                            labelControl.MaxWidth = 180;
                            labelControl.Text = "sz（商照）";

                            FieldTextBox labelControl2 = new FieldTextBox();
                            labelControl2.Background = new SolidColorBrush(Colors.Transparent);
                            labelControl2.IsReadOnly = true;
                            labelControl2.BorderThickness = new Thickness(0);
                            labelControl2.HorizontalAlignment = HorizontalAlignment.Left;
                            labelControl2.VerticalAlignment = VerticalAlignment.Center;
                            labelControl2.TextWrapping = TextWrapping.Wrap;
                            labelControl2.Text = "wzh（无照）";

                            StackPanel tfhRadioPanel1 = new StackPanel();
                            tfhRadioPanel1.Orientation = Orientation.Horizontal;
                            tfhRadioPanel1.VerticalAlignment = VerticalAlignment.Center;
                            tfhRadioPanel1.HorizontalAlignment = HorizontalAlignment.Stretch;
                            tfhRadioPanel1.Children.Add(selectedCheckBox);
                            tfhRadioPanel1.Children.Add(labelControl);


                            // The combo box takes its style from an application resource when
                            // TryFindResource finds one; otherwise its default style stays.
                            NoMouseWheelCombox radioOption = new NoMouseWheelCombox();
                            object resTxt1 = Application.Current.TryFindResource(GlobalProperty.LEFT_TABLE_COMBO_BOX_STYLE);
                            if (resTxt1 != null)
                            {
                                radioOption.Style = resTxt1 as Style;
                            }
                            radioOption.MinHeight = 23;

                            // The items are the same DjlxxzfA options, with an empty entry
                            // inserted at index 0 unless one is already present, so a found list
                            // always starts with a blank choice. Without the select list, the
                            // combo box has no items.
                            var selectFsfys1 = prjInfo.SelectList.FirstOrDefault(x => x.Type == "DjlxxzfA");
                            IList<string> source1 = new List<string>();
                            if (selectFsfys1 != null)
                            {
                                foreach (var configValue in selectFsfys1.OptionList)
                                {
                                    source1.Add(configValue.Value);
                                }
                                if (!source1.Contains(""))
                                {
                                    source1.Insert(0, "");
                                }
                            }

                            // The binding has no Source, so it resolves against DataContext, which
                            // is the "wzh" project number. TwoWay mode makes a chosen item write
                            // back to that entry's Value.
                            var radioOptionInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "wzh");
                            radioOption.DataContext = radioOptionInfo;
                            radioOption.ItemsSource = source1;
                            Binding radioOptionBinding = new Binding();
                            radioOptionBinding.Path = new PropertyPath("Value");
                            radioOptionBinding.Mode = BindingMode.TwoWay;
                            radioOption.SetBinding(NoMouseWheelCombox.SelectedItemProperty, radioOptionBinding);

                            tfhRadioPanel1.Children.Add(radioOption);
                            tfhRadioPanel1.Children.Add(labelControl2);

                            tfhPanel.Children.Add(tfhRadioPanel1);

                            tfhfzBorder.Child = tfhPanel;

                            // The composite cell always spans one row and one column, unlike the
                            // text boxes placed through TableHelper with a computed span.
                            Grid.SetRow(tfhfzBorder, tableRowsCount);
                            Grid.SetRowSpan(tfhfzBorder, 1);
                            Grid.SetColumn(tfhfzBorder, columnsIndex);
                            Grid.SetColumnSpan(tfhfzBorder, 1);
                            tableGrid.Children.Add(tfhfzBorder);
                        }
                    }
                    else if (itemRow.FieldCode == "tfhwt_ypxz_qyzk" && item.Key == "fjny")
                    {
                        // For the tfhwt_ypxz_qyzk row, the fjny cell is a single read-only label
                        // whose text is chosen once, at build time. It is not bound, so a later
                        // change to "tfhfzh" shows only after the table is rebuilt.
                        Border tfhfzBorder = new Border();
                        tfhfzBorder.BorderBrush = new SolidColorBrush(Colors.Gray);
                        tfhfzBorder.BorderThickness = new Thickness(0, 0, 0.5, 0.5);

                        StackPanel tfhPanel = new StackPanel();
                        tfhPanel.Orientation = Orientation.Vertical;
                        tfhPanel.VerticalAlignment = VerticalAlignment.Center;
                        tfhPanel.HorizontalAlignment = HorizontalAlignment.Stretch;


                        FieldTextBox labelControl2 = new FieldTextBox();
                        labelControl2.Background = new SolidColorBrush(Colors.Transparent);
                        labelControl2.IsReadOnly = true;
                        labelControl2.BorderThickness = new Thickness(0);
                        labelControl2.HorizontalAlignment = HorizontalAlignment.Left;
                        labelControl2.VerticalAlignment = VerticalAlignment.Center;
                        labelControl2.TextWrapping = TextWrapping.Wrap;
                        labelControl2.MaxWidth = 180;
                        // A missing "tfhfzh" entry gives null from FirstOrDefault, which also
                        // differs from "已选择" and selects the eq text. Only an exact "已选择" selects
                        // ne.
                        if(prjInfo.AllProjectNumberList.Where(v => v.WordFieldName == "tfhfzh").Select(v => v.Value).FirstOrDefault() != "已选择")
                        {
                            labelControl2.Text = "eq（单独占一行写）";
                        }
                        else
                        {
                            labelControl2.Text = "ne（连续写）";
                        }

                        tfhPanel.Children.Add(labelControl2);

                        tfhfzBorder.Child = tfhPanel;

                        Grid.SetRow(tfhfzBorder, tableRowsCount);
                        Grid.SetRowSpan(tfhfzBorder, 1);
                        Grid.SetColumn(tfhfzBorder, columnsIndex);
                        Grid.SetColumnSpan(tfhfzBorder, 1);
                        tableGrid.Children.Add(tfhfzBorder);
                    }
                    else if (itemRow.PSYS == "tfhwt_ypzl_dfxgmy" && item.Key == "fjny")
                    {
                        if (idxRowSpan > 0)
                        {
                            // Rows whose PSYS, not FieldCode, is tfhwt_ypzl_dfxgmy show in fjny an
                            // enabled text box bound to the "bz" project number instead of the
                            // row, so every such row edits one shared value.
                            var bz = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "bz");
                            tableGrid.Children.Add(TableHelper.CreateTextBox(bz, "Value", tableRowsCount, columnsIndex, directionInput, stringFormat, 0.5, 0.5, idxRowSpan, 1, true, null, Convert.ToDouble(widths[columnsIndex]), true, HorizontalAlignment.Left));
                        }
                    }
                    else if (idxRowSpan > 0)
                    {
                        // Every other cell is a read-only text box over the row field named by the
                        // head value, with its computed span. fjny is left-aligned and the rest
                        // are centred. Cells with a span of -1 are skipped, because the first row
                        // of their group already covers them.
                        tableGrid.Children.Add(TableHelper.CreateTextBox(itemRow, item.Value, tableRowsCount, columnsIndex, directionInput, stringFormat, 0.5, 0.5, idxRowSpan, 1, false, null, Convert.ToDouble(widths[columnsIndex]), true, item.Key == "fjny" ? HorizontalAlignment.Left : HorizontalAlignment.Center));
                    }
                    columnsIndex++;
                }

                // The operations cell follows the data columns. Enabled rows get a delete button,
                // while disabled rows get a blank text block in the same column.
                Dictionary<string, string> operaInfo = new Dictionary<string, string>();
                operaInfo.Add("Id", tableConfigInfo.Id);
                if (itemRow.IsEnabled)
                {
                    Border tyzyzczctgczcBorder = new Border();
                    tyzyzczctgczcBorder.BorderBrush = new SolidColorBrush(Colors.Gray);
                    tyzyzczctgczcBorder.BorderThickness = new Thickness(0, 0, 0.5, 0.5);

                    StackPanel OperateButtionPanel = new StackPanel();

                    // The add button is created for every enabled row but added to the panel only
                    // on the last item, where tableRowsCount equals Count. Both buttons carry the
                    // row's ShowIdx as their parameter. The 10-pixel right margin separates add
                    // from delete.
                    Button addButton = TableHelper.CreateButton("＋", 40, addProjectSpecialized, itemRow.ShowIdx);
                    addButton.Margin = new Thickness(0, 0, 10, 0);
                    if (tableRowsCount == primaryEvaTable.Count)
                    {
                        OperateButtionPanel.Children.Add(addButton);
                    }
                    Button deleteButton = TableHelper.CreateButton("－", 40, deleteProjectSpecialized, itemRow.ShowIdx);
                    OperateButtionPanel.Children.Add(deleteButton);
                    OperateButtionPanel.Orientation = Orientation.Horizontal;
                    OperateButtionPanel.HorizontalAlignment = HorizontalAlignment.Center;
                    OperateButtionPanel.VerticalAlignment = VerticalAlignment.Center;

                    tyzyzczctgczcBorder.Child = OperateButtionPanel;
                    Grid.SetRow(tyzyzczctgczcBorder, tableRowsCount);
                    Grid.SetRowSpan(tyzyzczctgczcBorder, 1);
                    Grid.SetColumn(tyzyzczctgczcBorder, columnsIndex);
                    Grid.SetColumnSpan(tyzyzczctgczcBorder, 1);
                    tableGrid.Children.Add(tyzyzczctgczcBorder);

                }
                else
                {
                    tableGrid.Children.Add(TableHelper.CreateTextBlock("", tableRowsCount, columnsIndex, 0.5, 0.5, HorizontalAlignment.Center));
                }
                // Moves to the next grid row. Because the header sits at row 0, the counter stays
                // equal to the item's 1-based position.
                tableRowsCount++;

            }
            if (tableGrid == null)
                return;

            // The table is wrapped in a top-aligned border and becomes the only child of gridTb.
            // EndInit then closes the batch opened at the start.
            secondBorder.Child = tableGrid;
            gridTb.Children.Add(secondBorder);

            gridTb.EndInit();
        }
        #endregion
        #region 到处表格外部方法，生成专家评分表格v1.7
        public void CreateWelvovioPrimaryTable_1_7(Grid gridTb, XElement primaryEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string routedEventHandler = null, ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaTable = null)
        {
            // Repeats the layout, spans and special fjny cells of CreateWelvovioPrimaryTable. Only
            // the operations cell differs, as described where it is built.
            if (primaryEvaTable == null || gridTb == null)
                return;

            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();//清空行列

            Border secondBorder = new Border();
            secondBorder.VerticalAlignment = VerticalAlignment.Top;

            // Looks up the configuration by the element's index attribute, as the earlier builder
            // does. If there is no match, EndInit runs and the cleared grid stays empty.
            var tableConfigInfo = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == primaryEvaElement.Attribute(GlobalProperty.IDX_ATTRIBUTE_NAME).Value);

            if (tableConfigInfo == null)
            {
                gridTb.EndInit();
                return;
            }

            Grid tableGrid = new Grid();

            int columnsIndex = 1;
            int tableRowsCount = 1;
            int dataRowsCount = primaryEvaTable.Count;

            TableHelper.InitRows(1, 30, tableGrid);//初始化表头行
            // Creates one header row plus one row per item, so 3 items give a 4-row grid.
            TableHelper.InitRows(tableRowsCount - 1 + dataRowsCount, tableGrid);//初始化其他行


            Dictionary<string, string> tableHeads = new Dictionary<string, string>();
            tableHeads.Add("sxh", "序号");
            tableHeads.Add("thbh", "提问编号");
            tableHeads.Add("thnr", "提问内容");
            tableHeads.Add("tfhpfzh", "提问合格评分值");
            tableHeads.Add("fjny", "附加内容");
            tableHeads.Add("hlzd", "Value");

            // Keeps the same six widths, each padded by 15 pixels, so columns line up with the
            // earlier primary table.
            float[] widths = new float[] { 60, 110, 110, 150, 300, 150 };
            int w = 0;
            foreach (KeyValuePair<string, string> item in tableHeads)
            {
                TableHelper.InitColumns(1, widths[w++] + 15, tableGrid, GridUnitType.Pixel);
                tableGrid.Children.Add(TableHelper.CreateTextBlock(item.Key, 0, columnsIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                columnsIndex++;
            }

            if (primaryEvaTable != null)
            {
                if (primaryEvaTable.Any(p => p.IsEnabled))
                {
                    TableHelper.InitColumns(1, 100, tableGrid, GridUnitType.Pixel);
                    var border = TableHelper.CreateTextBlock("", 0, columnsIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                    tableGrid.Children.Add(border);
                }
            }

            // The DjlxxzfA options again decide between a combo box and a text box in the hlzd
            // column.
            var schemeConfigInfo = prjInfo.SelectList.Where(v => v.Type == "DjlxxzfA").FirstOrDefault();
            List<string> source = new List<string>();
            if (schemeConfigInfo != null)
                foreach (var configValue in schemeConfigInfo.OptionList)
                    source.Add(configValue.Value);


            foreach (PrimaryEvaluateInfo itemRow in primaryEvaTable)
            {
                columnsIndex = 0;
                int directionInput = 0;
                string stringFormat = string.Empty;
                int rowSpan = 1;
                int tfhfzRowSpan = 1;
                int fjjyRowSpan = 1;

                if (tableRowsCount <= primaryEvaTable.Count)
                {
                    if (primaryEvaTable.Any(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx)))
                    {
                        rowSpan = -1;
                    }
                    else
                    {
                        rowSpan = primaryEvaTable.Count(x => x.Content == itemRow.Content && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx)) + 1;
                    }
                    // The thnr span is computed exactly as in the earlier builder, from
                    // GetMergeRowSpan plus one.
                    tfhfzRowSpan = WordDataTable.GetMergeRowSpan(primaryEvaTable, itemRow, "提问编号", "提问内容") + 1;

                    if (primaryEvaTable.Any(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                    {
                        fjjyRowSpan = -1;
                    }
                    else
                    {
                        fjjyRowSpan = primaryEvaTable.Count(x => x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
                    }
                }

                foreach (KeyValuePair<string, string> item in tableHeads)
                {
                    int idxRowSpan = 1;
                    switch (item.Key)
                    {
                        case "thbh":
                            idxRowSpan = rowSpan;
                            break;
                        case "thnr":
                            idxRowSpan = tfhfzRowSpan;
                            break;
                        case "tfhpfzh":
                            idxRowSpan = fjjyRowSpan;
                            break;
                    }

                    // hlzd ignores spans here too. With options present, every row gets a combo
                    // box bound to its own Value.
                    if (item.Key == "hlzd")
                    {
                        if (source.Count > 0)
                            tableGrid.Children.Add(TableHelper.CreateComboBox(itemRow, "Value", tableRowsCount, columnsIndex, source, false, null, 0, null, null, null));
                        else
                            tableGrid.Children.Add(TableHelper.CreateTextBox(itemRow, item.Value, tableRowsCount, columnsIndex, directionInput, stringFormat, 0.5, 0.5, idxRowSpan, 1, itemRow.IsEnabled, null, Convert.ToDouble(widths[columnsIndex]), true, HorizontalAlignment.Left));
                    }
                    else if (itemRow.FieldCode == "tfhwt_sz" && item.Key == "fjny")
                    {
                        if (idxRowSpan > 0)
                        {
                            Border tfhfzBorder = new Border();
                            tfhfzBorder.BorderBrush = new SolidColorBrush(Colors.Gray);
                            tfhfzBorder.BorderThickness = new Thickness(0, 0, 0.5, 0.5);

                            StackPanel tfhPanel = new StackPanel();
                            tfhPanel.Orientation = Orientation.Vertical;
                            tfhPanel.VerticalAlignment = VerticalAlignment.Center;
                            tfhPanel.HorizontalAlignment = HorizontalAlignment.Stretch;

                            // This build also overwrites the shared selectedCheckBox field, so the
                            // sz handler follows whichever primary table was built last.
                            var sz = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "sz");
                            selectedCheckBox = new CheckBox();
                            selectedCheckBox.Margin = new Thickness(3, 8, 0, 0);
                            selectedCheckBox.IsChecked = sz.Value == "已选择";
                            selectedCheckBox.Tag = sz;
                            selectedCheckBox.Checked += new RoutedEventHandler(SelectedCheckBox_Checked);
                            selectedCheckBox.Unchecked += new RoutedEventHandler(SelectedCheckBox_Checked);

                            FieldTextBox labelControl = new FieldTextBox();
                            labelControl.Background = new SolidColorBrush(Colors.Transparent);
                            labelControl.IsReadOnly = true;
                            labelControl.BorderThickness = new Thickness(0);
                            labelControl.HorizontalAlignment = HorizontalAlignment.Left;
                            labelControl.VerticalAlignment = VerticalAlignment.Center;
                            labelControl.TextWrapping = TextWrapping.Wrap;
                            labelControl.MaxWidth = 180;
                            labelControl.Text = "sz（商照）";

                            FieldTextBox labelControl2 = new FieldTextBox();
                            labelControl2.Background = new SolidColorBrush(Colors.Transparent);
                            labelControl2.IsReadOnly = true;
                            labelControl2.BorderThickness = new Thickness(0);
                            labelControl2.HorizontalAlignment = HorizontalAlignment.Left;
                            labelControl2.VerticalAlignment = VerticalAlignment.Center;
                            labelControl2.TextWrapping = TextWrapping.Wrap;
                            labelControl2.Text = "wzh（无照）";

                            StackPanel tfhRadioPanel1 = new StackPanel();
                            tfhRadioPanel1.Orientation = Orientation.Horizontal;
                            tfhRadioPanel1.VerticalAlignment = VerticalAlignment.Center;
                            tfhRadioPanel1.HorizontalAlignment = HorizontalAlignment.Stretch;
                            tfhRadioPanel1.Children.Add(selectedCheckBox);
                            tfhRadioPanel1.Children.Add(labelControl);


                            NoMouseWheelCombox radioOption = new NoMouseWheelCombox();
                            object resTxt1 = Application.Current.TryFindResource(GlobalProperty.LEFT_TABLE_COMBO_BOX_STYLE);
                            if (resTxt1 != null)
                            {
                                radioOption.Style = resTxt1 as Style;
                            }
                            radioOption.MinHeight = 23;

                            var selectFsfys1 = prjInfo.SelectList.FirstOrDefault(x => x.Type == "DjlxxzfA");
                            IList<string> source1 = new List<string>();
                            if (selectFsfys1 != null)
                            {
                                foreach (var configValue in selectFsfys1.OptionList)
                                {
                                    source1.Add(configValue.Value);
                                }
                                if (!source1.Contains(""))
                                {
                                    source1.Insert(0, "");
                                }
                            }

                            // The wzh combo box binds through DataContext with TwoWay mode, as in
                            // the earlier builder.
                            var radioOptionInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "wzh");
                            radioOption.DataContext = radioOptionInfo;
                            radioOption.ItemsSource = source1;
                            Binding radioOptionBinding = new Binding();
                            radioOptionBinding.Path = new PropertyPath("Value");
                            radioOptionBinding.Mode = BindingMode.TwoWay;
                            radioOption.SetBinding(NoMouseWheelCombox.SelectedItemProperty, radioOptionBinding);

                            tfhRadioPanel1.Children.Add(radioOption);
                            tfhRadioPanel1.Children.Add(labelControl2);

                            tfhPanel.Children.Add(tfhRadioPanel1);

                            tfhfzBorder.Child = tfhPanel;

                            Grid.SetRow(tfhfzBorder, tableRowsCount);
                            Grid.SetRowSpan(tfhfzBorder, 1);
                            Grid.SetColumn(tfhfzBorder, columnsIndex);
                            Grid.SetColumnSpan(tfhfzBorder, 1);
                            tableGrid.Children.Add(tfhfzBorder);
                        }
                    }
                    else if (itemRow.FieldCode == "tfhwt_ypxz_qyzk" && item.Key == "fjny")
                    {
                        Border tfhfzBorder = new Border();
                        tfhfzBorder.BorderBrush = new SolidColorBrush(Colors.Gray);
                        tfhfzBorder.BorderThickness = new Thickness(0, 0, 0.5, 0.5);

                        StackPanel tfhPanel = new StackPanel();
                        tfhPanel.Orientation = Orientation.Vertical;
                        tfhPanel.VerticalAlignment = VerticalAlignment.Center;
                        tfhPanel.HorizontalAlignment = HorizontalAlignment.Stretch;


                        FieldTextBox labelControl2 = new FieldTextBox();
                        labelControl2.Background = new SolidColorBrush(Colors.Transparent);
                        labelControl2.IsReadOnly = true;
                        labelControl2.BorderThickness = new Thickness(0);
                        labelControl2.HorizontalAlignment = HorizontalAlignment.Left;
                        labelControl2.VerticalAlignment = VerticalAlignment.Center;
                        labelControl2.TextWrapping = TextWrapping.Wrap;
                        labelControl2.MaxWidth = 180;
                        // The eq or ne text depends only on whether "tfhfzh" equals "已选择" at build
                        // time.
                        if (prjInfo.AllProjectNumberList.Where(v => v.WordFieldName == "tfhfzh").Select(v => v.Value).FirstOrDefault() != "已选择")
                        {
                            labelControl2.Text = "eq（单独占一行写）";
                        }
                        else
                        {
                            labelControl2.Text = "ne（连续写）";
                        }

                        tfhPanel.Children.Add(labelControl2);

                        tfhfzBorder.Child = tfhPanel;

                        Grid.SetRow(tfhfzBorder, tableRowsCount);
                        Grid.SetRowSpan(tfhfzBorder, 1);
                        Grid.SetColumn(tfhfzBorder, columnsIndex);
                        Grid.SetColumnSpan(tfhfzBorder, 1);
                        tableGrid.Children.Add(tfhfzBorder);
                    }
                    else if (itemRow.PSYS == "tfhwt_ypzl_dfxgmy" && item.Key == "fjny")
                    {
                        if (idxRowSpan > 0)
                        {
                            // All tfhwt_ypzl_dfxgmy rows bind their fjny text box to the one "bz"
                            // entry.
                            var bz = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "bz");
                            tableGrid.Children.Add(TableHelper.CreateTextBox(bz, "Value", tableRowsCount, columnsIndex, directionInput, stringFormat, 0.5, 0.5, idxRowSpan, 1, true, null, Convert.ToDouble(widths[columnsIndex]), true, HorizontalAlignment.Left));
                        }
                    }
                    else if (idxRowSpan > 0)
                    {
                        tableGrid.Children.Add(TableHelper.CreateTextBox(itemRow, item.Value, tableRowsCount, columnsIndex, directionInput, stringFormat, 0.5, 0.5, idxRowSpan, 1, false, null, Convert.ToDouble(widths[columnsIndex]), true, item.Key == "fjny" ? HorizontalAlignment.Left : HorizontalAlignment.Center));
                    }
                    columnsIndex++;
                }

                Dictionary<string, string> operaInfo = new Dictionary<string, string>();
                operaInfo.Add("Id", tableConfigInfo.Id);
                // For enabled rows, the v1.7 table adds only an empty bordered cell, and no add or
                // delete buttons are created. Disabled rows get a blank text block at the
                // operations column.
                if (itemRow.IsEnabled)
                {
                    Border tyzyzczctgczcBorder = new Border();
                    tyzyzczctgczcBorder.BorderBrush = new SolidColorBrush(Colors.Gray);
                    tyzyzczctgczcBorder.BorderThickness = new Thickness(0, 0, 0.5, 0.5);
                    tableGrid.Children.Add(tyzyzczctgczcBorder);
                }
                else
                {
                    tableGrid.Children.Add(TableHelper.CreateTextBlock("", tableRowsCount, columnsIndex, 0.5, 0.5, HorizontalAlignment.Center));
                }
                tableRowsCount++;

            }
            if (tableGrid == null)
                return;

            // The table is placed in the top-aligned wrapper and the batch is closed, as in the
            // earlier builder.
            secondBorder.Child = tableGrid;
            gridTb.Children.Add(secondBorder);

            gridTb.EndInit();
        }
        #endregion
        #region 到处表格外部方法，生成明细评估表格
        public void CreateWelvovioSDetailTable(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, IList<TechReviewArticles> detailTable = null)
        {
            // Builds straight into gridTb with no wrapping border. The columns come from the
            // TabColumns of table configuration t0234pgsp, whichever tab called the method.
            if (detailTable == null || gridTb == null)
                return;
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            // Without the t0234pgsp configuration, the grid is left cleared and EndInit keeps
            // BeginInit paired.
            var tableConfigInfo = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == "t0234pgsp");

            if (tableConfigInfo == null)
            {
                gridTb.EndInit();
                return;
            }

            int columnsIndex = 1;
            int rowsCount = 1;
            int dataRowsCount = detailTable.Count;

            // Creates a 60-pixel header row, twice the height used by the primary tables, followed
            // by one row per item.
            TableHelper.InitRows(1, 60, gridTb);//初始化表头行
            TableHelper.InitRows(rowsCount - 1 + dataRowsCount, gridTb);//初始化其他行

            // Keys are matched by position: the cell kind for a column is
            // tabInfo.Keys.ToArray()[columnsIndex], so the configured columns must follow this key
            // order. Values are looked up by column Name, so every Txt column Name must be one of
            // these keys, or the indexer throws KeyNotFoundException.
            Dictionary<string, string> tabInfo = new Dictionary<string, string>();
            tabInfo.Add("thnr", "提问内容");
            tabInfo.Add("xh", "序号");
            tabInfo.Add("mc", "名称");
            tabInfo.Add("pfbzchbzhms", "评分细则、参照标准或描述");
            tabInfo.Add("hlzd", "合理指对");
            tabInfo.Add("pfz", "评分值");

            foreach (var item in tableConfigInfo.TabColumns)
            {
                if (string.IsNullOrEmpty(item.Width)) //此列宽度为自动
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(item.Width) + 15, gridTb, GridUnitType.Pixel);
                }
                var border = TableHelper.CreateTextBlock(item.Name, 0, columnsIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                gridTb.Children.Add(border);
                columnsIndex++;
            }

            // One 100-pixel column after the configured ones holds each row's add and delete
            // buttons; its header cell is blank.
            TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
            Border borderEnd = TableHelper.CreateTextBlock("", 0, columnsIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
            gridTb.Children.Add(borderEnd);
            // sortId numbers the identity column and advances only when a number is written, so
            // the drawn numbers run 1, 2, 3 without gaps.
            int sortId = 1;
            int idxCount = -1;
            foreach (var item in detailTable)
            {

                var itemRow = item;
                idxCount++;
                columnsIndex = 0;
                int directionInput = 0;
                string stringFormat = string.Empty;
                int rowSpan = 1;
                int nrRowSpan = 1;
                // Rows that share Name are merged in the thnr column. The first row by
                // SortIdxCompare order spans its whole group, and later rows get -1 and draw
                // nothing there.
                if (rowsCount <= detailTable.Count)
                {
                    if (detailTable.Any(x => x.Name == itemRow.Name && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx)))
                    {
                        nrRowSpan = -1;
                    }
                    else
                    {
                        nrRowSpan = detailTable.Count(x => x.Name == itemRow.Name && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx)) + 1;
                    }
                }

                {
                    foreach (var itemColumn in tableConfigInfo.TabColumns)
                    {
                        // The validation rule is found by column Id, and validateInfo.Type is read
                        // without a null check, so ValidateList must hold an entry for every
                        // non-identity column.
                        var validateInfo = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                        // An Identity column shows the running number. rowSpan stays 1 in this
                        // method, so every row gets its own number.
                        if (itemColumn.Identity)
                        {
                            if(rowSpan > 0)
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBlock(sortId.ToString(), rowsCount, columnsIndex, 0.5, 0.5, HorizontalAlignment.Center, rowSpan, 1));
                                sortId++;
                            }
                        }
                        else if (string.IsNullOrEmpty(validateInfo.Type) || validateInfo.Type == "Txt")
                        {
                            int spanCount = rowSpan;
                            string value = tabInfo.Keys.ToArray()[columnsIndex];
                            // Only thnr takes the merged span; every other Txt column spans one
                            // row.
                            if (value == "thnr")
                            {
                                spanCount = nrRowSpan;
                            }
                            else
                            {
                                spanCount = 1;
                            }

                            // Both branches create enabled text boxes bound to the row field for
                            // this column, using the configured width. pfbzchbzhms is left-aligned
                            // for its longer text, and the rest are centred.
                            if (value == "pfbzchbzhms")
                            {
                                if (spanCount > 0)
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, tabInfo[itemColumn.Name], rowsCount, columnsIndex, directionInput, stringFormat, 0.5, 0.5, spanCount, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                            }
                            else
                            {
                                if (spanCount > 0)
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, tabInfo[itemColumn.Name], rowsCount, columnsIndex, directionInput, stringFormat, 0.5, 0.5, spanCount, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                            }

                        }
                        else
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock("", rowsCount, columnsIndex, 0.5, 0.5, HorizontalAlignment.Center));

                        }
                        columnsIndex++;
                    }


                    // Every row here, whether custom-added or not, gets both buttons.
                    Dictionary<string, string> operaInfo = new Dictionary<string, string>();
                    operaInfo.Add("Id", tableConfigInfo.Id);
                    Border border = new Border();
                    border.BorderBrush = new SolidColorBrush(Colors.Gray);
                    border.BorderThickness = new Thickness(0, 0, 0.5, 0.5);

                    StackPanel panel = new StackPanel();
                    // Each button is given a RowEditData wrapping the current row, next to the add
                    // or delete command name from the caller.
                    var editData = new RowEditData<TechReviewArticles>();
                    editData.CurrentRowData = itemRow;

                    var button = TableHelper.CreateButton("＋", 40, addProjectSpecialized, editData);
                    button.Margin = new Thickness(0, 0, 10, 0);
                    panel.Children.Add(button);

                    button = TableHelper.CreateButton("－", 40, deleteProjectSpecialized, editData);
                    panel.Children.Add(button);

                    panel.Orientation = Orientation.Horizontal;
                    panel.HorizontalAlignment = HorizontalAlignment.Center;
                    panel.VerticalAlignment = VerticalAlignment.Center;
                    border.Child = panel;
                    Grid.SetRow(border, rowsCount);
                    Grid.SetRowSpan(border, 1);
                    Grid.SetColumn(border, columnsIndex);
                    Grid.SetColumnSpan(border, 1);
                    gridTb.Children.Add(border);
                    rowsCount++;
                }
            }
            // EndInit closes the batch, and UpdateLayout forces an immediate measure and arrange
            // so the new rows are laid out before control returns.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }
        #endregion
        #region 到处表格外部方法，生成明细评估表格v1.7t0234pgsp
        public void CreateWelvovioSDetailTable_1_7(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, IList<TechReviewArticles> detailTable = null)
        {
            // Extends the plain detail builder. In v1.7 the thnr column is read-only, special rows
            // get composite cells, and the operations cell appears only on custom-added rows.
            if (detailTable == null || gridTb == null)
                return;
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            // cj is the first project number named "cj" or "fjbz". It decides below which field
            // the 初检, 复检 and 不合格描述 check boxes write to. cj.Value is read without a check, so cj
            // must exist whenever a tfhwrq row is built.
            var cj = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "cj" || x.WordFieldName == "fjbz");
            // The layout comes from t0234pgsp, so v1.7 tables for both t0234pgsp and t0305pzy
            // share these columns and the same positional keys.
            var tableConfigInfo = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == "t0234pgsp");

            if (tableConfigInfo == null)
            {
                gridTb.EndInit();
                return;
            }

            int columnsIndex = 1;
            int rowsCount = 1;
            int dataRowsCount = detailTable.Count;

            TableHelper.InitRows(1, 60, gridTb);//初始化表头行
            TableHelper.InitRows(rowsCount - 1 + dataRowsCount, gridTb);//初始化其他行

            Dictionary<string, string> tabInfo = new Dictionary<string, string>();
            tabInfo.Add("thnr", "提问内容");
            tabInfo.Add("xh", "序号");
            tabInfo.Add("mc", "名称");
            tabInfo.Add("pfbzchbzhms", "评分细则、参照标准或描述");
            tabInfo.Add("hlzd", "合理指对");
            tabInfo.Add("pfz", "评分值");

            foreach (var item in tableConfigInfo.TabColumns)
            {
                if (string.IsNullOrEmpty(item.Width)) //此列宽度为自动
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(item.Width) + 15, gridTb, GridUnitType.Pixel);
                }
                var border = TableHelper.CreateTextBlock(item.Name, 0, columnsIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                gridTb.Children.Add(border);
                columnsIndex++;
            }

            TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
            Border borderEnd = TableHelper.CreateTextBlock("", 0, columnsIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
            gridTb.Children.Add(borderEnd);
            int sortId = 1;
            int idxCount = -1;
            foreach (var item in detailTable)
            {

                var itemRow = item;
                idxCount++;
                columnsIndex = 0;
                int directionInput = 0;
                string stringFormat = string.Empty;
                int rowSpan = 1;
                int nrRowSpan = 1;
                if (rowsCount <= detailTable.Count)
                {
                    // Name grouping works as in the plain builder: a row that SortIdxCompare
                    // places after another row with the same Name gets -1 in thnr.
                    if (detailTable.Any(x => x.Name == itemRow.Name && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx)))
                    {
                        nrRowSpan = -1;
                    }
                    else
                    {
                        nrRowSpan = detailTable.Count(x => x.Name == itemRow.Name && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx)) + 1;
                    }
                }

                {
                    foreach (var itemColumn in tableConfigInfo.TabColumns)
                    {
                        var validateInfo = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                        if (itemColumn.Identity)
                        {
                            if(rowSpan > 0)
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBlock(sortId.ToString(), rowsCount, columnsIndex, 0.5, 0.5, HorizontalAlignment.Center, rowSpan, 1));
                                sortId++;
                            }
                        }
                        else if (string.IsNullOrEmpty(validateInfo.Type) || validateInfo.Type == "Txt")
                        {
                            // spanCount is reassigned below, so rowSpan's value here never reaches
                            // a cell.
                            int spanCount = rowSpan;
                            string value = tabInfo.Keys.ToArray()[columnsIndex];
                            if (value == "thnr")
                            {
                                spanCount = nrRowSpan;
                            }
                            else
                            {
                                spanCount = 1;
                            }

                            // thnr is read-only (its enabled flag is false) and left-aligned in
                            // v1.7, whereas the plain builder left it editable and centred.
                            if (value == "thnr")
                            {
                                if (spanCount > 0)
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, tabInfo[itemColumn.Name], rowsCount, columnsIndex, directionInput, stringFormat, 0.5, 0.5, spanCount, 1, false, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                            }
                            else if (itemRow.FieldCode == "tfhwrq" && value == "mc")
                            {
                                // For the tfhwrq row, the mc cell is replaced by a hint label and
                                // three check boxes. Their Content strings are the tokens that
                                // OptionCheckBox_Checked writes into one shared ProjectNumberInfo.
                                if (spanCount > 0)
                                {
                                    Border border = new Border();
                                    border.BorderBrush = new SolidColorBrush(Colors.Gray);
                                    border.BorderThickness = new Thickness(0, 0, 0.5, 0.5);

                                    StackPanel panel = new StackPanel();
                                    panel.Orientation = Orientation.Vertical;
                                    panel.VerticalAlignment = VerticalAlignment.Center;
                                    panel.HorizontalAlignment = HorizontalAlignment.Center;

                                    FieldTextBox textBlock1 = new FieldTextBox();
                                    textBlock1.Background = new SolidColorBrush(Colors.Transparent);
                                    textBlock1.IsReadOnly = true;
                                    textBlock1.BorderThickness = new Thickness(0);
                                    textBlock1.HorizontalAlignment = HorizontalAlignment.Left;
                                    textBlock1.VerticalAlignment = VerticalAlignment.Center;
                                    textBlock1.TextWrapping = TextWrapping.Wrap;
                                    textBlock1.Text = "(如：GB9706.1、GB/T42062、T/CMES\u3000--\u3000现行标准)";

                                    StackPanel panel1 = new StackPanel();
                                    panel1.Orientation = Orientation.Horizontal;
                                    panel1.VerticalAlignment = VerticalAlignment.Center;
                                    panel1.HorizontalAlignment = HorizontalAlignment.Stretch;
                                    panel1.Children.Add(textBlock1);

                                    // The target field is "bhgms", unless cj.Value is "是", in
                                    // which case it is "fjbhgms". For example, with cj "是" and
                                    // fjbhgms Value "复检", only 复检 starts ticked. checkInfo must
                                    // exist, because its Value is read without a null check.
                                    var checkInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "bhgms");
                                    if (cj.Value == "是")
                                    {
                                        checkInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "fjbhgms");
                                    }

                                    CheckBox checkBox1 = new CheckBox();
                                    checkBox1.Content = "初检";
                                    // IsChecked is set before the handlers are attached, so the
                                    // initial state does not write back. The ?? "" treats a null
                                    // Value as nothing selected.
                                    checkBox1.IsChecked = (checkInfo.Value ?? "").Contains("初检");
                                    checkBox1.Foreground = new SolidColorBrush(Colors.Gray);
                                    checkBox1.Tag = checkInfo;
                                    checkBox1.Checked += new RoutedEventHandler(OptionCheckBox_Checked);
                                    checkBox1.Unchecked += new RoutedEventHandler(OptionCheckBox_Checked);
                                    panel1.Children.Add(checkBox1);

                                    // The variable is reused for each box, and every box gets the
                                    // same Tag, so all three edit one comma-joined string.
                                    checkBox1 = new CheckBox();
                                    checkBox1.Content = "复检";
                                    checkBox1.IsChecked = (checkInfo.Value ?? "").Contains("复检");
                                    checkBox1.Foreground = new SolidColorBrush(Colors.Gray);
                                    checkBox1.Tag = checkInfo;
                                    checkBox1.Checked += new RoutedEventHandler(OptionCheckBox_Checked);
                                    checkBox1.Unchecked += new RoutedEventHandler(OptionCheckBox_Checked);
                                    panel1.Children.Add(checkBox1);

                                    checkBox1 = new CheckBox();
                                    checkBox1.Content = "不合格描述";
                                    checkBox1.IsChecked = (checkInfo.Value ?? "").Contains("不合格描述");
                                    checkBox1.Foreground = new SolidColorBrush(Colors.Gray);
                                    checkBox1.Tag = checkInfo;
                                    checkBox1.Checked += new RoutedEventHandler(OptionCheckBox_Checked);
                                    checkBox1.Unchecked += new RoutedEventHandler(OptionCheckBox_Checked);
                                    panel1.Children.Add(checkBox1);

                                    FieldTextBox labelControl2 = new FieldTextBox();
                                    labelControl2.Background = new SolidColorBrush(Colors.Transparent);
                                    labelControl2.IsReadOnly = true;
                                    labelControl2.BorderThickness = new Thickness(0);
                                    labelControl2.HorizontalAlignment = HorizontalAlignment.Left;
                                    labelControl2.VerticalAlignment = VerticalAlignment.Center;
                                    labelControl2.TextWrapping = TextWrapping.Wrap;
                                    labelControl2.Text = "（本检/复检/不合格描述三选一，如有重复可复用）";
                                    panel1.Children.Add(labelControl2);

                                    panel.Children.Add(panel1);
                                    border.Child = panel;

                                    Grid.SetRow(border, rowsCount);
                                    Grid.SetRowSpan(border, 1);
                                    Grid.SetColumn(border, columnsIndex);
                                    Grid.SetColumnSpan(border, 1);
                                    gridTb.Children.Add(border);

                                }
                            }
                            else if (itemRow.FieldCode == "tfhwt_ypzl_sccpgn" && value == "pfbzchbzhms")
                            {
                                // For tfhwt_ypzl_sccpgn, the scoring text is split around two
                                // inline inputs. A label shows the part of PfbzName before the
                                // first '{', followed by text boxes bound to "ggxhhh" and
                                // "pzznjyshsj". PfbzName must not be null.
                                if (spanCount > 0)
                                {
                                    Border border = new Border();
                                    border.BorderBrush = new SolidColorBrush(Colors.Gray);
                                    border.BorderThickness = new Thickness(0, 0, 0.5, 0.5);

                                    StackPanel panel = new StackPanel();
                                    panel.Orientation = Orientation.Vertical;
                                    panel.VerticalAlignment = VerticalAlignment.Center;
                                    panel.HorizontalAlignment = HorizontalAlignment.Center;

                                    FieldTextBox textBlock1 = new FieldTextBox();
                                    textBlock1.Background = new SolidColorBrush(Colors.Transparent);
                                    textBlock1.IsReadOnly = true;
                                    textBlock1.BorderThickness = new Thickness(0);
                                    textBlock1.HorizontalAlignment = HorizontalAlignment.Left;
                                    textBlock1.VerticalAlignment = VerticalAlignment.Center;
                                    textBlock1.TextWrapping = TextWrapping.Wrap;
                                    // Split keeps the whole string when it has no '{'. For
                                    // example, PfbzName "abc{x}def" shows "abc", and nothing after
                                    // the first brace is displayed.
                                    textBlock1.Text = itemRow.PfbzName.Split('{')[0];

                                    // A WrapPanel lets the labels and the 75-pixel inputs wrap
                                    // onto new lines inside the cell instead of widening it.
                                    WrapPanel panel1 = new WrapPanel();
                                    panel1.Orientation = Orientation.Horizontal;
                                    panel1.VerticalAlignment = VerticalAlignment.Center;
                                    panel1.HorizontalAlignment = HorizontalAlignment.Stretch;
                                    panel1.Children.Add(textBlock1);

                                    var ggxhhh = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "ggxhhh");
                                    FieldTextBox textBlock2 = new FieldTextBox();
                                    textBlock2.HorizontalAlignment = HorizontalAlignment.Stretch;
                                    textBlock2.HorizontalContentAlignment = HorizontalAlignment.Left;
                                    textBlock2.VerticalAlignment = VerticalAlignment.Center;
                                    textBlock2.VerticalContentAlignment = VerticalAlignment.Center;
                                    textBlock2.TextWrapping = TextWrapping.Wrap;
                                    textBlock2.Margin = new Thickness(5, 5, 5, 5);
                                    textBlock2.UndoLimit = 0;
                                    textBlock2.AcceptsReturn = true;
                                    textBlock2.MinHeight = 23;
                                    textBlock2.Width = 75;
                                    textBlock2.IsEnabled = true;
                                    // The binding's explicit Source points at the project number,
                                    // and TwoWay mode writes edits straight into its Value rather
                                    // than into the row.
                                    var bind = new Binding();
                                    bind.Source = ggxhhh;
                                    bind.Path = new PropertyPath("Value");
                                    bind.Mode = BindingMode.TwoWay;
                                    textBlock2.SetBinding(TextBox.TextProperty, bind);
                                    panel1.Children.Add(textBlock2);

                                    FieldTextBox textBlock3 = new FieldTextBox();
                                    textBlock3.Background = new SolidColorBrush(Colors.Transparent);
                                    textBlock3.IsReadOnly = true;
                                    textBlock3.BorderThickness = new Thickness(0);
                                    textBlock3.HorizontalAlignment = HorizontalAlignment.Left;
                                    textBlock3.VerticalAlignment = VerticalAlignment.Center;
                                    textBlock3.TextWrapping = TextWrapping.Wrap;
                                    textBlock3.Text = "；";
                                    panel1.Children.Add(textBlock3);

                                    // The second input binds to "pzznjyshsj" in the same way; its
                                    // larger bottom margin leaves space before the hint labels.
                                    var pzznjyshsj = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "pzznjyshsj");
                                    FieldTextBox textBlock4 = new FieldTextBox();
                                    textBlock4.HorizontalAlignment = HorizontalAlignment.Stretch;
                                    textBlock4.HorizontalContentAlignment = HorizontalAlignment.Left;
                                    textBlock4.VerticalAlignment = VerticalAlignment.Center;
                                    textBlock4.VerticalContentAlignment = VerticalAlignment.Center;
                                    textBlock4.TextWrapping = TextWrapping.Wrap;
                                    textBlock4.Margin = new Thickness(5, 5, 5, 10);
                                    textBlock4.UndoLimit = 0;
                                    textBlock4.AcceptsReturn = true;
                                    textBlock4.MinHeight = 23;
                                    textBlock4.Width = 75;
                                    textBlock4.IsEnabled = true;
                                    bind = new Binding();
                                    bind.Source = pzznjyshsj;
                                    bind.Path = new PropertyPath("Value");
                                    bind.Mode = BindingMode.TwoWay;
                                    textBlock4.SetBinding(TextBox.TextProperty, bind);
                                    panel1.Children.Add(textBlock4);

                                    FieldTextBox textBlock5 = new FieldTextBox();
                                    textBlock5.Background = new SolidColorBrush(Colors.Transparent);
                                    textBlock5.IsReadOnly = true;
                                    textBlock5.BorderThickness = new Thickness(0);
                                    textBlock5.HorizontalAlignment = HorizontalAlignment.Left;
                                    textBlock5.VerticalAlignment = VerticalAlignment.Center;
                                    textBlock5.TextWrapping = TextWrapping.Wrap;
                                    textBlock5.Text = "（如为标准，请直接写标准号即可；如为指导原则，仍属未现行。";
                                    panel1.Children.Add(textBlock5);

                                    FieldTextBox labelControl2 = new FieldTextBox();
                                    labelControl2.Background = new SolidColorBrush(Colors.Transparent);
                                    labelControl2.IsReadOnly = true;
                                    labelControl2.BorderThickness = new Thickness(0);
                                    labelControl2.HorizontalAlignment = HorizontalAlignment.Left;
                                    labelControl2.VerticalAlignment = VerticalAlignment.Center;
                                    labelControl2.TextWrapping = TextWrapping.Wrap;
                                    labelControl2.Text = "（点击CTRI申请号下载链接获取临床试验信息。）";
                                    panel1.Children.Add(labelControl2);

                                    panel.Children.Add(panel1);
                                    border.Child = panel;

                                    Grid.SetRow(border, rowsCount);
                                    Grid.SetRowSpan(border, 1);
                                    Grid.SetColumn(border, columnsIndex);
                                    Grid.SetColumnSpan(border, 1);
                                    gridTb.Children.Add(border);
                                }

                            }
                            else if (value == "pfbzchbzhms")
                            {
                                // Other rows keep the editable, left-aligned text box for
                                // pfbzchbzhms.
                                if (spanCount > 0)
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, tabInfo[itemColumn.Name], rowsCount, columnsIndex, directionInput, stringFormat, 0.5, 0.5, spanCount, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                            }
                            else if (spanCount > 0)
                            {
                                // xh and mc are read-only only on the tfhwt_ypzl_sccpgn row. For
                                // example, value "mc" on that row gives false || false = false,
                                // while value "pfz" gives true.
                                bool isEnabled = (value != "xh" && value != "mc") || itemRow.FieldCode != "tfhwt_ypzl_sccpgn";
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, tabInfo[itemColumn.Name], rowsCount, columnsIndex, directionInput, stringFormat, 0.5, 0.5, spanCount, 1, isEnabled, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                            }
                        }
                        else
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock("", rowsCount, columnsIndex, 0.5, 0.5, HorizontalAlignment.Center));

                        }
                        columnsIndex++;
                    }

                    Dictionary<string, string> operaInfo = new Dictionary<string, string>();
                    operaInfo.Add("Id", tableConfigInfo.Id);
                    // Only rows flagged IsCustomAdd get add and delete buttons; configured rows
                    // leave the operations column empty.
                    if (itemRow.IsCustomAdd)
                    {
                        Border border = new Border();
                        border.BorderBrush = new SolidColorBrush(Colors.Gray);
                        border.BorderThickness = new Thickness(0, 0, 0.5, 0.5);

                        StackPanel panel = new StackPanel();
                        var editData = new RowEditData<TechReviewArticles>();
                        editData.CurrentRowData = itemRow;

                        var button = TableHelper.CreateButton("＋", 40, addProjectSpecialized, editData);
                        button.Margin = new Thickness(0, 0, 10, 0);
                        panel.Children.Add(button);

                        button = TableHelper.CreateButton("－", 40, deleteProjectSpecialized, editData);
                        panel.Children.Add(button);

                        panel.Orientation = Orientation.Horizontal;
                        panel.HorizontalAlignment = HorizontalAlignment.Center;
                        panel.VerticalAlignment = VerticalAlignment.Center;
                        border.Child = panel;
                        Grid.SetRow(border, rowsCount);
                        Grid.SetRowSpan(border, 1);
                        Grid.SetColumn(border, columnsIndex);
                        Grid.SetColumnSpan(border, 1);
                        gridTb.Children.Add(border);
                    }
                    rowsCount++;
                }
            }
            // Closes the batch and lays out the grid at once, as the plain builder does.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }
        #endregion
        #region 到处表格外部方法，生成明细评估表格t3neelsk
        public void CreateTbbjHLynlxxpsTable(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, IList<TechReviewArticles> detailTable = null)
        {
            // Follows the v1.7 detail builder's skeleton, using configuration t3neelsk. It has no
            // tfhwrq check boxes, and its tfhwt_ypzl_sccpgn cell shows a standards hint with
            // inputs bound to "wybh" and "xgbwh" instead of text split from PfbzName.
            if (detailTable == null || gridTb == null)
                return;
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            // Without a t3neelsk configuration the grid stays cleared; the positional keys below
            // are the same six as in the t0234pgsp builders.
            var tableConfigInfo = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == "t3neelsk");

            if (tableConfigInfo == null)
            {
                gridTb.EndInit();
                return;
            }

            int columnsIndex = 1;
            int rowsCount = 1;
            int dataRowsCount = detailTable.Count;

            TableHelper.InitRows(1, 60, gridTb);//初始化表头行
            TableHelper.InitRows(rowsCount - 1 + dataRowsCount, gridTb);//初始化其他行

            Dictionary<string, string> tabInfo = new Dictionary<string, string>();
            tabInfo.Add("thnr", "提问内容");
            tabInfo.Add("xh", "序号");
            tabInfo.Add("mc", "名称");
            tabInfo.Add("pfbzchbzhms", "评分细则、参照标准或描述");
            tabInfo.Add("hlzd", "合理指对");
            tabInfo.Add("pfz", "评分值");

            foreach (var item in tableConfigInfo.TabColumns)
            {
                if (string.IsNullOrEmpty(item.Width)) //此列宽度为自动
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(item.Width) + 15, gridTb, GridUnitType.Pixel);
                }
                var border = TableHelper.CreateTextBlock(item.Name, 0, columnsIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                gridTb.Children.Add(border);
                columnsIndex++;
            }

            TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
            Border borderEnd = TableHelper.CreateTextBlock("", 0, columnsIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
            gridTb.Children.Add(borderEnd);
            int sortId = 1;
            int idxCount = -1;
            foreach (var item in detailTable)
            {

                var itemRow = item;
                idxCount++;
                columnsIndex = 0;
                int directionInput = 0;
                string stringFormat = string.Empty;
                int rowSpan = 1;
                int nrRowSpan = 1;
                if (rowsCount <= detailTable.Count)
                {
                    if (detailTable.Any(x => x.Name == itemRow.Name && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx)))
                    {
                        nrRowSpan = -1;
                    }
                    else
                    {
                        nrRowSpan = detailTable.Count(x => x.Name == itemRow.Name && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx)) + 1;
                    }
                }

                {
                    foreach (var itemColumn in tableConfigInfo.TabColumns)
                    {
                        var validateInfo = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                        if (itemColumn.Identity)
                        {
                            if(rowSpan > 0)
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBlock(sortId.ToString(), rowsCount, columnsIndex, 0.5, 0.5, HorizontalAlignment.Center, rowSpan, 1));
                                sortId++;
                            }
                        }
                        else if (string.IsNullOrEmpty(validateInfo.Type) || validateInfo.Type == "Txt")
                        {
                            int spanCount = rowSpan;
                            string value = tabInfo.Keys.ToArray()[columnsIndex];

                            // As in the other detail builders, only thnr takes the Name-merged
                            // span.
                            if (value == "thnr")
                            {
                                spanCount = nrRowSpan;
                            }
                            else
                            {
                                spanCount = 1;
                            }

                            // The special cell is tested first, so the generic pfbzchbzhms and
                            // thnr branches below never see the tfhwt_ypzl_sccpgn scoring column.
                            if(itemRow.FieldCode == "tfhwt_ypzl_sccpgn" && value == "pfbzchbzhms")
                            {
                                if (spanCount > 0)
                                {
                                    Border border = new Border();
                                    border.BorderBrush = new SolidColorBrush(Colors.Gray);
                                    border.BorderThickness = new Thickness(0, 0, 0.5, 0.5);

                                    StackPanel panel = new StackPanel();
                                    panel.Orientation = Orientation.Vertical;
                                    panel.VerticalAlignment = VerticalAlignment.Center;
                                    panel.HorizontalAlignment = HorizontalAlignment.Center;


                                    FieldTextBox textBlock1 = new FieldTextBox();
                                    textBlock1.Background = new SolidColorBrush(Colors.Transparent);
                                    textBlock1.IsReadOnly = true;
                                    textBlock1.BorderThickness = new Thickness(0);
                                    textBlock1.HorizontalAlignment = HorizontalAlignment.Left;
                                    textBlock1.VerticalAlignment = VerticalAlignment.Center;
                                    textBlock1.TextWrapping = TextWrapping.Wrap;
                                    textBlock1.Text = "(如：GB9706.1、YY/T0505、ISO16142:2017\u3000--\u3000现行有效版本)";

                                    WrapPanel panel1 = new WrapPanel();
                                    panel1.Orientation = Orientation.Horizontal;
                                    panel1.VerticalAlignment = VerticalAlignment.Center;
                                    panel1.HorizontalAlignment = HorizontalAlignment.Stretch;
                                    panel1.Children.Add(textBlock1);

                                    // Two 75-pixel inputs separated by a "；" label bind TwoWay to
                                    // the "wybh" and "xgbwh" project numbers, so edits go to those
                                    // shared entries rather than to the row.
                                    var wybh = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "wybh");
                                    FieldTextBox textBlock2 = new FieldTextBox();
                                    textBlock2.HorizontalAlignment = HorizontalAlignment.Stretch;
                                    textBlock2.HorizontalContentAlignment = HorizontalAlignment.Left;
                                    textBlock2.VerticalAlignment = VerticalAlignment.Center;
                                    textBlock2.VerticalContentAlignment = VerticalAlignment.Center;
                                    textBlock2.TextWrapping = TextWrapping.Wrap;
                                    textBlock2.Margin = new Thickness(5, 5, 5, 5);
                                    textBlock2.UndoLimit = 0;
                                    textBlock2.AcceptsReturn = true;
                                    textBlock2.MinHeight = 23;
                                    textBlock2.Width = 75;
                                    textBlock2.IsEnabled = true;
                                    var bind = new Binding();
                                    bind.Source = wybh;
                                    bind.Path = new PropertyPath("Value");
                                    bind.Mode = BindingMode.TwoWay;
                                    textBlock2.SetBinding(TextBox.TextProperty, bind);
                                    panel1.Children.Add(textBlock2);

                                    FieldTextBox textBlock5 = new FieldTextBox();
                                    textBlock5.Background = new SolidColorBrush(Colors.Transparent);
                                    textBlock5.IsReadOnly = true;
                                    textBlock5.BorderThickness = new Thickness(0);
                                    textBlock5.HorizontalAlignment = HorizontalAlignment.Left;
                                    textBlock5.VerticalAlignment = VerticalAlignment.Center;
                                    textBlock5.TextWrapping = TextWrapping.Wrap;
                                    textBlock5.Text = "；";
                                    panel1.Children.Add(textBlock5);

                                    // The second input's larger bottom margin leaves space before
                                    // the two wrapping hint labels that follow it.
                                    var xgbwh = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "xgbwh");
                                    FieldTextBox textBlock6 = new FieldTextBox();
                                    textBlock6.HorizontalAlignment = HorizontalAlignment.Stretch;
                                    textBlock6.HorizontalContentAlignment = HorizontalAlignment.Left;
                                    textBlock6.VerticalAlignment = VerticalAlignment.Center;
                                    textBlock6.VerticalContentAlignment = VerticalAlignment.Center;
                                    textBlock6.TextWrapping = TextWrapping.Wrap;
                                    textBlock6.Margin = new Thickness(5, 5, 5, 10);
                                    textBlock6.UndoLimit = 0;
                                    textBlock6.AcceptsReturn = true;
                                    textBlock6.MinHeight = 23;
                                    textBlock6.Width = 75;
                                    textBlock6.IsEnabled = true;
                                    bind = new Binding();
                                    bind.Source = xgbwh;
                                    bind.Path = new PropertyPath("Value");
                                    bind.Mode = BindingMode.TwoWay;
                                    textBlock6.SetBinding(TextBox.TextProperty, bind);
                                    panel1.Children.Add(textBlock6);

                                    FieldTextBox textBlock3 = new FieldTextBox();
                                    textBlock3.Background = new SolidColorBrush(Colors.Transparent);
                                    textBlock3.IsReadOnly = true;
                                    textBlock3.BorderThickness = new Thickness(0);
                                    textBlock3.HorizontalAlignment = HorizontalAlignment.Left;
                                    textBlock3.VerticalAlignment = VerticalAlignment.Center;
                                    textBlock3.TextWrapping = TextWrapping.Wrap;
                                    textBlock3.Text = "（如为标准，请直接写标准号即可；如为指导原则，仍属未现行。";
                                    panel1.Children.Add(textBlock3);

                                    FieldTextBox textBlock4 = new FieldTextBox();
                                    textBlock4.Background = new SolidColorBrush(Colors.Transparent);
                                    textBlock4.IsReadOnly = true;
                                    textBlock4.BorderThickness = new Thickness(0);
                                    textBlock4.HorizontalAlignment = HorizontalAlignment.Left;
                                    textBlock4.VerticalAlignment = VerticalAlignment.Center;
                                    textBlock4.TextWrapping = TextWrapping.Wrap;
                                    textBlock4.Text = "如为技术审查、第十六届指导原则或临床指南的请以发布文件为准。）";
                                    panel1.Children.Add(textBlock4);

                                    panel.Children.Add(panel1);
                                    border.Child = panel;

                                    Grid.SetRow(border, rowsCount);
                                    Grid.SetRowSpan(border, 1);
                                    Grid.SetColumn(border, columnsIndex);
                                    Grid.SetColumnSpan(border, 1);
                                    gridTb.Children.Add(border);

                                }
                            }
                            else if (value == "pfbzchbzhms")
                            {
                                if (spanCount > 0)
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, tabInfo[itemColumn.Name], rowsCount, columnsIndex, directionInput, stringFormat, 0.5, 0.5, spanCount, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                            }
                            else if (value == "thnr")
                            {
                                // thnr is read-only and left-aligned, spanning its Name group.
                                if (spanCount > 0)
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, tabInfo[itemColumn.Name], rowsCount, columnsIndex, directionInput, stringFormat, 0.5, 0.5, spanCount, 1, false, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                            }
                            else if (spanCount > 0)
                            {
                                // The remaining cells are enabled, except xh and mc on the
                                // tfhwt_ypzl_sccpgn row.
                                bool isEnabled = (value != "xh" && value != "mc") || itemRow.FieldCode != "tfhwt_ypzl_sccpgn";
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, tabInfo[itemColumn.Name], rowsCount, columnsIndex, directionInput, stringFormat, 0.5, 0.5, spanCount, 1, isEnabled, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                            }
                        }
                        else
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock("", rowsCount, columnsIndex, 0.5, 0.5, HorizontalAlignment.Center));

                        }
                        columnsIndex++;
                    }

                    Dictionary<string, string> operaInfo = new Dictionary<string, string>();
                    operaInfo.Add("Id", tableConfigInfo.Id);
                    // Buttons appear only for rows flagged IsCustomAdd.
                    if (itemRow.IsCustomAdd)
                    {
                        Border border = new Border();
                        border.BorderBrush = new SolidColorBrush(Colors.Gray);
                        border.BorderThickness = new Thickness(0, 0, 0.5, 0.5);

                        StackPanel panel = new StackPanel();
                        var editData = new RowEditData<TechReviewArticles>();
                        editData.CurrentRowData = itemRow;

                        var button = TableHelper.CreateButton("＋", 40, addProjectSpecialized, editData);
                        button.Margin = new Thickness(0, 0, 10, 0);
                        panel.Children.Add(button);

                        button = TableHelper.CreateButton("－", 40, deleteProjectSpecialized, editData);
                        panel.Children.Add(button);

                        panel.Orientation = Orientation.Horizontal;
                        panel.HorizontalAlignment = HorizontalAlignment.Center;
                        panel.VerticalAlignment = VerticalAlignment.Center;
                        border.Child = panel;
                        Grid.SetRow(border, rowsCount);
                        Grid.SetRowSpan(border, 1);
                        Grid.SetColumn(border, columnsIndex);
                        Grid.SetColumnSpan(border, 1);
                        gridTb.Children.Add(border);
                    }
                    rowsCount++;
                }
            }
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }
        #endregion
        #region 到处表格外部方法，生成明细评估表格t0305pzy
        public void CreateWelvovio_ZdtbjfDetailTable(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, IList<TechReviewArticles> detailTable = null)
        {
            // Four-column builder keyed by t0305pzy. Key "a" merges rows by TitleNum, "b" merges
            // by Name, and the others span one row each. Every row gets both buttons, and every
            // text cell is editable and centred.
            if (detailTable == null || gridTb == null)
                return;
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            // If no t0305pzy configuration exists, the grid is left cleared.
            var tableConfigInfo = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == "t0305pzy");

            if (tableConfigInfo == null)
            {
                gridTb.EndInit();
                return;
            }

            int columnsIndex = 1;
            int rowsCount = 1;
            int dataRowsCount = detailTable.Count;

            TableHelper.InitRows(1, 60, gridTb);//初始化表头行
            TableHelper.InitRows(rowsCount - 1 + dataRowsCount, gridTb);//初始化其他行

            // The positional keys here are a to d, so the configured column Names must be these
            // letters. A Txt column at a position past the fourth key makes the array index throw
            // IndexOutOfRangeException.
            Dictionary<string, string> tabInfo = new Dictionary<string, string>();
            tabInfo.Add("a", "电气安全英文代码");
            tabInfo.Add("b", "电磁兼容英文代码");
            tabInfo.Add("c", "机械安全标准英文代码");
            tabInfo.Add("d", "其他标准");

            foreach (var item in tableConfigInfo.TabColumns)
            {
                if (string.IsNullOrEmpty(item.Width)) //此列宽度为自动
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(item.Width) + 15, gridTb, GridUnitType.Pixel);
                }
                var border = TableHelper.CreateTextBlock(item.Name, 0, columnsIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                gridTb.Children.Add(border);
                columnsIndex++;
            }

            TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
            Border borderEnd = TableHelper.CreateTextBlock("", 0, columnsIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
            gridTb.Children.Add(borderEnd);
            int sortId = 1;
            int idxCount = -1;
            foreach (var item in detailTable)
            {

                var itemRow = item;
                idxCount++;
                columnsIndex = 0;
                int directionInput = 0;
                string stringFormat = string.Empty;
                int rowSpan = 1;
                int nrRowSpan = 1;
                // nrRowSpan1 groups rows by TitleNum for column a, and nrRowSpan groups them by
                // Name for column b.
                int nrRowSpan1 = 1;
                if (rowsCount <= detailTable.Count)
                {
                    if (detailTable.Any(x => x.Name == itemRow.Name && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx)))
                    {
                        nrRowSpan = -1;
                    }
                    else
                    {
                        nrRowSpan = detailTable.Count(x => x.Name == itemRow.Name && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx)) + 1;
                    }

                    // Suppose three rows share one TitleNum. The row that no other same-TitleNum
                    // row precedes under SortIdxCompare spans 3 in column a, and the other two get
                    // -1 there, while column b still merges them by Name on its own.
                    if (detailTable.Any(x => x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx)))
                    {
                        nrRowSpan1 = -1;
                    }
                    else
                    {
                        nrRowSpan1 = detailTable.Count(x => x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx)) + 1;
                    }
                }

                {
                    foreach (var itemColumn in tableConfigInfo.TabColumns)
                    {
                        var validateInfo = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                        if (itemColumn.Identity)
                        {
                            if(rowSpan > 0)
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBlock(sortId.ToString(), rowsCount, columnsIndex, 0.5, 0.5, HorizontalAlignment.Center, rowSpan, 1));
                                sortId++;
                            }
                        }
                        else if (string.IsNullOrEmpty(validateInfo.Type) || validateInfo.Type == "Txt")
                        {
                            int spanCount = rowSpan;
                            string value = tabInfo.Keys.ToArray()[columnsIndex];

                            // Column a uses the TitleNum span, b uses the Name span, and c and d
                            // stay at one row.
                            if (value == "a")
                            {
                                spanCount = nrRowSpan1;
                            }
                            else if (value == "b")
                            {
                                spanCount = nrRowSpan;
                            }
                            else
                            {
                                spanCount = 1;
                            }

                            // A span of -1 skips the cell entirely, leaving the space to the
                            // spanning cell above.
                            if (spanCount > 0)
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, tabInfo[itemColumn.Name], rowsCount, columnsIndex, directionInput, stringFormat, 0.5, 0.5, spanCount, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                        }
                        else
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock("", rowsCount, columnsIndex, 0.5, 0.5, HorizontalAlignment.Center));

                        }
                        columnsIndex++;
                    }

                    Dictionary<string, string> operaInfo = new Dictionary<string, string>();
                    operaInfo.Add("Id", tableConfigInfo.Id);
                    // Every row gets the add and delete buttons, each given a RowEditData for the
                    // row.
                    Border border = new Border();
                    border.BorderBrush = new SolidColorBrush(Colors.Gray);
                    border.BorderThickness = new Thickness(0, 0, 0.5, 0.5);

                    StackPanel panel = new StackPanel();
                    var editData = new RowEditData<TechReviewArticles>();
                    editData.CurrentRowData = itemRow;

                    var button = TableHelper.CreateButton("＋", 40, addProjectSpecialized, editData);
                    button.Margin = new Thickness(0, 0, 10, 0);
                    panel.Children.Add(button);

                    button = TableHelper.CreateButton("－", 40, deleteProjectSpecialized, editData);
                    panel.Children.Add(button);

                    panel.Orientation = Orientation.Horizontal;
                    panel.HorizontalAlignment = HorizontalAlignment.Center;
                    panel.VerticalAlignment = VerticalAlignment.Center;
                    border.Child = panel;
                    Grid.SetRow(border, rowsCount);
                    Grid.SetRowSpan(border, 1);
                    Grid.SetColumn(border, columnsIndex);
                    Grid.SetColumnSpan(border, 1);
                    gridTb.Children.Add(border);
                    rowsCount++;
                }
            }
            // Closes the batch and forces layout, matching the other detail builders.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }
        #endregion
    }
}
