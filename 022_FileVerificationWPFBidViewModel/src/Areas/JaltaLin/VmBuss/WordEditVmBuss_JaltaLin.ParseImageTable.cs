/*
 * Builds Word table descriptions for the bidder credit section from project table data: a
 * WordDataTable whose Row and Cell entries carry row and column positions, spans, widths and
 * alignment. ParseImageTable writes a one-row header with five fixed titles. It then copies only
 * those source cells whose validation entry's Name matches one of the titles.
 * GetBidderCymdSituation either hands off to GetBidderCymdSituationOld, depending on the project's
 * update version, or writes a fixed two-row, seven-column header with a merged group heading,
 * followed by data rows or blank rows. Both methods turn cell values into display text the same
 * way, and their 1-based row and column counters advance only when a cell is actually added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.JaltaLin.VmBuss
{
    public partial class WordEditVmBuss_JaltaLin : WordeEditVmBussBase
    {        
        /// <summary>
        /// Returns null when t is null. Otherwise the result always holds the header row, followed
        /// by one row per entry in t.TabRows. tableValidate supplies the bookmark override and the
        /// title-row offset. needValidateList maps each source cell's CellMark to the validation
        /// entry that decides whether the cell is shown and how it is formatted.
        /// </summary>
        private WordDataTable ParseImageTable(ProjectTable t,TableValidate tableValidate, IList<ValidateInfo> needValidateList)
        {
            if (t == null)
            {
                return null;
            }
            WordDataTable tab = new WordDataTable();
            tab.MarkName = t.Name;
            // A non-empty WordMark replaces the table name as the bookmark name, while TableName
            // below still takes t.Name.
            if (!string.IsNullOrEmpty(tableValidate.WordMark))
            {
                tab.MarkName = tableValidate.WordMark;
            }
            int currentRowIndex = 1;
            // When IsUpdateTableTitle is 是, the header is written at row 2 instead of row 1, so
            // every later row index shifts down by one.
            if (tableValidate.IsUpdateTableTitle == "是")
            {
                currentRowIndex = 2;
            }
            tab.TableName = t.Name;
            Row r = new Row();
            Cell c = new Cell();
            int cellIdx = 1;
            // Keys and values are identical. The keys give the header text in insertion order, and
            // the values are matched against validateInfo.Name to pick which source cells are
            // copied.
            Dictionary<string, string> dicTopTitle = new Dictionary<string, string>();
            dicTopTitle.Add("单位名称", "单位名称");
            dicTopTitle.Add("项目负责人", "项目负责人");
            dicTopTitle.Add("企业信用等级", "企业信用等级");
            dicTopTitle.Add("所得税缴税金额", "所得税缴税金额");
            dicTopTitle.Add("劳动关系", "劳动关系");
            // Widths are taken by position, one per title, so coW needs at least as many entries
            // as dicTopTitle or the indexer throws.
            float[] coW = { 100f, 400f, 300f, 200f, 200f };
            int cc = 0;
            foreach (var v in dicTopTitle)
            {                
                c= new Cell();
                c.RowIndex = currentRowIndex;
                c.ColIndex = cellIdx;
                c.OriginalValue = v.Key;
                c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                c.Style.Width = coW[cc++];
                r.Cells.Add(c);
                cellIdx++;
            }
            // cellIdx ends one past the last column, for example 6 after five titles, so CellCount
            // becomes 5.
            tab.CellCount = cellIdx-1;
            tab.Rows.Add(r);
            currentRowIndex++;
            if (t.TabRows != null && t.TabRows.Count > 0)
            {
                foreach (var row in t.TabRows)
                {
                    cellIdx = 1;
                    r = new Row();
                    // Data cells are placed in the order the source row lists them, not in title
                    // order. The column counter moves only for cells that pass the filter, so kept
                    // cells are packed into consecutive columns from 1.
                    foreach (var cell in row.TabRows)
                    {
                        var cellInfo = cell.Value;
                        // The first entry whose Markvalue equals the cell's CellMark is used. A
                        // cell with no entry, or whose entry's Name is not one of the five titles,
                        // is dropped.
                        var validateInfo = needValidateList.FirstOrDefault(e => e.Markvalue == cellInfo.CellMark);
                        if (validateInfo!=null&& dicTopTitle.ContainsValue(validateInfo.Name))
                        {
                            c = new Cell();
                            c.RowIndex = currentRowIndex;
                            c.ColIndex = cellIdx;
                            c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            // Check cells are reduced to 是 or 否: only 是 or √ count as yes, and
                            // anything else, including a null value, becomes 否. These cells are
                            // always centered, regardless of Identity.
                            if (validateInfo.TypeInword == "check")
                            {
                                if (cellInfo.Value != null)
                                {
                                    if (cellInfo.Value.ToLower() == "是" || cellInfo.Value == "√")
                                        c.OriginalValue = YesOrNo.是.ToString();
                                    else
                                        c.OriginalValue = YesOrNo.否.ToString();
                                }
                                else
                                    c.OriginalValue = YesOrNo.否.ToString();
                                c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                DateTime outDateTime;
                                // Type is compared in lower case, so Date and DATE also match. If
                                // the value is empty or DateTime.TryParse fails, the raw text is
                                // kept. For a parsed year Y, month 3, day 5, date gives Y年3月,
                                // fulldate gives Y年3月5日 and monthdate gives Y年03月.
                                if (validateInfo.Type.ToLower() == "date"
                                        && !string.IsNullOrEmpty(cellInfo.Value)
                                        && DateTime.TryParse(cellInfo.Value, out outDateTime))
                                {
                                    c.OriginalValue = outDateTime.ToString("yyyy年M月");
                                }
                                else if (validateInfo.Type.ToLower() == "fulldate"
                                        && !string.IsNullOrEmpty(cellInfo.Value)
                                        && DateTime.TryParse(cellInfo.Value, out outDateTime))
                                {
                                    c.OriginalValue = outDateTime.ToString("yyyy年M月d日");
                                }
                                else if (validateInfo.Type.ToLower() == "monthdate"
    && !string.IsNullOrEmpty(cellInfo.Value)
    && DateTime.TryParse(cellInfo.Value, out outDateTime))
                                {
                                    c.OriginalValue = outDateTime.ToString("yyyy年MM月");
                                }
                                else
                                {
                                    c.OriginalValue = cellInfo.Value;
                                }

                                // Identity equal to 是 centers the text; any other value
                                // left-aligns it.
                                if (validateInfo.Identity == "是")
                                {
                                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                else
                                {
                                    c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                }
                                c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            }
                            r.Cells.Add(c);
                            cellIdx++;
                        }
                    }
                    // The row is added even when no cell passed the filter, so a source row with
                    // no matching cells still produces an empty row.
                    tab.Rows.Add(r);
                    currentRowIndex++;
                }
            }
            return tab;
        }

        /// <summary>
        /// 获取投标人承贸易信用情况
        /// </summary>        
        /// <param name="prjFile"></param>
        /// <param name="inputTableList"></param>
        /// <param name="bidFile"></param>
        /// <param name="markName"></param>
        /// <returns></returns>
        public WordDataTable GetBidderCymdSituation(BidderFileInfo prjFile, List<ProjectTable> inputTableList, BidderFileInfo bidFile,string markName)
        {

            // When FormatHelper.SortIdxCompare on the project's current update version against the
            // fixed version string returns false, the result of GetBidderCymdSituationOld is
            // returned and nothing below runs.
            if (!FormatHelper.SortIdxCompare(prjFile.UpdateVersionInfo.CurrentUpdateVersion, "20190401", false))
            {
                return GetBidderCymdSituationOld(prjFile, inputTableList, bidFile, markName);
            }

            string curMarkName = markName;
            string curBookMarkName = markName;
            //列数固定为7列
            WordDataTable tab = new WordDataTable();
            tab.MarkName = curMarkName;
            tab.TableName = curMarkName;
            tab.CellCount = 7;

            // Both header rows are created and added to the table before any cell is built, which
            // fixes their order as row 1 then row 2.
            Row r = new Row();
            tab.Rows.Add(r);
            Row r2 = new Row();
            tab.Rows.Add(r2);



            Cell c = new Cell();
            // titleList collects the seven leaf header cells, one per final column, and later
            // supplies column positions and spans for blank rows. The merged group heading is not
            // added to it.
            List<Cell> titleList = new List<Cell>();
            int idx = 1;
            c = new Cell();
            c.RowIndex = 1;
            c.RowSpan = 1;
            c.ColIndex = idx++;
            c.OriginalValue = "单位名称";
            c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            c.Style.Width = 200;
            r.Cells.Add(c);
            titleList.Add(c);

            c = new Cell();
            c.RowIndex = 1;
            c.RowSpan = 1;
            c.ColIndex = idx++;
            c.OriginalValue = "项目负责人";
            c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            c.Style.Width = 150;
            r.Cells.Add(c);
            titleList.Add(c);

            c = new Cell();
            c.RowIndex = 1;
            c.RowSpan = 1;
            c.ColIndex = idx++;
            c.OriginalValue = "劳动关系";
            c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            c.Style.Width = 140;
            r.Cells.Add(c);
            titleList.Add(c);

            // The group heading starts at column 4 and spans three columns. idx is not advanced
            // here, so the first sub-heading in row 2 also takes column 4, and the three
            // sub-headings fill columns 4 to 6 beneath it.
            c = new Cell();
            c.RowIndex = 1;
            c.ColIndex = idx;
            c.ColSpan = 3;
            c.OriginalValue = "所得税缴税情况";
            c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            c.Style.Width = 140;
            r.Cells.Add(c);

            // The sub-headings go into r2 with RowIndex 2, continuing the same idx counter used
            // for row 1.
            c = new Cell();
            c.RowIndex = 2;
            c.ColIndex = idx++;
            c.OriginalValue = "企业信用等级";
            c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            c.Style.Width = 100;
            r2.Cells.Add(c);
            titleList.Add(c);


            c = new Cell();
            c.RowIndex = 2;
            c.ColIndex = idx++;
            c.OriginalValue = "金额(数字)";
            c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            c.Style.Width = 100;
            r2.Cells.Add(c);
            titleList.Add(c);


            c = new Cell();
            c.RowIndex = 2;
            c.ColIndex = idx++;
            c.OriginalValue = "金额(大写)";
            c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            c.Style.Width = 150;
            r2.Cells.Add(c);
            titleList.Add(c);

            // This heading returns to row 1 at column 7, after idx has moved past the three
            // sub-heading columns; idx is 8 afterwards.
            c = new Cell();
            c.RowIndex = 1;
            c.RowSpan = 1;
            c.ColIndex = idx++;
            c.OriginalValue = "情况省略";
            c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            c.Style.Width = 120;
            r.Cells.Add(c);
            titleList.Add(c);

            //现在改为取表格数据
            ProjectTable t = inputTableList.FirstOrDefault(e => e.Name == "投标人承贸易信用情况");
            // Without the base table, or when its TabRows is null, only the two header rows are
            // returned. The data rows themselves are read from the XL table looked up next.
            if (t == null || t.TabRows == null)
            {
                return tab;
            }
            ProjectTable tab1 = inputTableList.FirstOrDefault(e => e.Name == "投标人承贸易信用情况XL");
            int curColIdx = 1;
            // Data starts at row 3 because rows 1 and 2 hold the headers.
            int currentRowIndex = 3;
            if (tab1 != null && tab1.TabRows != null && tab1.TabRows.Count > 0)
            {
                foreach (var row in tab1.TabRows)
                {
                    curColIdx = 1;
                    r = new Row();
                    foreach (var cell in row.TabRows)
                    {
                        var cellInfo = cell.Value;
                        // Cells are looked up in prjFile.ValidateList by CellMark. A missing
                        // entry, or IsShowInWordTable equal to 否, drops the cell without advancing
                        // the column counter, so shown cells are packed from column 1.
                        var validateInfo = prjFile.ValidateList.FirstOrDefault(p => p.Markvalue == cellInfo.CellMark);
                        if (validateInfo != null && validateInfo.IsShowInWordTable != YesOrNo.否.ToString())
                        {
                            c = new Cell();
                            c.RowIndex = currentRowIndex;
                            c.ColIndex = curColIdx;
                            // Only 是 or √ map to 是; any other value, including null, maps to 否.
                            if (validateInfo.TypeInword == "check")
                            {

                                if (cellInfo.Value != null)
                                {
                                    if (cellInfo.Value.ToLower() == "是" || cellInfo.Value == "√")
                                        c.OriginalValue = YesOrNo.是.ToString();
                                    else
                                        c.OriginalValue = YesOrNo.否.ToString();
                                }
                                else
                                    c.OriginalValue = YesOrNo.否.ToString();
                            }
                            else
                            {
                                DateTime outDateTime;
                                // Same date handling as in ParseImageTable: an empty or
                                // unparseable value falls through to the raw text.
                                if (validateInfo.Type.ToLower() == "date"
                                        && !string.IsNullOrEmpty(cellInfo.Value)
                                        && DateTime.TryParse(cellInfo.Value, out outDateTime))
                                {
                                    c.OriginalValue = outDateTime.ToString("yyyy年M月");
                                }
                                else if (validateInfo.Type.ToLower() == "fulldate"
                                        && !string.IsNullOrEmpty(cellInfo.Value)
                                        && DateTime.TryParse(cellInfo.Value, out outDateTime))
                                {
                                    c.OriginalValue = outDateTime.ToString("yyyy年M月d日");
                                }
                                else if (validateInfo.Type.ToLower() == "monthdate"
                                        && !string.IsNullOrEmpty(cellInfo.Value)
                                        && DateTime.TryParse(cellInfo.Value, out outDateTime))
                                {
                                    c.OriginalValue = outDateTime.ToString("yyyy年MM月");
                                }
                                else
                                {
                                    c.OriginalValue = cellInfo.Value;
                                }
                            }
                            // Unlike in ParseImageTable, this Identity rule also applies to check
                            // cells, so a check cell is left-aligned unless Identity is 是.
                            if (validateInfo.Identity == "是")
                            {
                                c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            }
                            c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            r.Cells.Add(c);
                            curColIdx++;
                        }
                    }
                    // As in ParseImageTable, a row is added even when all its cells were dropped.
                    tab.Rows.Add(r);
                    currentRowIndex++;
                }
            }
            else
            {
                //填充3行空行
                for (int i = 0; i < 3; i++)
                {
                    // With no usable XL table, three blank rows are written starting at row 3.
                    // Each has one empty cell per titleList entry, copying that entry's column and
                    // span, which gives seven empty cells at columns 1 to 7.
                    r = new Row();
                    foreach (var entry in titleList)
                    {
                        c = new Cell();
                        c.RowIndex = currentRowIndex;
                        c.ColIndex = entry.ColIndex;
                        c.ColSpan = entry.ColSpan;
                        c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        r.Cells.Add(c);
                    }
                    tab.Rows.Add(r);
                    currentRowIndex++;
                }
            }

            return tab;
        }
    }
}
