/*
 * Builds a Word table description with one header row and one data row per entry of the bidder
 * table found in the bidder file. The header labels come from a fixed dictionary, and only the
 * fourth header cell varies, depending on a project info entry. Data rows copy seven values per
 * source row into cells with matching column positions. The result also carries a hide flag taken
 * from the project info list.
 */
namespace FileVerification.WPF.ViewModel.Areas.Welvovio.VmBuss
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using FileVerification.Common;
    using FileVerification.Common.Entities;
    using FileVerification.IDataService;
    using FileVerification.Model;
    using FileVerification.WPF.ViewModelBase.Buss;
    using Newtonsoft.Json;

    public partial class WordEditVmBuss_Welvovio : WordeEditVmBussBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WordDataTable GetJzcgTable(BidderFileInfo bidderFile, ProjectTable tb = null)
        {
            // When no table has this name, tabBidder is null and reading its TabRows below throws
            // a NullReferenceException.
            var tabBidder = bidderFile.ProjectTableList.FirstOrDefault(p => p.Name == Constants.Tab_Bidder); // 投标单位基本情况
            var jzcg = bidderFile.ProjectInfoList
                .FirstOrDefault(x => x.Name == Constants.BuildEngineering && x.Value == Constants.Constance)?.Value;

            // The table is hidden only when the matched project info value equals
            // Constants.Dicide_Y; when no entry matches, jzcg is null and the table stays visible.
            var wordDataTable = new WordDataTable { IsHideTable = jzcg == Constants.Dicide_Y ? true : false };
            wordDataTable.MarkName = "催收人情况";
            var rIndex = 1;
            wordDataTable.TableName = "催收人情况";

            // Columns index this array with colIndex - 1, so it needs one width per header label;
            // seven labels use widths[0] to widths[6].
            var widths = new[] { 50f, 50f, 50f, 50f, 50f, 50f, 50f };

            var dic = new Dictionary<string, string>
            {
                { "序号", "@Value1" },
                { "姓名", "@Value2" },
                { "性别", "@Value3" },
                { "证书类型",  "@Value4"},
                { "证书编号",  "@Value5"},
                { "执业资格专业",  "@Value6"},
                { "年龄",  "@Value7"},
            };

            wordDataTable.CellCount = 7;
            var headerRow = new Row();
            var cell = new Cell();
            var colIndex = 1;
            // Header cells share row index 1 and are numbered from column 1 in the order the
            // dictionary enumerates its keys.
            foreach (var item in dic)
            {
                cell = new Cell();
                cell.RowIndex = rIndex;
                cell.ColIndex = colIndex;
                // The fourth label depends on the first info entry whose TableName is
                // Constants.BUILD_ZHCX: the value Dicide_N selects one label, and any other value
                // or no entry selects the other.
                if (item.Key == "证书类型")
                {
                    var tabCheck = bidderFile.ProjectInfoList.FirstOrDefault(x => x.TableName == Constants.BUILD_ZHCX)
                        ?.Value;
                    if (tabCheck == Constants.Dicide_N)
                    {
                        cell.OriginalValue = "职务";
                    }
                    else
                    {
                        cell.OriginalValue = "执业资格";
                    }
                }
                else
                {
                    cell.OriginalValue = item.Key;
                }
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = widths[colIndex - 1];
                headerRow.Cells.Add(cell);
                colIndex++;
            }

            headerRow.IsHeader = true;
            // After seven labels colIndex is 8, so CellCount stays 7.
            wordDataTable.CellCount = colIndex - 1;
            rIndex++;
            wordDataTable.Rows.Add(headerRow);

            // Data rows start at row index 2; with three source rows they get indexes 2, 3 and 4,
            // giving four rows in total.
            if (tabBidder.TabRows.Count != 0)
            {
                var sort = 1;
                foreach (var psriRow in tabBidder.TabRows)
                {
                    colIndex = 1;
                    var row = new Row();
                    var cRIndex = rIndex;
                    // Each source row must hold entries keyed "1" to "7"; the first column copies
                    // the source value rather than a running number.
                    var dicPsr = new Dictionary<string, string>
                    {
                        { "序号", psriRow.TabRows["1"].Value },
                        { "姓名", psriRow.TabRows["2"].Value },
                        { "性别", psriRow.TabRows["3"].Value },
                        { "证书类型", psriRow.TabRows["4"].Value },
                        { "证书编号", psriRow.TabRows["5"].Value },
                        { "执业资格专业", psriRow.TabRows["6"].Value },
                        { "年龄", psriRow.TabRows["7"].Value },
                    };
                    foreach (var item in dicPsr)
                    {
                        cell = new Cell();
                        cell.RowIndex = cRIndex;
                        cell.ColIndex = colIndex;
                        cell.OriginalValue = item.Value;
                        // Data cells get only a width, without the centred alignment the header
                        // cells receive.
                        cell.Style.Width = widths[colIndex - 1];
                        colIndex++;
                        row.Cells.Add(cell);
                    }

                    rIndex++;
                    sort++;
                    wordDataTable.Rows.Add(row);
                }
            }

            return wordDataTable;
        }
    }
}
