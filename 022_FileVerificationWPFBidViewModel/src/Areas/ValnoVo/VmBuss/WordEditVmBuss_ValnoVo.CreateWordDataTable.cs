/*
 * Builds WordDataTable models for Word bookmarks out of project table data. Each model is a list
 * of rows whose cells carry 1-based row and column indices, display text, alignment and, for
 * headers, a width. CreateWordDataTable writes one fixed five-column header row. It then adds one
 * body row per source row, keeping only cells whose validation entry names one of those headers.
 * GetBidderCymdSituation either hands off to GetBidderCymdSituationOld or builds a two-level,
 * ten-column header and fills it from the implementation-stage table, or with three blank rows.
 * Both paths format values the same way: button cells become 是/否, parseable date and time types
 * are reformatted, and anything else is copied unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using Caliburn.Micro;

namespace FileVerification.WPF.Bid.ViewModel.Areas.ValnoVo.VmBuss
{
    public partial class WordEditVmBuss_ValnoVo : WordeEditVmBussBase
    {
        /// <summary>
        /// Returns null only when tableInfo is null; tableValidate is read at once, so callers pass
        /// a non-null one. Each source cell is matched to its ValidateInfo in valList through
        /// CellMark, and that entry decides whether the cell is kept and how its text is formatted.
        /// </summary>
        private WordDataTable CreateWordDataTable(ProjectTable tableInfo, TableValidate tableValidate, IList<ValidateInfo> valList)
        {
            if (tableInfo == null)
            {
                return null;
            }
            WordDataTable wordTable = new WordDataTable();
            // The bookmark name defaults to the table name and is replaced by
            // tableValidate.WordMark when that is non-empty.
            wordTable.MarkName = tableInfo.Name;
            if (!string.IsNullOrEmpty(tableValidate.WordMark))
            {
                wordTable.MarkName = tableValidate.WordMark;
            }
            // The header goes on row 1, or on row 2 when IsUpdateTableTitle equals the description
            // of ValnoVoWordMark.是. In that case body rows start at 3 instead of 2.
            int rowIdx = 1;
            if (tableValidate.IsUpdateTableTitle == ValnoVoWordMark.是.GetDescription())
            {
                rowIdx = 2;
            }
            wordTable.TableName = tableInfo.Name;
            // rowInfo first holds the header row and is then replaced by a new Row for each body
            // row. tmpWordCell is likewise rebuilt for every cell.
            Row rowInfo = new Row();
            Cell tmpWordCell = new Cell();
            int cellIdx = 1;

            // Keys and values are the same header texts, and the dictionary serves two jobs: it
            // yields the header cells and it filters body cells at the ContainsValue check below.
            // Add throws on a duplicate key, so the five descriptions must differ.
            Dictionary<string, string> tableTh = new Dictionary<string, string>();
            tableTh.Add(ValnoVoColWordMark.序号.GetDescription(), ValnoVoColWordMark.序号.GetDescription());
            tableTh.Add(ValnoVoColWordMark.投标申请人名称.GetDescription(), ValnoVoColWordMark.投标申请人名称.GetDescription());
            tableTh.Add(ValnoVoColWordMark.短信息服务号码.GetDescription(), ValnoVoColWordMark.短信息服务号码.GetDescription());
            tableTh.Add(ValnoVoColWordMark.备注.GetDescription(), ValnoVoColWordMark.备注.GetDescription());
            tableTh.Add(ValnoVoColWordMark.变更说明.GetDescription(), ValnoVoColWordMark.变更说明.GetDescription());

            // Widths pair with the headers by position, e.g. 序号 gets 100 and 投标申请人名称 gets 400.
            // colWidthIdx advances once per header, so this array needs at least as many entries
            // as tableTh.
            float[] colWidth = new float[] { (float)100, (float)400, (float)300, (float)200, (float)200 };
            int colWidthIdx = 0;
            foreach (KeyValuePair<string, string> kv in tableTh)
            {
                tmpWordCell = new Cell();
                tmpWordCell.RowIndex = rowIdx;
                tmpWordCell.ColIndex = cellIdx;
                tmpWordCell.OriginalValue = kv.Key;
                tmpWordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                tmpWordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                tmpWordCell.Style.Width = colWidth[colWidthIdx++];
                rowInfo.Cells.Add(tmpWordCell);
                cellIdx++;
            }
            // After five headers cellIdx is 6, so CellCount becomes 5.
            wordTable.CellCount = cellIdx - 1;
            wordTable.Rows.Add(rowInfo);
            // Moves past the header so the first body row is numbered one below it.
            rowIdx++;
            // With missing or empty TabRows the result holds only the header row.
            if (tableInfo.TabRows != null && tableInfo.TabRows.Count > 0)
            {
                foreach (ProjectSpecializedRowInfo tmpRow in tableInfo.TabRows)
                {
                    // ColIndex counts only the cells that are kept. Cells appear in the order of
                    // the source row, not the header order, and a skipped cell moves every later
                    // cell one column left.
                    cellIdx = 1;
                    rowInfo = new Row();
                    foreach (KeyValuePair<string, ProjectSpecializedInfo> rows in tmpRow.TabRows)
                    {
                        ProjectSpecializedInfo cellInfo = rows.Value;
                        // Takes the first ValidateInfo whose CellMark equals the cell key; a cell
                        // with no such entry is dropped.
                        ValidateInfo tmpValInfo = valList.FirstOrDefault(t => t.CellMark == cellInfo.Key);
                        if (tmpValInfo == null)
                        {
                            continue;
                        }
                        // Keeps the cell only if its validation name equals one of the five header
                        // texts.
                        if (!tableTh.ContainsValue(tmpValInfo.Name))
                        {
                            continue;
                        }
                        tmpWordCell = new Cell();
                        tmpWordCell.RowIndex = rowIdx;
                        tmpWordCell.ColIndex = cellIdx;
                        tmpWordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        // For button cells, "delete" in any letter case or the literal 是 becomes
                        // 是. Any other value, null included, becomes 否, and the cell is centred.
                        if (tmpValInfo.TypeInword == WdCellType.Button.GetDescription())
                        {
                            if (cellInfo.Value != null && (cellInfo.Value.ToLower() == "delete" ||
                            cellInfo.Value == "是"))
                            {

                                tmpWordCell.OriginalValue = YesOrNo.是.ToString();
                            }
                            else
                            {
                                tmpWordCell.OriginalValue = YesOrNo.否.ToString();
                            }
                            tmpWordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;

                        }
                        else
                        {
                            DateTime tmpDateTime;
                            // Type is lower-cased before it is compared with the WdCellType
                            // descriptions. If the value is empty or DateTime.TryParse fails, no
                            // branch matches and the raw value is used. This branch zero-pads
                            // month and day (a parsed month 5, day 7 gives 05月07日).
                            if (tmpValInfo.Type.ToLower() == WdCellType.DateTime.GetDescription() && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out tmpDateTime))
                            {
                                tmpWordCell.OriginalValue = tmpDateTime.ToString("yyyy年MM月dd日");
                            }
                            else if (tmpValInfo.Type.ToLower() == WdCellType.Date.GetDescription() && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out tmpDateTime))
                            {
                                // The Date type drops the padding, so the same parsed month 5, day
                                // 7 gives 5月7日.
                                tmpWordCell.OriginalValue = tmpDateTime.ToString("yyyy年M月d日");
                            }
                            else if (tmpValInfo.Type.ToLower() == WdCellType.Time.GetDescription() && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out tmpDateTime))
                            {
                                // The Time type keeps only the 24-hour clock, e.g. a parsed 14:30
                                // gives 14:30.
                                tmpWordCell.OriginalValue = tmpDateTime.ToString("HH:mm");
                            }
                            else
                            {
                                tmpWordCell.OriginalValue = cellInfo.Value;
                            }
                            // Cells whose validation entry has Identity 是 are centred; all other
                            // text is left-aligned.
                            if (tmpValInfo.Identity == YesOrNo.是.ToString())
                            {
                                tmpWordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                tmpWordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            }
                            tmpWordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        }
                        rowInfo.Cells.Add(tmpWordCell);

                        cellIdx++;
                    }
                    // A row is added even when none of its cells matched, which leaves an empty
                    // row in the table.
                    wordTable.Rows.Add(rowInfo);
                    rowIdx++;
                }
            }
            return wordTable;

        }

        /// <summary>
        /// 获取投标人承认目录情况
        /// </summary>
        /// <param name="prjFile"></param>
        /// <param name="inputTableList"></param>
        /// <param name="bidFile"></param>
        /// <param name="markName"></param>
        /// <returns></returns>
        public WordDataTable GetBidderCymdSituation(BidderFileInfo prjFile, List<ProjectTable> inputTableList, BidderFileInfo bidFile, string markName)
        {
            // When FormatHelper.SortIdxCompare of the current update version against "5.1.0"
            // returns false, the whole table comes from GetBidderCymdSituationOld and nothing
            // below runs.
            if (!FormatHelper.SortIdxCompare(prjFile.UpdateVersionInfo.CurrentUpdateVersion, "5.1.0", false))
            {
                //老版本
                return GetBidderCymdSituationOld(prjFile, inputTableList, bidFile, markName);
            }
            string bookMark = markName;
            WordDataTable wordTable = new WordDataTable();
            wordTable.MarkName = markName;
            wordTable.TableName = markName;
            // Ten column positions: five first-row headers at 1–5, four second-row personnel
            // headers at 6–9, and the equipment header at 10.
            wordTable.CellCount = 10;

            // Both header rows go into the table before they are filled. The cells are added later
            // through these references, which fixes the two header rows as the first two rows.
            Row firstHeaderRow = new Row();
            wordTable.Rows.Add(firstHeaderRow);
            Row secondHeaderRow = new Row();
            wordTable.Rows.Add(secondHeaderRow);
            Cell tmpWordCell = new Cell();
            // Collects only the leaf headers, the ones that define a body column. The spanning
            // personnel cell is left out, and the blank-row fallback copies column positions from
            // this list.
            List<Cell> headerCellList = new List<Cell>();

            int existCellIdx = 1;
            tmpWordCell = new Cell();
            tmpWordCell.RowIndex = 1;
            tmpWordCell.RowSpan = 1;
            tmpWordCell.ColIndex = existCellIdx++;
            tmpWordCell.OriginalValue = ValnoVoColWordMark.序号.GetDescription();
            tmpWordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpWordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpWordCell.Style.Width = 200;
            firstHeaderRow.Cells.Add(tmpWordCell);
            headerCellList.Add(tmpWordCell);

            tmpWordCell = new Cell();
            tmpWordCell.RowIndex = 1;
            tmpWordCell.RowSpan = 1;
            tmpWordCell.ColIndex = existCellIdx++;
            tmpWordCell.OriginalValue = ValnoVoColWordMark.资格审查投标申请人的名称.GetDescription();
            tmpWordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpWordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpWordCell.Style.Width = 150;
            firstHeaderRow.Cells.Add(tmpWordCell);
            headerCellList.Add(tmpWordCell);

            tmpWordCell = new Cell();
            tmpWordCell.RowIndex = 1;
            tmpWordCell.RowSpan = 1;
            tmpWordCell.ColIndex = existCellIdx++;
            tmpWordCell.OriginalValue = ValnoVoColWordMark.统一社会信用代码.GetDescription();
            tmpWordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpWordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpWordCell.Style.Width = 150;
            firstHeaderRow.Cells.Add(tmpWordCell);
            headerCellList.Add(tmpWordCell);

            tmpWordCell = new Cell();
            tmpWordCell.RowIndex = 1;
            tmpWordCell.RowSpan = 1;
            tmpWordCell.ColIndex = existCellIdx++;
            tmpWordCell.OriginalValue = ValnoVoColWordMark.资格审查法定代表人姓名.GetDescription();
            tmpWordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpWordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpWordCell.Style.Width = 200;
            firstHeaderRow.Cells.Add(tmpWordCell);
            headerCellList.Add(tmpWordCell);

            tmpWordCell = new Cell();
            tmpWordCell.RowIndex = 1;
            tmpWordCell.RowSpan = 1;
            tmpWordCell.ColIndex = existCellIdx++;
            tmpWordCell.OriginalValue = ValnoVoColWordMark.资格审查投标申请人技术负责人姓名.GetDescription();
            tmpWordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpWordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpWordCell.Style.Width = 140;
            firstHeaderRow.Cells.Add(tmpWordCell);
            headerCellList.Add(tmpWordCell);

            // The personnel group cell sits above the second-row cells. It takes the next ColIndex
            // (6) without advancing existCellIdx, so the first sub-column below it also gets 6.
            tmpWordCell = new Cell();
            tmpWordCell.RowIndex = 1;
            tmpWordCell.ColIndex = existCellIdx;
            tmpWordCell.ColSpan = 3;
            tmpWordCell.OriginalValue = ValnoVoColWordMark.人员.GetDescription();
            tmpWordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpWordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpWordCell.Style.Width = 140;
            firstHeaderRow.Cells.Add(tmpWordCell);

            // The second-row sub-headers take columns 6 to 9 in turn, under the personnel group
            // cell.
            tmpWordCell = new Cell();
            tmpWordCell.RowIndex = 2;
            tmpWordCell.ColIndex = existCellIdx++;
            tmpWordCell.OriginalValue = ValnoVoColWordMark.高级职称.GetDescription();
            tmpWordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpWordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpWordCell.Style.Width = 100;
            secondHeaderRow.Cells.Add(tmpWordCell);
            headerCellList.Add(tmpWordCell);

            tmpWordCell = new Cell();
            tmpWordCell.RowIndex = 2;
            tmpWordCell.ColIndex = existCellIdx++;
            tmpWordCell.OriginalValue = ValnoVoColWordMark.中级职称.GetDescription();
            tmpWordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpWordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpWordCell.Style.Width = 100;
            secondHeaderRow.Cells.Add(tmpWordCell);
            headerCellList.Add(tmpWordCell);

            tmpWordCell = new Cell();
            tmpWordCell.RowIndex = 2;
            tmpWordCell.ColIndex = existCellIdx++;
            tmpWordCell.OriginalValue = ValnoVoColWordMark.初级职称.GetDescription();
            tmpWordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpWordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpWordCell.Style.Width = 150;
            secondHeaderRow.Cells.Add(tmpWordCell);
            headerCellList.Add(tmpWordCell);

            tmpWordCell = new Cell();
            tmpWordCell.RowIndex = 2;
            tmpWordCell.ColIndex = existCellIdx++;
            tmpWordCell.OriginalValue = ValnoVoColWordMark.技术工人.GetDescription();
            tmpWordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpWordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpWordCell.Style.Width = 100;
            secondHeaderRow.Cells.Add(tmpWordCell);
            headerCellList.Add(tmpWordCell);

            // Equipment comes back to row 1 at column 10, after the four sub-columns.
            tmpWordCell = new Cell();
            tmpWordCell.RowIndex = 1;
            tmpWordCell.RowSpan = 1;
            tmpWordCell.ColIndex = existCellIdx++;
            tmpWordCell.OriginalValue = ValnoVoColWordMark.关键设备.GetDescription();
            tmpWordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpWordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpWordCell.Style.Width = 120;
            firstHeaderRow.Cells.Add(tmpWordCell);
            headerCellList.Add(tmpWordCell);

            // Without a 资格审查表 entry that has TabRows, only the two header rows are returned.
            var zgInfo = inputTableList.FirstOrDefault(t => t.Name == ProjectTableDesc.资格审查表.GetDescription());
            if (zgInfo == null || zgInfo.TabRows == null)
            {
                return wordTable;
            }
            // Body rows come from the 实施阶段填报的表 entry, when one is present.
            var ssInfo = inputTableList.FirstOrDefault(t => t.Name == ProjectTableDesc.实施阶段填报的表.GetDescription());
            int cellIdx = 1;
            // Body rows start at 3 because rows 1 and 2 are the headers.
            int tmpRowIdx = 3;
            if (ssInfo != null && ssInfo.TabRows != null && ssInfo.TabRows.Count > 0)
            {
                foreach (ProjectSpecializedRowInfo tmpRow in ssInfo.TabRows)
                {
                    cellIdx = 1;
                    var bodyRow = new Row();
                    foreach (KeyValuePair<string, ProjectSpecializedInfo> rows in tmpRow.TabRows)
                    {
                        ProjectSpecializedInfo cellInfo = rows.Value;
                        // Lookup goes against prjFile.ValidateList. A cell is skipped when it has
                        // no entry or when IsShowInWordTable equals the 否 description. There is no
                        // header-name filter here, so placement depends only on the order of the
                        // kept cells.
                        ValidateInfo tmpValInfo = prjFile.ValidateList.FirstOrDefault(t => t.CellMark == cellInfo.Key);
                        if (tmpValInfo == null || tmpValInfo.IsShowInWordTable == ValnoVoTableValMark.否.GetDescription())
                        {
                            continue;
                        }
                        tmpWordCell = new Cell();
                        tmpWordCell.RowIndex = tmpRowIdx;
                        tmpWordCell.ColIndex = cellIdx;
                        // Button cells use the same 是/否 rule as in CreateWordDataTable but are not
                        // centred here. Their alignment comes from the Identity check below, like
                        // every other cell.
                        if (tmpValInfo.TypeInword == WdCellType.Button.GetDescription())
                        {
                            if (cellInfo.Value != null && (cellInfo.Value.ToLower() == "delete" ||
                            cellInfo.Value == "是"))
                            {

                                tmpWordCell.OriginalValue = YesOrNo.是.ToString();
                            }
                            else
                            {
                                tmpWordCell.OriginalValue = YesOrNo.否.ToString();
                            }
                        }
                        else
                        {
                            DateTime tmpDateTime;
                            if (tmpValInfo.Type.ToLower() == WdCellType.DateTime.GetDescription() && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out tmpDateTime))
                            {
                                tmpWordCell.OriginalValue = tmpDateTime.ToString("yyyy年MM月dd日");
                            }
                            else if (tmpValInfo.Type.ToLower() == WdCellType.Date.GetDescription() && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out tmpDateTime))
                            {
                                tmpWordCell.OriginalValue = tmpDateTime.ToString("yyyy年M月d日");
                            }
                            else if (tmpValInfo.Type.ToLower() == WdCellType.Time.GetDescription() && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out tmpDateTime))
                            {
                                tmpWordCell.OriginalValue = tmpDateTime.ToString("HH:mm");
                            }
                            else
                            {
                                tmpWordCell.OriginalValue = cellInfo.Value;
                            }
                        }
                        // Alignment is decided for every body cell, button cells included: centred
                        // when Identity is 是, otherwise left-aligned.
                        if (tmpValInfo.Identity == YesOrNo.是.ToString())
                        {
                            tmpWordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else
                        {
                            tmpWordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        }
                        tmpWordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        bodyRow.Cells.Add(tmpWordCell);

                        cellIdx++;
                    }
                    wordTable.Rows.Add(bodyRow);
                    tmpRowIdx++;
                }
            }
            else
            {
                // With no usable implementation-stage rows, three blank rows (indices 3 to 5) are
                // written. Each holds one empty cell per leaf header, copying that header's
                // ColIndex and ColSpan so the blanks line up under the header.
                for (int i = 0; i < 3; i++)
                {
                    var tmpBodyRow = new Row();
                    foreach (var tmpHeaderCell in headerCellList)
                    {
                        tmpWordCell = new Cell();
                        tmpWordCell.RowIndex = tmpRowIdx;
                        tmpWordCell.ColIndex = tmpHeaderCell.ColIndex;
                        tmpWordCell.ColSpan = tmpHeaderCell.ColSpan;
                        tmpWordCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        tmpWordCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        tmpBodyRow.Cells.Add(tmpWordCell);
                    }
                    wordTable.Rows.Add(tmpBodyRow);
                    tmpRowIdx++;
                }
            }
            // Returns the two header rows followed by the filled or blank body rows.
            return wordTable;
        }

    }
}
