/*
 * Builds WordDataTable models for two report tables of a bidder file: a preliminary-review table
 * from the bidder's primary or SWB evaluate list, and a technical and business preliminary-review
 * summary from a project table's row set. Both methods first add one header row whose cells hold
 * the column keys, then one row per source item. Rows and columns are numbered from 1, and each
 * cell width is read from a per-column array at column minus one. The first method also sets row
 * spans on three columns from counts taken over the whole list. The second turns pass flags into
 * two-line checkbox text using the Constants check marks.
 */
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormal.VmBuss
{
    public partial class WordEditVmBuss_RalvaDexNormal : WordeEditVmBussBase
    {
        /// <summary>
        /// 获取初步评审废标项数据
        /// </summary>
        /// <param name="bidFileInfo"></param>
        /// <param name="isSwbInfo"></param>
        /// <returns></returns>
        private WordDataTable GetPrimaryEvaluateInfo(BidderFileInfo bidFileInfo, bool isSwbInfo = false)
        {
            // isSwbInfo selects both the SWB list with the GZNodeSWBE mark and the primary list
            // with the GZNodeSecond mark; the mark also serves as the table name.
            var lstPrimaryEvaluateInfo = isSwbInfo ? bidFileInfo.SwbPrimaryEvaluateInfoList: bidFileInfo.PrimaryEvaluateInfoList;
            string MarkName = isSwbInfo ? "GZNodeSWBE" : "GZNodeSecond";
            WordDataTable wordDataTable = new WordDataTable();
            wordDataTable.MarkName = MarkName;
            int rowIndex = 1;//列表格列
            wordDataTable.TableName = MarkName;

            // There is one width per header entry below, so adding a column without adding a width
            // makes widths[columnIndex - 1] throw IndexOutOfRangeException.
            float[] widths = new float[6] { 80, 100, 100, 100, 200, 150 };
            Dictionary<string, string> dicHeaderPair = new Dictionary<string, string>();
            dicHeaderPair.Add("TitleNum", "条目编码");
            // The update version is compared with 20220724 through SortIdxCompare only for non-SWB
            // data; both branches that follow add the same Content entry.
            var hasXMFBFW = !isSwbInfo && FormatHelper.SortIdxCompare(bidFileInfo.UpdateVersionInfo.CurrentUpdateVersion, "20220724", true);
            if (hasXMFBFW)
            {
                dicHeaderPair.Add("Content", "评审项名称");
            }
            else
            {
                dicHeaderPair.Add("Content", "评审项名称");
            }
            dicHeaderPair.Add("PSFF", "评审标准");
            dicHeaderPair.Add("PSYS", "评审结果");
            dicHeaderPair.Add("PSBZ", "备注");
            dicHeaderPair.Add("FileNodeNew", "提供文件");

            wordDataTable.CellCount = 6;
            Row row = new Row();
            Cell cell = new Cell();
            int columnIndex = 1;//每一行的起始列
            // Header cells carry the dictionary keys, not the Chinese titles, as OriginalValue,
            // and are centered both ways.
            foreach (var header in dicHeaderPair)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = columnIndex;
                cell.OriginalValue = header.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = widths[columnIndex - 1];
                row.Cells.Add(cell);
                columnIndex++;
            }
            row.IsHeader = true;
            // After six headers columnIndex is 7, so CellCount stays 6; rowIndex then becomes 2
            // for the first data row.
            wordDataTable.CellCount = columnIndex - 1;
            rowIndex++;//行数
            wordDataTable.Rows.Add(row);
            // A null list yields a table holding only the header row.
            if (lstPrimaryEvaluateInfo != null)
            {
                var index = 1;
                foreach (var item in lstPrimaryEvaluateInfo)
                {
                    //表内容：基本情况
                    columnIndex = 1;
                    row = new Row();
                    var curRowIndex = rowIndex;//当前截至行计算不到的话默认可以跨页

                    var FCount = 0;//评审内容FB的数量
                    var BCount = 0;//评审项备注的输
                    var PCount = 0;//评审内容费废标项数量
                    // index runs from 1 to the list count, so this block runs for every item; the
                    // counts look at the whole list rather than the current item, so every row
                    // gets the same three values.
                    if (index <= lstPrimaryEvaluateInfo.Count)
                    {
                        // Example: if no item has PSYS 符合 and two have 否, FCount is 3 and the
                        // Content span becomes 2; if any item has 符合, FCount is -1.
                        if (lstPrimaryEvaluateInfo.Any(t => t.PSYS == "符合"))
                            FCount = -1;
                        else
                            FCount = lstPrimaryEvaluateInfo.Count(t => t.PSYS == "否") + 1; //符合
                        // BCount follows the same pattern over PSBZ, giving -1 when any item is
                        // 属于.
                        if (lstPrimaryEvaluateInfo.Any(t => t.PSBZ == "属于"))
                            BCount = -1;
                        else
                            BCount = lstPrimaryEvaluateInfo.Count(t => t.PSBZ == "废标项") + 1;

                        // PCount follows the same pattern over Content, giving -1 when any item is
                        // 不属于.
                        if (lstPrimaryEvaluateInfo.Any(t => t.Content == "不属于"))
                            PCount = -1;
                        else
                            PCount = lstPrimaryEvaluateInfo.Count(t => t.Content == "是废标项") + 1;
                    }


                    Dictionary<string, string> dic = new Dictionary<string, string>();

                    dic.Add("TitleNum", item.TitleNum);
                    if (hasXMFBFW)
                    {
                        dic.Add("Content", item.Content);
                    }
                    else
                    {
                        dic.Add("Content", item.Content);
                    }

                    dic.Add("PSFF", item.PSFF);
                    dic.Add("PSYS", item.PSYS);
                    dic.Add("PSBZ", item.PSBZ);
                    dic.Add("FileNodeNew", item.FileNodeNew);


                    // Each data row gets up to six cells in key order, all on curRowIndex.
                    foreach (var rowData in dic)
                    {
                        cell = new Cell();
                        cell.RowIndex = curRowIndex;
                        cell.ColIndex = columnIndex;
                        if (item.FieldCode == "J1.4" && rowData.Key == "PSBZ")
                        {
                            // For FieldCode J1.4 the PSBZ text gets the first non-empty SBBH from
                            // ProjectInfoList appended; when none is found, FirstOrDefault returns
                            // null and the concatenation leaves the value unchanged.
                            cell.OriginalValue = rowData.Value + bidFileInfo.ProjectInfoList.Where(t => !string.IsNullOrEmpty(t.SBBH)).Select(t => t.SBBH).FirstOrDefault();
                        }
                        else
                            cell.OriginalValue = rowData.Value;

                        cell.Style.Width = widths[columnIndex - 1];
                        // The column advances before the span check, so a dropped cell leaves a
                        // gap in ColIndex instead of shifting later cells left.
                        columnIndex++;

                        // Content takes its span from FCount, PSFF from PCount and PSYS from
                        // BCount. A count of -1 gives a span of -2, and continue then drops the
                        // cell from the row; with a count of 3 the span is 2.
                        switch (rowData.Key)
                        {
                            case "Content":
                                cell.RowSpan = FCount - 1;
                                if (cell.RowSpan == -2) continue;
                                break;
                            case "PSFF":
                                cell.RowSpan = PCount - 1;
                                if (cell.RowSpan == -2) continue;
                                break;
                            case "PSYS":
                                cell.RowSpan = BCount - 1;
                                if (cell.RowSpan == -2) continue;
                                break;
                            default:
                                break;
                        }

                        // Only the PSBZ column is left-aligned; the others are centered.
                        cell.Style.HorizontalAlignment = rowData.Key == "PSBZ" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        row.Cells.Add(cell);
                    }
                    rowIndex++;
                    index++;
                    wordDataTable.Rows.Add(row);
                }
            }
            return wordDataTable;
        }

        /// <summary>
        /// 获取 技术商务评审初步评审情况表（报告第一部分第8点）数据
        /// </summary>
        /// <param name="bidFileInfo"></param>
        /// <returns></returns>
        private WordDataTable GetBidderTechBussPrimaryCaseInfo(BidderFileInfo bidFileInfo)
        {
            string markName = "GzZbPrimaryEvaluateEnd";
            WordDataTable wordDataTable = new WordDataTable();
            wordDataTable.MarkName = markName;
            wordDataTable.TableName = markName;

            // These are relative column widths, one per dicHeader entry, indexed by column minus
            // one.
            List<float> widths = new List<float>() { 1, 2, 2, 2, 3, 2 };//表格列宽


            Dictionary<string, string> dicHeader = new Dictionary<string, string>();

            // The same dictionary serves as the header key list and then as the per-row buffer;
            // its values start empty and are overwritten for each data row.
            dicHeader.Add("TechIndex", "");
            dicHeader.Add("BidSecNumber", "");
            dicHeader.Add("BidSecName", "");
            dicHeader.Add("BidSec", "");
            dicHeader.Add("TechBidPrimaryIsPassed", "");
            dicHeader.Add("fileNode", "");

            wordDataTable.CellCount = dicHeader.Count;

            //增加表头行
            Row row = new Row();
            Cell cell = new Cell();
            //表格内一行的起始列
            int columnIndex = 1;
            // headerRowIndex is the running row number: 1 for the header, then 2 upward for data
            // rows.
            var headerRowIndex = 1;
            foreach (var header in dicHeader)
            {
                cell = new Cell();
                cell.RowIndex = headerRowIndex;
                cell.ColIndex = columnIndex;
                cell.OriginalValue = header.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = widths[columnIndex - 1];
                row.Cells.Add(cell);
                columnIndex++;
            }
            row.IsHeader = true;
            headerRowIndex++;
            wordDataTable.Rows.Add(row);

            // Data rows come from the project table marked SqlGzZbPrimaryEvaluateEnd; if there is
            // no such table or it has no TabRows, only the header row is returned.
            var project = bidFileInfo.ProjectTableList.FirstOrDefault(l =>l.MarkName == "SqlGzZbPrimaryEvaluateEnd");
            if (project != null && project.TabRows != null)
            {
                int index = 0;
                //获取表格WordDataTable数据
                foreach (ProjectSpecializedRowInfo dr in project.TabRows)
                {
                    index++;
                    columnIndex = 1;
                    // The sort, section number and section name fields fill the first three
                    // columns as they stand.
                    dicHeader["TechIndex"] = dr.TabRows["sortInfo"].Value;
                    dicHeader["BidSecNumber"] = dr.TabRows["sectionNum"].Value;
                    dicHeader["BidSecName"] = dr.TabRows["sectionName"].Value;
                    string result = dr.TabRows["TechBidPrimaryIsPassed"].Value;
                    string allResult = "";
                    // A value of yes or 1 puts WORD_CHECK before 符合 and WORD_UNCHECK before 不符合 on
                    // the next line; any other value, null included, swaps placeholders 0 and 2 so
                    // the check mark sits on 不符合.
                    switch (result)
                    {
                        case "yes":
                            allResult = string.Format("{0}符合{1}{2}不符合", Constants.WORD_CHECK, Environment.NewLine, Constants.WORD_UNCHECK);
                            break;
                        case "1":
                            allResult = string.Format("{0}符合{1}{2}不符合", Constants.WORD_CHECK, Environment.NewLine, Constants.WORD_UNCHECK);
                            break;
                        default:
                            allResult = string.Format("{2}符合{1}{0}不符合", Constants.WORD_CHECK, Environment.NewLine, Constants.WORD_UNCHECK);
                            break;
                    }
                    // The TechBidPrimaryIsPassed field ends up in the BidSec column.
                    dicHeader["BidSec"] = allResult;
                    // TechBidOtherIsPassed is formatted the same way with the 符合要求 wording and
                    // stored under the TechBidPrimaryIsPassed key.
                    string result1 = dr.TabRows["TechBidOtherIsPassed"].Value;
                    string allResult1 = "";
                    switch (result1)
                    {
                        case "yes":
                            allResult1 = string.Format("{0}符合要求{1}{2}不符合要求", Constants.WORD_CHECK, Environment.NewLine, Constants.WORD_UNCHECK);
                            break;
                        case "1":
                            allResult1 = string.Format("{0}符合要求{1}{2}不符合要求", Constants.WORD_CHECK, Environment.NewLine, Constants.WORD_UNCHECK);
                            break;
                        default:
                            allResult1 = string.Format("{2}符合要求{1}{0}不符合要求", Constants.WORD_CHECK, Environment.NewLine, Constants.WORD_UNCHECK);
                            break;
                    }
                    dicHeader["TechBidPrimaryIsPassed"] = allResult1;
                    // The last column shows the row's fileDate value.
                    dicHeader["fileNode"] = dr.TabRows["fileDate"].Value;
                    row = new Row();
                    foreach (var rowData in dicHeader)
                    {
                        cell = new Cell();
                        cell.RowIndex = headerRowIndex;
                        cell.ColIndex = columnIndex;
                        cell.OriginalValue = rowData.Value;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;//单元格文字垂直居中
                        cell.Style.Width = widths[columnIndex - 1];
                        // Only the index column is centered; all other data cells are left-aligned
                        // and vertically centered.
                        if (rowData.Key == "TechIndex")
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        else
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;

                        row.Cells.Add(cell);
                        columnIndex++;
                    }

                    // The row number advances once per source row, so data rows stay numbered
                    // without gaps.
                    headerRowIndex++;
                    wordDataTable.Rows.Add(row);
                }
            }
            return wordDataTable;
        }

    }
}
