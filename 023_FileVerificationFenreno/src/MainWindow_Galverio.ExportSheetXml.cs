/*
 * Exports one worksheet into the XML document as an "Item" element that holds one "Row" element
 * per non-blank data row. The named sheet is activated and its header row checked against fixed
 * column markers. Rows below are then scanned, checked by helper methods and written out as field
 * elements. Scanning stops once more than five rows in a row are blank, counted in the shared
 * blankRowCount field. A per-call list pairs first-column values with generated ids and batch
 * numbers and is passed to AssignChildCode for later rows.
 */
using System;
using System.Linq;
using System.Xml;
using DevExpress.Spreadsheet;
using System.Drawing;
using FileVerification.WPFBase.CustomControls;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace FileVerification.Fenreno
{
    /// <summary>
    /// MainWindow_Galverio.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow_Galverio : WindowBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExportSheetXml(XmlDocument xmlDoc, XmlElement rootElement, string sectioncharacter, string sheetname)
        {
            string name = sheetname;
            Worksheet sheet = spreadsheetControl1.Document.Worksheets[name];
            // A missing sheet stops the export here, before any XML is added for it.
            if (sheet == null)
            {
                throw new Exception("工作薄" + name + "不存在..");
            }
            spreadsheetControl1.Document.Worksheets.ActiveWorksheet = sheet;
            #region 构建配置节
            // The Item node joins the root before any row is checked, so an exception thrown later
            // leaves a partly filled Item in xmlDoc.
            var RecordSetNode = xmlDoc.CreateElement("Item"); rootElement.AppendChild(RecordSetNode);
            var attr = xmlDoc.CreateAttribute("section-id"); attr.Value = sectioncharacter; RecordSetNode.Attributes.Append(attr);
            attr = xmlDoc.CreateAttribute("type"); attr.Value = name; RecordSetNode.Attributes.Append(attr);
            #endregion

            int rowindex = 0;
            // Row 0 is the header: asterisks are stripped and full-width brackets normalised, so a
            // header cell "*5（6/7/8）" matches "5(6/7/8)".
            if (sheet.Rows[rowindex][0].Value.ToString().Replace("*", "") != "1" ||
                sheet.Rows[rowindex][1].Value.ToString().Replace("*", "") != "2" ||
                sheet.Rows[rowindex][2].Value.ToString().Replace("*", "") != "3" ||
                sheet.Rows[rowindex][3].Value.ToString().Replace("*", "") != "4" ||
                sheet.Rows[rowindex][4].Value.ToString().Replace("*", "").Replace("（", "(").Replace("）", ")") != "5(6/7/8)" ||
                sheet.Rows[rowindex][5].Value.ToString().Replace("*", "") != "9")
            {
                throw new Exception("工作薄名称(" + name + ")中文字标识设置不正确,表头与系统要求字段不符..");
            }
            // Reset on each call because the field is shared; the loop ends when a sixth
            // consecutive blank row is seen, scanning from row 1.
            blankRowCount = 0;
            // Settings are found by substring match on the sheet name, and the first match is
            // used.
            var item = sheetInfos.Where(a => a.name.Contains(name)).FirstOrDefault();
            List<Galverio.ParentInfo> List = new List<Galverio.ParentInfo>();
            List<string> history = new List<string>();
            string batchOfNumber = "";
            while (blankRowCount <= 5)
            {
                rowindex++;
                // Every scanned row, blank ones included, gets a white fill before it is checked.
                sheet.Rows[rowindex].FillColor = Color.White;
                if (IsRowBlank(item.totalcol, sheet, rowindex))
                {
                    blankRowCount++;
                }
                else
                {
                    blankRowCount = 0;
                    ValidateUniqueKey(sheet, rowindex, history, item);
                    ValidateRow(item, sheet, rowindex);
                    //声明数据节点
                    XmlElement rowsnode = xmlDoc.CreateElement("Row");
                    RecordSetNode.AppendChild(rowsnode);
                    attr = xmlDoc.CreateAttribute("row-index");
                    attr.Value = rowindex.ToString();
                    rowsnode.Attributes.Append(attr);
                    attr = xmlDoc.CreateAttribute("batchNumber");
                    // The batch number is worked out from the rows already in List, before this
                    // row is added to it.
                    AssignChildCode(sheet, rowindex, item, List, out batchOfNumber);
                    attr.Value = batchOfNumber;
                    rowsnode.Attributes.Append(attr);
                    string pid = Guid.NewGuid().ToString();
                    // Only the first row for each first-column value is recorded; later rows with
                    // that value keep the earlier guid in List but still get a fresh id below.
                    if (List.Where(a => a.ExtraKey == (sheet.Rows[rowindex][0].Value).ToString()).Count() == 0)
                    {
                        List.Add(new Galverio.ParentInfo() { ExtraKey = (sheet.Rows[rowindex][0].Value).ToString(), guid = pid, SourceKey = batchOfNumber });
                    }
                    //构造ID
                    AddFieldElement(xmlDoc, rowsnode, sectioncharacter + "_", "id", pid, item);
                    // Field keys repeat the header markers, each prefixed with the section id and
                    // an underscore.
                    AddFieldElement(xmlDoc, rowsnode, sectioncharacter + "_", "1", (sheet.Rows[rowindex][0].Value).ToString(), item);
                    AddFieldElement(xmlDoc, rowsnode, sectioncharacter + "_", "2", (sheet.Rows[rowindex][1].Value).ToString(), item);
                    AddFieldElement(xmlDoc, rowsnode, sectioncharacter + "_", "3", (sheet.Rows[rowindex][2].Value).ToString(), item);
                    AddFieldElement(xmlDoc, rowsnode, sectioncharacter + "_", "4", (sheet.Rows[rowindex][3].Value).ToString(), item);
                    AddFieldElement(xmlDoc, rowsnode, sectioncharacter + "_", "5(6/7/8)", (sheet.Rows[rowindex][4].Value).ToString(), item);
                    AddFieldElement(xmlDoc, rowsnode, sectioncharacter + "_", "9", (sheet.Rows[rowindex][5].Value).ToString(), item);
                    // The label field is always written with an empty value.
                    AddFieldElement(xmlDoc, rowsnode, sectioncharacter + "_", "label", "", item);
                }
            }
        }
    }
}
