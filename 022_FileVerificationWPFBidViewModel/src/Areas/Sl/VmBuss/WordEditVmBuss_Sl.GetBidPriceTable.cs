/*
 * Builds a three-column bid price summary table as a WordDataTable from the project entries of a
 * BidderFileInfo. GetBidPriceTable first writes a header row. It then picks one of three body
 * layouts from two FormatHelper.SortIdxCompare checks on the current update version. Each body row
 * holds a running number, a label, and an amount found in ProjectInfoList by a code made of the
 * version plus a fixed suffix. Two closing rows carry the total amount and the amount in words.
 * Row and column positions are counted by hand in conutlen and ColIndex, so each new row must
 * advance conutlen before its cells are created.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sl.VmBuss
{
    /// <summary>
    /// 业务逻辑
    /// </summary>
    public partial class WordEditVmBuss_Sl : WordeEditVmBussBase
    {
        /// <summary>
        /// 函数功能：获取投标报价一览表
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WordDataTable GetBidPriceTable(BidderFileInfo CurrentProjectInfo)
        {
            // The table is built fully in memory and returned. Nothing is written back to
            // CurrentProjectInfo. CurrentProjectInfo, its ProjectInfoList and its
            // UpdateVersionInfo must all be non-null, because later lines dereference them
            // directly.
            WordDataTable newTable = new WordDataTable();
            // MarkName and TableName are both set from the same key, 31636, so the table is found
            // and named by one identical string.
            newTable.MarkName = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31636);
            newTable.TableName = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31636);
            // Every row below fills columns 1 to 3, which is why CellCount is 3. The last row is
            // the exception: it fills column 3 only.
            newTable.CellCount = 3;
            // These are the header texts for the three columns, in left-to-right order.
            var contents = new List<string>();
            contents.Add(TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(4270));
            contents.Add(TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31650));
            contents.Add(TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31662));
            // newRow and newCell are reused variables. Each row and cell gets a fresh object
            // before it is filled, so no two positions share an instance.
            var newRow = new Row();
            var newCell = new Cell();
            // ColIndex is 1-based and steps once per cell in a row. It is reset to 1 at the start
            // of each new row.
            int ColIndex = 1;
            // conutlen holds the 1-based row number of the row being built. The header is row 1,
            // and each later row adds one before its cells are stamped with it.
            int conutlen = 1;
            // The loop gives the header cells columns 1, 2 and 3. All three are centred both ways.
            foreach (var content in contents)
            {
                newCell = new Cell();
                newCell.RowIndex = conutlen;
                newCell.ColIndex = ColIndex;
                newCell.OriginalValue = content;
                newCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                newCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                newRow.Cells.Add(newCell);
                ColIndex = ColIndex + 1;
            }
            // The header row is added first, so the body rows that follow start at row index 2.
            newTable.Rows.Add(newRow);
            // Amount is the ProjectContent of the first entry whose ProjectCode is the current
            // version plus the suffix for key 35728. FirstOrDefault gives null when no entry
            // matches. The same value later decides whether money cells are blanked.
            string Amount = CurrentProjectInfo.ProjectInfoList.Where(c => c.ProjectCode == CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35728)).Select(b => b.ProjectContent).FirstOrDefault();
            // MoneyInWord uses the same lookup with the suffix for key 35676. It is only used in
            // the final row.
            string MoneyInWord = CurrentProjectInfo.ProjectInfoList.Where(c => c.ProjectCode == CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35676)).Select(b => b.ProjectContent).FirstOrDefault();
            // Both flags come from FormatHelper.SortIdxCompare on the current version, with the
            // same suffix keys used for Amount and MoneyInWord. Together they choose the body
            // layout below.
            bool PickThingTwo = FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35728), false);
            bool CheckMoneyTwo = FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35676), false);
            // CheckMoneyTwo is tested before PickThingTwo. When both are true, the five-row layout
            // in this branch wins.
            if (CheckMoneyTwo)
            {
                // i runs from 1 to 5, giving five body rows. With the header at row 1, they take
                // row indexes 2 to 6.
                for (int i = 1; i < 6; i++)
                {
                    // The row number is advanced before any cell of the new row is created.
                    // Without this step, the new cells would carry the previous row's index.
                    conutlen = conutlen + 1;
                    ColIndex = 1;
                    newRow = new Row();
                    newCell = new Cell();
                    newCell.RowIndex = conutlen;
                    newCell.ColIndex = ColIndex;
                    // Column 1 holds the running number i as text, so the body rows are numbered 1
                    // to 5 whatever their content.
                    newCell.OriginalValue = i.ToString();
                    newCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    newCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    newRow.Cells.Add(newCell);
                    ColIndex = ColIndex + 1;
                    // Column 2 receives the label chosen by the switch below.
                    newCell = new Cell();
                    newCell.RowIndex = conutlen;
                    newCell.ColIndex = ColIndex;
                    // content and money start empty. The default case keeps them empty, although i
                    // never goes outside the cases listed.
                    string content = string.Empty;
                    string money = string.Empty;
                    // Each case pairs a label key with an entry suffix. money is the
                    // ProjectContent of the first entry whose ProjectCode is the current version
                    // plus that suffix, or null when none matches.
                    switch (i)
                    {
                        case 1:
                            {
                                content = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31676);
                                // In this layout, row 1's money uses the same code as Amount. The
                                // first line therefore repeats the total.
                                money = CurrentProjectInfo.ProjectInfoList.Where(c => c.ProjectCode == CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35728)).Select(b => b.ProjectContent).FirstOrDefault();
                                string MoneyInWordData = CurrentProjectInfo.ProjectInfoList.Where(c => c.ProjectCode == CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35676)).Select(b => b.ProjectContent).FirstOrDefault();
                                break;
                            }
                        case 2:
                            {
                                content = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35740);
                                money = CurrentProjectInfo.ProjectInfoList.Where(c => c.ProjectCode == CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35820)).Select(b => b.ProjectContent).FirstOrDefault();
                                break;
                            }
                        case 3:
                            {
                                content = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31696);
                                money = CurrentProjectInfo.ProjectInfoList.Where(c => c.ProjectCode == CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35804)).Select(b => b.ProjectContent).FirstOrDefault();
                                break;
                            }
                        case 4:
                            {
                                content = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31710);
                                money = CurrentProjectInfo.ProjectInfoList.Where(c => c.ProjectCode == CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35800)).Select(b => b.ProjectContent).FirstOrDefault();
                                break;
                            }
                        case 5:
                            {
                                content = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31732);
                                money = CurrentProjectInfo.ProjectInfoList.Where(c => c.ProjectCode == CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35796)).Select(b => b.ProjectContent).FirstOrDefault();
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                    // The label is left-aligned, while the number and money columns differ:
                    // numbers are centred and money is right-aligned.
                    newCell.OriginalValue = content;
                    newCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                    newCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    newRow.Cells.Add(newCell);
                    ColIndex = ColIndex + 1;
                    // Column 3 holds the money for this row.
                    newCell = new Cell();
                    newCell.RowIndex = conutlen;
                    newCell.ColIndex = ColIndex;
                    // When Amount equals the string for key 8324, every money cell is emptied,
                    // even if its own entry has a value. Otherwise money is used as found, which
                    // may be null.
                    newCell.OriginalValue = Amount == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(8324) ? "" : money;
                    newCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                    newCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    newRow.Cells.Add(newCell);
                    ColIndex = ColIndex + 1;
                    // Each row is added only after all three of its cells are in place.
                    newTable.Rows.Add(newRow);
                }
            }
            else if (PickThingTwo)
            {
                // This layout has six body rows, i from 1 to 6, with row indexes 2 to 7. It
                // therefore pushes the closing rows one position down compared with the other two
                // layouts.
                for (int i = 1; i < 7; i++)
                {
                    conutlen = conutlen + 1;
                    ColIndex = 1;
                    newRow = new Row();
                    newCell = new Cell();
                    newCell.RowIndex = conutlen;
                    newCell.ColIndex = ColIndex;
                    newCell.OriginalValue = i.ToString();
                    newCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    newCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    newRow.Cells.Add(newCell);
                    ColIndex = ColIndex + 1;
                    newCell = new Cell();
                    newCell.RowIndex = conutlen;
                    newCell.ColIndex = ColIndex;
                    string content = string.Empty;
                    string money = string.Empty;
                    switch (i)
                    {
                        case 1:
                            {
                                content = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31676);
                                // Unlike every other row, row 1 here takes its money from
                                // LotSectionPrice, not ProjectContent, on the entry coded with the
                                // suffix for key 7036.
                                money = CurrentProjectInfo.ProjectInfoList.Where(c => c.ProjectCode == CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(7036)).Select(b => b.LotSectionPrice).FirstOrDefault();
                                string MoneyInWordData = CurrentProjectInfo.ProjectInfoList.Where(c => c.ProjectCode == CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35676)).Select(b => b.ProjectContent).FirstOrDefault();
                                break;
                            }
                        case 2:
                            {
                                content = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35740);
                                money = CurrentProjectInfo.ProjectInfoList.Where(c => c.ProjectCode == CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35808)).Select(b => b.ProjectContent).FirstOrDefault();
                                break;
                            }
                        case 3:
                            {
                                content = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31696);
                                money = CurrentProjectInfo.ProjectInfoList.Where(c => c.ProjectCode == CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35792)).Select(b => b.ProjectContent).FirstOrDefault();
                                break;
                            }
                        case 4:
                            {
                                content = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31710);
                                money = CurrentProjectInfo.ProjectInfoList.Where(c => c.ProjectCode == CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35788)).Select(b => b.ProjectContent).FirstOrDefault();
                                break;
                            }
                        case 5:
                            {
                                // The label for key 31724 appears only in this layout and the last
                                // one. The five-row CheckMoneyTwo layout has no such line.
                                content = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31724);
                                money = CurrentProjectInfo.ProjectInfoList.Where(c => c.ProjectCode == CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35780)).Select(b => b.ProjectContent).FirstOrDefault();
                                break;
                            }
                        case 6:
                            {
                                content = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31732);
                                money = CurrentProjectInfo.ProjectInfoList.Where(c => c.ProjectCode == CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35776)).Select(b => b.ProjectContent).FirstOrDefault();
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                    newCell.OriginalValue = content;
                    newCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                    newCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    newRow.Cells.Add(newCell);
                    ColIndex = ColIndex + 1;
                    newCell = new Cell();
                    newCell.RowIndex = conutlen;
                    newCell.ColIndex = ColIndex;
                    // The same blanking rule applies as in the first layout: the check is on
                    // Amount, not on this row's money.
                    newCell.OriginalValue = Amount == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(8324) ? "" : money;
                    newCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                    newCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    newRow.Cells.Add(newCell);
                    ColIndex = ColIndex + 1;
                    newTable.Rows.Add(newRow);
                }
            }
            else
            {
                // This is the fallback when neither flag is true. It has five rows, like the first
                // layout, but uses different entry suffixes and a different label order: the label
                // for key 35740 is absent and the one for key 31724 is present.
                for (int i = 1; i < 6; i++)
                {
                    conutlen = conutlen + 1;
                    ColIndex = 1;
                    newRow = new Row();
                    newCell = new Cell();
                    newCell.RowIndex = conutlen;
                    newCell.ColIndex = ColIndex;
                    newCell.OriginalValue = i.ToString();
                    newCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    newCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    newRow.Cells.Add(newCell);
                    ColIndex = ColIndex + 1;
                    newCell = new Cell();
                    newCell.RowIndex = conutlen;
                    newCell.ColIndex = ColIndex;
                    string content = string.Empty;
                    string money = string.Empty;
                    switch (i)
                    {
                        case 1:
                            {
                                content = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31676);
                                // Row 1 here reads ProjectContent through the suffix for key
                                // 35752, not the Amount suffix used in the first layout.
                                money = CurrentProjectInfo.ProjectInfoList.Where(c => c.ProjectCode == CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35752)).Select(b => b.ProjectContent).FirstOrDefault();
                                string MoneyInWordData = CurrentProjectInfo.ProjectInfoList.Where(c => c.ProjectCode == CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(7036)).Select(b => b.LotSectionPrice).FirstOrDefault();
                                break;
                            }
                        case 2:
                            {
                                // Because one label was dropped, later labels move up one
                                // position. For example, the label for key 31696 is row 3 in the
                                // first layout but row 2 here.
                                content = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31696);
                                money = CurrentProjectInfo.ProjectInfoList.Where(c => c.ProjectCode == CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35756)).Select(b => b.ProjectContent).FirstOrDefault();
                                break;
                            }
                        case 3:
                            {
                                content = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31710);
                                money = CurrentProjectInfo.ProjectInfoList.Where(c => c.ProjectCode == CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35748)).Select(b => b.ProjectContent).FirstOrDefault();
                                break;
                            }
                        case 4:
                            {
                                content = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31724);
                                money = CurrentProjectInfo.ProjectInfoList.Where(c => c.ProjectCode == CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35744)).Select(b => b.ProjectContent).FirstOrDefault();
                                break;
                            }
                        case 5:
                            {
                                content = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31732);
                                money = CurrentProjectInfo.ProjectInfoList.Where(c => c.ProjectCode == CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35732)).Select(b => b.ProjectContent).FirstOrDefault();
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                    newCell.OriginalValue = content;
                    newCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                    newCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    newRow.Cells.Add(newCell);
                    ColIndex = ColIndex + 1;
                    newCell = new Cell();
                    newCell.RowIndex = conutlen;
                    newCell.ColIndex = ColIndex;
                    // Amount is still the value read at the top with the suffix for key 35728,
                    // whichever layout is running.
                    newCell.OriginalValue = Amount == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(8324) ? "" : money;
                    newCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                    newCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    newRow.Cells.Add(newCell);
                    ColIndex = ColIndex + 1;
                    newTable.Rows.Add(newRow);
                }
            }
            // The first closing row follows the last body row. That is row 7 after five body rows,
            // or row 8 after six.
            conutlen = conutlen + 1;
            ColIndex = 1;
            // This row has two cells, at columns 1 and 3. Column 2 gets no Cell object.
            newRow = new Row();
            newCell = new Cell();
            newCell.RowIndex = conutlen;
            newCell.ColIndex = ColIndex;
            // ColSpan and RowSpan are set explicitly to 1 only on this closing label cell.
            newCell.ColSpan = 1;
            newCell.RowSpan = 1;
            // The closing label uses key 31742 in the CheckMoneyTwo layout and in the fallback
            // layout. Only when PickThingTwo alone is true does it switch to key 35754.
            newCell.OriginalValue = CheckMoneyTwo ? TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31742) : PickThingTwo ? TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(35754) : TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31742);
            newCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            newCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            newRow.Cells.Add(newCell);
            // The second cell's column is fixed at 3, not taken from ColIndex, which is still 1 at
            // this point.
            newCell = new Cell();
            newCell.RowIndex = conutlen;
            newCell.ColIndex = 3;
            // The text is a fixed prefix plus Amount. When Amount equals the string for key 8324,
            // only the prefix is shown. When Amount is null, concatenation also leaves just the
            // prefix.
            newCell.OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31794) + (Amount == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(8324) ? "" : Amount);
            newCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
            newCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            newRow.Cells.Add(newCell);
            newTable.Rows.Add(newRow);
            // The amount-in-words row comes last. It is row 8 after five body rows, or row 9 after
            // six.
            conutlen = conutlen + 1;
            // This row contains a single cell at column 3. ColIndex is not used or reset here.
            newRow = new Row();
            newCell = new Cell();
            newCell.RowIndex = conutlen;
            newCell.ColIndex = 3;
            // The same blanking test on Amount controls MoneyInWord. The words are therefore
            // hidden exactly when the total amount is hidden.
            newCell.OriginalValue = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(31804) + (Amount == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(8324) ? "" : MoneyInWord);
            newCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
            newCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            newRow.Cells.Add(newCell);
            newTable.Rows.Add(newRow);
            // The caller gets the completed table with the header, the body rows and both closing
            // rows in row-index order.
            return newTable;
        }
    }
}
