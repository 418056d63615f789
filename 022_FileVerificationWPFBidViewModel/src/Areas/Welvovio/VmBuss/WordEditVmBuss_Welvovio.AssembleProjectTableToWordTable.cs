/*
 * Turns a ProjectTable into a WordDataTable that is ready to write into a Word document. It builds
 * one header row with five fixed columns, then one row for each source row. Each source field is
 * matched to a ValidateInfo by Mark, and that entry decides the rest: its Name picks the column,
 * its TypeInword and Type decide how the value is shown, and its Identity sets the alignment. Row
 * indexes start at 1, or at 2 when a table title row is kept above the table, and go up by one for
 * each row added.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Welvovio.VmBuss
{
    public partial class WordEditVmBuss_Welvovio:WordeEditVmBussBase
    {
        /// <summary>
        /// Returns null only when projectTable is null. tv supplies the bookmark and title
        /// settings, and list supplies the per-field rules, which are looked up by Mark.
        /// </summary>
        private WordDataTable AssembleProjectTableToWordTable(ProjectTable projectTable, TableValidate tv, IList<ValidateInfo> list)
        {
            if (projectTable == null)
            {
                return null;
            }

            WordDataTable wdTable = new WordDataTable();
            wdTable.MarkName = projectTable.Name;
            //如果设置了在word中插入书签，就不用projectTable.Name作为书签名称，而使用TableValidate的WordMark属性
            if (!string.IsNullOrEmpty(tv.WordMark))
            {
                wdTable.MarkName = tv.WordMark;
            }
            // This is the row index of the header row. When IsUpdateTableTitle is Tags.Yes, the
            // header moves to row 2 and row 1 is left for the title, so data rows start at 3
            // instead of 2.
            int startRowIndex = 1;
            //增加表名称行
            if (tv.IsUpdateTableTitle == Tags.Yes)
            {
                startRowIndex = 2;
            }
            wdTable.TableName = projectTable.Name;
            //表头
            Row title = new Row();

            Cell cell = new Cell();
            int cellIndex = 1;
            //设置标题文字
            Dictionary<string, string> dicHeader = new Dictionary<string, string>();
            // Keys and values are the same strings. The order of insertion here fixes the header
            // order and, through Keys.IndexOf below, the column of each data cell.
            dicHeader.Add(Tags.TaskName, Tags.TaskName);
            dicHeader.Add(Tags.AnswerValue, Tags.AnswerValue);
            dicHeader.Add(Tags.AnswerType, Tags.AnswerType);
            dicHeader.Add(Tags.FileName, Tags.FileName);
            dicHeader.Add(Tags.Memo, Tags.Memo);
            // Widths are taken in the same order as the headers, so the first header gets 100 and
            // the second gets 400. Each header needs a matching width here, or the index runs past
            // the array.
            float[] arrWidth = { 100f, 400f, 300f, 200f, 200f };
            int arrWidthIndex = 0;
            foreach (var kv in dicHeader)
            {
                cell = new Cell();
                cell.RowIndex = startRowIndex;
                cell.ColIndex = cellIndex;
                cell.OriginalValue = kv.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = arrWidth[arrWidthIndex++];
                title.Cells.Add(cell);
                cellIndex++;
            }

            // cellIndex ends one past the last header, so with five headers CellCount is 5.
            wdTable.CellCount = cellIndex - 1;
            wdTable.Rows.Add(title);
            // Data rows start on the row right after the header.
            startRowIndex++;
            //数据行
            if (projectTable.TabRows != null && projectTable.TabRows.Count > 0)
            {
                // Each source row adds one Row, even when none of its fields end up with a cell,
                // so the data rows keep the order and count of the source rows.
                foreach (var item in projectTable.TabRows)
                {
                    cellIndex = 1;
                    Row dataRow = new Row();
                    //单元格列表
                    foreach (var pair in item.TabRows)
                    {
                        var cellInfo = pair.Value;
                        // A field with no matching ValidateInfo is dropped.
                        var vifo = list.FirstOrDefault(p => p.Mark == cellInfo.Mark);
                        if (vifo != null)
                        {
                            // Only fields whose name matches one of the five header names are
                            // written. Because keys equal values, this is a match by name, and each
                            // cell takes the column of its header name.
                            if (dicHeader.ContainsValue(vifo.Name) == false)
                            {
                                continue;
                            }
                            cell = new Cell();
                            cell.RowIndex = startRowIndex;
                            // Keys enumerate in the same order as the header loop above, so a Name
                            // equal to the third header lands in column 3. Cells are added in
                            // field order, not column order.
                            cell.ColIndex = dicHeader.Keys.ToList().IndexOf(vifo.Name) + 1;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            if (vifo.TypeInword == Tags.FileAppendix)//文件附件,还是用yes或no显示更规范
                            {
                                //如果是yes会no，则写yes或no
                                if (cellInfo.Value != null)
                                {
                                    // The value is lowercased before it is compared with Tags.Yes,
                                    // while Tags.Ok is compared as written. Anything else,
                                    // including an empty string, shows the 否 option.
                                    if (cellInfo.Value.ToLower() == Tags.Yes || cellInfo.Value == Tags.Ok)
                                    {
                                        cell.OriginalValue = YesOrNo.是.ToString();
                                    }
                                    else
                                    {
                                        cell.OriginalValue = YesOrNo.否.ToString();
                                    } 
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
                                // Each date type is compared with its ColTypes name without regard
                                // to case, and its format is used only when the text parses as a
                                // date. Text that fails to parse, or a value of any other type, is
                                // written unchanged, including null.
                                if (vifo.Type.ToLower() == ColTypes.DateTime.ToString().ToLower()
                                    && !string.IsNullOrEmpty(cellInfo.Value)
                                    && DateTime.TryParse(cellInfo.Value, out dt))
                                {
                                    cell.OriginalValue = dt.ToString(ConfigurationSetting.SingleDate);
                                }
                                else if (vifo.Type.ToLower() == ColTypes.ShortDate.ToString().ToLower()
                                    && !string.IsNullOrEmpty(cellInfo.Value)
                                    && DateTime.TryParse(cellInfo.Value, out dt))
                                {
                                    cell.OriginalValue = dt.ToString(ConfigurationSetting.SingleShortDate);
                                }
                                else if (vifo.Type.ToLower() == ColTypes.MonthDate.ToString().ToLower()
                                    && !string.IsNullOrEmpty(cellInfo.Value)
                                    && DateTime.TryParse(cellInfo.Value, out dt))
                                {
                                    cell.OriginalValue = dt.ToString(ConfigurationSetting.MonthDate);
                                }
                                else
                                {
                                    cell.OriginalValue = cellInfo.Value;
                                }

                                // Identity fields are centered, and all others are left aligned.
                                if (vifo.Identity == Tags.Yes)
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                else
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                }
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            }

                            dataRow.Cells.Add(cell);
                            cellIndex++;
                        }
                    }
                    wdTable.Rows.Add(dataRow);
                    startRowIndex++;
                }
            }
            // Rows holds the header row first, followed by the data rows in source order.
            return wdTable;
        }
    }
}
