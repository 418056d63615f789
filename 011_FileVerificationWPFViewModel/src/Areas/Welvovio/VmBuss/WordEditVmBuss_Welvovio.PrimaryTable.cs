/*
 * Builds WordDataTable models for review-criteria tables from a BidderFileInfo: one header row
 * followed by one row per record. Both static methods follow the same path. Each reads or filters
 * a source list and emits a header row from a key-to-label dictionary whose positions line up with
 * a widths array. Each record then becomes a fresh dictionary and one Cell per entry. Vertical
 * merges are found by counting records that share a key: the first record of a group carries the
 * RowSpan, and later ones leave that cell out. Version comparisons through
 * FormatHelper.SortIdxCompare pick the criterion text format or hand the work to another builder.
 */
using FileVerification.Common;

using FileVerification.Model;

using FileVerification.WPF.ViewModelBase.Buss;

using System;

using System.Collections.Generic;

using System.Linq;

using System.Runtime.CompilerServices;



namespace FileVerification.WPF.ViewModel.Areas.Welvovio.VmBuss
{
    /// <summary>
    /// 写文件业务类
    /// </summary>
    public partial class WordEditVmBuss_Welvovio : WordeEditVmBussBase
    {
        /// <summary>
        /// Produces a six-column table for technical articles whose Ssjz is "零压零" or "零", in
        /// source-list order, named by markName; records sharing a Name are merged in the 审查内容
        /// column.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WordDataTable GetTbbjHLynlxxpsTable(BidderFileInfo prjInfo, string markName)
        {
            //投标报价函零压零的评审信息
            var tableDataSource = prjInfo.TechArticlesList.Where(s => s.Ssjz == "零压零" || s.Ssjz == "零").ToList();

            //获取当前项目标记名称
            string currentMarkName = markName;

            WordDataTable apWordDataTable = new WordDataTable { MarkName = currentMarkName };
            // rowSeq is the 1-based row index stamped on each cell; the header takes 1, so data
            // rows start at 2.
            int rowSeq = 1;

            apWordDataTable.TableName = currentMarkName;
            //表格列宽设置

            //以下表格对象与下面字典对象一一对应

            float[] widths = { 100, 100, 300, 120, 120, 120 };

            // Headers and widths pair by position, so the header relies on the dictionary yielding
            // entries in the order they were added; adding or reordering a column means changing
            // widths in step.
            Dictionary<string, string> queryKeyValuePairs = new Dictionary<string, string>();

            // Evaluated once and used only for the special criterion text below, comparing the
            // config update version with "3.1".
            bool IsCompareResult = FormatHelper.SortIdxCompare(prjInfo.UpdateVersionInfo.ConfigUpdateVersion, "3.1", true);
            queryKeyValuePairs.Add("Name", "审查内容");
            queryKeyValuePairs.Add("TitleNum", "序号");
            queryKeyValuePairs.Add("PSYS", "是否允许偏离");
            queryKeyValuePairs.Add("PfbzName", "评审标准");
            queryKeyValuePairs.Add("PsysMinScore", "扣分下限");
            queryKeyValuePairs.Add("PsysMaxScore", "扣分上限");            

            apWordDataTable.CellCount = 6;
            Row dataRow = new Row();
            Cell cell = new Cell();

            // Column indexes are 1-based; widths[cellIdx - 1] maps them onto the 0-based array.
            int cellIdx = 1;
            foreach (var queryKeyValuePair in queryKeyValuePairs)
            {
                cell = new Cell();
                cell.RowIndex = rowSeq;
                cell.ColIndex = cellIdx;
                cell.OriginalValue = queryKeyValuePair.Value;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = widths[cellIdx - 1];

                dataRow.Cells.Add(cell);
                cellIdx = cellIdx + 1;
            }

            //头行
            dataRow.IsHeader = true;
            apWordDataTable.CellCount = queryKeyValuePairs.Count;
            rowSeq += 1;
            apWordDataTable.Rows.Add(dataRow);

            if (tableDataSource != null)
            {
                int index = 1;
                foreach (var item in tableDataSource)
                {
                    cellIdx = 1;
                    dataRow = new Row();
                    int result = rowSeq;
                    // DirectoryspanNo drives the merge of the first column: -1 marks a name
                    // already seen on an earlier record, otherwise it is the number of records
                    // with this name plus one.
                    int DirectoryspanNo = 1;
                    if (index <= tableDataSource.Count())
                    {
                        //表格合并项数计算
                        if (tableDataSource.Take(index - 1).Any(s => s.Name == item.Name))
                        {
                            DirectoryspanNo = -1;
                        }
                        else
                        {
                            // Example: names A, A, B give 3 for the first A, -1 for the second and
                            // 2 for B, so the Name cell RowSpan becomes 2, -2 and 1.
                            DirectoryspanNo = tableDataSource.Where(s => s.Name == item.Name).Count() + 1;
                        }
                    }

                    // A fresh dictionary per record, with keys in the header's order so each value
                    // lands under its heading.
                    queryKeyValuePairs = new Dictionary<string, string>();
                    //審查內容
                    queryKeyValuePairs.Add("Name", item.Name);
                    //序號
                    queryKeyValuePairs.Add("TitleNum", item.TitleNum);
                    //是否允许偏離
                    queryKeyValuePairs.Add("PSYS", item.PSYS);
                    //是否符合
                    queryKeyValuePairs.Add("PfbzName", item.PfbzName);

                    queryKeyValuePairs.Add("PsysMinScore", item.PsysMinScore);
                    queryKeyValuePairs.Add("PsysMaxScore", item.PsysMaxScore);
                    foreach (var queryKeyValuePair in queryKeyValuePairs)
                    {
                        cell = new Cell();
                        cell.RowIndex = result;
                        cell.ColIndex = cellIdx;
                        // Only the criterion column of the record whose FieldCode is
                        // "PSTD_FZTBBJFS_TBB" is rewritten; all other values are copied as they
                        // are.
                        if (queryKeyValuePair.Key == "PfbzName" && item.FieldCode == "PSTD_FZTBBJFS_TBB")
                        {
                            // FirstOrDefault yields null when a code is absent, which
                            // string.Format and string concatenation both render as empty text.
                            var temp = prjInfo.ProjectInfoList.Where(pi => pi.Code == "PNPI_ZBBH").Select(s => s.Value).FirstOrDefault();
                            var temp1 = prjInfo.ProjectInfoList.Where(pi => pi.Code == "PNPI_XMMC").Select(s => s.Value).FirstOrDefault();
                            if (IsCompareResult)
                            {
                                // PfbzName acts as a format template: {0} receives the PNPI_XMMC
                                // value and {1} the PNPI_ZBBH value.
                                cell.OriginalValue = string.Format(item.PfbzName, temp1, temp);
                            }
                            else 
                            {
                                // Otherwise the sentence comes from fixed text and the record's
                                // PfbzName is ignored.
                                cell.OriginalValue = "投标文件中应当包含" + temp + "（项目名称：" + temp1 + "）的年审计报告（已审日或截止日）名称的审计报告";

                            }
                        }
                        else
                        {
                            cell.OriginalValue = queryKeyValuePair.Value;
                        }


                       
                        cell.Style.Width = widths[cellIdx - 1];
                       
                        if (queryKeyValuePair.Key == "Name")
                        {
                            
                            cell.RowSpan = DirectoryspanNo - 1;
                            

                            // cellIdx still advances for a dropped Name cell, so the remaining
                            // cells keep columns 2 to 6 beneath the merged cell above.
                            if (DirectoryspanNo == -1)
                            {
                                cellIdx = cellIdx + 1;

                                continue;
                            }
                        }

                        cellIdx = cellIdx + 1;

                        // Criterion text is left-aligned; other data cells are centred.
                        cell.Style.HorizontalAlignment = queryKeyValuePair.Key == "PfbzName" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;

                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        dataRow.Cells.Add(cell);
                    }

                    // rowSeq advances once per record, so RowIndex stays contiguous even when a
                    // Name cell was dropped.
                    rowSeq += 1;
                    index += 1;
                    apWordDataTable.Rows.Add(dataRow);
                }
            }

            return apWordDataTable;
        }

