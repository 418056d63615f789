/*
 * Fills an existing XML document at destPath with a bidder's project data, then saves it back over
 * the same path. GenerateFileBid loads the document and stamps the root with the entry assembly's
 * company name, three hardware strings and the export time. It then writes single-value fields to
 * nodes found by XPath through validInfoList. Next it rebuilds table nodes from ProjectTableList,
 * using the TABLES/TABLE config in xElementConfig together with validTableList. Last, it rebuilds
 * the Root/Documents/UL055_053 and Root/Documents/Attachments sections when they exist. Any
 * exception is caught, its message is returned through errorMsg and logged, and the call returns
 * false.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using System.Xml;

namespace FileVerification.DataService.Areas.Sl
{
    /// <summary>
    /// 标段文件生成服务
    /// </summary>
    public partial class DataGenerateService_Glyh : IDataGenerateService
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GenerateFileBid(out string errorMsg, FileVerification.Model.BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // result becomes true only after Save returns, so a failure at any earlier step never
            // reports success.
            var result = false;
            errorMsg = "";
            // The whole generation is inside one try, so a bad XPath, an unparsable date or an IO
            // error all end in the same catch instead of propagating.
            try
            {
                XmlDocument xDoc = new XmlDocument();
                // The document is edited in memory and is written back only at the end, so the
                // file on disk is not touched if an exception occurs before Save.
                xDoc.Load(destPath);

                XmlElement root = xDoc.DocumentElement;
                if (xElementConfig.Attribute("SECTION_NAME") != null)
                {
                    string bidName = xElementConfig.Attribute("SECTION_NAME").Value;
                }

                //生成时均生成CA信息
                string Company = "";
                // GetEntryAssembly can return null, for example when called from an unmanaged
                // host; Company then stays an empty string, and the attribute is still written.
                Assembly assembly = Assembly.GetEntryAssembly();
                if (assembly != null)
                {
                    // inherit is false and only the first AssemblyCompanyAttribute found is used.
                    object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                    if (attributes != null && attributes.Length > 0)
                    {
                        Company = ((AssemblyCompanyAttribute)attributes[0]).Company;
                    }
                }
                // SetAttribute replaces any attribute of the same name already in the document, so
                // regenerating refreshes these values instead of adding duplicates.
                root.SetAttribute("Company", Company);
                // Each hardware value goes through XmlHelper.FormartXmlSpecString before it is set
                // as an attribute value.
                root.SetAttribute("CPU", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                root.SetAttribute("NetworkCard", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                root.SetAttribute("Disk", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                // Uses the local clock at minute precision in yyyy-MM-dd HH:mm form, so two
                // exports within the same minute carry the same stamp.
                root.SetAttribute("ExportDateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
                // For a bidder that is not a consortium, the "发起人" entry is forced to "0" before
                // the field loop runs, so the loop writes it like any other field. An existing
                // entry is updated in place; otherwise a new one is appended.
                if (!currentProjectInfo.IsAcceptConsortium)
                {
                    //发起人
                    var startInfo = new ProjectNumberInfo { Name = "发起人" };

                    // The new entry takes its Id from the validation entry whose Code is "0205";
                    // that Id is what links it to an XmlNodePath in the loop below.
                    var valid = validInfoList.FirstOrDefault(info => info.Code == "0205");
                    // Only the first entry with this name is updated when several share it.
                    var baseInfo = currentProjectInfo.ProjectInfoList.Where(info => info.Name == "发起人").FirstOrDefault();
                    //判断是否投标人为非联合体 并且 信息基础表格内 中发起人的信息是否为空
                    if (baseInfo == null)
                    {
                        startInfo.Id = valid.Id;
                        startInfo.Value = "0";
                        currentProjectInfo.ProjectInfoList.Add(startInfo);
                    }
                    else
                    {
                        baseInfo.Value = "0";
                    }
                }
                //xml属性赋值
                foreach (ProjectNumberInfo infoItem in currentProjectInfo.ProjectInfoList)
                {
                    var valid1 = validInfoList.FirstOrDefault((info) => info.Id == infoItem.Id);
                    if (valid1 == null)
                        continue;
                    if (valid1.IsEvaluate == "true")
                    {
                        continue;
                    }
                    var xmlNodePath = valid1.XmlNodePath;
                    if (!string.IsNullOrEmpty(xmlNodePath))
                    {
                        XmlNode node = xDoc.SelectSingleNode(xmlNodePath);
                        if (node != null)
                        {
                            //联合体模式下投标人字段下的数据应该留空
                            if (!string.IsNullOrEmpty(valid1.LinkID) && infoItem.IsHide)
                            {
                                if (valid1.Type != "radio" || valid1.XmlSaveType == "sub")
                                    continue;
                            }
                            // A null or empty value goes straight to WriteNodeValue and skips the
                            // date conversion below.
                            if (string.IsNullOrEmpty(infoItem.Value))
                            {
                                XmlHelper.WriteNodeValue(node, infoItem.Value);
                            }
                            else
                            {
                                string writeValue = "";
                                // Any type containing "date" is parsed with Convert.ToDateTime.
                                // Exactly "date" keeps only the day part; every other such type,
                                // such as "datetime", keeps hours and minutes. Text that cannot be
                                // parsed throws, which ends the whole generation through the
                                // catch.
                                if (valid1.Type.Contains("date"))
                                {
                                    if (valid1.Type == "date")
                                    {
                                        writeValue = Convert.ToDateTime(infoItem.Value).ToString("yyyy-MM-dd");
                                    }
                                    else
                                    {
                                        writeValue = Convert.ToDateTime(infoItem.Value).ToString("yyyy-MM-dd HH:mm");
                                    }
                                }
                                else
                                {
                                    writeValue = infoItem.Value;
                                }
                                XmlHelper.WriteNodeValue(node, writeValue);
                            }
                        }
                    }
                }
                //判断 detail是否存在相应的值  
                int serialNum = 0;
                string previousColumnId = "";
                string currentColumnId = "";
                // Holds the table container paths already cleared in this call. Several
                // ProjectTables that map to the same path therefore append to one another instead
                // of wiping earlier rows.
                List<string> createNodeLists = new List<string>();
                //添加项目分组顺序号
                int jgNum = 1;
                string tempTableCode = "";
                // Tables are processed in list order, and that order decides both row order under
                // shared containers and whether group numbering continues.
                foreach (ProjectTable tableItem in currentProjectInfo.ProjectTableList)
                {
                    // A table with no matching TABLE config, or with an empty XmlNodePath,
                    // produces nothing.
                    var xElementTable = xElementConfig.Elements("TABLES").Elements("TABLE").FirstOrDefault((element) => element.Attribute("TableCode").Value == tableItem.Code);
                    if (xElementTable != null)
                    {
                        if (xElementTable.Attribute("XmlNodePath") != null && !string.IsNullOrEmpty(xElementTable.Attribute("XmlNodePath").Value))
                        {
                            var tableXmlNodePath = xElementTable.Attribute("XmlNodePath").Value;
                            XmlNode tableXmlNode = xDoc.SelectSingleNode(tableXmlNodePath);
                            if (tableXmlNode == null)
                            {
                                // If the container path is missing from the document,
                                // XmlHelper.MakeXPath is asked to build it.
                                tableXmlNode = XmlHelper.MakeXPath(xDoc, null, tableXmlNodePath);
                            }
                            // The container is emptied only the first time its path is seen, which
                            // removes rows left over from an earlier generation without losing
                            // rows added earlier in this call.
                            if (!createNodeLists.Contains(tableXmlNodePath))
                            {
                                tableXmlNode.InnerXml = "";
                                createNodeLists.Add(tableXmlNodePath);
                            }
                            //部分属性的数据采用or操作，共享相同的分组顺序号，生成xml时注意
                            if (tableItem.IsOr == false || tempTableCode != tableItem.Code)
                            {
                                jgNum = 1;
                            }
                            tempTableCode = tableItem.Code;
                            //表格与xml节点的写入
                            if (tableItem.TabRows != null)
                            {
                                // Each row becomes one element named by the table's XmlRowName,
                                // carrying JGSerialNumber and the JGCode that
                                // CheckAndGenerateUtil.GetJGCode derives from jgNum.
                                foreach (ProjectSpecializedRowInfo specatrowitem in tableItem.TabRows)
                                {
                                    // The table definition is looked up again for every row, and
                                    // the first entry with this code is used.
                                    var TValid = validTableList.FirstOrDefault(x => x.Code == tableItem.Code);

                                    XmlNode rownode = xDoc.CreateElement(TValid.XmlRowName);

                                    XmlHelper.WriteAttribute(xDoc, jgNum.ToString(), rownode, "JGSerialNumber");

                                    string jgCode = CheckAndGenerateUtil.GetJGCode(jgNum);
                                    XmlHelper.WriteAttribute(xDoc, jgCode, rownode, "JGCode");

                                    if (specatrowitem.TabRows != null)
                                    {
                                        //序号最终在此重排
                                        int columnIndex = 1;
                                        foreach (var columnitem in specatrowitem.TabRows)
                                        {
                                            // A column is skipped when its definition is missing
                                            // or hidden, or has no XmlNodePath. Here XmlNodePath
                                            // is used as the element name, not as an XPath.
                                            var columnTypes = validInfoList.FirstOrDefault((info) => info.Id == columnitem.Key);
                                            if (columnTypes == null || columnTypes.IsHide)
                                                continue;
                                            var xmlPath = columnTypes.XmlNodePath;
                                            if (string.IsNullOrEmpty(xmlPath))
                                                continue;

                                            XmlNode columnNode = xDoc.CreateElement(xmlPath);

                                            // A radio column is written as "1" only when its value
                                            // is "true" in any letter case; null, empty or any
                                            // other text gives "0".
                                            if (columnTypes.TypeInword == "radio")
                                            {
                                                bool writeval = columnitem.Value != null && !string.IsNullOrEmpty(columnitem.Value.Value) && columnitem.Value.Value.ToLower() == "true";
                                                XmlHelper.WriteNodeValue(columnNode, writeval ? "1" : "0");
                                            }
                                            else if (tableItem.IsOr && columnTypes.Identity == "true")
                                            {
                                                XmlHelper.WriteNodeValue(columnNode, jgNum.ToString());
                                            }
                                            else
                                            {
                                                // Unlike the field loop, dates here use TryParse.
                                                // "date" gives yyyy-MM-dd; "datetime" uses
                                                // OutputFormat, or yyyy-MM-dd HH:mm:ss when
                                                // OutputFormat is empty; "datewithtime" gives
                                                // yyyy-MM-dd HH:mm. Unparsable text falls through
                                                // and is written as entered.
                                                if (columnitem.Value != null && !string.IsNullOrEmpty(columnitem.Value.Value))
                                                {
                                                    DateTime dt;
                                                    if (columnTypes.Type == "date" && DateTime.TryParse(columnitem.Value.Value, out dt))
                                                    {
                                                        XmlHelper.WriteNodeValue(columnNode, dt.ToString("yyyy-MM-dd"));
                                                    }
                                                    else if (columnTypes.Type == "datetime" && DateTime.TryParse(columnitem.Value.Value, out dt))
                                                    {
                                                        if (!string.IsNullOrEmpty(columnTypes.OutputFormat))
                                                        {
                                                            XmlHelper.WriteNodeValue(columnNode, dt.ToString(columnTypes.OutputFormat));
                                                        }
                                                        else
                                                        {
                                                            XmlHelper.WriteNodeValue(columnNode, dt.ToString("yyyy-MM-dd HH:mm:ss"));
                                                        }
                                                    }
                                                    else if (columnTypes.Type == "datewithtime" && DateTime.TryParse(columnitem.Value.Value, out dt))
                                                    {
                                                        XmlHelper.WriteNodeValue(columnNode, dt.ToString("yyyy-MM-dd HH:mm"));
                                                    }
                                                    else
                                                    {
                                                        XmlHelper.WriteNodeValue(columnNode, columnitem.Value.Value);
                                                    }
                                                }
                                                else if (columnTypes.Type == "uploadify" || (columnTypes.InputValid ?? "").Contains("uploadify"))
                                                {
                                                    //附件时 附件代码采用空值[规范要求]
                                                    if (columnTypes.OutputFormat == "blank")
                                                    {
                                                        XmlHelper.WriteNodeValue(columnNode, "-");
                                                    }
                                                }
                                            }
                                            // SerialNumber and Code both come from the filtered
                                            // columnIndex; Code is built by
                                            // CheckAndGenerateUtil.GetColumnCode from the table
                                            // code and that index.
                                            XmlHelper.WriteAttribute(xDoc, columnIndex.ToString(), columnNode, "SerialNumber");

                                            string columCode = CheckAndGenerateUtil.GetColumnCode(TValid.Code, columnIndex);

                                            XmlHelper.WriteAttribute(xDoc, columCode, columnNode, "Code");
                                            //写入属性域表格信息特性   
                                            XmlHelper.WriteAttribute(xDoc, columnitem.Value.Name, columnNode, TValid.AttributeNameInXml);

                                            rownode.AppendChild(columnNode);
                                            columnIndex++;
                                        }
                                        //新特性顺序号
                                        if (TValid.IsOr == "true")
                                        {
                                            if (previousColumnId != TValid.PId)
                                            {
                                                serialNum = 0;
                                            }
                                            previousColumnId = TValid.PId;
                                            if (currentColumnId != TValid.Id)
                                            {
                                                serialNum++;
                                            }
                                            currentColumnId = TValid.Id;
                                            XmlNode serialnumber = xDoc.CreateElement("Column");
                                            XmlHelper.WriteNodeValue(serialnumber, serialNum.ToString());
                                            XmlHelper.WriteAttribute(xDoc, columnIndex.ToString(), serialnumber, "SerialNumber");

                                            string columCode = CheckAndGenerateUtil.GetColumnCode(TValid.Code, columnIndex);

                                            XmlHelper.WriteAttribute(xDoc, columCode, serialnumber, "Code");
                                            XmlHelper.WriteAttribute(xDoc, "SN", serialnumber, TValid.AttributeNameInXml);
                                            rownode.AppendChild(serialnumber);
                                        }

                                    }
                                    // The row is appended even when it has no columns, and jgNum
                                    // advances once per row.
                                    tableXmlNode.AppendChild(rownode);
                                    jgNum++;
                                }
                            }
                        }
                    }
                }
                // This section is rebuilt only when the node exists, and it is cleared first so
                // repeated runs do not pile up rows.
                XmlNode contents = xDoc.SelectSingleNode("Root/Documents/UL055_053");
                if (contents != null)
                {
                    contents.InnerXml = string.Empty;
                    //处理 ProjectInfo
                    {
                        // Builds a single januar55 row, group 1, with one Column per named project
                        // field. Each Column holds the value of the first ProjectInfoList entry
                        // with that name, or null when none matches, plus a fixed Code and the
                        // field name.
                        int ProjectNumberInfoNum = 1;
                        {
                            XmlNode rownode = xDoc.CreateElement("januar55");
                            XmlHelper.WriteAttribute(xDoc, ProjectNumberInfoNum.ToString(), rownode, "JGSerialNumber");
                            String JGCode = CheckAndGenerateUtil.GetJGCode(ProjectNumberInfoNum);
                            XmlHelper.WriteAttribute(xDoc, JGCode, rownode, "JGCode");
                            XmlNode columnNode = xDoc.CreateElement("Column"); XmlHelper.WriteNodeValue(columnNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == "项目经理姓名").Select(x => x.Value).FirstOrDefault());
                            // Reassigns the counter to 1 for the first column; each later column
                            // increments it first, so the 17 fixed columns get SerialNumber 1 to
                            // 17.
                            ProjectNumberInfoNum = 1; XmlHelper.WriteAttribute(xDoc, ProjectNumberInfoNum.ToString(), columnNode, "SerialNumber");
                            XmlHelper.WriteAttribute(xDoc, "kvv005", columnNode, "Code");
                            XmlHelper.WriteAttribute(xDoc, "项目经理姓名", columnNode, "Name");
                            rownode.AppendChild(columnNode);
                            columnNode = xDoc.CreateElement("Column"); XmlHelper.WriteNodeValue(columnNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == "项目经理是否本单位直接聘用").Select(x => x.Value).FirstOrDefault());
                            ProjectNumberInfoNum++; XmlHelper.WriteAttribute(xDoc, ProjectNumberInfoNum.ToString(), columnNode, "SerialNumber");
                            XmlHelper.WriteAttribute(xDoc, "kvv011", columnNode, "Code");
                            XmlHelper.WriteAttribute(xDoc, "项目经理是否本单位直接聘用", columnNode, "Name");
                            rownode.AppendChild(columnNode);
                            columnNode = xDoc.CreateElement("Column"); XmlHelper.WriteNodeValue(columnNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == "项目经理联系方式").Select(x => x.Value).FirstOrDefault());
                            ProjectNumberInfoNum++; XmlHelper.WriteAttribute(xDoc, ProjectNumberInfoNum.ToString(), columnNode, "SerialNumber");
                            XmlHelper.WriteAttribute(xDoc, "kvv012", columnNode, "Code");
                            XmlHelper.WriteAttribute(xDoc, "项目经理联系方式", columnNode, "Name");
                            rownode.AppendChild(columnNode);
                            columnNode = xDoc.CreateElement("Column"); XmlHelper.WriteNodeValue(columnNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == "项目经理民族").Select(x => x.Value).FirstOrDefault());
                            ProjectNumberInfoNum++; XmlHelper.WriteAttribute(xDoc, ProjectNumberInfoNum.ToString(), columnNode, "SerialNumber");
                            XmlHelper.WriteAttribute(xDoc, "kvv013", columnNode, "Code");
                            XmlHelper.WriteAttribute(xDoc, "项目经理民族", columnNode, "Name");
                            rownode.AppendChild(columnNode);
                            columnNode = xDoc.CreateElement("Column"); XmlHelper.WriteNodeValue(columnNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == "项目经理电子邮箱").Select(x => x.Value).FirstOrDefault());
                            ProjectNumberInfoNum++; XmlHelper.WriteAttribute(xDoc, ProjectNumberInfoNum.ToString(), columnNode, "SerialNumber");
                            XmlHelper.WriteAttribute(xDoc, "kvv014", columnNode, "Code");
                            XmlHelper.WriteAttribute(xDoc, "项目经理电子邮箱", columnNode, "Name");
                            rownode.AppendChild(columnNode);
                            columnNode = xDoc.CreateElement("Column"); XmlHelper.WriteNodeValue(columnNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == "项目经理个人简介").Select(x => x.Value).FirstOrDefault());
                            ProjectNumberInfoNum++; XmlHelper.WriteAttribute(xDoc, ProjectNumberInfoNum.ToString(), columnNode, "SerialNumber");
                            XmlHelper.WriteAttribute(xDoc, "kvv016", columnNode, "Code");
                            XmlHelper.WriteAttribute(xDoc, "项目经理个人简介", columnNode, "Name");
                            rownode.AppendChild(columnNode);
                            columnNode = xDoc.CreateElement("Column"); XmlHelper.WriteNodeValue(columnNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == "项目经理拟在本合同任职岗位").Select(x => x.Value).FirstOrDefault());
                            ProjectNumberInfoNum++; XmlHelper.WriteAttribute(xDoc, ProjectNumberInfoNum.ToString(), columnNode, "SerialNumber");
                            XmlHelper.WriteAttribute(xDoc, "kvv017", columnNode, "Code");
                            XmlHelper.WriteAttribute(xDoc, "项目经理拟在本合同任职岗位", columnNode, "Name");
                            rownode.AppendChild(columnNode);
                            columnNode = xDoc.CreateElement("Column"); XmlHelper.WriteNodeValue(columnNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == "项目经理防爆证").Select(x => x.Value).FirstOrDefault());
                            ProjectNumberInfoNum++; XmlHelper.WriteAttribute(xDoc, ProjectNumberInfoNum.ToString(), columnNode, "SerialNumber");
                            XmlHelper.WriteAttribute(xDoc, "kvv018", columnNode, "Code");
                            XmlHelper.WriteAttribute(xDoc, "项目经理防爆证", columnNode, "Name");
                            rownode.AppendChild(columnNode);
                            columnNode = xDoc.CreateElement("Column"); XmlHelper.WriteNodeValue(columnNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == "项目经理防爆证有效期").Select(x => x.Value).FirstOrDefault());
                            ProjectNumberInfoNum++; XmlHelper.WriteAttribute(xDoc, ProjectNumberInfoNum.ToString(), columnNode, "SerialNumber");
                            XmlHelper.WriteAttribute(xDoc, "kvv019", columnNode, "Code");
                            XmlHelper.WriteAttribute(xDoc, "项目经理防爆证有效期", columnNode, "Name");
                            rownode.AppendChild(columnNode);
                            columnNode = xDoc.CreateElement("Column"); XmlHelper.WriteNodeValue(columnNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == "建造师证书编号").Select(x => x.Value).FirstOrDefault());
                            ProjectNumberInfoNum++; XmlHelper.WriteAttribute(xDoc, ProjectNumberInfoNum.ToString(), columnNode, "SerialNumber");
                            XmlHelper.WriteAttribute(xDoc, "kvv020", columnNode, "Code");
                            XmlHelper.WriteAttribute(xDoc, "建造师证书编号", columnNode, "Name");
                            rownode.AppendChild(columnNode);
                            columnNode = xDoc.CreateElement("Column"); XmlHelper.WriteNodeValue(columnNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == "建造师证书有效期").Select(x => x.Value).FirstOrDefault());
                            ProjectNumberInfoNum++; XmlHelper.WriteAttribute(xDoc, ProjectNumberInfoNum.ToString(), columnNode, "SerialNumber");
                            XmlHelper.WriteAttribute(xDoc, "kvv021", columnNode, "Code");
                            XmlHelper.WriteAttribute(xDoc, "建造师证书有效期", columnNode, "Name");
                            rownode.AppendChild(columnNode);
                            columnNode = xDoc.CreateElement("Column"); XmlHelper.WriteNodeValue(columnNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == "二级建造师证书编号").Select(x => x.Value).FirstOrDefault());
                            ProjectNumberInfoNum++; XmlHelper.WriteAttribute(xDoc, ProjectNumberInfoNum.ToString(), columnNode, "SerialNumber");
                            XmlHelper.WriteAttribute(xDoc, "kvv022", columnNode, "Code");
                            XmlHelper.WriteAttribute(xDoc, "二级建造师证书编号", columnNode, "Name");
                            rownode.AppendChild(columnNode);
                            columnNode = xDoc.CreateElement("Column"); XmlHelper.WriteNodeValue(columnNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == "二级建造师证书有效期").Select(x => x.Value).FirstOrDefault());
                            ProjectNumberInfoNum++; XmlHelper.WriteAttribute(xDoc, ProjectNumberInfoNum.ToString(), columnNode, "SerialNumber");
                            XmlHelper.WriteAttribute(xDoc, "kvv023", columnNode, "Code");
                            XmlHelper.WriteAttribute(xDoc, "二级建造师证书有效期", columnNode, "Name");
                            rownode.AppendChild(columnNode);
                            columnNode = xDoc.CreateElement("Column"); XmlHelper.WriteNodeValue(columnNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == "项目总监证书编号").Select(x => x.Value).FirstOrDefault());
                            ProjectNumberInfoNum++; XmlHelper.WriteAttribute(xDoc, ProjectNumberInfoNum.ToString(), columnNode, "SerialNumber");
                            XmlHelper.WriteAttribute(xDoc, "kvv024", columnNode, "Code");
                            XmlHelper.WriteAttribute(xDoc, "项目总监证书编号", columnNode, "Name");
                            rownode.AppendChild(columnNode);
                            columnNode = xDoc.CreateElement("Column"); XmlHelper.WriteNodeValue(columnNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == "报价工程师证书编号").Select(x => x.Value).FirstOrDefault());
                            ProjectNumberInfoNum++; XmlHelper.WriteAttribute(xDoc, ProjectNumberInfoNum.ToString(), columnNode, "SerialNumber");
                            XmlHelper.WriteAttribute(xDoc, "kvv025", columnNode, "Code");
                            XmlHelper.WriteAttribute(xDoc, "报价工程师证书编号", columnNode, "Name");
                            rownode.AppendChild(columnNode);
                            columnNode = xDoc.CreateElement("Column"); XmlHelper.WriteNodeValue(columnNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == "合成岗位证书编号").Select(x => x.Value).FirstOrDefault());
                            ProjectNumberInfoNum++; XmlHelper.WriteAttribute(xDoc, ProjectNumberInfoNum.ToString(), columnNode, "SerialNumber");
                            XmlHelper.WriteAttribute(xDoc, "kvv026", columnNode, "Code");
                            XmlHelper.WriteAttribute(xDoc, "合成岗位证书编号", columnNode, "Name");
                            rownode.AppendChild(columnNode);
                            columnNode = xDoc.CreateElement("Column"); XmlHelper.WriteNodeValue(columnNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == "项目经理其他证书编号").Select(x => x.Value).FirstOrDefault());
                            ProjectNumberInfoNum++; XmlHelper.WriteAttribute(xDoc, ProjectNumberInfoNum.ToString(), columnNode, "SerialNumber");
                            XmlHelper.WriteAttribute(xDoc, "kvv027", columnNode, "Code");
                            XmlHelper.WriteAttribute(xDoc, "项目经理其他证书编号", columnNode, "Name");
                            rownode.AppendChild(columnNode);
                            // The three title columns are added only when an entry named exactly
                            // "项目经理" exists, taking SerialNumber 18 to 20. Their own values are
                            // still looked up under their own names.
                            if (currentProjectInfo.ProjectInfoList.Any(x => x.Name == "项目经理"))
                            {
                                columnNode = xDoc.CreateElement("Column"); XmlHelper.WriteNodeValue(columnNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == "项目经理职称").Select(x => x.Value).FirstOrDefault());
                                ProjectNumberInfoNum++; XmlHelper.WriteAttribute(xDoc, ProjectNumberInfoNum.ToString(), columnNode, "SerialNumber");
                                XmlHelper.WriteAttribute(xDoc, "kvv028", columnNode, "Code");
                                XmlHelper.WriteAttribute(xDoc, "项目经理职称", columnNode, "Name");
                                rownode.AppendChild(columnNode);
                                columnNode = xDoc.CreateElement("Column"); XmlHelper.WriteNodeValue(columnNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == "项目经理职称证书编号").Select(x => x.Value).FirstOrDefault());
                                ProjectNumberInfoNum++; XmlHelper.WriteAttribute(xDoc, ProjectNumberInfoNum.ToString(), columnNode, "SerialNumber");
                                XmlHelper.WriteAttribute(xDoc, "kvv029", columnNode, "Code");
                                XmlHelper.WriteAttribute(xDoc, "项目经理职称证书编号", columnNode, "Name");
                                rownode.AppendChild(columnNode);
                                columnNode = xDoc.CreateElement("Column"); XmlHelper.WriteNodeValue(columnNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == "项目经理职称证书有效期").Select(x => x.Value).FirstOrDefault());
                                ProjectNumberInfoNum++; XmlHelper.WriteAttribute(xDoc, ProjectNumberInfoNum.ToString(), columnNode, "SerialNumber");
                                XmlHelper.WriteAttribute(xDoc, "kvv033", columnNode, "Code");
                                XmlHelper.WriteAttribute(xDoc, "项目经理职称证书有效期", columnNode, "Name");
                                rownode.AppendChild(columnNode);
                            }

                            // The finished row is attached only after every column is in place.
                            contents.AppendChild(rownode);
                        }
                    }
                }
                //处理 Attachment
                XmlNode attachments = xDoc.SelectSingleNode("Root/Documents/Attachments");
                if (attachments != null)
                {
                    attachments.InnerXml = string.Empty;
                    // A null or empty attachment list leaves the section empty but present.
                    if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                    {
                        int attachmentFileNum = 1;
                        // Attachments whose FileType string equals EFualificationType.None are
                        // left out, so numbering counts only the kept ones.
                        foreach (var attachmentFIleInfo in currentProjectInfo.AttachmentFileInfoList.Where(x => x.FileType.ToString() != EFualificationType.None))
                        {
                            XmlNode rownode = xDoc.CreateElement("januar55");
                            XmlHelper.WriteAttribute(xDoc, attachmentFileNum.ToString(), rownode, "JGSerialNumber");
                            // JGCode is the counter padded to three digits: 7 gives "007" and 12
                            // gives "012"; a value above 999 keeps all its digits.
                            XmlHelper.WriteAttribute(xDoc, attachmentFileNum.ToString().PadLeft(3, '0'), rownode, "JGCode");
                            XmlNode columnNode = xDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xDoc, "ЕљОнDTMГѕВы2007_FileItemNode", columnNode, "SerialNumber");
                            XmlHelper.WriteAttribute(xDoc, "kvv030", columnNode, "Code");
                            XmlHelper.WriteAttribute(xDoc, "ЕджУРраЭ", columnNode, "Name");
                            // The first column holds the row's number; the counter advances right
                            // after it, so the row attributes and this value share the same
                            // number.
                            XmlHelper.WriteNodeValue(columnNode, attachmentFileNum.ToString());
                            rownode.AppendChild(columnNode);
                            attachmentFileNum++;
                            columnNode = xDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xDoc, "ЕљОнDTMГѕВы2007_FileItemNode", columnNode, "SerialNumber");
                            XmlHelper.WriteAttribute(xDoc, "kvv031", columnNode, "Code");
                            XmlHelper.WriteAttribute(xDoc, "EAданЮФМўУя", columnNode, "Name");
                            // The second column carries the attachment's file name as stored in
                            // the list.
                            XmlHelper.WriteNodeValue(columnNode, attachmentFIleInfo.FileName);
                            rownode.AppendChild(columnNode);
                            columnNode = xDoc.CreateElement("Column");
                            XmlHelper.WriteAttribute(xDoc, "ЕљОнDTMГѕВы2007_FileItemNode", columnNode, "SerialNumber");
                            XmlHelper.WriteAttribute(xDoc, "kvv032", columnNode, "Code");
                            XmlHelper.WriteAttribute(xDoc, "ЕЕРXМўЪБМф", columnNode, "Name");
                            // The third column gets the fixed literal shown, the same for every
                            // attachment row.
                            XmlHelper.WriteNodeValue(columnNode, "2011-07-27 17:51:27");
                            rownode.AppendChild(columnNode);
                            attachments.AppendChild(rownode);
                        }
                    }
                }
                //保存文件信息
                xDoc.Save(destPath);
                result = true;
            }
            catch (Exception ex)
            {
                // The caller gets only the exception message, while the log line gets the full
                // exception text.
                errorMsg = ex.Message;
                LogHelper.WriteLog("三号文件生成失败" + ex);
                return false;
            }
            // Reached only after Save, with result already true.
            return result;
        }
    }
}
