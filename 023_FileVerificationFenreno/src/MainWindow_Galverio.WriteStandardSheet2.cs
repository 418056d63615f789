/*
 * Converts named worksheets in the spreadsheet control into XML: each method finds a sheet, checks
 * its header row, then walks the data rows and writes one "data" element per non-blank row under a
 * new "parametergroup" element. Both methods share the blankRowCount field, the sheetInfos lookup
 * and the helpers IsRowBlank, ValidateUniqueKey, ValidateRow, AssignChildCode and AddData, calling
 * them in the same order for each row. The extended writer also reads sortIndexValue and the
 * codeGuids dictionary, so both must be set before it runs.
 */
using DevExpress.Spreadsheet;
using DevExpress.Xpf.Grid;
using FileVerification.Common;
using FileVerification.WPFBase;
using FileVerification.WPFBase.CustomControls;
using NPOI.HSSF.UserModel;
using NPOI.POIFS.Crypt.Dsig;
using NPOI.SS.Formula.Functions;
using NPOI.XWPF.UserModel;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using TXTextControl;

using ExcelEntity = DevExpress.Spreadsheet.Workbook;
using Newtonsoft.Json.Linq;
using System.Security.Policy;
using System.Linq.Expressions;
using Microsoft.Win32;
using Ciac.EbidFile;
using System.Windows.Media;
using FileVerification.Fenreno.Galverio;

