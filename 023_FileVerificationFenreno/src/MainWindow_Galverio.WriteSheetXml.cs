/*
 * Converts one named worksheet of the spreadsheet control into XML. It finds and activates the
 * sheet, then checks its first row against a fixed list of column titles: eleven titles, or twelve
 * when hasExtendedColumns is set. It then walks the rows below. Each non-blank row is validated
 * and becomes an Item element holding its row index, an HPX value from AssignChildCode, a new GUID
 * and every cell, written through WriteIntoXMl. Along the way the code updates the fields
 * blankRowCount and guidByKey and reads sheetInfos and columnNameMap.
 */
namespace FileVerification.Fenreno
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Xml;

    using DevExpress.Spreadsheet;
    using FileVerification.WPFBase.CustomControls;
    using FileVerification.Fenreno.Galverio;
    using System.Windows.Forms;
    using System.Drawing;

    using NPOI.HSSF.UserModel;
    using NPOI.SS.UserModel;

    /// <summary>
    /// MainWindow_Galverio.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow_Galverio : WindowBase
    {
        /// <summary>
        /// Appends one FlSummary element under sheet, with Code set to f and Name set to sheetName,
        /// and fills it with Item children. It throws when the sheet is missing or its header row
        /// does not match.
        /// </summary>
        private void WriteSheetXml(XmlDocument doc, XmlElement sheet, string f, string sheetName)
        {
            var lSheetName = sheetName;
            var worksheet = spreadsheetControl1.Document.Worksheets[lSheetName];

            // A missing sheet stops the conversion with an exception that names the sheet.
            if (worksheet == null)
            {
                throw new Exception("Excel中的数据加载失败！" + lSheetName + "工作表未发现！");
            }

            // Makes the sheet being read the active one in the control, so the white fill applied
            // to rows below lands on the sheet that is shown.
            spreadsheetControl1.Document.Worksheets.ActiveWorksheet = worksheet;

            XmlElement data = doc.CreateElement("FlSummary");
            sheet.AppendChild(data);
            XmlAttribute attr = doc.CreateAttribute("Code");//编号
            attr.Value = f;// 
            data.Attributes.Append(attr);

            attr = doc.CreateAttribute("Name");
            attr.Value = lSheetName;// 
            data.Attributes.Append(attr);

            // Index 0 is the header row. The loop increments before each read, so the first data
            // row read is index 1.
            int rowindex = 0;
            //编号	父类编号	零部件名称	层级	编号编制依据	编号顺序号	CAD文件名	投影	数量	重量(kg)	备注	位置信息

            if (hasExtendedColumns)
            {   // 检查表头
                // Both the two-character text backslash-n and a real line break are removed
                // before the header text is matched.
                if (worksheet.Rows[rowindex][0].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "编号"
                    || worksheet.Rows[rowindex][1].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "父类编号"
                    || worksheet.Rows[rowindex][2].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "零部件名称"
                    || worksheet.Rows[rowindex][3].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "层级"
                    || worksheet.Rows[rowindex][4].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "编号编制依据"
                    || worksheet.Rows[rowindex][5].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "编号顺序号"
                    || worksheet.Rows[rowindex][6].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "CAD文件名"
                    || worksheet.Rows[rowindex][7].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "投影"
                    || worksheet.Rows[rowindex][8].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "数量"
                    || worksheet.Rows[rowindex][9].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "重量(kg)"
                    || worksheet.Rows[rowindex][10].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "备注"
                    || worksheet.Rows[rowindex][11].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "位置信息")
                {
                    throw new Exception("Excel中的数据加载失败！" + lSheetName + "工作表中数据格式不正确,零件信息表需符合表中所列的各项信息,请检查相应信息是否完整或正确。");
                }
            }
            else
            {  //编号	父类编号	零部件名称	层级	编号编制依据	编号顺序号	CAD文件名	投影	数量	重量(kg) 备注
                // Only the first eleven titles are compared here, so a sheet with extra columns
                // after 备注 still passes.
                if (worksheet.Rows[rowindex][0].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "编号"
                    || worksheet.Rows[rowindex][1].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "父类编号"
                    || worksheet.Rows[rowindex][2].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "零部件名称"
                    || worksheet.Rows[rowindex][3].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "层级"
                    || worksheet.Rows[rowindex][4].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "编号编制依据"
                    || worksheet.Rows[rowindex][5].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "编号顺序号"
                    || worksheet.Rows[rowindex][6].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "CAD文件名"
                    || worksheet.Rows[rowindex][7].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "投影"
                    || worksheet.Rows[rowindex][8].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "数量"
                    || worksheet.Rows[rowindex][9].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "重量(kg)"
                    || worksheet.Rows[rowindex][10].Value.ToString().Replace(@"\n", "").Replace("\n", "") != "备注")
                {
                    throw new Exception("Excel中的数据加载失败！" + lSheetName + "工作表中数据格式不正确,零件信息表需符合表中所列的各项信息,请检查相应信息是否完整或正确。");
                }
            }

            // The counter counts consecutive blank rows, and any non-blank row resets it. The loop
            // runs while the count is at most 5, so six blank rows in a row end the scan. For
            // example, if rows 4 to 9 are blank, the count reaches 6 at row 9 and the method
            // returns.
            blankRowCount = 0;
            // Picks the first entry marked as existing whose name matches the sheet. Its totalcol
            // bounds the blank check, and the whole entry is passed to every validator and writer
            // call.
            SheetInfo sheetInfo = sheetInfos.Where(k => k.isExist == true && k.name == lSheetName).FirstOrDefault();
            // lpGuid carries parent information across rows and is handed to AssignChildCode on
            // each row. lSector carries state across rows for ValidateUniqueKey.
            List<ParentInfo> lpGuid = new List<ParentInfo>();
            List<string> lSector = new List<string>();
            string hpx = "";
            while (blankRowCount <= 5)
            {
                rowindex = rowindex + 1;// 
                // Every scanned row, blank ones included, is reset to white before any check runs
                // on it.
                worksheet.Rows[rowindex].FillColor = System.Drawing.Color.White;

                if (IsRowBlank(sheetInfo.totalcol, worksheet, rowindex))
                {
                    blankRowCount++;
                    continue;
                }
                else
                {
                    blankRowCount = 0;
                }

                // The key check runs before the per-row validation, and both run before any Item
                // element is created for this row.
                ValidateUniqueKey(worksheet, rowindex, lSector, sheetInfo);
                
                ValidateRow(sheetInfo, worksheet, rowindex);

                XmlElement row = doc.CreateElement("Item");
                data.AppendChild(row);
                // Stores the worksheet's zero-based index as shown above, so the first data row is
                // written as "1".
                attr = doc.CreateAttribute("Row");//行号
                attr.Value = rowindex.ToString();
                row.Attributes.Append(attr);
               
                attr = doc.CreateAttribute("HPX");
                // The attribute is created before the call, but its value comes from the out
                // parameter and is appended only after AssignChildCode returns.
                AssignChildCode(worksheet, rowindex, sheetInfo, lpGuid, out hpx);
                attr.Value = hpx;
                row.Attributes.Append(attr);


                // A new GUID is made for every row, even when its column A value repeats an
                // earlier row.
                string guid = System.Guid.NewGuid().ToString();

                // Only the first row carrying a given column A value is recorded. A later
                // duplicate keeps the earlier GUID and HPX in lpGuid.
                if (lpGuid.Where(k => k.ExtraKey == worksheet.Rows[rowindex][0].Value.ToString()).Count() == 0)
                {
                    lpGuid.Add(new ParentInfo()
                    {
                        ExtraKey = worksheet.Rows[rowindex][0].Value.ToString(),
                        guid = guid,
                        SourceKey = hpx
                    }); ;
                }

                // Each cell is keyed by f, an underscore and a letter. With f equal to 3, column A
                // is written as 3_A and the GUID as 3_0.
                WriteIntoXMl(doc, row, f + "_" + "0", "Guid", guid, sheetInfo);
                WriteIntoXMl(doc, row, f + "_" + "A", "编号", worksheet.Rows[rowindex][0].Value.ToString(), sheetInfo);
                WriteIntoXMl(doc, row, f + "_" + "B", "父类编号", worksheet.Rows[rowindex][1].Value.ToString(), sheetInfo);
                WriteIntoXMl(doc, row, f + "_" + "C", "零部件名称", worksheet.Rows[rowindex][2].Value.ToString(), sheetInfo);
                if (hasExtendedColumns)
                {
                    WriteIntoXMl(doc, row, f + "_" + "D", "层级", worksheet.Rows[rowindex][3].Value.ToString(), sheetInfo);
                    WriteIntoXMl(doc, row, f + "_" + "E", "编号编制依据", worksheet.Rows[rowindex][4].Value.ToString(), sheetInfo);
                    WriteIntoXMl(doc, row, f + "_" + "F", "编号顺序号", worksheet.Rows[rowindex][5].Value.ToString(), sheetInfo);
                    WriteIntoXMl(doc, row, f + "_" + "G", "CAD文件名", worksheet.Rows[rowindex][6].Value.ToString(), sheetInfo);
                    WriteIntoXMl(doc, row, f + "_" + "H", "投影", worksheet.Rows[rowindex][7].Value.ToString(), sheetInfo);
                    WriteIntoXMl(doc, row, f + "_" + "I", "数量", worksheet.Rows[rowindex][8].Value.ToString(), sheetInfo);
                    WriteIntoXMl(doc, row, f + "_" + "J", "重量(kg)", worksheet.Rows[rowindex][9].Value.ToString(), sheetInfo);
                    WriteIntoXMl(doc, row, f + "_" + "K", "备注", worksheet.Rows[rowindex][10].Value.ToString(), sheetInfo);
                    WriteIntoXMl(doc, row, f + "_" + "L", "位置信息", worksheet.Rows[rowindex][11].Value.ToString(), sheetInfo);
                    // guidByKey maps a column B value to the GUID of the latest row that names it.
                    // An earlier entry is overwritten, so the last row wins, and rows with an
                    // empty column B are skipped.
                    if (!string.IsNullOrEmpty(worksheet.Rows[rowindex][1].Value.ToString()))
                    {
                        if (guidByKey.ContainsKey(worksheet.Rows[rowindex][1].Value.ToString()))
                        {
                            guidByKey[worksheet.Rows[rowindex][1].Value.ToString()] = guid;
                        }
                        else
                        {
                            guidByKey.Add(worksheet.Rows[rowindex][1].Value.ToString(), guid);
                        }
                    }                   
                    // In the extended layout, column L holds the twelfth sheet column, so the
                    // value looked up in columnNameMap by the column B text goes under M. It is
                    // empty when there is no entry.
                    WriteIntoXMl(doc, row, f + "_" + "M", "L", columnNameMap.ContainsKey(worksheet.Rows[rowindex][1].Value.ToString()) ? columnNameMap[worksheet.Rows[rowindex][1].Value.ToString()] : "", sheetInfo);
                }
                else
                {                                       
                    // Columns D to K are written the same way as in the extended layout.
                    WriteIntoXMl(doc, row, f + "_" + "D", "层级", worksheet.Rows[rowindex][3].Value.ToString(), sheetInfo);
                    WriteIntoXMl(doc, row, f + "_" + "E", "编号编制依据", worksheet.Rows[rowindex][4].Value.ToString(), sheetInfo);
                    WriteIntoXMl(doc, row, f + "_" + "F", "编号顺序号", worksheet.Rows[rowindex][5].Value.ToString(), sheetInfo);
                    WriteIntoXMl(doc, row, f + "_" + "G", "CAD文件名", worksheet.Rows[rowindex][6].Value.ToString(), sheetInfo);
                    WriteIntoXMl(doc, row, f + "_" + "H", "投影", worksheet.Rows[rowindex][7].Value.ToString(), sheetInfo);
                    WriteIntoXMl(doc, row, f + "_" + "I", "数量", worksheet.Rows[rowindex][8].Value.ToString(), sheetInfo);
                    WriteIntoXMl(doc, row, f + "_" + "J", "重量(kg)", worksheet.Rows[rowindex][9].Value.ToString(), sheetInfo);
                    WriteIntoXMl(doc, row, f + "_" + "K", "备注", worksheet.Rows[rowindex][10].Value.ToString(), sheetInfo);
                    if (!string.IsNullOrEmpty(worksheet.Rows[rowindex][1].Value.ToString()))
                    {
                        if (guidByKey.ContainsKey(worksheet.Rows[rowindex][1].Value.ToString()))
                        {
                            guidByKey[worksheet.Rows[rowindex][1].Value.ToString()] = guid;
                        }
                        else
                        {
                            guidByKey.Add(worksheet.Rows[rowindex][1].Value.ToString(), guid);
                        }
                    }
                    
                    // Without the twelfth column, letter L is free and carries the columnNameMap
                    // lookup instead. It is written as an empty string when column B has no entry.
                    WriteIntoXMl(doc, row, f + "_" + "L", "L", columnNameMap.ContainsKey(worksheet.Rows[rowindex][1].Value.ToString()) ? columnNameMap[worksheet.Rows[rowindex][1].Value.ToString()] : "", sheetInfo);
                }
            }
        }
    }
}
