/*
 * Builds two Word table models (rows of cells carrying row and column positions, spans, alignment
 * and text) from project tables, the validation rules in prjFileInfo.ValidateList and the
 * name/value pairs in bidInfoList. GetSupervisingEngineerTable can start with label/value pairs
 * drawn from validation rules, two pairs per row. It then adds, for each matching input table, a
 * title row, a header row, and either data rows or three blank rows. GetBidderPriceDetailTable
 * groups rows under the codes A, B and C, each followed by a subtotal row, then adds an F section,
 * its subtotal, a project-info line and a grand total. Each method keeps its own running colIndex
 * and rowIndex and shares no fields with the other.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using System.Windows;
using System.Windows.Controls;
using FileVerification.Business;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase;
using System.Windows.Shapes;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace FileVerification.WPF.Bid.ViewModel.Areas.FjJl.VmBuss
{
    public partial class WordEditVmBuss_FjJl : WordeEditVmBussBase
    {
        /// <summary>
        /// 监理工程师表格
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="inputTableList"></param>
        /// <param name="bidInfoList"></param>
        /// <param name="markName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordDataTable GetSupervisingEngineerTable(BidderFileInfo prjFileInfo, List<ProjectTable> inputTableList, ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList, string markName, bool isDB = false)
        {
            // The same mark text is used as both MarkName and TableName of the result.
            string markName_ = markName;
            // The prefix changes with isDB. It is used in three places: to select input tables by
            // name, to detect the staff table by exact name, and inside the staff-count sentence.
            string bidderName = (isDB ? "监理工程师" : "投标人");
            WordDataTable wordDataTable = new WordDataTable();
            // CellCount is fixed at 6 whatever the number of columns that are actually emitted.
            wordDataTable.CellCount = 6;
            wordDataTable.MarkName = markName_;
            wordDataTable.TableName = markName_;
            // row and cell are reused placeholders that are reassigned before each use. Every
            // Rows.Add below is followed by rowIndex++, so rowIndex always equals the number of
            // rows added so far plus one.
            Row row = new Row();
            Cell cell = new Cell();
            int colIndex = 1;
            int rowIndex = 1;

            // Only in isDB mode is a leading block built from the validation entries whose
            // ShowInTableFileName equals the SupervisingEngineerTbl document name.
            if (isDB)
            {
                //企业情况
                var valList = prjFileInfo.ValidateList.Where(c => c.ShowInTableFileName == DocumentNameType.Bid_WriteBidTable_SupervisingEngineerTbl.ToString());

                //姓名学历等数据
                int count = 0;
                // count pairs the entries two to a row. With 5 entries, rows hold entries 1–2 and
                // 3–4, and entry 5 is added alone by the check after the loop.
                foreach (var val in valList)
                {
                    count++;
                    // The first entry of each pair starts a fresh row and resets the column to 1.
                    if (count == 1)
                    {
                        row = new Row();
                        colIndex = 1;
                    }
                    // Each entry yields two cells: i == 0 is the label and i == 1 is the value.
                    for (int i = 0; i <= 1; i++)
                    {
                        cell = new Cell();
                        cell.ColIndex = colIndex;
                        cell.RowIndex = rowIndex;

                        // The label cell gets ColSpan 0, because i is 0 here. Its text is
                        // NameInWordTable.
                        if (i == 0)
                        {
                            cell.ColSpan = i;
                            cell.OriginalValue = val.NameInWordTable;
                            colIndex++;
                        }
                        else
                        {
                            cell.ColSpan = 1;
                            // The value is the first bidInfoList item whose Name equals the
                            // entry's BindingTextBoxTag, or null when there is none.
                            cell.OriginalValue = bidInfoList.FirstOrDefault(c => c.Name == val.BindingTextBoxTag)?.Value;
                            // Type is compared in lower case. "time" formats as yyyy年MM月dd日,
                            // "time1" as yyyy年MM月 and "time2" as yyyy. A value that
                            // DateTime.TryParse rejects is left as it was.
                            if (val.Type.ToLower() == "time" && !string.IsNullOrEmpty(cell.OriginalValue))
                            {
                                if (DateTime.TryParse(cell.OriginalValue, out DateTime tempDate))
                                {
                                    cell.OriginalValue = tempDate.ToString("yyyy年MM月dd日");
                                }
                            }
                            else if (val.Type.ToLower() == "time1" && !string.IsNullOrEmpty(cell.OriginalValue))
                            {
                                if (DateTime.TryParse(cell.OriginalValue, out DateTime tempDate))
                                {
                                    cell.OriginalValue = tempDate.ToString("yyyy年MM月");
                                }
                            }
                            else if (val.Type.ToLower() == "time2" && !string.IsNullOrEmpty(cell.OriginalValue))
                            {
                                if (DateTime.TryParse(cell.OriginalValue, out DateTime tempDate))
                                {
                                    cell.OriginalValue = tempDate.ToString("yyyy");
                                }
                            }
                            // Positions trace as follows. The label goes at 1 and colIndex becomes
                            // 2. The value goes at 2 and colIndex becomes 4. The second pair's
                            // label goes at 4 and its value at 5, leaving colIndex at 7.
                            colIndex = colIndex + 2;
                        }
                        // Both the label and the value of a 企业名称 entry are centred; all other
                        // entries are left-aligned.
                        if (val.Identity == "企业名称")
                        {
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else
                        {
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        }
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    // A completed pair closes the row, and count goes back to 0 so the next entry
                    // opens a new row.
                    if (count == 2)
                    {
                        wordDataTable.Rows.Add(row);
                        rowIndex++;
                        count = 0;
                    }
                }
                // An odd number of entries leaves a half-filled row, which is appended here.
                if (count == 1)
                {
                    wordDataTable.Rows.Add(row);
                    rowIndex++;
                }
            }

            //表格
            foreach (var item in inputTableList.Where(c => C1.CharInclude(c.Name, bidderName + "本标段主要" + bidderName + "情况及其他需要说明的情况")))
            {
                //监理组织体系标题
                row = new Row();
                // The title row has one bold, 12-point, centred cell with ColSpan 5 that holds the
                // table's name.
                cell = new Cell();
                colIndex = 1;
                cell.ColIndex = colIndex;
                cell.ColSpan = 5;
                cell.RowIndex = rowIndex;
                cell.OriginalValue = item.Name;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.FontSize = 12;
                cell.Style.IsBlod = true;
                row.Cells.Add(cell);
                wordDataTable.Rows.Add(row);
                rowIndex++;

                // Only the table with this exact name gets an extra row stating the staff count.
                // The count is the value of the bidInfoList item named "GS", or "0" when that item
                // is missing or empty.
                if (item.Name == bidderName + "本标段拟配备监理员用表")
                {
                    row = new Row();
                    cell = new Cell();
                    colIndex = 1;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 5;
                    cell.RowIndex = rowIndex;
                    var gs = bidInfoList.FirstOrDefault(c => c.Name == "GS")?.Value;
                    if (string.IsNullOrEmpty(gs))
                    {
                        gs = "0";
                    }
                    cell.OriginalValue = "监理员人数合计：" + bidderName + "本标段拟安排" + gs + "名监理员；";
                    row.Cells.Add(cell);
                    wordDataTable.Rows.Add(row);
                    rowIndex++;
                }

                //监理组织体系列名
                row = new Row();
                // celllist keeps the header cells so that the blank-row branch can copy their
                // positions and spans.
                List<Cell> celllist = new List<Cell>();
                foreach (var column in item.TabColumns)
                {
                    // A column is shown only if some validation rule's IdentityList contains the
                    // column's Value. Columns with no such rule are dropped without any
                    // placeholder.
                    var info = prjFileInfo.ValidateList.FirstOrDefault(c => c.IdentityList.Contains(column.Value));
                    if (info != null)
                    {
                        // Columns whose rule identity is 企业名称 appear only in the table named
                        // 监理组织体系表. Every other table skips them.
                        if (item.Name == "监理组织体系表" || info.Identity != "企业名称")
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = colIndex;
                            cell.OriginalValue = column.Name;
                            // ColSpan is taken from the rule's text through Helper.ToInt only when
                            // that text is non-empty. Otherwise the Cell keeps its default span.
                            if (!string.IsNullOrEmpty(info.ColSpan))
                            {
                                cell.ColSpan = Helper.ToInt(info.ColSpan);
                            }
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cell);
                            // The next column is ColIndex + ColSpan + 1. For example, a cell at 1
                            // with ColSpan 2 puts the next cell at 4.
                            colIndex = colIndex + cell.ColSpan + 1;
                            celllist.Add(cell);
                        }
                    }
                }
                // The header row is appended even when every column was filtered out.
                wordDataTable.Rows.Add(row);
                rowIndex++;


                //监理组织体系数据行
                if (item.TabRows != null && item.TabRows.Count > 0)
                {
                    // Each data row is a collection of key/value pairs, and the cell text is
                    // column.Value.Value.
                    foreach (var rowItem in item.TabRows)
                    {
                        // Every data row starts again at column 1.
                        colIndex = 1;
                        row = new Row();
                        foreach (var column in rowItem.TabRows)
                        {
                            var cellInfo = column.Value;
                            // The rule for a data cell is found by whether its IdentityList
                            // contains the cell's own value. The header used the column's Value
                            // instead.
                            var info = prjFileInfo.ValidateList.FirstOrDefault(c => c.IdentityList.Contains(cellInfo.Value));
                            if (info != null)
                            {
                                if (item.Name == "监理组织体系表" || info.Identity != "企业名称")
                                {
                                    cell = new Cell();
                                    cell.RowIndex = rowIndex;
                                    cell.ColIndex = colIndex;
                                    cell.OriginalValue = cellInfo.Value;

                                    // This applies the same date formats as the leading block. The
                                    // three checks are independent ifs, but only one Type string
                                    // can match, so at most one of them reformats the value.
                                    if (info.Type.ToLower() == "time" && !string.IsNullOrEmpty(cellInfo.Value))
                                    {
                                        if (DateTime.TryParse(cellInfo.Value, out DateTime tempDate))
                                        {
                                            cell.OriginalValue = tempDate.ToString("yyyy年MM月dd日");
                                        }
                                    }
                                    if (info.Type.ToLower() == "time1" && !string.IsNullOrEmpty(cellInfo.Value))
                                    {
                                        if (DateTime.TryParse(cellInfo.Value, out DateTime tempDate))
                                        {
                                            cell.OriginalValue = tempDate.ToString("yyyy年MM月");
                                        }
                                    }
                                    if (info.Type.ToLower() == "time2" && !string.IsNullOrEmpty(cellInfo.Value))
                                    {
                                        if (DateTime.TryParse(cellInfo.Value, out DateTime tempDate))
                                        {
                                            cell.OriginalValue = tempDate.ToString("yyyy");
                                        }
                                    }

                                    // Span, alignment and column advance follow the same rules as
                                    // the header, which keeps data cells under their headers.
                                    if (!string.IsNullOrEmpty(info.ColSpan))
                                    {
                                        cell.ColSpan = Helper.ToInt(info.ColSpan);
                                    }
                                    if (info.Identity == "企业名称")
                                    {
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    }
                                    else
                                    {
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    }
                                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    row.Cells.Add(cell);
                                    colIndex = colIndex + cell.ColSpan + 1;
                                }
                            }
                        }
                        wordDataTable.Rows.Add(row);
                        rowIndex++;
                    }
                }
                else
                {
                    //空白行
                    for (int i = 0; i < 3; i++)
                    {
                        // When the table has no rows, three empty left-aligned rows are added.
                        // They copy each header cell's ColIndex and ColSpan so the empty cells
                        // line up with the header.
                        var rowTemp = new Row();
                        foreach (var cellTmp in celllist)
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = cellTmp.ColIndex;
                            cell.ColSpan = cellTmp.ColSpan;
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            rowTemp.Cells.Add(cell);
                        }
                        wordDataTable.Rows.Add(rowTemp);
                        rowIndex++;
                    }
                }
            }

            // A table can come back with no rows at all, when isDB is false and no input table
            // matches.
            return wordDataTable;

        }

        /// <summary>
        /// 获取投标人书写的表格信息详细表，标记为[A:WriteBid_BidBookTable]
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="inputTableList"></param>
        /// <param name="bidInfoList"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordDataTable GetBidderPriceDetailTable(BidderFileInfo prjFileInfo, IList<ProjectTable> inputTableList, ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList)
        {
            //获取对应表格数据
            ProjectTable currentProjTable = inputTableList.FirstOrDefault(c => c.FileName == DocumentNameType.Bid_WriteBidTable_BidBookTbl.ToString());
            // The mark name, table name and child title are fixed here and do not depend on the
            // arguments.
            WordDataTable wordDataTable = new WordDataTable();
            wordDataTable.MarkName = "WriteBid_BidBookTable";
            wordDataTable.TableName = "WriteBid_BidBookTable";
            wordDataTable.TableChildTitle = "从业人员情况";
            wordDataTable.CellCount = 6;

            // If no input table has the BidBookTbl file name, only these fixed properties are
            // returned and the table has no rows.
            if (currentProjTable != null)
            {
                Row row = new Row();
                Cell cell = new Cell();
                int colIndex = 1;
                int rowIndex = 1;
                //列名
                if (currentProjTable != null && currentProjTable.TabColumns != null)
                {
                    // The header row has one cell per column at consecutive positions. Every
                    // column is included, whereas data cells below are filtered by their rules.
                    foreach (var colItem in currentProjTable.TabColumns)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;
                        cell.OriginalValue = colItem.Name;
                        row.Cells.Add(cell);
                        colIndex++;
                    }
                    wordDataTable.Rows.Add(row);
                    rowIndex++;
                }

                //行下标
                List<string> rowIndexList = new List<string>();
                // The section codes are fixed, and their order here sets the order of the sections
                // in the table.
                rowIndexList.Add("A");
                rowIndexList.Add("B");
                rowIndexList.Add("C");

                //用于保存小计的值
                decimal subTotalAll = 0;
                decimal sub = 0;
                int index = 1;
                //按EBid行下标顺序组合表格数据
                foreach (var rowIndexItem in rowIndexList)
                {
                    sub = 0;
                    if (currentProjTable != null && currentProjTable.TabRows != null && currentProjTable.TabRows.Count > 0)
                    {
                        List<ProjectSpecializedRowInfo> tabRowList = new List<ProjectSpecializedRowInfo>();
                        foreach (var itemRow in currentProjTable.TabRows)
                        {
                            // A row belongs to the section if any of its cells has the section
                            // code as its value. FirstOrDefault returns a default pair when
                            // nothing matches, and the null-conditional Value?.Value covers that
                            // case.
                            var rows = itemRow.TabRows.FirstOrDefault(c => c.Value.Value == rowIndexItem);
                            if (rows.Value?.Value == rowIndexItem)
                            {
                                tabRowList.Add(itemRow);
                            }
                        }
                        colIndex = 1;
                        row = new Row();
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;
                        // The number cell and the code cell span every matched row of the section.
                        // If no rows match, this row is never appended, because only the data loop
                        // adds it, so the section shows only its subtotal.
                        cell.OriginalValue = Helper.ToChinese(index);
                        cell.RowSpan = tabRowList.Count();
                        row.Cells.Add(cell);
                        colIndex++;


                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;
                        cell.OriginalValue = rowIndexItem;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        cell.RowSpan = tabRowList.Count();
                        row.Cells.Add(cell);
                        colIndex++;

                        // isNew is false for the first data row, so that row continues the one
                        // already holding the two spanning cells. Each later data row starts a new
                        // Row.
                        bool isNew = false;
                        //数据行
                        foreach (var itemRow in tabRowList)
                        {
                            //如果是后续的，需要换行
                            if (isNew)
                            {
                                row = new Row();
                            }
                            // Data cells start at column 3, to the right of the two spanning
                            // cells.
                            colIndex = 3;
                            foreach (var itemCell in itemRow.TabRows)
                            {
                                //单元格的信息
                                var cellInfo = itemCell.Value;
                                //对应校验规则
                                var info = prjFileInfo.ValidateList.FirstOrDefault(c => c.IdentityList.Contains(cellInfo.Value));
                                // A cell is kept only if it has a rule, the rule's
                                // IsShowInWordTable is not the string "true", and the cell is not
                                // one of the two 投标文件方 names.
                                if (info != null && info.IsShowInWordTable != "true" && cellInfo.Name != "投标文件方单位" && cellInfo.Name != "投标文件方")
                                {
                                    // Each 数量 value is converted with Helper.ToDecimal and added
                                    // to both the section sum and the A–C sum.
                                    if (cellInfo.Name == "数量")
                                    {
                                        var temp = Helper.ToDecimal(cellInfo.Value);
                                        subTotalAll = subTotalAll + temp;
                                        sub = sub + temp;
                                    }
                                    cell = new Cell();
                                    cell.RowIndex = rowIndex;
                                    cell.ColIndex = colIndex;
                                    cell.OriginalValue = cellInfo.Value;
                                    row.Cells.Add(cell);
                                    colIndex++;
                                }
                            }
                            wordDataTable.Rows.Add(row);
                            rowIndex++;
                            isNew = true;
                        }
                        // The subtotal label spans 2 and starts at column 3. The value therefore
                        // goes at 3 + 1 + 2 = 6.
                        colIndex = 3;
                        row = new Row();
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;
                        cell.ColSpan = 2;
                        cell.OriginalValue = "小计";
                        row.Cells.Add(cell);
                        colIndex = colIndex + 1 + cell.ColSpan;

                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;
                        cell.OriginalValue = sub.ToString();
                        row.Cells.Add(cell);
                        colIndex = colIndex + 1 + cell.ColSpan;

                        rowIndex++;
                        wordDataTable.Rows.Add(row);
                        // index advances once per processed section. Sections are processed only
                        // when the table has rows.
                        index++;
                    }
                }

                decimal subTotal = 0;

                //投标文件方法，固定行下标为F
                var itemInfo = inputTableList.FirstOrDefault(c => c.FileName == DocumentNameType.Bid_WriteBidTable_BidBookTbl.ToString());
                bool isNewLine = false;
                if (itemInfo != null && itemInfo.TabRows != null && itemInfo.TabRows.Count > 0)
                {
                    colIndex = 1;
                    row = new Row();
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.OriginalValue = "二";
                    // The hardcoded 二 and F cells span every row of the table.
                    cell.RowSpan = itemInfo.TabRows.Count;
                    row.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.OriginalValue = "F";
                    cell.RowSpan = itemInfo.TabRows.Count;
                    row.Cells.Add(cell);
                    colIndex++;
                    foreach (var itemRow in itemInfo.TabRows)
                    {
                        if (isNewLine)
                        {
                            row = new Row();
                        }
                        colIndex = 3;
                        foreach (var itemCell in itemRow.TabRows)
                        {
                            //单元格的信息
                            var cellInfo = itemCell.Value;
                            //对应校验规则
                            var info = prjFileInfo.ValidateList.FirstOrDefault(c => c.IdentityList.Contains(cellInfo.Value));
                            // Unlike A to C, this section does not exclude the 投标文件方 names. Its 数量
                            // values go only into subTotal.
                            if (info != null && info.IsShowInWordTable != "true")
                            {
                                if (cellInfo.Name == "数量")
                                {
                                    var temp = Helper.ToDecimal(cellInfo.Value);
                                    subTotal = subTotal + temp;
                                }
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.ColIndex = colIndex;
                                cell.OriginalValue = cellInfo.Value;
                                row.Cells.Add(cell);
                                colIndex++;
                            }
                        }
                        wordDataTable.Rows.Add(row);
                        rowIndex++;
                        isNewLine = true;
                    }
                }
                else
                {
                    //表格数据为空时，手动添加行
                    colIndex = 1;
                    row = new Row();
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.OriginalValue = "二";
                    cell.RowSpan = 1;
                    row.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.OriginalValue = "F";
                    cell.RowSpan = 1;
                    row.Cells.Add(cell);
                    colIndex++;

                    //添加对应空白格
                    if (itemInfo != null && itemInfo.TabColumns != null)
                    {
                        colIndex = 3;
                        foreach (var itemColumn in itemInfo.TabColumns)
                        {
                            //单元格的信息
                            var info = prjFileInfo.ValidateList.FirstOrDefault(c => c.IdentityList.Contains(itemColumn.Value));
                            if (info != null && info.IsShowInWordTable != "true")
                            {
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.ColIndex = colIndex;
                                cell.OriginalValue = "";
                                row.Cells.Add(cell);
                                colIndex++;
                            }
                        }
                        wordDataTable.Rows.Add(row);
                    }
                    else
                    {
                        wordDataTable.Rows.Add(row);
                    }
                    rowIndex++;
                }

                // The F subtotal uses the same layout as the A–C subtotals: the label spans 2 from
                // column 3 and the value sits at column 6.
                colIndex = 3;
                row = new Row();
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.ColSpan = 2;
                cell.OriginalValue = "小计";
                row.Cells.Add(cell);
                colIndex = colIndex + 1 + cell.ColSpan;

                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = subTotal.ToString();
                row.Cells.Add(cell);
                colIndex = colIndex + 1 + cell.ColSpan;
                wordDataTable.Rows.Add(row);
                rowIndex++;

                colIndex = 1;
                row = new Row();
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                if (itemInfo != null)
                {
                    // The label spans two fewer than the column count. With 6 columns it spans 4,
                    // so the value cell lands at 1 + 1 + 4 = 6.
                    cell.ColSpan = itemInfo.TabColumns.Count - 2;
                }
                cell.OriginalValue = "本期开标会计算合计：";
                row.Cells.Add(cell);
                colIndex = colIndex + 1 + cell.ColSpan;

                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                // The value is taken from the project-info item named QTZSZGDS. It is shown as the
                // value, then 人, then the QTZSZGDSDW unit in brackets, with an empty unit when
                // that item is missing. The same value is also converted into valGF.
                var val1 = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.Name == "QTZSZGDS");
                decimal valGF = 0;
                // When QTZSZGDS is missing, this cell stays empty and valGF stays 0.
                if (val1 != null)
                {
                    var val2 = prjFileInfo.ProjectInfoList.FirstOrDefault(c => c.Name == "QTZSZGDSDW");
                    cell.OriginalValue = val1.Value + "人(" + (val2?.Value ?? "") + ")";
                    valGF = Helper.ToDecimal(val1.Value);
                }
                row.Cells.Add(cell);
                colIndex++;
                wordDataTable.Rows.Add(row);
                rowIndex++;

                colIndex = 1;
                row = new Row();
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                if (itemInfo != null)
                {
                    cell.ColSpan = itemInfo.TabColumns.Count - 2;
                }
                // The label uses the same span rule as the previous row, so both value cells fall
                // in the same column.
                cell.OriginalValue = "合计：";
                row.Cells.Add(cell);
                colIndex = colIndex + 1 + cell.ColSpan;

                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                // The grand total is the A–C quantities plus the F quantities plus valGF. For
                // example, A–C quantities of 3 and 2, an F quantity of 1 and QTZSZGDS of 4 give
                // 10.
                cell.OriginalValue = (subTotalAll + subTotal + valGF).ToString();
                row.Cells.Add(cell);
                colIndex++;
                wordDataTable.Rows.Add(row);
            }
            // The last row is not followed by rowIndex++, since nothing else is appended after it.
            return wordDataTable;
        }
    }
}
