/*
 * Builds a WordDataTable for a Word document from a ProjectTable. It writes a header row from a
 * fixed set of five labels, then one data row per source row, keeping a cell only when its code
 * matches a ValidateInfo whose Name is among those labels. Each kept value is shaped by its
 * ValidateInfo: judgement-type values become YesOrNo.是 or 否, date types are reformatted when they
 * parse, and other values pass through unchanged. Row numbers start at 1, or 2 when the title is
 * flagged for update, and advance once per row added.
 */
using FileVerification.Business;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.Bid.ViewModel.Areas.KcSj.VmBuss
{
    /// <summary>
    /// 测试菜单 Word编辑页面
    /// </summary>
    public partial class WordEditVmBuss_KcSj : WordeEditVmBussBase
    {

        #region  AA专项工单列表

        /// <summary>
        /// 获取Dataword表格文件
        /// </summary>
        /// <param name="projectTable"></param>
        /// <param name="tableValidate"></param>
        /// <param name="validateInfo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        WordDataTable GetWordTable(ProjectTable projectTable, TableValidate tableValidate, IList<ValidateInfo> validateInfo)
        {
            // A null projectTable yields null rather than an empty table; tableValidate and
            // validateInfo are used later without a null check, so callers must pass them
            // non-null.
            if (projectTable == null)
            {
                return null;
            }
            WordDataTable wordTable = new WordDataTable();
            // MarkName defaults to the table name and is replaced below only when WordMark is
            // non-empty.
            wordTable.MarkName = projectTable.Name;
            if (!string.IsNullOrEmpty(tableValidate.WordMark))
            {
                wordTable.MarkName = tableValidate.WordMark;
            }
            // rowIndex is the 1-based row number stamped on every cell; when IsUpdateTableTitle
            // equals YesOrNo.是 the header sits on row 2, so data starts on row 3 instead of 2.
            int rowIndex = 1;
            if (tableValidate.IsUpdateTableTitle == FileVerification.Common.YesOrNo.是.ToString())
            {
                //标题头设为两行
                rowIndex = 2;
            }
            wordTable.TableName = projectTable.Name;
            Row row = new Row();
            Cell cell = new Cell();
            var cellCount = 1;
            int colIndex = 1;

            // Keys supply the header text and values are matched against ValidateInfo.Name to
            // select data columns; keys and values are identical here, and header columns follow
            // the dictionary's enumeration order.
            Dictionary<string, string> dd = new Dictionary<string, string>();
            dd.Add("章节", "章节");
            dd.Add("试题编码", "试题编码");
            dd.Add("层级6", "层级6");
            dd.Add("专业", "专业");
            dd.Add("教学赋值", "教学赋值");

            // One width per header label, consumed in order through num; a label added to dd
            // without a matching width here would throw IndexOutOfRangeException.
            float[] width1 = new float[] { 100, 300, 300, 300, 200 };
            var num = 0;
            //表头
            foreach (var item in dd)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = width1[num++];
                row.Cells.Add(cell);
                colIndex++;
            }
            // colIndex ends one past the last header column, so with five labels CellCount is 5.
            cellCount = colIndex - 1;
            wordTable.CellCount = cellCount;
            wordTable.Rows.Add(row);
            rowIndex++;


            #region  行数据


            if (projectTable.TabRows != null && projectTable.TabRows.Count > 0)
            {
                foreach (var item in projectTable.TabRows)
                {
                    colIndex = 1;
                    row = new Row();
                    // Data cells follow the order of item.TabRows, not the header order, and
                    // colIndex advances only for kept cells, so a row with unmatched codes is
                    // shorter than the header and its cells shift left.
                    foreach (var item2 in item.TabRows)
                    {
                        var cellInfo = item2.Value;
                        // The first ValidateInfo with the same Code decides whether and how the
                        // cell is written; codes with no match, or whose Name is not in dd, are
                        // skipped.
                        ValidateInfo g = validateInfo.FirstOrDefault(v => v.Code == item2.Key);
                        if (g != null)
                        {
                            if (dd.ContainsValue(g.Name))
                            {
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.ColIndex = colIndex;
                                cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                                // For judgement fields a null value becomes YesOrNo.是; otherwise
                                // only a value equal to YesOrNo.是, as given or lower-cased, gives
                                // 是, and anything else, including an empty string, gives 否.
                                if (g.TypeInword == WordVmValidateInfo.判断.ToString())
                                {
                                    //将“是”“否”转变成“1、0”
                                    if (cellInfo.Value != null)
                                    {
                                        if (cellInfo.Value.ToLower() == FileVerification.Common.YesOrNo.是.ToString() || cellInfo.Value == FileVerification.Common.YesOrNo.是.ToString())
                                        {
                                            cell.OriginalValue = FileVerification.Common.YesOrNo.是.ToString();
                                        }
                                        else
                                        {
                                            cell.OriginalValue = FileVerification.Common.YesOrNo.否.ToString();
                                        }
                                    }
                                    else
                                    {
                                        cell.OriginalValue = FileVerification.Common.YesOrNo.是.ToString();
                                    }
                                    cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                else
                                {
                                    DateTime dateValue;
                                    // Each date format applies only when g.Type matches the type
                                    // name case-insensitively and the value parses with
                                    // DateTime.TryParse under the current culture; unparseable or
                                    // empty values fall through to the raw text branch. g.Type
                                    // must be non-null because ToLower is called on it.
                                    if (g.Type.ToLower() == WordVmValidateInfo.日期年月日时分秒.ToString().ToLower() && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dateValue))
                                    {
                                        cell.OriginalValue = dateValue.ToString("yyyy-MM-dd HH:mm:ss");
                                    }
                                    else if (g.Type.ToLower() == WordVmValidateInfo.日期年月日.ToString().ToLower() && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dateValue))
                                    {
                                        cell.OriginalValue = dateValue.ToString("yyyy年MM月dd日");
                                    }
                                    else if (g.Type.ToLower() == WordVmValidateInfo.日期年月.ToString().ToLower() && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dateValue))
                                    {
                                        cell.OriginalValue = dateValue.ToString("yyyy年MM月");
                                    }
                                    else
                                    {
                                        cell.OriginalValue = cellInfo.Value;
                                    }
                                    //单行为居中
                                    if (g.Identity == FileVerification.Common.YesOrNo.是.ToString())
                                    {
                                        cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    }
                                    else
                                    {
                                        cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    }
                                    cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                                }
                                row.Cells.Add(cell);
                                colIndex++;
                            }
                        }
                    }
                    // Every source row is added, even when none of its cells matched, so the table
                    // can contain empty rows that still consume a row number.
                    wordTable.Rows.Add(row);
                    rowIndex++;
                }
            }
            #endregion
            return wordTable;
        }


        #endregion

    }
}