namespace FileVerification.Fenreno
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow_Galverio : WindowBase
    {
        /// <summary>
        /// Writes a five-column sheet (sequence number, court case number, case name, party name
        /// and address, region) as one parametergroup element, throwing if the sheet is missing or
        /// its header row differs.
        /// </summary>
        private void WriteStandardSheet2(XmlDocument doc, XmlElement parentNode, string headers, string sheetname)
        {
            string name = sheetname;
            // The sheet is looked up by its tab name; a null result means no tab with that exact
            // name exists.
            DevExpress.Spreadsheet.Worksheet sheet = spreadsheetControl1.Document.Worksheets[name];
            if (sheet == null)
            {
                throw new Exception("没有找到" + name + "页签");
            }
            // The sheet is made the active worksheet before its rows are read and recoloured.
            spreadsheetControl1.Document.Worksheets.ActiveWorksheet = sheet;
            // The group element is appended to the parent before any rows are read, so a later
            // header or row failure leaves an empty group already attached.
            XmlElement userNode = doc.CreateElement("parametergroup");
            parentNode.AppendChild(userNode);
            XmlAttribute nameAttr = doc.CreateAttribute("header");
            nameAttr.Value = headers;
            userNode.Attributes.Append(nameAttr);
            nameAttr = doc.CreateAttribute("tabname");
            nameAttr.Value = name;
            userNode.Attributes.Append(nameAttr);


            int rowindex = 0;
            // Row 0 must hold the expected titles in columns 0 to 4 after all spaces are removed,
            // so a title typed as "序 号" still passes.
            if (((sheet.Rows[rowindex][0] as CellRange).Value).ToString().Replace(" ", "") != "序号" || ((sheet.Rows[rowindex][1] as CellRange).Value).ToString().Replace(" ", "") != "法院案号" || ((sheet.Rows[rowindex][2] as CellRange).Value).ToString().Replace(" ", "") != "案件名称" || ((sheet.Rows[rowindex][3] as CellRange).Value).ToString().Replace(" ", "") != "当事人名称及地址" || ((sheet.Rows[rowindex][4] as CellRange).Value).ToString().Replace(" ", "") != "所在地区")
            {
                throw new Exception("文件页签名为" + name + "格式错误");
            }
            // blankRowCount is a shared field, so it is reset here to stop a count left by an
            // earlier sheet from ending this loop early.
            blankRowCount = 0;

            // The sheet's settings entry supplies the column count for the blank-row test and is
            // handed to every validation and AddData call.
            var last = sheetInfos.Where(iau => iau.name == name).FirstOrDefault();
            List<ParentInfo> parentlist = new List<ParentInfo>();
            List<string> bindingList = new List<string>();
            string hpx = "";
            // The loop ends only after six blank rows in a row: the count goes 1 to 6 and the test
            // fails at 6, while any non-blank row resets it to 0.
            while (blankRowCount <= 5)
            {
                // Data starts at row 1, since row 0 is the header; each visited row, blank or not,
                // has its fill set to white.
                rowindex++;
                (sheet.Rows[rowindex] as CellRange).FillColor = System.Drawing.Color.White;
                if (IsRowBlank(last.totalcol, sheet, rowindex))
                {
                    blankRowCount++;
                }
                else
                {
                    blankRowCount = 0;
                    
                    // bindingList collects keys across this sheet's rows, so the uniqueness check
                    // sees every earlier row of the same sheet.
                    ValidateUniqueKey(sheet, rowindex, bindingList, last);
                    
                    ValidateRow(last, sheet, rowindex);
                    XmlElement dataNode = doc.CreateElement("data");
                    userNode.AppendChild(dataNode);
                    nameAttr = doc.CreateAttribute("xuhao");
                    // xuhao is the zero-based sheet row index, so the first data row gets "1", not
                    // the value in the sequence column.
                    nameAttr.Value = rowindex.ToString();
                    dataNode.Attributes.Append(nameAttr);
                    nameAttr = doc.CreateAttribute("parent");
                    // AssignChildCode gets parentlist before this row is added to it, so it can
                    // only match rows above; its out value becomes the parent attribute.
                    AssignChildCode(sheet, rowindex, last, parentlist, out hpx);
                    nameAttr.Value = hpx;
                    dataNode.Attributes.Append(nameAttr);
                    // A fresh GUID identifies this row and is written below as its first field.
                    var guid = Guid.NewGuid().ToString();
                    // Only the first row with a given column-0 value is recorded; a later row with
                    // the same value keeps the earlier row's GUID in parentlist.
                    if (parentlist.Where(ifa => ifa.ExtraKey == (sheet.Rows[rowindex][0] as CellRange).Value.ToString()).Count() == 0)
                    {
                        parentlist.Add(new ParentInfo()
                        {
                            ExtraKey = (sheet.Rows[rowindex][0] as CellRange).Value.ToString(),
                            guid = guid,
                            SourceKey = hpx,
                        });
                    }

                    // Each AddData call pairs a header-qualified label with a field key and the
                    // cell text, read through ToString on the cell value.
                    AddData(doc, dataNode, headers + "(法检表内序号)", "判决附表一", guid, last);
                    AddData(doc, dataNode, headers + "(序号)", "序号", (sheet.Rows[rowindex][0] as CellRange).Value.ToString(), last);
                    AddData(doc, dataNode, headers + "(法院案号)", "法院案号", (sheet.Rows[rowindex][1] as CellRange).Value.ToString(), last);
                    AddData(doc, dataNode, headers + "(案件名称)", "案件名称", (sheet.Rows[rowindex][2] as CellRange).Value.ToString(), last);
                    AddData(doc, dataNode, headers + "(当事人名称及地址)", "当事人名称及地址", (sheet.Rows[rowindex][3] as CellRange).Value.ToString(), last);
                    AddData(doc, dataNode, headers + "(所在地区)", "所在地区", (sheet.Rows[rowindex][4] as CellRange).Value.ToString(), last);
                    // The remark field is always written with an empty value.
                    AddData(doc, dataNode, headers + "(备注)", "备注", "", last);


                }
            }
        }
        /// <summary>
        /// Writes a ten-column sheet the same way as the standard writer, with its own header
        /// titles, plus an eleventh field resolved through codeGuids.
        /// </summary>
        private void WriteExtendedSheet(XmlDocument doc, XmlElement parentNode, string headers, string sheetname)
        {
            string name = sheetname;
            DevExpress.Spreadsheet.Worksheet sheet = spreadsheetControl1.Document.Worksheets[name];
            if (sheet == null)
            {
                throw new Exception("没有找到" + name + "页签");
            }
            spreadsheetControl1.Document.Worksheets.ActiveWorksheet = sheet;
            XmlElement userNode = doc.CreateElement("parametergroup");
            parentNode.AppendChild(userNode);
            XmlAttribute nameAttr = doc.CreateAttribute("header");
            nameAttr.Value = headers;
            userNode.Attributes.Append(nameAttr);
            nameAttr = doc.CreateAttribute("tabname");
            nameAttr.Value = name;
            userNode.Attributes.Append(nameAttr);


            int rowindex = 0;
            // Columns 6 and 7 are also passed through a substitution that shortens "执行标的额（万元）" to
            // "万元"; for example "已执行到位执行标的额（万元）" becomes "已执行到位万元" and passes.
            if (((sheet.Rows[rowindex][0] as CellRange).Value).ToString().Replace(" ", "") != "序号" || ((sheet.Rows[rowindex][1] as CellRange).Value).ToString().Replace(" ", "") != "法院案号" || ((sheet.Rows[rowindex][2] as CellRange).Value).ToString().Replace(" ", "") != "案件名称" || ((sheet.Rows[rowindex][3] as CellRange).Value).ToString().Replace(" ", "") != "申请执行人" || ((sheet.Rows[rowindex][4] as CellRange).Value).ToString().Replace(" ", "") != "被执行人" || ((sheet.Rows[rowindex][5] as CellRange).Value).ToString().Replace(" ", "") != "执行案件执行标的额" || ((sheet.Rows[rowindex][6] as CellRange).Value).ToString().Replace(" ", "").Replace("执行标的额（万元）", "万元").Replace("执行标的额（万元）", "万元") != "已执行到位万元" || ((sheet.Rows[rowindex][7] as CellRange).Value).ToString().Replace(" ", "").Replace("执行标的额（万元）", "万元").Replace("执行标的额（万元）", "万元") != "到位执行标的额万元" || ((sheet.Rows[rowindex][8] as CellRange).Value).ToString().Replace(" ", "") != "结案日期" || ((sheet.Rows[rowindex][9] as CellRange).Value).ToString().Replace(" ", "") != "执行法官")
            {
                throw new Exception("文件页签名为" + name + "格式错误");
            }
            // Reset for the same reason as in the standard writer: the counter field is shared
            // between sheets.
            blankRowCount = 0;

            var last = sheetInfos.Where(iau => iau.name == name).FirstOrDefault();
            List<ParentInfo> parentlist = new List<ParentInfo>();
            List<string> bindingList = new List<string>();
            string hpx = "";
            // Same stop rule: six consecutive blank rows after the header end the sheet.
            while (blankRowCount <= 5)
            {
                rowindex++;
                (sheet.Rows[rowindex] as CellRange).FillColor = System.Drawing.Color.White;
                if (IsRowBlank(last.totalcol, sheet, rowindex))
                {
                    blankRowCount++;
                }
                else
                {
                    blankRowCount = 0;
                    
                    ValidateUniqueKey(sheet, rowindex, bindingList, last);
                    
                    ValidateRow(last, sheet, rowindex);
                    XmlElement dataNode = doc.CreateElement("data");
                    userNode.AppendChild(dataNode);
                    nameAttr = doc.CreateAttribute("xuhao");
                    nameAttr.Value = rowindex.ToString();
                    dataNode.Attributes.Append(nameAttr);
                    nameAttr = doc.CreateAttribute("parent");
                    // parentlist holds only earlier rows of this sheet at this point, as in the
                    // standard writer.
                    AssignChildCode(sheet, rowindex, last, parentlist, out hpx);
                    nameAttr.Value = hpx;
                    dataNode.Attributes.Append(nameAttr);
                    var guid = Guid.NewGuid().ToString();
                    // As before, the first row per column-0 value wins and later duplicates are
                    // not recorded.
                    if (parentlist.Where(ifa => ifa.ExtraKey == (sheet.Rows[rowindex][0] as CellRange).Value.ToString()).Count() == 0)
                    {
                        parentlist.Add(new ParentInfo()
                        {
                            ExtraKey = (sheet.Rows[rowindex][0] as CellRange).Value.ToString(),
                            guid = guid,
                            SourceKey = hpx,
                        });
                    }

                    AddData(doc, dataNode, headers + "(法检表内序号)", "判决附表一", guid, last);
                    AddData(doc, dataNode, headers + "(序号)", "序号", (sheet.Rows[rowindex][0] as CellRange).Value.ToString(), last);
                    AddData(doc, dataNode, headers + "(法院案号)", "法院案号", (sheet.Rows[rowindex][1] as CellRange).Value.ToString(), last);
                    AddData(doc, dataNode, headers + "(案件名称)", "案件名称", (sheet.Rows[rowindex][2] as CellRange).Value.ToString(), last);
                    AddData(doc, dataNode, headers + "(当事人名称及地址)", "申请执行人", (sheet.Rows[rowindex][3] as CellRange).Value.ToString(), last);
                    AddData(doc, dataNode, headers + "(所在地区)", "被执行人", (sheet.Rows[rowindex][4] as CellRange).Value.ToString(), last);
                    AddData(doc, dataNode, headers + "(备注)", "执行案件执行标的额", (sheet.Rows[rowindex][5] as CellRange).Value.ToString(), last);
                    // Fields are written from columns 0 to 9 in sheet order, each with its own
                    // label and key.
                    AddData(doc, dataNode, headers + "(已执行到位执行标的额（万元）)", "已执行到位万元", (sheet.Rows[rowindex][6] as CellRange).Value.ToString(), last);
                    AddData(doc, dataNode, headers + "(结案日期)", "到位执行标的额万元", (sheet.Rows[rowindex][7] as CellRange).Value.ToString(), last);
                    AddData(doc, dataNode, headers + "(执行法官)", "结案日期", (sheet.Rows[rowindex][8] as CellRange).Value.ToString(), last);
                    AddData(doc, dataNode, headers + "(执行未完毕原因)", "执行法官", (sheet.Rows[rowindex][9] as CellRange).Value.ToString(), last);
                    // When SortIdxCompare returns true for sortIndexValue, column 10 is not read
                    // and an empty remark is written instead.
                    if (FormatHelper.SortIdxCompare("", sortIndexValue, false))
                    {
                        AddData(doc, dataNode, headers + "(序号在滴答明细内查找)", "备注", "", last);
                    }
                    else
                    {
                        // Otherwise the column-10 text is looked up in codeGuids and the mapped
                        // value is written, or an empty string when the key is absent, so an
                        // unmatched value does not throw.
                        AddData(doc, dataNode, headers + "(序号在滴答明细内查找)", "序号在滴答明细内查找", codeGuids.ContainsKey((sheet.Rows[rowindex][10] as CellRange).Value.ToString()) ? codeGuids[(sheet.Rows[rowindex][10] as CellRange).Value.ToString()] : "", last);
                    }


                }
            }
        }
    }
}
