/*
 * Builds the WordDataTable layouts for three parts of a Word document: a one-column chapter text
 * table, a seven-column table of materials, equipment or services, and the attachment list. Each
 * method finds its source data either by mark name in the ProjectTable list or from the
 * BidderFileInfo. It then emits Row and Cell objects with 1-based RowIndex and ColIndex and
 * alignment styles, and returns the table or list of tables. The chapter table depends on
 * Env_RalvaDex.JsbContentSplit to regroup its source rows. The material table depends on
 * prjFile.ValidateList to decide which cells appear and how their values are formatted. The
 * methods use only locals and their arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Model;

using FileVerification.WPF.ViewModelBase.Buss;
using System.Windows.Controls;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDex;
using System.Runtime.CompilerServices;

using FileVerification.Common;
using FileVerification.Common.Entities;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss
{
    public partial class WordEditVmBuss_RalvaDex:WordeEditVmBussBase
    {
        /// <summary>
        /// 获取章表表格
        /// </summary>
        /// <param name="prjFile"></param>
        /// <param name="inputTableList"></param>
        /// <param name="markName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordDataTable GetChapter2SectionTable(BidderFileInfo prjFile, List<ProjectTable> inputTableList, string markName)
        {
            var dataTable = new WordDataTable();
            dataTable.IsNotFillEmptyRows = true;
            dataTable.MarkName = markName;
            dataTable.TableName = markName;
            // CellCount is 1 because every row this method adds holds exactly one cell.
            dataTable.CellCount = 1;


            // row and cell are reassigned for each emitted line, so these first instances are only
            // initial values.
            Row row = new Row();
            int rowIndex = 1;
            Cell cell = new Cell();
            // Only the first ProjectTable whose Name equals markName is used, and any later table
            // with the same name is ignored.
            var item = inputTableList.FirstOrDefault(m => m.Name == markName);

            // A missing table or null TabRows returns the named table with no rows at all. This
            // differs from the placeholder row written further down, which is used when TabRows
            // exists but lacks the expected keys.
            if (item == null || item.TabRows == null)
            {
                return dataTable;
            }
            else
            {
                // The split path runs only when at least one source row has both a "jldw" key and
                // a "qtbm" key. An empty TabRows, or rows that lack either key, go to the
                // placeholder branch.
                if (item != null && item.TabRows != null && item.TabRows.Count > 0
                    && item.TabRows.Any(m => !(m.TabRows is null) && m.TabRows.Any(x=>x.Key== "jldw") && m.TabRows.Any(x => x.Key == "qtbm")))
                {
                    // 表格是否完整（没被删除过）
                    bool isintact = true;

                    // The source rows are regrouped by Env_RalvaDex.JsbContentSplit, and the loop
                    // below walks those groups rather than item.TabRows directly.
                    IList<ProjectSpecializedRowInfo> list = Env_RalvaDex.JsbContentSplit(prjFile, item.TabRows);
                    // Rows are numbered across all groups, because rowIndex is shared and is never
                    // reset per group.
                    foreach (var item2 in list)
                    {

                        // itemRowsList counts the split groups, not the cells in this group. With
                        // two or more groups a "qtbm" value of "补充提供" is dropped, while a single
                        // group keeps it.
                        var itemRowsList = list.Count;

                        // Cells are visited in the order the group's TabRows enumerates them, and
                        // that order becomes the row order of the output.
                        foreach (var cellInfo in item2.TabRows)
                        {
                            // Only cells other than "jldw" produce a row here. Each
                            // such cell becomes its own one-column row, so rowIndex advances once
                            // per emitted cell.
                            if (cellInfo.Value.Name != "jldw")
                            {
                                row = new Row();
                                row.RowIndex = rowIndex;
                                cell = new Cell();
                                cell.RowIndex = rowIndex;
                                cell.Style.HasBorder = false;
                                cell.ColIndex = 1;
                                // A "qtbm" cell carries text. A cell with any other name except
                                // "qtnr" gets no OriginalValue assigned but is still added as a
                                // row.
                                if (cellInfo.Value.Name == "qtbm")
                                {
                                    // Skipping with continue leaves rowIndex unchanged, so the
                                    // next emitted row takes this index and the numbering has no
                                    // gaps.
                                    if (itemRowsList > 1 && cellInfo.Value.Value == "补充提供")
                                    {
                                        continue;
                                    }

                                    cell.OriginalValue = cellInfo.Value.Value;
                                    // Text longer than 200 characters marks the table as not
                                    // intact. For example, a 250-character value still becomes a
                                    // row, but it suppresses the trailing spacer row.
                                    if (!string.IsNullOrEmpty(cellInfo.Value.Value) && cellInfo.Value.Value.Length > 200)
                                    {
                                        isintact = false;
                                    }
                                }
                                else if (cellInfo.Value.Name == "qtnr")
                                {
                                    // The text is cleared because "qtnr" content is placed in
                                    // Images instead. An empty value produces no row and does not
                                    // affect isintact.
                                    cell.OriginalValue = "";
                                    if (string.IsNullOrEmpty(cellInfo.Value.Value))
                                    {
                                        continue;
                                    }

                                    // The value is a '|'-separated list, so "x|y" becomes the two
                                    // entries "x" and "y". Any non-empty "qtnr" value also marks
                                    // the table as not intact.
                                    cell.Images = cellInfo.Value.Value.Split('|').Select(m => m).ToList();
                                    isintact = false;

                                }



                                // The same left and centre alignment is applied to every emitted
                                // row, whatever its cell name.
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                row.Cells.Add(cell);

                                dataTable.Rows.Add(row);

                                // rowIndex advances only after a row has actually been added to
                                // the table.
                                rowIndex++;
                            }

                        }

                    }

                    // If any long text or image content was seen, the rows are returned without
                    // the spacer row.
                    if (!isintact)
                    {
                        return dataTable;
                    }
                    // An intact table ends with one extra row holding a non-breaking space. For
                    // example, a single group with "jldw", "qtbm" = "abc" and an empty "qtnr"
                    // gives the text row at RowIndex 1 and this row at RowIndex 2.
                    row = new Row();
                    row.RowIndex = rowIndex;

                    cell = new Cell();
                    cell.Style.HasBorder = false;
                    cell.RowIndex = 1;
                    cell.ColIndex = 1;
                    cell.OriginalValue = Constants.NonBreakingSpace;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);

                    dataTable.Rows.Add(row);
                }
                else
                {
                    // Placeholder branch: one borderless row with an empty value, whose
                    // AddContentString holds the note that this chapter has no editable content.
                    row = new Row();
                    row.RowIndex = rowIndex;
                    cell = new Cell();
                    cell.Style.HasBorder = false;
                    cell.RowIndex = 1;
                    cell.ColIndex = 1;
                    cell.OriginalValue = "";
                    cell.AddContentString = "（本章无可编辑内容）";
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);

                    dataTable.Rows.Add(row);

                }
            }
            return dataTable;
        }

        /// <summary>
        /// 获取主要材料、设备或服务表格
        /// </summary>
        /// <param name="prjFile"></param>
        /// <param name="inputTableList"></param>
        /// <param name="markName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordDataTable GetZycljldljhbTable(BidderFileInfo prjFile, List<ProjectTable> inputTableList, string markName)
        {
            // Produces two fixed header rows, then one row per source row, or three empty rows
            // when there is no source data.
            var dataTable = new WordDataTable();

            dataTable.MarkName = markName;
            dataTable.TableName = markName;
            dataTable.CellCount = 7;


            // Both header rows are added to the table first, so they stay rows 1 and 2, ahead of
            // all data rows.
            Row row = new Row();
            dataTable.Rows.Add(row);

            Row row2 = new Row();
            dataTable.Rows.Add(row2);

            Cell cell = new Cell();
            // cellList collects the header cells that define the columns. It is read only when
            // empty rows have to be built.
            List<Cell> cellList = new List<Cell>();

            // colIndex is post-incremented as header cells are placed. After "序号" it is 2, so the
            // group heading and the first sub-header both start at column 2.
            int colIndex = 1;

            cell = new Cell();
            cell.RowIndex = 1;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = "序号";
            cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            row.Cells.Add(cell);
            cellList.Add(cell);

            // Row 2, column 1 holds a single space under "序号", so column 1 has a cell in both
            // header rows.
            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = 1;
            cell.OriginalValue = " ";
            cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            row2.Cells.Add(cell);
            cellList.Add(cell);

            // The group heading spans five columns starting at column 2. colIndex is not advanced
            // here because the row-2 sub-headers start in the same column. This cell is not added
            // to cellList.
            cell = new Cell();
            cell.RowIndex = 1;
            cell.ColIndex = colIndex;
            cell.ColSpan = 5;
            cell.OriginalValue = "主要材料、设备或服务";
            cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 140;
            row.Cells.Add(cell);

            // The row-2 sub-headers take columns 2 through 7 as colIndex runs from 2 up to 8.
            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = "材料名称";
            cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            row2.Cells.Add(cell);
            cellList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = "规格、型号与主要技术参数";
            cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            row2.Cells.Add(cell);
            cellList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = "生产制造商";
            cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 150;
            row2.Cells.Add(cell);
            cellList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = "数量";
            cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            row2.Cells.Add(cell);
            cellList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = "备注";
            cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            row2.Cells.Add(cell);
            cellList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = colIndex++;
            cell.OriginalValue = "第七列";
            cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            row2.Cells.Add(cell);
            cellList.Add(cell);

            // Only the first table whose Name equals markName is read.
            var item = inputTableList.FirstOrDefault(m => m.Name == markName);


            int itemIndex = 1;
            // Data rows start at 3, after the two header rows.
            int rowIndex = 3;


            if (item != null && item.TabRows != null && item.TabRows.Count > 0)
            {
                foreach (var item2 in item.TabRows)
                {
                    // itemIndex restarts at column 1 for each source row.
                    itemIndex = 1;
                    row = new Row();

                    foreach (var cellInfo in item2.TabRows)
                    {
                        
                        cell = new Cell();
                        var cellInfo1 = cellInfo;
                        // Each cell is matched to its ValidateInfo by Id. A cell with no match, or
                        // whose IsShowInWordTable is the string "false", is left out and does not
                        // take up a column.
                        ValidateInfo validateInfo = prjFile.ValidateList.FirstOrDefault(m => m.Id == cellInfo1.Value.Id);
                        if (validateInfo != null && validateInfo.IsShowInWordTable != "false")
                        {
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = itemIndex;
                            var typeInword = validateInfo.TypeInword;
                            // Checkbox fields become the YesOrNo names 是 or 否. A value counts as
                            // checked when its lower-cased form equals ValidationStringTrue, or
                            // when it equals ValidationStringOpenQuestion exactly. A null value
                            // counts as unchecked.
                            if (typeInword == Constants.ValidationTypeCheckboxInWord)
                            {
                                if (cellInfo.Value.Value != null &&
                                    (cellInfo.Value.Value.ToLower()==Constants.ValidationStringTrue || cellInfo.Value.Value==Constants.ValidationStringOpenQuestion))
                                {
                                    cell.OriginalValue = YesOrNo.是.ToString();
                                }
                                else
                                {
                                    cell.OriginalValue = YesOrNo.否.ToString();
                                }
                            }
                            else if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(cellInfo.Value.Value) && DateTime.TryParse(cellInfo.Value.Value, out var d))
                            {
                                // A "date" type (compared case-insensitively) with a parsable
                                // value is written as the year, a two-digit month and a two-digit
                                // day, each followed by its Chinese unit character. A value that
                                // fails DateTime.TryParse falls through to the raw text.
                                cell.OriginalValue = d.ToString("yyyy年MM月dd日");
                            }
                            else if (validateInfo.Type.ToLower() == "ondate" && !string.IsNullOrEmpty(cellInfo.Value.Value) && DateTime.TryParse(cellInfo.Value.Value, out var d2))
                            {
                                // "ondate" keeps only the year and the two-digit month.
                                cell.OriginalValue = d2.ToString("yyyy年MM月");
                            }
                            else if (validateInfo.Type.ToLower() == "currentdate" && !string.IsNullOrEmpty(cellInfo.Value.Value) && DateTime.TryParse(cellInfo.Value.Value, out var d3))
                            {
                                // "currentdate" uses M, so the month has no leading zero, while
                                // the day keeps two digits.
                                cell.OriginalValue = d3.ToString("yyyy年M月dd日");
                            }
                            else
                            {
                                // Any other type, or a date that could not be parsed, is copied as
                                // it stands.
                                cell.OriginalValue = cellInfo.Value.Value;
                            }
                            //居中
                            if (validateInfo.Identity == Constants.ValidationStringTrue)
                            {
                                // An Identity equal to ValidationStringTrue centres the cell, and
                                // every other value leaves it left-aligned.
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            }

                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cell);
                            // itemIndex advances only for cells that are included, so hidden
                            // fields close up instead of leaving empty columns. For example, if
                            // the second of three fields is hidden, the third lands in column 2.
                            itemIndex++;
                        }
                    }

                    // The row is added even when none of its cells passed the filter, and rowIndex
                    // still advances.
                    dataTable.Rows.Add(row);

                    rowIndex++;
                }   
            }
            else
            {
                // Without source data, exactly three empty rows follow the headers, at row indexes
                // 3, 4 and 5.
                for (int i = 0; i < 3; i++)
                {
                    row = new Row();
                    // Grouping cellList by ColIndex and keeping the first cell of each group gives
                    // one template per column, 1 through 7. Column 1 comes from "序号" because it
                    // was added before the blank row-2 cell. Each empty cell copies that column
                    // index and ColSpan and has no value.
                    foreach (var item2 in cellList.GroupBy(m => m.ColIndex).Select(g => g.First()))
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = item2.ColIndex;
                        cell.ColSpan = item2.ColSpan;
                        cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    dataTable.Rows.Add(row);

                    rowIndex++;
                }
            }

                return dataTable;
        }

        /// <summary>
        /// 获取附件清单
        /// </summary>
        /// <param name="currentProjectInfo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<WordDataTable> GetAttachFileTable(BidderFileInfo currentProjectInfo, string markname = "")
        {
            // The first table is always element 0 of the result. A second table is appended only
            // in the agency case.
            List<WordDataTable> dataList = new List<WordDataTable>();
            WordDataTable dataTable = new WordDataTable();
            dataList.Add(dataTable);



            // These three captions form the header of every table this method builds.
            List<string> headlist = new List<string>() { "序号", "附件名称", "附件格式" };


            // An explicit markname skips all role detection and names the single table directly.
            if (string.IsNullOrEmpty(markname))
            {
                // The role is read from the first ProjectInfoList entry whose Id is in
                // Env_RalvaDex.ProjectConfigInfoMarkInTable. Only the exact value "招标代理机构" takes
                // this branch.
                if (currentProjectInfo.ProjectInfoList.Where(m => Env_RalvaDex.ProjectConfigInfoMarkInTable.Contains(m.Id)).Select(m => m.Value).FirstOrDefault() == "招标代理机构")//当前登录的投标人为招标代理机构
                {
                    // dataTable2 gets the same three-column header row but never any attachment
                    // rows, whichever names it is given.
                    WordDataTable dataTable2 = new WordDataTable();
                    dataTable2.CellCount = 3;
                    Row row2 = new Row();
                    Cell cell2 = new Cell();
                    //列数
                    int colIndex2 = 1;
                    int rowIndex2 = 1;
                    foreach (var header in headlist)
                    {
                        cell2 = new Cell();
                        cell2.RowIndex = rowIndex2;
                        cell2.ColIndex = colIndex2;
                        cell2.OriginalValue = header;
                        cell2.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell2.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                        row2.Cells.Add(cell2);


                        colIndex2++;
                    }

                    dataTable2.Rows.Add(row2);

                    dataList.Add(dataTable2);

                    // A fixed ProjectInfoList Id decides which table gets which mark name. The
                    // value "当前投标人" makes the first table the bidder attachment table and the
                    // second the belong table. Any other value, or a missing entry, swaps them.
                    var info = currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == "2c93af816e23182c016e5eb8a55525c7");
                    if (info!=null && info.Value== "当前投标人")
                    {
                        dataTable.MarkName = MarkNameConstants.ProjectBidderAttachmentTable;
                        dataTable.TableName = MarkNameConstants.ProjectBidderAttachmentTable;
                       
                        dataTable2.MarkName = MarkNameConstants.ProjectBelongAttachmentTable;
                        dataTable2.TableName = MarkNameConstants.ProjectBelongAttachmentTable;
                    }
                    else
                    {
                        dataTable.MarkName = MarkNameConstants.ProjectBelongAttachmentTable;
                        dataTable.TableName = MarkNameConstants.ProjectBelongAttachmentTable;
                        
                        dataTable2.MarkName = MarkNameConstants.ProjectBidderAttachmentTable;
                        dataTable2.TableName = MarkNameConstants.ProjectBidderAttachmentTable;
                    }



                }
                else
                {
                    // Outside the agency case, one table named as the belong attachment table is
                    // returned.
                    dataTable.MarkName = MarkNameConstants.ProjectBelongAttachmentTable;
                    dataTable.TableName = MarkNameConstants.ProjectBelongAttachmentTable;
                }
            }
            else
            {
                dataTable.MarkName = markname;
                dataTable.TableName = markname;
            }

            // The steps from here on fill only the first table.
            dataTable.CellCount = 3;
            Row row = new Row();
            Cell cell = new Cell();
            //列数
            int colIndex = 1;
            int rowIndex = 1;
            foreach (var header in headlist)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = header;
                cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                row.Cells.Add(cell);


                colIndex++;
            }

            dataTable.Rows.Add(row);



            // A null or empty AttachmentFileInfoList leaves the first table with its header row
            // only.
            if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
            {
                // The header occupies row 1, so attachment rows start at row 2.
                rowIndex++;

                int xhIndex = 1;
                foreach (var attach in currentProjectInfo.AttachmentFileInfoList)
                {

                    // Detail templates list every attachment. Other templates list only Guarantee
                    // attachments whose FileTypeStr is not "UnionCompany".
                    if (currentProjectInfo.TemplateFileType== TemplateFileType.Detail
                        || (attach.FileType==AttachmentType.Guarantee && attach.FileTypeStr!= "UnionCompany"))
                    {

                        colIndex = 1;
                        row = new Row();
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;
                        // xhIndex advances only for listed attachments, so serial numbers have no
                        // gaps. For example, attachments A (listed), B (skipped) and C (listed)
                        // give numbers 1 and 2 in rows 2 and 3.
                        cell.OriginalValue = (xhIndex++).ToString();
                        cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);

                        colIndex++;
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;
                        // The file name is left-aligned, while the serial number and the format
                        // are centred.
                        cell.OriginalValue = attach.FileName;
                        cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);

                        colIndex++;
                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = colIndex;
                        cell.OriginalValue = attach.FileFormat;
                        cell.Style.HorizontalAlignment = FileVerification.Common.WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = FileVerification.Common.WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);

                        dataTable.Rows.Add(row);
                        rowIndex++;
                    }

                }
            }
            // The list holds one table, or two in the agency case with an empty markname.
            return dataList;
        }


    }
}
