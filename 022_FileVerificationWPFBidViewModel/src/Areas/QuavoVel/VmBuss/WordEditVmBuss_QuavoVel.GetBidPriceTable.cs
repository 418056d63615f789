/*
 * Builds the bid price table as a WordDataTable whose rows hold cells with 1-based row and column
 * indexes, text and alignment. A header row of three column titles comes first. The config's
 * sortidx attribute, compared with "r4", then chooses a body of five or four numbered rows, each
 * pairing a ProjectInfoList label with its value. Two closing rows follow: the first holds a fixed
 * text in column 1 and the package code in column 3, and the second holds only the merged project
 * number in column 3. An IsCode entry equal to "false" blanks every value while keeping labels and
 * prefixes.
 */
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Model;

namespace FileVerification.WPF.Bid.ViewModel.Areas.QuavoVel.VmBuss
{
    public partial class WordEditVmBuss_QuavoVel : WordeEditVmBussBase
    {
        /// <summary>
        /// 报价分表
        /// </summary>
        /// <returns></returns>
        public static WordDataTable GetBidPriceTable(BidderFileInfo CurrentProjectInfo)
        {
            // True selects the five-row body, which includes PackageName, with its own fixed
            // footer text; false selects the four-row body with a different footer text.
            bool IsS = FormatHelper.SortIdxCompare("r4", XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "sortidx"), true);
            WordDataTable table_BidPrice = new WordDataTable();
            table_BidPrice.MarkName = "报价分表";
            table_BidPrice.TableName = "报价分表";
            // Three columns match the three titles in listThDesc; body rows fill all three, while
            // the footer rows leave column 2 empty.
            table_BidPrice.CellCount = 3;
            List<string> listThDesc = new List<string>() { "序号", "货物名称/提供服务名称", "投标价格" };

            // row and cell are reassigned for each new row and cell. A row is added to the table
            // only once it is finished, so the footer row stays open across the if/else and
            // receives its column-3 cell afterwards.
            Row row = new Row();
            Cell cell = new Cell();

            // rowIdx rises by one for each row, so the header is row 1 and body rows start at 2.
            int colIdx = 1;
            int rowIdx = 1;

            foreach (var item in listThDesc)
            {
                cell = new Cell();
                cell.RowIndex = rowIdx;
                cell.ColIndex = colIdx;
                cell.OriginalValue = item;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                row.Cells.Add(cell);
                colIdx++;
            }
            table_BidPrice.Rows.Add(row);

            #region 整合项目包需要判断
            // FirstOrDefault yields null when a key is absent. A null IsCode does not equal
            // "false", so values are still shown, and concatenating it below leaves only the
            // prefix.
            string IsCode = CurrentProjectInfo.ProjectInfoList.Where(t => t.Key == "IsCode").Select(t => t.Value).FirstOrDefault();
            string IsMergeArea = CurrentProjectInfo.ProjectInfoList.Where(t => t.Key == "IsMergeArea").Select(t => t.Value).FirstOrDefault();
            #endregion
            // Worked layout: with IsS true the table ends with 8 rows (header, body rows 2–6,
            // footer rows 7 and 8); otherwise it has 7 rows (header, body rows 2–5, footer rows 6
            // and 7).
            if (IsS)
            {
                // i runs from 1 to 5, and each value is both the sequence number printed in column
                // 1 and the switch case that picks the project field shown in the row.
                for (int i = 1; i < 6; i++)
                {
                    rowIdx++;
                    colIdx = 1;
                    row = new Row();
                    cell = new Cell();
                    cell.RowIndex = rowIdx;
                    cell.ColIndex = colIdx;
                    cell.OriginalValue = i.ToString();
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);

                    colIdx++;
                    cell = new Cell();
                    cell.RowIndex = rowIdx;
                    cell.ColIndex = colIdx;
                    string key = "";
                    string value = "";
                    // key names the entry whose Name becomes the column-2 label, and value takes
                    // that entry's Value, which stays null if the entry is missing.
                    switch (i)
                    {
                        case 1:
                            key = "ProjectName";
                            value = CurrentProjectInfo.ProjectInfoList.Where(t => t.Key == "ProjectName").Select(t => t.Value).FirstOrDefault();
                            string value1 = CurrentProjectInfo.ProjectInfoList.Where(t => t.Key == "UpdateProjectCodeOfBid").Select(t => t.Value).FirstOrDefault();
                            break;
                        case 2:
                            key = "ProjectNumber";
                            value = CurrentProjectInfo.ProjectInfoList.Where(t => t.Key == "ProjectNumber").Select(t => t.Value).FirstOrDefault();
                            break;
                        case 3:
                            key = "BidderName";
                            value = CurrentProjectInfo.ProjectInfoList.Where(t => t.Key == "BidderName").Select(t => t.Value).FirstOrDefault();
                            break;
                        case 4:
                            key = "PackageName";
                            value = CurrentProjectInfo.ProjectInfoList.Where(t => t.Key == "PackageName").Select(t => t.Value).FirstOrDefault();
                            break;
                        case 5:
                            key = "PackageCode";
                            value = CurrentProjectInfo.ProjectInfoList.Where(t => t.Key == "PackageCode").Select(t => t.Value).FirstOrDefault();
                            break;
                    }
                    // Column 2 receives the name of the ProjectInfoList entry with that key, or
                    // the key itself.
                    cell.OriginalValue = CurrentProjectInfo.ProjectInfoList.Where(t => t.Key == key).Select(t => t.Name).FirstOrDefault() ?? key;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);

