/*
 * Builds in-memory Word table descriptions (WordDataTable, Row, Cell with styles, spans and
 * images) from a bidder's project data, for later placement at a named mark in a document. The two
 * instance methods find their input by looking in inputTableList for the table named "返回值_" plus
 * the mark name. They then turn each input row and cell into positioned cells, using the
 * ValidateInfo entry that a cell's ValidId points to, or the cell's Name, to decide formatting and
 * whether it appears. The static attachment method builds its output from the project's info list
 * and attachment list instead. No state is shared between the methods; each call returns freshly
 * built tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.WPF.ViewModelBase.Buss;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Model;
using Ciac.EbidFile;
using FileVerification.Common;
using FileVerification.Common.Entities;
using System.Runtime.CompilerServices;
using Microsoft.JScript;
using System.Windows;

namespace FileVerification.WPF.Bid.ViewModel.Areas.QuavoVel.VmBuss
{
    public partial class WordEditVmBuss_QuavoVel : WordeEditVmBussBase
    {
        #region 资源总量及单价

        /// <summary>
        /// Builds a seven-column cost table with a two-row header, followed by one body row per
        /// input row, or three blank rows when there is no input data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordDataTable GetZycljldljhbTable(BidderFileInfo prjFile, List<ProjectTable> inputTableList, string markName)
        {
            string tableName = markName; 
            string markname = markName;
            WordDataTable wordTable = new WordDataTable();
            wordTable.MarkName = tableName;
            wordTable.TableName = tableName;
            wordTable.CellCount = 7;

            // Both header rows are added before any cell is built, so they keep positions 1 and 2
            // and body rows start at 3.
            Row row = new Row();
            wordTable.Rows.Add(row);
            Row row2 = new Row();
            wordTable.Rows.Add(row2);
            Cell cell = new Cell();

            // Collects the header cells that the blank-row branch copies; the five-column group
            // cell is left out of this list on purpose.
            var headerCellList = new List<Cell> { };
            // cellindex advances only when a cell takes a new column, so the second-row
            // first-column header below reuses column 1.
            int cellindex = 1;

            cell = new Cell();
            cell.RowIndex = 1;
            cell.ColIndex = cellindex++;
            cell.OriginalValue = "序号";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            cell.Style.IsBlod = true;
            row.Cells.Add(cell);
            headerCellList.Add(cell);

            // Sits under the first-row column-1 header, which gives that column two stacked header
            // labels.
            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = 1;
            cell.OriginalValue = "项目名称";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            cell.Style.IsBlod = true;
            row2.Cells.Add(cell);
            headerCellList.Add(cell);

            // Starts at column 2 and spans five columns, so on the first row it covers columns 2
            // through 6 above the cost headers on row 2.
            cell = new Cell();
            cell.RowIndex = 1;
            cell.ColIndex = cellindex;
            cell.ColSpan = 5;
            cell.OriginalValue = "资源总量及计量单位";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 140;
            cell.Style.IsBlod = true;
            row.Cells.Add(cell);

            // The second-row cost headers take columns 2 through 7 in turn, giving seven
            // second-row header cells in all.
            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = cellindex++;
            cell.OriginalValue = "人工费";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            cell.Style.IsBlod = true;
            row2.Cells.Add(cell);
            headerCellList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = cellindex++;
            cell.OriginalValue = $"材料费";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            cell.Style.IsBlod = true;
            row2.Cells.Add(cell);
            headerCellList.Add(cell);


            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = cellindex++;
            cell.OriginalValue = $"机械使用费";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 150;
            cell.Style.IsBlod = true;
            row2.Cells.Add(cell);
            headerCellList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = cellindex++;
            cell.OriginalValue = $"企管费";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            cell.Style.IsBlod = true;
            row2.Cells.Add(cell);
            headerCellList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = cellindex++;
            cell.OriginalValue = $"利润";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            cell.Style.IsBlod = true;
            row2.Cells.Add(cell);
            headerCellList.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = cellindex++;
            cell.OriginalValue = $"综合费";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100;
            cell.Style.IsBlod = true;
            row2.Cells.Add(cell);
            headerCellList.Add(cell);

            #region 内容

            // A missing table, a null row list or an empty row list all fall through to the
            // blank-row branch below.
            ProjectTable tableInfo = inputTableList.FirstOrDefault(v => v.TableName == "返回值_" + markname);

            // rowindex is used as the column counter within a body row, and bodyRowIndex as the
            // row number, which starts after the two header rows.
            int rowindex = 1; int bodyRowIndex = 3;
            if (tableInfo != null && tableInfo.TabRows != null && tableInfo.TabRows.Count > 0)
            {

                foreach (ProjectSpecializedRowInfo itemRow in tableInfo.TabRows)
                {
                    // Column numbering restarts at 1 for each input row.
                    rowindex = 1;
                    row = new Row();

                    foreach (KeyValuePair<string, ProjectSpecializedInfo> itemCell in itemRow.TabRows)
                    {
                        ProjectSpecializedInfo cellInfo = itemCell.Value;
                        // Each input cell is matched to its validation entry by ValidId, and cells
                        // with no match are dropped.
                        ValidateInfo validateInfo = prjFile.ValidateList.FirstOrDefault(v => v.Id == cellInfo.ValidId);
                        // Hidden cells are skipped without advancing rowindex, so the visible
                        // cells in a row get consecutive column numbers with no gaps.
                        if (validateInfo != null && validateInfo.IsShowInWordTable != "否")
                        {
                            cell = new Cell();
                            cell.RowIndex = bodyRowIndex;
                            cell.ColIndex = rowindex;

                            // Bool cells show 否 only for "false" in any letter case or for "否";
                            // every other value, null and empty included, shows 是.
                            if (validateInfo.TypeInword == "bool")
                            {
                                if (cellInfo.Value != null && (cellInfo.Value.ToLower() == "false" || cellInfo.Value == "否"))
                                {
                                    cell.OriginalValue = YesOrNo.否.ToString();
                                }
                                else
                                {
                                    cell.OriginalValue = YesOrNo.是.ToString();
                                }
                            }
                            else
                            {
                                // Date values that parse are rewritten in year-month-day form with
                                // Chinese unit characters; values that fail to parse fall through
                                // to the raw-value branch.
                                if (validateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out var dt))
                                {
                                    cell.OriginalValue = dt.ToString("yyyy年MM月dd日");
                                }
                                else if (validateInfo.Type.ToLower() == "time" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out var dt1))
                                {
                                    // Values of type "time" are shown as year and month only.
                                    cell.OriginalValue = dt1.ToString("yyyy年MM月");
                                }
                                else if (validateInfo.Type.ToLower() == "money" && !string.IsNullOrEmpty(cellInfo.Value) && decimal.TryParse(cellInfo.Value, out var dt2))
                                {
                                    // A money value that parses is written unchanged, so the
                                    // result is the same as in the fallback branch.
                                    cell.OriginalValue = cellInfo.Value;
                                }
                                else
                                {
                                    cell.OriginalValue = cellInfo.Value;
                                }
                            }

                            // Only the cell whose validation identity is "序号" is centred; every
                            // other body cell is left-aligned.
                            if (validateInfo.Identity == "序号")
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            }
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cell);
                            rowindex++;
                        }
                    }

                    // A row is added even when all of its cells were hidden, so it can be empty.
                    wordTable.Rows.Add(row);
                    bodyRowIndex++;
                }
            }
            else
            {
                // With no input rows, three blank rows are emitted, at row numbers 3, 4 and 5.
                for (int i = 0; i < 3; i++)
                {
                    row = new Row();
                    // Taking the row-2 headers yields seven cells, columns 1 through 7, so each
                    // blank row lines up with the lower header row.
                    foreach (Cell headerCell in headerCellList.Where(h => h.RowIndex == 2))
                    {
                        cell = new Cell();
                        cell.RowIndex = bodyRowIndex;
                        cell.ColIndex = headerCell.ColIndex;
                        cell.ColSpan = headerCell.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);

                    }
                    wordTable.Rows.Add(row);
                    bodyRowIndex++;
                }
            }

            #endregion

            return wordTable;
        }

        #endregion


        #region 第二章 投标人须知


        #region 2.2 投标人资格要求


        /// <summary>
        /// Lays out rows from the mark's input table as a borderless one-column list, with one row
        /// per displayed field, and may add a trailing spacer row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordDataTable GetChapter2SectionTable(BidderFileInfo prjFile,List<ProjectTable> inputTableList, string markName)
        {
            
            string tableName = markName;
            string markname = markName;

            WordDataTable wordTable = new WordDataTable();
            // Tells the consumer not to pad this table with empty rows, because its row count
            // depends on the data.
            wordTable.IsNotFillEmptyRows = true;
            wordTable.MarkName = tableName;
            wordTable.TableName = tableName;
            wordTable.CellCount = 1;

            Row row = new Row();
            int rowindex = 1;

            Cell cell = new Cell();


            ProjectTable tableInfo = inputTableList.FirstOrDefault(v => v.TableName == "返回值_" + markname);
            // With no matching input table, or a null row list, an empty table with no rows is
            // returned.
            if (tableInfo == null || tableInfo.TabRows == null)
            {
                return wordTable;
            }
            #region 内容

            // The split layout is used only when there is at least one input row and at least one
            // input row has no cells; otherwise the else branch builds a single placeholder row.
            if (tableInfo != null && tableInfo.TabRows != null && tableInfo.TabRows.Count > 0 && tableInfo.TabRows.Any(x => !x.TabRows.Any()))
            {
                bool isne = true;
                // Rows are taken from Env_QuavoVel.JsbContentSplit and not from tableInfo.TabRows
                // directly, while rowCount below still counts the original input rows.
                foreach (var np in FileVerification.EnvironmentUtil.BaseEnv.Areas.QuavoVel.Env_QuavoVel.JsbContentSplit(prjFile, tableInfo.TabRows))
                {
                    var rowCount = tableInfo.TabRows.Count;
                    foreach (var itemCell in np.TabRows)
                    {
                        // These two bookkeeping fields never produce an output row.
                        if (itemCell.Value.Name == "当前表格行数" || itemCell.Value.Name == "表单标识") continue;


                        // Each kept field becomes its own row holding a single cell in column 1,
                        // so rowindex counts fields and not input rows.
                        row = new Row();
                        row.RowIndex = rowindex;
                        cell = new Cell();
                        cell.RowIndex = rowindex;
                        cell.Style.HasBorder = false;
                        cell.ColIndex = 1;

                        // For field "1.2", a value of "/" is skipped only when the input has more
                        // than one row; with one input row it is still shown.
                        if (itemCell.Value.Name == "1.2")
                        {
                            if (rowCount > 1)//单行才展示完成日历天数。
                            {
                                if (itemCell.Value.Value == "/") continue;
                            }

                            cell.OriginalValue = itemCell.Value.Value;
                            // A value longer than 200 characters clears isne, and that stops the
                            // trailing spacer row from being added.
                            if (itemCell.Value.Value.Length > 200)
                            {
                                isne = false;
                            }

                        }
                        else if (itemCell.Value.Name == "项目概况")
                        {
                            // The project-overview field shows no text; a non-empty value is split
                            // on '|' into a list of image entries, for example "a|b" gives two
                            // images, and an empty value skips the field entirely.
                            cell.OriginalValue = "";
                            if (string.IsNullOrEmpty(itemCell.Value.Value))
                            {
                                continue;
                            }
                            cell.Images = itemCell.Value.Value.Split('|').Select(x =>
                            {
                                return  x;
                            }).ToList();
                            // Any image content also suppresses the trailing spacer row.
                            isne = false;

                        }
                        // Fields with other names still get a row, even though nothing above sets
                        // their text.
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                        wordTable.Rows.Add(row);
                        rowindex++;
                    }
                }

                // isne stays true only when no "1.2" value was longer than 200 characters and no
                // images were added.
                if (!isne)
                {
                    return wordTable;
                }
                // The spacer row holds a non-breaking space; its row takes the next rowindex,
                // while its cell's RowIndex is set to 1.
                row = new Row();
                row.RowIndex = rowindex;
                cell = new Cell();
                cell.Style.HasBorder = false;
                cell.RowIndex = 1;
                cell.ColIndex = 1;
                cell.OriginalValue = Constants.NonBreakingSpace;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                row.Cells.Add(cell);
                wordTable.Rows.Add(row);
                return wordTable;
            }
            else
            {
                // Reached when the input has no rows, or when every input row has cells; a single
                // borderless row with empty text is produced.
                row = new Row();
                row.RowIndex = rowindex;
                cell = new Cell();
                cell.Style.HasBorder = false;
                cell.RowIndex = 1;
                cell.ColIndex = 1;
                cell.OriginalValue = "";
                // The interpolation yields the literal text "12", which is placed in
                // AddContentString while OriginalValue stays empty.
                cell.AddContentString = $@"{12}";
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                row.Cells.Add(cell);
                wordTable.Rows.Add(row);

            }

            #endregion

            return wordTable;


        }









        #endregion


        #endregion

        #region 附件列表

        /// <summary>
        /// Returns a list whose first entry is always the attachment table; a second, header-only
        /// table is added only for one template type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<WordDataTable> GetAttachFileTable(BidderFileInfo currentProjectInfo, string markname = "")
        {
            List<WordDataTable> tableList = new List<WordDataTable>();

            // wordTable is added first, and every attachment row below goes to it.
            WordDataTable wordTable = new WordDataTable();
            tableList.Add(wordTable);

            // These three labels make up the header row of each table built here.
            List<string> headers = new List<string>()
            {
                "填报人",
                "文件名称",
                "查看地址"
            };
            Row row;
            Cell cell;
            // An explicit markname skips the template lookup and names the table directly.
            if (string.IsNullOrEmpty(markname))
            {
                // Takes the Id of the first project-info entry whose Value is the template-type
                // label; if no such entry exists, ids is null and the default name is used.
                var ids = currentProjectInfo.ProjectInfoList.Where(x => x.Value == "悬浮窗模板类型").Select(x => x.Id)
                    .FirstOrDefault();
                if (ids == "2.9")
                {
                    // The second table gets the same three-column header but no data rows.
                    WordDataTable guoqi = new WordDataTable();
                    guoqi.CellCount = 3;
                    Row row2 = new Row();
                    int cellIndex2 = 1;
                    int rowIndex2 = 1;
                    foreach (string header in headers)
                    {
                        cell = new Cell();
                        cell.RowIndex = rowIndex2;
                        cell.ColIndex = cellIndex2;
                        cell.OriginalValue = header;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row2.Cells.Add(cell);
                        cellIndex2++;
                    }

                    guoqi.Rows.Add(row2);
                    tableList.Add(guoqi);
                    // Whether entry "2.11" has the value "有" decides which of the two tables
                    // receives which mark name; the two names are swapped between the branches.
                    var data = currentProjectInfo.ProjectInfoList.FirstOrDefault(
                        x => x.Id == "2.11");
                    if (data != null && data.Value == "有")
                    {
                        wordTable.MarkName = "项目需要递交的其他资料国企";
                        wordTable.TableName = "项目需要递交的其他资料国企";
                        guoqi.MarkName = "项目需要递交的其他资料";
                        guoqi.TableName = "项目需要递交的其他资料";
                    }
                    else
                    {
                        wordTable.MarkName = "项目需要递交的其他资料";
                        wordTable.TableName = "项目需要递交的其他资料";
                        guoqi.MarkName = "项目需要递交的其他资料国企";
                        guoqi.TableName = "项目需要递交的其他资料国企";
                    }
                    
                }
                else
                {
                    // Default name when the template type is not "2.9".
                    wordTable.MarkName = "附件列表";
                    wordTable.TableName = "附件列表";
                }
            
            }
            else
            {
                wordTable.MarkName = markname;
                wordTable.TableName = markname;
            }
            // The column count is set after naming, so it applies on every path.
            wordTable.CellCount = 3;
            row = new Row();

            cell = new Cell();
            var cellIndex = 1;
            var rowIndex = 1;
            foreach (string header in headers)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = cellIndex;
                cell.OriginalValue = header;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                row.Cells.Add(cell);
                cellIndex++;
            }

            wordTable.Rows.Add(row);

            // A null or empty attachment list leaves wordTable with only its header row.
            if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
            {
                // Header is row 1, so data rows start at row 2.
                rowIndex++;
                // order numbers only the attachments that are included, so it can fall behind the
                // attachment's position in the list; with three attachments where the second is
                // excluded, rows 2 and 3 get numbers 1 and 2.
                var order = 1;
                foreach (AttachmentFileInfo attachment in currentProjectInfo.AttachmentFileInfoList)
                {
                    // In FileVerification templates every attachment is listed; otherwise only
                    // custom attachments whose FileTypeStr is not "点击下载表格" are listed.
                    if (currentProjectInfo.TemplateFileType == TemplateFileType.FileVerification ||
                        (attachment.FileType == AttachmentType.自定义
                        && attachment.FileTypeStr != "点击下载表格"))
                    {
                        cellIndex = 1;
                        row = new Row();

                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = cellIndex;
                        // The first column carries the running number, under the "填报人" header.
                        cell.OriginalValue = $"{(order++)}";
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                        cellIndex++;

                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = cellIndex;
                        cell.OriginalValue = attachment.FileName;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                        cellIndex++;


                        cell = new Cell();
                        cell.RowIndex = rowIndex;
                        cell.ColIndex = cellIndex;
                        // The third column shows the attachment's FileFormat, under the "查看地址"
                        // header.
                        cell.OriginalValue = attachment.FileFormat;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);

                        cellIndex++;

                        // wordTable is first in tableList and its MarkName is set on every path,
                        // so this lookup returns wordTable even when the second table exists.
                        tableList.FirstOrDefault(v => v.MarkName == wordTable.MarkName).Rows.Add(row);
                        rowIndex++;

                    }


                }


            }


            // The caller receives one table, or two when the template type is "2.9" and no
            // markname was given.
            return tableList;
        }

        #endregion

    }
}
