/*
 * Builds Word table models (WordDataTable holding Rows of Cells, each cell carrying 1-based row
 * and column indexes, text and alignment) for two bid-document sections. GetBidPriceTable reads
 * priced items from the project's name/value list by substring match on the name and lays them out
 * under a three-column header. A SortIdx comparison on the project's XML config chooses between a
 * five-item and a four-item layout; both end with an amount-in-words row and a figures row.
 * GetBidderZxqySituation turns each row of a user-filled table, found by its table name, into one
 * borderless sentence cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Documents;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss
{
    /// <summary>
    /// 附件1业务实现
    /// </summary>
    public partial class WordEditVmBuss_RalvaDex : WordeEditVmBussBase
    {
        /// <summary>
        /// Returns a fresh table each call and reads only CurrentProjectInfo, so it keeps no state
        /// between calls.
        /// </summary>
        public static WordDataTable GetBidPriceTable(BidderFileInfo CurrentProjectInfo)
        {
            // Compares the project's SortIdx config attribute against "44186". When the result is
            // true, the table gets the extra 生产成本及管理费 row (five items); when false, it gets four
            // items.
            bool showhj = FormatHelper.SortIdxCompare("44186", XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "SortIdx"), true);

            WordDataTable miniModel = new WordDataTable();
            miniModel.MarkName = "标明价/税";
            miniModel.TableName = "标明价/税";
            // Three columns: number, item name and price. Every data row fills all three, while
            // the last two rows leave some columns without cells.
            miniModel.CellCount = 3;
            List<string> inputtitleList = new List<string>()
                {
                   "序号",
                    "投标价格项目",
                    "价格(元)"
                };
            Row row = new Row();
            Cell cell = new Cell();
            // i is the column index and j the row index, both 1-based. The header occupies row 1,
            // so each later row is numbered by first incrementing j.
            int i = 1;
            int j = 1;
            foreach (string title in inputtitleList)
            {
                cell = new Cell();
                cell.RowIndex = j;
                cell.ColIndex = i;
                cell.OriginalValue = title;
                //设置元格的样式
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                row.Cells.Add(cell);
                i++;
            }
            miniModel.Rows.Add(row);
            // FBHJ is the value of the first project entry whose name contains 分包合计, or null if
            // there is none. When it is exactly "/", every price cell and both total rows are
            // printed without a figure.
            string FBHJ = CurrentProjectInfo.ProjectInfoList.Where(e => e.Name.Contains("分包合计")).Select(e => e.Value).FirstOrDefault();
            // Outlay holds the production cost and management fee value; the "小写" row prints
            // the total, as the words row does.
            string Outlay = CurrentProjectInfo.ProjectInfoList.Where(e => e.Name.Contains("生产成本及管理费")).Select(e => e.Value).FirstOrDefault();
            if (showhj)
            {
                // k runs 1 to 5 and produces table rows 2 to 6. After the loop, j is 6 and is
                // raised to 7 for the words row, so the figures row ends up as row 8.
                for (int k = 1; k < 6; k++)
                {
                    j++;
                    i = 1;
                    //文本值
                    row = new Row();
                    cell = new Cell();
                    cell.RowIndex = j;
                    cell.ColIndex = i;
                    // The first column shows the running item number k, not the table row index.
                    // For k = 1, the cell text is "1" while RowIndex is 2.
                    cell.OriginalValue = k.ToString();
                    //设置元格的样式
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    i++;
                    cell = new Cell();
                    cell.RowIndex = j;
                    cell.ColIndex = i;
                    string zt = "", auditItem = "";
                    switch (k)
                    {
                        case 1:
                            zt = "投标总价(元)";
                            // auditItem comes from the first entry whose name contains the search
                            // text. If no entry matches, FirstOrDefault leaves it null.
                            auditItem = CurrentProjectInfo.ProjectInfoList.Where(e => e.Name.Contains("投标总价(元)")).Select(e => e.Value).FirstOrDefault();
                            string tbbj1 = CurrentProjectInfo.ProjectInfoList.Where(e => e.Name.Contains("投标报价——大写")).Select(e => e.Value).FirstOrDefault();
                            break;
                        case 2:
                            zt = "安全文明施工费(元)";
                            auditItem = CurrentProjectInfo.ProjectInfoList.Where(e => e.Name.Contains("安全文明施工费")).Select(e => e.Value).FirstOrDefault();
                            break;
                        case 3:
                            zt = "规费(元)";
                            auditItem = CurrentProjectInfo.ProjectInfoList.Where(e => e.Name.Contains("规费")).Select(e => e.Value).FirstOrDefault();
                            break;
                        case 4:
                            zt = "生产成本及管理费(元)";
                            auditItem = CurrentProjectInfo.ProjectInfoList.Where(e => e.Name.Contains("生产成本及管理费")).Select(e => e.Value).FirstOrDefault();
                            break;
                        case 5:
                            zt = "投标报价(含税)(元)";
                            auditItem = CurrentProjectInfo.ProjectInfoList.Where(e => e.Name.Contains("投标报价(含税)")).Select(e => e.Value).FirstOrDefault();
                            break;
                    }
                    cell.OriginalValue = zt;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    i++;
                    cell = new Cell();
                    cell.RowIndex = j;
                    cell.ColIndex = i;
                    // The value cell depends on FBHJ rather than on the item's own value. A "/"
                    // blanks the cell; otherwise the looked-up value, possibly null, is used.
                    cell.OriginalValue = FBHJ == "/" ? "" : auditItem;
                    //设置元格的样式
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    i++;
                    miniModel.Rows.Add(row);
                }
                // Starts the words row, but adds only the label cell here. The amount cell at
                // column 3 is added after the if/else, so both branches share that code and column
                // 2 of this row never gets a cell.
                j++;
                i = 1;
                row = new Row();
                cell = new Cell();
                cell.RowIndex = j;
                cell.ColIndex = i;
                cell.ColSpan = 1;
                cell.RowSpan = 1;
                cell.OriginalValue = "投标总价(大写)";
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                row.Cells.Add(cell);
            }
            else
            {
                // k runs 1 to 4, producing rows 2 to 5, so the words row is row 6 and the figures
                // row is row 7. Item 4 here is the tax-inclusive price instead of 生产成本及管理费.
                for (int k = 1; k < 5; k++)
                {
                    j++;
                    i = 1;
                    //文本值
                    row = new Row();
                    cell = new Cell();
                    cell.RowIndex = j;
                    cell.ColIndex = i;
                    cell.OriginalValue = k.ToString();
                    //设置元格的样式
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    i++;
                    cell = new Cell();
                    cell.RowIndex = j;
                    cell.ColIndex = i;
                    string zt = "", auditItem = "";
                    switch (k)
                    {
                        case 1:
                            zt = "投标总价(元)";
                            auditItem = CurrentProjectInfo.ProjectInfoList.Where(e => e.Name.Contains("投标总价(元)")).Select(e => e.Value).FirstOrDefault();
                            string tbbj2 = CurrentProjectInfo.ProjectInfoList.Where(e => e.Name.Contains("投标报价——大写")).Select(e => e.Value).FirstOrDefault();
                            break;
                        case 2:
                            zt = "安全文明施工费(元)";
                            auditItem = CurrentProjectInfo.ProjectInfoList.Where(e => e.Name.Contains("安全文明施工费")).Select(e => e.Value).FirstOrDefault();
                            break;
                        case 3:
                            zt = "规费(元)";
                            auditItem = CurrentProjectInfo.ProjectInfoList.Where(e => e.Name.Contains("规费")).Select(e => e.Value).FirstOrDefault();
                            break;
                        case 4:
                            zt = "投标报价(含税)(元)";
                            auditItem = CurrentProjectInfo.ProjectInfoList.Where(e => e.Name.Contains("投标报价(含税)")).Select(e => e.Value).FirstOrDefault();
                            break;
                    }
                    cell.OriginalValue = zt;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    i++;
                    cell = new Cell();
                    cell.RowIndex = j;
                    cell.ColIndex = i;
                    cell.OriginalValue = FBHJ == "/" ? "" : auditItem;
                    //设置元格的样式
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    i++;
                    miniModel.Rows.Add(row);
                }
                j++;
                i = 1;
                row = new Row();
                cell = new Cell();
                cell.RowIndex = j;
                cell.ColIndex = i;
                cell.ColSpan = 1;
                cell.RowSpan = 1;
                // Uses a different label from the five-item branch's 投标总价(大写). Otherwise this row
                // is built the same way.
                cell.OriginalValue = "总计(大写)";
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                row.Cells.Add(cell);
            }
            // Completes the row begun in whichever branch ran, reusing its j. ColIndex 3 is set
            // directly rather than from i.
            cell = new Cell();
            cell.RowIndex = j;
            cell.ColIndex = 3;
            // String concatenation treats a null FBHJ as empty. So a missing 分包合计 entry prints
            // "人民币：" with nothing after it, the same as the "/" case.
            cell.OriginalValue = "人民币：" + (FBHJ == "/" ? "" : FBHJ); ;
            //设置元格的样式
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row.Cells.Add(cell);
            miniModel.Rows.Add(row);

            // The figures row gets a new row index but holds only the column 3 cell, with no
            // number or label cell before it.
            j++;
            row = new Row();
            cell = new Cell();
            cell.RowIndex = j;
            cell.ColIndex = 3;
            cell.OriginalValue = "小写：" + (FBHJ == "/" ? "" : FBHJ);
            //设置元格的样式
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row.Cells.Add(cell);
            miniModel.Rows.Add(row);
            return miniModel;
        }

        /// <summary>
        /// 生成中小企业情况表格
        /// </summary>
        /// <param name="prjFile"></param>
        /// <param name="inputTableList">目录点击时生成的表格</param>
        /// <param name="markName"></param>
        /// <returns></returns>
        public WordDataTable GetBidderZxqySituation(BidderFileInfo prjFile, List<ProjectTable> inputTableList, string markName)
        {
            // Both locals simply copy markName. The table is named after it, and the same name is
            // used to find the matching input table.
            var customTableName = markName;
            var markName1 = markName;
            // A single-column table with IsNotFillEmptyRows set, which the table model carries for
            // the later fill step.
            WordDataTable miniModel = new WordDataTable() { IsNotFillEmptyRows = true, MarkName = customTableName, TableName = customTableName };
            miniModel.CellCount = 1;
            var rw = new Row();
            var i = 1;
            var cell = new Cell();
            // Takes the first input table whose TableName equals markName exactly, so a duplicate
            // name later in the list is ignored.
            var m1 = inputTableList.FirstOrDefault(m => m.TableName == customTableName);
            // When no table matches or it has no row collection, the result is a named table with
            // no rows at all, not the "无" row.
            if (m1 == null || m1.TabRows == null)
            {
                return miniModel;
            }

            // Read once and shared by every sentence. A missing 开标日期 entry gives null, which
            // concatenates as an empty date.
            var openDate = prjFile.ProjectInfoList.Where(e => e.Name.Contains("开标日期")).Select(e => e.Value).FirstOrDefault();

            // Because of the return above, this branch depends only on the row count. Any rows
            // give one sentence each, and zero rows give the "无" row in the else branch.
            if (m1 != null && m1.TabRows != null && m1.TabRows.Count > 0)
            {
                foreach (var m in m1.TabRows)
                {
                    // Each input row is read by the keys Title, Index, Amount, QualificationLimit
                    // and Inventoryday. These five values fill the template sentence in order.
                    var title = m.TabRows["Title"].Value;
                    var index = m.TabRows["Index"].Value;
                    var Amount = m.TabRows["Amount"].Value;
                    var QualificationLimit = m.TabRows["QualificationLimit"].Value;
                    var Inventoryday = m.TabRows["Inventoryday"].Value;
                    rw = new Row();
                    cell = new Cell();
                    cell.RowIndex = i;
                    // Borderless cells make the one-column table read as plain paragraphs rather
                    // than a grid.
                    cell.Style.HasBorder = false;
                    cell.ColIndex = 1;
                    // The values are inserted as text with no formatting. For example, Amount
                    // "120" yields "…我方电梯总生产台数为120，…", and Inventoryday is always followed by 万元.
                    cell.OriginalValue = "我方为" + title + "，截止" + openDate + "，" + index + "，我方电梯总生产台数为" + Amount + "，从业人员为" + QualificationLimit + "，销售额为" + Inventoryday + "万元。";
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rw.Cells.Add(cell);
                    miniModel.Rows.Add(rw);
                    // Row indexes start at 1 and follow the order of the input rows.
                    i++;
                }
            }
            else
            {
                rw = new Row();
                cell = new Cell();
                cell.Style.HasBorder = false;
                cell.RowIndex = 1;
                cell.ColIndex = 1;
                // This fallback is reached only when the matched table exists with an empty row
                // collection.
                cell.OriginalValue = "无";
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                rw.Cells.Add(cell);
                miniModel.Rows.Add(rw);
            }

            return miniModel;
        }
    }
}
