/*
 * Turns worksheets held by the spreadsheet control into XML records. ExportWorksheet checks that
 * row 0 holds the twelve expected header captions, then walks the rows below it until it has seen
 * six blank rows in a row. For each non-blank row it runs the shared validators and writes a
 * Record element with a fresh GUID, a parent code and one AppendCellElement call per column; it
 * also records which GUID each contract and project value was last given. ExportVerifiedValues
 * walks a three-column sheet the same way under a BACKUP element, and AppendValueElement builds a
 * single entry element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DevExpress.Spreadsheet;
using FileVerification.Common;
using FileVerification.WPFBase.CustomControls;
using FileVerification.Fenreno.Galverio;

namespace FileVerification.Fenreno
{
    public partial class MainWindow_Galverio : WindowBase
    {
        private void AppendValueElement(XmlDocument xmlDoc, XmlElement xmlEleCon,
            string nodename, string nodetype, string name)
        {
            // Builds one entry element under xmlEleCon with the nodename and nodetype attributes,
            // and writes the trimmed text as its value unless ReportCategory is "Miscellaneous".
            var xmlEleNodeInfo = xmlDoc.CreateElement("entry");
            var xmlAttrTypesub = xmlDoc.CreateAttribute("nodename");
            xmlAttrTypesub.Value = nodename;
            xmlEleNodeInfo.Attributes.Append(xmlAttrTypesub);

            // The nodetype attribute is created here but appended only after the value is written,
            // so in the output it follows nodename.
            xmlAttrTypesub = xmlDoc.CreateAttribute("nodetype");
            xmlAttrTypesub.Value = nodetype;
            // For the "Miscellaneous" category no value is written at all, so the entry carries
            // only its two attributes.
            if (ReportCategory != "Miscellaneous")
            {
                // A null or whitespace-only name is passed on unchanged; only real text is
                // trimmed, for example "  A1 " becomes "A1".
                if (!string.IsNullOrWhiteSpace(name))
                {
                    name = name.Trim();
                }
                XmlHelper.WriteNodeValue(xmlEleNodeInfo, name);
            }
            xmlEleNodeInfo.Attributes.Append(xmlAttrTypesub);
            xmlEleCon.AppendChild(xmlEleNodeInfo);
        }

        /// <summary>
        /// Exports one worksheet as Record elements under the element that AppendNamedElement
        /// returns. The header row must match exactly, and any exception from the checks or the
        /// validators is rethrown to the caller.
        /// </summary>
        private void ExportWorksheet(XmlDocument xmlDoc, XmlElement xmlEleCon, string nodename, string sheetname)
        {
            try
            {
                // These three lookups are fields shared across sheets, so they are emptied first
                // and hold only this sheet's values when the method returns.
                columnNameMap.Clear();
                codeGuids.Clear();
                guidByKey.Clear();

                // Making the sheet active here means it is the one shown in the control while its
                // rows are checked.
                Worksheet sheet = spreadsheetControl1.Document.Worksheets[sheetname];
                if (sheet == null)
                {
                    throw new Exception("模板的Sheet页名称中没有找到" + sheetname + "页签");
                }

                spreadsheetControl1.Document.Worksheets.ActiveWorksheet = sheet;

                var sheet1Node = AppendNamedElement(xmlDoc, xmlEleCon, nodename, sheetname);

                //判断模板是否正确
                int rowindex = 0;
                // Row 0 must carry these twelve captions in this order, compared as exact text,
                // because the cell reads below use fixed column positions 0 to 11.
                if (sheet.Rows[rowindex][0].Value.ToString() != "名称" ||
                    sheet.Rows[rowindex][1].Value.ToString() != "项目" ||
                    sheet.Rows[rowindex][2].Value.ToString() != "合同名称" ||
                    sheet.Rows[rowindex][3].Value.ToString() != "数量" ||
                    sheet.Rows[rowindex][4].Value.ToString() != "价款" ||
                    sheet.Rows[rowindex][5].Value.ToString() != "付款日期" ||
                    sheet.Rows[rowindex][6].Value.ToString() != "承建(供)商" ||
                    sheet.Rows[rowindex][7].Value.ToString() != "款项类型" ||
                    sheet.Rows[rowindex][8].Value.ToString() != "招标次数" ||
                    sheet.Rows[rowindex][9].Value.ToString() != "是否审计" ||
                    sheet.Rows[rowindex][10].Value.ToString() != "结算金额" ||
                    sheet.Rows[rowindex][11].Value.ToString() != "结算通过日期")
                {
                    throw new Exception("执行Sheet文件错误:模板页名为" + sheetname + "Sheet页的前两行不是模板规定字段");
                }
                // Adds an error entry named after this sheet to the shared error list before any
                // data row is read.
                errorInfos.Add(new ErrorInfo() { name = sheetname });
                rowindex = 0;
                // Starts the count of consecutive blank rows that ends the loop.
                blankRowCount = 0;
                //查找模板中对应表格信息
                SheetInfo currentSheetInfo = sheetInfos.Where(item => item.name == sheetname).FirstOrDefault();


                // parentInfos keeps the first row seen for each column-0 value, so AssignChildCode
                // can find a parent among earlier rows of this sheet.
                List<ParentInfo> parentInfos = new List<ParentInfo>();
                List<string> parentid = new List<string>();

                string parentCode = "";

                // The loop stops once more than five blank rows follow one another. For example,
                // after data on row 9, blank rows 10 to 15 bring the count to 6 and the walk ends.
                // A blank row between data rows only adds to the count, and the next data row sets
                // it back to 0.
                while (blankRowCount <= 5)
                {
                    // The index is advanced before the row is read, so row 0 (the header) is never
                    // treated as data and the first data row is row 1.
                    rowindex++;
                    // Each visited row, blank or not, has its fill reset to white before it is
                    // checked.
                    sheet.Rows[rowindex].FillColor = System.Drawing.Color.White;
                    if (IsRowBlank(currentSheetInfo.totalcol, sheet, rowindex))
                    {
                        blankRowCount++;
                        continue;
                    }
                    blankRowCount = 0;


                    //检查单个单元格输入的内容

                    ValidateUniqueKey(sheet, rowindex, parentid, currentSheetInfo);

                    ValidateRow(currentSheetInfo, sheet, rowindex);


                    var projectNo = sheet.Rows[rowindex][1].Value.ToString();

                    var node2Child1 = xmlDoc.CreateElement("Record");
                    sheet1Node.AppendChild(node2Child1);
                    var xmlAttrTypesub = xmlDoc.CreateAttribute("sort");
                    xmlAttrTypesub.Value = rowindex.ToString();
                    node2Child1.Attributes.Append(xmlAttrTypesub);
                    xmlAttrTypesub = xmlDoc.CreateAttribute("GUID_PARENT");
                    // AssignChildCode returns the parent entry, if any, and passes back the parent
                    // code through parentCode. That code becomes GUID_PARENT, and the entry's guid
                    // is used for GUID_RW at the end of the row.
                    var parent = AssignChildCode(sheet, rowindex, currentSheetInfo, parentInfos, out parentCode);
                    xmlAttrTypesub.Value = parentCode;
                    node2Child1.Attributes.Append(xmlAttrTypesub);

                    // Every record gets a new GUID, so the same row exported twice gets different
                    // identifiers.
                    var guid = Guid.NewGuid().ToString();
                    // Only the first row with a given column-0 value is registered as a possible
                    // parent; later rows with the same value do not replace it.
                    if (parentInfos.Where(item => item.ExtraKey == sheet.Rows[rowindex][0].Value.ToString()).Count() == 0)
                    {
                        parentInfos.Add(new ParentInfo() { ExtraKey = sheet.Rows[rowindex][0].Value.ToString(), guid = guid, SourceKey = parentCode });
                    }

                    AppendCellElement(xmlDoc, node2Child1, "GUID", "32", guid, currentSheetInfo);

                    //组装数据节点需要的字段
                    var contractNo = sheet.Rows[rowindex][0].Value.ToString();
                    AppendCellElement(xmlDoc, node2Child1, "CONTRACTNO", "名称", contractNo, currentSheetInfo);

                    // Empty contract values are skipped. When a value repeats, the dictionary
                    // keeps the GUID of the last row that had it.
                    if (!string.IsNullOrEmpty(contractNo))
                    {
                        if (codeGuids.ContainsKey(contractNo))
                        {
                            codeGuids[contractNo] = guid;
                        }
                        else
                        {
                            codeGuids.Add(contractNo, guid);
                        }
                    }

                    AppendCellElement(xmlDoc, node2Child1, "PROJECTNO", "项目", projectNo, currentSheetInfo);
                    // Works like the contract lookup above: a repeated project value ends up
                    // mapped to the GUID of its last row.
                    if (!string.IsNullOrEmpty(projectNo))
                    {
                        if (columnNameMap.ContainsKey(projectNo))
                        {
                            columnNameMap[projectNo] = guid;
                        }
                        else
                        {
                            columnNameMap.Add(projectNo, guid);
                        }
                    }

                    // RowCount tells how many rows the column-2 cell spans, and the value is read
                    // from the top row of that span. For example, a span of 3 seen from row 7
                    // gives 7 - 3 + 1 = 5, so row 5's text is used.
                    var mergedRowCount = sheet.Rows[rowindex][2].RowCount;
                    if (mergedRowCount > 0)
                    {
                        var srowindex = rowindex - mergedRowCount + 1;
                        AppendCellElement(xmlDoc, node2Child1, "COUNT", "合同名称", sheet.Rows[srowindex][2].Value.ToString(), currentSheetInfo);
                    }
                    else
                    {
                        AppendCellElement(xmlDoc, node2Child1, "COUNT", "合同名称", sheet.Rows[rowindex][2].Value.ToString(), currentSheetInfo);
                    }
                    AppendCellElement(xmlDoc, node2Child1, "AMOUNT", "数量", sheet.Rows[rowindex][3].Value.ToString(), currentSheetInfo);
                    AppendCellElement(xmlDoc, node2Child1, "PAYDATE", "价款", sheet.Rows[rowindex][4].Value.ToString(), currentSheetInfo);

                    //判断是否合并单元格，是的话进入这一行。因为合并单元格后指向单元格第一列的坐标
                    if (sheet.Rows[rowindex][5].RowCount > 0)
                    {
                        // The start row comes from the merged span measured on column 5, the same
                        // column the condition above tests.
                        var srowindex = rowindex - sheet.Rows[rowindex][5].RowCount + 1;
                        AppendCellElement(xmlDoc, node2Child1, "PAYSTATUS", "付款日期", sheet.Rows[srowindex][5].Value.ToString(), currentSheetInfo);
                    }
                    else
                    {
                        AppendCellElement(xmlDoc, node2Child1, "PAYSTATUS", "付款日期", sheet.Rows[rowindex][5].Value.ToString(), currentSheetInfo);
                    }
                    AppendCellElement(xmlDoc, node2Child1, "PAIDUP", "承建(供)商", sheet.Rows[rowindex][6].Value.ToString(), currentSheetInfo);

                    AppendCellElement(xmlDoc, node2Child1, "COSTNAME", "款项类型", sheet.Rows[rowindex][7].Value.ToString(), currentSheetInfo);
                    AppendCellElement(xmlDoc, node2Child1, "PURCHASEMODE", "招标次数", sheet.Rows[rowindex][8].Value.ToString(), currentSheetInfo);
                    AppendCellElement(xmlDoc, node2Child1, "ISAUDIT", "是否审计", sheet.Rows[rowindex][9].Value.ToString(), currentSheetInfo);
                    AppendCellElement(xmlDoc, node2Child1, "AUDITAMOUNT", "结算金额", sheet.Rows[rowindex][10].Value.ToString(), currentSheetInfo);
                    AppendCellElement(xmlDoc, node2Child1, "AUDITDATE", "结算通过日期", sheet.Rows[rowindex][11].Value.ToString(), currentSheetInfo);
                    // GUID_RW holds the GUID of the parent row that AssignChildCode found, or null
                    // when it found none.
                    AppendCellElement(xmlDoc, node2Child1, "GUID_RW", "32", parent != null ? parent.guid : null, currentSheetInfo);
                }
            }
            catch (Exception e)
            {
                // Rethrowing with "throw e" sends the exception to the caller, so any check
                // failure ends the export of this sheet part-way through its rows.
                throw e;
            }
        }

        /// <summary>
        /// Exports a three-column sheet under a BACKUP element that carries the node name and sheet
        /// name as attributes. Unlike ExportWorksheet, it does not clear the shared lookups or add
        /// an error entry, and each cell element name starts with nodename.
        /// </summary>
        private void ExportVerifiedValues(XmlDocument xmlDoc, XmlElement xmlEleCon, string nodename, string sheetname)
        {
            Worksheet sheet = spreadsheetControl1.Document.Worksheets[sheetname];
            if (sheet == null)
            {
                throw new Exception("模板的Sheet页名称中没有找到" + sheetname + "页签");
            }

            spreadsheetControl1.Document.Worksheets.ActiveWorksheet = sheet;

            var sheet1Node = xmlDoc.CreateElement("BACKUP");
            xmlEleCon.AppendChild(sheet1Node);

            var xmlAttrTypesub = xmlDoc.CreateAttribute("nodename");
            xmlAttrTypesub.Value = nodename;
            sheet1Node.Attributes.Append(xmlAttrTypesub);
            xmlAttrTypesub = xmlDoc.CreateAttribute("sheetname");
            xmlAttrTypesub.Value = sheetname;
            sheet1Node.Attributes.Append(xmlAttrTypesub);
            //判断模板是否正确
            int rowindex = 0;
            // Line breaks are removed from the header cells before they are compared, so a caption
            // wrapped onto two lines inside its cell still matches.
            if (sheet.Rows[rowindex][0].Value.ToString().Replace("\r\n", "") != "名称" ||
                sheet.Rows[rowindex][1].Value.ToString().Replace("\r\n", "") != "合同名称" ||
                sheet.Rows[rowindex][2].Value.ToString().Replace("\r\n", "") != "当前累计完工情况(-%、-万元等)")
            {
                throw new Exception("执行Sheet文件错误:模板页名为" + sheetname + "Sheet页的前两行不是模板规定字段");
            }
            // The blank-row counter is a shared field and is reset here, so a count left by an
            // earlier sheet does not end this walk early.
            blankRowCount = 0;
            //查找模板中对应表格信息
            SheetInfo currentSheetInfo = sheetInfos.Where(item => item.name == sheetname).FirstOrDefault();


            List<ParentInfo> parentInfos = new List<ParentInfo>();
            List<string> parentid = new List<string>();

            string parentCode = "";

            // Same stopping rule as ExportWorksheet: the walk starts at row 1 and ends after six
            // blank rows in a row.
            while (blankRowCount <= 5)
            {
                rowindex++;
                sheet.Rows[rowindex].FillColor = System.Drawing.Color.White;
                if (IsRowBlank(currentSheetInfo.totalcol, sheet, rowindex))
                {
                    blankRowCount++;
                    continue;
                }
                blankRowCount = 0;


                //检查单个单元格输入的内容

                ValidateUniqueKey(sheet, rowindex, parentid, currentSheetInfo);

                ValidateRow(currentSheetInfo, sheet, rowindex);

                var node2Child1 = xmlDoc.CreateElement("Record");
                sheet1Node.AppendChild(node2Child1);
                xmlAttrTypesub = xmlDoc.CreateAttribute("sort");
                xmlAttrTypesub.Value = rowindex.ToString();
                node2Child1.Attributes.Append(xmlAttrTypesub);
                xmlAttrTypesub = xmlDoc.CreateAttribute("GUID_PARENT");
                // Only the parent code passed back through parentCode is used here; the parent
                // entry that is returned is not kept.
                AssignChildCode(sheet, rowindex, currentSheetInfo, parentInfos, out parentCode);
                xmlAttrTypesub.Value = parentCode;
                node2Child1.Attributes.Append(xmlAttrTypesub);

                var guid = Guid.NewGuid().ToString();
                // The same first-row-wins rule as in ExportWorksheet decides which rows later rows
                // can point to as parents.
                if (parentInfos.Where(item => item.ExtraKey == sheet.Rows[rowindex][0].Value.ToString()).Count() == 0)
                {
                    parentInfos.Add(new ParentInfo() { ExtraKey = sheet.Rows[rowindex][0].Value.ToString(), guid = guid, SourceKey = parentCode });
                }

                // The element names are nodename followed by a fixed suffix. For example, nodename
                // "X" gives "XPCONTRACTNO", so records from different node names stay apart.
                AppendCellElement(xmlDoc, node2Child1, nodename + "PCONTRACTNO", "名称", sheet.Rows[rowindex][0].Value.ToString(), currentSheetInfo);
                AppendCellElement(xmlDoc, node2Child1, nodename + "PCONTRACTNAME", "合同名称", sheet.Rows[rowindex][1].Value.ToString(), currentSheetInfo);
                AppendCellElement(xmlDoc, node2Child1, nodename + "SITUATION", "当前累计完工情况(-%、-万元等)", sheet.Rows[rowindex][2].Value.ToString(), currentSheetInfo);
            }
        }
    }
}
