/*
 * Reads rows from named worksheets in the spreadsheet control and writes them into an XmlDocument
 * as SheetObj elements, each holding one UnitProjectObj per data row. Each of the three
 * Write...SheetRows methods looks up its sheet by name, checks the header row, then walks down
 * from row 1 until six consecutive blank rows have been seen. They share the blankRowCount field,
 * use IsRowBlank, and use the SheetInfo found in sheetInfos by name. For each data row they run
 * ValidateUniqueKey, ValidateRow and AssignChildCode in that order, record the column-0 value in a
 * local parent list, and emit leaf nodes through addLeafnode.
 */
using DevExpress.Spreadsheet;
using DevExpress.Xpf.Spreadsheet;
using FileVerification.Common;
using FileVerification.Fenreno.Galverio;
using FileVerification.WPFBase.CustomControls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using Ciac.EbidFile;
using System.Windows;
using System.Windows.Markup;
using FileVerification.Model;
using DateTime = System.DateTime;

namespace FileVerification.Fenreno
{
    public partial class MainWindow_Galverio : WindowBase
    {
        /// <summary>
        /// 保存工作表数据
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void WriteReportSheetRows(XmlDocument xmldoc, XmlElement root, string lx, string name)
        {

            // A missing sheet name makes the indexer yield null, which is turned into an exception
            // before any XML is appended, so root is left untouched in that case.
            Worksheet sheet = spreadsheetControl1.Document.Worksheets[name];
            if (sheet == null)
            {
                throw (new Exception("不存在指定的工作表:" + name + "，请查看是否制定工作表"));
            }
            // Makes the target sheet active in the control before its rows are read and recolored.
            spreadsheetControl1.Document.Worksheets.ActiveWorksheet = sheet;
            // The SheetObj element is attached to root before the header check, so a header
            // mismatch still leaves an empty SheetObj with LX and SheetName in the document.
            XmlElement xmlSheet = xmldoc.CreateElement("SheetObj");
            root.AppendChild(xmlSheet);
            XmlAttribute att = xmldoc.CreateAttribute("LX");
            att.Value = lx;
            xmlSheet.Attributes.Append(att);
            att = xmldoc.CreateAttribute("SheetName");
            att.Value = name;
            xmlSheet.Attributes.Append(att);

            // Row 0 is the header row; data starts at row 1 because the loop increments rowindex
            // before reading.
            int rowindex = 0;

            //判断表头
            if (((CellRange)sheet.Rows[rowindex][0]).Value.ToString().Replace(" ", "") != "序号" ||
                ((CellRange)sheet.Rows[rowindex][1]).Value.ToString().Replace(" ", "") != StringTable.StringLookup.Get(3586) ||
                ((CellRange)sheet.Rows[rowindex][2]).Value.ToString().Replace(" ", "") != StringTable.StringLookup.Get(3598) ||
                ((CellRange)sheet.Rows[rowindex][3]).Value.ToString().Replace(" ", "") != StringTable.StringLookup.Get(6136) ||
                ((CellRange)sheet.Rows[rowindex][4]).Value.ToString().Replace(" ", "") != StringTable.StringLookup.Get(5098) ||
                ((CellRange)sheet.Rows[rowindex][5]).Value.ToString().Replace(" ", "") != StringTable.StringLookup.Get(2820))
            {
                throw (new Exception("工作表表" + name + StringTable.StringLookup.Get(6144)));
            }

            // blankRowCount is a field, not a local, so it must be reset here; otherwise a count
            // left by an earlier sheet would end this loop early.
            blankRowCount = 0;


            // FirstOrDefault gives null when no SheetInfo has this name; sheetinfo.totalcol is
            // then read in the loop without a check.
            SheetInfo sheetinfo = sheetInfos.Where(p => p.name == name).FirstOrDefault();  //映射关系确定
            // Holds one entry per distinct column-0 value seen so far on this sheet; it is passed
            // to AssignChildCode for every later row.
            List<ParentInfo> parentNodes = new List<ParentInfo>();//已经添加的父节点GUID
            // A new list per sheet, so uniqueness checks made by ValidateUniqueKey through it do
            // not carry over between sheets.
            List<string> allworkstatus = new List<string>();
            string dqzt = "";

            // Stops after six consecutive blank rows. Example: data in rows 1–3 and rows 4–9 blank
            // gives counts 1..6 at rows 4..9, and the loop exits after row 9. A gap of five blank
            // rows followed by data is stepped over, and the later rows are still read.
            while (blankRowCount <= 5)
            {
                // Every visited row, blank or not, has its fill reset to white first, which clears
                // highlighting left from an earlier pass.
                rowindex++;  //当前输出行


                ((CellRange)sheet.Rows[rowindex]).FillColor = Color.White;
                //是否是空行
                if (IsRowBlank(sheetinfo.totalcol, sheet, rowindex))
                {
                    // Blank rows produce no XML element and skip validation entirely.
                    blankRowCount++;
                    continue;
                }
                // Any non-blank row restarts the run, so only an unbroken stretch of blanks ends
                // the sheet.
                blankRowCount = 0;
                //校验单元格数据
                ValidateUniqueKey(sheet, rowindex, allworkstatus, sheetinfo);

                // Both validations run before the UnitProjectObj is created, so a row's XML is
                // appended only after they return.
                ValidateRow(sheetinfo, sheet, rowindex);


                // RowIndex stores the zero-based worksheet row, so the first data row is written
                // as "1".
                XmlElement eachrow = xmldoc.CreateElement("UnitProjectObj");
                xmlSheet.AppendChild(eachrow);
                att = xmldoc.CreateAttribute("RowIndex");
                att.Value = rowindex.ToString();
                eachrow.Attributes.Append(att);

                att = xmldoc.CreateAttribute("CZZT");
                // The attribute is created first but its value comes from the out parameter;
                // parentNodes is passed before this row is added, so AssignChildCode sees only
                // earlier rows.
                AssignChildCode(sheet, rowindex, sheetinfo, parentNodes, out dqzt);
                att.Value = dqzt;
                eachrow.Attributes.Append(att);

                string UnitProjectGUID = Guid.NewGuid().ToString();
                // Only the first row carrying a given column-0 text is recorded. A later row with
                // the same text keeps the earlier entry's guid and SourceKey; the fresh GUID made
                // for it is not stored.
                if (parentNodes.Where(p => p.ExtraKey == ((CellRange)sheet.Rows[rowindex][0]).Value.ToString()).Count() == 0)
                {
                    parentNodes.Add(new ParentInfo() { ExtraKey = ((CellRange)sheet.Rows[rowindex][0]).Value.ToString(), guid = UnitProjectGUID, SourceKey = dqzt });
                }


                // Columns 3, 4 and 5 are copied as text into leaf nodes whose names are lx plus a
                // suffix from the string table.
                addLeafnode(xmldoc, eachrow, lx + StringTable.StringLookup.Get(4410), StringTable.StringLookup.Get(6216), ((CellRange)sheet.Rows[rowindex][3]).Value.ToString(), sheetinfo);
                addLeafnode(xmldoc, eachrow, lx + StringTable.StringLookup.Get(4418), StringTable.StringLookup.Get(6226), ((CellRange)sheet.Rows[rowindex][4]).Value.ToString(), sheetinfo);
                addLeafnode(xmldoc, eachrow, lx + StringTable.StringLookup.Get(4426), StringTable.StringLookup.Get(2820), ((CellRange)sheet.Rows[rowindex][5]).Value.ToString(), sheetinfo);
                // The column-1 text is the key into guidByKey; a key not present gives an empty
                // value rather than an exception.
                addLeafnode(xmldoc, eachrow, lx + StringTable.StringLookup.Get(4552), StringTable.StringLookup.Get(6242), guidByKey.ContainsKey(((CellRange)sheet.Rows[rowindex][1]).Value.ToString()) ? guidByKey[((CellRange)sheet.Rows[rowindex][1]).Value.ToString()] : "", sheetinfo);

            }
        }

