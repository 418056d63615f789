using System.Data;
using System.IO;
using NPOI.SS.UserModel;

namespace FileVerification.BillOfQuantities.Tools
{
    /// <summary>
    /// Reads one sheet of an Excel workbook (xls or xlsx) into a DataTable: the header row gives
    /// the column names, every later row one DataRow of cell texts.
    /// </summary>
    public class ReaderHelper
    {
        private readonly string fileName;

        public ReaderHelper(string fileName)
        {
            this.fileName = fileName;
        }

        /// <summary>
        /// Returns null when the workbook has no sheet of that name or the header row is missing.
        /// </summary>
        public DataTable ExcelToDataTable(string sheetName, int headerRowIndex)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                IWorkbook workbook = WorkbookFactory.Create(fs);
                ISheet sheet = workbook.GetSheet(sheetName);
                IRow header = sheet?.GetRow(headerRowIndex);
                if (header == null)
                {
                    return null;
                }
                DataTable table = new DataTable(sheetName);
                for (int c = 0; c < header.LastCellNum; c++)
                {
                    string name = header.GetCell(c)?.StringCellValue() ?? "";
                    table.Columns.Add(table.Columns.Contains(name) && name != "" ? name + c : name);
                }
                for (int r = headerRowIndex + 1; r <= sheet.LastRowNum; r++)
                {
                    IRow row = sheet.GetRow(r);
                    if (row == null)
                    {
                        continue;
                    }
                    DataRow dataRow = table.NewRow();
                    for (int c = 0; c < table.Columns.Count; c++)
                    {
                        dataRow[c] = row.GetCell(c)?.StringCellValue() ?? "";
                    }
                    table.Rows.Add(dataRow);
                }
                return table;
            }
        }
    }
}
