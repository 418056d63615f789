/*
 * Builds in-memory Word table models (a WordDataTable of Row and Cell objects with 1-based row and
 * column indexes, widths, alignment and spans) for two tables. One is a fixed six-column table
 * filled from a bidder file's evaluation list, with vertical merges sized by
 * WordDataTable.GetMergeRowSpan. The other is built from a ProjectTable's columns marked
 * SpecializedInfo and repeats a title row and a header row for each section group. Both methods
 * keep a running row counter that each new cell takes as its RowIndex, and they add rows in
 * display order, starting with a header. Neither method renders anything; each only returns the
 * model.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.Welvovio.VmBuss
{
    public partial class WordEditVmBuss_Welvovio : WordeEditVmBussBase
    {

        /// <summary>
        /// Each dictionary entry becomes one column and reads widths[i - 1], so the widths array
        /// needs one entry per column (six here). Row j = 1 is the header, and every evaluation
        /// item then adds exactly one row.
        /// </summary>
        public static WordDataTable GetWelvovioPrimaryTableNew(BidderFileInfo prjInfo)
        {
            // A list copy that the loop walks and that each GetMergeRowSpan call receives for the
            // current item.
            var items = prjInfo.PrimaryEvaluateInfoList.ToList();
            // The same key serves as both the bookmark name and the table name of the result.
            var key = "welvovio_cgguanli";
            WordDataTable tb = new WordDataTable();
            tb.MarkName = key;
            var j = 1;
            tb.TableName = key;
            //colwidth
            float[] widths = new float[] { 90, 90, 90, 90,200,150 };
            //初始标题
            Dictionary<string, string> dicSunmitWordMarkHead = new Dictionary<string, string>();
            dicSunmitWordMarkHead.Add("XMBH", "项目编号");
            dicSunmitWordMarkHead.Add("TBDW", "投标单位");
            dicSunmitWordMarkHead.Add("ZGFZR", "主管负责人");
            dicSunmitWordMarkHead.Add("BDMC", "标段名称");
            dicSunmitWordMarkHead.Add("FILENAME", "文件名");
            dicSunmitWordMarkHead.Add("SUBMITTIME", "提交时间");
            tb.CellCount = 4;
            Row wordRow = new Row();
            Cell wordCell = new Cell();
            int i = 1;
            foreach (var item in dicSunmitWordMarkHead)
            {
                wordCell = new Cell();
                wordCell.RowIndex = j;
                wordCell.ColIndex = i;
                // Header cells carry the display title, not the code key.
                wordCell.OriginalValue = item.Value;
                wordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                wordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                wordCell.Style.Width = widths[i - 1];
                wordRow.Cells.Add(wordCell);

                i++;
            }
            wordRow.IsHeader = true;
            // After the loop, i is one past the last column, so six entries give a CellCount of 6,
            // replacing the 4 set earlier.
            tb.CellCount = i - 1;
            j++;
            tb.Rows.Add(wordRow);
            if (items != null)
            {
                //项目号
                var projectcode = prjInfo.ProjectInfoList.Where(l => l.Name == "XMBH").Select(l => l.Value).FirstOrDefault();
                // Read once for all rows; this is null when the project list has no XMLX entry.
                var projecttype = prjInfo.ProjectInfoList.Where(l => l.Name == "XMLX").Select(l => l.Value).FirstOrDefault();
                var index = 1;
                foreach (var item in items)
                {

                    // Column numbering restarts for each item, while currRowpos fixes the row
                    // index shared by every cell of this row.
                    i = 1;
                    wordRow = new Row();
                    var currRowpos = j;
                    // The three calls pass growing key lists (bidder; bidder and supervisor; plus
                    // section name), one for each merged column. A result of -1 makes the loop
                    // below drop that column's cell for this row; any other result becomes the
                    // cell's RowSpan.
                    var rowspan = WordDataTable.GetMergeRowSpan(items, item, new string[] { "投标单位" });
                    var rowspan2 = WordDataTable.GetMergeRowSpan(items, item, new string[] { "投标单位", "主管负责人" });
                    var rowspan3 = WordDataTable.GetMergeRowSpan(items, item, new string[] { "投标单位", "主管负责人", "标段名称" });
                    foreach (var subitem in dicSunmitWordMarkHead)
                    {
                        wordCell = new Cell();
                        wordCell.RowIndex = currRowpos;
                        wordCell.ColIndex = i;
                        // The FILENAME column depends on the kind of item. The PSYS test comes
                        // first, so an item from 清标系统 shows the PBJOPENTIME project value whatever
                        // its FieldCode is.
                        if (subitem.Key == "FILENAME" && item.PSYS == "清标系统")
                        {
                            wordCell.OriginalValue = prjInfo.ProjectInfoList.Where(l => l.Name == "PBJOPENTIME").Select(l => l.Value).FirstOrDefault();
                        }
                        else if (subitem.Key == "FILENAME" && item.FieldCode == "SUBMITTIME")
                        {

                            // A missing type (null) also differs from "0", so it produces "/".
                            if (projecttype != "0")
                            {
                                wordCell.OriginalValue = "/";
                            }
                            else
                            {
                                wordCell.OriginalValue = "总包单位版本";
                            }
                        }
                        else if (subitem.Key == "FILENAME" && item.FieldCode == "ZGFZR")
                        {
                            // Only a project type of exactly "0" selects the ZGFZRQM entry; every
                            // other type, including a missing one, selects JZGSZGFZRQM.
                            if (!string.IsNullOrEmpty(projecttype) && projecttype == "0")
                            {
                                // Concatenating with "" turns a missing entry (null from
                                // FirstOrDefault) into an empty string.
                                wordCell.OriginalValue = "" + prjInfo.ProjectInfoList.Where(l => l.Name == "ZGFZRQM").Select(l => l.Value).FirstOrDefault() + "";
                            }
                            else
                            {
                                wordCell.OriginalValue = "" + prjInfo.ProjectInfoList.Where(l => l.Name == "JZGSZGFZRQM").Select(l => l.Value).FirstOrDefault() + "";
                            }
                        }
                        else
                        {
                            // The member is looked up by the display title (subitem.Value), not
                            // the code key; for example, the TBDW column reads the member named
                            // 投标单位.
                            wordCell.OriginalValue = TypeExtension.GetPropertyIncludePrivate<string>(item, subitem.Value);
                        }
                        wordCell.Style.Width = widths[i - 1];
                        // i is advanced before the span checks, so a skipped cell still uses up
                        // its column number. For example, if the TBDW cell is dropped, the ZGFZR
                        // cell still gets ColIndex 3.
                        i++;
                        if (subitem.Key == "TBDW")
                        {
                            //因为需要实现跨行效果
                            if (rowspan == -1)
                            {
                                // The cell is never added, so this row holds fewer cells, and the
                                // spanning cell from an earlier row covers the gap.
                                continue;
                            }

                            wordCell.RowSpan = rowspan;
                        }
                        else if (subitem.Key == "ZGFZR")
                        {
                            //因为需要实现跨行效果
                            if (rowspan2 == -1)
                            {
                                continue;
                            }

                            wordCell.RowSpan = rowspan2;

                        }
                        else if (subitem.Key == "BDMC")
                        {
                            //因为需要实现跨行效果
                            if (rowspan3 == -1)
                            {
                                continue;
                            }

                            wordCell.RowSpan = rowspan3;
                        }
                        // Section name and file name are left-aligned, and all other data columns
                        // are centred.
                        wordCell.Style.HorizontalAlignment = (subitem.Key == "BDMC" || subitem.Key == "FILENAME") ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        wordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        wordRow.Cells.Add(wordCell);

                    }
                    // j advances once per item, even when merged cells were dropped from this row,
                    // so row indexes stay consecutive.
                    j++;
                    index++;
                    tb.Rows.Add(wordRow);
                }

            }



            return tb;
        }


        /// <summary>
        /// Output layout per (bjbh, bdmc) group: a title row, a header row of the SpecializedInfo
        /// columns, then one row per data row, or three blank rows. With no rows at all, it emits a
        /// "无" placeholder title, the header and three blank rows.
        /// </summary>
        public WordDataTable GetXmfxtzgsb(BidderFileInfo bidderFile, ProjectTable tb)
        {
            // The order of these columns sets the header order, and their count becomes CellCount.
            var specialCol = tb.TabColumns.Where(l => l.WordTypeMark == "SpecializedInfo").ToArray();
            WordDataTable wordtb = new WordDataTable();

            wordtb.MarkName = tb.Name;
            wordtb.CellCount = specialCol.Length;
            // A non-empty WordMark replaces the table name as the bookmark name.
            if (!string.IsNullOrEmpty(tb.WordMark))
            {
                wordtb.MarkName = tb.WordMark;
            }
            wordtb.TableName = tb.Name;

            // Enumerable.GroupBy keeps groups in the order each (bjbh, bdmc) pair first appears,
            // so the section numbering below follows that order.
            var tablerow = tb.TabRows.GroupBy(l => new { bjbh = l.bjbh, bdmc = l.bdmc }).Select(l => new { Key = l.Key, Datas = l.ToList() }).ToList();
            int rowSeq = 1;
            var rowIndex = 1;
            // These maps are shared by all groups and keyed by column Id. The first group to see a
            // column fixes its width and alignment for every data cell that follows.
            Dictionary<string, float> dicCellWidth = new Dictionary<string, float>();
            Dictionary<string, string> dicCellHorizonAlign = new Dictionary<string, string>();
            // The header cells of the current group, which serve as the template for blank rows.
            List<Cell> topCells = new List<Cell>();
            Row wordrow = new Row();
            Cell wordcell = new Cell();
            if (tablerow.Count > 0)
            {
                foreach (var item in tablerow)
                {
                    // Cleared for each group, so blank rows copy only this group's header cells.
                    topCells.Clear();
                    wordrow = new Row();
                    var colIndex = 1;
                    //第一行(表头左侧) 
                    wordcell = new Cell();
                    wordcell.RowIndex = rowIndex;
                    wordcell.ColIndex = colIndex;
                    // The title always spans 7 columns, whatever the number of SpecializedInfo
                    // columns.
                    wordcell.ColSpan = 7;
                    // rowSeq numbers the groups from 1, so the second group's title starts with
                    // "2、标段编号：".
                    wordcell.OriginalValue = string.Format("{0}、标段编号：{1}；标段名称：{2}。\r\n", rowSeq++, item.Key.bjbh, item.Key.bdmc);
                    wordcell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                    wordcell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    wordrow.Cells.Add(wordcell);
                    wordtb.Rows.Add(wordrow);
                    rowIndex++;
                    //第二行表头行
                    wordrow = new Row();
                    // colIndex is still 1, because the title cell did not advance it, so header
                    // cells are numbered from 1.
                    foreach (var sub in specialCol)
                    {

                        wordcell = new Cell();
                        wordcell.RowIndex = rowIndex;
                        wordcell.ColIndex = colIndex;
                        wordcell.OriginalValue = sub.Name;
                        wordcell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        wordcell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        var width = Helper.ToInt(sub.Width);
                        if (width == 0)
                        {
                            // A width that converts to 0 falls back to 100.
                            width = 100;
                        }
                        wordcell.Style.Width = width;
                        // Dictionary.Add throws on a duplicate key, and every group adds the same
                        // column Ids, so the check keeps the first value.
                        if (!dicCellWidth.ContainsKey(sub.Id))
                        {
                            dicCellWidth.Add(sub.Id, width);
                        }

                        if (!dicCellHorizonAlign.ContainsKey(sub.Id))
                        {
                            dicCellHorizonAlign.Add(sub.Id, sub.WordHorizontalAlignment);
                        }
                        wordrow.Cells.Add(wordcell);
                        topCells.Add(wordcell);
                        colIndex++;

                    }
                    wordtb.Rows.Add(wordrow);
                    rowIndex++;

                    //当存在数据时处理数据项
                    if (item.Datas != null && item.Datas.Count > 0)
                    {
                        //第三排数据值
                        foreach (var subitem in item.Datas)
                        {
                            colIndex = 1;
                            wordrow = new Row();
                            // Cells without a matching ValidateInfo, or marked IsShowInWordTable
                            // "No", are skipped without advancing colIndex, so shown cells fill
                            // consecutive columns from 1.
                            foreach (var itemProperty in subitem.TabRows)
                            {
                                var cell = itemProperty.Value;
                                ValidateInfo validateInfo = bidderFile.ValidateList.FirstOrDefault(p => p.Id == cell.Id);
                                if (validateInfo != null && validateInfo.IsShowInWordTable != "No")
                                {
                                    wordcell = new Cell();
                                    wordcell.RowIndex = rowIndex;
                                    wordcell.ColIndex = colIndex;
                                    //数据设置
                                    wordcell.Style.Width = dicCellWidth[cell.Id];
                                    wordcell.OriginalValue = cell.Value;
                                    if (validateInfo.TypeInword == "Y/N")
                                    {
                                        // && binds tighter than ||, so this reads as (non-null and
                                        // "false" in any case) or exactly "0". Those values give
                                        // 否; any other value, including null or empty, gives 是.
                                        if (cell.Value != null && cell.Value.ToLower() == "false" || cell.Value == "0")
                                        {
                                            wordcell.OriginalValue = YesOrNo.否.ToString();
                                        }
                                        else
                                        {
                                            wordcell.OriginalValue = YesOrNo.是.ToString();
                                        }
                                    }
                                    else
                                    {
                                        // Parsing uses DateTime.TryParse with the current culture.
                                        // A value that does not parse, or any other type, is kept
                                        // as it is. For example, a time type turns "09:05:00" into
                                        // "9:05:00".
                                        if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(cell.Value) && DateTime.TryParse(cell.Value, out DateTime date))
                                        {
                                            wordcell.OriginalValue = date.ToString("yyyy-M-d");
                                        }
                                        else if (validateInfo.Type.ToLower() == "year" && !string.IsNullOrEmpty(cell.Value) && DateTime.TryParse(cell.Value, out DateTime date2))
                                        {
                                            wordcell.OriginalValue = date2.ToString("yyyy-M");
                                        }
                                        else if (validateInfo.Type.ToLower() == "time" && !string.IsNullOrEmpty(cell.Value) && DateTime.TryParse(cell.Value, out DateTime date3))
                                        {
                                            wordcell.OriginalValue = date3.ToString(@"H:mm:ss");
                                        }
                                        else
                                        {
                                            wordcell.OriginalValue = cell.Value;
                                        }
                                    }
                                    // An Identity of "false" forces centring and ignores the
                                    // column's configured alignment.
                                    if (validateInfo.Identity == "false")
                                    {
                                        wordcell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    }
                                    else
                                    {
                                        // This looks up validateInfo.Id, which equals cell.Id
                                        // here. An alignment string other than Left, Center or
                                        // Right falls back to centre.
                                        switch (dicCellHorizonAlign[validateInfo.Id])
                                        {
                                            case "Left":
                                                wordcell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                                break;
                                            case "Center":
                                                wordcell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                                break;
                                            case "Right":
                                                wordcell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                                break;
                                            default:
                                                wordcell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                                break;
                                        }
                                    }
                                    wordcell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                    wordrow.Cells.Add(wordcell);
                                    colIndex++;
                                }
                            }
                            wordtb.Rows.Add(wordrow);
                            rowIndex++;

                        }
                    }
                    else
                    {
                        //填充3排空数据
                        for (var it = 0; it < 3; it++)
                        {
                            wordrow = new Row();
                            foreach (var cell in topCells)
                            {
                                wordcell = new Cell();
                                wordcell.RowIndex = rowIndex;
                                wordcell.ColIndex = cell.ColIndex;
                                wordcell.ColSpan = cell.ColSpan;
                                wordcell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                wordcell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                wordrow.Cells.Add(wordcell);
                            }
                            wordtb.Rows.Add(wordrow);
                            rowIndex++;
                        }
                    }

                }
            }
            else
            {
                // With no rows at all, the table still gets a "无" title row, the header row and
                // three blank rows, built the same way as in a group.
                var colIndex = 1;
                //第一行(表头左侧) 
                wordrow = new Row();
                wordcell = new Cell();
                wordcell.RowIndex = rowIndex;
                wordcell.ColIndex = colIndex;
                wordcell.ColSpan = 7;
                wordcell.OriginalValue = string.Format(@"无");
                wordcell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                wordcell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                wordrow.Cells.Add(wordcell);
                wordtb.Rows.Add(wordrow);
                rowIndex++;
                //第二行表头行
                wordrow = new Row();
                foreach (var sub in specialCol)
                {

                    wordcell = new Cell();
                    wordcell.RowIndex = rowIndex;
                    wordcell.ColIndex = colIndex;
                    wordcell.OriginalValue = sub.Name;
                    wordcell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    wordcell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    var width = Helper.ToInt(sub.Width);
                    if (width == 0)
                    {
                        width = 100;
                    }
                    wordcell.Style.Width = width;
                    if (!dicCellWidth.ContainsKey(sub.Id))
                    {
                        dicCellWidth.Add(sub.Id, width);
                    }

                    if (!dicCellHorizonAlign.ContainsKey(sub.Id))
                    {
                        dicCellHorizonAlign.Add(sub.Id, sub.WordHorizontalAlignment);
                    }
                    wordrow.Cells.Add(wordcell);
                    topCells.Add(wordcell);
                    colIndex++;

                }
                wordtb.Rows.Add(wordrow);
                rowIndex++;


                // The same three blank rows as for an empty group, cloned from the header cells
                // collected just above.
                for (var it = 0; it < 3; it++)
                {
                    wordrow = new Row();
                    foreach (var cell in topCells)
                    {
                        wordcell = new Cell();
                        wordcell.RowIndex = rowIndex;
                        wordcell.ColIndex = cell.ColIndex;
                        wordcell.ColSpan = cell.ColSpan;
                        wordcell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        wordcell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        wordrow.Cells.Add(wordcell);
                    }
                    wordtb.Rows.Add(wordrow);
                    rowIndex++;
                }
            }
            return wordtb;
        }
    }
}