        /// <summary>
        /// 保存工作表数据
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void WriteExtendedSheetRows(XmlDocument xmldoc, XmlElement root, string lx, string name)
        {

            // The same flow as WriteReportSheetRows, except the header spans eight columns and six
            // leaf nodes are written per row.
            Worksheet sheet = spreadsheetControl1.Document.Worksheets[name];
            if (sheet == null)
            {
                throw (new Exception("不存在指定的工作表:" + name + "，请查看是否制定工作表"));
            }
            spreadsheetControl1.Document.Worksheets.ActiveWorksheet = sheet;
            XmlElement xmlSheet = xmldoc.CreateElement("SheetObj");
            root.AppendChild(xmlSheet);
            XmlAttribute att = xmldoc.CreateAttribute("LX");
            att.Value = lx;
            xmlSheet.Attributes.Append(att);
            att = xmldoc.CreateAttribute("SheetName");
            att.Value = name;
            xmlSheet.Attributes.Append(att);

            int rowindex = 0;

            //判断表头
            if (((CellRange)sheet.Rows[rowindex][0]).Value.ToString().Replace(" ", "") != "序号" ||
                ((CellRange)sheet.Rows[rowindex][1]).Value.ToString().Replace(" ", "") != StringTable.StringLookup.Get(3586) ||
                ((CellRange)sheet.Rows[rowindex][2]).Value.ToString().Replace(" ", "") != StringTable.StringLookup.Get(3598) ||
                ((CellRange)sheet.Rows[rowindex][3]).Value.ToString().Replace(" ", "") != StringTable.StringLookup.Get(6278) ||
                ((CellRange)sheet.Rows[rowindex][4]).Value.ToString().Replace(" ", "") != StringTable.StringLookup.Get(6290) ||
                ((CellRange)sheet.Rows[rowindex][5]).Value.ToString().Replace(" ", "") != StringTable.StringLookup.Get(5018) ||
                ((CellRange)sheet.Rows[rowindex][6]).Value.ToString().Replace(" ", "") != StringTable.StringLookup.Get(5098) ||
                ((CellRange)sheet.Rows[rowindex][7]).Value.ToString().Replace(" ", "") != StringTable.StringLookup.Get(6302))
            {
                throw (new Exception("工作表表" + name + StringTable.StringLookup.Get(6318)));
            }

            blankRowCount = 0;


            SheetInfo sheetinfo = sheetInfos.Where(p => p.name == name).FirstOrDefault();  //映射关系确定
            List<ParentInfo> parentNodes = new List<ParentInfo>();//已经添加的父节点GUID
            List<string> allworkstatus = new List<string>();
            string dqzt = "";

            while (blankRowCount <= 5)
            {
                rowindex++;  //当前输出行


                ((CellRange)sheet.Rows[rowindex]).FillColor = Color.White;
                //是否是空行
                if (IsRowBlank(sheetinfo.totalcol, sheet, rowindex))
                {
                    blankRowCount++;
                    continue;
                }
                blankRowCount = 0;
                //校验单元格数据
                ValidateUniqueKey(sheet, rowindex, allworkstatus, sheetinfo);

                ValidateRow(sheetinfo, sheet, rowindex);


                XmlElement eachrow = xmldoc.CreateElement("UnitProjectObj");
                xmlSheet.AppendChild(eachrow);
                att = xmldoc.CreateAttribute("RowIndex");
                att.Value = rowindex.ToString();
                eachrow.Attributes.Append(att);

                att = xmldoc.CreateAttribute("CZZT");
                AssignChildCode(sheet, rowindex, sheetinfo, parentNodes, out dqzt);
                att.Value = dqzt;
                eachrow.Attributes.Append(att);

                string UnitProjectGUID = Guid.NewGuid().ToString();
                if (parentNodes.Where(p => p.ExtraKey == ((CellRange)sheet.Rows[rowindex][0]).Value.ToString()).Count() == 0)
                {
                    parentNodes.Add(new ParentInfo() { ExtraKey = ((CellRange)sheet.Rows[rowindex][0]).Value.ToString(), guid = UnitProjectGUID, SourceKey = dqzt });
                }


                // Columns 3 through 7 map one-to-one onto consecutive leaf nodes, and the last
                // leaf holds the guidByKey lookup on column 1.
                addLeafnode(xmldoc, eachrow, lx + StringTable.StringLookup.Get(4410), StringTable.StringLookup.Get(6278), ((CellRange)sheet.Rows[rowindex][3]).Value.ToString(), sheetinfo);
                addLeafnode(xmldoc, eachrow, lx + StringTable.StringLookup.Get(4418), StringTable.StringLookup.Get(6290), ((CellRange)sheet.Rows[rowindex][4]).Value.ToString(), sheetinfo);
                addLeafnode(xmldoc, eachrow, lx + StringTable.StringLookup.Get(4426), StringTable.StringLookup.Get(5018), ((CellRange)sheet.Rows[rowindex][5]).Value.ToString(), sheetinfo);
                addLeafnode(xmldoc, eachrow, lx + StringTable.StringLookup.Get(4552), StringTable.StringLookup.Get(5098), ((CellRange)sheet.Rows[rowindex][6]).Value.ToString(), sheetinfo);
                addLeafnode(xmldoc, eachrow, lx + StringTable.StringLookup.Get(4560), StringTable.StringLookup.Get(6412), ((CellRange)sheet.Rows[rowindex][7]).Value.ToString(), sheetinfo);
                addLeafnode(xmldoc, eachrow, lx + StringTable.StringLookup.Get(4568), StringTable.StringLookup.Get(6242), guidByKey.ContainsKey(((CellRange)sheet.Rows[rowindex][1]).Value.ToString()) ? guidByKey[((CellRange)sheet.Rows[rowindex][1]).Value.ToString()] : "", sheetinfo);


            }
        }
        /// <summary>
        /// 保存工作表数据
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void WriteSummarySheetRows(XmlDocument xmldoc, XmlElement root, string lx, string name)
        {

            // The same flow again, with a three-column header: column 0, column 1 and column 2.
            Worksheet sheet = spreadsheetControl1.Document.Worksheets[name];
            if (sheet == null)
            {
                throw (new Exception("不存在指定的工作表:" + name + "，请查看是否制定工作表"));
            }
            spreadsheetControl1.Document.Worksheets.ActiveWorksheet = sheet;
            XmlElement xmlSheet = xmldoc.CreateElement("SheetObj");
            root.AppendChild(xmlSheet);
            XmlAttribute att = xmldoc.CreateAttribute("LX");
            att.Value = lx;
            xmlSheet.Attributes.Append(att);
            att = xmldoc.CreateAttribute("SheetName");
            att.Value = name;
            xmlSheet.Attributes.Append(att);

            int rowindex = 0;

            //判断表头
            if (((CellRange)sheet.Rows[rowindex][0]).Value.ToString().Replace(" ", "") != "序号" ||
                ((CellRange)sheet.Rows[rowindex][1]).Value.ToString().Replace(" ", "") != StringTable.StringLookup.Get(2808) ||
                ((CellRange)sheet.Rows[rowindex][2]).Value.ToString().Replace(" ", "") != StringTable.StringLookup.Get(2820))
            {
                throw (new Exception("工作表表" + name + StringTable.StringLookup.Get(6430)));
            }

            blankRowCount = 0;


            SheetInfo sheetinfo = sheetInfos.Where(p => p.name == name).FirstOrDefault();  //映射关系确定
            List<ParentInfo> parentNodes = new List<ParentInfo>();//已经添加的父节点GUID
            List<string> allworkstatus = new List<string>();
            string dqzt = "";

            while (blankRowCount <= 5)
            {
                rowindex++;  //当前输出行


                ((CellRange)sheet.Rows[rowindex]).FillColor = Color.White;
                //是否是空行
                if (IsRowBlank(sheetinfo.totalcol, sheet, rowindex))
                {
                    blankRowCount++;
                    continue;
                }
                blankRowCount = 0;
                //校验单元格数据
                ValidateUniqueKey(sheet, rowindex, allworkstatus, sheetinfo);

                ValidateRow(sheetinfo, sheet, rowindex);


                XmlElement eachrow = xmldoc.CreateElement("UnitProjectObj");
                xmlSheet.AppendChild(eachrow);
                att = xmldoc.CreateAttribute("RowIndex");
                att.Value = rowindex.ToString();
                eachrow.Attributes.Append(att);

                att = xmldoc.CreateAttribute("CZZT");
                AssignChildCode(sheet, rowindex, sheetinfo, parentNodes, out dqzt);
                att.Value = dqzt;
                eachrow.Attributes.Append(att);

                string UnitProjectGUID = Guid.NewGuid().ToString();
                if (parentNodes.Where(p => p.ExtraKey == ((CellRange)sheet.Rows[rowindex][0]).Value.ToString()).Count() == 0)
                {
                    parentNodes.Add(new ParentInfo() { ExtraKey = ((CellRange)sheet.Rows[rowindex][0]).Value.ToString(), guid = UnitProjectGUID, SourceKey = dqzt });
                }


                // Unlike the other two methods, this one writes the row's own freshly generated
                // GUID as the first leaf, so each run yields different identifiers for the same
                // sheet.
                addLeafnode(xmldoc, eachrow, lx + StringTable.StringLookup.Get(4410), StringTable.StringLookup.Get(3966), UnitProjectGUID, sheetinfo);
                // Column 0 is written both here and, for first occurrences, into parentNodes as
                // ExtraKey.
                addLeafnode(xmldoc, eachrow, lx + StringTable.StringLookup.Get(4418), "序号", ((CellRange)sheet.Rows[rowindex][0]).Value.ToString(), sheetinfo);
                addLeafnode(xmldoc, eachrow, lx + StringTable.StringLookup.Get(4426), StringTable.StringLookup.Get(2808), ((CellRange)sheet.Rows[rowindex][1]).Value.ToString(), sheetinfo);
                addLeafnode(xmldoc, eachrow, lx + StringTable.StringLookup.Get(4552), StringTable.StringLookup.Get(2820), ((CellRange)sheet.Rows[rowindex][2]).Value.ToString(), sheetinfo);
                // The last leaf is always written with an empty value.
                addLeafnode(xmldoc, eachrow, lx + StringTable.StringLookup.Get(4560), StringTable.StringLookup.Get(4290), "", sheetinfo);



            }
        }

