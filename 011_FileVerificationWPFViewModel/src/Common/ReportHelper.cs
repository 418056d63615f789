using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using iTextSharp.text;
using iTextSharp.text.pdf;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// Writes report rows (ZbjgggDetailViewModel's 施工过程重要数据报表) to a file: one column per public
    /// property of T, one line per row, the report template's file name as the title.
    /// </summary>
    public static class ReportHelper
    {
        /// <summary>
        /// templatePath only supplies the sheet name; the file itself is never opened. Headers are
        /// property names, in the order reflection returns them.
        /// </summary>
        public static void ExportXls<T>(string templatePath, string fileName, List<T> rows)
        {
            var props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            IWorkbook workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet(Path.GetFileNameWithoutExtension(templatePath));
            IRow head = sheet.CreateRow(0);
            for (int i = 0; i < props.Length; i++)
                head.CreateCell(i).SetCellValue(props[i].Name);
            for (int r = 0; r < rows.Count; r++)
            {
                // Data starts at row 1 because row 0 holds the headers.
                IRow row = sheet.CreateRow(r + 1);
                for (int i = 0; i < props.Length; i++)
                    row.CreateCell(i).SetCellValue(props[i].GetValue(rows[r])?.ToString() ?? "");
            }
            // GetFullPath is used so that a bare file name still yields a directory; without it,
            // GetDirectoryName returns an empty string, which CreateDirectory rejects.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            // FileMode.Create overwrites an existing file.
            using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(fs);
            }
        }

        public static void ExportPdf<T>(string templatePath, string fileName, List<T> rows)
        {
            var props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                var doc = new Document(PageSize.A4.Rotate());
                PdfWriter.GetInstance(doc, fs);
                doc.Open();
                doc.Add(new Paragraph(Path.GetFileNameWithoutExtension(templatePath)));
                // The table is filled cell by cell. Each row adds exactly props.Length cells, so
                // rows stay aligned with the headers.
                var table = new PdfPTable(props.Length);
                foreach (var p in props)
                    table.AddCell(p.Name);
                foreach (var row in rows)
                    foreach (var p in props)
                        table.AddCell(p.GetValue(row)?.ToString() ?? "");
                doc.Add(table);
                // Closing inside the using lets the writer finish the file before the stream is
                // disposed.
                doc.Close();
            }
        }
    }
}
