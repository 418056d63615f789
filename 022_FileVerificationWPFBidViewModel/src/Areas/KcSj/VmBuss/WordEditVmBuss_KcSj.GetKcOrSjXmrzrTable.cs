/*
 * Builds a fixed six-row, four-column Word table describing a survey or design project leader from
 * a bidder's file information. The method picks a mark name from the isKc flag, looks up the
 * project table whose Table matches that name, and fills each row with two label/value pairs.
 * Labels go in columns 1 and 3, and values go in columns 2 and 4. Every value comes from the first
 * entry of the matched table's TabRows, reading ItemValue through ItemValue12 in row-major order.
 * When no matching table or no TabRows exist, the value cells are still added with OriginalValue
 * left at its default, so the layout stays complete.
 */
using ClientDLL;
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System.Data;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.KcSj.VmBuss
{
    public partial class WordEditVmBuss_KcSj : WordeEditVmBussBase
    {
        /// <summary>
        /// 根据投标文件信息获取勘察或设计项目负责人表
        /// </summary>
        /// <param name="prjinfo"></param>
        /// <param name="isKc"></param>
        /// <returns></returns>
        public static WordDataTable GetKcOrSjXmrzrTable(BidderFileInfo prjinfo, bool isKc)
        {
            // The same string serves as the WordDataTable mark name, its table name and the key
            // for finding the source table, so all three stay in step. A true isKc selects the
            // survey variant and false selects the design one.
            var markName = isKc ? "勘察项目负责人来源" : "设计项目负责人来源";
            // CellCount of 4 matches the four cells each row below adds. Rows are appended in
            // order, so the finished table has six rows.
            var table = new WordDataTable()
            {
                MarkName = markName,
                TableName = markName,
                CellCount = 4,
            };
            // prjinfo and its ProjectTableList must be non-null, since both are dereferenced here
            // without checks. The match is exact string equality on Table, and only the first
            // match is used. If nothing matches, tableInfo is null, every value cell below is left
            // unfilled, and the label cells are still written.
            var tableInfo = prjinfo.ProjectTableList.FirstOrDefault(x => x.Table == markName);
            // row1 and cell are reassigned to fresh instances for each row and each cell, so no
            // object is shared between two positions once it has been added.
            Row row1 = new Row();
            Cell cell = new Cell();
            // RowIndex and ColIndex are 1-based: the first row is 1 and the leftmost column is 1.
            cell.RowIndex = 1;
            cell.ColIndex = 1;
            cell.OriginalValue = "项目负责人";
            // Every cell, label or value, gets the same alignment, centered both horizontally and
            // vertically.
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);
            cell = new Cell();
            cell.RowIndex = 1;
            cell.ColIndex = 2;
            // This guard covers both a missing table entry and a null TabRows. Without it, the
            // Select call below would throw on null.
            if (tableInfo != null && tableInfo.TabRows != null)
            {
                // Select followed by FirstOrDefault reads ItemValue from the first TabRows entry
                // only, and any later entries are ignored. If TabRows is empty, the default of the
                // item type is assigned, which is null for a reference type.
                cell.OriginalValue = tableInfo.TabRows.Select(x => x.ItemValue)
                       .FirstOrDefault();
            }
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);

            // Column 3 is a second label, so each row carries two independent label/value pairs
            // rather than one wide field.
            cell = new Cell();
            cell.RowIndex = 1;
            cell.ColIndex = 3;
            cell.OriginalValue = "项目负责人身份证号码";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);
            cell = new Cell();
            cell.RowIndex = 1;
            cell.ColIndex = 4;
            if (tableInfo != null && tableInfo.TabRows != null)
            {
                // Column 4 reads the next numbered field of that same first entry. Row r takes
                // ItemValue(2r-1) in column 2 and ItemValue(2r) in column 4, so row 1 uses
                // ItemValue and ItemValue2, and row 3 uses ItemValue5 and ItemValue6.
                cell.OriginalValue = tableInfo.TabRows.Select(x => x.ItemValue2)
                       .FirstOrDefault();
            }
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);
            // The row is added to the table only after all four of its cells are in place. A new
            // Row object then starts row 2.
            table.Rows.Add(row1);
            row1 = new Row();
            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = 1;
            cell.OriginalValue = "职称";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = 2;
            if (tableInfo != null && tableInfo.TabRows != null)
            {
                // Row 2 continues the sequence with ItemValue3 for the title value, and ItemValue4
                // follows in column 4 for the title level.
                cell.OriginalValue = tableInfo.TabRows.Select(x => x.ItemValue3)
                       .FirstOrDefault();
            }
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = 3;
            cell.OriginalValue = "职称级别";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);
            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = 4;
            if (tableInfo != null && tableInfo.TabRows != null)
            {
                cell.OriginalValue = tableInfo.TabRows.Select(x => x.ItemValue4)
                       .FirstOrDefault();
            }

            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);
            table.Rows.Add(row1);

            // Row 3 pairs the registration certificate number label with ItemValue5 and the
            // certificate specialty label with ItemValue6.
            row1 = new Row();
            cell = new Cell();
            cell.RowIndex = 3;
            cell.ColIndex = 1;
            cell.OriginalValue = "注册证书号";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 3;
            cell.ColIndex = 2;
            if (tableInfo != null && tableInfo.TabRows != null)
            {
                // Like every value cell, this repeats the null guard on its own. Removing the
                // guard from one cell would make only that lookup throw when tableInfo is missing.
                cell.OriginalValue = tableInfo.TabRows.Select(x => x.ItemValue5)
                       .FirstOrDefault();
            }
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 3;
            cell.ColIndex = 3;
            cell.OriginalValue = "注册证书专业";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);
            cell = new Cell();
            cell.RowIndex = 3;
            cell.ColIndex = 4;
            if (tableInfo != null && tableInfo.TabRows != null)
            {
                cell.OriginalValue = tableInfo.TabRows.Select(x => x.ItemValue6)
                       .FirstOrDefault();
            }
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);
            table.Rows.Add(row1);

            // Row 4 holds the social-insurance employer from ItemValue7 and the social-insurance
            // certificate number from ItemValue8.
            row1 = new Row();
            cell = new Cell();
            cell.RowIndex = 4;
            cell.ColIndex = 1;
            cell.OriginalValue = "社保单位";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 4;
            cell.ColIndex = 2;
            if (tableInfo != null && tableInfo.TabRows != null)
            {
                cell.OriginalValue = tableInfo.TabRows.Select(x => x.ItemValue7)
                       .FirstOrDefault();
            }
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 4;
            cell.ColIndex = 3;
            cell.OriginalValue = "社保证明编号";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);
            cell = new Cell();
            cell.RowIndex = 4;
            cell.ColIndex = 4;
            if (tableInfo != null && tableInfo.TabRows != null)
            {
                cell.OriginalValue = tableInfo.TabRows.Select(x => x.ItemValue8)
                       .FirstOrDefault();
            }
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);
            table.Rows.Add(row1);

            // Row 5 holds the social-insurance start and end times from ItemValue9 and
            // ItemValue10. The values are assigned as they are, with no parsing or formatting
            // here.
            row1 = new Row();
            cell = new Cell();
            cell.RowIndex = 5;
            cell.ColIndex = 1;
            cell.OriginalValue = "社保起始时间";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 5;
            cell.ColIndex = 2;
            if (tableInfo != null && tableInfo.TabRows != null)
            {
                // Any text in ItemValue9 is accepted, so an empty or malformed time reaches the
                // table unchanged.
                cell.OriginalValue = tableInfo.TabRows.Select(x => x.ItemValue9)
                       .FirstOrDefault();
            }
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 5;
            cell.ColIndex = 3;
            cell.OriginalValue = "社保截止时间";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);
            cell = new Cell();
            cell.RowIndex = 5;
            cell.ColIndex = 4;
            if (tableInfo != null && tableInfo.TabRows != null)
            {
                cell.OriginalValue = tableInfo.TabRows.Select(x => x.ItemValue10)
                       .FirstOrDefault();
            }
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);
            table.Rows.Add(row1);

            // Row 6 holds the source from ItemValue11 and the first registration time from
            // ItemValue12. These are the last two numbered fields this method reads.
            row1 = new Row();
            cell = new Cell();
            cell.RowIndex = 6;
            cell.ColIndex = 1;
            cell.OriginalValue = "来源";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 6;
            cell.ColIndex = 2;
            if (tableInfo != null && tableInfo.TabRows != null)
            {
                cell.OriginalValue = tableInfo.TabRows.Select(x => x.ItemValue11)
                       .FirstOrDefault();
            }
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 6;
            cell.ColIndex = 3;
            cell.OriginalValue = "初次注冊时间";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);
            cell = new Cell();
            cell.RowIndex = 6;
            cell.ColIndex = 4;
            if (tableInfo != null && tableInfo.TabRows != null)
            {
                // ItemValue12 is the highest field used. Adding a seventh row would need
                // ItemValue13 and ItemValue14 under the same row-major pattern.
                cell.OriginalValue = tableInfo.TabRows.Select(x => x.ItemValue12)
                       .FirstOrDefault();
            }
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row1.Cells.Add(cell);
            // After this add the table holds six rows, matching the indices 1 through 6 set on the
            // cells.
            table.Rows.Add(row1);
            // The returned table always has the same six-by-four shape whatever the input, and
            // only the value cells differ between calls.
            return table;
        }
    }
}