        /// <summary>
        /// 添加工作表节点
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private XmlElement AppendNamedElement(XmlDocument xmldoc, XmlElement root, string lx, string name)
        {

            // Builds the same SheetObj shell as the Write methods, with LX and SheetName, but
            // reads no worksheet and checks no header; the caller gets the element back to add its
            // own children.
            XmlElement xmlSheet = xmldoc.CreateElement("SheetObj");
            root.AppendChild(xmlSheet);
            XmlAttribute att = xmldoc.CreateAttribute("LX");
            att.Value = lx;
            xmlSheet.Attributes.Append(att);
            att = xmldoc.CreateAttribute("SheetName");
            att.Value = name;
            xmlSheet.Attributes.Append(att);

            return xmlSheet;

        }

        /// <summary>
        /// 统计序号列有值而检查列均为空的连续行数
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int CountDataRows(Worksheet sheet, int rowindex, int[] checkcols)
        {
            // Counts rows, not columns. It starts below rowindex and returns when column 0 goes
            // blank or any check column holds a value.
            int emptyCols = 0;
            while (true)
            {
                rowindex++;
                // A row whose column 0 is empty or whitespace ends the run; that row is not
                // counted.
                if (((CellRange)sheet.Rows[rowindex][0]).Value.IsEmpty || string.IsNullOrWhiteSpace(((CellRange)sheet.Rows[rowindex][0]).Value.ToString()))
                {
                    break;
                }
                // Example with checkcols {2}: row r+1 has "1" in column 0 and nothing in column 2,
                // so the count becomes 1; row r+2 has "2" and "x" in column 2, so 1 is returned.
                for (int i = 0; i < checkcols.Length; i++)
                {
                    if (!((CellRange)sheet.Rows[rowindex][checkcols[i]]).Value.IsEmpty &&
                        !string.IsNullOrWhiteSpace(((CellRange)sheet.Rows[rowindex][checkcols[i]]).Value.ToString()))
                    {
                        return emptyCols;
                    }
                }
                emptyCols++;

            }
            // Reached only through the break above.
            return emptyCols;
        }


        /// <summary>
        /// 检查是否是空行
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsRowBlank(int totalcol, Worksheet sheet, int rowindex)
        {
            // With totalcol 0 the loop never runs and the row counts as blank.
            bool isempty = true;
           
            // The loop does not stop at the first filled cell, so every cell up to totalcol has
            // its red fill cleared even when the row turns out to be non-blank.
            for (int i = 0; i < totalcol; i++)
            {
               
                // Only exactly red cells are reset to white; other fill colors are left as they
                // are.
                if (((CellRange)sheet.Rows[rowindex][i]).FillColor == Color.Red)
                {
                    ((CellRange)sheet.Rows[rowindex][i]).FillColor = Color.White;
                }
                // A cell counts as filled only when it is non-empty and its text is not
                // whitespace, so a cell holding only spaces leaves the row blank.
                if (!((CellRange)sheet.Rows[rowindex][i]).Value.IsEmpty &&
                    !string.IsNullOrWhiteSpace(((CellRange)sheet.Rows[rowindex][i]).Value.ToString().Trim()))
                {
                    isempty = false;
                }
            }
            return isempty;
        }
    }
}
