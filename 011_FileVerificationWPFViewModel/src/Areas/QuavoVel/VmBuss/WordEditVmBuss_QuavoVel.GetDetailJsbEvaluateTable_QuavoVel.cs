using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss
{
    /// <summary>
    /// Builds the technical scoring summary table for the QuavoVel area. The configuration version
    /// chooses the layout, and the lot flag chooses the column set.
    /// </summary>
    public partial class WordEditVmBuss_QuavoVel : WordeEditVmBussBase
    {

        /// <summary>
        /// Reads UpdateVersionInfo.ConfigUpdateVersion, TechArticlesList and ProjectInfoList from
        /// prjInfo, and none of these are null-checked except the article list. NoInlining keeps
        /// the JIT from inlining this method into its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordDataTable GetDetailJsbEvaluateTable_QuavoVel( BidderFileInfo prjInfo)
        {
            if (FormatHelper.SortIdxCompare(prjInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.1.0.13", true))
                return GetDetailJsbEvaluateTable_QuavoVel_ForDefault(prjInfo);
            var techReviewArticles = prjInfo.TechArticlesList;

            #region 构建表格

            // The same name is used as both MarkName and TableName here.
            string tableName = "技术评分明细汇总表";

            WordDataTable table = new WordDataTable();
            table.MarkName = tableName;
            table.TableName = tableName;
            // colsWidth is indexed by column number minus one, so its length must match CellCount.
            // Both are replaced together when the layout switches to seven columns.
            float[] colsWidth = new float[] { 50, 110, 90, 200, 100, 100 };
            // Each key is both a column id and its header text, and enumeration order fixes the
            // column order. The values are unused except for Title, which is overwritten per group
            // before the body cells read it.
            var nodeDic = new Dictionary<string, string>
                {
                    { "Sn", "" },
                    { "Title", "" },
                    { "SecondName", "" },
                    { "TitleClassify", "" },
                    { "是否为强制项", "" },
                    { "Criteria", "" }
                };
            table.CellCount = 6;
            // A missing "DIV(是否分包)" entry gives null, which falls to the default case and leaves
            // img empty.
            var div = prjInfo.ProjectInfoList.Where(w => w.Name == "DIV(是否分包)").Select(s => s.Value)
             .FirstOrDefault();
            string img = "";
            string org = "";
            switch (div)
            {
                case "1":
                    img = prjInfo.ProjectInfoList.Where(w => w.Name == "IMG_110113猪肝供应商评分记录（固定）").Select(s => s.Value)
            .FirstOrDefault();
                    org = prjInfo.ProjectInfoList.Where(w => w.Name == "TXT_110113猪肝供应商评分记录（固定）").Select(s => s.Value)
             .FirstOrDefault();
                    break;
                case "2":
                    img = "否";
                    org = prjInfo.ProjectInfoList.Where(w => w.Name == "TXT_110114猪肝供应商评分记录（固定）").Select(s => s.Value)
             .FirstOrDefault();
                    break;
                case "3":
                    img = "否";
                    org = prjInfo.ProjectInfoList.Where(w => w.Name == "TXT_110115猪肝供应商评分记录（固定）").Select(s => s.Value)
             .FirstOrDefault();
                    break;
                case "4":
                    img = prjInfo.ProjectInfoList.Where(w => w.Name == "IMG_110116猪肝供应商评分记录（固定）").Select(s => s.Value)
            .FirstOrDefault();
                    if (string.IsNullOrEmpty(org))
                        org = "4";
                    break;
                default:
                    break;

            }
            // istrue can only be true in cases 1 and 4, where img is read from project info. Cases
            // 2 and 3 set "否" and the default leaves "", and neither contains "是". Example: img
            // "是" gives the six-column forced-item layout, while null or "否" gives seven columns.
            var istrue = (!string.IsNullOrEmpty(img) && img.Contains("是"));
            Row headerRow = new Row();
            Cell cell = new Cell();
            int colIdx = 1;
            int rowIdx = 1;
            // Without forced items, the forced-item and Criteria keys are removed and
            // CriteriaNode, 扣分 and Criteria are added, so the score range is split into two
            // columns and Criteria is re-added after them.
            if (!istrue)
            {
                nodeDic.Remove("Criteria");
                nodeDic.Remove("是否为强制项");
                nodeDic.Add("CriteriaNode", "");
                nodeDic.Add("扣分", "");
                nodeDic.Add("Criteria", "");
                table.CellCount = 7;
                colsWidth = new float[] { 50, 110, 90, 200, 100, 100, 100 };
            }
            // Header cells all sit on row 1, centred, with the key text and the width of their
            // position in colsWidth.
            foreach (var key_Ih in nodeDic)
            {
                cell = new Cell();
                cell.RowIndex = rowIdx;
                cell.ColIndex = colIdx;
                cell.OriginalValue = key_Ih.Key == "是否为强制项" && !istrue? "评分标准" : key_Ih.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = colsWidth[colIdx-1];
                headerRow.Cells.Add(cell);
                colIdx++;
            }
            headerRow.IsHeader = true;
            // Moves rowIdx to 2 so the first article row follows the header.
            rowIdx++;
            table.Rows.Add(headerRow);

            // With no article list the table holds only the header row.
            if (techReviewArticles != null)
            {
                // Articles sharing Title, TitleClassify and SecondName form one group, and each
                // group becomes a block of consecutive rows, one per article. Groups appear in
                // order of first occurrence in the list.
                var titleGroup = techReviewArticles.GroupBy(tr => new { tr.Title, tr.TitleClassify,tr.SecondName }).ToList();
                int titleIdx = 1;
                foreach (var titleItemLv2 in titleGroup)//titleItem：title + titleClassify + secondName相同的techarticles集合
                {
                    nodeDic["Title"] = titleItemLv2.Key.Title;
                    Row titleRowLv0 = null;
                    int rowIdxLv2 = 0;
                    // All rows for the group are created up front. titleRowLv0 keeps the first row
                    // for the spanning Sn and Title cells, and headerRow is left pointing at the
                    // last row, which then receives every per-article cell below.
                    foreach (var r in titleItemLv2.ToList())//创建相关行
                    {
                        headerRow = new Row();
                        if (rowIdxLv2++ == 0)
                            titleRowLv0 = headerRow;
                        table.Rows.Add(headerRow);
                    }

                    colIdx = 1;
                    foreach (var key_Ih in nodeDic)
                    {
                        if (key_Ih.Key == "Sn")
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIdx;
                            cell.ColIndex = colIdx;
                            cell.Style.Width = colsWidth[0];
                            colIdx++;
                            // RowSpan is the group size minus one: a group of 3 articles gives 2,
                            // and a single article gives 0.
                            cell.RowSpan = titleItemLv2.Count() - 1;
                            // Sn shows the group's 1-based sequence number across the table, not a
                            // per-article number.
                            cell.OriginalValue = (titleIdx++).ToString();
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            titleRowLv0.Cells.Add(cell);
                        }
                        else if (key_Ih.Key == "Title")
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIdx;
                            cell.ColIndex = colIdx;
                            cell.Style.Width = colsWidth[colIdx-1];
                            colIdx++;


                            cell.RowSpan = titleItemLv2.Count() - 1;
                            // The value is the group's Title, stored into nodeDic just before the
                            // rows were created.
                            cell.OriginalValue = key_Ih.Value;
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            titleRowLv0.Cells.Add(cell);
                        }
                        else
                        {
                            // tempRowIdx restarts at the group's first row for each column, so the
                            // n-th article's cell gets RowIndex rowIdx + n − 1 in every column.
                            // Example: a group starting at row 4 with 3 articles gives RowIndex 4,
                            // 5 and 6.
                            var tempRowIdx = rowIdx;
                            foreach (var titleItemLv3 in titleItemLv2.ToList())
                            {
                                cell = new Cell();
                                string tempStr = key_Ih.Key;
                                switch (tempStr)
                                {
                                    case "TitleClassify":
                                        cell.OriginalValue = titleItemLv3.Name;
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        break;
                                    case "SecondName":
                                        cell.OriginalValue = titleItemLv3.TitleNum;
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                    case "是否为强制项":
                                        if (istrue)
                                        {
                                            // The "是否为强制项" key is removed whenever istrue is
                                            // false, so this case is reached only in forced-item
                                            // mode, where the score text is written.
                                            cell.OriginalValue = titleItemLv3.MaxAndMinScore + "（强制项）";
                                        }
                                        else {
                                            cell.OriginalValue = "";
                                        }
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;

                                    case "扣分":
                                    case "DeductNode":
                                        // MaxAndMinScore is read as "low~high", and 扣分 takes the
                                        // part after the tilde: "0~5" gives "5". A value without a
                                        // tilde makes index 1 throw IndexOutOfRangeException, and
                                        // a null value throws NullReferenceException.
                                        cell.OriginalValue = titleItemLv3.MaxAndMinScore.Split('~')[1];
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                    case "CriteriaNode":
                                    case "ScoreNode":
                                        // CriteriaNode takes the part before the tilde, so "0~5"
                                        // gives "0".
                                        cell.OriginalValue = titleItemLv3.MaxAndMinScore.Split('~')[0];
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                    case "Criteria":
                                        cell.OriginalValue =
                                    titleItemLv3.FileNodeNew;
                                        // Criteria is the only column that advances rowIdx, once
                                        // per article, so after the group rowIdx points at the
                                        // next group's first row. Any per-article column
                                        // enumerated after Criteria would start its RowIndex
                                        // values from the advanced value, so this step relies on
                                        // Criteria coming last among the keys.
                                        rowIdx++;
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        break;
                                    default:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                }
                                // The RowIndex is set after the switch, so every column uses the
                                // same running position regardless of which case ran.
                                cell.RowIndex = tempRowIdx++;
                                cell.ColIndex = colIdx;
                                cell.Style.Width = colsWidth[colIdx - 1];
                                

                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                headerRow.Cells.Add(cell);
                            }
                            // colIdx advances once per column, not per article, so all of a
                            // column's cells share one ColIndex.
                            colIdx++;
                        }
                    }

                }
            }

            #endregion

            // Returns the header row plus one row per article, or only the header when the list is
            // null.
            return table;
        }
        /// <summary>
        /// The default layout has six fixed columns and does not read project info. Its 扣分项 column
        /// always shows the score range marked as forced. Groups use only Title and TitleClassify,
        /// so articles that differ only by SecondName share one block.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        WordDataTable GetDetailJsbEvaluateTable_QuavoVel_ForDefault(BidderFileInfo prjInfo)
        {
            var techReviewArticles = prjInfo.TechArticlesList; 

            #region 构建表格

            string tableName = "技术评分明细汇总表";

            WordDataTable table = new WordDataTable();
            // These widths apply only to the body cells, because the header loop below sets no
            // width.
            float[] colsWidth = new float[] { 50, 110, 90, 90, 100, 100 };
            var nodeDic = new Dictionary<string, string>
                {
                    { "Sn", "" },
                    { "Title", "" },
                    { "SecondName", "" },
                    { "TitleClassify", "" },
                    { "扣分项", "" },
                    { "Criteria", "" }
                };
            // No seven-column variant exists here, so CellCount stays 6.
            table.CellCount = 6;
            Row headerRow = new Row();
            Cell cell = new Cell();
            int colIdx = 1;
            int rowIdx = 1;
            // Header cells carry the key text and centring but, unlike the other layout, no
            // Style.Width.
            foreach (var key_Ih in nodeDic)
            {
                cell = new Cell();
                cell.RowIndex = rowIdx;
                cell.ColIndex = colIdx;
                cell.OriginalValue = key_Ih.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                headerRow.Cells.Add(cell);
                colIdx++;
            }
            headerRow.IsHeader = true;
            rowIdx++;
            table.Rows.Add(headerRow);

            if (techReviewArticles != null)
            {
                // Grouping ignores SecondName, so a group's rows can list different SecondName
                // values in their own column.
                var titleGroup = techReviewArticles.GroupBy(tr => new { tr.Title, tr.TitleClassify }).ToList();
                int titleIdx = 1;
                foreach (var titleItemLv2 in titleGroup)//titleItem：title + titleClassify相同的techarticles集合
                {
                    nodeDic["Title"] = titleItemLv2.Key.Title;
                    Row titleRowLv0 = null;
                    int rowIdxLv2 = 0;
                    foreach (var r in titleItemLv2.ToList())//创建相关行
                    {
                        headerRow = new Row();
                        if (rowIdxLv2++ == 0)
                            titleRowLv0 = headerRow;
                        table.Rows.Add(headerRow);
                    }

                    colIdx = 1;
                    foreach (var key_Ih in nodeDic)
                    {
                        if (key_Ih.Key == "Sn")
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIdx;
                            cell.ColIndex = colIdx;
                            cell.Style.Width = colsWidth[0];
                            colIdx++;
                            // Same span rule as the other layout: group size minus one.
                            cell.RowSpan = titleItemLv2.Count() - 1;
                            cell.OriginalValue = (titleIdx++).ToString();
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            titleRowLv0.Cells.Add(cell);
                        }
                        else if (key_Ih.Key == "Title")
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIdx;
                            cell.ColIndex = colIdx;
                            cell.Style.Width = colsWidth[colIdx - 1];
                            colIdx++;


                            cell.RowSpan = titleItemLv2.Count() - 1;
                            // The first article's FileNodeNew is added in parentheses, so title
                            // "A" with node "B" gives "A(B)", and a null node gives "A()".
                            cell.OriginalValue =
                                key_Ih.Value + "(" + titleItemLv2.Select(s => s.FileNodeNew)
             .FirstOrDefault() + ")";
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            titleRowLv0.Cells.Add(cell);
                        }
                        else
                        {
                            var tempRowIdx = rowIdx;
                            foreach (var titleItemLv3 in titleItemLv2.ToList())
                            {
                                cell = new Cell();
                                string tempStr = key_Ih.Key;
                                switch (tempStr)
                                {
                                    case "TitleClassify":
                                        cell.OriginalValue = titleItemLv3.Name;
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        break;
                                    case "SecondName":
                                        cell.OriginalValue = titleItemLv3.TitleNum;
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                    case "扣分项":
                                        // Low and high scores are joined with a tilde, so 2 and 10
                                        // give "2~10（强制项）".
                                        cell.OriginalValue = titleItemLv3.ScoreLow + "~" + titleItemLv3.ScoreHeight + "（强制项）";
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                    case "Criteria":
                                        cell.OriginalValue = titleItemLv3.FileNodeNew;
                                        // As in the other layout, Criteria advances rowIdx once
                                        // per article and must stay after the other per-article
                                        // keys.
                                        rowIdx++;
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        break;
                                    default:
                                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        break;
                                }
                                cell.RowIndex = tempRowIdx++;
                                cell.ColIndex = colIdx;
                                cell.Style.Width = colsWidth[colIdx - 1];
                                
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                headerRow.Cells.Add(cell);
                            }
                            colIdx++;
                        }
                    }

                }
                // MarkName gets the "（技术分）" suffix only when an article list exists. TableName is
                // never set in this layout, and with a null list MarkName is left unset as well.
                table.MarkName = tableName + "（技术分）";
            }

            #endregion

            // Returns the header plus one row per article, or only the header when no articles
            // exist.
            return table;
        }
    }
}
