/*
 * Reads the first worksheet of an .xls or .xlsx workbook into a ZbjgggInfo. It scans every string
 * cell for label text and takes each value from the cell to the label's right.
 * GetZbjgggInfoFormXls drives the scan, and GetNextCell finds the value cell, stepping past the
 * full width of a merged label. Dates are rewritten as yyyy-MM-dd, prices become numbers with two
 * decimals, and a price text holding one percent sign also yields a rate. A missing file or any
 * exception returns null with the reason in outErrorMsg, while null with an empty message means no
 * field was found.
 */
using FileVerification.Common;
using FileVerification.Model;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace FileVerification.Business.TorreTec
{
    public partial class TorreTecManager
    {
        /// <summary>
        /// 从XLS文件获取中标结果公告
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="outErrorMsg"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ZbjgggInfo GetZbjgggInfoFormXls(string fileName, out string outErrorMsg)
        {
            // Cleared first, so callers see an empty message both on success and when the sheet
            // holds none of the labels.
            outErrorMsg = "";

            if (!File.Exists(fileName))
            {
                outErrorMsg = fileName + "文件路径不存在";
                return null;
            }
            try
            {
                IWorkbook workbook = null;
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    // The reader is chosen by a lower-cased extension. With any other extension
                    // the workbook stays null, so GetSheetAt below throws and the catch block
                    // reports the message.
                    string extension = System.IO.Path.GetExtension(fileName).ToLower();
                    if (extension == ".xlsx")
                    {
                        workbook = new XSSFWorkbook(fs);
                    }
                    else if (extension == ".xls")
                    {
                        workbook = new HSSFWorkbook(fs);
                    }
                    fs.Close();
                }

                //处理内容
                ZbjgggInfo info = new ZbjgggInfo();
                // Only the first sheet is examined.
                var sheet = workbook.GetSheetAt(0);
                ICell zbfsCell = null;
                // Rows are read top to bottom and cells left to right, so when a label occurs more
                // than once, the last match overwrites earlier values.
                for (int i = sheet.FirstRowNum; i <= sheet.LastRowNum; i++)
                {
                    var row = sheet.GetRow(i);
                    // NPOI returns null for rows that hold no stored cells, so these are skipped.
                    if (row == null)
                    {
                        continue;
                    }
                    // LastCellNum is one past the last cell index, hence the strict less-than.
                    for (int j = row.FirstCellNum; j < row.LastCellNum; j++)
                    {
                        var cell = row.GetCell(j);
                        // Only string cells can act as labels. Numeric, empty or missing cells
                        // yield an empty string and are ignored.
                        var str = cell != null && cell.CellType == CellType.String ? cell.StringCellValue?.TrimAll() : "";
                        if (!string.IsNullOrEmpty(str))
                        {
                            // Branch order matters. "中标方式" must start the text while the other
                            // labels only need to appear inside it. "中标人名称" is tested before "中标人"
                            // because every text containing the first also contains the second.
                            // Swapping them would store the winner's name in Zhongbr instead of
                            // Zbr.
                            if (str.StartsWith("中标方式"))
                            {
                                // GetNextCell can return null when the neighbouring cell is
                                // missing; the field is then left unset.
                                zbfsCell = GetNextCell(cell);
                                if (zbfsCell?.CellType == CellType.String)
                                {
                                    info.Zbfs = zbfsCell.StringCellValue?.TrimAll();
                                }
                            }
                            else if (str.Contains("项目名称"))
                            {
                                zbfsCell = GetNextCell(cell);
                                if (zbfsCell?.CellType == CellType.String)
                                {
                                    info.Xmmc = zbfsCell.StringCellValue?.TrimAll();
                                }
                            }
                            else if (str.Contains("中标人名称"))
                            {
                                zbfsCell = GetNextCell(cell);
                                if (zbfsCell?.CellType == CellType.String)
                                {
                                    info.Zbr = zbfsCell.StringCellValue?.TrimAll();
                                }
                            }
                            else if (str.Contains("中标人"))
                            {
                                zbfsCell = GetNextCell(cell);
                                if (zbfsCell?.CellType == CellType.String)
                                {
                                    info.Zhongbr = zbfsCell.StringCellValue?.TrimAll();
                                }
                            }
                            else if (str.Contains("中标时间"))
                            {
                                zbfsCell = GetNextCell(cell);
                                // A numeric cell is read as an Excel date through DateCellValue. A
                                // string cell is parsed with DateTime.TryParse under the current
                                // culture. Text that does not parse leaves Zhongbrq unset.
                                if (zbfsCell?.CellType == CellType.Numeric)
                                {
                                    info.Zhongbrq = zbfsCell.DateCellValue?.ToString("yyyy-MM-dd");
                                }
                                else if (zbfsCell?.CellType == CellType.String)
                                {
                                    DateTime dt;
                                    if (DateTime.TryParse(zbfsCell.StringCellValue, out dt))
                                    {
                                        info.Zhongbrq = dt.ToString("yyyy-MM-dd");
                                    }
                                }
                            }
                            else if (str.Contains("中标价"))
                            {
                                zbfsCell = GetNextCell(cell);
                                // Stays empty when the neighbour is missing or is neither numeric
                                // nor string. The Contains checks below rely on it never being
                                // null.
                                string value = "";
                                if (zbfsCell?.CellType == CellType.Numeric)
                                {
                                    value = zbfsCell.NumericCellValue.ToString();
                                }
                                else if (zbfsCell?.CellType == CellType.String)
                                {
                                    value = zbfsCell.StringCellValue?.TrimAll();
                                }
                                decimal d;
                                d = 0;
                                // The 万元 suffix scales the parsed amount by 10000, so "12.5万元"
                                // becomes 125000 and is stored as "125000.00". A plain "3000元" is
                                // stored as "3000.00".
                                if (value.Contains("万元"))
                                {
                                    d = Helper.ToDecimal(value.Replace("万元", "")) * 10000;
                                }
                                else
                                {
                                    d = Helper.ToDecimal(value.Replace("元", ""));
                                }
                                // When the converted amount is zero, Zhongbj keeps the raw text
                                // instead. Text such as a discount percentage is then still
                                // recorded.
                                if (d != 0)
                                {
                                    info.Zhongbj = d.ToString("f2");
                                }
                                else
                                {
                                    info.Zhongbj = value;
                                }
                                // 仅含一个百分号时按下浮率处理
                                if (value.Count(c => c == '%') == 1)
                                {
                                    // Strips everything except digits, '+', '.' and '%', so
                                    // "下浮3.5%" becomes "3.5%" before the pattern below is
                                    // checked, and the rate 3.5 is read without its "%".
                                    var typedValue = Regex.Replace(value, @"[^\d+.%]", "");
                                    // The cleaned text must be an optional leading plus, digits,
                                    // an optional fraction and an optional trailing percent sign.
                                    // Leftovers such as two dots, or a plus sign that is not at
                                    // the start, fail the match and leave the rate unset.
                                    if (Regex.IsMatch(typedValue, @"^(\+)?\d+(\.\d+)?[%]?$"))
                                    {
                                        // d is reused here after Zhongbj has already been set.
                                        // "3.5%" gives 3.5, which is stored as "3.5000", and a
                                        // zero rate is not stored.
                                        d = Helper.ToDecimal(typedValue.TrimEnd('%'));
                                        if (d != 0)
                                        {
                                            info.ZhongbiaoXfl = d.ToString("f4");
                                        }
                                    }
                                }
                            }

                        }
                    }
                }

                // ZhongbiaoXfl is not part of this check. It is only set from a price text that
                // has already filled Zhongbj.
                if (!string.IsNullOrEmpty(info.Zbfs) || !string.IsNullOrEmpty(info.Xmmc) || !string.IsNullOrEmpty(info.Zbr)
                    || !string.IsNullOrEmpty(info.Zhongbr) || !string.IsNullOrEmpty(info.Zhongbrq) || !string.IsNullOrEmpty(info.Zhongbj))
                {
                    return info;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception err)
            {
                // Covers failures in opening or parsing the workbook and the null workbook left by
                // an unsupported extension.
                outErrorMsg = err.Message;
                return null;
            }
        }

        /// <summary>
        /// 定位下一个单元格
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ICell GetNextCell(ICell cell)
        {
            // A null cell gives null, which callers treat as a missing value.
            if (cell != null)
            {
                var sheet = cell.Sheet;
                //读取合并
                if (cell.IsMergedCell)
                {
                    // For a merged label, the code finds the region containing the cell and
                    // returns the cell just past the region's last column on the same row. A label
                    // merged across B and C therefore yields the cell in D.
                    for (int i = 0; i < sheet.NumMergedRegions; i++)
                    {
                        var mergedRange = sheet.GetMergedRegion(i);
                        if (mergedRange.ContainsRow(cell.RowIndex) && mergedRange.ContainsColumn(cell.ColumnIndex))
                        {
                            return cell.Row.GetCell(mergedRange.LastColumn + 1);
                        }
                    }
                    // Reached only if no merged region on the sheet contains the cell.
                    return null;
                }
                else
                {
                    // An unmerged label takes the next column. GetCell returns null when that cell
                    // does not exist, and callers guard for this with null-conditional checks.
                    return cell.Row.GetCell(cell.ColumnIndex + 1);
                }
            }
            return null;
        }
    }
}
