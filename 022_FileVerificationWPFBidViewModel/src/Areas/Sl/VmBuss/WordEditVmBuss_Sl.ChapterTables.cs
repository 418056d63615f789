/*
 * Builds in-memory Word table models (WordDataTable made of Row and Cell objects with styles) from
 * bidder project data, each tied to a bookmark name through MarkName and TableName. The three
 * methods follow one pattern: create a table, append header rows, then append data rows while
 * advancing row and column counters by hand. The personnel table reads cell values from a named
 * ProjectTable, filtered and formatted through prjFile.ValidateList. The chapter table stacks
 * single-column, borderless rows of names and cover images. The attachment method returns one or
 * two directory tables, depending on project info values and the markname argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.EnvironmentUtil.BaseEnv;
using Ciac.EbidFile;
using FileVerification.WPF.ViewModelBase;
using System.IO.Compression;
using Microsoft.JScript;
using System.Windows;
using System.Runtime.CompilerServices;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Sl;
using FileVerification.Common.Entities;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sl.VmBuss
{
    public partial class WordEditVmBuss_Sl : WordeEditVmBussBase
    {
        #region 新增接口时,添加表格个性化处理方法
        /// <param name="markName"> 书签名</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordDataTable GetZycljldljhbTable(BidderFileInfo prjFile, List<ProjectTable> inputTableList, string markName)
        {
            var tableName =  markName;
            var wordTable = new WordDataTable();
            wordTable.MarkName = tableName;
            wordTable.TableName = tableName;
            // Seven columns matches the second header row: the name column plus six detail columns
            // at ColIndex 2 to 7.
            wordTable.CellCount = 7;

            var row0 = new Row();
            wordTable.Rows.Add(row0);
            var row1 = new Row();
            wordTable.Rows.Add(row1);

            var cell = new Cell();
            // Collects the header cells whose columns the placeholder rows copy when no data
            // exists. The spanning group header is deliberately left out.
            var headolds = new List<Cell>();
            // cindex is 2 after the sequence cell. The group header reuses 2 without advancing it,
            // and the six row-2 detail cells then take 2 through 7.
            var cindex = 1;

            #region 添加前两行

            //序号
            cell = new Cell()
            {
                RowIndex = 1,
                ColIndex = cindex++,
                OriginalValue = "序号",
                Style =
                    {
                        HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter,
                        VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter,
                        Width = 100,
                        IsBlod = true
                    }
            };
            row0.Cells.Add(cell);
            headolds.Add(cell);

            // The name cell is hard-coded to column 1 so it sits under the sequence cell, and it
            // leaves cindex untouched.
            cell = new Cell()
            {
                RowIndex = 2,
                ColIndex = 1,
                OriginalValue = "姓名",
                Style =
                    {
                        HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter,
                        VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter,
                        Width = 100,
                        IsBlod = true
                    }
            };
            row1.Cells.Add(cell);
            headolds.Add(cell);

            //企业培训自己组织一次教育 colspan =5
            cell = new Cell()
            {
                RowIndex = 1,
                ColIndex = cindex,
                ColSpan = 5,
                OriginalValue = "企业培训自己组织一次教育",
                Style =
                    {
                        HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter,
                        VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter,
                        Width = 140,
                        IsBlod = true
                    }
            };
            // This spanning cell is not added to headolds, so placeholder rows never get a
            // five-column merged cell.
            row0.Cells.Add(cell);

            cell = new Cell
            {
                RowIndex = 2,
                ColIndex = cindex++,
                OriginalValue = "专业类别",
                Style =
                    {
                        HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter,
                        VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter,
                        Width = 100,
                        IsBlod = true
                    }
            };
            row1.Cells.Add(cell);
            headolds.Add(cell);

            cell = new Cell
            {
                RowIndex = 2,
                ColIndex = cindex++,
                OriginalValue = "实施培训单位名称",
                Style =
                    {
                        HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter,
                        VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter,
                        Width = 100,
                        IsBlod = true
                    }
            };
            row1.Cells.Add(cell);
            headolds.Add(cell);

            cell = new Cell
            {
                RowIndex = 2,
                ColIndex = cindex++,
                OriginalValue = "适用专业",
                Style =
                    {
                        HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter,
                        VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter,
                        Width = 150,
                        IsBlod = true
                    }
            };
            row1.Cells.Add(cell);
            headolds.Add(cell);

            cell = new Cell
            {
                RowIndex = 2,
                ColIndex = cindex++,
                OriginalValue = "培训人数",
                Style =
                    {
                        HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter,
                        VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter,
                        Width = 100,
                        IsBlod = true
                    }
            };
            row1.Cells.Add(cell);
            headolds.Add(cell);

            cell = new Cell
            {
                RowIndex = 2,
                ColIndex = cindex++,
                OriginalValue = "表彰文件、学时情况及参加考试情况",
                Style =
                    {
                        HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter,
                        VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter,
                        Width = 100,
                        IsBlod = true
                    }
            };
            row1.Cells.Add(cell);
            headolds.Add(cell);

            cell = new Cell
            {
                RowIndex = 2,
                ColIndex = cindex++,
                OriginalValue = "备注（相关附件编号）",
                Style =
                    {
                        HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter,
                        VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter,
                        Width = 100,
                        IsBlod = true
                    }
            };
            row1.Cells.Add(cell);
            headolds.Add(cell);

            #endregion

            //人员数据行
            var table = inputTableList.FirstOrDefault(t => t.TabRows != null && t.Name == Constants.ScheduleDescription_table);
            int i = 1;
            // Data rows start at 3 because the two header rows occupy RowIndex 1 and 2.
            int line = 3;
            if (table != null && table.TabRows != null && table.TabRows.Count > 0)
            {
                foreach (var item in table.TabRows)
                {
                    // The column counter restarts for every source row. It advances only when a
                    // cell is written, so skipped cells shift later values left instead of leaving
                    // gaps.
                    i = 1;
                    row0 = new Row();
                    foreach (var cellInfoItem in item.TabRows)
                    {
                        var cellInfo = cellInfoItem.Value;
                        var iden = cellInfo.Name;

                        // A cell is written only if ValidateList has an entry whose Identity
                        // equals the cell's Name. Entries whose IsShowInWordTable is exactly
                        // "False" (case-sensitive) are skipped as well.
                        var validateInfo = prjFile.ValidateList.FirstOrDefault(x => x.Identity == iden);
                        if (validateInfo == null || validateInfo.IsShowInWordTable == "False") //不是word文档中的内容不填入表格
                            continue;
                        cell = new Cell()
                        {
                            RowIndex = line,
                            ColIndex = i
                        };
                        if (validateInfo.TypeInword == Constants.TypeBox) //如果类型为word文档中的类型（word文档中的类型特指文字转勾勾），则直接填入文字转勾勾（勾勾有正常字体转换而成）
                        {
                            // "false" (any letter case) or the string form of YesOrNo.否 maps to
                            // No. Every other value, including null, maps to Yes.
                            if (cellInfo.Value != null && (cellInfo.Value.ToLower() == "false" || cellInfo.Value == ((int)YesOrNo.否).ToString())) //如果源文件的值为0或者false则转为否
                            {
                                cell.OriginalValue = YesOrNo.否.ToString(); //否
                            }
                            else //否则表示源文件值为1或者ture则转为是或者有
                            {
                                cell.OriginalValue = YesOrNo.是.ToString(); //是或者有
                            }
                        }
                        else
                        {
                            DateTime dts;
                            // Each date branch requires a non-empty value that DateTime.TryParse
                            // accepts. A value that fails parsing falls through to the final else
                            // and is written unchanged.
                            if (validateInfo.Type.ToLower() == Constants.TypeDate && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dts))
                            {
                                //如果配置的是填值类型且是日期类型且要填的值不为空且是日期类型
                                cell.OriginalValue = dts.ToString("yyyy年MM月dd号");  //源文件的值统一处理成日期字符串格式
                            }
                            else if (validateInfo.Type.ToLower() == Constants.TypeYYYY && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dts))
                            {
                                // Uses a year-and-month form; the next branch uses a month-and-day
                                // form. All three forms use Chinese unit characters.
                                cell.OriginalValue = dts.ToString("yyyy年MM月"); //显示年月的日期字符串格式
                            }
                            else if (validateInfo.Type.ToLower() == Constants.TypeMM && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dts))
                            {
                                cell.OriginalValue = dts.ToString("MM月dd号");
                            }
                            else
                            {
                                cell.OriginalValue = cellInfo.Value;
                            }
                        }
                        // Horizontal alignment depends on the entry's Identity string: the literal
                        // "false" centers the cell, and any other Identity left-aligns it.
                        if (validateInfo.Identity == "false")
                        {
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else
                        {
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        }
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row0.Cells.Add(cell);
                        i++;
                    }
                    // row0 now holds a new data row; the header row that used the same variable
                    // was already added to the table.
                    wordTable.Rows.Add(row0);
                    line++;
                }
            }
            else
            {
                #region 添加3行
                // With no source rows, three empty rows are added at RowIndex 3, 4 and 5 so the
                // document still shows blank lines to fill in.
                i = 0;
                while (i < 3)
                {
                    row0 = new Row();

                    // Grouping by ColIndex keeps the first header cell per column. Column 1
                    // therefore comes from the sequence cell, which was added before the name
                    // cell. Together with columns 2 to 7, that gives seven empty cells per row,
                    // each copying its header's ColSpan.
                    foreach (var old in headolds.GroupBy(h => h.ColIndex).Select(g => g.First()))
                    {
                        cell = new Cell()
                        {
                            RowIndex = line,
                            ColIndex = old.ColIndex,
                            ColSpan = old.ColSpan
                        };
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row0.Cells.Add(cell);
                    }
                    wordTable.Rows.Add(row0);
                    line++;
                    i++;
                }

                #endregion

            }
            return wordTable;
        }

        /// <param name="markName"> 书签名</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordDataTable GetChapter2SectionTable(BidderFileInfo prjFile, List<ProjectTable> inputTableList, string markName)
        {
            var tableName = markName;
            var wordTable = new WordDataTable();
            wordTable.IsNotFillEmptyRows = true;
            wordTable.MarkName = tableName;
            wordTable.TableName = tableName;
            // One column: every chapter value becomes its own row, so the table grows downward
            // rather than across.
            wordTable.CellCount = 1;

            var row0 = new Row();
            int line = 1;
            var cell = new Cell();

            //表格内容
            var table = inputTableList.FirstOrDefault(t => t.Name == Constants.ChapListName);
            // A missing table, or one with null TabRows, returns a table with no rows at all, not
            // even the fallback row at the end.
            if (table == null || table.TabRows == null)
            {
                return wordTable;
            }
            if ((table != null) && (table.TabRows != null) && (table.TabRows.Count > 0))
            {
                // At least one source row must hold both the type and content keys. Otherwise
                // control falls through to the single fallback row after this block.
                if (table.TabRows.Any(x => x.TabRows.ContainsKey(Constants.ZjlxIdentity) && x.TabRows.ContainsKey(Constants.ZjnrIdentity)))
                {
                    bool showword = true;
                    // Rows are regrouped by Env_Sl.JsbContentSplit, and its output is iterated
                    // rather than the raw rows. The original table's row count is still used
                    // below.
                    var data = Env_Sl.JsbContentSplit(prjFile, table.TabRows);
                    foreach (var item in data)
                    {
                        // Despite its name, this is the source row count, not a flag. With 2 or
                        // more source rows, a name cell whose value is "批次1" is dropped. With
                        // exactly 1 source row, it is kept.
                        int isFirst = table.TabRows.Count;
                        foreach (var cellInfoItem in item.TabRows)
                        {
                            // Chapter id and file type code cells never produce rows.
                            if (cellInfoItem.Value.Name == Constants.ChapidNumInentity || cellInfoItem.Value.Name == Constants.FileTypeCodeIdentity)
                                continue;
                            // Any other cell name that reaches this point still adds a row, with
                            // no value assigned here.
                            row0 = new Row();
                            row0.RowIndex = line;
                            cell = new Cell();
                            cell.RowIndex = line;
                            cell.Style.HasBorder = false;
                            cell.ColIndex = 1;
                            if (cellInfoItem.Value.Name == Constants.ChapNameIdentity)
                            {
                                if (isFirst > 1 && cellInfoItem.Value.Value == "批次1")
                                {
                                    continue;
                                }
                                cell.OriginalValue = cellInfoItem.Value.Value;
                                // A name longer than 200 characters clears showword, which
                                // suppresses the trailing spacer row.
                                if (cellInfoItem.Value.Value.Length > 200)
                                {
                                    showword = false;
                                }
                            }
                            else if (cellInfoItem.Value.Name == Constants.ChapCoverIdentity)
                            {
                                cell.OriginalValue = "";
                                // An empty cover adds no row, because continue skips the add.
                                if (string.IsNullOrEmpty(cellInfoItem.Value.Value))
                                {
                                    continue;
                                }
                                // A cover value holding several image paths separated by '|'
                                // becomes a list of images in one cell. Any non-empty cover also
                                // suppresses the spacer row.
                                cell.Images = cellInfoItem.Value.Value.Split(new char[] { '|' }).Select(x => @"" + x).ToList();
                                showword = false;
                            }

                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;


                            row0.Cells.Add(cell);
                            wordTable.Rows.Add(row0);
                            line++;
                        }
                    }
                    // The spacer row is appended only when no cover images were written and no
                    // name exceeded 200 characters.
                    if (!showword)
                    {
                        return wordTable;
                    }
                    row0 = new Row();
                    row0.RowIndex = line;
                    cell = new Cell();
                    cell.Style.HasBorder = false;
                    cell.RowIndex = 1;
                    cell.ColIndex = 1;
                    // The final row holds only a non-breaking space and no border.
                    cell.OriginalValue = Constants.NonBreakingSpace;

                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;


                    row0.Cells.Add(cell);
                    wordTable.Rows.Add(row0);
                    return wordTable;
                }
            }
            // Reached when TabRows is empty or no row has both keys. A single borderless row is
            // emitted whose AddContentString comes from the BiddingFileContentVersion app setting.
            row0 = new Row();
            row0.RowIndex = line;
            cell = new Cell();
            cell.Style.HasBorder = false;
            cell.RowIndex = 1;
            cell.ColIndex = 1;
            cell.OriginalValue = "";
            cell.AddContentString = BaseEnv.AppConfigSetting.BiddingFileContentVersion;

            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;


            row0.Cells.Add(cell);
            wordTable.Rows.Add(row0);
            return wordTable;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<WordDataTable> GetAttachFileTable(BidderFileInfo currentProjectInfo, string markname = "")
        {
            // The main directory table is always the first list item. A second, header-only table
            // may follow it.
            List<WordDataTable> wordDatatables = new List<WordDataTable>();

            //投标文件件附件材料目录表
            var wordDataTable = new WordDataTable();
            // The table is added before its bookmark is chosen; the later assignments still take
            // effect because the list holds the same object.
            wordDatatables.Add(wordDataTable);
            // The same three header titles are used for both the main table and the optional
            // second table.
            var titleList = new List<string>() { "序号", "名称", "电子文档页码" };
            // An explicit markname skips the project-info lookup and always produces a single
            // table under that name.
            if (string.IsNullOrEmpty(markname))
            {
                // When project info F034_G001_004_001 equals "迁改", a second three-column table is
                // created. It gets only a header row and no attachment rows.
                if (currentProjectInfo.ProjectInfoList.Where(x => x.Id == "F034_G001_004_001").Select(t => t.Value).FirstOrDefault() == "迁改")
                {

                    var fenbiaoTable = new WordDataTable();
                    fenbiaoTable.CellCount = 3;
                    var headRows = new Row();
                    Cell cellT = new Cell();
                    int col = 1;
                    int rowindex = 1;
                    foreach (var item in titleList)
                    {
                        cellT = new Cell();
                        cellT.RowIndex = rowindex;
                        cellT.ColIndex = col;
                        cellT.OriginalValue = item;
                        cellT.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cellT.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        headRows.Cells.Add(cellT);
                        col++;
                    }
                    fenbiaoTable.Rows.Add(headRows);
                    wordDatatables.Add(fenbiaoTable);
                    var info = currentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == "F034_G001_010_001");
                    // A value of "迁改批次2" for F034_G001_010_001 puts the attachment rows under
                    // Bid_FileTable_2 and the header-only table under Bid_FileTable_1. Any other
                    // value or a missing entry reverses this.
                    if(info!=null && info.Value== "迁改批次2")
                    {
                        wordDataTable.MarkName = Constants.Bid_FileTable_2;
                        wordDataTable.TableName = Constants.Bid_FileTable_2;
                        fenbiaoTable.MarkName = Constants.Bid_FileTable_1;
                        fenbiaoTable.TableName = Constants.Bid_FileTable_1;
                    }
                    else
                    {
                        wordDataTable.MarkName = Constants.Bid_FileTable_1;
                        wordDataTable.TableName = Constants.Bid_FileTable_1;
                        fenbiaoTable.MarkName = Constants.Bid_FileTable_2;
                        fenbiaoTable.TableName = Constants.Bid_FileTable_2;
                    }
                }
                else
                {
                    // Ordinary projects get a single table under Bid_FileTable.
                    wordDataTable.MarkName = Constants.Bid_FileTable;
                    wordDataTable.TableName = Constants.Bid_FileTable;
                }
            }
            else
            {
                wordDataTable.MarkName = markname;
                wordDataTable.TableName = markname;
            }
            // Three columns: running number, file name, and item.FileFormat in the third column.
            wordDataTable.CellCount = 3;
            var headRow = new Row();
            var cell = new Cell();
            int colindex = 1;
            int rowindex1 = 1;
            foreach (var item in titleList)
            {
                cell = new Cell();
                cell.RowIndex = rowindex1;
                cell.ColIndex = colindex;
                cell.OriginalValue = item;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                headRow.Cells.Add(cell);
                colindex++;
            }
            wordDataTable.Rows.Add(headRow);
            if (currentProjectInfo.AttachmentFileInfoList != null && (currentProjectInfo.AttachmentFileInfoList.Count > 0))
            {
                // Data rows start at RowIndex 2, below the header.
                rowindex1 = 2;
                // Numbers count only attachments that pass the filter, so the sequence has no
                // gaps. For example, if the second of three files is filtered out, the others are
                // numbered 1 and 2.
                int i = 1;
                foreach (var item in currentProjectInfo.AttachmentFileInfoList)
                {
                    // TemplateFileType 0 lists every attachment. Any other template type lists
                    // only OtherMaterialFile items whose FileTypeStr is not "投标人其他材料".
                    if (currentProjectInfo.TemplateFileType == 0 || (item.FileType == AttachmentType.OtherMaterialFile && item.FileTypeStr != "投标人其他材料"))
                    {
                        colindex = 1;
                        var row = new Row();
                        cell = new Cell();
                        cell.RowIndex = rowindex1;
                        cell.ColIndex = colindex;
                        cell.OriginalValue = (i++).ToString();
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                        colindex++;
                        cell = new Cell();
                        cell.RowIndex = rowindex1;
                        cell.ColIndex = colindex;
                        cell.OriginalValue = item.FileName;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                        colindex++;
                        cell = new Cell();
                        cell.RowIndex = rowindex1;
                        cell.ColIndex = colindex;
                        cell.OriginalValue = item.FileFormat;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                        colindex++;
                        wordDataTable.Rows.Add(row);
                        rowindex1++;
                    }
                }
            }
            // A null or empty attachment list still returns header-only tables.
            return wordDatatables;
        }
        #endregion
    }
}
