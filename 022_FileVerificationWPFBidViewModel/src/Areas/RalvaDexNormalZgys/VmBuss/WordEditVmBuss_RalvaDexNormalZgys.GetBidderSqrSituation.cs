/*
 * Builds the Word table data for the bidder authorization section. It locates the front table
 * among the input project tables. For each front-table row it builds one parent table and four
 * child tables, and each child keeps the source rows whose bidder value matches that row. All of
 * these tables are then written into a single WordDataTable. A parent becomes rows of label/value
 * cell pairs taken from fixed groups of validation identities, and a child becomes a title row, a
 * header row and data rows filtered by the bidder file's validation list. RowIndex keeps counting
 * across every table, while the column counter restarts for each table and each row.
 */
using System.Collections.Generic;
using System.Linq;
using FileVerification.Model;
using FileVerification.Common;
using FileVerification.Common.Entities;
using System;
using System.Runtime.CompilerServices;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormalZgys.VmBuss
{
    /// <summary>
    /// 投标函业务类
    /// </summary>
    public partial class WordEditVmBuss_RalvaDexNormalZgys : WordeEditVmBussBase
    {
        #region 投标人授权你情况

        /// <summary>
        /// Returns a WordDataTable with only CellCount, MarkName and TableName set when the front
        /// table is not in inputTableList. bidInfoList is not read. The cell layout targets a
        /// 24-column grid in which full-width title cells start at column 1 and span 23.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordDataTable GetBidderSqrSituation(
            BidderFileInfo bidderFile,
            List<ProjectTable> inputTableList,
            ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList,
            string markName)
        {
            var data = new WordDataTable();
            data.CellCount = 24; //初始化表格列数 
            data.MarkName = markName;
            data.TableName = markName;
            var row = new Row();
            var cell = new Cell();

            // colcnt is the next 1-based column to fill and rowcnt the next 1-based row index.
            // rowcnt is never reset, so RowIndex values run on across all tables in the output.
            int colcnt = 1;
            int rowcnt = 1;

            // The front table is found by IdCode, and only the first match is used. Each child
            // source table below is looked up the same way.
            var vTable0 = inputTableList.FirstOrDefault(e => e.IdCode == "A3B6356D-B7A2-4249-B75A-B1D3FE6B4354"); //前附表
            List<ProjectTable> addTable = new List<ProjectTable>();

            //Id = "A3B6356D-B7A2-4249-B75A-B1D3FE6B4354" Name = "投标人授权书前附表"
            //Id = "0A37F7F0-AE29-443A-8086-4EBBC369BF0B" Name = "投标人情况"
            if (vTable0 == null)
            {
                return data;
            }
            // With no front-table rows there is no bidder to match against. The method therefore
            // queues one parent named after the bookmark and four children that have column
            // definitions but no rows.
            if (vTable0.TabRows == null || vTable0.TabRows.Count == 0)
            {
                // table0 gets no Pid, and that is what later routes it to the parent branch. Its
                // empty TabRows sends it to the no-data path there, which writes unchecked boxes
                // for 06FC52C8.
                var table0 = new ProjectTable();
                table0.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                table0.Id = vTable0.Id;
                table0.Bookmark = markName;
                table0.Name = markName; //此处表示整个表
                table0.TabColumns = vTable0.TabColumns;

                // Each child carries Pid set to the front table's Id so that the writer treats it
                // as a child. When its source table is not found, only Pid is set, and Name,
                // TabColumns and TabRows keep ProjectTable's defaults.
                var table1 = new ProjectTable();
                table1.Pid = vTable0.Id;
                var vTable = inputTableList.FirstOrDefault(e => e.IdCode == "0A37F7F0-AE29-443A-8086-4EBBC369BF0B");//投标人情况表
                if (vTable != null)
                {
                    table1.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    table1.TabColumns = vTable.TabColumns;
                    table1.Name = vTable.Name;
                }
                var table2 = new ProjectTable();
                table2.Pid = vTable0.Id;
                var vTable2 = inputTableList.FirstOrDefault(e => e.IdCode == "06C27BE8-38E8-4DD7-B1AF-CF3DE7F3FBCA");//控制价表
                if (vTable2 != null)
                {
                    table2.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    table2.TabColumns = vTable2.TabColumns;
                    table2.Name = vTable2.Name;
                }
                var table3 = new ProjectTable();
                table3.Pid = vTable0.Id;
                var vTable3 = inputTableList.FirstOrDefault(e => e.IdCode == "C3B03144-D3CA-4D84-9A90-6449C490E95F");//拦标价格式表
                if (vTable3 != null)
                {
                    table3.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    table3.TabColumns = vTable3.TabColumns;
                    table3.Name = vTable3.Name;
                }
                var table4 = new ProjectTable();
                table4.Pid = vTable0.Id;
                var vTable4 = inputTableList.FirstOrDefault(e => e.IdCode == "57415033-0213-4FD8-9086-2443F0FF8325");//资格审查时爱你项
                if (vTable4 != null)
                {
                    table4.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    table4.TabColumns = vTable4.TabColumns;
                    table4.Name = vTable4.Name;
                }

                // Order matters: each parent is followed directly by its own four children, and
                // addTable order is the output order.
                addTable.Add(table0);
                addTable.Add(table1);
                addTable.Add(table2);
                addTable.Add(table3);
                addTable.Add(table4);
            }
            else
            {
                // One group of five tables is produced per front-table row, so N rows give 5×N
                // entries. For example, two rows give parent, four children, parent, four
                // children.
                foreach (var row1 in vTable0.TabRows)
                {
                    var table0 = new ProjectTable();
                    table0.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    table0.Id = vTable0.Id;
                    table0.Bookmark = markName;
                    // The parent's name is the value of this row's D06844B6 entry. It is shown in
                    // the parent's title row only when flag is true.
                    table0.Name = row1.TabRows.FirstOrDefault(e => e.Key == "D06844B6-706E-4568-A564-42EFB162DC77").Value.Value;//投标人名称 “投标人授权书 “这个可否可做强制表头显示
                    table0.TabColumns = vTable0.TabColumns;
                    // The parent holds exactly this one row, so its TabRows.Count is 1 and it
                    // never counts toward flag.
                    table0.TabRows.Add(row1);

                    var table1 = new ProjectTable();
                    table1.Pid = vTable0.Id;
                    var vTable = inputTableList.FirstOrDefault(e => e.IdCode == "0A37F7F0-AE29-443A-8086-4EBBC369BF0B");//投标人情况表
                    if (vTable != null)
                    {
                        table1.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        table1.TabColumns = vTable.TabColumns;
                        table1.Name = vTable.Name;

                        if (vTable.TabRows != null && vTable.TabRows.Count > 0)
                        {
                            foreach (var rows in vTable.TabRows)
                            {
                                // A source row is kept when its 424CE3CC value equals the front
                                // row's D06844B6 value. The comparison is string ==, so the match
                                // is exact and case-sensitive. Every source row is scanned once
                                // per front-table row.
                                if (rows.TabRows.FirstOrDefault(e => e.Key == "424CE3CC-87FE-4D8A-B09F-2B38DF9902A6").Value.Value == row1.TabRows.FirstOrDefault(e => e.Key == "D06844B6-706E-4568-A564-42EFB162DC77").Value.Value)//投标人情况表“投标人”列与投标人授权书相匹配
                                {
                                    table1.TabRows.Add(rows);
                                }
                            }
                        }
                    }

                    var table2 = new ProjectTable();
                    table2.Pid = vTable0.Id;
                    var vTable2 = inputTableList.FirstOrDefault(e => e.IdCode == "06C27BE8-38E8-4DD7-B1AF-CF3DE7F3FBCA");//控制价表
                    if (vTable2 != null)
                    {
                        table2.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        table2.TabColumns = vTable2.TabColumns;
                        table2.Name = vTable2.Name;

                        if (vTable2.TabRows != null && vTable2.TabRows.Count > 0)
                        {
                            foreach (var rows in vTable2.TabRows)
                            {
                                // This child compares its 3AC01788 entry with the front row's
                                // BF9F194B entry. Each child uses its own pair of keys, so the
                                // front-row key differs between children.
                                if (rows.TabRows.FirstOrDefault(e => e.Key == "3AC01788-5E5B-41BF-AC27-8EFDE8F7230E").Value.Value == row1.TabRows.FirstOrDefault(e => e.Key == "BF9F194B-2AB2-48E7-8E1A-299FEA896A82").Value.Value)//控制价表“投标人”列与投标人授权书相匹配
                                {
                                    table2.TabRows.Add(rows);
                                }
                            }
                        }
                    }

                    var table3 = new ProjectTable();
                    table3.Pid = vTable0.Id;
                    var vTable3 = inputTableList.FirstOrDefault(e => e.IdCode == "C3B03144-D3CA-4D84-9A90-6449C490E95F");//拦标价格式表
                    if (vTable3 != null)
                    {
                        table3.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        table3.TabColumns = vTable3.TabColumns;
                        table3.Name = vTable3.Name;

                        if (vTable3.TabRows != null && vTable3.TabRows.Count > 0)
                        {
                            foreach (var rows in vTable3.TabRows)
                            {
                                // The match key here is 97701BBA in the source row against
                                // D06844B6 in the front row, the same front-row key as the first
                                // child.
                                if (rows.TabRows.FirstOrDefault(e => e.Key == "97701BBA-AE62-43D6-B94B-E6B011BD6011").Value.Value == row1.TabRows.FirstOrDefault(e => e.Key == "D06844B6-706E-4568-A564-42EFB162DC77").Value.Value)//拦标价格式表“投标人”列与投标人授权书相匹配
                                {
                                    table3.TabRows.Add(rows);
                                }
                            }
                        }
                    }

                    var table4 = new ProjectTable();
                    table4.Pid = vTable0.Id;
                    var vTable4 = inputTableList.FirstOrDefault(e => e.IdCode == "57415033-0213-4FD8-9086-2443F0FF8325");//资格审查时爱你项
                    if (vTable4 != null)
                    {
                        table4.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        table4.TabColumns = vTable4.TabColumns;
                        table4.Name = vTable4.Name;

                        if (vTable4.TabRows != null && vTable4.TabRows.Count > 0)
                        {
                            foreach (var rows in vTable4.TabRows)
                            {
                                // This child matches 025B1950 against the front row's C90C34BE
                                // entry.
                                if (rows.TabRows.FirstOrDefault(e => e.Key == "025B1950-3F48-4011-BE1D-DC3AD7369D07").Value.Value == row1.TabRows.FirstOrDefault(e => e.Key == "C90C34BE-D1B8-4FFC-9F02-D6F7A1C38DE6").Value.Value)//资格审查项“投标人”列与投标人授权书相匹配
                                {
                                    table4.TabRows.Add(rows);
                                }
                            }
                        }
                    }
                    addTable.Add(table0);
                    addTable.Add(table1);
                    addTable.Add(table2);
                    addTable.Add(table3);
                    addTable.Add(table4);
                }
            }

            //输入id 输出匹配结果
            Dictionary<int, List<string>> matchedIds = new Dictionary<int, List<string>>();
            // Each dictionary entry becomes one output row of a parent table. Its list holds the
            // validation identities whose label/value pairs sit side by side in that row, so entry
            // 3 gives up to three pairs.
            List<string> ids = new List<string>() { "4706B6B3-7D39-4405-ACCB-331E1FAC2AA2", "26F5C81D-3C16-4E91-86CC-A8F09111F40D" }; //Id = "26F5C81D-3C16-4E91-86CC-A8F09111F40D" Name = "投标文件中投标人法定代表人身份证明书或授权委托书"||Id = "4706B6B3-7D39-4405-ACCB-331E1FAC2AA2" Name = "无法定代表人身份证明书"
            matchedIds.Add(1, ids);
            ids = new List<string>() { "D0C127DB-9D0F-41A3-9727-F64BC9623D0F", "EFEE8AC0-FD89-4FB7-8ACE-9ABF4A7B7106" };  //Id = "EFEE8AC0-FD89-4FB7-8ACE-9ABF4A7B7106" Name = "授权代理人授权委托书"||Id = "D0C127DB-9D0F-41A3-9727-F64BC9623D0F" Name = "授权代理人授权是否有效"
            matchedIds.Add(2, ids);
            ids = new List<string>() { "FEF47F8F-C70B-4F2D-9C4A-9E16131D8E46", "26EEDE60-E1FC-4AD5-9881-EEE0D20C79C2", "B4766193-ABA4-4EF6-B8CA-131A16F7F901" }; //Id = "FEF47F8F-C70B-4F2D-9C4A-9E16131D8E46" Name = "法定代表人身份证的正反面"||Id = "26EEDE60-E1FC-4AD5-9881-EEE0D20C79C2" Name = "社保经办机构开具：缴费证明"||Id = "B4766193-ABA4-4EF6-B8CA-131A16F7F901" Name = "法定代表人的职务是否真实认定"
            matchedIds.Add(3, ids);
            //代理人姓名电话号码为选填
            if (FormatHelper.SortIdxCompare(XmlHelper.GetXmlAttributeValue(bidderFile.XElementConfig, "SortIdx"), "9E7C315A-810A-414A-A48C-2A8A2320E457", true)
                && FormatHelper.SortIdxCompare("6FC57C8E-DEB1-44D6-BA8E-392A2554CF71", XmlHelper.GetXmlAttributeValue(bidderFile.XElementConfig, "SortIdx"), true))
            {
                // Entry 4 exists only when both SortIdxCompare calls return true. The bidder
                // file's SortIdx attribute is passed first in one call and second in the other, so
                // this row depends on that attribute.
                ids = new List<string>() { "06FC52C8-C681-4C01-B36A-76C98CCDBDFC", }; //Id = "06FC52C8-C681-4C01-B36A-76C98CCDBDFC" Name = "代理人姓名、电话和监察并是否一致"
                matchedIds.Add(4, ids);
            }
            

            // flag is true when at least two tables hold more than one row. Parents hold one row
            // at most, so two children must each match two or more rows. Child row counts 2, 3, 0,
            // 1 give true, and 2, 1, 1, 0 give false.
            bool flag = addTable.Count(e => e.TabRows.Count > 1) > 1;
            // Tables with no rows are still written, so a child table whose source had no rows for
            // this bidder gets its title, header and blank placeholder rows.
            foreach (var table in addTable)
            {
                // Column numbering restarts at 1 for every table, while rowcnt carries on from the
                // previous table.
                colcnt = 1;
              
                row = new Row();
                cell = new Cell();
                // An empty Pid marks a parent, since every child was given the front table's Id.
                if (string.IsNullOrEmpty(table.Pid))//为父亲表格
                {
                    if (flag)//两个以上应显示表名
                    {
                        cell.RowIndex = rowcnt;
                        cell.ColIndex = colcnt;
                        // With ColIndex 1 and ColSpan 23 the title is one full-width cell. It
                        // reads the bookmark name followed by the table name in full-width
                        // parentheses.
                        cell.ColSpan = 23;
                        cell.OriginalValue = markName + "（"+ table.Name+"）";
                        cell.Style.IsBlod = true;//加粗
                        cell.Style.FontSize = 12;//修改字号
                        cell.Style.HasBorder = false;//加无边框
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                        data.Rows.Add(row);
                        rowcnt++;
                    }

                    //循环里做一个表格标题
                    var vTmRes = bidderFile.ValidateList.Where(e => e.Name == "投标人授权书前附表" && (e.IsShowInWordTable == null || e.IsShowInWordTable == "True"));
                    // vTmRes is a deferred query that runs again on every FirstOrDefault below. It
                    // keeps only front-table items whose IsShowInWordTable is null or "True", so a
                    // hidden or absent identity produces no label cell either.
                    foreach (var res in matchedIds)
                    {
                        row = new Row();
                        colcnt = 1;
                        foreach (var name in res.Value)
                        {
                            // An identity without a matching item is skipped entirely, so a row
                            // can hold fewer pairs than its group lists.
                            var a1 = vTmRes.FirstOrDefault(e => e.Identity == name);
                            if (a1 == null)
                                continue;
                            // c = 0 writes the label cell and c = 1 the value cell. After each
                            // cell colcnt moves on by that cell's ColSpan plus one. With a label
                            // span of 3 starting at column 1, the value cell starts at column 5.
                            for (int c = 0; c <= 1; c++)
                            {
                                cell = new Cell();
                                cell.RowIndex = rowcnt;
                                cell.ColIndex = colcnt;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                if (c == 0)
                                {
                                    if (name == "06FC52C8-C681-4C01-B36A-76C98CCDBDFC") //内容太长的情况可以合并2-11列单元格
                                    {
                                        cell.ColSpan = 11;
                                    }
                                    else
                                    {
                                        //整体数值调整23-2-18
                                        cell.ColSpan = 3;
                                    }
                                    colcnt += cell.ColSpan;
                                    // The label cell's value is the identity string itself, not a
                                    // display name.
                                    cell.OriginalValue = name;
                                }
                                else
                                {
                                    // The value cell's width comes from the matching validation
                                    // item. Ids hidden by IsShowInWordTable or absent from the
                                    // validation list are not written.
                                    cell.ColSpan = a1.ColSpan.ToInt();
                                    colcnt += cell.ColSpan;
                                    // Values come only from the table's first row, which for a
                                    // parent built per bidder is that bidder's front-table row.
                                    if (table != null && table.TabRows != null && table.TabRows.Count > 0 && table.TabRows[0].TabRows != null)
                                    {
                                        foreach (var row1 in table.TabRows[0].TabRows)
                                        {
                                            // Entries are matched on the item's Id, not on the
                                            // Identity used to find the item, and the first match
                                            // wins. When no key matches, the value cell stays
                                            // without OriginalValue.
                                            if (row1.Key == a1.Id)
                                            {
                                                //修改是否不一致的文字类型22-2-10
                                                if (name == "06FC52C8-C681-4C01-B36A-76C98CCDBDFC")
                                                {
                                                    // The first mark is checked when the stored value
                                                    // equals Constants.Boolean_True, and the second when
                                                    // it equals Constants.Boolean_False. Any other value
                                                    // leaves both marks unchecked. The two lines are
                                                    // separated by a carriage return.
                                                    cell.OriginalValue = string.Format("是否提交为：{0}\r投标人是否作废：{1}",
                                                    (row1.Value.Value == Constants.Boolean_True? Constants.WORD_CHECK: Constants.WORD_UNCHECK),
                                                    (row1.Value.Value == Constants.Boolean_False ? Constants.WORD_CHECK : Constants.WORD_UNCHECK));
                                                }
                                                else
                                                {
                                                    cell.OriginalValue = row1.Value.Value;
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With no data, only 06FC52C8 gets text, with both boxes
                                        // unchecked. Every other value cell is left without
                                        // OriginalValue.
                                        if (name == "06FC52C8-C681-4C01-B36A-76C98CCDBDFC") //未添加数据的时候生成此表
                                        {
                                            cell.OriginalValue = string.Format("是否提交为：{0}\r投标人是否作废：{1}",
                                                Constants.WORD_UNCHECK,
                                                Constants.WORD_UNCHECK);
                                        }
                                    }
                                }
                                row.Cells.Add(cell);
                                colcnt++;
                            }
                        }
                        // The row is added even when every identity in its group was skipped,
                        // which leaves a row with no cells.
                        data.Rows.Add(row);
                        rowcnt++;
                    }
                }
                else//子表格数据生成
                {
                    // The child title spans 23 columns from column 1 and uses the table Name. Name
                    // keeps ProjectTable's default when the source table was not found.
                    cell.ColIndex = colcnt;
                    cell.ColSpan = 23;
                    cell.RowIndex = rowcnt;
                    cell.OriginalValue = table.Name;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    data.Rows.Add(row);
                    rowcnt++;

                    var cellList = new List<Cell>();

                    row = new Row();
                    // Header columns are sorted by Idx. tabCols is also used for data rows, to
                    // drop entries whose key is not a defined column.
                    var tabCols = table.TabColumns.OrderBy(e => e.Idx).ToList();
                    foreach (var column in tabCols)
                    {
                        var aa = bidderFile.ValidateList.FirstOrDefault(e => e.Id == column.Key);
                        // A child shows a column unless its item's IsShowInWordTable is exactly
                        // "False". Unlike the parent filter, any other value, including null,
                        // passes. A column whose key has no validation item is not shown at all.
                        if (aa != null && aa.IsShowInWordTable != "False")
                        {
                            cell = new Cell();
                            cell.RowIndex = rowcnt;
                            cell.ColIndex = colcnt;
                            cell.OriginalValue = column.Name;
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            // Without a ColSpan the cell keeps Cell's default span, and colcnt
                            // moves on by only the increment below.
                            if (!string.IsNullOrEmpty(aa.ColSpan))
                            {
                                cell.ColSpan = aa.ColSpan.ToInt();
                                colcnt += cell.ColSpan;
                            }
                            row.Cells.Add(cell);
                            colcnt++;
                            // cellList records the header cells so that blank placeholder rows can
                            // copy their positions and widths.
                            cellList.Add(cell);
                        }
                    }
                    data.Rows.Add(row);
                    rowcnt++;
                    if (table != null && table.TabRows != null && table.TabRows.Count > 0)
                    {
                        foreach (var row1 in table.TabRows)
                        {
                            // Each data row restarts at column 1 and uses the same span arithmetic
                            // as the header. Its cells line up with the header only when the row
                            // has the same visible keys.
                            colcnt = 1;
                            row = new Row();
                            // Cells are ordered by each value's own Idx rather than by the header
                            // order, and keys absent from tabCols are dropped.
                            foreach (var column in row1.TabRows.OrderBy(e => e.Value.Idx))
                            {
                                if (tabCols.Any(e => e.Key == column.Key))
                                {
                                    var col = column.Value;
                                    var aa = bidderFile.ValidateList.FirstOrDefault(e => e.Id == column.Key);
                                    if (aa != null && aa.IsShowInWordTable != "False")
                                    {
                                        cell = new Cell();
                                        cell.RowIndex = rowcnt;
                                        cell.ColIndex = colcnt;
                                        cell.OriginalValue = col.Value;
                                        //判断获取日期类型赋值正确的值
                                        DateTime time;
                                        // The item's Type, in lower case, chooses the format. A
                                        // value under "datetime" becomes year, month and day with
                                        // Chinese unit characters, "date" gives yyyy-MM-dd, and
                                        // "time" gives hours, minutes and seconds with unit
                                        // characters. Empty values and values that
                                        // DateTime.TryParse cannot read under the current culture
                                        // keep their raw text.
                                        if (aa.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(col.Value) && DateTime.TryParse(col.Value, out time))
                                            cell.OriginalValue = time.ToString("yyyy年MM月dd日");
                                        else if (aa.Type.ToLower() == "date" && !string.IsNullOrEmpty(col.Value) && DateTime.TryParse(col.Value, out time))
                                            cell.OriginalValue = time.ToString("yyyy-MM-dd");
                                        else if (aa.Type.ToLower() == "time" && !string.IsNullOrEmpty(col.Value) && DateTime.TryParse(col.Value, out time))
                                            cell.OriginalValue = time.ToString("HH时mm分ss秒");
                                        // The ColSpan rules match the header row, so a data cell
                                        // is as wide as its header cell when both come from the
                                        // same item.
                                        if (!string.IsNullOrEmpty(aa.ColSpan))
                                        {
                                            cell.ColSpan = aa.ColSpan.ToInt();
                                            colcnt += cell.ColSpan;
                                        }
                                        // Only the item with identity 7E864B21 is centred, and
                                        // every other data cell is left-aligned.
                                        if (aa.Identity == "7E864B21-44C1-401C-A4C2-12C73255B004") //投标人名称居中显示
                                        {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        }
                                        else
                                        {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        }
                                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                        row.Cells.Add(cell);
                                        colcnt++;
                                    }
                                }
                            }

                            data.Rows.Add(row);
                            rowcnt++;
                        }
                    }
                    else
                    {
                        // With no rows, three blank rows are written. Their cells copy each header
                        // cell's ColIndex and ColSpan, so the empty grid lines up under the
                        // header.
                        for (int i = 0; i < 3; i++)
                        {
                            row = new Row();
                            foreach (var item in cellList)
                            {
                                cell = new Cell();
                                cell.RowIndex = rowcnt;
                                cell.ColIndex = item.ColIndex;
                                cell.ColSpan = item.ColSpan;
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                row.Cells.Add(cell);
                            }
                            data.Rows.Add(row);
                            rowcnt++;
                        }
                    }
                }
            }
            // The result holds the rows of every parent and child in addTable order, with RowIndex
            // running from 1 without gaps.
            return data;
        }
        #endregion
    }
}
