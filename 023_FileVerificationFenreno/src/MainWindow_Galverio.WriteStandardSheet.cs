/*
 * Turns the rows of a named worksheet in the spreadsheet control into XML under the ExeAYI node.
 * Each method finds and activates the sheet, appends a Sheet element, checks the header row
 * against a fixed template, then scans downward until six blank rows in a row are met. Each
 * non-blank row is checked by ValidateUniqueKey and ValidateRow and becomes a Tag element. That
 * Tag holds the row index, a parent order from AssignChildCode and one field node per column
 * written through AppendFieldNode. The shared blankRowCount field and sheetInfos list are read
 * here, and a per-call guidinfos list links rows that share a column-0 value.
 */
using DevExpress.Spreadsheet;
using FileVerification.Fenreno.Galverio;
using FileVerification.WPFBase.CustomControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace FileVerification.Fenreno
{
    /// <summary>
    /// MainWindow_Galverio.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow_Galverio : WindowBase
    {
        /// <summary>
        /// 导出标准格式工作表
        /// </summary>
        /// <param name="doc">A_xml文档</param>
        /// <param name="exeAYIXml">A_xml文档ExeAYI节点</param>
        /// <param name="countryID">国家代码</param>
        /// <param name="currentWorksheet">当前工作表名</param>
        private void WriteStandardSheet(XmlDocument doc, XmlElement exeAYIXml, string countryID, string currentWorksheet)
        {
            string currentWorksheetName = currentWorksheet;
            // A lookup by a name no sheet has returns null, which the next check turns into an
            // exception before any XML is created.
            Worksheet debitxueExportsheet = spreadsheetControl1.Document.Worksheets[currentWorksheet];
            if (debitxueExportsheet == null)
            {
                throw new Exception("没有“" + currentWorksheetName + "”工作表！");
            }
            // Makes the exported sheet the active one in the control while its rows are checked
            // and filled.
            spreadsheetControl1.Document.Worksheets.ActiveWorksheet = debitxueExportsheet;

            #region 创建导出节点
            // The Sheet element is appended before the header check, so a mismatch thrown below
            // still leaves an empty Sheet element under exeAYIXml in the caller's document.
            XmlElement sheetXml = doc.CreateElement("Sheet");
            exeAYIXml.AppendChild(sheetXml);
            XmlAttribute csheetnameAttr = doc.CreateAttribute("countryID");
            csheetnameAttr.Value = countryID;
            sheetXml.Attributes.Append(csheetnameAttr);
            XmlAttribute nameAttr1 = doc.CreateAttribute("name");
            nameAttr1.Value = currentWorksheetName;
            sheetXml.Attributes.Append(nameAttr1);
            #endregion
            #region 验证导出模板格式
            int i = 0;
            // Row 0 must hold six headers. Spaces are removed before comparing, and columns 2 to 4
            // also lose carriage returns and line feeds, so a header wrapped over two lines in its
            // cell still matches.
            if (debitxueExportsheet.Rows[i][0].Value.ToString().Replace(" ", "") != "EBID信贷合同号" || debitxueExportsheet.Rows[i][1].Value.ToString().Replace(" ", "") != "字段名" ||
                 debitxueExportsheet.Rows[i][2].Value.ToString().Replace(" ", "").Replace("\r", "").Replace("\n", "") != "EBTHH" ||
                  debitxueExportsheet.Rows[i][3].Value.ToString().Replace(" ", "").Replace("\r", "").Replace("\n", "") != "BBH" ||
                   debitxueExportsheet.Rows[i][4].Value.ToString().Replace(" ", "").Replace("\r", "").Replace("\n", "") != "FSSJ" ||
                           debitxueExportsheet.Rows[i][5].Value.ToString().Replace(" ", "") != "EBID系统字段英文名")
            {
                throw new Exception(currentWorksheetName + "工作表与所需的标准模板不相符，请选择正确的工作表！");
            }
            #endregion
            // blankRowCount is a field, not a local, so it is reset here; a count left from an
            // earlier sheet could otherwise end this scan early.
            blankRowCount = 0;
            // The sheet's settings come from sheetInfos by exact name; its totalcol bounds the
            // blank-row test, and the whole object goes to every validation and field call.
            SheetInfo si = sheetInfos.Where(a => a.name == currentWorksheetName).FirstOrDefault();
            List<ParentInfo> guidinfos = new List<ParentInfo>();
            List<string> nametitles = new List<string>();
            string parenttagorder = "";
            // The loop ends once the count passes 5, that is after six consecutive blank rows.
            // With data in rows 1 to 9 and rows 10 to 15 empty, the count reaches 6 after row 15
            // and the scan stops; one filled row inside a blank run resets it to 0.
            while (blankRowCount <= 5)
            {
                int rowindex = i;
                // i is advanced before each read, so the scan starts at row 1 and the header row 0
                // is never treated as data.
                i = rowindex + 1;
                // Every scanned row, blank ones included, gets a white fill before its checks run.
                debitxueExportsheet.Rows[i].FillColor = System.Drawing.Color.White;
                if (IsRowBlank(si.totalcol, debitxueExportsheet, i))
                {
                    blankRowCount = blankRowCount + 1;
                }
                else
                {
                    blankRowCount = 0;
                    // nametitles lives for this call only and is handed to ValidateUniqueKey for
                    // every row, so it carries what earlier rows of this sheet added.
                    ValidateUniqueKey(debitxueExportsheet, i, nametitles, si);
                    ValidateRow(si, debitxueExportsheet, i);
                    XmlElement tagXml = doc.CreateElement("Tag");//元素标签
                    sheetXml.AppendChild(tagXml);
                    XmlAttribute order = doc.CreateAttribute("order");//记录行索引位置
                    // order stores the zero-based sheet row index, so the first data row gets "1".
                    order.Value = i.ToString();
                    tagXml.Attributes.Append(order);
                    XmlAttribute parenttagorder1 = doc.CreateAttribute("parenttagorder");//记录父级元素
                    // AssignChildCode runs before this row is registered in guidinfos, so it only
                    // sees rows above the current one.
                    AssignChildCode(debitxueExportsheet, i, si, guidinfos, out parenttagorder);
                    parenttagorder1.Value = parenttagorder;
                    tagXml.Attributes.Append(parenttagorder1);
                    string guid = Guid.NewGuid().ToString();
                    // Only the first row with a given column-0 value is recorded, with its guid
                    // and the parent order just found. Later rows with the same value still get
                    // their own fresh guid in the ID field but add no entry.
                    if (guidinfos.Where(t => t.ExtraKey == debitxueExportsheet.Rows[i][0].Value.ToString()).Count() == 0)
                    {
                        guidinfos.Add(new ParentInfo() { ExtraKey = debitxueExportsheet.Rows[i][0].Value.ToString(), guid = guid, SourceKey = parenttagorder });
                    }
                    // Each field node is written under the element name made from countryID plus
                    // "Tag"; the ID field carries the guid created for this row.
                    AppendFieldNode(doc, tagXml, countryID + "Tag", "ID", guid, si);
                    AppendFieldNode(doc, tagXml, countryID + "Tag", "EBID信贷合同号", debitxueExportsheet.Rows[i][0].Value.ToString(), si);
                    AppendFieldNode(doc, tagXml, countryID + "Tag", "字段名", debitxueExportsheet.Rows[i][1].Value.ToString(), si);
                    AppendFieldNode(doc, tagXml, countryID + "Tag", "EBTHH", debitxueExportsheet.Rows[i][2].Value.ToString(), si);
                    AppendFieldNode(doc, tagXml, countryID + "Tag", "BBH", debitxueExportsheet.Rows[i][3].Value.ToString(), si);
                    AppendFieldNode(doc, tagXml, countryID + "Tag", "FSSJ", debitxueExportsheet.Rows[i][4].Value.ToString(), si);
                    AppendFieldNode(doc, tagXml, countryID + "Tag", "EBID系统字段英文名", debitxueExportsheet.Rows[i][5].Value.ToString(), si);
                    // XGZD is always written with an empty value.
                    AppendFieldNode(doc, tagXml, countryID + "Tag", "XGZD", "", si);
                }
            }
        }
        /// <summary>
        /// 导出扩展格式工作表
        /// </summary>
        /// <param name="doc">A_xml文档</param>
        /// <param name="exeAYIXml">A_xml文档ExeAYI节点</param>
        /// <param name="countryID">国家代码</param>
        /// <param name="currentWorksheet">当前工作表名</param>
        private void WriteExtendedSheet2(XmlDocument doc, XmlElement exeAYIXml, string countryID, string currentWorksheet)
        {
            string currentWorksheetName = currentWorksheet;
            // As in the standard sheet, a missing name gives null here and an exception below.
            Worksheet debitxueExportsheet = spreadsheetControl1.Document.Worksheets[currentWorksheet];
            if (debitxueExportsheet == null)
            {
                throw new Exception("没有“" + currentWorksheetName + "”工作表！");
            }
            spreadsheetControl1.Document.Worksheets.ActiveWorksheet = debitxueExportsheet;

            #region 创建导出节点
            XmlElement sheetXml = doc.CreateElement("Sheet");
            // The Sheet element is attached before the header check, so a template mismatch leaves
            // it empty in the document.
            exeAYIXml.AppendChild(sheetXml);
            XmlAttribute csheetnameAttr = doc.CreateAttribute("countryID");
            csheetnameAttr.Value = countryID;
            sheetXml.Attributes.Append(csheetnameAttr);
            XmlAttribute nameAttr1 = doc.CreateAttribute("name");
            nameAttr1.Value = currentWorksheetName;
            sheetXml.Attributes.Append(nameAttr1);
            #endregion
            #region 验证导出模板格式
            int i = 0;
            // The extended template needs seven headers in row 0, with 借款合同号 in column 1 and BTSJ
            // in column 6; only spaces are removed before comparing, not line breaks.
            if (hasExtendedColumns)
            {
                if (debitxueExportsheet.Rows[i][0].Value.ToString().Replace(" ", "") != "EBID信贷合同号" || debitxueExportsheet.Rows[i][1].Value.ToString().Replace(" ", "") != "借款合同号" ||
                  debitxueExportsheet.Rows[i][2].Value.ToString().Replace(" ", "") != "字段名" || debitxueExportsheet.Rows[i][3].Value.ToString().Replace(" ", "") != "EBTHH" ||
                   debitxueExportsheet.Rows[i][4].Value.ToString().Replace(" ", "") != "BBH" ||
                    debitxueExportsheet.Rows[i][5].Value.ToString().Replace(" ", "") != "FSSJ" ||
                     debitxueExportsheet.Rows[i][6].Value.ToString().Replace(" ", "") != "BTSJ")
                {
                    throw new Exception(currentWorksheetName + "工作表与所需的标准模板不相符，请选择正确的工作表！");
                }
            }
            else
            {
                if (debitxueExportsheet.Rows[i][0].Value.ToString().Replace(" ", "") != "EBID信贷合同号" || debitxueExportsheet.Rows[i][1].Value.ToString().Replace(" ", "") != "借款合同号" ||
                  debitxueExportsheet.Rows[i][2].Value.ToString().Replace(" ", "") != "字段名" || debitxueExportsheet.Rows[i][3].Value.ToString().Replace(" ", "") != "EBTHH" ||
                   debitxueExportsheet.Rows[i][4].Value.ToString().Replace(" ", "") != "BBH" ||
                    debitxueExportsheet.Rows[i][5].Value.ToString().Replace(" ", "") != "FSSJ" ||
                     debitxueExportsheet.Rows[i][6].Value.ToString().Replace(" ", "") != "BTSJ")
                {
                    throw new Exception(currentWorksheetName + "工作表与所需的标准模板不相符，请选择正确的工作表！");
                }
            }
            #endregion
            // The shared counter is reset so a previous sheet's trailing blanks do not cut this
            // scan short.
            blankRowCount = 0;
            SheetInfo sim = sheetInfos.Where(a => a.name == currentWorksheetName).FirstOrDefault();
            List<ParentInfo> guidinfos = new List<ParentInfo>();
            List<string> nametitles = new List<string>();
            string parenttagorder = "";
            while (blankRowCount <= 5)
            {
                int rowindex = i;
                // Reading starts at row 1, one past the header row.
                i = rowindex + 1;
                debitxueExportsheet.Rows[i].FillColor = System.Drawing.Color.White;
                // The blank test uses totalcol from this sheet's own entry in sheetInfos.
                if (IsRowBlank(sim.totalcol, debitxueExportsheet, i))
                {
                    blankRowCount = blankRowCount + 1;
                }
                else
                {
                    blankRowCount = 0;
                    ValidateUniqueKey(debitxueExportsheet, i, nametitles, sim);
                    ValidateRow(sim, debitxueExportsheet, i);
                    XmlElement tagXml = doc.CreateElement("Tag");//元素标签
                    sheetXml.AppendChild(tagXml);
                    XmlAttribute order = doc.CreateAttribute("order");//记录行索引位置
                    order.Value = i.ToString();
                    tagXml.Attributes.Append(order);
                    XmlAttribute parenttagorder1 = doc.CreateAttribute("parenttagorder");//记录父级元素
                    // AssignChildCode again sees only rows registered before this one, since the
                    // current row is added to guidinfos afterwards.
                    AssignChildCode(debitxueExportsheet, i, sim, guidinfos, out parenttagorder);
                    parenttagorder1.Value = parenttagorder;
                    tagXml.Attributes.Append(parenttagorder1);
                    string guid = Guid.NewGuid().ToString();
                    // Column 0 is not exported as a field in this layout but still serves as the
                    // key in guidinfos, so rows sharing it share one registered entry.
                    if (guidinfos.Where(t => t.ExtraKey == debitxueExportsheet.Rows[i][0].Value.ToString()).Count() == 0)
                    {
                        guidinfos.Add(new ParentInfo() { ExtraKey = debitxueExportsheet.Rows[i][0].Value.ToString(), guid = guid, SourceKey = parenttagorder });
                    }
                    AppendFieldNode(doc, tagXml, countryID + "Tag", "ID", guid, sim);
                    // Fields start from column 1 here, so each header sits one column further
                    // right than in the standard layout, e.g. EBTHH is read from column 3 instead
                    // of 2.
                    AppendFieldNode(doc, tagXml, countryID + "Tag", "借款合同号", debitxueExportsheet.Rows[i][1].Value.ToString(), sim);
                    AppendFieldNode(doc, tagXml, countryID + "Tag", "字段名", debitxueExportsheet.Rows[i][2].Value.ToString(), sim);
                    AppendFieldNode(doc, tagXml, countryID + "Tag", "EBTHH", debitxueExportsheet.Rows[i][3].Value.ToString(), sim);
                    AppendFieldNode(doc, tagXml, countryID + "Tag", "BBH", debitxueExportsheet.Rows[i][4].Value.ToString(), sim);
                    // FSSJ and BTSJ are read from columns 5 and 6, matching the header check
                    // above.
                    if (hasExtendedColumns)
                    {
                        AppendFieldNode(doc, tagXml, countryID + "Tag", "FSSJ", debitxueExportsheet.Rows[i][5].Value.ToString(), sim);
                        AppendFieldNode(doc, tagXml, countryID + "Tag", "BTSJ", debitxueExportsheet.Rows[i][6].Value.ToString(), sim);
                    }
                    else
                    {
                        AppendFieldNode(doc, tagXml, countryID + "Tag", "FSSJ", debitxueExportsheet.Rows[i][5].Value.ToString(), sim);
                        AppendFieldNode(doc, tagXml, countryID + "Tag", "BTSJ", debitxueExportsheet.Rows[i][6].Value.ToString(), sim);
                    }
                    // XGZD closes each Tag with an empty value, as in the standard sheet.
                    AppendFieldNode(doc, tagXml, countryID + "Tag", "XGZD", "", sim);
                }
            }
        }
    }
}
