/*
 * Builds WPF Grid tables for two tab ids of an evaluation detail view from a list of
 * TechReviewArticles rows and the column layout of the project table whose Pid matches the given
 * XML element. Each override stores the view model, filters the rows to one fixed group and hands
 * them to one of two builders; any other tab id leaves the grid untouched. Both builders reset the
 * grid between BeginInit and EndInit, add a header row, one grid column per configured column and
 * a 100-pixel trailing column, then add one grid row per article. Cells are merged over rows that
 * share Name, TitleNum or PSYS: one row of the group gets a span and the other rows skip that
 * cell. The Swb builder differs in header height, in how TxtBz is laid out, and in numbering PSYS
 * groups rather than rows.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using System.Collections.Generic;
using System.Linq;
using FileVerification.WPFBase.Core;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using Application = System.Windows.Application;
using System.Data;


namespace FileVerification.WPF.Areas.IxreRa
{
    /// <summary>
    /// Fills the Grid it is given rather than returning one. Callers pass a detail view model, the
    /// XML element whose Pid attribute picks the table layout, and the full article list; the group
    /// filtering of that list happens in the overrides below.
    /// </summary>
    public class BuildEvaluateGrid_IxreRa : BuildEvaluateBuss
    {

        /// <summary>
        /// ViewModel is set before the switch, so it is updated even when tabId matches neither
        /// case and the grid is left as it was. Each case passes only the rows whose Group equals
        /// the literal it also passes as group, so the builder sees one group at a time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void BuildDetailEvaluateGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<TechReviewArticles> detailTable, System.Windows.Controls.Grid GridTb, string tabId = "")
        {
            ViewModel = detailVm;
            switch (tabId)
            {
                case "IxreRaFc":
                    CreateIxreRaZbDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "", "ExcuteHandle", detailTable.Where(x => x.Group == "设计阶段方案比选").ToList(), "设计阶段方案比选");
                    break;
                case "IxreRaBz":
                    CreateIxreRaZbDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "", "ExcuteHandle", detailTable.Where(x => x.Group == "设计阶段编制合理性").ToList(), "设计阶段编制合理性");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same dispatch as the method above, but to the Swb builder, which differs in header
        /// height, TxtBz layout and row numbering.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void BuildDetailEvaluateSwbGrid(DetailEvaluateViewModel detailVm, XElement detailEvaElement, ProjectEditInfo prjInfo, ThreadSafeObservableCollection<TechReviewArticles> detailTable, System.Windows.Controls.Grid GridTb, string tabId = "")
        {
            ViewModel = detailVm;
            switch (tabId)
            {
                case "IxreRaFc":
                    CreateIxreRaZbSDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "", "ExcuteHandle", detailTable.Where(x => x.Group == "设计阶段方案比选").ToList(), "设计阶段方案比选");
                    break;
                case "IxreRaBz":
                    CreateIxreRaZbSDetailTable(GridTb, detailEvaElement, prjInfo, "AddRow", "DeleteRow", "", "ExcuteHandle", detailTable.Where(x => x.Group == "设计阶段编制合理性").ToList(), "设计阶段编制合理性");
                    break;
                default:
                    break;
            }
        }

        #region 方案比选模块
        /// <summary>
        /// Rebuilds gridTb from scratch: a header row and columns from the matching table's
        /// TabColumns, then one grid row per article. A null detailTable or gridTb returns before
        /// BeginInit, so nothing is cleared. An unmatched Pid returns after clearing, so the grid
        /// is left empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CreateIxreRaZbDetailTable(System.Windows.Controls.Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, IList<TechReviewArticles> detailTable = null, string group = null)
        {

            if (detailTable == null || gridTb == null) return;

            // Children, rows and columns are all cleared so that a repeat call for another tab
            // does not stack cells or definitions on top of the previous layout.
            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            // The table layout is chosen by matching the element's Pid attribute against
            // AllProjectTableList.
            var PrjTableInfo = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == XmlHelper.GetXmlAttributeValue(detailEvaElement, "Pid"));
            // EndInit is called before returning, so BeginInit is always matched.
            if (PrjTableInfo == null)
            {
                gridTb.EndInit();
                return;
            }

            int cEleIndex = 1;
            int rEleIndex = 1;
            int dataCount = detailTable.Count;
            // Row 0 is the header row, created with 30 as its size argument. The second call adds
            // one row per article, so data rows sit at indexes 1 to Count. The count is taken
            // before the nljz filter below.
            TableHelper.InitRows(1, 30, gridTb);
            TableHelper.InitRows((rEleIndex - 1) + dataCount, gridTb);


            // Maps a column Name to the key handed to CreateTextBox. The TxtBz branch uses literal
            // keys instead, but any other column name that reaches a dict lookup must be a key
            // here, or the indexer throws KeyNotFoundException.
            Dictionary<string, string> dict = new Dictionary<string, string>
            {
                {"BtnIndex", "TxtIdx"},
            {"BtnGcsysbz","TxtGcsysbz"},
                { "","gcsysbz"},
                { "TxtBz" ,"CmbBz"},
                {"CmbYsJlW","TxtYsJlWSj" },
                {"CmbYsJlWSjs","TxtYsJlWSjSjs" },
            };

            {
                #region 添加列
                foreach (ProjectSpecializedInfo column in PrjTableInfo.TabColumns)
                {
                    if (string.IsNullOrEmpty(column.Width))
                    {
                        TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                    }
                    else
                    {
                        TableHelper.InitColumns(1, Convert.ToDouble(column.Width) + 15, gridTb, GridUnitType.Pixel);
                    }
                    gridTb.Children.Add(TableHelper.CreateTextBlock(column.Name, 0, cEleIndex - 1, 1, 1, HorizontalAlignment.Center, 1, column.Name == "TxtBz" ? 2 : 1, TableHelper.TabHaedBackground));
                    cEleIndex++;

                    // TxtBz takes two grid columns. Its header is passed 2 where other headers
                    // pass 1, and a second column with an empty header is added, matching the two
                    // cells each data row places for TxtBz.
                    if (column.Name == "TxtBz")
                    {
                        TableHelper.InitColumns(1, Convert.ToDouble(column.Width) + 15, gridTb, GridUnitType.Pixel);
                        gridTb.Children.Add(TableHelper.CreateTextBlock("", 0, cEleIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                        cEleIndex++;
                    }
                }

                #endregion

                #region 添加序号关键设计文件列
                // Adds a 100-pixel trailing column with an empty header. With the callers above,
                // every row already has this group, so the column is added whenever the list is
                // non-empty. No data cell is ever placed in it.
                if (detailTable != null && detailTable.Any(x => x.Group == group))
                {
                    TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
                    Border txtIdx = TableHelper.CreateTextBlock("", 0, cEleIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                    gridTb.Children.Add(txtIdx);
                }

                // The ProjectNumber entry's Value selects project-specific content: nljz removes
                // some rows, and fjzdgcsj changes the ysjlwj title below.
                var projectNumber = prjInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "ProjectNumber");
                if (projectNumber.Value == "nljz")
                {
                    // Row definitions were already created from the unfiltered count, so after
                    // this filter the grid can hold more row definitions than filled rows.
                    detailTable = detailTable.Where(x => x.Title != "设计阶段编制合理性").ToList();
                }
                #endregion
                // idx is the running number shown in the Identity column. In this builder every
                // row gets a number, because dataCount1 stays 1.
                int idx = 1;
                foreach (var itemRow in detailTable)
                {
                    // The title is overwritten on the article object itself, so the change remains
                    // on the item after the grid is built.
                    if (itemRow.FieldCode == "ysjlwj")
                    {
                        if (projectNumber.Value == "fjzdgcsj")
                        {
                            itemRow.Title = "项目控制价（暂定价）的编制依据是否为施工图设计文件";
                        }
                        else
                        {
                            itemRow.Title="工程量计算依据是否为经审查合格的施工图纸"; 
                        }
                    }
                    // cEleIndex restarts at 0 for each row, which lines the cells up under the
                    // headers placed at cEleIndex - 1. valid is reset once per row, not per
                    // column, so once a CmbYsJlW or CmbYsJlWSjs column sets it, later columns in
                    // the same row receive that InputValid.
                    cEleIndex = 0;
                    int dataIndex = 0;
                    string valid = string.Empty;
                    int dataCount1 = 1;//序号算
                    int dataCount2 = 1;
                    int dataCount3 = 1;
                    int dataCount4 = 1;
                    // rEleIndex runs from 1 to Count across this loop, so this test holds for
                    // every row.
                    if (rEleIndex <= detailTable.Count)
                    {
                        // Merge by Name. If SortIdxCompare(itemRow.Idx, x.Idx) holds for another
                        // same-Name row, dataCount2 is -1 and this row gets no BtnIndex box.
                        // Otherwise dataCount2 is one plus the number of same-Name rows for which
                        // the reversed compare holds, so two such rows give a span of 3.
                        if (detailTable.Any(x => x.Name == itemRow.Name && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx)))
                        {
                            dataCount2 = -1;
                        }
                        else
                        {
                            dataCount2 = detailTable.Count(x => x.Name == itemRow.Name && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx)) + 1;
                        }

                        // Same rule grouped by TitleNum; the result is the span for BtnGcsysbz
                        // boxes.
                        if (detailTable.Any(x => x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx)))
                        {
                            dataCount3 = -1;
                        }
                        else
                        {
                            dataCount3 = detailTable.Count(x => x.TitleNum == itemRow.TitleNum && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx)) + 1;
                        }

                        // Grouping by PSYS parses Idx as int, so rows that share a non-empty PSYS
                        // need numeric Idx values. A row that has a lower-Idx partner gets 1, not
                        // -1. The lowest row gets one plus the count of higher-Idx partners, so
                        // Idx 3, 4 and 5 sharing a PSYS give 3, 1 and 1.
                        if (detailTable.Any(x => !string.IsNullOrEmpty(x.PSYS) && x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                        {
                            dataCount4 = 1;
                        }
                        else
                        {
                            dataCount4 = detailTable.Count(x => !string.IsNullOrEmpty(x.PSYS) && x.PSYS == itemRow.PSYS && x.Idx != itemRow.Idx && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
                        }
                    }

                    #region 添加行

                    foreach (ProjectSpecializedInfo itemColumn in PrjTableInfo.TabColumns)
                    {
                        // validModel is looked up by column Id. Its Type decides whether the cell
                        // gets an input box or an empty TextBlock.
                        var validModel = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                        if (itemColumn.Identity)
                        {
                            // Identity cells show idx and take dataCount1 as their span argument.
                            if (dataCount1 > 0)
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBlock(idx.ToString(), rEleIndex, cEleIndex, 0.5, 0.5, HorizontalAlignment.Center, dataCount1));
                                idx++;
                            }
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(validModel.Type) || validModel.Type == "String" || validModel.Type == "DataTimer")
                            {
                                int dataC = 1;
                                int psysRows = 1;
                                // Picks the span for each column: BtnIndex merges by Name,
                                // BtnGcsysbz by TitleNum, TxtBz uses psysRows only for PSYS rows,
                                // and every other column spans 1. A span of -1 means another row's
                                // cell already covers this one, so no control is added.
                                switch (itemColumn.Name)
                                {
                                    case "BtnIndex":
                                        dataC = dataCount2;
                                        break;
                                    case "BtnGcsysbz":
                                        dataC = dataCount3;
                                        break;
                                    case "TxtBz":
                                        if (!string.IsNullOrEmpty(itemRow.PSYS))
                                        {
                                            psysRows = dataCount4;
                                        }
                                        break;
                                    default:
                                        dataC = 1;
                                        break;
                                }


                                if (itemColumn.Name == "BtnGcsysbz" || itemColumn.Name == "BtnIndex")
                                {
                                    if (dataC > 0)
                                    {
                                        gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dict[itemColumn.Name], rEleIndex, cEleIndex, dataIndex, valid, 0.5, 0.5, dataC, 1, false, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                                    }
                                }
                                else if (itemColumn.Name == "TxtBz")
                                {
                                    if (!string.IsNullOrEmpty(itemRow.PSYS))
                                    {
                                        // Only the lowest row of a PSYS group draws the gcsysbz
                                        // box, spanning psysRows rows. Later rows get psysRows of
                                        // 1 and skip it, and so does a row whose PSYS value no
                                        // other row shares. The CmbBz box then goes in TxtBz's
                                        // second grid column.
                                        if (psysRows > 1)
                                        {
                                            gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, "gcsysbz", rEleIndex, cEleIndex, dataIndex, valid, 0.5, 0.5, psysRows, 1, false, null, 200, true, HorizontalAlignment.Center));
                                        }
                                        cEleIndex++;
                                        gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, "CmbBz", rEleIndex, cEleIndex, dataIndex, valid, 0.5, 0.5, dataC, 1, itemRow.FieldCode == "ysjlwjsj", null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                                    }
                                    else
                                    {
                                        // Without PSYS the order is reversed: CmbBz starts in
                                        // TxtBz's first column, with 2 passed where the PSYS
                                        // branch passes 1, and gcsysbz is placed in the second
                                        // column.
                                        gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, "CmbBz", rEleIndex, cEleIndex, dataIndex, valid, 0.5, 0.5, dataC, 2, itemRow.FieldCode == "ysjlwjsj", null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                                        cEleIndex++;
                                        gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, "gcsysbz", rEleIndex, cEleIndex, dataIndex, valid, 0.5, 0.5, dataC, 1, false, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                                    }
                                }
                                else if (itemColumn.Name == "CmbYsJlW" || itemColumn.Name == "CmbYsJlWSjs")
                                {
                                    // This column's InputValid becomes the validation string for
                                    // CreateTextBox. These two columns are the only ones aligned
                                    // left in this builder.
                                    valid = itemColumn.InputValid;
                                    if (dataC > 0)
                                    {
                                        gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dict[itemColumn.Name], rEleIndex, cEleIndex, dataIndex, valid, 0.5, 0.5, dataC, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                                    }
                                }
                                else
                                {
                                    if (dataC > 0)
                                    {
                                        gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dict[itemColumn.Name], rEleIndex, cEleIndex, dataIndex, valid, 0.5, 0.5, dataC, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                                    }
                                }
                                
                            }
                            else
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBlock("", rEleIndex, cEleIndex, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                            }
                        }
                        // Advances after each configured column. TxtBz has already advanced once
                        // inside its branch, so it consumes two grid columns.
                        cEleIndex++;
                    }

                    #endregion

                    rEleIndex++;

                }
                // EndInit closes the BeginInit above, and UpdateLayout forces measure and arrange
                // so the new cells are laid out at once.
                gridTb.EndInit();
                gridTb.UpdateLayout();
            }
        }

        #endregion

        #region 方案比选模块
        /// <summary>
        /// Builds the Swb variant of the table: the header row is created with 60 instead of 30,
        /// TxtBz gets a single grid column, and the 100-pixel trailing column is added
        /// unconditionally. Unlike the first builder, it keeps every row, leaves titles unchanged,
        /// and numbers PSYS groups instead of individual rows.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CreateIxreRaZbSDetailTable(System.Windows.Controls.Grid gridTb, XElement detailEvaElement, ProjectEditInfo prjInfo, string addProjectSpecialized = null, string deleteProjectSpecialized = null, string AddChildProjectSpecialized = null, string routedEventHandler = null, IList<TechReviewArticles> detailTable = null, string group = null)
        {
            #region 方案比选-审完稿（设计编制合理性）
            // A null list or grid returns without touching the grid.
            if (detailTable == null || gridTb == null) return;

            gridTb.BeginInit();
            gridTb.Children.Clear();
            gridTb.RowDefinitions.Clear();
            gridTb.ColumnDefinitions.Clear();

            var PrjTableInfo = prjInfo.AllProjectTableList.FirstOrDefault(p => p.Pid == XmlHelper.GetXmlAttributeValue(detailEvaElement, "Pid"));
            // EndInit is called before returning, so BeginInit is always matched.
            if (PrjTableInfo == null)
            {
                gridTb.EndInit();
                return;
            }

            int cEleIndex = 1;
            int rEleIndex = 1;
            int dataCount = detailTable.Count;
            TableHelper.InitRows(1, 60, gridTb);
            TableHelper.InitRows((rEleIndex - 1) + dataCount, gridTb);

            // Unlike the first builder's map, TxtBz maps to gcsysbz and TxtComment maps to CmbBz,
            // because here every box, TxtBz included, takes its key from this dictionary.
            Dictionary<string, string> dict = new Dictionary<string, string>
            {
                {"BtnIndex", "TxtIdx"},
            {"BtnGcsysbz","TxtGcsysbz"},
                { "TxtBz","gcsysbz"},
                { "TxtComment" ,"CmbBz"},
                {"CmbYsJlW","TxtYsJlWSj" },
                {"CmbYsJlWSjs","TxtYsJlWSjSjs" },
            };

            {
                #region 添加列
                // Same column sizing as the first builder, but TxtBz gets no extra column here.
                foreach (ProjectSpecializedInfo column in PrjTableInfo.TabColumns)
                {
                    if (string.IsNullOrEmpty(column.Width))
                    {
                        TableHelper.InitColumns(1, 50, gridTb, GridUnitType.Auto);
                    }
                    else
                    {
                        TableHelper.InitColumns(1, Convert.ToDouble(column.Width) + 15, gridTb, GridUnitType.Pixel);
                    }
                    gridTb.Children.Add(TableHelper.CreateTextBlock(column.Name, 0, cEleIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground));
                    cEleIndex++;
                }

                #endregion

                #region 添加序号关键设计文件列
                // Added even for an empty list. It sits after the last configured column and
                // receives no data cells.
                TableHelper.InitColumns(1, 100, gridTb, GridUnitType.Pixel);
                Border txtIdx = TableHelper.CreateTextBlock("", 0, cEleIndex - 1, 1, 1, HorizontalAlignment.Center, 1, 1, TableHelper.TabHaedBackground);
                gridTb.Children.Add(txtIdx);
                #endregion
                // idx advances only when an Identity cell is drawn, which happens once per PSYS
                // group and once per row without PSYS.
                int idx = 1;
                foreach (var itemRow in detailTable)
                {
                    cEleIndex = 0;
                    int dataIndex = 0;
                    string valid = string.Empty;
                    int dataCount1 = 1;//序号算
                    int dataCount2 = 1;
                    if (rEleIndex <= detailTable.Count)
                    {
                        // Same Name-based merge as the first builder; the result is the span for
                        // BtnIndex boxes.
                        if (detailTable.Any(x => x.Name == itemRow.Name && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(itemRow.Idx, x.Idx)))
                        {
                            dataCount2 = -1;
                        }
                        else
                        {
                            dataCount2 = detailTable.Count(x => x.Name == itemRow.Name && x.Idx != itemRow.Idx && FormatHelper.SortIdxCompare(x.Idx, itemRow.Idx)) + 1;
                        }

                        // dataCount1 drives both the Identity number and the TxtBz box. Rows with
                        // an empty PSYS match nothing and get 1. For example, Idx 1, 2 and 3 with
                        // PSYS A, A and empty give 2, -1 and 1, so the numbers 1 (spanning two
                        // rows) and 2 appear. The strict comparison keeps a row from matching
                        // itself without an Idx check.
                        if (detailTable.Any(x => !string.IsNullOrEmpty(x.PSYS) && x.PSYS == itemRow.PSYS && int.Parse(x.Idx) < int.Parse(itemRow.Idx)))
                        {
                            dataCount1 = -1;
                        }
                        else
                        {
                            dataCount1 = detailTable.Count(x => !string.IsNullOrEmpty(x.PSYS) && x.PSYS == itemRow.PSYS && int.Parse(x.Idx) > int.Parse(itemRow.Idx)) + 1;
                        }
                    }

                    #region 添加行
                    foreach (ProjectSpecializedInfo itemColumn in PrjTableInfo.TabColumns)
                    {
                        var validModel = prjInfo.ValidateList.FirstOrDefault(a => a.Id == itemColumn.Id);
                        if (itemColumn.Identity)
                        {
                            if (dataCount1 > 0)
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBlock((idx).ToString(), rEleIndex, cEleIndex, 0.5, 0.5, HorizontalAlignment.Center, dataCount1));
                                idx++;
                            }
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(validModel.Type) || validModel.Type == "String" || validModel.Type == "DataTimer")
                            {
                                // colspan fills the same argument slot as dataC in the first
                                // builder. BtnGcsysbz falls to the default of 1 here, so it is not
                                // merged by TitleNum.
                                int colspan;
                                // The column key is taken from itemColumn.Name, so the switch
                                // picks the span by the column's name.
                                string columnKey = itemColumn.Name;
                                switch (columnKey)
                                {
                                    case "BtnIndex":
                                        colspan = dataCount2;
                                        break;
                                    case "TxtBz":
                                        colspan = dataCount1;
                                        break;
                                    default:
                                        colspan = 1;
                                        break;
                                }

                                // These three columns share one call shape. A TxtBz box spans its
                                // PSYS group from the group's lowest row and is skipped on the
                                // other rows, where colspan is -1.
                                if (columnKey == "BtnGcsysbz" || columnKey == "BtnIndex" || columnKey == "TxtBz")
                                {
                                    if (colspan > 0)
                                    {
                                        gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dict[itemColumn.Name], rEleIndex, cEleIndex, dataIndex, valid, 0.5, 0.5, colspan, 1, false, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Center));
                                    }
                                }
                                else if (columnKey == "CmbYsJlW" || columnKey == "CmbYsJlWSjs")
                                {
                                    // InputValid is stored in valid, so later columns of this row
                                    // also receive it.
                                    valid = itemColumn.InputValid;
                                    if (colspan > 0)
                                    {
                                        gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dict[itemColumn.Name], rEleIndex, cEleIndex, dataIndex, valid, 0.5, 0.5, colspan, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, HorizontalAlignment.Left));
                                    }
                                }
                                else if (colspan > 0)
                                {
                                    gridTb.Children.Add(TableHelper.CreateTextBox(itemRow, dict[itemColumn.Name], rEleIndex, cEleIndex, dataIndex, valid, 0.5, 0.5, colspan, 1, true, null, Convert.ToDouble(Helper.ToDecimal(itemColumn.Width)), true, columnKey == "TxtComment" ? HorizontalAlignment.Left : HorizontalAlignment.Center));
                                }
                            }
                            else
                            {
                                gridTb.Children.Add(TableHelper.CreateTextBlock("", rEleIndex, cEleIndex, 0.5, 0.5, HorizontalAlignment.Center, 1, 1));
                            }
                        }
                        cEleIndex++;
                    }

                    #endregion

                    rEleIndex++;
                }
                // Closes the BeginInit above; the unmatched-Pid return calls EndInit on its own.
                gridTb.EndInit();
                gridTb.UpdateLayout();
            }
            #endregion
        }
        #endregion
    }
}
