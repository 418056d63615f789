/*
 * Builds a Word table model (WordDataTable of Rows and Cells) that lists a bidder's past projects
 * from a named ProjectTable inside BidderFileInfo. GetRg_bzpxds_Old first checks the bidder's
 * config version through FormatHelper.SortIdxCompare and hands the whole job to GetRg_bzpxds when
 * that check returns true. Otherwise it builds a simpler six-column table with one header row from
 * a different project table. GetRg_bzpxds builds an eight-column table with three header rows, one
 * row per project (or three blank rows when there are none), and a closing totals row. Both
 * methods reuse the header dictionary as a per-row value buffer, so column positions follow the
 * order in which its keys are enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss
{
    public partial class WordEditVmBuss_RalvaDex : ViewModelBase.Buss.WordeEditVmBussBase
    {
        /// <summary>
        /// Fills the table from top to bottom: header rows, then data rows, then totals. The
        /// counter j tracks the 1-based row index written into each cell and i tracks the 1-based
        /// column index.
        /// </summary>
        private WordDataTable GetRg_bzpxds(BidderFileInfo bidderInfo)
        {
            string markName = "招标评分";
            WordDataTable t = new WordDataTable();
            t.MarkName = markName;
            t.TableName = markName;
            // There is one width per header key, read as widthList[i - 1]. Adding a column without
            // adding a width here makes that lookup go past the end of the list.
            List<float> widthList = new List<float>() { 80, 150, 140, 250, 100, 100, 100, 130 };
            // Keys are the column titles. In the data section each value is overwritten with the
            // current project's text before a row is emitted, so every row is built from this same
            // dictionary.
            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("序号", "");
            header.Add("施工项目名称", "");
            header.Add("工程概算（财政确认审批基本信息）", "");
            header.Add("职务或任何作用（职务要填写总监或副总监，作用指专业）", "");
            header.Add("监理（控制）合同金额（万元）", "");
            header.Add("经费支出金额(万元)", "");
            header.Add("占地面积（万平方米）", "");
            header.Add("合同工期（日历天）", "");
            // The column count is derived from the header dictionary, so it stays at 8 as long as
            // keys are only overwritten and never added later.
            t.CellCount = header.Count;

            // r0 and r1 are appended right away, and r2 is appended only after the header loop.
            // The table's row order is therefore r0, r1, r2, even though r2's cells are given
            // RowIndex 2.
            Row r0 = new Row();
            t.Rows.Add(r0);
            Row r1 = new Row();
            t.Rows.Add(r1);
            Row r2 = new Row();
            #region Header

            Cell tmpCell = new Cell();
            int i = 1;
            int j = 1;
            // Plain columns become a single cell in r0 that spans both header rows. Each of the
            // three amount and area columns gets a title cell in r2 and a sub-title cell in r1
            // instead.
            foreach (KeyValuePair<string, string> kv in header)
            {
                tmpCell = new Cell();
                tmpCell.RowIndex = j;
                tmpCell.ColIndex = i;
                tmpCell.OriginalValue = kv.Key;

                // The same three literal keys are matched again when data rows are aligned.
                // Renaming one key means changing every comparison in this method.
                if (kv.Key != "监理（控制）合同金额（万元）" && kv.Key != "经费支出金额(万元)" && kv.Key != "占地面积（万平方米）")
                {
                    tmpCell.RowSpan = 2;
                    r0.Cells.Add(tmpCell);
                }
                else
                {
                    // Only the first amount column adds the grouping cell. With ColSpan 2 at
                    // column 5, it covers columns 5 and 6 in the top row. Column 7 has no grouping
                    // cell, so its top-row slot is left without a cell.
                    if (kv.Key == "监理（控制）合同金额（万元）")
                    {
                        Cell combineCell = new Cell();
                        combineCell.RowIndex = j;
                        combineCell.ColIndex = i;
                        combineCell.OriginalValue = "本人参与合同金额";
                        combineCell.ColSpan = 2;
                        r0.Cells.Add(combineCell);
                        combineCell.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                        combineCell.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
                    }
                    // Worked example for the first amount column (i = 5, j = 1): the grouping cell
                    // sits at row 1, column 5; this title cell moves to row 2 in r2; and the
                    // sub-title cell below is tagged row 3, column 5 in r1.
                    tmpCell.RowIndex = j+1;
                    r2.Cells.Add(tmpCell);

                    Cell headerTitle = new Cell();
                    headerTitle.RowIndex = 3;
                    headerTitle.ColIndex = i;
                    // Picks the sub-title by key. The two amount columns get the total-amount
                    // label and the area column gets the total-area label. The last two labels
                    // carry a leading space.
                    headerTitle.OriginalValue = kv.Key == "监理（控制）合同金额（万元）" ? "总金额" : kv.Key == "经费支出金额(万元)" ? " 总金额" : " 总面积";
                    headerTitle.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                    headerTitle.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
                    r1.Cells.Add(headerTitle);
                }

                tmpCell.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                tmpCell.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
                // The width is set only on the per-column title cell. The grouping cell and the
                // sub-title cells keep their default widths.
                tmpCell.Style.Width = widthList[i - 1];
                i++;
            }
            // Data rows start at index 4 because the header occupies row indexes 1 to 3.
            j = 4;
            t.Rows.Add(r2);
            #endregion

            #region 动态填充项目明细行数据
            // Running sums of the three numeric columns, collected while rows are emitted and
            // printed in the totals row.
            decimal totalHt = 0.0M, totalJfzc = 0.0M, totalArea = 0.0M;
            // Only the first project table whose TableName matches this exact string is used. If
            // none matches, the method falls through to the blank-row branch.
            ProjectTable projectList = bidderInfo.ProjectTableList.FirstOrDefault(p => p.TableName == "项目经理-业绩-施工的项目（监理或控制）");
            // Counts the emitted project rows. It stays 0 when the table is missing, when its
            // TabRows is null, or when TabRows is empty, and any of these leads to the placeholder
            // rows below.
            int insertRow = 0;
            if (projectList != null && projectList.TabRows != null)
            {
                foreach (var r in projectList.TabRows)
                {
                    insertRow++;
                    i = 1;
                    // Each field is read by a fixed key from the project row's TabRows and written
                    // straight into the buffer slot for its column.
                    header["序号"] = r.TabRows["2761"].Value;
                    header["施工项目名称"] = r.TabRows["2675"].Value;

                    string htConvert = r.TabRows["2908"].Value;
                    string resHt = "";
                    // Turns the code stored under key "2908" into text for the third column. "1"
                    // and "2" choose different leading phrases, and any other value, including an
                    // empty one, falls to the default. Each format places the check-mark constant
                    // and a line break after the phrase.
                    switch (htConvert)
                    {
                        case "1":
                            resHt = string.Format("本人负责{0}{1}专业监理工作 ", Common.Entities.Constants.WORD_CHECK, Environment.NewLine, Common.Entities.Constants.WORD_UNCHECK);
                            break;
                        case "2":
                            resHt = string.Format("负责{0}{1}专业监理工作 ", Common.Entities.Constants.WORD_CHECK, Environment.NewLine, Common.Entities.Constants.WORD_UNCHECK);
                            break;
                        default:
                            resHt = string.Format("担任{0}{1}总监(副总监)", Common.Entities.Constants.WORD_CHECK, Environment.NewLine, Common.Entities.Constants.WORD_UNCHECK);
                            break;
                    }
                    header["工程概算（财政确认审批基本信息）"] = resHt;

                    string wgzlConvert = r.TabRows["3153"].Value;
                    string resWgzl = "";
                    // Builds two stacked options separated by line breaks. "2" puts the unchecked
                    // mark before the first option and the checked mark before the second; "1" and
                    // any other value put the checked mark on the first option.
                    switch (wgzlConvert)
                    {
                        case "1":
                            resWgzl = string.Format("{0}{1}合格{1}{2}优良",Common.Entities.Constants.WORD_CHECK, Environment.NewLine, Common.Entities.Constants.WORD_UNCHECK);
                            break;
                        case "2":
                            resWgzl = string.Format("{2}{1}合格{1}{0}优良", Common.Entities.Constants.WORD_CHECK, Environment.NewLine, Common.Entities.Constants.WORD_UNCHECK);
                            break;
                        default:
                            resWgzl = string.Format("{0}{1}合格{1}{2}优良", Common.Entities.Constants.WORD_CHECK, Environment.NewLine, Common.Entities.Constants.WORD_UNCHECK);
                            break;
                    }
                    header["职务或任何作用（职务要填写总监或副总监，作用指专业）"] = resWgzl;

                    // The raw text goes into the cell unchanged, and its Helper.ToDecimal value is
                    // added to the matching running total.
                    header["监理（控制）合同金额（万元）"] = r.TabRows["2986"].Value;
                    totalHt +=Helper.ToDecimal( r.TabRows["2986"].Value);
                    header["经费支出金额(万元)"] = r.TabRows["3274"].Value;
                    totalJfzc +=Helper.ToDecimal( r.TabRows["3274"].Value);
                    header["占地面积（万平方米）"] = r.TabRows["3038"].Value;
                    totalArea +=Helper.ToDecimal( r.TabRows["3038"].Value);
                    header["合同工期（日历天）"] = r.TabRows["3339"].Value;

                    // A new Row is created for each project. The header-row variable is reused
                    // here only as a local, and the header rows are already in the table.
                    r2 = new Row();
                    foreach (KeyValuePair<string, string> kv in header)
                    {
                        tmpCell = new Cell();
                        tmpCell.RowIndex = j;
                        tmpCell.ColIndex = i;
                        tmpCell.OriginalValue = kv.Value;
                        tmpCell.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
                        tmpCell.Style.Width = widthList[i - 1];

                        // The serial-number column is centred, the three numeric columns are
                        // right-aligned, and every other column is left-aligned.
                        if (kv.Key == "序号")
                        {
                            tmpCell.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else if (kv.Key == "监理（控制）合同金额（万元）" || kv.Key == "经费支出金额(万元)" || kv.Key == "占地面积（万平方米）")
                        {
                            tmpCell.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalRight;
                        }
                        else
                        {
                            tmpCell.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalLeft;
                        }

                        r2.Cells.Add(tmpCell);
                        i++;
                    }
                    // j advances once per emitted row, so the totals row lands directly after the
                    // last data row.
                    j++;
                    t.Rows.Add(r2);
                }
            }
            if (insertRow == 0)
            {
                // Adds three empty rows so the form still has space to fill in by hand. In this
                // loop every cell keeps the same ColIndex, and no widths are set.
                for (int k = 0; k < 3; k++)
                {
                    r2 = new Row();
                    i = 1;
                    foreach (KeyValuePair<string, string> kv in header)
                    {
                        tmpCell = new Cell();
                        tmpCell.RowIndex = j;
                        tmpCell.ColIndex = i;
                        tmpCell.OriginalValue = "";
                        tmpCell.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                        tmpCell.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;

                        r2.Cells.Add(tmpCell);
                    }
                    t.Rows.Add(r2);
                    j++;
                }
            }
           
            
            #endregion

            #region 合计行

            // The totals row has four cells. Column 1 spans three columns and holds the label, and
            // columns 5, 6 and 7 hold the sums. Columns 4 and 8 get no cell.
            r2 = new Row();
            tmpCell = new Cell();
            tmpCell.RowIndex = j;
            tmpCell.ColIndex = 1;
            tmpCell.ColSpan = 3;
            tmpCell.OriginalValue = "合        计";
            tmpCell.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpCell.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
            r2.Cells.Add(tmpCell);

            tmpCell = new Cell();
            tmpCell.RowIndex = j;
            tmpCell.ColIndex = 5;
            // A zero sum prints as empty text. Otherwise the "0.#" format shows at most one
            // decimal place, so 12.34 prints as "12.3" and 10 prints as "10".
            tmpCell.OriginalValue = totalHt == 0 ? "" : totalHt.ToString("0.#");
            tmpCell.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalRight;
            tmpCell.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
            r2.Cells.Add(tmpCell);

            tmpCell = new Cell();
            tmpCell.RowIndex = j;
            tmpCell.ColIndex = 6;
            tmpCell.OriginalValue = totalJfzc == 0 ? "" : totalJfzc.ToString("0.#");
            tmpCell.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalRight;
            tmpCell.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
            r2.Cells.Add(tmpCell);

            tmpCell = new Cell();
            tmpCell.RowIndex = j;
            tmpCell.ColIndex = 7;
            tmpCell.OriginalValue = totalArea == 0 ? "" : totalArea.ToString("0.#");
            tmpCell.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalRight;
            tmpCell.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
            r2.Cells.Add(tmpCell);
            // The totals row is appended last and the finished table is returned with no further
            // changes.
            t.Rows.Add(r2);
            #endregion
            return t;
        }

        /// <summary>
        /// Entry point that chooses between the two layouts. Callers get the newer eight-column
        /// table whenever the version check passes.
        /// </summary>
        private WordDataTable GetRg_bzpxds_Old(BidderFileInfo bidderInfo)
        {

            // The bidder's ConfigUpdateVersion is compared with a fixed string, and the third
            // argument is passed as true. The return value of the comparison alone decides which
            // layout is built.
            if (FormatHelper.SortIdxCompare(bidderInfo.UpdateVersionInfo.ConfigUpdateVersion, "20200525", true))
            {
                return GetRg_bzpxds(bidderInfo);
            }

            string markName = "招标评分";
            WordDataTable t = new WordDataTable();
            t.MarkName = markName;
            t.TableName = markName;
            // Six relative widths, one per header key, read as widthList[i - 1] just like in the
            // other method.
            List<float> widthList = new List<float>() { 1, 2, 2, 2, 3, 2 };
            Dictionary<string, string> header = new Dictionary<string, string>();
            header.Add("序号", "");
            header.Add("工程项目名称及工程代码", "");
            header.Add("工程地点（项目所在地）", "");
            header.Add("工程概算（财政确认审批基本信息）", "");
            header.Add("职务或任何作用（职务要填写总监或副总监，作用指专业）", "");
            header.Add("本人参与造价的工程量（万元）", "");
            t.CellCount = header.Count;

            Row r0 = new Row();
            Cell tmpCell = new Cell();
            int i = 1;
            int j = 1;
            foreach (KeyValuePair<string, string> kv in header)
            {
                tmpCell = new Cell();
                tmpCell.RowIndex = j;
                tmpCell.ColIndex = i;
                tmpCell.OriginalValue = kv.Key;
                tmpCell.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                tmpCell.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
                tmpCell.Style.Width = widthList[i - 1];

                r0.Cells.Add(tmpCell);

                i++;
            }
            // Here the header is a single row flagged with IsHeader, so data rows start at index
            // 2.
            r0.IsHeader = true;
            j++;
            t.Rows.Add(r0);

            // Reads a different project table than GetRg_bzpxds. When it is missing or has no
            // rows, the result holds only the header row: no blank rows and no totals are added.
            ProjectTable projectList = bidderInfo.ProjectTableList.FirstOrDefault(p => p.TableName == "项目负责人-业绩-主持过的项目（仅限工程造价咨询和政府投资审计）");
            if (projectList != null && projectList.TabRows != null)
            {
                int insertRow = 0;
                foreach (var r in projectList.TabRows)
                {
                    insertRow++;
                    i = 1;
                    // The keys for the serial number, project name and the two coded fields match
                    // the other method. This layout adds a location read from key "3127".
                    header["序号"] = r.TabRows["2761"].Value;
                    header["工程项目名称及工程代码"] = r.TabRows["2675"].Value;
                    header["工程地点（项目所在地）"] = r.TabRows["3127"].Value;

                    string htConvert = r.TabRows["2908"].Value;
                    string resHt = "";
                    switch (htConvert)
                    {
                        case "1":
                            resHt = string.Format("本人负责{0}{1}专业监理工作 ", Common.Entities.Constants.WORD_CHECK, Environment.NewLine, Common.Entities.Constants.WORD_UNCHECK);
                            break;
                        case "2":
                            resHt = string.Format("负责{0}{1}专业监理工作 ", Common.Entities.Constants.WORD_CHECK, Environment.NewLine, Common.Entities.Constants.WORD_UNCHECK);
                            break;
                        default:
                            resHt = string.Format("担任{0}{1}总监(副总监)", Common.Entities.Constants.WORD_CHECK, Environment.NewLine, Common.Entities.Constants.WORD_UNCHECK);
                            break;
                    }
                    header["工程概算（财政确认审批基本信息）"] = resHt;

                    string wgzlConvert = r.TabRows["3153"].Value;
                    string resWgzl = "";
                    switch (wgzlConvert)
                    {
                        case "1":
                            resWgzl = string.Format("{0}{1}合格{1}{2}优良", Common.Entities.Constants.WORD_CHECK, Environment.NewLine, Common.Entities.Constants.WORD_UNCHECK);
                            break;
                        case "2":
                            resWgzl = string.Format("{2}{1}合格{1}{0}优良", Common.Entities.Constants.WORD_CHECK, Environment.NewLine, Common.Entities.Constants.WORD_UNCHECK);
                            break;
                        default:
                            resWgzl = string.Format("{0}{1}合格{1}{2}优良", Common.Entities.Constants.WORD_CHECK, Environment.NewLine, Common.Entities.Constants.WORD_UNCHECK);
                            break;
                    }
                    header["职务或任何作用（职务要填写总监或副总监，作用指专业）"] = resWgzl;
                    // The last column takes the raw text stored under key "3245" without summing
                    // it. This layout has no totals row.
                    header["本人参与造价的工程量（万元）"] = r.TabRows["3245"].Value;

                    // Each project row gets a fresh Row. The serial-number cell is centred and
                    // every other cell is left-aligned.
                    r0 = new Row();
                    foreach (KeyValuePair<string, string> kv in header)
                    {
                        tmpCell = new Cell();
                        tmpCell.RowIndex = j;
                        tmpCell.ColIndex = i;
                        tmpCell.OriginalValue = kv.Value;
                        tmpCell.Style.VerticalAlignment = Common.WdVerticalAlignment.wdAlignVerticalCenter;
                        tmpCell.Style.Width = widthList[i - 1];

                        if (kv.Key == "序号")
                        {
                            tmpCell.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else
                        {
                            tmpCell.Style.HorizontalAlignment = Common.WdHorizontalAlignment.wdAlignHorizontalLeft;
                        }

                        r0.Cells.Add(tmpCell);
                        i++;
                    }
                    j++;
                    t.Rows.Add(r0);
                }
            }
            // Returns the header row followed by any project rows.
            return t;
        }
    }
}
