using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;

namespace FileVerification.WPF.Bid.ViewModel.Common
{
    /// <summary>
    /// The plain Word table the bid regions (KcSj, Sj) build from a bidder-situation or
    /// user-form table.
    /// </summary>
    public static class SituationTable
    {
        /// <summary>
        /// Word table of a bidder-situation table: a header of the shown columns (in Idx order),
        /// then one row per table row, under the table's Word mark.
        /// </summary>
        public static WordDataTable Build(ProjectTable tb, TableValidate tableValidate, IList<ValidateInfo> validateList)
        {
            var table = new WordDataTable();
            table.MarkName = string.IsNullOrEmpty(tableValidate.WordMark) ? tb.Name : tableValidate.WordMark;
            table.TableName = tb.Name;
            var columns = tb.TabColumns.Where(x => validateList.Any(v => v.Id == x.Id && v.IsShowInWordTable != Constants.FALSE)).OrderBy(x => Helper.ToInt(x.Idx)).ToList();
            table.CellCount = columns.Count;
            var rowIndex = 1;
            var row = new Row() { IsHeader = true };
            for (int i = 0; i < columns.Count; i++)
            {
                row.Cells.Add(new Cell() { RowIndex = rowIndex, ColIndex = i + 1, OriginalValue = string.IsNullOrEmpty(columns[i].DisplayName) ? columns[i].Name : columns[i].DisplayName });
            }
            table.Rows.Add(row);
            foreach (var tRow in tb.TabRows ?? Enumerable.Empty<ProjectSpecializedRowInfo>())
            {
                rowIndex++;
                row = new Row();
                for (int i = 0; i < columns.Count; i++)
                {
                    tRow.TabRows.TryGetValue(columns[i].Id, out ProjectSpecializedInfo cellInfo);
                    row.Cells.Add(new Cell() { RowIndex = rowIndex, ColIndex = i + 1, OriginalValue = cellInfo?.Value });
                }
                table.Rows.Add(row);
            }
            return table;
        }
    }
}
