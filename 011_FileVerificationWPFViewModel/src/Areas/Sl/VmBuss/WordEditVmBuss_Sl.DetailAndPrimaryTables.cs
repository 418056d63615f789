/*
 * Builds three WordDataTable models for Word report tables from a BidderFileInfo: a grouped
 * verification list, a personnel and material signature table, and a management staff
 * qualification table. Each method first adds a header row of centered cells whose text is the key
 * of a column dictionary. It then appends data rows of Cell objects that carry a 1-based RowIndex
 * and ColIndex, a width and alignments. Column positions come from enumerating a dictionary, so
 * header and data cells line up only while both loops walk the same keys in the same order.
 * Vertical merges are set through Cell.RowSpan on a block's first row, and the rows covered by a
 * merge leave that cell out.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Common.Entities;
using FileVerification.Common;

namespace FileVerification.WPF.ViewModel.Areas.Sl.VmBuss
{
    /// <summary>
    /// 报表
    /// </summary>
    public partial class WordEditVmBuss_Sl : WordeEditVmBussBase
    {
        #region 导出报价材料验证报价清单Word表格

        /// <summary>
        /// 报价材料验证报价清单
        /// </summary>
        /// <param name="prjInfo"></param>
        /// <returns></returns>
        public static WordDataTable GetJsbDetailEvaluateTable_Over4_19(BidderFileInfo prjInfo)
        {
            // TechArticlesList may be null; in that case only the header row is returned and
            // MarkName is never set.
            ThreadSafeObservableCollection<TechReviewArticles> data = prjInfo.TechArticlesList;
            string TableName = "报价材料验证报价清单";
            WordDataTable worddt = new WordDataTable();
            // Widths for the six columns in order; header cells get no width, and data cells index
            // this array by ColIndex - 1.
            float[] cellwidth = new float[] { 50.0f ,110 ,90 ,90,100,100};
            // Only the keys are used for the header; the value of 数据来源 is overwritten for each
            // group and read back when that column's merged cell is built, while the other values
            // stay empty.
            Dictionary<string, string> Columns = new Dictionary<string, string>();
            Columns.Add("序号", "");
            Columns.Add("数据来源", "");
            Columns.Add("数据类型", "");
            Columns.Add("数据值", "");
            Columns.Add("核对结果签字", "");
            Columns.Add("核查结果签字", "");
            worddt.CellCount = 6;
            Row row = new Row();
            Cell cell = new Cell();
            // i walks the 1-based column position and rowIndex the 1-based table row; row 1 is the
            // header.
            int i = 1, rowIndex = 1;
            foreach (var info in Columns)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = i;
                cell.OriginalValue = info.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                row.Cells.Add(cell);
                i++;
            }
            row.IsHeader = true;
            rowIndex++;
            worddt.Rows.Add(row);
            if (data != null)
            {

                // Items sharing both FileType and Title form one block; LINQ GroupBy keeps groups
                // in order of their first item and keeps list order inside each group.
                var sItems = data.GroupBy(u => new { FileType = u.FileType, Title = u.Title }).ToList();
                // x numbers the blocks 1, 2, 3 for the 序号 column, not the individual items.
                int x = 1;
                foreach (var group in sItems)
                {
                    Columns["数据来源"] = Convert.ToString(group.Key.FileType);
                    Row rowWorkLoad = null;
                    List<Row> groupRows = new List<Row>();
                    int groupRowIndex = 0;

                    // All rows of the block are created and appended before any cell is filled, so
                    // the cells can then be added column by column.
                    foreach (var tmpItem in group.ToList())
                    {
                        row = new Row();
                        // The block's first row is kept as rowWorkLoad; only it receives the
                        // merged 序号 and 数据来源 cells.
                        if (groupRowIndex++ == 0) rowWorkLoad = row;
                        groupRows.Add(row);
                        worddt.Rows.Add(row);
                    }
                    // Column numbering restarts for each block.
                    i = 1;

                    foreach (var info in Columns)
                    {
                        if (info.Key == "序号")
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = i;
                            cell.Style.Width = cellwidth[0];
                            i++;
                            // A block of 3 items gives RowSpan 2 and a block of 1 item gives 0;
                            // the cell is added only to the block's first row.
                            cell.RowSpan = group.Count() - 1;
                            cell.OriginalValue = x++.ToString();
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            rowWorkLoad.Cells.Add(cell);
                        }
                        else if (info.Key == "数据来源")
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = i;
                            cell.Style.Width = cellwidth[i - 1];
                            i++;
                            cell.RowSpan = group.Count() - 1;
                            // Joins the group's FileType and Title with a hyphen, e.g. FileType A
                            // and Title B give "A-B"; every item in the group shares that Title.
                            cell.OriginalValue = info.Value + "-" + group.Select(u => u.Title).FirstOrDefault();
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            rowWorkLoad.Cells.Add(cell);
                        }
                        else
                        {
                            // rowIndex3 restarts at the block's first row for each per-item
                            // column, so the nth item's cells all get row rowIndex + n - 1.
                            int rowIndex3 = rowIndex;
                            int itemPos = 0;
                            foreach (var item in group.ToList())
                            {
                                cell = new Cell();
                                switch (info.Key)
                                {
                                    case "数据类型":
                                        cell.OriginalValue = item.TitleNum;
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                    case "数据值":
                                        cell.OriginalValue = item.Name;
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        break;
                                    case "核对结果签字":
                                        // Writes the range as low至high万元, e.g. ScoreLow 5 and
                                        // ScoreHeight 10 give "5至10万元".
                                        cell.OriginalValue = item.ScoreLow + "至" + item.ScoreHeight + "万元";
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                    case "核查结果签字":
                                        cell.OriginalValue = item.FileNodeNew;
                                        // rowIndex advances only here, once per item, and this
                                        // works because 核查结果签字 is the last key; if it came
                                        // earlier, later columns would start at a row shifted by
                                        // the block size.
                                        rowIndex++;
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        break;
                                    default:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                }
                                cell.RowIndex = rowIndex3;
                                rowIndex3++;
                                cell.ColIndex = i;
                                cell.Style.Width = cellwidth[i - 1];
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                // itemPos pairs each item with the row created for it in the
                                // earlier loop.
                                groupRows[itemPos++].Cells.Add(cell);
                            }
                            // The column position advances once per column, not once per item.
                            i++;
                        }

                    }
                }
                // MarkName is the table name with 标识符 appended.
                worddt.MarkName = TableName + "标识符";
            }
            return worddt;
        }


        #endregion

        #region 人员物资-签字确认
        /// <summary>
        /// 投标文件-人员物资-签字确认
        /// </summary>
        /// <param name="secondProjectInfo"></param>
        /// <returns></returns>
        private WordDataTable GetPersonnelMaterialSignTable(BidderFileInfo secondProjectInfo)
        {
            string TableName = "人员物资-签字确认";
            WordDataTable worddt = new WordDataTable();
            worddt.MarkName = TableName;
            worddt.TableName = TableName;
            // Six widths that match the six keys below; header and data cells both use cellwidth[i
            // - 1].
            List<float> cellwidth = new List<float>() { 100.0f, 200, 200, 200, 300, 200 };
            // The dictionary supplies the header text through its keys and holds each data row's
            // text in its values, which are overwritten on every pass of the row loop.
            Dictionary<string, string> Columns = new Dictionary<string, string>();
            Columns.Add("序号", "");
            Columns.Add("对应开标一览表序号", "");
            Columns.Add("建造师(项目负责人)", "");
            Columns.Add("姓名", "");
            Columns.Add("主要设备/机械名称", "");
            Columns.Add("主要材料/设备名称", "");
            worddt.CellCount = Columns.Count;
            Row row = new Row();
            Cell cell = new Cell();
            int i = 1, rowIndex = 1;
            foreach (var info in Columns)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = i;
                cell.OriginalValue = info.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = cellwidth[i - 1];
                row.Cells.Add(cell);
                i++;
            }
            row.IsHeader = true;
            rowIndex++;
            worddt.Rows.Add(row);


            // Only the first table with checkpoint code DPWRWU-01 is used; if there is none, or it
            // has no rows, the result holds just the header.
            ProjectTable projectTable = secondProjectInfo.ProjectTableList.FirstOrDefault(u => u.CheckPointCode == "DPWRWU-01");
            if (projectTable != null && projectTable.TabRows != null)
            {
                int j = 0;
                foreach (ProjectSpecializedRowInfo bidRowInfo in projectTable.TabRows)
                {
                    j++;
                    i = 1;
                    // Each source row supplies its cells through named entries; 标识1 to 标识5 fill
                    // the remaining columns in order, and 标识3 and 标识4 are turned into checkbox
                    // text.
                    Columns["序号"] = bidRowInfo.TabRows["序号"].Value;
                    Columns["对应开标一览表序号"] = bidRowInfo.TabRows["标识1"].Value;
                    Columns["建造师(项目负责人)"] = bidRowInfo.TabRows["标识2"].Value;
                    // The matched status chooses a format that places the check and uncheck marks
                    // around a line break; any other value renders both 已签字 and 未签字 with the
                    // uncheck mark.
                    switch (bidRowInfo.TabRows["标识3"].Value)
                    {
                        case Constants.CHECK_STATUS_YES:
                            Columns["姓名"] = string.Format(Constants.WORD_UNCHECKSPACEINFO, Constants.WORD_CHECK, Environment.NewLine, Constants.WORD_UNCHECK);
                            break;
                        case Constants.CHECK_STATUS_NO:
                            Columns["姓名"] = string.Format(Constants.WORD_UNCHECKSIGNINFO, Constants.WORD_CHECK, Environment.NewLine, Constants.WORD_UNCHECK);
                            break;
                        default:
                            Columns["姓名"] = string.Format("{2}已签字{1}{2}未签字", Constants.WORD_CHECK, Environment.NewLine, Constants.WORD_UNCHECK);
                            break;
                    }
                    // 有 puts the check mark on the first option and 无 on the second; any other
                    // value leaves both unchecked, and Environment.NewLine puts each option on its
                    // own line in the cell.
                    switch (bidRowInfo.TabRows["标识4"].Value)
                    {
                        case "有":
                            Columns["主要设备/机械名称"] = string.Format("{0}有{1}{2}无", Constants.WORD_CHECK, Environment.NewLine, Constants.WORD_UNCHECK);
                            break;
                        case "无":
                            Columns["主要设备/机械名称"] = string.Format("{2}有{1}{0}无", Constants.WORD_CHECK, Environment.NewLine, Constants.WORD_UNCHECK);
                            break;
                        default:
                            Columns["主要设备/机械名称"] = string.Format("{2}有{1}{2}无", Constants.WORD_CHECK, Environment.NewLine, Constants.WORD_UNCHECK);
                            break;
                    }
                    Columns["主要材料/设备名称"] = bidRowInfo.TabRows["标识5"].Value;

                    // A new row is built for each source row; every key was just reassigned, so no
                    // text carries over from the previous row.
                    row = new Row();

                    foreach (var info in Columns)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = i;
                        cell.OriginalValue = info.Value;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        cell.Style.Width = cellwidth[i - 1];
                        // Only the 序号 column is centered; all other data cells are left-aligned.
                        if (info.Key == "序号")
                        {
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else
                        {
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        }
                        row.Cells.Add(cell);
                        i++;
                    }
                    // rowIndex advances once per source row, keeping cell row numbers in step with
                    // the order rows are added.
                    rowIndex++;
                    worddt.Rows.Add(row);
                }
            }

            return worddt;
        }
        #endregion

        #region 资质证明-主要管理人员资质格式
        /// <summary>
        /// 资质证明-主要管理人员资质格式
        /// </summary>
        /// <param name="prjinfo"></param>
        /// <param name="isSwb"></param>
        /// <returns></returns>
        public static WordDataTable GetSlZbPrimaryTable(BidderFileInfo prjinfo, bool isSwb = false)
        {
            // isSwb switches both the source list and the table name; the layout stays the same.
            ThreadSafeObservableCollection<PrimaryEvaluateInfo> data = isSwb ? prjinfo.SwbPrimaryEvaluateInfoList : prjinfo.PrimaryEvaluateInfoList;
            string TableName = isSwb ? "资质证明-商务文件-主要管理人员资质格式" : "资质证明-主要管理人员资质格式";
            WordDataTable worddt = new WordDataTable();
            worddt.MarkName = TableName;
            int rowIndex = 1;
            worddt.TableName = TableName;
            float[] cellwidth = new float[] { 80.0f, 100, 100, 200, 150 };
            Dictionary<string, string> Columns = new Dictionary<string, string>();
            // Header cells show the keys; the values here, such as 数量 for 数据来源, are not read by
            // this method.
            Columns.Add("序号列", "序号");
            Columns.Add("主要管理人员职务", "主要管理人员职务");
            Columns.Add("数据来源", "数量");
            Columns.Add("人数要求", "人数要求");
            Columns.Add("核查结果签字", "核查结果签字");
            worddt.CellCount = 5;
            Row row = new Row();
            Cell cell = new Cell();
            int i = 1;
            foreach (var info in Columns)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = i;
                cell.OriginalValue = info.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = cellwidth[i - 1];
                row.Cells.Add(cell);
                i++;
            }
            row.IsHeader = true;
            // Recomputed from the loop: five keys leave i at 6, so CellCount stays 5.
            worddt.CellCount = i - 1;
            rowIndex++;
            worddt.Rows.Add(row);

            // str stays empty unless isSwb is set and the 投标保证金有效期至 entry reads 30日, 60日 or 90日;
            // then it takes the 投标有效期 text from ProjectInfoList.
            var str = "";
            if (isSwb)
            {
                switch (prjinfo.ProjectInfoList.Where(u => u.Title == "投标保证金有效期至").Select(u => u.FileNodeNew).FirstOrDefault())
                {
                    case "30日":
                        str = prjinfo.ProjectInfoList.Where(u => u.Title == "投标有效期").Select(u => u.FileNodeNew).FirstOrDefault();
                        break;
                    case "60日":
                        str = prjinfo.ProjectInfoList.Where(u => u.Title == "投标有效期").Select(u => u.FileNodeNew).FirstOrDefault();
                        break;
                    case "90日":
                        str = prjinfo.ProjectInfoList.Where(u => u.Title == "投标有效期").Select(u => u.FileNodeNew).FirstOrDefault();
                        break;
                }
            }
            // With no list, the table holds only the header row.
            if (data != null)
            {
                int j = 1;
                foreach (PrimaryEvaluateInfo item in data)
                {
                    i = 1;
                    row = new Row();
                    // k fixes this item's row number before rowIndex is advanced at the end of the
                    // pass.
                    int k = rowIndex;
                    int l = 0, m = 0;
                    // j runs from 1 up to the item count, so this branch is taken for every item.
                    if (j <= data.Count())
                    {
                        // l becomes -1 when this item names another item's TitleNum under 前提.
                        // Otherwise l is 1 plus the number of items naming this item under 前提.
                        if (item.ApeList.Any(p => p.Key == "前提" && data.Any(u => u.TitleNum == p.Value)))
                        {
                            l = -1;
                        }
                        else
                        {
                            l = data.Count(u => u.ApeList.Any(p => p.Key == "前提" && p.Value == item.TitleNum)) + 1;
                        }
                        // The same rule applies to m with 后续. m is -1 when this item references
                        // another and otherwise 1 plus the number of items referencing it.
                        if (item.ApeList.Any(p => p.Key == "后续" && data.Any(u => u.TitleNum == p.Value)))
                        {
                            m = -1;
                        }
                        else
                        {
                            m = data.Count(u => u.ApeList.Any(p => p.Key == "后续" && p.Value == item.TitleNum)) + 1;
                        }
                    }
                    // A separate dictionary with the same keys in the same order as Columns, so
                    // each value lands under its header.
                    Dictionary<string, string> Columns_Values = new Dictionary<string, string>();
                    Columns_Values.Add("序号列", item.TitleNum);
                    Columns_Values.Add("主要管理人员职务", item.Content);
                    Columns_Values.Add("数据来源", item.PSYS);
                    Columns_Values.Add("人数要求", item.PSBZ);
                    Columns_Values.Add("核查结果签字", item.FileNodeNew);
                    foreach (var info in Columns_Values)
                    {
                        cell = new Cell();
                        cell.RowIndex = k;
                        cell.ColIndex = i;
                        // For GYR4 the 人数要求 text is used as a format string whose placeholder
                        // receives str, or Constants.NonBreakingSpace when str is empty.
                        if (item.FieldCode == "GYR4" && info.Key == "人数要求")
                        {
                            cell.OriginalValue = string.Format(info.Value, string.IsNullOrEmpty(str) ? Constants.NonBreakingSpace : str);
                        }
                        else
                            cell.OriginalValue = info.Value;
                        cell.Style.Width = cellwidth[i - 1];
                        // i is advanced before the skip below, so a skipped cell still uses up its
                        // column number and later cells in the row keep their positions.
                        i++;
                        switch (info.Key)
                        {
                            case "主要管理人员职务":
                                // Example: l = 3, with two items naming this one under 前提, gives
                                // RowSpan 2; l = 1 gives 0; l = -1 gives -2, and then the cell is
                                // left out of the row.
                                cell.RowSpan = l - 1;
                                if (cell.RowSpan == -2) continue;
                                break;
                            case "数据来源":
                                // Same mapping for m: m = 2 gives RowSpan 1, m = 1 gives 0, and m
                                // = -1 gives -2, which leaves the 数据来源 cell out.
                                cell.RowSpan = m - 1;
                                if (cell.RowSpan == -2) continue;
                                break;
                        }
                        // Only 人数要求 is left-aligned; every other column is centered.
                        cell.Style.HorizontalAlignment = info.Key == "人数要求" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    j++;
                    // Each item takes exactly one table row, whether or not some of its cells were
                    // skipped for a merge.
                    rowIndex++;
                    worddt.Rows.Add(row);
                }
            }

            return worddt;
        }
        #endregion
    }
}