                    colIdx++;
                    cell = new Cell();
                    cell.RowIndex = rowIdx;
                    cell.ColIndex = colIdx;
                    // Column 3 shows the field's value unless IsCode is exactly "false", in which
                    // case it is blank; a missing field puts null here.
                    cell.OriginalValue = IsCode == "false" ? "" : value;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);

                    colIdx++;
                    table_BidPrice.Rows.Add(row);
                }
                // rowIdx is 7 here. This footer row gets fixed text in column 1 but is not added
                // yet, because the package-code cell after the branch is appended to it first.
                rowIdx++;
                colIdx = 1;
                row = new Row();

                cell = new Cell();
                cell.RowIndex = rowIdx;
                cell.ColIndex = colIdx;
                cell.ColSpan = 1;
                cell.RowSpan = 1;
                cell.OriginalValue = "免费公开报名费用：0 元";
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                row.Cells.Add(cell);
            }
            else
            {
                // Same as the five-row loop except that PackageName is left out, so PackageCode
                // lands in row 5 under sequence number 4.
                for (int i = 1; i < 5; i++)
                {
                    rowIdx++;
                    colIdx = 1;
                    row = new Row();
                    cell = new Cell();
                    cell.RowIndex = rowIdx;
                    cell.ColIndex = colIdx;
                    cell.OriginalValue = i.ToString();
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);

                    colIdx++;
                    cell = new Cell();
                    cell.RowIndex = rowIdx;
                    cell.ColIndex = colIdx;
                    string key = "";
                    string value = "";
                    switch (i)
                    {
                        case 1:
                            key = "ProjectName";
                            value = CurrentProjectInfo.ProjectInfoList.Where(t => t.Key == "ProjectName").Select(t => t.Value).FirstOrDefault();
                            string value1 = CurrentProjectInfo.ProjectInfoList.Where(t => t.Key == "UpdateProjectCodeOfBid").Select(t => t.Value).FirstOrDefault();
                            break;
                        case 2:
                            key = "ProjectNumber";
                            value = CurrentProjectInfo.ProjectInfoList.Where(t => t.Key == "ProjectNumber").Select(t => t.Value).FirstOrDefault();
                            break;
                        case 3:
                            key = "BidderName";
                            value = CurrentProjectInfo.ProjectInfoList.Where(t => t.Key == "BidderName").Select(t => t.Value).FirstOrDefault();
                            break;
                        case 4:
                            key = "PackageCode";
                            value = CurrentProjectInfo.ProjectInfoList.Where(t => t.Key == "PackageCode").Select(t => t.Value).FirstOrDefault();
                            break;
                    }
                    cell.OriginalValue = CurrentProjectInfo.ProjectInfoList.Where(t => t.Key == key).Select(t => t.Name).FirstOrDefault() ?? key;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);

                    colIdx++;
                    cell = new Cell();
                    cell.RowIndex = rowIdx;
                    cell.ColIndex = colIdx;
                    cell.OriginalValue = IsCode == "false" ? "" : value;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);

                    colIdx++;
                    table_BidPrice.Rows.Add(row);
                }
                // rowIdx is 6 here; as in the other branch, the row is held open for the column-3
                // cell added after the if/else.
                rowIdx++;
                colIdx = 1;
                row = new Row();

                cell = new Cell();
                cell.RowIndex = rowIdx;
                cell.ColIndex = colIdx;
                cell.ColSpan = 1;
                cell.RowSpan = 1;
                cell.OriginalValue = "单层厚度：0.5 mm以上";
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                row.Cells.Add(cell);
            }
            // Set at column 3 with no column-2 cell, so this footer row has two cells; it shows
            // the IsCode value itself after the prefix, or only the prefix when IsCode is "false".
            cell = new Cell();
            cell.RowIndex = rowIdx;
            cell.ColIndex = 3;
            cell.OriginalValue = "包组编号：" + (IsCode == "false" ? "" : IsCode);
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row.Cells.Add(cell);

            table_BidPrice.Rows.Add(row);
            // The final row holds a single column-3 cell with the IsMergeArea value. Whether it is
            // blanked depends on IsCode rather than on IsMergeArea.
            rowIdx++;
            row = new Row();

            cell = new Cell();
            cell.RowIndex = rowIdx;
            cell.ColIndex = 3;
            cell.OriginalValue = "整合项目编号：" + (IsCode == "false" ? "" : IsMergeArea);
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row.Cells.Add(cell);

            table_BidPrice.Rows.Add(row);
            return table_BidPrice;
        }
    }
}
