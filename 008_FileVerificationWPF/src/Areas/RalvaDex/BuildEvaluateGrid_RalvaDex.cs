/*
 * Builds the WPF grids for the detail and primary evaluation tables from the project's table
 * definitions, its number fields and the row collections. Each public Build override picks the
 * values that depend on SOFTVERSION or on the config update version, then calls one of the Create
 * methods. A Create method clears the target Grid and lays out a header row. It then adds one grid
 * row per item, merging cells of neighbouring rows that share a title or content value through row
 * spans. The primary table is drawn into an inner grid wrapped in a Border. It keeps the scroll
 * position in two shared fields so that a rebuild started from inside the table can bring the view
 * back to where it was.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF;
using FileVerification.WPF.ViewModel;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPFBase.Core;
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.WPF.Areas.RalvaDex
{
    /// <summary>
    /// Evaluation grid builder with RalvaDex layouts, overriding the BuildEvaluateBuss entry
    /// points; every layout fills the caller's Grid in place, replacing anything it held before.
    /// </summary>
    public class BuildEvaluateGrid_RalvaDex : BuildEvaluateBuss
    {

        private CheckBox _breakWords_gzzjsjlm;
        private CheckBox _breakWords_sjts;
        private CheckBox _breakWords_jzjs;
        private CheckBox _breakWords_zsqg;
        private CheckBox _breakWords_zsqr;

        /// <summary>
        /// Horizontal and vertical offsets of the ScrollViewer that holds the primary grid; they
        /// are saved just before a rebuild or button action and put back when the rebuilt content
        /// loads, so they must be written before the rebuild starts.
        /// </summary>
        private double hbro_x = 0;
        private double hbro_y = 0;

        /// <summary>
        /// Stores the view model in ViewModel, then chooses between the two detail layouts using
        /// the project's config update version.
        /// </summary>
        public override void BuildDetailEvaluateGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<TechReviewArticles> detailTable, Grid GridTb, string tabId = "")
        {
            this.ViewModel = detailVm;
            if (FormatHelper.SortIdxCompare(((BaseViewModel)detailVm).CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.1.0.0", true))
            {
                CreateRalvaDexDetailTableNew(GridTb, ((BaseViewModel)detailVm).CurrentProjectInfo, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable);
                return;
            }
            CreateRalvaDexDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable);
        }

        /// <summary>
        /// The Swb detail grid has a single layout, so no version check is made here.
        /// </summary>
        public override void BuildDetailEvaluateSwbGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<TechReviewArticles> detailTable, Grid GridTb, string tabId = "")
        {
            this.ViewModel = detailVm;
            CreateRalvaDexSwbDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "AddChildRow", "ExcuteHandle", detailTable);
        }

        /// <summary>
        /// Resolves which pair of project number fields feeds the primary table for the current
        /// edition. The rows are then drawn from the view model's PrimaryEvaluateInfoList, not from
        /// the detailTable argument.
        /// </summary>
        public override void BuildPrimaryEvaluateGrid(PrimaryEvaluateTableViewModel detailVm, XElement primaryEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb, string tabId = "")
        {
            // SOFTVERSION selects the edition; if there is no such field, softVersion is null and
            // no case below matches.
            string softVersion = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SOFTVERSION").Select(x => x.Value).FirstOrDefault();
            ProjectNumberInfo jsbFjqxInfo = null;
            ProjectNumberInfo jsbFjqxZjInfo = null;
            // Editions are grouped into families A to E, and each family has its own JSBFJQX and
            // JSBFJQXZJ fields. For any other value both stay null, and the primary table then
            // binds those cells to each row's own properties.
            switch (softVersion)
            {
                case "EditionA1":
                case "EditionA2":
                case "EditionA3":
                    jsbFjqxInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "JSBFJQX_A");
                    jsbFjqxZjInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "JSBFJQXZJ_A");
                    break;
                case "EditionB1":
                case "EditionB2":
                case "EditionB3":
                    jsbFjqxInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "JSBFJQX_B");
                    jsbFjqxZjInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "JSBFJQXZJ_B");
                    break;
                case "EditionC1":
                case "EditionC2":
                case "EditionC3":
                    jsbFjqxInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "JSBFJQX_C");
                    jsbFjqxZjInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "JSBFJQXZJ_C");
                    break;
                case "EditionD1":
                case "EditionD2":
                case "EditionD3":
                    jsbFjqxInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "JSBFJQX_D");
                    jsbFjqxZjInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "JSBFJQXZJ_D");
                    break;
                case "EditionE1":
                case "EditionE2":
                    jsbFjqxInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "JSBFJQX_E");
                    jsbFjqxZjInfo = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "JSBFJQXZJ_E");
                    break;
            }
            // softVersion is passed as pbbf, which the primary table compares against one specific
            // edition name to choose between two sets of field names.
            CreateRalvaDexPrimaryTable(GridTb, primaryEvaElement, prjInfo, "AddRow", "DeleteRow", "ExcuteHandle", detailVm.PrimaryEvaluateInfoList, softVersion, jsbFjqxInfo, jsbFjqxZjInfo);
        }

        /// <summary>
        /// Fills the PSBZ and FileNodeNew text of the Swb rows from edition-specific number fields,
        /// then draws them with the shared primary table layout.
        /// </summary>
        public override void BuildPrimaryEvaluateSwbGrid(PrimaryEvaluateTableViewModel detailVm, XElement primaryEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<PrimaryEvaluateInfo> detailTable, Grid GridTb, string tabId = "")
        {
            // The format string comes from the Format attribute of the first SwbConfig element in
            // the project config and takes two placeholders, {0} and {1}.
            string psbzFormat = XmlHelper.GetXmlAttributeValue(((BaseViewModel)detailVm).CurrentProjectInfo.XElementConfig.XPathSelectElement("//SwbConfig"), "Format");
            string softVersion = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SOFTVERSION").Select(x => x.Value).FirstOrDefault();
            // The "-" defaults stay in place for editions outside A to D, E included. When an
            // edition matches but its field is absent, FirstOrDefault sets the value to null
            // instead.
            string firstValue = "-";
            string secondValue = "-";
            string psbzValue = "-";
            string fileNodeValue = "-";
            switch (softVersion)
            {
                case "EditionA1":
                case "EditionA2":
                case "EditionA3":
                    firstValue = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SWB_A_1").Select(x => x.Value).FirstOrDefault();
                    secondValue = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SWB_A_2").Select(x => x.Value).FirstOrDefault();
                    psbzValue = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SWB_A_3").Select(x => x.Value).FirstOrDefault();
                    fileNodeValue = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SWB_A_4").Select(x => x.Value).FirstOrDefault();
                    break;
                case "EditionB1":
                case "EditionB2":
                case "EditionB3":
                    firstValue = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SWB_B_1").Select(x => x.Value).FirstOrDefault();
                    secondValue = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SWB_B_2").Select(x => x.Value).FirstOrDefault();
                    psbzValue = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SWB_B_3").Select(x => x.Value).FirstOrDefault();
                    fileNodeValue = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SWB_B_4").Select(x => x.Value).FirstOrDefault();
                    break;
                case "EditionC1":
                case "EditionC2":
                case "EditionC3":
                    firstValue = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SWB_C_1").Select(x => x.Value).FirstOrDefault();
                    secondValue = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SWB_C_2").Select(x => x.Value).FirstOrDefault();
                    psbzValue = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SWB_C_3").Select(x => x.Value).FirstOrDefault();
                    fileNodeValue = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SWB_C_4").Select(x => x.Value).FirstOrDefault();
                    break;
                case "EditionD1":
                case "EditionD2":
                case "EditionD3":
                    firstValue = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SWB_D_1").Select(x => x.Value).FirstOrDefault();
                    secondValue = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SWB_D_2").Select(x => x.Value).FirstOrDefault();
                    psbzValue = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SWB_D_3").Select(x => x.Value).FirstOrDefault();
                    fileNodeValue = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SWB_D_4").Select(x => x.Value).FirstOrDefault();
                    break;
            }
            // The rows are changed in place before the grid is built, so bindings created later
            // show these values.
            foreach (PrimaryEvaluateInfo item in detailTable)
            {
                if (item.FieldCode == "SwbFormat")
                {
                    // For example, with Format "{0}/{1}", SWB_A_1 = "3" and SWB_A_2 = "5", PSBZ
                    // becomes "3/5"; a null value is formatted as empty text.
                    item.PSBZ = string.Format(psbzFormat, firstValue, secondValue);
                }
                else if (item.FieldCode == "SwbValue")
                {
                    item.PSBZ = psbzValue;
                    item.FileNodeNew = fileNodeValue;
                }
            }
            // Passing null for both number infos makes every PSYS "1" cell bind to the row itself
            // instead of to an edition field.
            CreateRalvaDexPrimaryTable(GridTb, primaryEvaElement, prjInfo, "AddRow", "DeleteRow", "ExcuteHandle", detailTable, softVersion, null, null);
        }

        /// <summary>
        /// Builds the newer detail layout with a fixed set of columns. Content and the row number
        /// span all rows that share a Title, editable rows get add and delete buttons, and file
        /// nodes are picked from a multi-select list when radio options exist.
        /// </summary>
        public void CreateRalvaDexDetailTableNew(Grid gridTb, BidderFileInfo bidderFile, XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {
            // When this version check is true, Remark cells of TitleA and TitleB rows become
            // read-only text instead of editable boxes.
            bool isNewVersion = FormatHelper.SortIdxCompare(bidderFile.UpdateVersionInfo.CurrentUpdateVersion, "3.1.0.1", true);
            if (detailTable == null || gridTb == null)
            {
                return;
            }
            // BeginInit and EndInit bracket the rebuild so the grid is not laid out once per added
            // child; every early exit after this point also calls EndInit.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // The table definition is found by the Pid attribute of the evaluation element.
            // Without a match the grid is left empty.
            ProjectTable prjTable = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == detailEvaElement.Attribute("Pid").Value);
            if (prjTable == null)
            {
                gridTb.EndInit();
                return;
            }

            // Row 0 is the 30-pixel header, and each item then gets one row starting at row 1.
            int column = 1;
            int row = 1;
            int rows = detailTable.Count;
            TableHelper.InitRows(1, 30, gridTb);
            TableHelper.InitRows(row - 1 + rows, gridTb);
            // The keys give the column order and header text; the values are binding paths on
            // TechReviewArticles. The cell loop finds a key by position, so the insertion order
            // here is the column order.
            Dictionary<string, string> colums = new Dictionary<string, string>();
            colums.Add("Name", "Name");
            colums.Add("Content", "Content");
            colums.Add("ContentDesc", "ContentDesc");
            colums.Add("Remark", "Remark");
            colums.Add("Score", "Score");
            colums.Add("Percent", "");
            colums.Add("FileNodeCombox", "FileNodeNew");

            // Options come from the first select list of the radio type. An empty entry is put at
            // the front so the user can clear the choice; if no such list exists, the file node
            // column falls back to a text box.
            ObservableCollection<string> options = new ObservableCollection<string>();
            var select = prjInfo.SelectList.FirstOrDefault(p => p.Type == "单选框");
            if (select != null)
            {
                foreach (var option in select.OptionList)
                {
                    options.Add(option.Value);
                }
                if (!options.Contains(""))
                {
                    options.Insert(0, "");
                }
            }

            // A column without a definition or a width gets an Auto column; otherwise the width is
            // the configured width plus 15 pixels of padding.
            foreach (var tabColumn in colums)
            {
                var prjColumn = prjTable.TabColumns.FirstOrDefault(x => x.Name == tabColumn.Key);
                if (prjColumn == null || string.IsNullOrEmpty(prjColumn.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(prjColumn.Width) + 15, gridTb, GridUnitType.Pixel);
                }
                gridTb.Children.Add(TableHelper.CreateTextBlock(tabColumn.Key, 0, column - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                column++;
            }

            // The extra 100-pixel action column, with an empty header, is added only when at least
            // one row can be edited.
            if (detailTable != null)
            {
                if (detailTable.Any(x => x.IsCanEdit))
                {
                    TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);

                    Border bor = TableHelper.CreateTextBlock("", 0, column - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                    gridTb.Children.Add(bor);
                }
            }

            // index numbers groups, not rows: it only advances on the first row of each Title
            // group.
            int index = 1;
            foreach (TechReviewArticles itemRow in detailTable)
            {
                column = 0;
                int maxLength = 0;
                string inputValid = string.Empty;
                int v = 1;
                // v is the row span for cells merged by Title. A row whose Title also appears on a
                // row with a smaller Idx gets -1 and draws no merged cell; the first row of the
                // group spans itself plus all later rows with the same Title. For example, Titles
                // X, X, Y with Idx 1, 2, 3 give v = 2, -1, 1. Idx must parse as an integer, or
                // Int32.Parse throws.
                if (row <= detailTable.Count)
                {
                    if (detailTable.Any(x => x.Title == itemRow.Title && Int32.Parse(x.Idx) < Int32.Parse(itemRow.Idx)))
                    {
                        v = -1;
                    }
                    else
                    {
                        v = detailTable.Count(x => x.Title == itemRow.Title && Int32.Parse(x.Idx) > Int32.Parse(itemRow.Idx)) + 1;
                    }
                }
                foreach (var columnPair in colums)
                {
                    // The Score and Percent keys also match the definition whose Id is
                    // ContentCombox, so both columns take that column's validation entry. A key
                    // with no definition becomes an empty bordered cell.
                    ProjectSpecializedInfo itemColumn = prjTable.TabColumns.FirstOrDefault(x => x.Name == columnPair.Key || ((columnPair.Key == "Score" || columnPair.Key == "Percent") && x.Id == "ContentCombox"));
                    if (itemColumn == null)
                    {
                        gridTb.Children.Add(TableHelper.CreateTextBlock("", row, column, 0.5, 0.5, horizontalAlignment: HorizontalAlignment.Center));
                        column++;
                        continue;
                    }
                    ValidateInfo v1 = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                    // The identity column shows the group number and spans the whole Title group.
                    if (itemColumn.Identity)
                    {
                        if (v > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock(index.ToString(), row, column, 0.5, 0.5, HorizontalAlignment.Center, v, 1));
                            index++;
                        }
                    }
                    else if (string.IsNullOrEmpty(v1.Type) || v1.Type == "text")
                    {
                        // Only the Content column keeps the group span; every other column is
                        // drawn once per row with span 1.
                        int v3 = v;
                        // colums has seven keys and column runs from 0 to 6 in this loop, so the
                        // lookup by position stays in range.
                        var columnKey = colums.Keys.ToArray()[column];
                        if (columnKey != "Content")
                        {
                            v3 = 1;
                        }

                        if (columnKey == "Remark")
                        {
                            if (v3 > 0)
                            {
                                // For example, a TitleA row whose FieldA value is A3 shows its
                                // Name with NoteA on a second line.
                                if (isNewVersion && (itemRow.Title == "TitleA" || itemRow.Title == "TitleB"))
                                {
                                    string text = itemRow.Name;
                                    if (itemRow.Title == "TitleA" && prjInfo.AllProjectNumberList.Any(x => x.WordFieldName == "FieldA" && x.Value == "A3"))
                                    {
                                        text = text + Environment.NewLine + "NoteA";
                                    }
                                    else if (itemRow.Title == "TitleB" && prjInfo.AllProjectNumberList.Any(x => x.WordFieldName == "FieldB" && x.Value == "A3"))
                                    {
                                        text = text + Environment.NewLine + "NoteB";
                                    }
                                    gridTb.Children.Add(TableHelper.CreateTextBlock(text, row, column, 0.5, 0.5, HorizontalAlignment.Left, v3, 1));
                                }
                                else
                                {
                                    // The Remark box stays editable even on rows whose IsCanEdit
                                    // is false.
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, colums[itemColumn.Name], row, column, maxLength, inputValid, 0.5, 0.5, v3, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                                }
                            }
                        }
                        else if (v3 > 0 && columnKey == "Content")
                        {
                            // The Title is shown as read-only text merged over the group. Rows
                            // with v of -1 add nothing here, because the first row's cell covers
                            // them.
                            gridTb.Children.Add(TableHelper.CreateTextBlock(itemRow.Title, row, column, 0.5, 0.5, HorizontalAlignment.Left, v3, 1));
                        }
                        else if (columnKey == "Score")
                        {
                            if (v3 > 0)
                            {
                                // The Score box has a fixed width of 50 and is bound to Score on
                                // the row.
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, "Score", row, column, maxLength, inputValid, 0.5, 0.5, v3, 1, true, null, 50, true, HorizontalAlignment.Left));
                            }
                        }
                        else if (columnKey == "Percent")
                        {
                            // Percent shows ScoreHeight as read-only text, and the -1 span check
                            // is not applied to it.
                            gridTb.Children.Add(TableHelper.CreateTextBlock(itemRow.ScoreHeight, row, column, 0.5, 0.5, HorizontalAlignment.Center, v3, 1));
                        }
                        else if (columnKey == "FileNodeCombox")
                        {
                            if (options.Count > 0)
                            {
                                // FileNodeNew stores the chosen nodes separated by semicolons, and
                                // empty pieces are dropped, so "a;;b;" preselects a and b.
                                var strs = (itemRow.FileNodeNew ?? "").Split(';').Where(p => !string.IsNullOrEmpty(p)).ToArray();
                                CheckComboBoxData checkInfo = new CheckComboBoxData();
                                checkInfo.Items = options;
                                checkInfo.SelectItems = new ObservableCollection<string>(strs);

                                // The multi-select box writes its choices back to FileNodeNew on
                                // the row and gets the grid's DataContext.
                                gridTb.Children.Add(TableHelper.CreateMultiComboBox(itemRow, "FileNodeNew", row, column, checkInfo, itemRow.FileNodeNew, 0, null, gridTb.DataContext, true, true, true));
                            }
                            else
                            {
                                // Without radio options the file node is free text, read-only when
                                // the row cannot be edited.
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, colums[itemColumn.Name], row, column, maxLength, inputValid, 0.5, 0.5, v3, 1, itemRow.IsCanEdit, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                            }
                        }
                        else if (!itemRow.IsCanEdit)
                        {
                            if (v3 > 0)
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, colums[itemColumn.Name], row, column, maxLength, inputValid, 0.5, 0.5, v3, 1, itemRow.IsCanEdit, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                            }
                        }
                        else if (v3 > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, colums[itemColumn.Name], row, column, maxLength, inputValid, 0.5, 0.5, v3, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                        }
                    }
                    else
                    {
                        gridTb.Children.Add(TableHelper.CreateTextBlock("", row, column, 0.5, 0.5, horizontalAlignment: HorizontalAlignment.Center));
                    }
                    column++;
                }

                //判断是否可编辑
                if (itemRow.IsCanEdit)
                {
                    // The action cell has only right and bottom borders, matching the other cells
                    // so the grid lines do not double.
                    var border = new Border()
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };
                    StackPanel stackPanel = new StackPanel();
                    // The add-child button is shown only on the last row, and the delete button on
                    // every editable row. Both pass the row's ShowIdx to the command named by the
                    // string argument.
                    Button button = TableHelper.CreateButton("新增子行", 40, addProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    button.Margin = new Thickness(0, 0, 10, 0);
                    //新增子行 都在最后一行下面显示新增子行按钮（只需要判断是否为最后一行）
                    if (row == detailTable.Count)
                    {
                        stackPanel.Children.Add(button);
                    }
                    // The same button variable is reused, so the add-child button created above is
                    // dropped when it was not added.
                    button = TableHelper.CreateButton("删除行", 40, deleteProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    stackPanel.Children.Add(button);

                    stackPanel.Orientation = Orientation.Horizontal;
                    stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                    stackPanel.VerticalAlignment = VerticalAlignment.Center;
                    border.Child = stackPanel;

                    // The action cell goes into the column just after the last data column.
                    Grid.SetRow(border, row);
                    Grid.SetRowSpan(border, 1);
                    Grid.SetColumn(border, column);
                    Grid.SetColumnSpan(border, 1);
                    gridTb.Children.Add(border);
                }
                else
                {
                    // Rows that cannot be edited still get an empty bordered cell so the grid
                    // lines stay continuous.
                    gridTb.Children.Add(TableHelper.CreateTextBlock("", row, column, 0.5, 0.5, horizontalAlignment: HorizontalAlignment.Center));
                }
                row++;
            }
            // UpdateLayout forces a layout pass right away, so sizes are correct before the caller
            // uses the grid.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }

        /// <summary>
        /// Older detail layout, whose columns follow the table definition one by one. Content and
        /// FileNode are drawn as merged read-only text unless the project's selection basis field
        /// holds one of the listed values.
        /// </summary>
        public void CreateRalvaDexDetailTable(Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, ThreadSafeObservableCollection<TechReviewArticles> detailTable = null)
        {
            if (detailTable == null || gridTb == null)
            {
                return;
            }
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // Without a table definition matching the Pid, the grid is left cleared and empty.
            ProjectTable prjTable = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == detailEvaElement.Attribute("Pid").Value);
            if (prjTable == null)
            {
                gridTb.EndInit();
                return;
            }

            int column = 1;
            int row = 1;
            int rows = detailTable.Count;
            TableHelper.InitRows(1, 30, gridTb);
            TableHelper.InitRows(row - 1 + rows, gridTb);
            // The cell loop maps column positions to these keys, so the definition must have no
            // more columns than colums holds (six after the two added below), or the lookup by
            // position throws.
            Dictionary<string, string> colums = new Dictionary<string, string>();
            colums.Add("Name", "Name");
            colums.Add("Content", "Content");
            colums.Add("ContentDesc", "ContentDesc");
            colums.Add("Remark", "Remark");

            // Each edition family, plus the two single editions at the end of the switch, reads
            // its own selection basis field.
            var softVersion = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SOFTVERSION").Select(x => x.Value).FirstOrDefault();
            string selectBasis = "";
            switch (softVersion)
            {
                case "EditionA1":
                case "EditionA2":
                case "EditionA3":
                    selectBasis = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SelectBasisA").Select(x => x.Value).FirstOrDefault();
                    break;
                case "EditionB1":
                case "EditionB2":
                case "EditionB3":
                    selectBasis = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SelectBasisB").Select(x => x.Value).FirstOrDefault();
                    break;
                case "EditionC1":
                case "EditionC2":
                case "EditionC3":
                    selectBasis = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SelectBasisC").Select(x => x.Value).FirstOrDefault();
                    break;
                case "EditionD1":
                case "EditionD2":
                case "EditionD3":
                    selectBasis = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SelectBasisD").Select(x => x.Value).FirstOrDefault();
                    break;
                case "界牌省":
                    selectBasis = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SelectBasisE").Select(x => x.Value).FirstOrDefault();
                    break;
                case "EditionF1":
                    selectBasis = prjInfo.AllProjectNumberList.Where(x => x.WordFieldName == "SelectBasisF").Select(x => x.Value).FirstOrDefault();
                    break;
            }
            // hasSelectBasis is true only for the five listed values; a null or any other value
            // leaves Content and FileNode as merged read-only text.
            var hasSelectBasis = selectBasis == "ValueA" || selectBasis == "ValueB" || selectBasis == "ValueC" || selectBasis == "ValueD" || selectBasis == "ValueE";
            // FileNode has an empty binding path because, without a selection basis, it shows
            // fixed text instead of a bound value.
            colums.Add("FileNode", "");
            colums.Add("FileNodeCombox", "FileNodeNew");

            // Here the headers come from the definition's columns; a FileNode column is relabelled
            // with the selection basis caption when hasSelectBasis is false.
            foreach (var tabColumn in prjTable.TabColumns)
            {
                if (string.IsNullOrEmpty(tabColumn.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(tabColumn.Width) + 15, gridTb, GridUnitType.Pixel);
                }
                // The label swap applies only to the header; the cells for that column are chosen
                // by key below.
                gridTb.Children.Add(TableHelper.CreateTextBlock(tabColumn.Name == "FileNode" && !hasSelectBasis ? "选择依据" : tabColumn.Name, 0, column - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                column++;
            }

            if (detailTable != null)
            {
                if (detailTable.Any(x => x.IsCanEdit))
                {
                    TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);

                    Border bor = TableHelper.CreateTextBlock("", 0, column - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                    gridTb.Children.Add(bor);
                }
            }

            int index = 1;
            foreach (TechReviewArticles itemRow in detailTable)
            {
                column = 0;
                int maxLength = 0;
                string inputValid = string.Empty;
                int v = 1;
                // Same Title grouping as in the newer layout: -1 for later rows of a group, and
                // group size for the first row.
                if (row <= detailTable.Count)
                {
                    if (detailTable.Any(x => x.Title == itemRow.Title && Int32.Parse(x.Idx) < Int32.Parse(itemRow.Idx)))
                    {
                        v = -1;
                    }
                    else
                    {
                        v = detailTable.Count(x => x.Title == itemRow.Title && Int32.Parse(x.Idx) > Int32.Parse(itemRow.Idx)) + 1;
                    }
                }
                // Each definition column is matched to a key by its position in colums, not by its
                // name.
                foreach (var primaryEvaColumn in prjTable.TabColumns)
                {
                    ValidateInfo v1 = prjInfo.ValidateList.FirstOrDefault(a => a.Id == primaryEvaColumn.Id);
                    if (primaryEvaColumn.Identity)
                    {
                        if (v > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBlock(index.ToString(), row, column, 0.5, 0.5, HorizontalAlignment.Center, v, 1));
                            index++;
                        }
                    }
                    else if (string.IsNullOrEmpty(v1.Type) || v1.Type == "text")
                    {
                        int v3 = v;
                        // For example, the fifth definition column maps to FileNode.
                        var columnKey = colums.Keys.ToArray()[column];
                        if (columnKey != "Content")
                        {
                            v3 = 1;
                        }
                        if (columnKey == "Remark")
                        {
                            if (v3 > 0)
                            {
                                // Remark is editable on every row, whatever the row's IsCanEdit
                                // is.
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, colums[primaryEvaColumn.Name], row, column, maxLength, inputValid, 0.5, 0.5, v3, 1, true, null, Convert.ToDouble(Helper.ToDecimal(primaryEvaColumn.Width)), true, HorizontalAlignment.Left));
                            }
                        }
                        else if (v3 > 0 && !hasSelectBasis && (columnKey == "Content" || columnKey == "FileNode"))
                        {
                            // Content merges the Title over the group; because v3 was reset to 1,
                            // FileNode is drawn once per row.
                            if (columnKey == "Content")
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBlock(itemRow.Title, row, column, 0.5, 0.5, HorizontalAlignment.Left, v3, 1));
                            }
                            else
                            {
                                // FileNode shows MaxAndMinScore followed by a fixed explanatory
                                // sentence, centred and read-only.
                                gridTb.Children.Add(TableHelper.CreateTextBlock(itemRow.MaxAndMinScore + "投标人所建项目的建设规模、建筑面积等属性需能够查询到；如项目取得过优质工程奖的，则加3分；如项目获得过省级/地市级优质工程奖的，则加1/0.5分。", row, column, 0.5, 0.5, HorizontalAlignment.Center, v3, 1));
                            }
                        }
                        else if (!itemRow.IsCanEdit)
                        {
                            if (v3 > 0)
                            {
                                // Rows that cannot be edited get read-only boxes bound to the
                                // key's path; editable rows get the editable version below.
                                gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, colums[primaryEvaColumn.Name], row, column, maxLength, inputValid, 0.5, 0.5, v3, 1, itemRow.IsCanEdit, null, Convert.ToDouble(Helper.ToDecimal(primaryEvaColumn.Width)), true, HorizontalAlignment.Left));
                            }
                        }
                        else if (v3 > 0)
                        {
                            gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, colums[primaryEvaColumn.Name], row, column, maxLength, inputValid, 0.5, 0.5, v3, 1, true, null, Convert.ToDouble(Helper.ToDecimal(primaryEvaColumn.Width)), true, HorizontalAlignment.Left));
                        }
                    }
                    else
                    {
                        gridTb.Children.Add(TableHelper.CreateTextBlock("", row, column, 0.5, 0.5, horizontalAlignment: HorizontalAlignment.Center));
                    }
                    column++;
                }

                //判断是否可编辑
                if (itemRow.IsCanEdit)
                {
                    // The action cell follows the same rules as in the newer layout: add-child on
                    // the last row only, and delete on each editable row.
                    var border = new Border()
                    {
                        BorderBrush = new SolidColorBrush(Colors.Gray),
                        BorderThickness = new Thickness(0, 0, 0.5, 0.5)
                    };
                    StackPanel stackPanel = new StackPanel();
                    Button button = TableHelper.CreateButton("新增子行", 40, addProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    button.Margin = new Thickness(0, 0, 10, 0);
                    //新增子行 都在最后一行下面显示新增子行按钮（只需要判断是否为最后一行）
                    if (row == detailTable.Count)
                    {
                        stackPanel.Children.Add(button);
                    }
                    button = TableHelper.CreateButton("删除行", 40, deleteProjectSpecialized, itemRow.ShowIdx, HorizontalAlignment.Center);
                    stackPanel.Children.Add(button);

                    stackPanel.Orientation = Orientation.Horizontal;
                    stackPanel.HorizontalAlignment = HorizontalAlignment.Center;
                    stackPanel.VerticalAlignment = VerticalAlignment.Center;
                    border.Child = stackPanel;

                    Grid.SetRow(border, row);
                    Grid.SetRowSpan(border, 1);
                    Grid.SetColumn(border, column);
                    Grid.SetColumnSpan(border, 1);
                    gridTb.Children.Add(border);
                }
                else
                {
                    gridTb.Children.Add(TableHelper.CreateTextBlock("", row, column, 0.5, 0.5, horizontalAlignment: HorizontalAlignment.Center));
                }
                row++;
            }
            // EndInit pairs with the BeginInit above, and UpdateLayout measures the grid right
            // away.
            gridTb.EndInit();
            gridTb.UpdateLayout();
        }

        /// <summary>
        /// Draws the primary evaluation table into an inner grid inside a Border, merges cells by
        /// Content, PSFF and PSYS, and adds a last column whose contents depend on each row's
        /// FieldCode. Some of its handlers call it again to rebuild the whole table.
        /// </summary>
        public void CreateRalvaDexPrimaryTable(Grid gridTb, XElement primaryEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string routedEventHandler = null, ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaTable = null,
            string pbbf = null, ProjectNumberInfo jsbFjqxInfo = null, ProjectNumberInfo jsbFjqxZjInfo = null)
        {
            if (primaryEvaTable == null || gridTb == null)
            {
                return;
            }
            // The outer grid only ever holds rootBorder; clearing it drops the previous inner grid
            // together with its handlers.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();
            // Aligning the border to the top keeps a short table from stretching over the outer
            // grid's height.
            Border rootBorder = new Border();
            rootBorder.VerticalAlignment = VerticalAlignment.Top;
            ProjectTable prjPrimary = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == primaryEvaElement.Attribute("Pid").Value);
            if (prjPrimary == null)
            {
                gridTb.EndInit();
                return;
            }
            // pbbf is the edition name. It picks between the two sets of number field names used
            // for the print checks below.
            var isJpshldjf = pbbf == "界牌省";
            // A new inner grid is made on each call, so a rebuild does not have to clear the old
            // one's rows and columns.
            Grid gridTbNew = new Grid();

            int row = 1;
            int columns = 1;
            int rows = primaryEvaTable.Count;

            // Header row of 30 pixels, then one row per item; columns is 1 here, so the second
            // call adds exactly rows rows.
            TableHelper.InitRows(1, 30, gridTbNew);
            TableHelper.InitRows(columns - 1 + rows, gridTbNew);

            // In this loop row counts header columns, not rows, and it is reset to 1 once the
            // headers are done.
            foreach (var tabColumn in prjPrimary.TabColumns)
            {
                if (string.IsNullOrEmpty(tabColumn.Width))
                {
                    TableHelper.InitColumns(1, 50, gridTbNew, GridUnitType.Auto);
                }
                else
                {
                    TableHelper.InitColumns(1, Convert.ToDouble(tabColumn.Width) + 15, gridTbNew, GridUnitType.Pixel);
                }
                gridTbNew.Children.Add(TableHelper.CreateTextBlock(tabColumn.Name, 0, row - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                row++;
            }

            // The 200-pixel operation column is added when any row is enabled or any row has
            // FieldCode PSYS.
            if (primaryEvaTable != null && primaryEvaTable.Any(p => p.IsEnabled) || primaryEvaTable.Any(p => p.FieldCode == "PSYS"))
            {
                TableHelper.InitColumns(1, 200, gridTbNew, GridUnitType.Pixel);
                var tb = TableHelper.CreateTextBlock("", 0, row - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                gridTbNew.Children.Add(tb);
            }

            row = 1;
            // The keys are the column order used by position in the cell loop, and the values are
            // binding paths on PrimaryEvaluateInfo; Operation has no binding.
            Dictionary<string, string> colums = new Dictionary<string, string>();
            colums.Add("No", "ContentDesc");
            colums.Add("Factor", "Content");
            colums.Add("Method", "PSFF");
            colums.Add("Content", "PSYS");
            colums.Add("制作要求", "PSBZ");
            colums.Add("FileNodeCombox", "FileNodeNew");
            colums.Add("Operation", "");
            // Same radio options as the detail tables, with an empty entry at the front; when
            // there are none, PSYS "1" rows get no file node cell.
            ObservableCollection<string> options = new ObservableCollection<string>();
            var select = prjInfo.SelectList.FirstOrDefault(p => p.Type == "单选框");
            if (select != null)
            {
                foreach (var option in select.OptionList)
                {
                    options.Add(option.Value);
                }
                if (!options.Contains(""))
                {
                    options.Insert(0, "");
                }
            }

            // Each item is one grid row. Identity cells show the running row number, not a group
            // number.
            foreach (var item in primaryEvaTable)
            {
                int column = 0;
                int maxLength = 0;
                string inputValid = string.Empty;
                int rowSpan = 1;
                int columnSpan = 1;
                int v3 = 1;
                // Three independent spans are worked out: rowSpan groups by Content and applies to
                // Factor, columnSpan groups by PSFF and applies to Method, and v3 groups by PSYS
                // and applies to Content. In each group the first row spans the group and the rest
                // get -1.
                if (row <= primaryEvaTable.Count)
                {
                    // Content and PSYS groups are ordered with FormatHelper.SortIdxCompare, so
                    // dotted Idx values can be compared.
                    if (primaryEvaTable.Any(x => x.Content == item.Content && x.Idx != item.Idx && FormatHelper.SortIdxCompare(item.Idx, x.Idx, false)))
                    {
                        rowSpan = -1;
                    }
                    else
                    {
                        rowSpan = primaryEvaTable.Count(x => x.Content == item.Content && x.Idx != item.Idx && FormatHelper.SortIdxCompare(x.Idx, item.Idx, false)) + 1;
                    }
                    // The PSFF grouping uses Int32.Parse, so Idx must be a plain integer here or
                    // parsing throws.
                    if (primaryEvaTable.Any(x => x.PSFF == item.PSFF && x.Idx != item.Idx && Int32.Parse(x.Idx) < Int32.Parse(item.Idx)))
                    {
                        columnSpan = -1;
                    }
                    else
                    {
                        // Despite its name, this value is used as the row span of the Method
                        // column.
                        columnSpan = primaryEvaTable.Count(x => x.PSFF == item.PSFF && x.Idx != item.Idx && Int32.Parse(x.Idx) > Int32.Parse(item.Idx)) + 1;
                    }
                    if (primaryEvaTable.Any(x => x.PSYS == item.PSYS && x.Idx != item.Idx && FormatHelper.SortIdxCompare(item.Idx, x.Idx, false)))
                    {
                        v3 = -1;
                    }
                    else
                    {
                        v3 = primaryEvaTable.Count(x => x.PSYS == item.PSYS && x.Idx != item.Idx && FormatHelper.SortIdxCompare(x.Idx, item.Idx, false)) + 1;
                    }
                }
                foreach (var column1 in prjPrimary.TabColumns)
                {
                    ValidateInfo v1 = prjInfo.ValidateList.FirstOrDefault(a => a.Id == column1.Id);
                    if (column1.Identity)
                    {
                        // The identity cell is drawn on every row, with no span, showing the
                        // running row number.
                        gridTbNew.Children.Add(TableHelper.CreateTextBlock(row.ToString(), row, column, 0.5, 0.5, HorizontalAlignment.Center));
                    }
                    else if (string.IsNullOrEmpty(v1.Type) || v1.Type == "text")
                    {
                        // Columns other than Factor, Method and Content keep span 1, so they are
                        // drawn on every row.
                        int span = 1;
                        var columnKey = colums.Keys.ToArray()[column];
                        if (columnKey == "Factor")
                        {
                            span = rowSpan;
                        }
                        else if (columnKey == "Method")
                        {
                            span = columnSpan;
                        }
                        else if (columnKey == "Content")
                        {
                            span = v3;
                        }

                        // For PSYS "1" rows the file node box binds to JSBFJQXZJ's Content when
                        // the edition supplied that field, and to the row's FileNodeNew otherwise.
                        // It is drawn even on rows that a span would skip.
                        if (item.PSYS == "1" && columnKey == "FileNodeCombox")
                        {
                            if (options.Count > 0)
                            {
                                if (jsbFjqxZjInfo != null)
                                {
                                    // The preselection comes from the field's Value, while the
                                    // binding path is Content.
                                    var strs = (jsbFjqxZjInfo.Value ?? "").Split(';').Where(p => !string.IsNullOrEmpty(p)).ToArray();
                                    CheckComboBoxData checkInfo = new CheckComboBoxData();
                                    checkInfo.Items = options;
                                    checkInfo.SelectItems = new ObservableCollection<string>(strs);
                                    gridTbNew.Children.Add(TableHelper.CreateMultiComboBox(jsbFjqxZjInfo, "Content", row, column, checkInfo, item.FileNodeNew, 0, null, gridTb.DataContext, true, true, true));
                                }
                                else
                                {
                                    var strs = (item.FileNodeNew ?? "").Split(';').Where(p => !string.IsNullOrEmpty(p)).ToArray();
                                    CheckComboBoxData checkInfo = new CheckComboBoxData();
                                    checkInfo.Items = options;
                                    checkInfo.SelectItems = new ObservableCollection<string>(strs);
                                    gridTbNew.Children.Add(TableHelper.CreateMultiComboBox(item, "FileNodeNew", row, column, checkInfo, item.FileNodeNew, 0, null, gridTb.DataContext, true, true, true));
                                }
                            }
                        }
                        else if (item.IsHide && columnKey == "FileNodeCombox")
                        {
                            // Hidden rows show the file node as a disabled box with light-grey
                            // text.
                            gridTbNew.Children.Add(CreateTextBox(item, colums[column1.Name], row, column, maxLength, inputValid, 0.5, 0.5, span, 1, false, new SolidColorBrush(Colors.LightGray), null, Convert.ToDouble(Helper.ToDecimal(column1.Width)), true, HorizontalAlignment.Center));
                        }
                        else if (item.PSYS == "1" && columnKey == "制作要求" && jsbFjqxInfo != null)
                        {
                            // For PSYS "1" rows with an edition field, the requirement is an
                            // editable box bound to the JSBFJQX field's Content instead of the
                            // row.
                            gridTbNew.Children.Add(TableHelper.CreateTextBox(jsbFjqxInfo, "Content", row, column, maxLength, inputValid, 0.5, 0.5, span, 1, true, null, Convert.ToDouble(Helper.ToDecimal(column1.Width)), true, HorizontalAlignment.Left));
                        }
                        else if (item.FieldCode == "PSYS" && columnKey == "制作要求")
                        {
                            // PSBZ is a format with two placeholders: {0} is 是 when the print
                            // field's Value is A3, and {1} is 是 when it is 横. For example, "A3:{0}
                            // 横:{1}" with Value A3 gives "A3:是 横:否".
                            var project = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == (isJpshldjf ? "TDDYDKSPD" : "TDDYDKSPD22"));
                            gridTbNew.Children.Add(TableHelper.CreateTextBlock(string.Format(item.PSBZ, project?.Value == "A3" ? "是" : "否", project?.Value == "横" ? "是" : "否"), row, column, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                        }
                        else if (item.FieldCode == "ContentCombox" && columnKey == "制作要求")
                        {
                            // Three placeholders are filled from the page field: {0} for A4, {1}
                            // for 横向 and {2} for 竖向, each 是 only on an exact match.
                            var project = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == (isJpshldjf ? "ALLPageCount2" : "ALLPageCount22"));
                            gridTbNew.Children.Add(TableHelper.CreateTextBlock(string.Format(item.PSBZ, project?.Value == "A4" ? "是" : "否", project?.Value == "横向" ? "是" : "否", project?.Value == "竖向" ? "是" : "否"), row, column, 0.5, 0.5, HorizontalAlignment.Center, 1, 1, null));
                        }
                        else if (span > 0)
                        {
                            // Hidden rows, except PSYS "1" rows, get the local grey disabled box.
                            // The requirement column is left-aligned and all other columns are
                            // centred.
                            if (item.IsHide && item.PSYS != "1")
                            {
                                gridTbNew.Children.Add(CreateTextBox(item, colums[column1.Name], row, column, maxLength, inputValid, 0.5, 0.5, span, 1, false, new SolidColorBrush(Colors.LightGray), null, Convert.ToDouble(Helper.ToDecimal(column1.Width)), true, (columnKey == "制作要求" ? HorizontalAlignment.Left : HorizontalAlignment.Center)));
                            }
                            else
                            {
                                // In this table the ordinary cells are read-only boxes; edits
                                // happen only through the edition fields and the operation column.
                                gridTbNew.Children.Add(TableHelper.CreateTextBox(item, colums[column1.Name], row, column, maxLength, inputValid, 0.5, 0.5, span, 1, false, null, Convert.ToDouble(Helper.ToDecimal(column1.Width)), true, (columnKey == "制作要求" ? HorizontalAlignment.Left : HorizontalAlignment.Center)));
                            }
                        }
                    }
                    else
                    {
                        gridTbNew.Children.Add(TableHelper.CreateTextBlock("", row, column, 0.5, 0.5, horizontalAlignment: HorizontalAlignment.Center));
                    }
                    column++;
                }
                // The operation column depends on FieldCode: a show or hide toggle, a page-option
                // combo, a print-size check button, or an empty cell.
                if (item.FieldCode == "FileNodeRadioButton")
                {
                    Border bor = new Border() {
                        BorderBrush = new SolidColorBrush(Colors.Gray), BorderThickness = new Thickness(0, 0, 0.5, 0.5) };
                    StackPanel sp = new StackPanel();
                    Button btnOption;
                    if (item.IsHide)
                    {
                        // The caption shows the action the button performs: 显示 when the row is
                        // hidden and 隐藏 when it is shown. The row itself is passed to
                        // SetRowIsEnableButton.
                        btnOption = TableHelper.CreateButton("显示", 130, "SetRowIsEnableButton", item, HorizontalAlignment.Left);
                        btnOption.Height = 35;
                    }
                    else
                    {
                        btnOption = TableHelper.CreateButton("隐藏", 130, "SetRowIsEnableButton", item, HorizontalAlignment.Left);
                        btnOption.Height = 35;
                    }
                    sp.Children.Add(btnOption);
                    sp.Orientation = Orientation.Horizontal;
                    sp.HorizontalAlignment = HorizontalAlignment.Center;
                    sp.VerticalAlignment = VerticalAlignment.Center;
                    bor.Child = sp;

                    Grid.SetRow(bor, row);
                    Grid.SetRowSpan(bor, 1);
                    Grid.SetColumn(bor, column);
                    Grid.SetColumnSpan(bor, 1);
                    gridTbNew.Children.Add(bor);
                }
                else if (item.FieldCode == "ContentCombox")
                {
                    Border bor = new Border() {
                        BorderBrush = new SolidColorBrush(Colors.Gray), BorderThickness = new Thickness(0, 0, 0.5, 0.5) };
                    StackPanel sp = new StackPanel();

                    // A read-only FieldTextBox serves as the label, so the text wraps within 180
                    // pixels.
                    FieldTextBox tb = new FieldTextBox { Background = new SolidColorBrush(Colors.Transparent), IsReadOnly = true, BorderThickness = new Thickness(0), HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center, TextWrapping = TextWrapping.Wrap, MaxWidth = 180, Text = "制作要求" };
                    sp.Children.Add(tb);

                    // The combo edits the same page field that the requirement text above reads
                    // its 是 and 否 answers from.
                    var project = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == (isJpshldjf ? "ALLPageCount2" : "ALLPageCount22"));
                    // If no select list of the text-radio type exists, the row gets no operation
                    // cell at all.
                    var prjSelect = prjInfo.SelectList.FirstOrDefault(p => p.Type == "文字单选框");
                    if (prjSelect != null)
                    {
                        ObservableCollection<string> options1 = new ObservableCollection<string>();
                        foreach (var option in prjSelect.OptionList)
                        {
                            options1.Add(option.Value);
                        }
                        if (!options1.Contains(""))
                        {
                            options1.Insert(0, "");
                        }
                        // NoMouseWheelCombox is used so that scrolling the table with the wheel
                        // does not change the selection.
                        NoMouseWheelCombox comboBoxTb = new NoMouseWheelCombox();
                        var resourceComoBox = Application.Current.TryFindResource("cmbSetting");
                        if (resourceComoBox != null)
                        {
                            comboBoxTb.Style = resourceComoBox as Style;
                        }
                        // SelectedItem is bound TwoWay to Content on the page field, so a choice
                        // is written straight into the project data.
                        comboBoxTb.DataContext = project;
                        comboBoxTb.ItemsSource = options1;
                        Binding binding = new Binding();
                        binding.Path = new PropertyPath("Content");
                        binding.Mode = BindingMode.TwoWay;
                        comboBoxTb.SetBinding(Selector.SelectedItemProperty, binding);
                        comboBoxTb.Height = 25;
                        comboBoxTb.AddHandler(Selector.SelectionChangedEvent, new RoutedEventHandler((s, e) =>
                        {
                            // The IsLoaded check skips selection events raised while the combo is
                            // being set up, before it is shown; only a user change leads to a
                            // rebuild.
                            if ((s as ComboBox).IsLoaded)
                            {
                                //获取元素滚动条位置
                                var parent = gridTb.Parent as ScrollViewer;
                                if (parent != null)
                                {
                                    hbro_x = parent.HorizontalOffset;
                                    hbro_y = parent.VerticalOffset;
                                }
                                // The whole table is rebuilt so the requirement text is drawn
                                // again from the current data. The scroll offsets saved just above
                                // are restored by the new root border's Loaded handler.
                                CreateRalvaDexPrimaryTable(gridTb, primaryEvaElement, prjInfo, addProjectSpecialized, deleteProjectSpecialized, routedEventHandler, primaryEvaTable, pbbf, jsbFjqxInfo, jsbFjqxZjInfo);
                            }

                            // Marking the event handled stops SelectionChanged bubbling to any
                            // enclosing Selector.
                            e.Handled = true;
                        }));

                        sp.Children.Add(comboBoxTb);
                        sp.Orientation = Orientation.Horizontal;
                        sp.HorizontalAlignment = HorizontalAlignment.Center;
                        sp.VerticalAlignment = VerticalAlignment.Center;
                        bor.Child = sp;

                        Grid.SetRow(bor, row);
                        Grid.SetRowSpan(bor, 1);
                        Grid.SetColumn(bor, column);
                        Grid.SetColumnSpan(bor, 1);
                        gridTbNew.Children.Add(bor);
                    }
                }
                else if (item.FieldCode == "PSYS")
                {
                    Border bor = new Border() {
                        BorderBrush = new SolidColorBrush(Colors.Gray), BorderThickness = new Thickness(0, 0, 0.5, 0.5) };
                    StackPanel sp = new StackPanel();

                    FieldTextBox tb = new FieldTextBox { Background = new SolidColorBrush(Colors.Transparent), IsReadOnly = true, BorderThickness = new Thickness(0), HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center, TextWrapping = TextWrapping.Wrap, MaxWidth = 110, Text = "打印大小要求" };
                    sp.Children.Add(tb);

                    // The print field name follows the edition, as in the requirement text; the
                    // button reads project.Value directly.
                    var project = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == (isJpshldjf ? "TDDYDKSPD" : "TDDYDKSPD22"));
                    Button bt;
                    // The caption shows the current state: 不符合 unless the Value is A3. The
                    // TDDYDKSPJG command receives the field with true in that case and false
                    // otherwise.
                    if (project.Value != "A3")
                    {
                        bt = TableHelper.CreateButton("不符合", 70, "TDDYDKSPJG", new object[] { project, true }, HorizontalAlignment.Left);
                        bt.Height = 35;
                    }
                    else
                    {
                        bt = TableHelper.CreateButton("符合", 70, "TDDYDKSPJG", new object[] { project, false }, HorizontalAlignment.Left);
                        bt.Height = 35;
                    }
                    // The click only saves the scroll offsets, so that a rebuild started by the
                    // command can restore the view.
                    bt.Click += (s, e) =>
                    {
                        //获取元素滚动条位置
                        var parent = gridTb.Parent as ScrollViewer;
                        if (parent != null)
                        {
                            hbro_x = parent.HorizontalOffset;
                            hbro_y = parent.VerticalOffset;
                        }
                    };
                    bt.Margin = new Thickness(5, 0, 0, 0);
                    sp.Children.Add(bt);
                    sp.Orientation = Orientation.Horizontal;
                    sp.HorizontalAlignment = HorizontalAlignment.Center;
                    sp.VerticalAlignment = VerticalAlignment.Center;
                    bor.Child = sp;

                    Grid.SetRow(bor, row);
                    Grid.SetRowSpan(bor, 1);
                    Grid.SetColumn(bor, column);
                    Grid.SetColumnSpan(bor, 1);
                    gridTbNew.Children.Add(bor);
                }
                else
                {
                    // Rows with any other FieldCode get an empty bordered cell to keep the grid
                    // lines continuous.
                    gridTbNew.Children.Add(TableHelper.CreateTextBlock("", row, column, 0.5, 0.5, horizontalAlignment: HorizontalAlignment.Center));
                }
                row++;
            }

            // The inner grid goes inside the border, and the border becomes the outer grid's only
            // child.
            rootBorder.Child = gridTbNew;
            // When the new content loads, the saved offsets are applied. This only works when
            // gridTb's direct parent is a ScrollViewer; otherwise nothing is restored.
            rootBorder.Loaded += (o, e) =>
            {
                if (rootBorder.IsLoaded)
                {
                    var parent = gridTb.Parent as ScrollViewer;
                    if (parent != null)
                    {
                        parent.ScrollToHorizontalOffset(hbro_x);
                        parent.ScrollToVerticalOffset(hbro_y);
                    }
                }
            };
            // Unlike the detail layouts, no UpdateLayout is forced here; the Loaded handler runs
            // after the normal layout pass.
            gridTb.Children.Add(rootBorder);
            gridTb.EndInit();
        }

        /// <summary>
        /// Builds a bordered text box for a cell and binds its Text TwoWay to bindingPath on
        /// bindingSource. The right and bottom arguments are accepted, but the border thickness is
        /// fixed.
        /// </summary>
        public static Border CreateTextBox(object bindingSource, string bindingPath, int row, int column, int maxLength, string inputValid, double right, double bottom, int rowSpan = 1, int columnSpan = 1, bool IsEnabled = true, Brush foreground = null, Brush tabHaedBackground = null, double width = 0, bool isHasBorder = true, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left)
        {
            Border bor = new Border
            {
                BorderBrush = TableHelper.TabHaedBackground,
                BorderThickness = new Thickness(0, 0, 1, 1)
            };
            FieldTextBox tb = new FieldTextBox();

            // A disabled box loses its border as well, so it reads like plain text.
            if (!isHasBorder || !IsEnabled)
            {
                tb.BorderThickness = new Thickness(0);
            }

            if (foreground != null)
            {
                tb.Foreground = foreground;
            }
            tb.HorizontalAlignment = HorizontalAlignment.Stretch;
            tb.HorizontalContentAlignment = horizontalAlignment;
            tb.VerticalAlignment = VerticalAlignment.Center;
            tb.VerticalContentAlignment = VerticalAlignment.Center;
            tb.TextWrapping = TextWrapping.Wrap;
            tb.Margin = new Thickness(5);
            // UndoLimit 0 keeps no undo history. AcceptsReturn and wrapping allow multi-line text,
            // and MinHeight keeps short rows at 35 pixels.
            tb.UndoLimit = 0;
            tb.AcceptsReturn = true;
            tb.MinHeight = 35;
            // A maxLength of 0 means MaxByteLength is left at its default.
            if (maxLength != 0)
            {
                tb.MaxByteLength = maxLength;
            }

            // A disabled box stays enabled as a control but is made read-only and transparent, so
            // its text can still be selected.
            if (IsEnabled)
            {
                tb.IsEnabled = true;
            }
            else
            {
                tb.Background = new SolidColorBrush(Colors.Transparent);
                tb.IsReadOnly = true;
                tb.BorderThickness = new Thickness(0);
            }

            // With a null or empty path no binding is made, and the box starts empty.
            if (!string.IsNullOrEmpty(bindingPath))
            {
                Binding binding = new Binding();
                binding.Source = bindingSource;
                binding.Path = new PropertyPath(bindingPath);
                binding.Mode = BindingMode.TwoWay;
                tb.SetBinding(TextBox.TextProperty, binding);
            }
            if (width > 0)
            {
                tb.Width = width;
            }
            // An empty inputValid is assigned as well; only null skips setting ValidRegex.
            if (inputValid != null)
            {
                tb.ValidRegex = inputValid;
            }
            // This brush fills the cell's border, behind the text box.
            if (tabHaedBackground != null)
            {
                bor.Background = tabHaedBackground;
            }

            bor.Child = tb;
            // The span values go straight to the Grid attached properties. Callers pass only
            // positive spans here, because cells with span -1 are skipped before this is called.
            Grid.SetRow(bor, row);
            Grid.SetRowSpan(bor, rowSpan);
            Grid.SetColumn(bor, column);
            Grid.SetColumnSpan(bor, columnSpan);

            return bor;

        }

        /// <summary>
        /// Builds a read-only, wrapping FieldTextBox inside a bordered cell so the text looks like
        /// a label but can still be selected.
        /// </summary>
        public static Border CreateTextBlock(string text, int row, int column, double right, double bottom, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left, int rowSpan = 1, int columnSpan = 1, Brush tabHaedBackground = null, Brush foreground = null)
        {
            Border bor = new Border
            {
                BorderBrush = TableHelper.TabHaedBackground,
                BorderThickness = new Thickness(0, 0, 1, 1),
                Padding = new Thickness(2)
            };
            FieldTextBox tb = new FieldTextBox();

            if (foreground != null)
            {
                tb.Foreground = foreground;
            }
            // A transparent background, IsReadOnly and no border together make the box look like
            // plain text.
            tb.Background = new SolidColorBrush(Colors.Transparent);
            tb.IsReadOnly = true;
            tb.BorderThickness = new Thickness(0);
            tb.HorizontalAlignment = horizontalAlignment;
            tb.VerticalAlignment = VerticalAlignment.Center;
            tb.VerticalContentAlignment = VerticalAlignment.Center;
            tb.TextWrapping = TextWrapping.Wrap;
            tb.Text = text;

            bor.Child = tb;
            // Any non-null brush only switches the background on; the colour used is the fixed one
            // parsed from the hex string, not the brush passed in.
            if (tabHaedBackground != null)
            {
                bor.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
            }
            Grid.SetRow(bor, row);
            Grid.SetRowSpan(bor, rowSpan);
            Grid.SetColumn(bor, column);
            Grid.SetColumnSpan(bor, columnSpan);

            return bor;
        }
    }
}
