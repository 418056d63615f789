/*
 * Builds a Word table model of bidders from a project's rows, with a fixed header row and one data
 * row per project row. A data cell is emitted only when the entry's key matches a validate-info
 * name that is also one of the header labels. Each value is formatted by the validate info's Word
 * type and data type. Row numbering starts at 1, or at 2 when the table title is updated, and runs
 * on without gaps.
 */
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelterix.VmBuss
{
    public partial class WordEditVmBuss_Pelterix : WordeEditVmBussBase
    {
        /// <summary>
        /// Returns null for a missing project; otherwise the first row is always the five-column
        /// header, followed by the converted project rows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private WordDataTable GetBidderQmTable(ProjectTable project, TableValidate table, IList<ValidateInfo> validateInfos)
        {
            if (project == null)
            {
                return null;
            }
            WordDataTable dataTable = new WordDataTable();
            dataTable.MarkName = project.Name;
            // A non-empty WordMark takes precedence over the project name as the table's mark
            // name.
            if (!string.IsNullOrEmpty(table.WordMark))
            {
                dataTable.MarkName = table.WordMark;
            }
            int rowIndex = 1;
            // When the title is updated, the header moves to row 2 and every data row shifts down
            // by one.
            if (table.IsUpdateTableTitle == TrueOrFalse.True.ToString())
            {
                rowIndex = 2;
            }
            dataTable.TableName = project.Name;
            Row row = new Row();
            Cell cell = new Cell();
            int collIndex = 1;
            // The values also act as the filter for data cells, so a field is written only if its
            // validate-info Name equals one of these labels.
            Dictionary<string, string> headerDict = new Dictionary<string, string>();
            headerDict.Add("序号", "序号");
            headerDict.Add("投标人名称", "投标人名称");
            headerDict.Add("投标保证金", "投标保证金");
            headerDict.Add("被接受", "被接受");
            headerDict.Add("不接受说明", "不接受说明");
            // Widths are taken in the dictionary's enumeration order, one per header, so this
            // array must stay as long as the header list.
            var widthList = new float[] { 100f, 400f, 300f, 200f, 200f };
            int countIndex = 0;
            foreach (var item in headerDict)
            {

                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = collIndex;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = widthList[countIndex++];
                row.Cells.Add(cell);
                collIndex++;
            }
            // After five headers collIndex is 6, so CellCount becomes 5.
            dataTable.CellCount = collIndex - 1;
            dataTable.Rows.Add(row);
            rowIndex++;

            if (project.TabRows != null && project.TabRows.Count > 0)
            {
                foreach (var projlist in project.TabRows)
                {
                    collIndex = 1;
                    row = new Row();
                    // Column numbers follow the order of entries within the row and count only
                    // matched entries, so a skipped entry leaves no gap.
                    foreach (var item in projlist.TabRows)
                    {
                        var cellInfo = item.Value;
                        // Only the first validate info with a matching name is used.
                        var valItem = validateInfos.FirstOrDefault(n => n.Name == cellInfo.Key);
                        if (valItem != null && headerDict.ContainsValue(valItem.Name))
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = collIndex;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                            if (valItem.TypeInword == TypeInWordEnum.CheckBox.ToString())
                            {
                                // The comparison with True ignores case, and CommonConst.Yes is
                                // matched exactly; a null value, or any other text, becomes 否.
                                if (cellInfo.Value != null && (cellInfo.Value.ToLower() == TrueOrFalse.True.ToString().ToLower() || cellInfo.Value == CommonConst.Yes))
                                {
                                    cell.OriginalValue = YesOrNo.是.ToString();
                                }
                                else
                                {
                                    cell.OriginalValue = YesOrNo.否.ToString();
                                }
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;

                            }
                            else
                            {
                                DateTime dt;
                                // A date that parses is rewritten in year-month-day form; a value
                                // that fails to parse falls through to the raw text below.
                                if (valItem.Type.ToLower() == CommonConst.DateTime.ToLower() && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt))
                                {
                                    cell.OriginalValue = (dt).ToString("yyyy年MM月dd日");
                                }
                                else if (valItem.Type.ToLower() == "money" && !string.IsNullOrEmpty(cellInfo.Value) && decimal.TryParse(cellInfo.Value, out _))
                                {
                                    cell.OriginalValue = cellInfo.Value;
                                }
                                else if (valItem.Type.ToLower() == "number" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dt))
                                {
                                    cell.OriginalValue = (dt).ToString("默认");
                                }
                                else
                                {
                                    cell.OriginalValue = cellInfo.Value;
                                }
                                // Fields whose Identity is "True" are centred; all others are
                                // left-aligned.
                                if (valItem.Identity == TrueOrFalse.True.ToString())
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                else
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                }
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            }

                            row.Cells.Add(cell);
                            collIndex++;
                        }

                    }
                    // The row is added even when none of its entries matched, so it can hold no
                    // cells while still taking a row number.
                    dataTable.Rows.Add(row);
                    rowIndex++;
                }
            }
            return dataTable;

        }
    }
}
