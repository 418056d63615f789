/*
 * Builds the bid-price summary table for a Word document as a WordDataTable, reading the
 * goods/service pricing table of chapter "第一章" from the bidder's file info. TableB1V2_2_0 checks
 * the configured update version with FormatHelper.SortIdxCompare and either returns the
 * eight-column layout of TableB1V1_2_0 or builds a six-column one itself. Both methods use one
 * titles dictionary twice: first for the header labels, then as the value buffer for each row. Its
 * keys therefore fix the column order, and every lookup string must match a key exactly. Two text
 * fields become stacked check/uncheck mark pairs, and the eight-column layout also adds blank
 * filler rows and a totals row.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase;
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil;
using FileVerification.IDataService;
using FileVerification.Model;
using System.Linq;
using System.Windows.Controls;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss
{
    public partial class WordEditVmBuss_QuavoVel : WordeEditVmBussBase
    {
        /*【表1】工程/货物/服务项目投标报价汇总表*/
        private WordDataTable TableB1V1_2_0(BidderFileInfo bidderFileInfo)
        {
            // Eight-column layout with a three-level header, where columns 5 to 7 (数量, 单位, 单价) sit
            // under a "其中" caption with 进口/国产/合价 sub-labels. After the header come one row per
            // source row (or three blank rows), then a 合计 row holding the sums of columns 5 to 7.
            // The mark name and the table name share the same string.
            string wTable = "投标货物项目报价表";
            WordDataTable wTable1 = new WordDataTable
            {
                MarkName = wTable,
                TableName = wTable
            };
            // One width per title, in key order, read as colWidth[colIndex - 1]. It must keep at
            // least as many entries as titles has keys, or the width lookup throws
            // ArgumentOutOfRangeException.
            List<float> colWidth = new List<float>() { 80, 150, 140, 250, 100, 100, 100, 130 };
            // Keys are the header captions and set the column order. The empty values are replaced
            // for each data row further down.
            Dictionary<string, string> titles = new Dictionary<string, string>
            {
                {"序号", "" },
                {"采购品目编号\r\n（货物/服务）", "" },
                {"采购品目名称\r\n（货物/服务）", "" },
                {"采购品牌、规格型号及制造商名称、服务或工程内容", "" },
                {"数量", "" },
                {"单位", "" },
                {"单价\r\n(万元/台)", "" },
                {"总计结构\r\n备注\r\n（如有）", "" },
            };
            // CellCount comes from the key count, which is 8 here.
            wTable1.CellCount = titles.Count;

            // row holds the RowIndex 1 cells and row1 the RowIndex 3 sub-labels, and both go into
            // Rows now. row2, which holds the RowIndex 2 cells, is appended only after the header
            // loop, so Rows holds them in the order row, row1, row2.
            Row row = new Row();
            wTable1.Rows.Add(row);

            Row row1 = new Row();
            wTable1.Rows.Add(row1);

            Row row2 = new Row();

            Cell cell1 = new Cell();
            int colIndex = 1;
            int rowindex = 1;
            // colIndex advances once per key, so a key's position is its column number: 数量 is 5,
            // 单位 is 6 and 单价 is 7.
            foreach (KeyValuePair<string, string> item in titles)
            {
                cell1 = new Cell
                {
                    RowIndex = rowindex,
                    ColIndex = colIndex,
                    OriginalValue = item.Key
                };

                // Every column except the three split ones gets a single header cell spanning
                // RowIndex 1 and 2.
                if (item.Key != "数量" && item.Key != "单位" && item.Key != "单价\r\n(万元/台)")
                {
                    cell1.RowSpan = 2;
                    row.Cells.Add(cell1);
                }
                else
                {
                    // The 数量 column (colIndex 5) also places the "其中" caption at RowIndex 1,
                    // spanning columns 5 and 6. Only one key matches, so the caption is added
                    // once.
                    if (item.Key == "数量")
                    {
                        Cell c = new Cell
                        {
                            RowIndex = rowindex,
                            ColIndex = colIndex,
                            OriginalValue = "其中",
                            ColSpan = 2
                        };
                        row.Cells.Add(c);

                        //以下两个样式独立出来，否则改变了合并后的样式
                        c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    }

                    // The split column's own caption moves down to RowIndex 2 and goes into row2
                    // instead of row.
                    cell1.RowIndex = rowindex + 1;
                    row2.Cells.Add(cell1);

                    // Adds the sub-label at RowIndex 3, chosen by key: 数量 gives 进口, 单位 gives 国产,
                    // and anything else reaching here (only 单价) gives 合价.
                    Cell c1 = new Cell
                    {
                        RowIndex = 3,
                        ColIndex = colIndex,
                        OriginalValue = (item.Key == "数量" ? "进口" : (item.Key == "单位" ? "国产" : "合价"))
                    };

                    //以下两个样式独立出来，否则改变了合并后的样式
                    c1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    c1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                    row1.Cells.Add(c1);
                }

                //样式
                cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                // Only the caption cells get a width from colWidth; the "其中" cell and the
                // sub-label cells keep none.
                cell1.Style.Width = colWidth[colIndex - 1];
                colIndex++;
            }

            // Data rows are numbered from 4, after the three header levels.
            rowindex = 4;

            wTable1.Rows.Add(row2);

            // Running sums for the 合计 row: imported totals the values shown in column 5, domestic
            // those in column 6, and unitPrice those in column 7.
            decimal imported = (decimal)0.0;
            decimal domestic = (decimal)0.0;
            decimal unitPrice = (decimal)0.0;

            // Only the first matching table is used. When none exists, or its TabRows is null or
            // empty, no data rows are written, row5 stays 0 and the blank-row block below runs.
            ProjectTable project = bidderFileInfo.ProjectTableList.FirstOrDefault(s => s.NumInFile == "第一章" && s.TableType == ProjectTableTypes.D_Template_Goods_ServiceBidPricingTable);

            int row5 = 0;

            if (project != null && project.TabRows != null)
            {
                foreach (ProjectSpecializedRowInfo iR in project.TabRows)
                {
                    // row5 counts data rows; it is used only to decide whether the blank filler
                    // rows are needed.
                    row5++;

                    colIndex = 1;
                    // The titles values are overwritten for every source row, so the dictionary
                    // now acts as the buffer for the current row. Assigning through the indexer
                    // adds no new column as long as the key string matches an existing one
                    // exactly.
                    titles["序号"] = iR.TabRows[Constants.HDR_ROWGUID].Value;//序号

                    titles["采购品目编号\r\n（货物/服务）"] = iR.TabRows[FileConstants.COL_NAME_Code].Value;//采购品目编号

                    string remarkCodeNameModelMfr = iR.TabRows[FileConstants.COL_NAME_ProductContentAndFormat_Goods].Value;
                    string remark_Codename = "";
                    // Maps the content field to two lines of marks. "服务" gives WORD_CHECK over
                    // WORD_UNCHECK and "工程" gives WORD_UNCHECK over WORD_CHECK. Any other value,
                    // including empty, gives WORD_UNCHECK on both lines, because the format uses
                    // argument 2 twice.
                    switch (remarkCodeNameModelMfr)
                    {
                        case "服务":
                            remark_Codename = string.Format("{0}{1}{2}",
                                Constants.WORD_CHECK,
                                Environment.NewLine,
                                Constants.WORD_UNCHECK
                                );
                            break;
                        case "工程":
                            remark_Codename = string.Format("{2}{1}{0}",
                                Constants.WORD_CHECK,
                                Environment.NewLine,
                                Constants.WORD_UNCHECK
                                );
                            break;
                        default:
                            remark_Codename = string.Format("{2}{1}{2}",
                                Constants.WORD_CHECK,
                                Environment.NewLine,
                                Constants.WORD_UNCHECK
                                );
                            break;
                    }

                    titles["采购品目名称\r\n（货物/服务）"] = remark_Codename; //采购品目名称

                    string productBrandRemark = iR.TabRows[FileConstants.COL_NAME_TypeBrand].Value;
                    string remark_ProductBrand = "";
                    // Same two-line mark scheme for the brand field: "是" checks the first line,
                    // "否" checks the second, and anything else leaves both unchecked.
                    switch (productBrandRemark)
                    {
                        case "是":
                            remark_ProductBrand = string.Format("{0}{1}{2}",
                                Constants.WORD_CHECK,
                                Environment.NewLine,
                                Constants.WORD_UNCHECK
                                );
                            break;
                        case "否":
                            remark_ProductBrand = string.Format("{2}{1}{0}",
                                Constants.WORD_CHECK,
                                Environment.NewLine,
                                Constants.WORD_UNCHECK
                                );
                            break;
                        default:
                            remark_ProductBrand = string.Format("{2}{1}{2}",
                                Constants.WORD_CHECK,
                                Environment.NewLine,
                                Constants.WORD_UNCHECK
                                );
                            break;
                    }

                    titles["采购品牌、规格型号及制造商名称、服务或工程内容"] = remark_ProductBrand;//采购品牌型号及制造商名称、服务或工程内容

                    //数量
                    titles["数量"] = iR.TabRows[FileConstants.COL_NAME_YourLowestUnitPriceInRMB_Goods].Value;//数量

                    // The text shown in column 5 and the amount added to imported come from the
                    // same source column, so the displayed values and the total stay in step.
                    // Helper.ToDecimal converts the text for the sum.
                    imported += Helper.ToDecimal(iR.TabRows[FileConstants.COL_NAME_YourLowestUnitPriceInRMB_Goods].Value);

                    titles["单位"] = iR.TabRows[FileConstants.COL_NAME_Unit].Value;

                    // Same pairing for column 6: the Unit value is shown and also summed into
                    // domestic.
                    domestic += Helper.ToDecimal(iR.TabRows[FileConstants.COL_NAME_Unit].Value);

                    //单价
                    titles["单价\r\n(万元/台)"] = iR.TabRows[FileConstants.COL_NAME_SinglePrice].Value;//单价

                    //合价
                    unitPrice += Helper.ToDecimal(iR.TabRows[FileConstants.COL_NAME_SinglePrice].Value);

                    // Column 8 is passed through as text and is not summed.
                    titles["总计结构\r\n备注\r\n（如有）"] = iR.TabRows[FileConstants.COL_NAME_TotalStructureRemark].Value;//总计结构备注（如有）

                    // A fresh Row for each source row; its cells are built from titles in key
                    // order, with widths from colWidth.
                    row = new Row();

                    foreach (KeyValuePair<string, string> item in titles)
                    {
                        cell1 = new Cell
                        {
                            RowIndex = rowindex,
                            ColIndex = colIndex,
                            OriginalValue = item.Value
                        };

                        //样式
                        cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        cell1.Style.Width = colWidth[colIndex - 1];

                        // Alignment by column: 序号 is centred, the three numeric columns are
                        // right-aligned, and the rest are left-aligned.
                        if (item.Key == "序号")
                        {
                            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else if (item.Key == "数量" || item.Key == "单位" || item.Key == "单价\r\n(万元/台)")
                        {
                            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                        }
                        else
                        {
                            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        }

                        row.Cells.Add(cell1);
                        colIndex++;
                    }
                    // rowindex ends one past the last data row, where the filler or totals row
                    // starts. For example, two source rows use RowIndex 4 and 5, leaving rowindex
                    // at 6.
                    rowindex++;
                    wTable1.Rows.Add(row);
                }
            }

            //最少 3 行
            if (row5 == 0)
            {
                // Adds three empty, centred filler rows that cover every column but carry no
                // width. With no source rows, the 合计 row then lands at RowIndex 7.
                for (int i = 0; i < 3; i++)
                {
                    row = new Row();
                    colIndex = 1;
                    foreach (KeyValuePair<string, string> item in titles)
                    {
                        cell1 = new Cell
                        {
                            RowIndex = rowindex,
                            ColIndex = colIndex,
                            OriginalValue = "",
                            Style = {
                            HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter,
                            VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter
                        }
                        };
                        row.Cells.Add(cell1);
                        colIndex++;
                    }
                    wTable1.Rows.Add(row);
                    rowindex++;
                }
            }

            //最后一行合计
            row = new Row();
            // The totals row holds four cells: 合计 spanning columns 1 to 3, then the sums in
            // columns 5, 6 and 7. Columns 4 and 8 get no cell.
            cell1 = new Cell
            {
                RowIndex = rowindex,
                ColIndex = 1,
                ColSpan = 3,
                OriginalValue = "合计"
            };

            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row.Cells.Add(cell1);

            // A zero sum shows as blank rather than 0.0. Otherwise "F1" rounds to one decimal in
            // the current culture: 12.34 plus 5 gives 17.34, shown as 17.3.
            cell1 = new Cell
            {
                RowIndex = rowindex,
                ColIndex = 5,
                OriginalValue = imported == 0 ? "" : imported.ToString("F1")
            };

            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
            cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row.Cells.Add(cell1);

            cell1 = new Cell
            {
                RowIndex = rowindex,
                ColIndex = 6,
                OriginalValue = domestic == 0 ? "" : domestic.ToString("F1")
            };
            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
            cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row.Cells.Add(cell1);

            cell1 = new Cell
            {
                RowIndex = rowindex,
                ColIndex = 7,
                OriginalValue = unitPrice == 0 ? "" : unitPrice.ToString("F1")
            };

            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
            cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row.Cells.Add(cell1);

            wTable1.Rows.Add(row);

            return wTable1;
        }

        /*【表1】工程/货物/服务项目投标报价汇总表-v2.2.0*/
        private WordDataTable TableB1V2_2_0(BidderFileInfo bidderFileInfo)
        {
            // When FormatHelper.SortIdxCompare returns true for the configured version against
            // "v2.2.0", the eight-column table from TableB1V1_2_0 is returned and nothing below
            // runs.
            if (FormatHelper.SortIdxCompare(bidderFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "v2.2.0", true))
            {
                return TableB1V1_2_0(bidderFileInfo);
            }

            string wTable = "投标货物项目报价表";
            WordDataTable wTable1 = new WordDataTable
            {
                MarkName = wTable,
                TableName = wTable
            };
            // Six widths, one per title key, read as colWidth[colIndex - 1].
            List<float> colWidth = new List<float>() { 100, 200, 200, 200, 300, 200 };
            // This layout puts 单位 third and ends with an amount column; none of its columns is
            // summed.
            Dictionary<string, string> titles = new Dictionary<string, string>
            {
                {"序号", "" },
                {"采购品目编号\r\n（货物/服务）", "" },
                {"单位", "" },
                {"采购品目名称\r\n（货物/服务）", "" },
                {"采购品牌、规格型号及制造商名称、服务或工程内容", "" },
                {"金额\r\n(人民币)\r\n(单位：、台/项)", "" }
            };
            wTable1.CellCount = titles.Count;

            Row row = new Row();
            Cell cell1 = new Cell();
            int colIndex = 1;
            int rowindex = 1;
            foreach (KeyValuePair<string, string> item in titles)
            {
                cell1 = new Cell
                {
                    RowIndex = rowindex,
                    ColIndex = colIndex,
                    OriginalValue = item.Key,
                    Style = { HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter ,VerticalAlignment= WdVerticalAlignment.wdAlignVerticalCenter}
                };
                cell1.Style.Width = colWidth[colIndex - 1];
                row.Cells.Add(cell1);
                colIndex++;
            }
            // There is a single header row, flagged IsHeader, so data rows start at RowIndex 2.
            row.IsHeader = true;
            rowindex++;

            //第一行表头
            wTable1.Rows.Add(row);

            // Same source lookup as the eight-column layout. With no match, or null or empty
            // TabRows, the table keeps only its header row, because this layout has neither filler
            // rows nor a totals row.
            ProjectTable projectFilterEntity = bidderFileInfo.ProjectTableList.FirstOrDefault(s => s.NumInFile == "第一章" && s.TableType == ProjectTableTypes.D_Template_Goods_ServiceBidPricingTable);

            if (projectFilterEntity != null && projectFilterEntity.TabRows != null)
            {
                int row5 = 0;
                foreach (ProjectSpecializedRowInfo iR in projectFilterEntity.TabRows)
                {
                    row5++;
                    colIndex = 1;

                    titles["序号"] = iR.TabRows[Constants.HDR_ROWGUID].Value;//序号

                    titles["采购品目编号\r\n（货物/服务）"] = iR.TabRows[FileConstants.COL_NAME_Code].Value;//采购品目编号

                    // The 单位 column is filled from the source row's Memo field.
                    titles["单位"] = iR.TabRows[FileConstants.COL_NAME_Memo].Value;

                    string remarkCodeNameModelMfr = iR.TabRows[FileConstants.COL_NAME_ProductContentAndFormat_Goods].Value;
                    string remark_Codename = "";
                    // Same check-mark mapping as in TableB1V1_2_0: "服务" checks the first line,
                    // "工程" the second, and any other value leaves both unchecked.
                    switch (remarkCodeNameModelMfr)
                    {
                        case "服务":
                            remark_Codename = string.Format("{0}{1}{2}",
                              Constants.WORD_CHECK,
                              Environment.NewLine,
                              Constants.WORD_UNCHECK
                              );
                            break;
                        case "工程":
                            remark_Codename = string.Format("{2}{1}{0}",
                                Constants.WORD_CHECK,
                                Environment.NewLine,
                                Constants.WORD_UNCHECK
                                );
                            break;
                        default:
                            remark_Codename = string.Format("{2}{1}{2}",
                                Constants.WORD_CHECK,
                                Environment.NewLine,
                                Constants.WORD_UNCHECK
                                );
                            break;
                    }

                    titles["采购品目名称\r\n（货物/服务）"] = remark_Codename;//采购品目名称

                    string productBrandRemark = iR.TabRows[FileConstants.COL_NAME_TypeBrand].Value;
                    string remark_ProductBrand = "";
                    // The brand field follows the same "是"/"否" mapping as the eight-column layout.
                    switch (productBrandRemark)
                    {
                        case "是":
                            remark_ProductBrand = string.Format("{0}{1}{2}",
                                Constants.WORD_CHECK,
                                Environment.NewLine,
                                Constants.WORD_UNCHECK
                                );
                            break;
                        case "否":
                            remark_ProductBrand = string.Format("{2}{1}{0}",
                                Constants.WORD_CHECK,
                                Environment.NewLine,
                                Constants.WORD_UNCHECK
                                );
                            break;
                        default:
                            remark_ProductBrand = string.Format("{2}{1}{2}",
                                Constants.WORD_CHECK,
                                Environment.NewLine,
                                Constants.WORD_UNCHECK
                                );
                            break;
                    }

                    titles["采购品牌、规格型号及制造商名称、服务或工程内容"] = remark_ProductBrand;//采购品牌型号及制造商名称、服务或工程内容

                    // The amount column takes the RateTax field as text, with no conversion or
                    // summing.
                    titles["金额\r\n(人民币)\r\n(单位：、台/项)"] = iR.TabRows[FileConstants.COL_NAME_RateTax].Value;

                    row = new Row();

                    // Cells are built from titles in key order, so the six values land in the same
                    // columns as their header captions.
                    foreach (KeyValuePair<string, string> item in titles)
                    {
                        cell1 = new Cell
                        {
                            RowIndex = rowindex,
                            ColIndex = colIndex,
                            OriginalValue = item.Value
                        };

                        //样式
                        cell1.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        cell1.Style.Width = colWidth[colIndex - 1];

                        // Only 序号 is centred; every other column, including the amount, is
                        // left-aligned.
                        if (item.Key == "序号")
                        {
                            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else
                        {
                            cell1.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        }

                        row.Cells.Add(cell1);
                        colIndex++;
                    }
                    rowindex++;
                    wTable1.Rows.Add(row);
                }
            }

            // The returned table holds the header row followed by one row per source row, in
            // source order.
            return wTable1;
        }
    }
}
