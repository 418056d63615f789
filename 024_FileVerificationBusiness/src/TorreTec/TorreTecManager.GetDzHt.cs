/*
 * Builds an electronic contract package and returns the path of the contract PDF that a remote
 * service sends back. It finds the generated contract attachment PDF in the tender directory. It
 * loads a JSON field template chosen by bill-of-quantities version and fills each template field
 * from zbjgggInfo, zbDoc, tbDoc and the bid bill file. It adds two signature bookmarks to the PDF
 * when they are missing. It posts the PDF and the filled template as Base64 to a configured web
 * service and writes the returned bytes to a local folder. The steps run in a fixed order: the
 * template is filled before it is serialized, and the PDF is saved and closed before its bytes are
 * read for upload.
 */
using Autofac;
using Aspose.Pdf;
using Aspose.Pdf.Annotations;
using Aspose.Pdf.Text;
using Contract.Project;
using FileVerification.Business.Ht;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Formatting = Newtonsoft.Json.Formatting;
using XmlDocument = System.Xml.XmlDocument;

namespace FileVerification.Business.TorreTec
{
    public partial class TorreTecManager
    {
        #region GT获取电子合同附件

        /// <summary>
        /// GT获取电子合同附件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDzHt(ZbjgggInfo zbjgggInfo, string zbDir, XDocument zbDoc,XDocument tbDoc, string tbGclqdPath, string zbGclqdPath)
        {
            // Looks for the exact file name 3zbhtfj.pdf in the clcFile\zbtzs folder under zbDir.
            // FirstOrDefault yields null when the file is absent. If the folder itself is missing,
            // EnumerateFiles throws DirectoryNotFoundException instead.
            string htFilePath = Directory.EnumerateFiles(zbDir + "\\clcFile\\zbtzs\\", "3zbhtfj.pdf").FirstOrDefault();
            if (string.IsNullOrEmpty(htFilePath))
            {
                // Stops before any template, XML or network work is done, so nothing is uploaded
                // or written when the contract attachment has not been produced.
                throw new Exception("潍坊CA章，未生成合同");
            }

            //==================================================合同特殊数据
            XElement tbGclqdEle = XElement.Load(tbGclqdPath);
            // The null-conditional Value gives null when the zbfile item or its qdlx child is
            // missing, so that case and an empty qdlx both fall through to the default version
            // below.
            string htversion = zbDoc.XPathSelectElement("/document/item[@name='zbfile']/zbgclqd/qdlx")?.Value;
            if (string.IsNullOrEmpty(htversion))
            {
                // The version picks both the JSON template file HTAltaRo{version}.json and the
                // bill-of-quantities signing list, so every version needs a matching template
                // file.
                htversion = "01";//合同版本确定使用哪种工程量清单模板
            }
            //CA电子书签合同基础数据(可能存在特殊处理)
            var zbxtdata = JsonHelper.ConvertToObjectFromFile<StandardInfoModel>(AppDomain.CurrentDomain.BaseDirectory + "Template/HTAltaRo" + htversion + ".json");
            // These four assignments overwrite whatever the JSON template holds for identity
            // fields. Number and SerialNumber come from the announcement record, and
            // StandardFileVersion comes from the sdkversion attribute on zbDoc's root element.
            zbxtdata.Number = zbjgggInfo.Bjbh;
            zbxtdata.SerialNumber = zbjgggInfo.Bdh;
            zbxtdata.htversion = htversion;
            zbxtdata.StandardFileVersion = XmlHelper.GetXmlAttributeValue(zbDoc.Root, "sdkversion");

            //获取工程量清单
            var gclqdModel = new GclqdOperate();
            // signlist is built once per call from the same version string as the template and is
            // passed to GetGCLFileXml further down.
            List<BookSign> signlist = gclqdModel.InitializationData(htversion);

            // Each template field is dispatched first by FileCode, then by FileKey, and otherwise
            // by FileType. The else-if chain is tested in order, so a field that matches an
            // earlier branch never reaches a later one.
            foreach (var item in zbxtdata.StandardFiles)
            {
                //投标信息
                if (item.FileCode == "18" || item.FileCode == "3")
                {
                    //打开投标保证金文件，获取保函/保险单id
                    var tbbdid = XmlHelper.GetXmlAttributeValue(tbGclqdEle.XPathSelectElement("/data"), "tbbdid");
                    if (item.FileCode == "18" && !string.IsNullOrEmpty(tbbdid))
                    {
                        // Replaces the template value for code 18 only when the attribute has
                        // text. Otherwise the template's own default stays in place.
                        item.value = tbbdid;
                    }
                    if (item.FileCode == "3" || item.FileCode == "29" || item.FileCode == "52" || item.FileCode == "53")
                    {
                        if (!string.IsNullOrEmpty(item.value))
                        {
                            //中文大写转换
                            item.value = GclqdOperate.NumGetStr(Convert.ToDouble(item.value));
                        }
                    }
                }
                else if (item.FileCode == "21" || item.FileCode == "29")
                {
                    // The amount overrides the template only when it converts to a non-zero
                    // decimal, so a zero amount leaves the template default in place. Code 21
                    // receives the raw figure, and code 29 receives it converted to uppercase text
                    // by the check below.
                    if (Helper.ToDecimal(zbjgggInfo.Zgj) != 0)
                    {
                        item.value = zbjgggInfo.Zgj;

                        //中文大写转换
                        if (item.FileCode == "3" || item.FileCode == "29" || item.FileCode == "52" || item.FileCode == "53")
                        {
                            if (!string.IsNullOrEmpty(item.value))
                            {
                                //中文大写转换
                                item.value = GclqdOperate.NumGetStr(Convert.ToDouble(item.value));
                            }
                        }
                    }
                }
                else if (item.FileCode == "26" || item.FileCode == "52")
                {
                    // Follows the same pattern as the previous branch, using Zygczgj: code 26
                    // keeps the raw figure and code 52 gets the uppercase conversion.
                    if (Helper.ToDecimal(zbjgggInfo.Zygczgj) != 0)
                    {
                        item.value = zbjgggInfo.Zygczgj;

                        //中文大写转换
                        if (item.FileCode == "3" || item.FileCode == "29" || item.FileCode == "52" || item.FileCode == "53")
                        {
                            if (!string.IsNullOrEmpty(item.value))
                            {
                                //中文大写转换
                                item.value = GclqdOperate.NumGetStr(Convert.ToDouble(item.value));
                            }
                        }
                    }
                }
                else if (item.FileCode == "36" || item.FileCode == "53")
                {
                    // Follows the same pattern again, using Zlje: code 36 keeps the raw figure and
                    // code 53 gets the uppercase conversion.
                    if (Helper.ToDecimal(zbjgggInfo.Zlje) != 0)
                    {
                        item.value = zbjgggInfo.Zlje;

                        //中文大写转换
                        if (item.FileCode == "3" || item.FileCode == "29" || item.FileCode == "52" || item.FileCode == "53")
                        {
                            if (!string.IsNullOrEmpty(item.value))
                            {
                                //中文大写转换
                                item.value = GclqdOperate.NumGetStr(Convert.ToDouble(item.value));
                            }
                        }
                    }
                }
                else if (item.FileKey == "sqr")//授权人
                {
                    // The sqr field gets a freshly built table that replaces any template table.
                    // It starts with three fixed rows for name, ID number and position, then adds
                    // a group of rows for every staff entry in tbDoc.
                    item.tableInfo = new Table_Info();
                    item.tableInfo.rowdata = new List<Table_Row>();
                    Table_Row row1 = new Table_Row();
                    List<Table_Cell> cell1 = new List<Table_Cell>();

                    // Every fixed row starts with a cell titled ab1, which groups the three rows
                    // together, followed by a label cell identified by colcode.
                    Table_Cell c1_t1 = new Table_Cell { coltite = "ab1", colvalue = "ab1" };
                    cell1.Add(c1_t1);
                    Table_Cell c1_t2 = new Table_Cell { coltite = "授权人姓名", colvalue = "授权人姓名", colcode = "authtor" };
                    cell1.Add(c1_t2);
                    //法定代表人
                    var masn = zbDoc.XPathSelectElement("/document/item[@name=\"zbgcgklist\"]/sqr");
                    // The value cell is added only when the sqr element exists, so a fixed row can
                    // end up with two cells instead of three.
                    if (masn != null)
                    {
                        Table_Cell c1_t3 = new Table_Cell { coltite = "投标人名称", colvalue = masn.Value, colcode = "tbr_man" };
                        cell1.Add(c1_t3);
                    }
                    row1.Cells = cell1;
                    item.tableInfo.rowdata.Add(row1);

                    Table_Row row2 = new Table_Row();
                    List<Table_Cell> cell2 = new List<Table_Cell>();

                    Table_Cell c2_t1 = new Table_Cell { coltite = "ab1", colvalue = "ab1" };
                    cell2.Add(c2_t1);
                    Table_Cell c2_t2 = new Table_Cell { coltite = "身份证号码", colvalue = "身份证号码", colcode = "idcard" };
                    cell2.Add(c2_t2);
                    // The ID number row takes its value from the shengwen element of the
                    // zbgcgklist item.
                    var idcard = zbDoc.XPathSelectElement("/document/item[@name=\"zbgcgklist\"]/shengwen");
                    if (idcard != null)
                    {
                        Table_Cell c2_t3 = new Table_Cell { coltite = "投标人名称", colvalue = idcard.Value, colcode = "tbr_man" };
                        cell2.Add(c2_t3);
                    }
                    row2.Cells = cell2;
                    item.tableInfo.rowdata.Add(row2);

                    Table_Row row3 = new Table_Row();
                    List<Table_Cell> cell3 = new List<Table_Cell>();

                    Table_Cell c3_t1 = new Table_Cell { coltite = "ab1", colvalue = "ab1" };
                    cell3.Add(c3_t1);
                    Table_Cell c3_t2 = new Table_Cell { coltite = "职务", colvalue = "职务", colcode = "zhiwu" };
                    cell3.Add(c3_t2);

                    // The position row reuses that same shengwen element, storing its text in
                    // colbzdesc rather than colvalue, with colcode set to 法定代理人.
                    if (idcard != null)
                    {
                        Table_Cell c3_t3 = new Table_Cell { coltite = "职务", colcode = "法定代理人", colkey = "zhiwu", colbzdesc = idcard.Value };
                        cell3.Add(c3_t3);
                    }
                    row3.Cells = cell3;
                    item.tableInfo.rowdata.Add(row3);

                    //清单列表获取法定代理人
                    var fdlistrow = tbDoc.XPathSelectElement("/document/item[@name=\"liststaff\"]");
                    // Each row element of the liststaff item in tbDoc becomes a group of table
                    // rows. Every row in a group shares the tag authorperson followed by that
                    // staff row's number.
                    if (fdlistrow != null && fdlistrow.Elements("row").Count() > 0)
                    {
                        int i = 1;
                        foreach (var tritem in fdlistrow.Elements("row"))
                        {
                            string manname = null;
                            // The post-increment stores the current number in g and then advances
                            // i. The first staff row is therefore tagged authorperson1 and the
                            // second authorperson2.
                            int g = i++;
                            foreach (var tditem in tritem.Elements("col"))
                            {
                                // Columns are recognised by their key attribute. An authtor column
                                // adds a name row, a manname column adds a legal-representative
                                // row, and columns with any other key are ignored.
                                if (XmlHelper.GetXmlAttributeValue(tditem, "key") == "authtor")
                                {
                                    Table_Row xml_right_2 = new Table_Row();
                                    xml_right_2.Cells = new List<Table_Cell>();
                                    Table_Cell c4_t1 = new Table_Cell { coltite = "authorperson" + g.ToString(), colvalue = "authorperson" + g.ToString() };
                                    xml_right_2.Cells.Add(c4_t1);
                                    Table_Cell c4_t2 = new Table_Cell { coltite = "授权人姓名", colvalue = "授权人姓名", colcode = "authtor" };
                                    xml_right_2.Cells.Add(c4_t2);
                                    Table_Cell c4_t3 = new Table_Cell { coltite = "授权人姓名", colvalue = tditem.Value, colcode = "authtor" };
                                    xml_right_2.Cells.Add(c4_t3);
                                    item.tableInfo.rowdata.Add(xml_right_2);
                                }
                                else if (XmlHelper.GetXmlAttributeValue(tditem, "key") == "manname")
                                {
                                    Table_Row xml_right_2 = new Table_Row();
                                    xml_right_2.Cells = new List<Table_Cell>();
                                    Table_Cell c4_t1 = new Table_Cell { coltite = "authorperson" + g.ToString(), colvalue = "authorperson" + g.ToString() };
                                    xml_right_2.Cells.Add(c4_t1);
                                    Table_Cell c4_t2 = new Table_Cell { coltite = "法定代表人", colvalue = "法定代表人", colcode = "manname" };
                                    xml_right_2.Cells.Add(c4_t2);
                                    Table_Cell c4_t3 = new Table_Cell { coltite = "法定代表人", colvalue = tditem.Value, colcode = "manname" };
                                    xml_right_2.Cells.Add(c4_t3);
                                    item.tableInfo.rowdata.Add(xml_right_2);
                                    // Remembers the legal representative's name so the position
                                    // row written after this staff row's columns can carry it.
                                    manname = tditem.Value;
                                }
                            }

                            // Exactly one position row is appended per staff row, after that row's
                            // columns. For example, a staff row with both an authtor and a manname
                            // column yields three table rows. When the staff row has no manname
                            // column, colbzdesc here is null.
                            Table_Row xml_right_1 = new Table_Row();
                            xml_right_1.Cells = new List<Table_Cell>();
                            Table_Cell t_row_1 = new Table_Cell { coltite = "authorperson" + g.ToString(), colvalue = "authorperson" + g.ToString() };
                            xml_right_1.Cells.Add(t_row_1);
                            Table_Cell t_row_2 = new Table_Cell { coltite = "职务", colvalue = "职务", colcode = "zhiwu" };
                            xml_right_1.Cells.Add(t_row_2);
                            Table_Cell t_row_3 = new Table_Cell
                            {
                                coltite = "职务",
                                colcode = "被授权人",
                                colkey = "zhiwu",
                                colbzdesc = manname
                            };
                            xml_right_1.Cells.Add(t_row_3);
                            item.tableInfo.rowdata.Add(xml_right_1);
                        }
                    }
                }
                //纤细日期
                else if (item.FileKey == "xmlstarttime")
                {
                    var fbxx = zbDoc.XPathSelectElement("/document/item[@name=\"taskinfo\"]/starttime");
                    if (fbxx != null && !string.IsNullOrEmpty(fbxx.Value))
                    {
                        // Keeps only the text before the first T, so a combined date-time value
                        // such as dateTtime reduces to its date part. A value with no T is kept
                        // whole.
                        item.value = fbxx.Value.Split('T')[0];
                    }
                }
                else if (item.FileKey == "tablerows")//单位工程量清单数据
                {
                    //查找清单列表
                    var listrowlsit = tbDoc.XPathSelectElement("/document/item[@name=\"liststaff\"]");
                    // The template table is replaced only when liststaff has at least one row.
                    // Each staff row contributes a single-cell row tagged authorperson1,
                    // authorperson2 and so on, with a fixed colvalue that includes the literal
                    // text {section1}.
                    if (listrowlsit != null && listrowlsit.Elements("row").Count() > 0)
                    {
                        item.tableInfo = new Table_Info();
                        item.tableInfo.rowdata = new List<Table_Row>();
                        int x = 1;
                        foreach (var tritem in listrowlsit.Elements("row"))
                        {
                            Table_Row xml_right_1 = new Table_Row();
                            xml_right_1.Cells = new List<Table_Cell>();
                            Table_Cell t_row = new Table_Cell { coltite = "authorperson" + (x++).ToString(), colvalue = "单位工程（标段）1{section1}" };
                            xml_right_1.Cells.Add(t_row);
                            item.tableInfo.rowdata.Add(xml_right_1);
                        }

                    }
                }
                else
                {
                    //工程量清单
                    if (item.FileKey == "tablerows")
                    {
                        var tablelist = new List<Table_Row>();
                        // Reads the bill-of-quantities file at zbGclqdPath and turns it into table
                        // rows using the version's signing list. The field's table is set only
                        // when at least one row comes back.
                        var tablerows = gclqdModel.GetGCLFileXml(File.ReadAllBytes(zbGclqdPath), signlist);
                        tablelist.AddRange(tablerows);
                        if (tablelist.Count > 0)
                        {
                            Table_Info table1 = new Table_Info { rowdata = tablelist };
                            item.tableInfo = table1;
                        }
                    }

                    // FileType selects where the value comes from. float fields get scalar text,
                    // table fields get rows from the zbgcgklist item, and any other type keeps its
                    // template value unchanged.
                    switch (item.FileType)
                    {
                        case "float":
                            {
                                // For commissionamount, FileCode holds two element names separated
                                // by a comma. The first is read from tbDoc and the second from
                                // zbDoc, and the result is their product divided by 100, treating
                                // the second as a percentage. For example, 200000 and 2 give
                                // 200000 * 2 / 100 = 4000. A missing element converts to 0, so the
                                // result is 0.
                                if (item.FileKey == "commissionamount" && item.FileCode.Contains(","))
                                {
                                    string[] codearr = item.FileCode.Split(',');
                                    var bzjxx_1_text = tbDoc.XPathSelectElement($"/document/item[@name=\"baozhengjin_1\"]/{codearr[0]}")?.Value;
                                    var bzjxx_2_text = zbDoc.XPathSelectElement($"/document/item[@name=\"baozhengjin_1\"]/{codearr[1]}")?.Value;
                                    item.value = Convert.ToDecimal(bzjxx_1_text) * Convert.ToDecimal(bzjxx_2_text) / 100 + "";
                                }
                                else if (item.FileKey == "setcommissionamount" && item.FileCode.Contains(","))
                                {
                                    // For setcommissionamount, both element names are read from
                                    // zbDoc, and their texts are joined with a comma without any
                                    // numeric conversion.
                                    string[] codearr = item.FileCode.Split(',');
                                    var bzjxx_1_text = zbDoc.XPathSelectElement($"/document/item[@name=\"baozhengjin_1\"]/{codearr[0]}")?.Value;
                                    var bzjxx_2_text = zbDoc.XPathSelectElement($"/document/item[@name=\"baozhengjin_1\"]/{codearr[1]}")?.Value;
                                    item.value = bzjxx_1_text + "," + bzjxx_2_text;
                                }
                                else
                                {
                                    // The value is searched for in three places in turn: the
                                    // baozhengjin_1 item in zbDoc, then the same item in tbDoc,
                                    // then every matching element under zbhzb_1 in tbDoc. Once an
                                    // element is found at one place, continue skips the later
                                    // places, even if that element's text is empty.
                                    var wzfbnode = zbDoc.XPathSelectElement($"/document/item[@name=\"baozhengjin_1\"]/{item.FileCode}");
                                    if (wzfbnode != null)
                                    {
                                        var wzfbtet = wzfbnode.Value;
                                        if (!string.IsNullOrEmpty(wzfbtet))
                                        {
                                            // Fields whose key ends in year, month or day keep
                                            // just that part of a parsed date, written without a
                                            // leading zero, so a date in March yields 3 for the
                                            // month. When the text does not parse as a date, the
                                            // template value stays unchanged.
                                            if (item.FileKey == "guaranteeyear" || item.FileKey == "guaranteeyear1")
                                            {
                                                if (DateTime.TryParse(wzfbtet, out var year))
                                                {
                                                    item.value = year.Year + "";
                                                }
                                            }
                                            else if (item.FileKey == "guaranteemonth" || item.FileKey == "guaranteemonth1")
                                            {
                                                if (DateTime.TryParse(wzfbtet, out var month))
                                                {
                                                    item.value = month.Month + "";
                                                }
                                            }
                                            else if (item.FileKey == "guaranteeday" || item.FileKey == "guaranteeday1")
                                            {
                                                if (DateTime.TryParse(wzfbtet, out var date))
                                                {
                                                    item.value = date.Day + "";
                                                }
                                            }
                                            else
                                            {
                                                item.value = wzfbtet;
                                            }
                                        }
                                        // This continue moves straight to the next template field.
                                        // Since nothing follows the switch inside the loop, it has
                                        // the same effect as break.
                                        continue;
                                    }
                                    //在项目节点下获取
                                    var xmgjarr = tbDoc.XPathSelectElement($"/document/item[@name=\"baozhengjin_1\"]/{item.FileCode}");
                                    if (xmgjarr != null)
                                    {
                                        var xmgjtext = xmgjarr.Value;
                                        if (!string.IsNullOrEmpty(xmgjtext))
                                        {
                                            item.value = xmgjtext;
                                        }
                                        continue;
                                    }
                                    //在包组双信封节点下取数据
                                    var baozhuNodeArr = tbDoc.XPathSelectElements($"/document/item[@name=\"zbhzb_1\"]/{item.FileCode}").ToList();
                                    if (baozhuNodeArr == null || baozhuNodeArr.Count <= 0) { continue; }
                                    // XPathSelectElements returns an empty sequence rather than
                                    // null when nothing matches. All matches are joined with
                                    // commas, so elements with texts a, b and c give a,b,c.
                                    var baozuvaluearr = string.Join(",", baozhuNodeArr.Select(m => m.Value));
                                    if (string.IsNullOrEmpty(baozuvaluearr))
                                    {
                                        continue;
                                    }
                                    item.value = baozuvaluearr;
                                }

                            }
                            break;
                        case "table":
                            {
                                // The zbgcgklist item in zbDoc is tried first, and tbDoc is used
                                // only when zbDoc has no element with this FileCode.
                                var kbjl_zbgcgk = zbDoc.XPathSelectElement($"/document/item[@name=\"zbgcgklist\"]/{item.FileCode}");
                                if (kbjl_zbgcgk == null)
                                {
                                    kbjl_zbgcgk = tbDoc.XPathSelectElement($"/document/item[@name=\"zbgcgklist\"]/{item.FileCode}");
                                }
                                // A table with no row children leaves the template's table
                                // untouched. Otherwise each col element becomes a cell, taking its
                                // title from the name attribute, its code from the key attribute
                                // and its value from the element text. The remaining cell fields
                                // are set to empty strings.
                                if (kbjl_zbgcgk != null && kbjl_zbgcgk.Elements("row").Count() > 0)
                                {
                                    item.tableInfo = new Table_Info();
                                    item.tableInfo.rowdata = new List<Table_Row>();
                                    foreach (var row_item in kbjl_zbgcgk.Elements("row"))
                                    {
                                        Table_Row xml_right_1 = new Table_Row();
                                        xml_right_1.Cells = new List<Table_Cell>();
                                        foreach (var cell_item in row_item.Elements("col"))
                                        {
                                            Table_Cell t_row_1 = new Table_Cell
                                            {
                                                coltite = XmlHelper.GetXmlAttributeValue(cell_item, "name"),
                                                colcode = XmlHelper.GetXmlAttributeValue(cell_item, "key"),
                                                colkey = "",
                                                colbzdesc = "",
                                                coltyper = "",
                                                colvalue = cell_item.Value
                                            };
                                            xml_right_1.Cells.Add(t_row_1);
                                        }
                                        item.tableInfo.rowdata.Add(xml_right_1);
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }



            //================================================================合同特殊数据 end
            string outputfilepath = $"{ConfigurationManager.AppSettings["WfHtApiUrl"]}wfapi/HContractService.asmx/TgIdPutXKeyQt";
            // Bjbh and Bdh identify the tender to the service. The PDF and template payloads are
            // attached to this object after the bookmark step.
            GtDzHtInfo gtInfo = new GtDzHtInfo();
            gtInfo.Bjbh = zbjgggInfo.Bjbh;
            gtInfo.Bdh = zbjgggInfo.Bdh;

            //为其PDF添加书签，譬如修改清单书签
            using (Document doc = new Document(htFilePath))
            {
                // outLines is the bookmark list used both to check whether a title already exists
                // and to find the anchor bookmark that new entries are attached to.
                var outLines = GetAllBookmarks(doc);
                bool isAdd = false;
                //修改书签
                //修改合同协议书为统一书签
                if (!outLines.Any(m => m.Title == "授权代理人"))
                {
                    TextFragmentAbsorber tfa = new TextFragmentAbsorber("法定代表人或其授权的代理人：");
                    doc.Pages.Accept(tfa);
                    TextFragmentCollection fragmentCollection = tfa.TextFragments;
                    if (fragmentCollection.Count > 0)
                    {
                        // The last bookmark titled 投标人开户银行： serves as the anchor, and the new
                        // bookmark is added as its child. If there is no such bookmark, nothing is
                        // added.
                        var bookmarks = outLines.LastOrDefault(m => m.Title == "投标人开户银行：");
                        if (bookmarks != null)
                        {
                            var outInfostr = bookmarks.Destination.ToSafeString();
                            if (!string.IsNullOrEmpty(outInfostr))
                            {
                                // The anchor's destination text is split on spaces and must yield
                                // at least four tokens. The first token is read as a page number,
                                // and only a label found on that same page is used.
                                var outInfoArr = outInfostr.Split(' ');
                                if (outInfoArr.Length > 3)
                                {
                                    int page = outInfoArr[0].ToInt();
                                    var x = (double)outInfoArr[2].ToDecimal();
                                    var y = (double)outInfoArr[3].ToDecimal();
                                    var textFragmtn = fragmentCollection.FirstOrDefault(p => p.Page.Number == page);
                                    if (textFragmtn != null)
                                    {
                                        var newBookmarkdate = new OutlineItemCollection(doc.Outlines);
                                        newBookmarkdate.Title = "授权代理人";
                                        // The new bookmark points at the label's left baseline x
                                        // position, one unit below the top of its rectangle. A
                                        // zoom of 0 in a PDF XYZ destination keeps the viewer's
                                        // current zoom.
                                        newBookmarkdate.Destination = new XYZExplicitDestination(textFragmtn.Page, textFragmtn.BaselinePosition.XIndent, textFragmtn.Rectangle.URY - 1, 0);
                                        bookmarks.Add(newBookmarkdate);
                                        isAdd = true;
                                    }
                                }
                            }
                        }
                    }
                }
                // Repeats the same search, anchor and page-matching rules for the 被授权人 signature
                // label.
                if (!outLines.Any(m => m.Title == "被授权人"))
                {
                    TextFragmentAbsorber tfa = new TextFragmentAbsorber("被授权人（签字或盖章）：");
                    doc.Pages.Accept(tfa);
                    TextFragmentCollection fragmentCollection = tfa.TextFragments;
                    if (fragmentCollection.Count > 0)
                    {
                        var bookmarks = outLines.LastOrDefault(m => m.Title == "投标人开户银行：");
                        if (bookmarks != null)
                        {
                            var outInfostr = bookmarks.Destination.ToSafeString();
                            if (!string.IsNullOrEmpty(outInfostr))
                            {
                                var outInfoArr = outInfostr.Split(' ');
                                if (outInfoArr.Length > 3)
                                {
                                    int page = outInfoArr[0].ToInt();
                                    var x = (double)outInfoArr[2].ToDecimal();
                                    var y = (double)outInfoArr[3].ToDecimal();
                                    var textFragmtn = fragmentCollection.FirstOrDefault(p => p.Page.Number == page);
                                    if (textFragmtn != null)
                                    {
                                        var newBookmarkdate = new OutlineItemCollection(doc.Outlines);
                                        newBookmarkdate.Title = "被授权人";
                                        newBookmarkdate.Destination = new XYZExplicitDestination(textFragmtn.Page, textFragmtn.BaselinePosition.XIndent, textFragmtn.Rectangle.URY - 1, 0);
                                        bookmarks.Add(newBookmarkdate);
                                        isAdd = true;
                                    }
                                }
                            }
                        }
                    }
                }
                if (isAdd)
                {
                    // The file is saved only when at least one bookmark was added, and it
                    // overwrites the source contract in place.
                    doc.Save(htFilePath, SaveFormat.Pdf);
                }
            }

            // Both payloads are Base64 text: the possibly updated PDF bytes, and the JSON of the
            // filled template. The whole object is then serialized by ProtoBufHelper and wrapped
            // in a JSON body under the GtInfoStr property.
            gtInfo.SourcePdf = Convert.ToBase64String(File.ReadAllBytes(htFilePath));
            gtInfo.zbxx = FormatHelper.ToBase64(JsonHelper.Serialize(zbxtdata));
            string inputjson = ProtoBufHelper.SerializeToString(gtInfo, true);


            string body = JsonHelper.Serialize(new { GtInfoStr = inputjson });
            var returnmsg = HttpHelper.GetJsonWithPostData(outputfilepath, body);

            if (!returnmsg.Success)
            {
                // A failed reply aborts the call with the service's message, and no local output
                // file is written.
                throw new Exception($"扫描提取合同数据出错:{returnmsg.Msg}");
            }
            // The reply's Data is expected to be Base64 PDF content. Convert.FromBase64String
            // throws FormatException for any other text.
            byte[] filebyte = Convert.FromBase64String(returnmsg.Data.ToString());

            //返回数据
            string return_file_path = AppDomain.CurrentDomain.BaseDirectory + "ClcFile\\GtDzHt\\" + zbjgggInfo.Bjbh + zbjgggInfo.Bdh + "\\dzht1.pdf";
            if (!Directory.Exists(Path.GetDirectoryName(return_file_path)))
            {
                // CreateDirectory also creates any missing parent folders under the application
                // base directory.
                Directory.CreateDirectory(Path.GetDirectoryName(return_file_path));
            }
            File.WriteAllBytes(return_file_path, filebyte);
            return return_file_path;
        }


        #endregion
    }
}
