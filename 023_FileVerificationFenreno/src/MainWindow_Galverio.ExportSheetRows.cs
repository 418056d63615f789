/*
 * Turns two worksheets in spreadsheetControl1 into XML under a caller-supplied parent element.
 * Each method looks up the worksheet by name and makes it active. It then checks the header row
 * against fixed texts and walks the rows below until six blank rows come in a row. Each non-blank
 * row goes through ValidateUniqueKey and ValidateRow and becomes an "Xcxx" element carrying the
 * row index, a parent code from AssignChildCode, a fresh GUID and the cell values written through
 * Column. The shared field blankRowCount and the sheetInfos list tie both methods to the rest of
 * the class.
 */
using FileVerification.Fenreno.Galverio;
using FileVerification.WPFBase.CustomControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml;
using System.Data;
using FileVerification.WPFBase;
using System.Windows.Markup;
using FileVerification.Common;
using Newtonsoft.Json;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Xml.Schema;
using TXTextControl;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Controls;
using System.Drawing;
using DevExpress.Spreadsheet;
using System.Drawing.Imaging;
namespace FileVerification.Fenreno
{
    /// <summary>
    /// Interaction logic for MainWindow_Galverio.xaml
    /// </summary>
    public partial class MainWindow_Galverio : WindowBase
    {
        /// <summary>
        /// 保存Sheet1方法
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="Xcxx"></param>
        private void ExportSheetRows(XmlDocument doc, XmlElement Xcxx, string path, string sheetname)
        {
            try
            {
                #region 校验必填列
                // An unknown sheet name gives null here, so the lookup failure is reported with
                // the sheet name instead of failing later on a null worksheet.
                Worksheet workSheet = spreadsheetControl1.Document.Worksheets[sheetname];
                if (workSheet == null)
                {
                    throw new Exception("保存数据错误，获取名"+sheetname+"的sheet失败。");
                }
                spreadsheetControl1.Document.Worksheets.ActiveWorksheet = workSheet;
                // Unlike ExportNamedSheet, the sheet-level XML element is built by
                // AppendNamedElement from path and sheetname, and every row element is appended
                // under it.
                XmlElement xmlsheet = AppendNamedElement(doc, Xcxx, path, sheetname);
                //校验到第1行
                int index = 0;
                // Row 0 must hold the seven template headers in this exact column order. Asterisks
                // are stripped first, so a header marked as required, such as "*序号", still matches
                // "序号".
                if ((((CellRange)workSheet.Rows[index][0]).Value).ToString().Replace("*", "") != "序号" || (((CellRange)workSheet.Rows[index][1]).Value).ToString().Replace("*", "") != "产品代码"
                    || (((CellRange)workSheet.Rows[index][2]).Value).ToString().Replace("*", "") != "交付物文件扩展名" || (((CellRange)workSheet.Rows[index][3]).Value).ToString().Replace("*", "") != "交付物文件名称"
                    || (((CellRange)workSheet.Rows[index][4]).Value).ToString().Replace("*", "") != "交付物标准版本" || (((CellRange)workSheet.Rows[index][5]).Value).ToString().Replace("*", "") != "案件编号"
                    || (((CellRange)workSheet.Rows[index][6]).Value).ToString().Replace("*", "") != "备注")
                {
                    throw new Exception("无法匹配当前sheet页[" + sheetname + "]表头，表头字段无法匹配，请检查当前sheet页表头是否与模板表头一致。");
                }
                #endregion
                // blankRowCount is a class field, so it is reset here and the scan does not
                // inherit a count left by an earlier sheet.
                blankRowCount = 0;
                // If no SheetInfo has this name, sheet is null and the first sheet.totalcol access
                // below throws.
                SheetInfo sheet = sheetInfos.Where(t => t.name == sheetname).FirstOrDefault();
                List<ParentInfo> GuidList = new List<ParentInfo>();
                List<string> xhs = new List<string>();
                string hpx = "";
                // The loop keeps going while the count is 5 or less. For example, with data ending
                // at row 9, blank rows 10 to 15 raise the count to 6 and the scan stops. Isolated
                // blank rows inside the data are skipped, not treated as the end.
                while (blankRowCount <= 5)
                {
                    #region 遍历当前页面数据
                    // index starts at 0, the header row, so this increment makes row 1 the first
                    // data row. Every visited row, blank or not, has its fill reset to white.
                    index++;
                    ((CellRange)workSheet.Rows[index]).FillColor = System.Drawing.Color.White;
                    if (IsRowBlank(sheet.totalcol, workSheet, index))
                    {
                        blankRowCount++;
                        continue;
                    }
                    else
                    {
                        // Any non-blank row restarts the blank run, so only consecutive blank rows
                        // end the scan.
                        blankRowCount = 0;
                        //校验必填项
                        ValidateUniqueKey(workSheet, index, xhs, sheet);
                        // Both checks run before any XML is written for the row. If either throws,
                        // the caller gets the exception, while the elements for earlier rows are
                        // already in doc.
                        ValidateRow(sheet, workSheet, index);
                        #region Xml文件 序号 代码 扩展名 ....
                        XmlElement xcxxRow = doc.CreateElement("Xcxx");
                        xmlsheet.AppendChild(xcxxRow);
                        XmlAttribute idRow = doc.CreateAttribute("id");
                        // The id attribute is the zero-based worksheet row index, so data rows
                        // start at 1 and skipped blank rows leave gaps.
                        idRow.Value = index.ToString();
                        xcxxRow.Attributes.Append(idRow);
                        idRow = doc.CreateAttribute("productnbrparent");
                        // AssignChildCode runs before this row is added to GuidList, so it sees
                        // only rows above the current one. Its out value becomes productnbrparent
                        // and is also stored as this row's SourceKey.
                        AssignChildCode(workSheet, index, sheet, GuidList, out hpx);
                        idRow.Value = hpx;
                        xcxxRow.Attributes.Append(idRow);
                        // A new GUID is made for every row and written as the Xh column.
                        string guid = Guid.NewGuid().ToString();
                        //重新统计父节点
                        if (GuidList.Where(t => t.ExtraKey == ((CellRange)workSheet.Rows[index][0]).Value.ToString()).Count() == 0)
                        {
                            // Only the first row with a given first-column value is recorded. A
                            // later row with the same value keeps the earlier GUID in GuidList,
                            // though it still writes its own GUID to Xh.
                            GuidList.Add(new ParentInfo { ExtraKey = ((CellRange)workSheet.Rows[index][0]).Value.ToString(), guid = guid,SourceKey = hpx });
                        }
                        Column(doc, xcxxRow, path + "|Xh", "Xh", guid, sheet);
                        Column(doc, xcxxRow, path + "|productnbr", "序号", ((CellRange)workSheet.Rows[index][0]).Value.ToString(), sheet);
                        Column(doc, xcxxRow, path + "|filetype", "产品代码", ((CellRange)workSheet.Rows[index][1]).Value.ToString(), sheet);
                        Column(doc, xcxxRow, path + "|filename", "交付物文件扩展名", ((CellRange)workSheet.Rows[index][2]).Value.ToString(), sheet);
                        Column(doc, xcxxRow, path + "|filestandard", "交付物文件名称", ((CellRange)workSheet.Rows[index][3]).Value.ToString(), sheet);
                        Column(doc, xcxxRow, path + "|casenbr", "交付物标准版本", ((CellRange)workSheet.Rows[index][4]).Value.ToString(), sheet);
                        Column(doc, xcxxRow, path + "|remark", "案件编号", ((CellRange)workSheet.Rows[index][5]).Value.ToString(), sheet);
                        Column(doc, xcxxRow, path + "|memo", "备注", ((CellRange)workSheet.Rows[index][6]).Value.ToString(), sheet);
                        // filentry is always written with an empty value.
                        Column(doc, xcxxRow, path + "|filentry", "filentry", "", sheet);
                        #endregion
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 保存Sheet2方法
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="Xcxx"></param>
        private void ExportNamedSheet(XmlDocument doc, XmlElement Xcxx, string path, string sheetname)
        {
            #region 校验必填列
            // Same lookup and activation as ExportSheetRows, but this method has no try/catch, so
            // exceptions reach the caller directly.
            Worksheet workSheet = spreadsheetControl1.Document.Worksheets[sheetname];
            if (workSheet == null)
            {
                throw new Exception("保存数据错误，获取名" + sheetname + "的sheet失败。");
            }
            spreadsheetControl1.Document.Worksheets.ActiveWorksheet = workSheet;
            // The sheet element is built inline as "Namexml", with metatype set to path and a
            // sheetname attribute, and is appended to Xcxx before any validation of the sheet.
            XmlElement xmlsheet = doc.CreateElement("Namexml");
            Xcxx.AppendChild(xmlsheet);
            XmlAttribute xmlattribute = doc.CreateAttribute("metatype");
            xmlattribute.Value = path;
            xmlsheet.Attributes.Append(xmlattribute);
            xmlattribute = doc.CreateAttribute("sheetname");
            xmlattribute.Value = sheetname;
            xmlsheet.Attributes.Append(xmlattribute);
            //校验到第1行
            int index = 0;
            // This sheet's template has five headers, with asterisks ignored. A sheet laid out
            // like the one ExportSheetRows reads fails here at column 2.
            if ((((CellRange)workSheet.Rows[index][0]).Value).ToString().Replace("*", "") != "序号" || (((CellRange)workSheet.Rows[index][1]).Value).ToString().Replace("*", "") != "产品代码"
                || (((CellRange)workSheet.Rows[index][2]).Value).ToString().Replace("*", "") != "交付物标准版本" || (((CellRange)workSheet.Rows[index][3]).Value).ToString().Replace("*", "") != "交付物版本号"
                || (((CellRange)workSheet.Rows[index][4]).Value).ToString().Replace("*", "") != "备注")
            {
                throw new Exception("无法匹配当前sheet页[" + sheetname + "]表头，表头字段无法匹配，请检查当前sheet页表头是否与模板表头一致。");
            }
            #endregion
            // The scan follows the same rules as ExportSheetRows: the shared field is reset and
            // six consecutive blank rows end the loop.
            blankRowCount = 0;
            SheetInfo sheet = sheetInfos.Where(t => t.name == sheetname).FirstOrDefault();
            List<ParentInfo> GuidList = new List<ParentInfo>();
            List<string> xhs = new List<string>();
            string hpx = "";
            while (blankRowCount <= 5)
            {
                #region 遍历当前页面数据
                index++;
                ((CellRange)workSheet.Rows[index]).FillColor = System.Drawing.Color.White;
                if (IsRowBlank(sheet.totalcol, workSheet, index))
                {
                    blankRowCount++;
                    continue;
                }
                else
                {
                    blankRowCount = 0;
                    //校验必填项
                    ValidateUniqueKey(workSheet, index, xhs, sheet);
                    ValidateRow(sheet, workSheet, index);
                    #region Xml文件 序号 代码 扩展名 ....
                    XmlElement xcxxRow = doc.CreateElement("Xcxx");
                    xmlsheet.AppendChild(xcxxRow);
                    XmlAttribute idRow = doc.CreateAttribute("id");
                    idRow.Value = index.ToString();
                    xcxxRow.Attributes.Append(idRow);
                    idRow = doc.CreateAttribute("productnbrparent");
                    // As in ExportSheetRows, the parent code is computed before the current row
                    // enters GuidList, so only earlier rows can be its source.
                    AssignChildCode(workSheet, index, sheet, GuidList, out hpx);
                    idRow.Value = hpx;
                    xcxxRow.Attributes.Append(idRow);
                    string guid = Guid.NewGuid().ToString();
                    //重新统计父节点
                    if (GuidList.Where(t => t.ExtraKey == ((CellRange)workSheet.Rows[index][0]).Value.ToString()).Count() == 0)
                    {
                        // Only the first occurrence of each first-column value is kept, together
                        // with the GUID and parent code of that row.
                        GuidList.Add(new ParentInfo { ExtraKey = ((CellRange)workSheet.Rows[index][0]).Value.ToString(), guid = guid,SourceKey = hpx });
                    }
                    Column(doc, xcxxRow, path + "|Xh", "Xh", guid, sheet);
                    Column(doc, xcxxRow, path + "|productnbr", "序号", ((CellRange)workSheet.Rows[index][0]).Value.ToString(), sheet);
                    Column(doc, xcxxRow, path + "|filetype", "产品代码", ((CellRange)workSheet.Rows[index][1]).Value.ToString(), sheet);
                    Column(doc, xcxxRow, path + "|filename", "交付物标准版本", ((CellRange)workSheet.Rows[index][2]).Value.ToString(), sheet);
                    Column(doc, xcxxRow, path + "|filestandard", "交付物版本号", ((CellRange)workSheet.Rows[index][3]).Value.ToString(), sheet);
                    Column(doc, xcxxRow, path + "|casenbr", "备注", ((CellRange)workSheet.Rows[index][4]).Value.ToString(), sheet);
                    // The last Column call writes an empty value, matching the empty filentry
                    // entry in ExportSheetRows.
                    Column(doc, xcxxRow, path + "|remark", "filentry", "", sheet);
                    #endregion
                }
                #endregion
            }
        }
    }
}
