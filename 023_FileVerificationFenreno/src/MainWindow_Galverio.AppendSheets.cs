/*
 * Turns two kinds of worksheets in the spreadsheet control into XML. Each method finds a named
 * sheet, makes it active and checks its header row against fixed column titles. It then walks the
 * data rows and adds one Row element per non-blank row under a new Item element. Both methods
 * share the blankRowCount field and the same loop, which stops after six blank rows in a row. For
 * each row, IsRowBlank, ValidateRow and AssignChildCode run in that order before the cell values
 * go to AppendToXml; the summary sheet calls ValidateUniqueKey first.
 */
using DevExpress.Spreadsheet;
using FileVerification.WPFBase.CustomControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace FileVerification.Fenreno
{


    public partial class MainWindow_Galverio : WindowBase
    {

        /// <summary>
        /// Writes the ten-column sheet named x into a new Item element under p. The Item's Name
        /// attribute is s, and s is also the prefix of every first label passed to AppendToXml.
        /// </summary>
        void AppendFullSheet(XmlDocument o, XmlElement p, string s, string x)
        {
            string sheetName = x;

            Worksheet sheet;
            // A missing sheet name gives null here, and the method throws before it adds anything
            // to p.
            sheet = spreadsheetControl1.Document.Worksheets[sheetName];
            if (sheet == null)
            {
                throw new Exception("程序错误：找不到名称为" + sheetName + "的工作表");
            }

            // The sheet is made active before any row is read, so the control shows the sheet
            // being processed.
            spreadsheetControl1.Document.Worksheets.ActiveWorksheet = sheet;

            XmlElement itemRoot = o.CreateElement("Item");
            p.AppendChild(itemRoot);
            XmlAttribute att = o.CreateAttribute("Name");
            att.Value = s;
            itemRoot.Attributes.Append(att);

            att = o.CreateAttribute("Sheet");
            att.Value = sheetName;
            itemRoot.Attributes.Append(att);


            int rowindex = 0;// 标题行

            #region 判断检测点表格

            // Row 0 must hold the ten expected titles. Line breaks are removed first, so a title
            // wrapped inside its cell still matches.
            if (sheet.Rows[rowindex][0].Value.ToString().Replace("\n", "") != "检验项目" ||
                sheet.Rows[rowindex][1].Value.ToString().Replace("\n", "") != "序号" ||
                sheet.Rows[rowindex][2].Value.ToString().Replace("\n", "") != "检验方法名称" ||
                sheet.Rows[rowindex][3].Value.ToString().Replace("\n", "") != "标准中方法章条号（无方法标准需填写）" ||
                sheet.Rows[rowindex][4].Value.ToString().Replace("\n", "") != "调整后方法章条号（仅经合理性分析调整的需填写）" ||
                sheet.Rows[rowindex][5].Value.ToString().Replace("\n", "") != "分析方法出具状态" ||
                sheet.Rows[rowindex][6].Value.ToString().Replace("\n", "") != "调整理由" ||
                sheet.Rows[rowindex][7].Value.ToString().Replace("\n", "") != "检测依据技术要求" ||
                sheet.Rows[rowindex][8].Value.ToString().Replace("\n", "") != "调整要求及理由" ||
                sheet.Rows[rowindex][9].Value.ToString().Replace("\n", "") != "检验项目主要仪器、设备")
            {
                throw new Exception("工作表" + sheetName + "格式不正确，请使用DZWL-ZJ-04-1附表2-检测点依据分析表");
            }

            #endregion
            // blankRowCount is a field, not a local, so it must be reset here or a count left by
            // an earlier call would end this loop early.
            blankRowCount = 0;
            var sh = sheetInfos.Where(h => h.name == sheetName).FirstOrDefault();
            List<Galverio.ParentInfo> lskz = new List<Galverio.ParentInfo>();
            string fjsds = "";

            // The counter resets on every non-blank row, so only consecutive blanks count. If rows
            // 10 to 15 are blank, it goes 1 through 6 and the loop stops with rowindex at 15.
            while (blankRowCount <=  5)
            {
                rowindex++;


                (sheet.Rows[rowindex] as DevExpress.Spreadsheet.Row).FillColor = System.Drawing.Color.White;

                // sh.totalcol tells IsRowBlank how many columns to inspect.
                if (IsRowBlank(sh.totalcol, sheet, rowindex))
                {
                    blankRowCount++;
                    continue;
                }

                blankRowCount = 0;

                // Validation runs before the Row element is created. A row is only written after
                // ValidateRow returns.
                ValidateRow(sh, sheet, rowindex);

                XmlElement rowElement = o.CreateElement("Row");
                itemRoot.AppendChild(rowElement);
                XmlAttribute attj = o.CreateAttribute("rowindex");
                // rowindex is the zero-based sheet row, so the first data row is recorded as 1.
                attj.Value = rowindex.ToString();
                rowElement.Attributes.Append(attj);

                //检测点序号
                attj = o.CreateAttribute("jcdxh");
                // lskz is passed in with the entries from earlier rows, and the code
                // AssignChildCode returns through fjsds becomes the jcdxh attribute.
                AssignChildCode(sheet, rowindex, sh, lskz, out fjsds);
                attj.Value = fjsds;
                rowElement.Attributes.Append(attj);


                //检测点"检验项目","序号","检验方法名称","标准中方法章条号\n（无方法标准需填写）","调整后方法章条号\n（仅经合理性分析调整的需填写）","分析方法出具状态","调整理由","检测依据技术要求","调整要求及理由","检验项目主要仪器、设备"

                string ky22Zb = Guid.NewGuid().ToString();
                // Each row gets a new GUID, but lskz only keeps the first row for each column-0
                // value. For column-0 values A, A, B, it ends with two entries, and A keeps the
                // GUID and fjsds of its first row.
                var pa = lskz.Where(h => h.ExtraKey == sheet.Rows[rowindex][0].Value.ToString()).Count();
                if (pa == 0)
                {
                    lskz.Add(new Galverio.ParentInfo()
                    {
                        ExtraKey = sheet.Rows[rowindex][0].Value.ToString(),
                        guid = ky22Zb,
                        SourceKey = fjsds
                    });
                }


                // The GUID is written for every row, even when it was not stored in lskz.
                AppendToXml(o, rowElement, s + "检测点顺序编号", "jcdxh", ky22Zb, sh);
                AppendToXml(o, rowElement, s + "检验项目", "检验项目", sheet.Rows[rowindex][0].Value.ToString(), sh);
                AppendToXml(o, rowElement, s + "检验方法名称", "序号", sheet.Rows[rowindex][1].Value.ToString(), sh);
                AppendToXml(o, rowElement, s + "标准中方法章条号\n（无方法标准需填写）", "检验方法名称", sheet.Rows[rowindex][2].Value.ToString(), sh);
                AppendToXml(o, rowElement, s + "调整后方法章条号\n（仅经合理性分析调整的需填写）", "标准中方法章条号\n（无方法标准需填写）", sheet.Rows[rowindex][3].Value.ToString(), sh);
                AppendToXml(o, rowElement, s + "分析方法出具状态", "调整后方法章条号\n（仅经合理性分析调整的需填写）", sheet.Rows[rowindex][4].Value.ToString(), sh);
                AppendToXml(o, rowElement, s + "调整理由", "分析方法出具状态", sheet.Rows[rowindex][5].Value.ToString(), sh);
                AppendToXml(o, rowElement, s + "检测依据技术要求", "调整理由", sheet.Rows[rowindex][6].Value.ToString(), sh);
                AppendToXml(o, rowElement, s + "调整要求及理由", "检测依据技术要求", sheet.Rows[rowindex][7].Value.ToString(), sh);
                AppendToXml(o, rowElement, s + "检验项目主要仪器、设备", "调整要求及理由", sheet.Rows[rowindex][8].Value.ToString(), sh);
                AppendToXml(o, rowElement, s + "仪器设备", "检验项目主要仪器、设备", sheet.Rows[rowindex][9].Value.ToString(), sh);
                // Every row gets this remark entry with an empty value.
                AppendToXml(o, rowElement, s + "备注", "备注", "", sh);
            }




        }


        /// <summary>
        /// Writes the four-column sheet named x the same way as AppendFullSheet, with an Item
        /// element under p named s.
        /// </summary>
        void AppendSummarySheet(XmlDocument o, XmlElement p, string s, string x)
        {
            string sheetName = x;

            Worksheet sheet;
            sheet = spreadsheetControl1.Document.Worksheets[sheetName];
            if (sheet == null)
            {
                throw new Exception("程序错误：找不到名称为" + sheetName + "的工作表");
            }

            spreadsheetControl1.Document.Worksheets.ActiveWorksheet = sheet;

            XmlElement itemRoot = o.CreateElement("Item");
            p.AppendChild(itemRoot);
            XmlAttribute att = o.CreateAttribute("Name");
            att.Value = s;
            itemRoot.Attributes.Append(att);

            att = o.CreateAttribute("Sheet");
            att.Value = sheetName;
            itemRoot.Attributes.Append(att);


            int rowindex = 0;// 标题行

            #region 判断依据表格

            // Only the first four header cells are checked, with line breaks removed. Extra
            // columns to the right do not fail the check.
            if (sheet.Rows[rowindex][0].Value.ToString().Replace("\n", "") != "检验项目" ||
                sheet.Rows[rowindex][1].Value.ToString().Replace("\n", "") != "检验方法名称" ||
                sheet.Rows[rowindex][2].Value.ToString().Replace("\n", "") != "序号" ||
                sheet.Rows[rowindex][3].Value.ToString().Replace("\n", "") != "部分(或项目、类型、参数等)")
                
            {
                throw new Exception("工作表" + sheetName + "格式不正确，请使用DZWL-ZJ-04-1附表3-依据法规和技术规范列表");
            }

            #endregion
            // The shared field is reset again, for the same reason as in AppendFullSheet.
            blankRowCount = 0;
            var sh = sheetInfos.Where(h => h.name == sheetName).FirstOrDefault();
            List<Galverio.ParentInfo> lskz = new List<Galverio.ParentInfo>();
            // llngm lives for the whole loop, so ValidateUniqueKey can see values gathered from
            // earlier rows of this sheet.
            List<string> llngm = new List<string>();
            string fjsds = "";

            while (blankRowCount <= 5)
            {
                rowindex++;


                (sheet.Rows[rowindex] as DevExpress.Spreadsheet.Row).FillColor = System.Drawing.Color.White;

                if (IsRowBlank(sh.totalcol, sheet, rowindex))
                {
                    blankRowCount++;
                    continue;
                }

                blankRowCount = 0;

                ValidateUniqueKey(sheet, rowindex, llngm, sh);
                ValidateRow(sh, sheet, rowindex);

                XmlElement rowElement = o.CreateElement("Row");
                itemRoot.AppendChild(rowElement);
                XmlAttribute attj = o.CreateAttribute("rowindex");
                attj.Value = rowindex.ToString();
                rowElement.Attributes.Append(attj);

                //检测点序号
                attj = o.CreateAttribute("jcdxh");
                AssignChildCode(sheet, rowindex, sh, lskz, out fjsds);
                attj.Value = fjsds;
                rowElement.Attributes.Append(attj);


                //检测点"检验项目","检验方法名称","序号","部分(或项目、类型、参数等)"

                string ky22Zb = Guid.NewGuid().ToString();
                // A GUID is still made for each row, but here it only reaches lskz, the first time
                // a column-0 value appears. Unlike the full sheet, no GUID element is written.
                var pa = lskz.Where(h => h.ExtraKey == sheet.Rows[rowindex][0].Value.ToString()).Count();
                if (pa == 0)
                {
                    lskz.Add(new Galverio.ParentInfo()
                    {
                        ExtraKey = sheet.Rows[rowindex][0].Value.ToString(),
                        guid = ky22Zb,
                        SourceKey = fjsds
                    });
                }


                // Each label is s followed by the matching header title, and each value is the
                // matching cell, columns 0 to 3.
                AppendToXml(o, rowElement, s + "检验项目", "检验项目", sheet.Rows[rowindex][0].Value.ToString(), sh);
                AppendToXml(o, rowElement, s + "检验方法名称", "检验方法名称", sheet.Rows[rowindex][1].Value.ToString(), sh);
                AppendToXml(o, rowElement, s + "序号", "序号", sheet.Rows[rowindex][2].Value.ToString(), sh);
                AppendToXml(o, rowElement, s + "部分(或项目、类型、参数等)", "部分(或项目、类型、参数等)", sheet.Rows[rowindex][3].Value.ToString(), sh);


                
            }




        }

    }



}
