/*
 * Builds the Word table data for a bidder's technical article entries, choosing one of two
 * layouts. BuildTechArticlesTable compares the bidder file's ConfigUpdateVersion first and hands
 * the whole job to BuildTechArticlesScoreRangeTable when that comparison returns true. Otherwise
 * it fills a six-column table whose fifth column header, fifth-column cells and MarkName depend on
 * a lot number read from the project info. Both methods add a header row, group TechArticlesList
 * entries and add one Row per item. Each group gets a sequence-number cell and a title cell on its
 * first row and per-item cells in the other four columns. Each call builds a new table from the
 * given bidder file and shares no state with the other method.
 */
namespace FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss {
    using FileVerification.Business;
    using FileVerification.Common;
    using FileVerification.Model;
    using FileVerification.WPF.ViewModelBase.Buss;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    public partial class WordEditVmBuss_RalvaDex : WordeEditVmBussBase {
        /// <summary>
        /// Builds the default layout, or returns the score-range layout instead. When
        /// TechArticlesList is null the result holds only the header row and no MarkName.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private FileVerification.Model.WordDataTable BuildTechArticlesTable(FileVerification.Model.BidderFileInfo bidderFile) {
            // When FormatHelper.SortIdxCompare returns true for ConfigUpdateVersion against the
            // fixed string, none of the code below runs.
            if (FileVerification.Common.FormatHelper.SortIdxCompare(bidderFile.UpdateVersionInfo.ConfigUpdateVersion, WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(74422), true)) {
                return BuildTechArticlesScoreRangeTable(bidderFile);
            }

            var list = bidderFile.TechArticlesList;
            string title = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(32214);
            var wordDataTable1 = new WordDataTable();
            // Widths by column position. The sequence column reads index 0 and the other columns
            // read colIndex - 1, so the array needs one entry per column, matching CellCount.
            var cellWidths = new float[] { 50f, 110f, 90f, 90f, 100f, 100f };

            // The keys are the header texts. Only the second key's value is ever read, and it is
            // overwritten with each group's title before that group's cells are built.
            var columnHeaders = new Dictionary<string, string> {
                {WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(6534), "" },
                {WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39264), "" },
                {WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39276), "" },
                {WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39298), "" },
                {WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39310), "" },
                {WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39338), "" },
            };
            wordDataTable1.CellCount = 6;


            // firstLotNumber is the ItemValue of the first project item whose ItemName equals the
            // lookup key, or null when there is none. Each branch below accepts one of three
            // values and then reads lotNumber from another project item. When no branch matches,
            // lotNumber stays empty.
            string firstLotNumber = bidderFile.ProjectInfoList.Where(e => e.ItemName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(4364)).Select(e => e.ItemValue).FirstOrDefault();
            string lotNumber = "";
            if (firstLotNumber == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(4364) || firstLotNumber == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(4396) || firstLotNumber == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(73440)) {
                lotNumber = bidderFile.ProjectInfoList.Where(e => e.ItemName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(4396)).Select(e => e.ItemValue).FirstOrDefault();
            } else if (firstLotNumber == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(4428) || firstLotNumber == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(4458) || firstLotNumber == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(73472)) {
                lotNumber = bidderFile.ProjectInfoList.Where(e => e.ItemName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(4458)).Select(e => e.ItemValue).FirstOrDefault();
            } else if (firstLotNumber == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(4488) || firstLotNumber == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(4518) || firstLotNumber == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(73502)) {
                lotNumber = bidderFile.ProjectInfoList.Where(e => e.ItemName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(4518)).Select(e => e.ItemValue).FirstOrDefault();
            } else if (firstLotNumber == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(4548) || firstLotNumber == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(4572) || firstLotNumber == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(73532)) {
                lotNumber = bidderFile.ProjectInfoList.Where(e => e.ItemName == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(4578)).Select(e => e.ItemValue).FirstOrDefault();
            }
            // res is true only when lotNumber equals one of five fixed values. It decides the
            // fifth header text, what the fifth-column cells hold and which MarkName is produced.
            bool res = lotNumber == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39374) || lotNumber == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(79236) || lotNumber == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(79256) || lotNumber == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(79286) || lotNumber == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(79306);

            var headerRow = new Row();
            Cell cell = new Cell();
            // Row and column indexes are 1-based. The header takes row 1, so the first group
            // starts at row 2.
            int colIndex = 1, cellRowIndex = 1;
            foreach (var entry in columnHeaders) {
                cell = new Cell();
                cell.RowIndex = cellRowIndex;
                cell.ColIndex = colIndex;
                // When res is false, the fifth header key is replaced by a different text. Every
                // other header cell shows its key as is.
                cell.OriginalValue = entry.Key == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39310) && res == false ? WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39430) : entry.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalTop;
                headerRow.Cells.Add(cell);
                colIndex++;
            }
            // The header row is added before any data rows, so it is always the table's first row.
            headerRow.IsHeader = true;
            cellRowIndex++;
            wordDataTable1.Rows.Add(headerRow);
            if (list != null) {
                // GroupBy keeps groups in the order of their first item and keeps source order
                // inside each group. Items that share Type, Title and ReviewScore get one sequence
                // number and one title cell.
                var listDictionary = list.GroupBy(e => new { e.Type, e.Title, e.ReviewScore }).ToList();
                int seqNumber = 1;
                foreach (var group in listDictionary) {
                    // Storing the group title in the dictionary lets the title branch read it
                    // through entry.Value like any other column.
                    columnHeaders[WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39264)] = group.Key.Title;
                    Row addedNewRow = null;
                    int cc = 0;
                    // Adds one Row per item. addedNewRow keeps the first of them, and after the
                    // loop headerRow refers to the last. For example, a group of 3 items adds 3
                    // rows.
                    foreach (var item in group.ToList()) {
                        headerRow = new Row();
                        if (cc++ == 0) { addedNewRow = headerRow; }
                        wordDataTable1.Rows.Add(headerRow);
                    }
                    // colIndex restarts at 1 for each group. Each branch below advances it exactly
                    // once per column, so cells land in columns 1 to 6.
                    colIndex = 1;
                    foreach (var entry in columnHeaders) {
                        if (entry.Key == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(6534)) {
                            cell = new Cell();
                            cell.RowIndex = cellRowIndex;
                            cell.ColIndex = colIndex;
                            cell.Style.Width = cellWidths[0];
                            colIndex++;
                            // RowSpan is the item count minus one. A 3-item group gets 2 and a
                            // single item gets 0. This cell goes only on the group's first row.
                            cell.RowSpan = group.Count() - 1;
                            // seqNumber advances once per group, so groups are numbered 1, 2, 3 in
                            // grouping order.
                            cell.OriginalValue = (seqNumber++).ToString();
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalTop;
                            addedNewRow.Cells.Add(cell);
                        } else if (entry.Key == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39264)) {
                            cell = new Cell();
                            cell.RowIndex = cellRowIndex;
                            cell.ColIndex = colIndex;
                            // colIndex is still 2 here, so this reads the second width.
                            cell.Style.Width = cellWidths[colIndex - 1];
                            colIndex++;
                            cell.RowSpan = group.Count() - 1;
                            cell.OriginalValue = entry.Value;
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalTop;
                            addedNewRow.Cells.Add(cell);
                        } else {
                            // rowIndex starts at the group's first data row and gives each item's
                            // cell its own RowIndex. The cells are appended to headerRow, which at
                            // this point is the last row created for the group.
                            int rowIndex = cellRowIndex;
                            foreach (var item in group.ToList()) {
                                cell = new Cell();
                                if (entry.Key == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39298)) {
                                    cell.OriginalValue = item.Name; cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                } else if (entry.Key == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39276)) {
                                    cell.OriginalValue = item.TitleNum; cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                } else if (entry.Key == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39310)) {
                                    // When res is true the range cell is left empty. Otherwise it
                                    // shows MaxAndMinScore followed by a fixed suffix, matching
                                    // the replaced header.
                                    if (!res) { cell.OriginalValue = item.MaxAndMinScore + WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39480); } else { cell.OriginalValue = ""; } cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                } else if (entry.Key == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39338)) {
                                    // cellRowIndex advances only in this column, once per item. A
                                    // 3-item group starting at row 2 moves it to 5, which is where
                                    // the next group starts. rowIndex was copied before the loop,
                                    // so these cells still use rows 2 to 4.
                                    cell.OriginalValue = item.FileNodeNew; cellRowIndex++; cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                } else {
                                    // A header key with no matching branch gets a centred cell
                                    // with no value. It still uses a row index and a width.
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                cell.RowIndex = rowIndex++;
                                cell.ColIndex = colIndex;
                                cell.Style.Width = cellWidths[colIndex - 1];
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalTop;
                                // Only ColIndex and RowIndex tell these cells apart from the cells
                                // of the other columns in the same Row.
                                headerRow.Cells.Add(cell);
                            }
                            colIndex++;
                        }
                    }
                }
                // When res is true, MarkName is the title, a separator and one of two fixed values
                // chosen by how lotNumber ends. Otherwise it is the title plus another fixed text.
                wordDataTable1.MarkName = res ? title + WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(35894) + (lotNumber.EndsWith(WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(79352)) ? WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(79286) : WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(79236)) : title + WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(79336);
            }
            return wordDataTable1;
        }

        /// <summary>
        /// Score-range layout. It follows the same row and column scheme as above but groups only
        /// by Type and Title. Its fifth column shows a low-to-high score range, and its title cell
        /// also shows the group's Type. There is no lot-number lookup.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private FileVerification.Model.WordDataTable BuildTechArticlesScoreRangeTable(FileVerification.Model.BidderFileInfo bidderFile) {
            var list = bidderFile.TechArticlesList;
            string title = WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(32214);
            var wordDataTable1 = new WordDataTable();
            var cellWidths = new float[] { 50f, 110f, 90f, 90f, 100f, 100f };

            // The fifth key differs from the default layout and is shown in the header without
            // substitution.
            var columnHeaders = new Dictionary<string, string> {
                {WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(6534), "" },
                {WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39264), "" },
                {WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39276), "" },
                {WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39298), "" },
                {WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39486), "" },
                {WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39338), "" },
            };
            wordDataTable1.CellCount = 6;
                         
            var headerRow = new Row();
            Cell cell = new Cell();
            // As above, the header takes row 1 and the data cells start at row 2.
            int colIndex = 1, cellRowIndex = 1;
            foreach (var entry in columnHeaders) {
                cell = new Cell();
                cell.RowIndex = cellRowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = entry.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalTop;
                headerRow.Cells.Add(cell);
                colIndex++;
            }
            headerRow.IsHeader = true;
            cellRowIndex++;
            wordDataTable1.Rows.Add(headerRow);
            if (list != null) {
                // ReviewScore is not part of the key, so items that differ only in score share one
                // sequence number and one title cell.
                var listDictionary = list.GroupBy(e => new { e.Type, e.Title }).ToList();
                int seqNumber = 1;
                foreach (var group in listDictionary) {
                    columnHeaders[WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39264)] = group.Key.Title;
                    Row addedNewRow = null;
                    int cc = 0;
                    // Creates one Row per item. The first Row receives the spanning cells and the
                    // last receives the per-item cells.
                    foreach (var item in group.ToList()) {
                        headerRow = new Row();
                        if (cc++ == 0) { addedNewRow = headerRow; }
                        wordDataTable1.Rows.Add(headerRow);
                    }
                    colIndex = 1;
                    foreach (var entry in columnHeaders) {
                        if (entry.Key == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(6534)) {
                            cell = new Cell();
                            cell.RowIndex = cellRowIndex;
                            cell.ColIndex = colIndex;
                            cell.Style.Width = cellWidths[0];
                            colIndex++;
                            // A single-item group gets RowSpan 0. The cell sits only on the
                            // group's first row.
                            cell.RowSpan = group.Count() - 1;
                            cell.OriginalValue = (seqNumber++).ToString();
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalTop;
                            addedNewRow.Cells.Add(cell);
                        } else if (entry.Key == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39264)) {
                            cell = new Cell();
                            cell.RowIndex = cellRowIndex;
                            cell.ColIndex = colIndex;
                            cell.Style.Width = cellWidths[colIndex - 1];
                            colIndex++;
                            cell.RowSpan = group.Count() - 1;
                            // The title cell joins the group title, a fixed text, the Type of the
                            // group's first item and a closing text. All items in the group share
                            // that Type, because Type is part of the grouping key.
                            cell.OriginalValue = entry.Value + WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39494) + group.Select(x => x.Type).FirstOrDefault() + WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39500);
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalTop;
                            addedNewRow.Cells.Add(cell);
                        } else {
                            // Each item's cell in this column gets consecutive rows starting at
                            // the group's first data row.
                            int rowIndex = cellRowIndex;
                            foreach (var item in group.ToList()) {
                                cell = new Cell();
                                if (entry.Key == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39298)) {
                                    cell.OriginalValue = item.Name; cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                } else if (entry.Key == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39276)) {
                                    cell.OriginalValue = item.TitleNum; cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                } else if (entry.Key == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39486)) {
                                    // The range cell joins ScoreLow, a separator, ScoreHeight and
                                    // the same suffix that the default layout uses. The same
                                    // separator is also used in the default layout's MarkName.
                                    cell.OriginalValue = item.ScoreLow + WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(35894) + item.ScoreHeight + WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39480); cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                } else if (entry.Key == WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(39338)) {
                                    // Moves cellRowIndex once per item, so the next group starts
                                    // on the row after this group's last item.
                                    cell.OriginalValue = item.FileNodeNew; cellRowIndex++; cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                } else {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                cell.RowIndex = rowIndex++;
                                cell.ColIndex = colIndex;
                                cell.Style.Width = cellWidths[colIndex - 1];
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalTop;
                                headerRow.Cells.Add(cell);
                            }
                            colIndex++;
                        }
                    }
                }
                // MarkName is the title plus a fixed text and does not depend on any project info.
                // Like the default layout, it is set only when the list exists.
                wordDataTable1.MarkName = title + WNBvjtRvVQJlBWQusg.Y3l9Fw2eaJDLiRFBB6.xLVWga0m0d(79336);
            }
            return wordDataTable1;
        }
    }
}
