/*
 * Builds two table descriptions, each a WordDataTable of rows of styled cells keyed by a bookmark
 * name. GetBidderTBHFile turns a project table into a five-column table, keeping only fields whose
 * validation entry name matches one of the header texts. GetBidderCymdSituation builds a fixed
 * two-row, ten-column header with a merged 施工机械 group. It fills the body from table index 49, or
 * with three blank rows when that table has no rows. In both, each stored value passes through its
 * ValidateInfo: yes/no fields become 是/否, date-typed fields are reformatted, and Identity decides
 * horizontal alignment. Row and column indices are 1-based and record the position each cell
 * occupies.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Documents;

namespace FileVerification.WPF.Bid.ViewModel.Areas.PelterixZgys.VmBuss
{
    /// <summary>
    /// GCZCB投标函写入类
    /// </summary>
    public partial class WordEditVmBuss_PelterixZgys : WordeEditVmBussBase
    {
        /// <summary>
        /// 获取结构体
        /// </summary>
        /// <param name="tabSpecial"></param>
        /// <param name="mxObj"></param>
        /// <param name="validateInfos"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private WordDataTable GetBidderTBHFile(ProjectTable tabSpecial, TableValidate mxObj, IList<ValidateInfo> validateInfos)
        {
            // A missing project table yields null instead of a table, while mxObj is read
            // unconditionally below and so must be supplied.
            if (tabSpecial == null)
            {
                return null;
            }
            WordDataTable wordDataTable = new WordDataTable();
            // The bookmark defaults to the table name and is overridden by the validation's
            // WordMark whenever that is non-empty.
            wordDataTable.MarkName = tabSpecial.Name;
            if (!string.IsNullOrEmpty(mxObj.WordMark))
            {
                wordDataTable.MarkName = mxObj.WordMark;
            }
            // num is the 1-based row index of the header row; when IsUpdateTableTitle is "是" the
            // header moves to row 2, so the first data row becomes 3 instead of 2.
            int num = 1;
            if (mxObj.IsUpdateTableTitle == "是")
            {
                num = 2;
            }
            wordDataTable.TableName = tabSpecial.Name;
            // row and item are reused: row first holds the header and is later replaced by a fresh
            // Row for each data row.
            Row row = new Row();
            Cell item = new Cell();
            int num2 = 1;
            // Keys and values hold the same header texts; the keys become the header captions and
            // the values act as the whitelist that decides which fields get a data cell.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("除外施工内容或服务", "除外施工内容或服务");
            dictionary.Add("主要责任人或负责人", "主要责任人或负责人");
            dictionary.Add("项目经理联系方式", "项目经理联系方式");
            dictionary.Add("产品制造商", "产品制造商");
            dictionary.Add("主要生产厂家", "主要生产厂家");
            // One width per header, consumed in the order the dictionary is enumerated; adding a
            // header without adding a width here makes array[num3++] run past the end.
            float[] array = new float[5]
            {
                100f,
                400f,
                300f,
                200f,
                200f
            };
            int num3 = 0;
            // Builds the single header row; num2 finishes one past the last column, so after five
            // headers it is 6 and CellCount becomes 5.
            foreach (KeyValuePair<string, string> item2 in dictionary)
            {
                item = new Cell();
                item.RowIndex = num;
                item.ColIndex = num2;
                item.OriginalValue = item2.Key;
                item.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                item.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                item.Style.Width = array[num3++];
                row.Cells.Add(item);
                num2++;
            }
            wordDataTable.CellCount = num2 - 1;
            wordDataTable.Rows.Add(row);
            // Data rows are numbered from the row right after the header.
            num++;
            if (tabSpecial.TabRows != null && tabSpecial.TabRows.Count > 0)
            {
                // Each project row yields one output row even when none of its fields match, in
                // which case the row is added with no cells.
                foreach (ProjectSpecializedRowInfo tabRow in tabSpecial.TabRows)
                {
                    num2 = 1;
                    row = new Row();
                    foreach (KeyValuePair<string, ProjectSpecializedInfo> tabRow2 in tabRow.TabRows)
                    {
                        ProjectSpecializedInfo cellInfo = tabRow2.Value;
                        // Links the stored field to its validation definition by tag; fields
                        // without a definition are skipped and do not consume a column.
                        ValidateInfo val = validateInfos.FirstOrDefault((ValidateInfo x) => x.Tag == cellInfo.Key);                        
                        if (val != null)
                        {
                            // Columns are assigned in the order matching fields appear in the row,
                            // not by which header they match; if a row holds only 产品制造商 and 主要生产厂家
                            // fields, they land in columns 1 and 2.
                            if (dictionary.ContainsValue(val.Name))
                            {
                                item = new Cell();
                                item.RowIndex = num;
                                item.ColIndex = num2;
                                item.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                // For yes/no fields, "是" or "必填" map to 是, while any other text
                                // and null map to 否, and the cell is always centered.
                                if (val.TypeInword == "是/否")
                                {
                                    if (cellInfo.Value != null)
                                    {
                                        if (cellInfo.Value.ToLower() == "是" || cellInfo.Value == "必填")
                                        {
                                            item.OriginalValue = YesOrNo.是.ToString();
                                        }
                                        else
                                        {
                                            item.OriginalValue = YesOrNo.否.ToString();
                                        }
                                    }
                                    else
                                    {
                                        item.OriginalValue = YesOrNo.否.ToString();
                                    }
                                    item.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                else
                                {
                                    DateTime result;
                                    // Date, datetime and yearmonth types are re-rendered as
                                    // year/month/day, year/month/day with hours and minutes, or
                                    // year.month; if the type differs, the value is empty, or
                                    // parsing fails, the raw text is kept.
                                    if (val.Type.ToLower() == "date" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out result))
                                    {
                                        item.OriginalValue = result.ToString("yyyy年MM月dd日");
                                    }
                                    else if (val.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out result))
                                    {
                                        item.OriginalValue = result.ToString("yyyy年MM月dd日HH时mm分");
                                    }
                                    else if (val.Type.ToLower() == "yearmonth" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out result))
                                    {
                                        item.OriginalValue = result.ToString("yyyy.MM");
                                    }
                                    else
                                    {
                                        item.OriginalValue = cellInfo.Value;
                                    }
                                    // Identity "是" centers the cell; every other value, including
                                    // null, justifies it.
                                    if (val.Identity == "是")
                                    {
                                        item.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    }
                                    else
                                    {
                                        item.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalJustify;
                                    }
                                    item.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                }
                                row.Cells.Add(item);
                                num2++;
                            }
                        }
                    }
                    wordDataTable.Rows.Add(row);
                    num++;
                }
            }
            // The result holds the header plus one row per project row; with IsUpdateTableTitle
            // "是" and two project rows, the rows carry indices 2, 3 and 4.
            return wordDataTable;
        }

        /// <summary>
        /// 获取主体材料及施工机械投入情况表
        /// </summary>
        /// <param name="prjFile"></param>
        /// <param name="inputTableList"></param>
        /// <param name="bidFile"></param>
        /// <param name="markName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordDataTable GetBidderCymdSituation(
            BidderFileInfo prjFile,
            List<ProjectTable> inputTableList,
            BidderFileInfo bidFile,
            string markName)
        {
            // The bookmark name also serves as the table name, and CellCount is fixed at 10 to
            // match the ten leaf columns built below.
            string bookmarkName = markName;
            WordDataTable tableValidateByTableSpecial = new WordDataTable();
            tableValidateByTableSpecial.MarkName = bookmarkName;
            tableValidateByTableSpecial.TableName = bookmarkName;
            tableValidateByTableSpecial.CellCount = 10;

  
            //表头两行
            Row row = new Row();
            // Both header rows are added to the table first and filled below through the row and
            // row2 variables.
            tableValidateByTableSpecial.Rows.Add(row);

            Row row2 = new Row();
            tableValidateByTableSpecial.Rows.Add(row2);
          
            Cell cell = new Cell();
            // cellInfoList collects the ten leaf header cells in column order; the blank-row
            // fallback copies their ColIndex and ColSpan so placeholder rows line up with the
            // header.
            List<Cell> cellInfoList = new List<Cell>();          
            // num5 is the running 1-based column counter shared by both header rows.
            int num5 = 1;        
           cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = num5++;
            cell.OriginalValue = "主体材料名称";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 200f;
            row.Cells.Add(cell);
            cellInfoList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = num5++;
            cell.OriginalValue = "材料生产商";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 150f;
            row.Cells.Add(cell);
            cellInfoList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = num5++;
            cell.OriginalValue = "生产厂";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 150f;
            row.Cells.Add(cell);
            cellInfoList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = num5++;
            cell.OriginalValue = "施工技术及方案";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 200f;
            row.Cells.Add(cell);
            cellInfoList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = num5++;
            cell.OriginalValue = "负责人";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 140f;
            row.Cells.Add(cell);
            cellInfoList.Add(cell);


            // The 施工机械 group header sits at column 6 and spans 4 columns; num5 is not advanced, so
            // the four sub-headers in row 2 take columns 6 through 9. It stays out of cellInfoList
            // because it has no leaf column of its own.
            cell = new Cell();
            cell.RowIndex = 1;
            cell.ColIndex = num5;
            cell.ColSpan = 4;
            cell.OriginalValue = "施工机械";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 140f;
            row.Cells.Add(cell);


            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = num5++;
            cell.OriginalValue = "设备名称";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100f;
            row2.Cells.Add(cell);
            cellInfoList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = num5++;
            cell.OriginalValue = "功率";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100f;
            row2.Cells.Add(cell);
            cellInfoList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = num5++;
            cell.OriginalValue = "生产厂商";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 150f;
            row2.Cells.Add(cell);
            cellInfoList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = num5++;
            cell.OriginalValue = "负责人";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100f;
            row2.Cells.Add(cell);
            cellInfoList.Add(cell);

            // This header goes into row 1 but takes column 10, after the four sub-columns, so row
            // 1 ends up with cells at columns 1 to 5, 6 (spanning four) and 10.
            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = num5++;
            cell.OriginalValue = "投入本标段金额";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 120f;
            row.Cells.Add(cell);
            cellInfoList.Add(cell);

                  
            // Without table index 48, or when its rows are null, only the two header rows are
            // returned and no body rows are produced.
            ProjectTable tabSpecial = inputTableList.FirstOrDefault((ProjectTable x) => x.TableIndex == 48);
            if (tabSpecial == null || tabSpecial.TabRows == null)
            {
                return tableValidateByTableSpecial;
            }
            
            // Body rows come from table index 49 and are numbered from 3, directly under the two
            // header rows.
            ProjectTable tabSpeicalCymd = inputTableList.FirstOrDefault((ProjectTable x) => x.TableIndex == 49);
            int num = 1;
            int num2 = 3;
            if (tabSpeicalCymd != null && tabSpeicalCymd.TabRows != null && tabSpeicalCymd.TabRows.Count > 0)
            {
                foreach (ProjectSpecializedRowInfo tabRow in tabSpeicalCymd.TabRows)
                {
                    num = 1;
                    row = new Row();
                    foreach (KeyValuePair<string, ProjectSpecializedInfo> tabRow2 in tabRow.TabRows)
                    {
                        ProjectSpecializedInfo cellInfo = tabRow2.Value;
                        // Definitions are looked up in prjFile.ValidateList by tag; fields without
                        // one, or whose IsShowInWordTable is "否", are skipped and do not consume a
                        // column.
                        ValidateInfo val = prjFile.ValidateList.FirstOrDefault((ValidateInfo x) => x.Tag == cellInfo.Key);
                        if (val != null)
                        {
                            if (val.IsShowInWordTable == "否")
                            {
                                continue;
                            }
                            cell = new Cell();
                            cell.RowIndex = num2;
                            cell.ColIndex = num;
                            // The value mapping matches GetBidderTBHFile, except that here yes/no
                            // cells also take their alignment from Identity instead of being
                            // forced to center.
                            if (val.TypeInword == "是/否")
                            {
                                if (cellInfo.Value != null)
                                {
                                    if (cellInfo.Value.ToLower() == "是" || cellInfo.Value == "必填")
                                    {
                                        cell.OriginalValue = YesOrNo.是.ToString();
                                    }
                                    else
                                    {
                                        cell.OriginalValue = YesOrNo.否.ToString();
                                    }
                                }
                                else
                                {
                                    cell.OriginalValue = YesOrNo.否.ToString();
                                }
                            }
                            else
                            {
                                DateTime result;
                                if (val.Type.ToLower() == "date" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out result))
                                {
                                    cell.OriginalValue = result.ToString("yyyy年MM月dd日");
                                }
                                else if (val.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out result))
                                {
                                    cell.OriginalValue = result.ToString("yyyy年MM月dd日HH时mm分");
                                }
                                else if (val.Type.ToLower() == "yearmonth" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out result))
                                {
                                    cell.OriginalValue = result.ToString("yyyy.MM");
                                }
                                else
                                {
                                    cell.OriginalValue = cellInfo.Value;
                                }
                            }
                            if (val.Identity == "是")
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalJustify;
                            }
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cell);
                            num++;
                        }
                    }
                    // Every row of table 49 becomes one body row, numbered 3, 4 and so on in
                    // order, even when all of its fields were skipped.
                    tableValidateByTableSpecial.Rows.Add(row);
                    num2++;
                }
            }
            else
            {
                // When table 49 is missing or has no rows, three empty rows numbered 3, 4 and 5
                // are emitted, each with one justified cell per leaf header column.
                for (int j = 0; j < 3; j++)
                {
                    row = new Row();
                    foreach (Cell cell2 in cellInfoList)
                    {
                        cell = new Cell();
                        cell.RowIndex = num2;
                        cell.ColIndex = cell2.ColIndex;
                        cell.ColSpan = cell2.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalJustify;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                       
                        row.Cells.Add(cell);
                    }
                    tableValidateByTableSpecial.Rows.Add(row);
                    num2++;
                }
            }

            // The returned table always contains the two header rows, with body rows added only
            // when table 48 and its rows are present.
            return tableValidateByTableSpecial;
        }
    }
}