        /// <summary>
        /// Builds the four-column 主要评审内容与标准 table from PrimaryEvaluateInfoList, or returns
        /// GetWelvovioPrimaryTableNew's result when the version check below is true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WordDataTable GetWelvovioPrimaryTable(BidderFileInfo prjInfo, bool isSwb = false)
        {
            // The check runs first, so nothing below is built when the method hands off.
            if (FormatHelper.SortIdxCompare(prjInfo.UpdateVersionInfo.CurrentUpdateVersion, "4.3", false))
            {
                return GetWelvovioPrimaryTableNew(prjInfo);
            }

            //主要评审规则数据
            var tableDataSource = prjInfo.PrimaryEvaluateInfoList;

            //获取当前项目标记名称
            string currentMarkName = "主要评审内容与标准";

            WordDataTable apWordDataTable = new WordDataTable {MarkName = currentMarkName};
            int rowSeq = 1;

            apWordDataTable.TableName = currentMarkName;
            //表格列宽设置

            //以下表格对象与下面字典对象一一对应

            float[] widths = {80,100,100, 300 };

           Dictionary<string,string> queryKeyValuePairs=new Dictionary<string, string>();
            queryKeyValuePairs.Add("Name","审查内容");
            queryKeyValuePairs.Add("TitleNum","序号");
            queryKeyValuePairs.Add("PSYS","是否允许偏离");
            queryKeyValuePairs.Add("PfbzName","评审标准");

            apWordDataTable.CellCount = 4;
            Row dataRow = new Row();
            Cell cell=new Cell();

            int cellIdx = 1;
            foreach (var queryKeyValuePair in queryKeyValuePairs)
            {
                cell = new Cell();
                cell.RowIndex = rowSeq;
                cell.ColIndex = cellIdx;
                cell.OriginalValue = queryKeyValuePair.Value;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = widths[cellIdx - 1];

                dataRow.Cells.Add(cell);
                cellIdx = cellIdx + 1;
            }

            //头行
            dataRow.IsHeader = true;
            // cellIdx ends one past the last header column, so this yields 4.
            apWordDataTable.CellCount = cellIdx - 1;

            rowSeq += 1;
            apWordDataTable.Rows.Add(dataRow);

            if (tableDataSource != null)
            {
                int index = 1;

                foreach (var item in tableDataSource)
                {
                    cellIdx = 1;
                    dataRow = new Row();
                    int result = rowSeq;
                    // Directoryspan merges the 审查内容 column by OrderNo and resIndex merges the
                    // 是否允许偏离 column by BusinessCode; both count only records whose IsSavePrj is
                    // true.
                    int Directoryspan = 0;
                    int resIndex = 0;
                    if (index <= tableDataSource.Count())
                    {
                        //用于合并单元格
                        if (tableDataSource.Take(index - 1).Any(s => s.OrderNo == item.OrderNo && s.OrderNo != "-1" && s.OrderNo != "0" && s.IsSavePrj==true))
                        {
                            // An earlier saved record with the same OrderNo makes this a repeat,
                            // except for OrderNo "-1" and "0", which never count as repeats.
                            Directoryspan = -1;
                        }
                        else
                        {
                            // Example: saved records with OrderNo 1, 1, 2 give 3, -1 and 2, hence
                            // RowSpan 2, -2 and 1. Two saved records with OrderNo "0" each get 3
                            // and RowSpan 2. A record matching no saved record gets 1, hence
                            // RowSpan 0.
                            Directoryspan = tableDataSource.Where(s => s.OrderNo == item.OrderNo && s.IsSavePrj == true).Count() + 1;
                        }


                        // BusinessCode has no excluded values, so any earlier saved match makes
                        // this record's PSYS cell a repeat.
                        if (tableDataSource.Take(index - 1).Any(s => s.BusinessCode == item.BusinessCode && s.IsSavePrj == true))
                        {
                            resIndex = -1;
                        }
                        else
                        {
                            resIndex = tableDataSource.Where(s => s.BusinessCode == item.BusinessCode && s.IsSavePrj == true).Count() + 1;
                        }
                    }
                    
                    queryKeyValuePairs = new Dictionary<string, string>();

                    queryKeyValuePairs.Add("Name", item.Content);
                    queryKeyValuePairs.Add("TitleNum", item.TitleNum);
                    queryKeyValuePairs.Add("PSYS", item.PSYS);

                    // Records with TitleNum "Fsyqz" get no criterion entry, so their row has at
                    // most three cells.
                    if (item.TitleNum != "Fsyqz")
                    {
                        queryKeyValuePairs.Add("PfbzName", item.PSBZ);
                    }

                    foreach (var queryKeyValuePair in queryKeyValuePairs)
                    {
                        cell = new Cell();
                        cell.RowIndex = result;
                        cell.ColIndex = cellIdx;
                        cell.OriginalValue = queryKeyValuePair.Value;
                        cell.Style.Width = widths[cellIdx - 1];
                        // cellIdx advances before the merge checks, so a dropped Name or PSYS cell
                        // still leaves later cells in their own columns.
                        cellIdx = cellIdx + 1;

                        if (queryKeyValuePair.Key =="Name")
                        {
                            cell.RowSpan = Directoryspan - 1;

                            // -2 comes only from Directoryspan -1, a repeat row; the cell is
                            // omitted so the first row's merged cell covers it.
                            if (cell.RowSpan == -2)
                            {
                                continue;
                            }
                        }

                        if (queryKeyValuePair.Key == "PSYS")
                        {
                            // Same rule for the 是否允许偏离 column, driven by resIndex.
                            cell.RowSpan = resIndex - 1;

                            if (cell.RowSpan == -2)
                            {
                                continue;
                            }
                        }
                        

                        // PSYS and criterion text are left-aligned; Name and TitleNum are centred.
                        cell.Style.HorizontalAlignment = queryKeyValuePair.Key == "PSYS" || queryKeyValuePair.Key == "PfbzName" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        dataRow.Cells.Add(cell);
                    }

                    // Each record yields exactly one row, even when merged cells were dropped from
                    // it.
                    rowSeq += 1;
                    index += 1;
                    apWordDataTable.Rows.Add(dataRow);
                
                }
            }

            return apWordDataTable;
        }

    }
}
