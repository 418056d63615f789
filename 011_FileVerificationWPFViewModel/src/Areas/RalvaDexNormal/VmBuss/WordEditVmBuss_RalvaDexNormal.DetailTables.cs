/*
 * Builds WordDataTable models for Word export from a bidder file's project tables: an optional
 * header row, then one row per data row, with 1-based row and column indices, widths and
 * alignments. GetRalvaDexNormalDetailTable reads the evaluation method from the project info and
 * finds the detail table. It then works out how many rows each judge-info cell spans by grouping
 * rows on a pair of key columns. GetPscxTable either passes the table to GetNormalTable or, when
 * the project info gives the literal 国际招标, builds it here and puts a fixed block of text in the
 * committee cell. Both methods repeat the same header loop, value formatting and alignment rules,
 * so the two copies run in parallel.
 */
using FileVerification.Common;
using FileVerification.Common.Utils;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormal.VmBuss
{
    public partial class WordEditVmBuss_RalvaDexNormal : WordeEditVmBussBase
    {
        #region 渔网投票明细表



        /// <summary>
        ///  获取渔网投票明细表 
        /// </summary>
        /// <param name="prjinfo"></param>
        /// <returns></returns>
        public static WordDataTable GetRalvaDexNormalDetailTable(BidderFileInfo prjinfo)
        {

            // The evaluation method is the Content of the first project info entry whose Type
            // equals CONST_NUMBER_EvalMethodName. It decides the table name, the column set and
            // which key columns group the judge-info spans below.
            string jsbPsfs = prjinfo.ProjectInfoList
                             .Where(x => x.Type == ConstConfig.CONST_NUMBER_EvalMethodName)
                             .Select(x => x.Content)
                             .FirstOrDefault();

            // Null and empty both take the fallback, so a file with no method entry is handled as
            // the ZHPF case everywhere below.
            if (string.IsNullOrEmpty(jsbPsfs))
            {
                jsbPsfs = ConstConfig.CONST_NUMBER_ZHPF;//默认还是综合评定
            }

            // Only the first project table named SPECIALIZED_TAB_DETAILS is used. Without one the
            // method returns null rather than an empty table, so callers must check for null.
            ProjectTable tab = prjinfo.ProjectTableList.FirstOrDefault(x => x.Name == ConstConfig.SPECIALIZED_TAB_DETAILS);
            if (tab == null)
            {
                return null;
            }
            bool isZhpf = jsbPsfs == ConstConfig.CONST_NUMBER_ZHPF;
            WordDataTable wt = new WordDataTable();
            #region 1.常规表格处理

            // Mark and table name both add the method string to the same prefix, so each
            // evaluation method yields a differently named table; the default case gives the
            // prefix plus CONST_NUMBER_ZHPF.
            wt.MarkName = ConstConfig.CONST_PS_DETAIL_TABLE_NAME + jsbPsfs;
            wt.TableName = ConstConfig.CONST_PS_DETAIL_TABLE_NAME + jsbPsfs;
            wt.CellCount = tab.TabColumns.Count;
            wt.IsHideHeader = tab.IsHideHeader;
            Row r = new Row();
            Cell c = new Cell();
            int ci = 1; // col start index
            int ri = 1; //row start index
            #region 0.根据投票方式获取相应的评委信息以及需要隐藏的列
            // In the ZHPF case the PS_PJFS_PINGWEIINFO column is left out of the header; for other
            // methods every column is kept. Sorting by Index makes ci follow that order.
            List<ProjectSpecializedInfo> allTabColumns = tab.TabColumns
                            .Where(x => (isZhpf && x.Name != ConstConfig.PS_PJFS_PINGWEIINFO) || !isZhpf)
                            .OrderBy(x => x.Index)
                            .ToList();
            // Replaces the unfiltered count set above, so CellCount equals the number of header
            // columns actually built.
            wt.CellCount = allTabColumns.Count;

            // Keyed by column Id, this and the next dictionary let the row loop give each data
            // cell the width and alignment of its header column. Dictionary.Add throws
            // ArgumentException if two columns share an Id.
            Dictionary<string, float> cellWidthDic = new Dictionary<string, float>();

            Dictionary<string, string> cellWordHorizontalAlignment = new Dictionary<string, string>();
            #endregion

            #region 1.1 行标题

            foreach (ProjectSpecializedInfo p in allTabColumns)
            {
                c = new Cell();
                c.RowIndex = ri;
                c.ColIndex = ci;
                c.OriginalValue = p.Name;
                c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                // When Helper.ToInt returns 0 the width becomes 100; any other result is used as
                // is, and the same value goes into both the header cell and cellWidthDic.
                int width = Helper.ToInt(p.Width);
                if (width == 0)
                {
                    width = 100;
                }

                c.Style.Width = width;
                cellWidthDic.Add(p.Id, width);

                cellWordHorizontalAlignment.Add(p.Id, p.WordHorizontalAlignment);
                // With a hidden header the cells are still built, widths and alignments still
                // recorded and ci still advances; only the header row itself is left out.
                if (!tab.IsHideHeader)
                {
                    r.Cells.Add(c);
                }

                ci++;
            }
            // ri moves to 2 only when the header row is emitted; with a hidden header the first
            // data row gets RowIndex 1.
            if (!tab.IsHideHeader)
            {
                r.IsHeader = true;
                wt.Rows.Add(r);
                ri++;
            }

            #endregion
            #region 1.2 行内容
            // A null or empty TabRows leaves just the header row, or no rows at all when the
            // header is hidden.
            if (tab.TabRows != null && tab.TabRows.Count > 0)
            {
                foreach (ProjectSpecializedRowInfo rowInfo in tab.TabRows)
                {
                    // Each data row restarts column numbering at 1, while ri carries on from the
                    // previous row.
                    ci = 1;
                    r = new Row();

                    #region 计算评委信息列需要合并的行数
                    // currentRowIdx holds the judge-info span: -1 means an earlier row already
                    // covers this group, otherwise it is the group size plus one. RowSpan is later
                    // set to currentRowIdx - 1.
                    int currentRowIdx = 0;
                    if (ri <= tab.TabRows.Count + 1)
                    {

                        // The grouping keys depend on the method. ZHPF uses
                        // PS_PJFS_CURRENT_ZWDW_PSYS with PS_PJFS_CURRENT_ZWDW_IDX; other methods
                        // use PS_PJFS_CURRENT_ZWDW_ZWZYGWZC with PS_PJFS_CURRENT_ZWDW_ZWDWZY_IDX.
                        // Every row must carry both keys.
                        if (isZhpf)
                        {

                            //获取该行下面一共有几行
                            string currentPsys = rowInfo.TabRows[ConstConfig.PS_PJFS_CURRENT_ZWDW_PSYS].Value;
                            string currentIdx = rowInfo.TabRows[ConstConfig.PS_PJFS_CURRENT_ZWDW_IDX].Value;
                            // A row is a continuation when any row before it in list order
                            // (compared by reference) has the same key pair, and it then gets -1.
                            // Otherwise its span counts every row in the table whose PSYS parses
                            // to the same integer, so "01" and "1" match, and a non-numeric value
                            // makes int.Parse throw FormatException. Example: PSYS 3, 3, 5 with
                            // IDX 1, 1, 1 gives row one 2 + 1 = 3 (RowSpan 2), row two -1, and row
                            // three 1 + 1 = 2 (RowSpan 1).
                            if (tab.TabRows.TakeWhile(x => !ReferenceEquals(x, rowInfo)).Any(x => x.TabRows[ConstConfig.PS_PJFS_CURRENT_ZWDW_PSYS].Value == currentPsys && x.TabRows[ConstConfig.PS_PJFS_CURRENT_ZWDW_IDX].Value == currentIdx))
                            {
                                //跳过剩余行
                                currentRowIdx = -1;
                            }
                            else
                            {
                                //后面算几行 
                                currentRowIdx = tab.TabRows.Where(x => int.Parse(x.TabRows[ConstConfig.PS_PJFS_CURRENT_ZWDW_PSYS].Value) == int.Parse(currentPsys)).Count() + 1;
                            }
                        }
                        else
                        {
                            //获取该行下面一共有几行
                            string currentPsys = rowInfo.TabRows[ConstConfig.PS_PJFS_CURRENT_ZWDW_ZWZYGWZC].Value;
                            string currentIdx = rowInfo.TabRows[ConstConfig.PS_PJFS_CURRENT_ZWDW_ZWDWZY_IDX].Value;
                            // Same rule as the ZHPF branch, but the group count compares ZWZYGWZC
                            // values as plain strings, so no parsing is done and values must match
                            // exactly.
                            if (tab.TabRows.TakeWhile(x => !ReferenceEquals(x, rowInfo)).Any(x => x.TabRows[ConstConfig.PS_PJFS_CURRENT_ZWDW_ZWZYGWZC].Value == currentPsys && x.TabRows[ConstConfig.PS_PJFS_CURRENT_ZWDW_ZWDWZY_IDX].Value == currentIdx))
                            {
                                //跳过剩余行
                                currentRowIdx = -1;
                            }
                            else
                            {
                                //后面算几行 
                                currentRowIdx = tab.TabRows.Where(x => x.TabRows[ConstConfig.PS_PJFS_CURRENT_ZWDW_ZWZYGWZC].Value == currentPsys).Count() + 1;
                            }
                        }

                    }
                    #endregion
                    // Cells are taken in their own Index order, not header order, and ci counts
                    // only the cells that are shown or skipped for a span.
                    foreach (var item in rowInfo.TabRows.OrderBy(x=>x.Value.Index))
                    {
                        var cellInfo = item.Value;
                        // A cell is emitted only when prjinfo.ValidateList has an entry with its
                        // Id whose IsShowInWordTable is not "否". Other cells are dropped without
                        // advancing ci.
                        var tabHeader = prjinfo.ValidateList.FirstOrDefault(x => x.Id == cellInfo.Id);
                        if (tabHeader != null && tabHeader.IsShowInWordTable != "否")
                        {

                            c = new Cell();
                            c.RowIndex = ri;
                            c.ColIndex = ci;
                            // A cell whose Id was not among the header columns keeps its default width.
                            if (cellWidthDic.ContainsKey(cellInfo.Id))
                            {
                                c.Style.Width = cellWidthDic[cellInfo.Id];
                            }

                            // The judge-info test uses the validate entry's Name, not the cell's
                            // Id or Name.
                            if (tabHeader.Name == ConstConfig.PS_PJFS_PINGWEIINFO)
                            {
                                //评委信息列 按计算的行数合并
                                c.RowSpan = currentRowIdx - 1;
                                // RowSpan -2 comes from a continuation row (currentRowIdx -1). The
                                // cell is not added because the spanning cell above covers it, but
                                // ci still advances so later cells keep their column positions. A
                                // group of n rows gives its first row RowSpan n.
                                if (c.RowSpan == -2)
                                {
                                    ci++;
                                    continue;
                                }
                            }

                            // The raw value is the default, and the branches below may replace it.
                            c.OriginalValue = cellInfo.Value;
                            if (tabHeader.TypeInword == ConstConfig.PS_PJFS_OCI_INPUT_TYPE)//勾x
                            {
                                if (cellInfo.Value != null && (cellInfo.Value.ToLower() == "false" || cellInfo.Value == "否"))
                                {
                                    c.OriginalValue = YesOrNo.是.ToString();
                                }
                                else
                                {
                                    c.OriginalValue = YesOrNo.否.ToString();
                                }
                            }
                            else
                            {
                                // Type is lowercased before comparing, so "RQ-YYYY-MM-DD" also
                                // matches. An empty value, or one that DateTime.TryParse rejects
                                // under the current culture, falls through to the raw text. The
                                // rq-yyyymmddhhmm type is written with dashes and a colon.
                                if (tabHeader.Type.ToLower() == "rq-yyyy-mm-dd" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out DateTime tmptime))
                                {
                                    c.OriginalValue = tmptime.ToString("yyyy-MM-dd");
                                }
                                else if (tabHeader.Type.ToLower() == "rq-yyyymmdd" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out tmptime))
                                {
                                    c.OriginalValue = tmptime.ToString("yyyyMMdd");
                                }
                                else if (tabHeader.Type.ToLower() == "rq-yyyymmddhhmm" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out tmptime))
                                {
                                    c.OriginalValue = tmptime.ToString("yyyy-MM-dd HH:mm");
                                }
                                else
                                {
                                    c.OriginalValue = cellInfo.Value;
                                }
                            }

                            // An Identity of "false" forces centering whatever the column says.
                            // Otherwise the header column's WordHorizontalAlignment picks left,
                            // center or right, and any other value, null included, reaches the
                            // default branch and centers. A cell whose Id has no header column
                            // keeps its default alignment.
                            if (tabHeader.Identity == "false")
                            {
                                c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else if (cellWordHorizontalAlignment.ContainsKey(tabHeader.Id))
                            {
                                string currentAlignment = cellWordHorizontalAlignment[tabHeader.Id];
                                switch (currentAlignment)
                                {
                                    case "left":
                                        c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        break;
                                    case "center":
                                        c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                    case "right":
                                        c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                        break;
                                    default:
                                        c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                }

                            }
                            c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            r.Cells.Add(c);
                            ci++;
                        }


                    }
                    // The row is added even if none of its cells were shown, so every source row
                    // produces a Word row and advances ri.
                    wt.Rows.Add(r);
                    ri++;
                }

            }

            #endregion


            #endregion


            // ri, ci and both dictionaries are local, so each call builds an independent table.
            return wt;
        }

        #endregion

        #region 评审结论 



        /// <summary>
        ///  获取评审情况导出表格
        /// </summary>
        /// <param name="prjinfo"></param>
        /// <param name="tb"></param>
        /// <param name="validates"></param>
        /// <returns></returns>
        public static WordDataTable GetPscxTable(BidderFileInfo prjinfo, ProjectTable tb, IList<ValidateInfo> validates)
        {
            // The test takes the Content of the first project info entry whose Id is not in
            // PS_RESULT_TABLE_FILTER, so entry order in ProjectInfoList matters. Anything other
            // than 国际招标, including a missing entry (null), goes to GetNormalTable with tb and
            // prjinfo.
            if(prjinfo.ProjectInfoList.Where(x =>
                                !ConstConfig.PS_RESULT_TABLE_FILTER.Contains(x.Id)).Select(x => x.Content).FirstOrDefault()!="国际招标")
            {
            return GetNormalTable(tb,prjinfo);    
            }
            // isYwwp is true only when the CONST_SOURCE_JISUANJIENG entry's Content is exactly
            // "否"; a missing entry gives null and therefore false. It chooses which committee text
            // is written below.
            bool isYwwp = prjinfo.ProjectInfoList.Where(x =>
                                                x.Id == ConstConfig.CONST_SOURCE_JISUANJIENG).Select(x => x.Content).FirstOrDefault() == "否";//是否为渔网文件

            #region 1.常规表格处理
            WordDataTable wt = new WordDataTable();
            wt.MarkName = tb.Name;
            // A non-empty WordMark overrides MarkName, while TableName always stays tb.Name.
            if (!string.IsNullOrEmpty(tb.WordMark))
            {
                wt.MarkName = tb.WordMark;
            }
            wt.TableName = tb.Name;
            wt.IsHideHeader = tb.IsHideHeader;
            Row r = new Row();
            Cell c = new Cell();
            int ci = 1; // col start index
            int ri = 1; //row start index

            #region 0.根据投票方式获取相应的评委信息以及需要隐藏的列

            // Unlike the detail table, header columns are filtered by the validates argument. A
            // column is kept when some validate entry has its Id and is not marked "否", which
            // matches the lookup the row loop makes for each cell.
            List<ProjectSpecializedInfo> allTabColumns = tb.TabColumns
                            .Where(x => validates.Any(v => v.Id == x.Id && v.IsShowInWordTable != "否"))
                            .OrderBy(x => x.Index)
                            .ToList();
            wt.CellCount = allTabColumns.Count;

            Dictionary<string, float> cellWidthDic = new Dictionary<string, float>();

            Dictionary<string, string> cellWordHorizontalAlignment = new Dictionary<string, string>();
            #endregion

            #region 1.1 行标题

            // Same header construction as in GetRalvaDexNormalDetailTable: a width of 0 becomes
            // 100, and a duplicate column Id makes Dictionary.Add throw.
            foreach (ProjectSpecializedInfo p in allTabColumns)
            {
                c = new Cell();
                c.RowIndex = ri;
                c.ColIndex = ci;
                c.OriginalValue = p.Name;
                c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                int width = Helper.ToInt(p.Width);
                if (width == 0)
                {
                    width = 100;
                }
                c.Style.Width = width;
                cellWidthDic.Add(p.Id, width);

                cellWordHorizontalAlignment.Add(p.Id, p.WordHorizontalAlignment);
                if (!tb.IsHideHeader)
                {
                    r.Cells.Add(c);
                }
                ci++;
            }
            if (!tb.IsHideHeader)
            {
                r.IsHeader = true;
                wt.Rows.Add(r);
                ri++;
            }

            #endregion
            #region 1.2 行内容
            // No row-span grouping is done here, so every shown cell keeps its default RowSpan.
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                foreach (ProjectSpecializedRowInfo rowInfo in tb.TabRows)
                {
                    ci = 1;
                    r = new Row();

                    foreach (var item in rowInfo.TabRows.OrderBy(x=>x.Value.Index))
                    {
                        var cellInfo = item.Value;

                        // Cells are looked up in the validates argument, not in
                        // prjinfo.ValidateList as the detail table does.
                        var tabHeader = validates.FirstOrDefault(x => x.Id == cellInfo.Id);
                        if (tabHeader != null && tabHeader.IsShowInWordTable != "否")
                        {
                            c = new Cell();
                            c.RowIndex = ri;
                            c.ColIndex = ci;
                            if(cellWidthDic.ContainsKey (cellInfo.Id))
                            { 
                                c.Style.Width = cellWidthDic[cellInfo.Id];
                            }

                            // The fixed text replaces the cell only when its Name is
                            // PS_PJFS_CURRENT_ZWDW_PWH and the same row's
                            // PS_PJFS_CURRENT_ZWDW_PJBHG value equals CONST_NUMBER_WORD_SHI, so
                            // every row must contain that key. All other cells take the normal
                            // formatting path.
                            if (cellInfo.Name == ConstConfig.PS_PJFS_CURRENT_ZWDW_PWH &&
                                rowInfo.TabRows[ConstConfig.PS_PJFS_CURRENT_ZWDW_PJBHG].Value == ConstConfig.CONST_NUMBER_WORD_SHI)
                            {
                                //如果是评委会表格 针对表格的格式进行特定的处理
                                if (isYwwp)
                                {
                                    // Lines are joined with Environment.NewLine. The {0}
                                    // placeholder takes the Content of the first PS_PJFS_PWSPHMD
                                    // entry with ExtType PS_PJFS_PINGWEIINFO_SUB_NAME; if there is
                                    // none, string.Format writes the null as an empty string.
                                    string content = string.Format(
                                       @"评标委员会全体成员详细评分见《排名汇总表》" + System.Environment.NewLine +
                                       "评标委员会成员签名：{0}" + System.Environment.NewLine +
                                       "一般废标后，该成员签名无效。投标人评分低于70分不能进入中标候选人排序。" + System.Environment.NewLine +
                                       "评标委员会推荐排序排列不满3家的，由招标人依法重新组建评标委员会组织评标。"
                                        ,
                                         prjinfo.ProjectInfoList.Where(x =>
                                                    x.Type == ConstConfig.PS_PJFS_PWSPHMD
                                                    && x.ExtType == ConstConfig.PS_PJFS_PINGWEIINFO_SUB_NAME)
                                                    .Select(x => x.Content).FirstOrDefault()
                                                   ,
                                          prjinfo.ProjectInfoList.Where(x =>
                                                    x.Type == ConstConfig.PS_PJFS_PINGYUAN
                                                    && x.ExtType == ConstConfig.PS_PJFS_PINGWEIINFO_SUB_NAME_PHSM)
                                                    .Select(x => x.Content).FirstOrDefault()
                                                   ,
                                          prjinfo.ProjectInfoList.Where(x =>
                                                    x.Type == ConstConfig.PS_PJFS_PWHZZ
                                                    && x.ExtType == ConstConfig.PS_PJFS_PINGWEIINFO_SUB_NAME_PHSM)
                                                    .Select(x => x.Content).FirstOrDefault()

                                                   );
                                    c.OriginalValue = content;
                                }
                                else
                                {
                                    // Outside the isYwwp case the text is fixed and has no
                                    // placeholder, so no project info is read for it.
                                    string content = @"评标委员会全体成员详细评分见《排名汇总表》" + System.Environment.NewLine +
                                        "评标委员会成员签名：" + System.Environment.NewLine +
                                        "一般废标后，该成员签名无效。中标人得分低于70分的，须出具书面说明。";
                                    c.OriginalValue = content;
                                }
                            }
                            else
                            {
                                // The raw value comes first; the yes/no and date handling below
                                // matches the detail-table method line for line.
                                c.OriginalValue = cellInfo.Value;

                                if (tabHeader.TypeInword == ConstConfig.PS_PJFS_OCI_INPUT_TYPE)//勾x
                                {
                                    if (cellInfo.Value != null && (cellInfo.Value.ToLower() == "false" || cellInfo.Value == "否"))
                                    {
                                        c.OriginalValue = YesOrNo.是.ToString();
                                    }
                                    else
                                    {
                                        c.OriginalValue = YesOrNo.否.ToString();
                                    }
                                }
                                else
                                {
                                    // Same date rules as the detail table: lowercase type names,
                                    // empty or unparsable values kept as typed, and
                                    // rq-yyyymmddhhmm written with dashes and a colon.
                                    if (tabHeader.Type.ToLower() == "rq-yyyy-mm-dd" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out DateTime tmptime))
                                    {
                                        c.OriginalValue = tmptime.ToString("yyyy-MM-dd");
                                    }
                                    else if (tabHeader.Type.ToLower() == "rq-yyyymmdd" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out tmptime))
                                    {
                                        c.OriginalValue = tmptime.ToString("yyyyMMdd");
                                    }
                                    else if (tabHeader.Type.ToLower() == "rq-yyyymmddhhmm" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out tmptime))
                                    {
                                        c.OriginalValue = tmptime.ToString("yyyy-MM-dd HH:mm");
                                    }
                                    else
                                    {
                                        c.OriginalValue = cellInfo.Value;
                                    }
                                }

                            }

                            // Same alignment rules as the detail table: Identity "false" centers,
                            // otherwise the header column's setting decides, and an unknown or
                            // null setting centers.
                            if (tabHeader.Identity == "false")
                            {
                                c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else if (cellWordHorizontalAlignment.ContainsKey(tabHeader.Id))
                            {

                                string currentAlignment = cellWordHorizontalAlignment[tabHeader.Id];
                                switch (currentAlignment)
                                {
                                    case "left":
                                        c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        break;
                                    case "center":
                                        c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                    case "right":
                                        c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                        break;
                                    default:
                                        c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                }

                            }
                            c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            r.Cells.Add(c);
                            ci++;
                        }


                    }
                    // As in the detail table, each source row yields a Word row even when all its
                    // cells were hidden.
                    wt.Rows.Add(r);
                    ri++;
                }
            }

            #endregion


            #endregion

            // Returns the built model when the 国际招标 test passes; the other case returned
            // GetNormalTable's result at the top.
            return wt;
        }

        #endregion


    }
}
