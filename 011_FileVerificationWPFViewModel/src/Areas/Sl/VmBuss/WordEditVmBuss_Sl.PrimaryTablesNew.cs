/*
 * Builds WordDataTable descriptions of a pricing table from a bidder file's primary evaluate info
 * list, either the normal list titled 综合单价分析表 or, when isSwb is set, the Swb list titled 工程特征.
 * Both static methods build a fresh table on each call with no shared state. Each emits a header
 * row of six captions, then one row per item whose six cells come from the item's TitleNum,
 * Content, PSFF, PSYS, PSBZ and FileNodeNew values. Vertical merges are set per column by counting
 * how many items share a value. GetPrimaryTableOver4_19 also reads project info settings, chosen
 * by construction scope, to fill the remark text of two field codes with 允许 or 禁止.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;


namespace FileVerification.WPF.ViewModel.Areas.Sl.VmBuss
{
    /// <summary>
    /// 文件编辑模块，处理表格生成
    /// </summary>
    public partial class WordEditVmBuss_Sl : WordeEditVmBussBase
    {


        /// <summary>
        /// 造价表格数据
        /// </summary>
        /// <param name="prjinfo"></param>
        /// <param name="isSwb"></param>
        /// <returns></returns>
        public static WordDataTable GetSlZbPrimaryTable_NewVersion(BidderFileInfo prjinfo, bool isSwb = false)
        {
            // isSwb picks the Swb list and the 工程特征 title; otherwise the normal list and the
            // 综合单价分析表 title, used as both MarkName and TableName.
            var list = isSwb ? prjinfo.SwbPrimaryEvaluateInfoList : prjinfo.PrimaryEvaluateInfoList;

            var markName = isSwb ? "工程特征" : "综合单价分析表";
            WordDataTable dataTable = new WordDataTable();
            dataTable.MarkName = markName;

            // Row indices are 1-based: the header takes row 1 and each item takes the next index,
            // so the first item lands on row 2.
            int currentRowIndex = 1;
            dataTable.TableName = markName;
            // One width per column, read as widthList[ColIndex - 1]; it needs at least as many
            // entries as dict has keys, or the width lookup throws.
            float[] widthList = new float[] { 80, 100, 100, 100, 200, 150 };
            // Keys are the item property names that each data row's dictionary repeats in the same
            // order; values are the header captions.
            var dict = new Dictionary<string, string>()
            {
                {"TitleNum","编码"},
                {"Content","项目名称"},
                {"PSFF","组价方式"},
                {"PSYS","组价内容"},
                {"PSBZ","备注" },
                {"FileNodeNew","条目来源" }

            };
            dataTable.CellCount = 6;

            //一、生成表格
            //1、表头行
            Row row = new Row();
            Cell cell = new Cell();
            int j = 1;
            foreach (var rowdata in dict)
            {
                cell = new Cell();
                cell.RowIndex = currentRowIndex;
                cell.ColIndex = j;
                // The header shows the Chinese captions stored in the dictionary values.
                cell.OriginalValue = rowdata.Value;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = widthList[j - 1];
                row.Cells.Add(cell);
                j++;
            }
            row.IsHeader = true;
            // CellCount ends as the number of header columns, six here, replacing the earlier
            // assignment.
            dataTable.CellCount = j - 1;
            currentRowIndex++;
            dataTable.Rows.Add(row);

            // With a null list the table holds only the header row.
            if (list != null)
            {
                var n = 1;
                foreach (var item in list)
                {
                    j = 1;
                    row = new Row();

                    //标记当前行的编号，给无条目编号的合并单元格使用
                    var cr = currentRowIndex;


                    //计算新旧版本报价单信息
                    var rowSpanOldCount = 0;
                    var rowSpanContent = 0;
                    var rowSpanNewcount = 0;

                    // n runs from 1 to list.Count inside the loop, so this branch is taken for
                    // every item.
                    if (n <= list.Count)
                    {
                        // One empty TitleNum anywhere in the list turns off merging for its column
                        // in every row: -1 later becomes RowSpan -2 and the cell is skipped. A
                        // null TitleNum does not compare equal to "" and so does not trigger this.
                        if (list.Any(x => x.TitleNum == ""))
                        {
                            rowSpanOldCount = -1;
                        }
                        else
                        {
                            // Otherwise the value is the number of items sharing this TitleNum
                            // plus one, so RowSpan later equals that count. Example: TitleNum
                            // values A, A, B give 3 for each A row (RowSpan 2) and 2 for the B row
                            // (RowSpan 1).
                            rowSpanOldCount = list.Count(x => x.TitleNum == item.TitleNum) + 1;
                        }

                        if (list.Any(x => x.Content == ""))
                        {
                            rowSpanContent = -1;
                        }
                        else
                        {
                            rowSpanContent = list.Count(x => x.Content == item.Content) + 1;
                        }

                        if (list.Any(x => x.PSFF == ""))
                        {
                            rowSpanNewcount = -1;
                        }
                        else
                        {
                            rowSpanNewcount = list.Count(x => x.PSFF == item.PSFF) + 1;
                        }
                    }

                    //编码+名称+组价方式+组价内容+备注+条目来源
                    var rowDataList1 = new Dictionary<string, string>()
                    {
                        {"TitleNum",item.TitleNum },
                        {"Content",item.Content},
                        { "PSFF",item.PSFF},
                        { "PSYS",item.PSYS},
                        { "PSBZ",item.PSBZ },
                        { "FileNodeNew",item.FileNodeNew },


                    };
                    // Spans are paired as written below: the Content column takes its span from
                    // TitleNum matches, PSFF from PSFF matches, PSYS from Content matches;
                    // TitleNum, PSBZ and FileNodeNew cells get no RowSpan.
                    foreach (var rowDatum in rowDataList1)
                    {
                        cell = new Cell();
                        // All cells of one item share the row index captured in cr.
                        cell.RowIndex = cr;
                        cell.ColIndex = j;

                        cell.OriginalValue = rowDatum.Value;

                        cell.Style.Width = widthList[j - 1];
                        // j advances before the span check, so a skipped cell still uses up its
                        // column number and later cells keep their ColIndex.
                        j++;



                        switch (rowDatum.Key)
                        {
                            case "Content":
                                cell.RowSpan = rowSpanOldCount - 1;
                                if (cell.RowSpan == -2)
                                {
                                    // continue leaves the cell out of the row, so that column has
                                    // no cell in this row and skips alignment too.
                                    continue;
                                }
                                break;
                            case "PSFF":
                                cell.RowSpan = rowSpanNewcount - 1;
                                if (cell.RowSpan == -2)
                                {
                                    continue;
                                }
                                break;
                            case "PSYS":
                                cell.RowSpan = rowSpanContent - 1;
                                if (cell.RowSpan == -2)
                                {
                                    continue;
                                }
                                break;
                        }



                        // Remarks are left-aligned; every other column is centered.
                        cell.Style.HorizontalAlignment = rowDatum.Key == "PSBZ" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }


                    currentRowIndex++;
                    n++;

                    dataTable.Rows.Add(row);

                }
            }


            return dataTable;
        }


        /// <summary>
        /// 4.19版本的报价单
        /// </summary>
        /// <param name="prjinfo"></param>
        /// <param name="isSwb"></param>
        /// <returns></returns>
        public static WordDataTable GetPrimaryTableOver4_19(BidderFileInfo prjinfo, bool isSwb = false)
        {
            // ToList builds a new list from the chosen one, and the Count and Any calls below run
            // over it.
            var primaryList = isSwb
              ? prjinfo.SwbPrimaryEvaluateInfoList.ToList()
              : prjinfo.PrimaryEvaluateInfoList.ToList();


            WordDataTable dataTable = new WordDataTable();
            if (isSwb)
            {
                dataTable.MarkName = "工程特征";
                dataTable.TableName = "工程特征";
            }
            else
            {
                dataTable.MarkName = "综合单价分析表";
                dataTable.TableName = "综合单价分析表";
            }

            var currentRowIndex = 1;
            // Same six columns as the other method, but the name column is 80 wide instead of 100.
            float[] widthList = new float[] { 80, 80, 100, 100, 200, 150 };
            var dict = new Dictionary<string, string>()
            {
                {"TitleNum","编码"},
                {"Content","项目名称"},
                {"PSFF","组价方式"},
                {"PSYS","组价内容"},
                {"PSBZ","备注" },
                {"FileNodeNew","条目来源" }

            };
            dataTable.CellCount = 6;

            //一、生成表格
            //1、表头行
            Row row = new Row();
            Cell cell = new Cell();
            int j = 1;
            foreach (var rowdata in dict)
            {
                cell = new Cell();
                cell.RowIndex = currentRowIndex;
                cell.ColIndex = j;
                cell.OriginalValue = rowdata.Value;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = widthList[j - 1];
                row.Cells.Add(cell);
                j++;
            }
            row.IsHeader = true;
            dataTable.CellCount = j - 1;
            currentRowIndex++;
            dataTable.Rows.Add(row);

            //值建设规模的值
            var constructScope =
                prjinfo.ProjectInfoList.Where(x => x.Cid == DataConstants.CONSTRUCTION_SCOPE)
                    .Select(x => x.Value)
                    .FirstOrDefault();
            // The scope chooses which project info Cid is read for bfc_200803 remarks; any value
            // other than SCOPE_VALUE_1 or SCOPE_VALUE_2, null included, falls to CODE_3.
            var sfjsxmfzrtygfCode = constructScope == "SCOPE_VALUE_1"
                ? "SFJSXMFZRTYGF_CODE_1"
                : constructScope == "SCOPE_VALUE_2" ? "SFJSXMFZRTYGF_CODE_2" : "SFJSXMFZRTYGF_CODE_3";
            // Same three-way choice, here for the Cid read by ZBFXB_GSGXNLGC_GC remarks.
            var qyzzbsCode = constructScope == "SCOPE_VALUE_1"
                ? "QYZZBS_CODE_1"
                : constructScope == "SCOPE_VALUE_2" ? "QYZZBS_CODE_2" : "QYZZBS_CODE_3";



            if (primaryList != null)
            {
                var n = 1;
                foreach (var item in primaryList)
                {
                    j = 1;
                    row = new Row();

                    //标记当前行的编号，给无条目编号的合并单元格使用
                    var cr = currentRowIndex;

                    //计算新旧版本报价单信息
                    var rowSpanOldCount = 0;
                    var rowSpanContent = 0;
                    var rowSpanNewcount = 0;

                    // As in the other method, this holds for every item and the three spans follow
                    // the same rules.
                    if (n <= primaryList.Count)
                    {
                        if (primaryList.Any(x => x.TitleNum == ""))
                        {
                            rowSpanOldCount = -1;
                        }
                        else
                        {
                            rowSpanOldCount = primaryList.Count(x => x.TitleNum == item.TitleNum) + 1;
                        }

                        if (primaryList.Any(x => x.Content == ""))
                        {
                            rowSpanContent = -1;
                        }
                        else
                        {
                            rowSpanContent = primaryList.Count(x => x.Content == item.Content) + 1;
                        }

                        if (primaryList.Any(x => x.PSFF == ""))
                        {
                            rowSpanNewcount = -1;
                        }
                        else
                        {
                            rowSpanNewcount = primaryList.Count(x => x.PSFF == item.PSFF) + 1;
                        }

                    }

                    //编码+名称+组价方式+组价内容+备注+条目来源

                    var rowDataList1 = new Dictionary<string, string>()
                    {
                        {"TitleNum",item.TitleNum },
                        {"Content",item.Content},
                        { "PSFF",item.PSFF},
                        { "PSYS",item.PSYS},
                        { "PSBZ",item.PSBZ },
                        { "FileNodeNew",item.FileNodeNew }


                    };
                    foreach (var rowDatum in rowDataList1)
                    {
                        cell = new Cell();
                        cell.RowIndex = cr;
                        cell.ColIndex = j;
                        // For this field code PSBZ is a format string: {0} gets 允许 when the
                        // setting equals CONSTRUCTION_SCOPE_ANDUKONG, {1} gets 允许 when it equals
                        // CONSTRUCTION_SCOPE_YUANXIANWUDIAN, each otherwise 禁止.
                        if (rowDatum.Key == "PSBZ" && item.FieldCode == "bfc_200803")
                        {
                            var cValue = prjinfo.ProjectInfoList.FirstOrDefault(x => x.Cid == sfjsxmfzrtygfCode);
                            string fifirmatIt = string.Format(item.PSBZ, cValue.Value == DataConstants.CONSTRUCTION_SCOPE_ANDUKONG ? "允许" : "禁止", cValue.Value == DataConstants.CONSTRUCTION_SCOPE_YUANXIANWUDIAN ? "允许" : "禁止");
                            cell.OriginalValue = fifirmatIt;
                        }
                        else if (rowDatum.Key == "PSBZ" && item.FieldCode == "ZBFXB_GSGXNLGC_GC")
                        {
                            // Three placeholders here: {0}, {1} and {2} get 允许 for
                            // WEIXING_TYPE_GUIDAO, WEIXING_TYPE_NORMAL and WEIXING_TYPE_BOTH
                            // respectively, else 禁止. Example: a NORMAL setting yields 禁止, 允许, 禁止.
                            var cValue = prjinfo.ProjectInfoList.FirstOrDefault(x => x.Cid == qyzzbsCode);
                            string fifirmatIt = string.Format(item.PSBZ, cValue.Value == DataConstants.WEIXING_TYPE_GUIDAO ? "允许" : "禁止", cValue.Value == DataConstants.WEIXING_TYPE_NORMAL ? "允许" : "禁止", cValue.Value == DataConstants.WEIXING_TYPE_BOTH ? "允许" : "禁止");
                            cell.OriginalValue = fifirmatIt;
                        }
                        else
                        {
                            // Other columns, and remarks of other field codes, show the item value
                            // unchanged.
                            cell.OriginalValue = rowDatum.Value;
                        }

                        cell.Style.Width = widthList[j - 1];
                        j++;



                        // Same span pairing and skipping as the other method: a column-wide empty
                        // value drops that column's cell from every data row.
                        switch (rowDatum.Key)
                        {
                            case "Content":
                                cell.RowSpan = rowSpanOldCount - 1;
                                if (cell.RowSpan == -2)
                                {
                                    continue;
                                }
                                break;
                            case "PSFF":
                                cell.RowSpan = rowSpanNewcount - 1;
                                if (cell.RowSpan == -2)
                                {
                                    continue;
                                }
                                break;
                            case "PSYS":
                                cell.RowSpan = rowSpanContent - 1;
                                if (cell.RowSpan == -2)
                                {
                                    continue;
                                }
                                break;
                        }



                        // Unlike the other method, the PSYS column is left-aligned along with the
                        // remarks; the rest stay centered.
                        cell.Style.HorizontalAlignment = rowDatum.Key == "PSYS" || rowDatum.Key == "PSBZ" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }


                    currentRowIndex++;
                    n++;

                    // Rows are appended in list order, which matches the RowIndex each one was
                    // given.
                    dataTable.Rows.Add(row);

                }
            }


            return dataTable;
        }

    }
}
