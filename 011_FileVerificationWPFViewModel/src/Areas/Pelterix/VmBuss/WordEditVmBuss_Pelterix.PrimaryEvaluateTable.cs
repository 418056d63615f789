/*
 * Builds the in-memory tables for a Word report of first-round evaluation results. Each method
 * fills a WordDataTable tagged with a mark name, adding one fixed header row and then one row per
 * evaluation record. Cells are merged vertically: the first row of a group of equal values gets a
 * RowSpan, and the group's later rows leave that column's cell out. The public method reads
 * records from a passed collection and lays out six columns, four of which merge on their own
 * values. The private one reads rows from the project's table named EvaluatePrimary and lays out
 * four columns, merging the first two by title number. Row and column indexes are 1-based, and the
 * header takes row 1, so data rows begin at row 2.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using System.Windows.Documents;


namespace FileVerification.WPF.ViewModel.Areas.Pelterix.VmBuss
{
    public partial class WordEditVmBuss_Pelterix : WordeEditVmBussBase
    {
        /// <summary>
        /// 初评结果表
        /// </summary>
        /// <param name="prjInfo"></param>
        /// <returns></returns>
        public WordDataTable GetPrimaryEvaluateTable_Pelterix(BidderFileInfo prjInfo, string markName, ThreadSafeObservableCollection<PrimaryEvaluateInfo> primaryEvaluateList)
        {
            var wordTable = new WordDataTable();
            wordTable.MarkName = markName;
            wordTable.TableName = markName;
            // Only the header cells are given these widths; the data cells built below are created
            // without one.
            var columnWdiths = new float[6] { 70, 50, (float)70, 70, 300, 100, };

            // Header text and header column order come from enumerating these keys; data rows
            // switch on the same keys but set their column indexes explicitly as 1 to 6.
            var initData = new Dictionary<string, string> { { "评审因素", "Item" }, { "评审标准", "Content" }, { "判定方法", "Methods" }, { "评审结果", "Result" }, { "查看原因", "Location" }, { "备注", "Reamrks" }, };
            wordTable.CellCount = 6;
            Row rowTemp = new Row();
            Cell cellTemp = new Cell();
            // Here colSpan is only the running 1-based column number for header cells, and it also
            // indexes the width array.
            int colSpan = 1;
            int rowIndex = 1;
            #region  表头/固定/写死
            foreach (var item in initData)
            {
                cellTemp = new Cell();
                cellTemp.RowIndex = rowIndex;

                cellTemp.ColIndex = colSpan;
                cellTemp.OriginalValue = item.Key;
                cellTemp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cellTemp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cellTemp.Style.Width = columnWdiths[colSpan - 1];

                rowTemp.Cells.Add(cellTemp);
                colSpan++;
            }
            rowTemp.IsHeader = true;
            // Moving past the header before the data loop makes the first record land on row 2.
            rowIndex++;
            wordTable.Rows.Add(rowTemp);
            #endregion  表头/固定/写死
            if (primaryEvaluateList != null)
            {
                // inde is the 1-based position of itemRow in the list, so Take(inde - 1) below
                // yields exactly the records before it.
                var inde = 1;
                foreach (var itemRow in primaryEvaluateList)
                {

                    rowTemp = new Row();
                    wordTable.Rows.Add(rowTemp);
                    // Each of num to num4 ends up as either -1 or the number of records in the
                    // whole list that share the value, which is then used as the RowSpan. A value
                    // of -1 means an earlier record already has the same value, so this row's cell
                    // is covered by that record's merged cell.
                    var num = 1;
                    var num2 = 1;
                    var num3 = 1;
                    var num4 = 1;
                    if (inde <= primaryEvaluateList.Count())
                    {
                        // With TitleNum values A, A, B, the first record finds no earlier A and
                        // counts 2, so its cell spans two rows. The second finds the earlier A,
                        // gets -1 and adds no cell. The third counts 1.
                        if (primaryEvaluateList.Take(inde - 1).Any((x) =>
                        {
                            return x.TitleNum == itemRow.TitleNum;
                        }))
                        {
                            num = -1;
                        }
                        else
                        {

                            // The count includes matches anywhere in the list, not only those
                            // directly below, so the span covers the intended rows only when equal
                            // values sit in consecutive records.
                            num = primaryEvaluateList.Count((x) =>
                            {
                                return x.TitleNum == itemRow.TitleNum;
                            });
                        }
                        // Criteria, method and result use the same first-occurrence test on their
                        // own fields. Each column therefore merges independently, and a span in
                        // one column can cross the group boundaries of another.
                        if (primaryEvaluateList.Take(inde - 1).Any((x) =>
                        {
                            return x.Content == itemRow.Content;
                        }))
                        {
                            num2 = -1;
                        }
                        else
                        {
                            num2 = primaryEvaluateList.Count((x) =>
                            {
                                return x.Content == itemRow.Content;
                            });
                        }
                        if (primaryEvaluateList.Take(inde - 1).Any((x) =>
                        {
                            return x.PSFF == itemRow.PSFF;
                        }))
                        {
                            num3 = -1;
                        }
                        else
                        {
                            num3 = primaryEvaluateList.Count((x) =>
                            {
                                return x.PSFF == itemRow.PSFF;
                            });
                        }

                        if (primaryEvaluateList.Take(inde - 1).Any((x) =>
                        {
                            return x.PSYS == itemRow.PSYS;
                        }))
                        {
                            num4 = -1;
                        }
                        else
                        {
                            num4 = primaryEvaluateList.Count((x) =>
                            {
                                return x.PSYS == itemRow.PSYS;
                            });
                        }
                    }

                    // A continue inside the switch moves on to the next column, leaving out any
                    // cell whose value is covered by a span from an earlier row.
                    foreach (var item in initData)
                    {
                        switch (item.Key)
                        {
                            case "评审因素":
                                if (num == -1)
                                {
                                    continue;
                                }

                                cellTemp = new Cell();
                                cellTemp.RowIndex = rowIndex;
                                cellTemp.RowSpan = num;

                                cellTemp.ColIndex = 1;
                                cellTemp.OriginalValue = itemRow.TitleNum;
                                cellTemp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                cellTemp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                rowTemp.Cells.Add(cellTemp);
                                break;
                            case "评审标准":
                                if (num2 == -1)
                                {
                                    continue;
                                }

                                cellTemp = new Cell();
                                cellTemp.RowIndex = rowIndex;
                                cellTemp.RowSpan = num2;

                                cellTemp.ColIndex = 2;
                                cellTemp.OriginalValue = itemRow.Content;
                                cellTemp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                cellTemp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                rowTemp.Cells.Add(cellTemp);
                                break;
                            case "判定方法":
                                if (num3 == -1)
                                {
                                    continue;
                                }

                                cellTemp = new Cell();
                                cellTemp.RowIndex = rowIndex;
                                cellTemp.RowSpan = num3;
                                cellTemp.ColIndex = 3;
                                cellTemp.OriginalValue = itemRow.PSFF;
                                cellTemp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                cellTemp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                rowTemp.Cells.Add(cellTemp);
                                break;
                            case "评审结果":
                                if (num4 == -1)
                                {
                                    continue;
                                }

                                cellTemp = new Cell();
                                cellTemp.RowSpan = num4;
                                cellTemp.RowIndex = rowIndex;

                                cellTemp.ColIndex = 4;
                                cellTemp.OriginalValue = itemRow.PSYS;
                                cellTemp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                cellTemp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                rowTemp.Cells.Add(cellTemp);
                                break;
                            // The last two columns never merge and are left aligned, so every data
                            // row carries its own cell for them.
                            case "查看原因":
                                cellTemp = new Cell();
                                cellTemp.RowIndex = rowIndex;

                                cellTemp.ColIndex = 5;
                                cellTemp.OriginalValue = itemRow.PSBZ;
                                cellTemp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                cellTemp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                rowTemp.Cells.Add(cellTemp);
                                break;
                            case "备注":
                                cellTemp = new Cell();
                                cellTemp.RowIndex = rowIndex;

                                cellTemp.ColIndex = 6;
                                cellTemp.OriginalValue = itemRow.FileNodeNew;
                                cellTemp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                cellTemp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                rowTemp.Cells.Add(cellTemp);
                                break;
                        }

                    }
                    // rowIndex advances once per record even when all merged columns were skipped,
                    // so record n always lands on row n + 1.
                    rowIndex++;
                    inde++;

                }
            }

            // A null or empty list yields a table holding only the header row.
            return wordTable;
        }


     

        /// <summary>
        /// 初评表生成
        /// </summary>
        /// <param name="prjInfo"></param>
        /// <returns></returns>
        private WordDataTable GetPrimaryEvaluateTable(BidderFileInfo prjInfo)
        {
            string markName = "EvaTable";
            var wordTable = new WordDataTable();
            wordTable.MarkName = markName;
            wordTable.TableName = markName;
            // Header and data cells look up widths by their 1-based column number, which reaches
            // at most 4 in this method.
            var columnWdiths = new List<float>() { 0.5f, 0.5f, 2, 3 };

            var initData = new Dictionary<string, string> { { "评审因素", "Item" }, { "具体内容", "Content" }, { "评审标准", "Evaluation" }, { "备注", "Remarks" } };
            wordTable.CellCount = 4;
            Row rowTemp = new Row();
            Cell cellTemp = new Cell();
            int colSpan = 1;
            int rowIndex = 1;
            #region  表头/固定/写死
            // Only three header cells are made. The criteria key falls to the default case and
            // gets none. The content cell advances the counter by two, giving: 评审因素 at column 1
            // width 0.5, 具体内容 at column 2 width 0.5, 备注 at column 4 width 3.
            foreach (var item in initData)
            {
                cellTemp = new Cell();
                cellTemp.RowIndex = rowIndex;
                cellTemp.ColIndex = colSpan;
                switch (item.Key)
                {
                    case "评审因素":
                        cellTemp.OriginalValue = item.Key;
                        cellTemp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cellTemp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        cellTemp.Style.Width = columnWdiths[colSpan - 1];

                        rowTemp.Cells.Add(cellTemp);
                        colSpan++;
                        break;
                    case "具体内容":
                        cellTemp.OriginalValue = item.Key;
                        cellTemp.ColSpan = 1;
                        cellTemp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cellTemp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        cellTemp.Style.Width = columnWdiths[colSpan - 1];

                        rowTemp.Cells.Add(cellTemp);

                        colSpan += 2;
                        break;
                    case "备注":
                        cellTemp.OriginalValue = item.Key;
                        cellTemp.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cellTemp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        cellTemp.Style.Width = columnWdiths[colSpan - 1];

                        rowTemp.Cells.Add(cellTemp);
                        colSpan++;
                        break;
                    default: break;
                }

            }

            rowTemp.IsHeader = true;
            rowIndex++;
            wordTable.Rows.Add(rowTemp);
            #endregion  表头/固定/写死
            // Rows come from the first project table whose FileName is EvaluatePrimary. If there
            // is none, or it has no rows, only the header is returned.
            var projectTableList = prjInfo.ProjectTableList.FirstOrDefault((pTable) => { return pTable.FileName == "EvaluatePrimary"; });
            if (projectTableList != null && projectTableList.TabRows != null)
            {
                var primaryEvaTable = projectTableList.TabRows;
                foreach (var itemRow in primaryEvaTable)
                {

                    rowTemp = new Row();
                    colSpan = 1;
                    // recordCount is -1 when an earlier row has the same TitleNum value; otherwise
                    // it is one more than the number of rows sharing that value. Subtracting 1
                    // later turns these into a skip marker of -2 or the group's span.
                    var recordCount = 0;
                    // TakeWhile stops at this row by reference, so the test sees only the rows
                    // before it.
                    if (primaryEvaTable.TakeWhile((y) => !ReferenceEquals(y, itemRow)).Any((x) =>
                    {

                        return x.TabRows["TitleNum"].Value == itemRow.TabRows["TitleNum"].Value;
                    }))
                    {
                        recordCount = -1;
                    }
                    else
                    {
                        // TitleNum values X, X, Y give recordCount 3, -1 and 2. The first two
                        // columns therefore span 2 rows from the first row, are left out of the
                        // second row, and span 1 on the third.
                        recordCount = primaryEvaTable.Count((x) =>
                        {
                            return x.TabRows["TitleNum"].Value == itemRow.TabRows["TitleNum"].Value;
                        }) + 1;
                    }
                    foreach (var item in initData)
                    {
                        cellTemp = new Cell();
                        cellTemp.RowIndex = rowIndex;

                        cellTemp.ColIndex = colSpan;

                        // Each column reads the row's entry under the dictionary value, such as
                        // Item or Evaluation; a null entry leaves the cell value null.
                        ProjectSpecializedInfo tabRow = itemRow.TabRows[item.Value];
                        cellTemp.OriginalValue = tabRow?.Value;


                        cellTemp.Style.Width = columnWdiths[colSpan - 1];

                        // The counter advances before any skip, so a left-out merged cell still
                        // uses up its column and later cells keep columns 3 and 4 with their
                        // widths.
                        colSpan++;

                        switch (item.Key)
                        {
                            case "评审因素":
                            case "具体内容":
                                // Both the factor and content columns merge by TitleNum, not by
                                // their own values, so content cells follow the title grouping.
                                cellTemp.RowSpan = recordCount - 1;
                                if (cellTemp.RowSpan == -2)
                                {
                                    continue;
                                }
                                break;
                            default: break;
                        }

                        // Criteria and remarks text is left aligned, while factor and content are
                        // centred.
                        cellTemp.Style.HorizontalAlignment = item.Key == "评审标准" || item.Key == "备注" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cellTemp.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        rowTemp.Cells.Add(cellTemp);
                    }
                    rowIndex++;
                    // Unlike the header, each data row holds a cell in all four columns except
                    // those covered by a span.
                    wordTable.Rows.Add(rowTemp);
                }
            }
            return wordTable;
        }
    }
}
