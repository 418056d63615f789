/*
 * Fills an existing bid XML file at destPath with the data held in currentProjectInfo and saves it
 * back to the same path. The document is loaded once, and each region edits it in turn: root
 * attributes, the consortium default, base-info values placed by XPath, configured tables, the
 * enterprise performance row, the person name copied into two sections, the commitment pairs, the
 * attachment list, and an optional emptying of ProjectManager. The consortium step changes
 * ProjectInfoList, so it has to run before the base-info loop that writes that list. Any exception
 * returns false with its message, and the file on disk is left as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Reflection;
using System.IO;
using FileVerification.Model;
using FileVerification.Common;
using FileVerification.IDataService;


namespace FileVerification.DataService.Areas.Ralvadex
{
    public partial class DataGenerateService_Ralvadex : IDataGenerateService
    {
        #region 福建省标
        /// <summary>
        /// Returns true only after the edited document has been saved to destPath. On any exception
        /// it sets errorMsg to the exception message, logs the full exception text and returns
        /// false. The file at destPath must already exist and be well-formed XML. The nodes that
        /// the configuration paths point to must already be in it, because most steps fill or clear
        /// existing nodes rather than build the structure. bunchInfo, SelectList and
        /// templateXmlPath are not read in this body.
        /// </summary>
        public bool GenerateFileBid(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<Model.TableValidate> validTableList = null, Model.BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // Becomes true only after doc.Save succeeds, so an early return or an exception leaves
            // it false.
            bool flag = false;
            errorMsg = "";
            try
            {
                #region 将界面输入数据持久化到XML文件
                // Every change below is made to this in-memory copy. Nothing reaches disk until
                // the Save call near the end, so a failure part-way through leaves the original
                // file intact.
                XmlDocument doc = new XmlDocument();
                doc.Load(destPath);
                XmlElement rootNode = doc.DocumentElement;
                if (xElementConfig.Attribute("Name") != null)
                {
                    string BiddingOrderCode = xElementConfig.Attribute("Name").Value;
                }
                #region 写入机构标识、创建单位、机器码等信息
                string dindNameValue = "";
                // GetEntryAssembly can return null, for example when the code is hosted from
                // unmanaged code. In that case, or when the entry assembly has no company
                // attribute, the 名称 attribute is written as an empty string.
                Assembly curAssembly = Assembly.GetEntryAssembly();
                if (curAssembly != null)
                {
                    object[] objCust = curAssembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                    if ((objCust != null) && (objCust.Length > 0))
                    {
                        dindNameValue = ((AssemblyCompanyAttribute)objCust[0]).Company;
                    }
                }
                string dindCodeValue = "YOUR_SOFTWARE_ID";
                // Looks up the attachment whose FlagFile matches this code. The 标识码 root attribute
                // is set only when such an attachment exists and its file is on disk; otherwise
                // the attribute is not touched, and any value already in the file stays.
                var attachmentInfo = currentProjectInfo.AttachmentFileInfoList.FirstOrDefault(p => p.FlagFile == "GCJSZYBYSBJGKZLX");
                if (attachmentInfo != null)
                {
                    // The directory and the relative path are joined by plain string concatenation
                    // with no separator added, so one of them must supply the separator.
                    var xmlPath = currentProjectInfo.AttachmentDir + attachmentInfo.RelativePath;
                    if (File.Exists(xmlPath))
                    {
                        dindCodeValue = XmlHelper.GetXmlAttributeValue(XElement.Load(xmlPath), "标识码");
                        rootNode.SetAttribute("标识码", dindCodeValue);
                    }
                }
                rootNode.SetAttribute("名称", dindNameValue);
                // Each hardware value goes through XmlHelper.FormartXmlSpecString before it is
                // stored as an attribute value.
                rootNode.SetAttribute("CPU", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                rootNode.SetAttribute("MAC", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                rootNode.SetAttribute("硬盘序列号", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                // Uses local time in a 24-hour format with seconds.
                rootNode.SetAttribute("创建时间", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                // The project-name attribute is written only when the decimal form of the current
                // update version is 1.22 or more. An older version skips this step entirely.
                if (Helper.ToDecimal(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion) >= 1.22M)
                {
                    // The file has a .json extension, but it is parsed with XDocument.Load, so its
                    // content must be XML with a JsonData/ProjectInfo/ProjectNames element. If the
                    // file is missing, the 工程名称 attribute is left unchanged.
                    string projectJsonConfigPath = Path.Combine(currentProjectInfo.BaseDir, "Data\\BidderInfo_" + currentProjectInfo.ProjectCode + ".json");
                    if (File.Exists(projectJsonConfigPath))
                    {
                        var XDoc = XDocument.Load(projectJsonConfigPath);
                        var Node = XDoc.XPathSelectElement("JsonData/ProjectInfo/ProjectNames");

                        string ProjectNames = XmlHelper.GetXmlAttributeValue(Node, "工程名称");
                        rootNode.SetAttribute("工程名称", ProjectNames);
                    }
                }
                #endregion

                #region 非接受联合体
                
                #region 二、基本信息 2.4是否为联合体（投标人组成）
                //非接受联合体，默认是否为联合体字段为否
                if (!currentProjectInfo.IsAcceptConsortium)
                {
                    // Takes the first validation entry whose Name contains this text. Its Id is
                    // used only when ProjectInfoList has no consortium entry yet.
                    var validateInfo = validInfoList.FirstOrDefault(p => p.Name.Contains("否为联合体（投标人组成）"));

                    var baseInfo = new ProjectNumberInfo()
                    {
                        Name = "联合体",
                    };
                    // When the tender does not accept consortia, this ensures ProjectInfoList
                    // holds a consortium entry with an empty value. Either a new entry is added
                    // with the validation entry's Id, or an existing match is blanked. The
                    // following loop then writes that empty value into the consortium field.
                    var baseInfofind = currentProjectInfo.ProjectInfoList.Where(p => p.Name.Contains("联合体"))
                                                                       .FirstOrDefault();
                    if (baseInfofind == null)
                    {
                        baseInfo.Id = validateInfo.Id;
                        baseInfo.Value = "";
                        currentProjectInfo.ProjectInfoList.Add(baseInfo);
                    }
                    else
                    {
                        baseInfofind.Value = "";
                    }
                }
                #endregion

                #region 写入基本信息
                // Writes each base-info entry to the single node that its validation entry's
                // XmlNodePath selects. Entries with no validation entry, no path, or no matching
                // node are skipped silently. Entries flagged IsEvaluate "true" are skipped as
                // well.
                foreach (var baseInfo in currentProjectInfo.ProjectInfoList)
                {
                    var validateInfo = validInfoList.FirstOrDefault(p => p.Id == baseInfo.Id);
                    if (validateInfo != null)
                    {
                        if (validateInfo.IsEvaluate == "true")
                        {
                            continue;
                        }
                        string xmlPath = validateInfo.XmlNodePath;
                        if (!string.IsNullOrEmpty(xmlPath))
                        {
                            var xmlNode = doc.SelectSingleNode(xmlPath);
                            if (xmlNode != null)
                            {
                                // A hidden entry that carries a LinkID is not written, so its node
                                // keeps its old value. The exception is a validation type of "Or"
                                // saved in some form other than 属性; those are still written even
                                // when hidden.
                                if (!string.IsNullOrEmpty(validateInfo.LinkID) && baseInfo.IsHide && !(validateInfo.Type == "Or" && validateInfo.XmlSaveType != "属性"))
                                {
                                    continue;
                                }
                                if (!String.IsNullOrEmpty(baseInfo.Value))
                                {
                                    string saveValue = "";
                                    // A Type of exactly "Time" keeps only the date. Any other type
                                    // that contains "Time", such as "DateTime", keeps the date and
                                    // the time with seconds. Convert.ToDateTime throws on text it
                                    // cannot parse, and that ends the whole method through the
                                    // outer catch.
                                    if (validateInfo.Type.Contains("Time"))
                                    {
                                        if (validateInfo.Type == "Time")
                                        {
                                            saveValue = Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd");
                                        }
                                        else
                                        {
                                            saveValue = Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd HH:mm:ss");
                                        }
                                    }
                                    else
                                    {
                                        saveValue = baseInfo.Value;
                                    }
                                    XmlHelper.WriteNodeValue(xmlNode, saveValue);
                                }
                                else
                                {
                                    // An empty value is still written, so a previously filled node
                                    // is cleared instead of keeping stale data.
                                    XmlHelper.WriteNodeValue(xmlNode, baseInfo.Value);
                                }
                            }
                        }
                    }
                }
                #endregion
                
                #endregion

                #region 工程人员业绩
                // index, currid and currPid keep their values across all tables and all rows. They
                // number the OR groups below and are never reset per table.
                int index = 0;
                string currid = string.Empty;
                string currPid = string.Empty;

                // Collects each parent XPath that has already been cleared. Several tables can
                // share one parent node; the parent is emptied only the first time it is met, and
                // later tables append their rows after the earlier ones.
                List<string> listParent = new List<string>();
                int tableSortIndex = 1;
                string tabelCode = "";
                foreach (var tabInfo in currentProjectInfo.ProjectTableList)
                {
                    // Tables without a matching TableInfo in the configuration, or without a
                    // non-empty ParentNodePath, are skipped. Skipping one does not reset
                    // tableSortIndex or tabelCode.
                    var configInfo = xElementConfig.Elements("TableInfos").Elements("TableInfo").FirstOrDefault(p => p.Attribute("Id").Value == tabInfo.Id);
                    if (configInfo == null || configInfo.Attribute("ParentNodePath") == null || string.IsNullOrEmpty(configInfo.Attribute("ParentNodePath").Value))
                    {
                        continue;
                    }
                    string parentXMLPath = configInfo.Attribute("ParentNodePath").Value;
                    var xmlParentNode = doc.SelectSingleNode(parentXMLPath);
                    if (xmlParentNode == null)
                    {
                        // When the parent path matches nothing, a new element named after the
                        // table is created. It is never attached to the document, so rows appended
                        // to it do not appear in the saved file.
                        xmlParentNode = doc.CreateElement(tabInfo.Name);
                    }
                    if (!listParent.Contains(parentXMLPath))
                    {
                        xmlParentNode.InnerXml = "";
                        listParent.Add(parentXMLPath);
                    }

                    #region 工程人工表重置排序
                    // Row numbering restarts at 1 for every table unless the table is an OR table
                    // with the same Code as the table before it. In that case numbering continues:
                    // if an OR table with code X wrote 2 rows, the next consecutive OR table with
                    // code X starts its rows at 3.
                    if (!tabInfo.IsOr || tabelCode != tabInfo.Code)
                    {
                        tableSortIndex = 1;
                    }
                    tabelCode = tabInfo.Code;
                    #endregion

                    #region 写入工程人工表行信息
                    if (tabInfo.TabRows != null)
                    {
                        foreach (var rowInfo in tabInfo.TabRows)
                        {
                            // The table definition is matched by Code. It supplies the row element
                            // name, the prefix for column codes, the name of the attribute that
                            // holds the column name, and the string OR flag used below.
                            var tableInfo = validTableList.FirstOrDefault(p => p.Code == tabInfo.Code);
                            var tableRowNode = doc.CreateElement(tableInfo.XmlRowName);
                            XmlHelper.WriteAttribute(doc, tableSortIndex.ToString(), tableRowNode, "序号");
                            // The row's 编号 comes from CheckAndGenerateUtil.GetJGCode for the same
                            // running sort index that is written to 序号.
                            string bhValue = CheckAndGenerateUtil.GetJGCode(tableSortIndex);
                            XmlHelper.WriteAttribute(doc, bhValue, tableRowNode, "编号");
                            #region 写入列信息
                            if (rowInfo.TabRows != null)
                            {
                                int colIndex = 1;
                                // colIndex advances only for columns that are actually written.
                                // Skipped columns (unknown Id, hidden, or no XmlNodePath) leave no
                                // gap: if the second of three columns is skipped, the written
                                // columns get 序号 1 and 2.
                                foreach (var colInfo in rowInfo.TabRows)
                                {
                                    var validateInfo = validInfoList.FirstOrDefault(p => p.Id == colInfo.Key);
                                    if (validateInfo == null)
                                    {
                                        continue;
                                    }
                                    if (validateInfo.IsHide)
                                    {
                                        continue;
                                    }
                                    string columnXMLPath = validateInfo.XmlNodePath;
                                    if (string.IsNullOrEmpty(columnXMLPath))
                                    {
                                        continue;
                                    }
                                    // XmlNodePath is used here as an element name, not as an
                                    // XPath. For table columns it must be a valid XML name, and
                                    // CreateElement throws on anything else, such as a path
                                    // containing a slash.
                                    var xmlNode = doc.CreateElement(columnXMLPath);
                                    #region 赋值
                                    if (validateInfo.TypeInword == "Or")//or类型
                                    {
                                        // Yields "1" only for the text "true" in any letter case.
                                        // A null or empty cell, or any other text, yields "0".
                                        var selVal = colInfo.Value != null && !string.IsNullOrEmpty(colInfo.Value.Value) && colInfo.Value.Value.ToLower() == "true";
                                        XmlHelper.WriteNodeValue(xmlNode, selVal ? "1" : "0");
                                    }
                                    else if (tabInfo.IsOr && validateInfo.Identity == "true")
                                    {
                                        // In an OR table, a column marked Identity takes the row's
                                        // sort index instead of the cell's value.
                                        XmlHelper.WriteNodeValue(xmlNode, tableSortIndex.ToString());
                                    }
                                    else if (colInfo.Value != null && !string.IsNullOrEmpty(colInfo.Value.Value))
                                    {
                                        DateTime dtVal;
                                        // Each date type is formatted only when TryParse succeeds.
                                        // Text that does not parse falls through to the last
                                        // branch and is written unchanged. The "Year" type is also
                                        // written as a full date and time.
                                        if (validateInfo.Type == "Time" && DateTime.TryParse(colInfo.Value.Value, out dtVal))
                                        {
                                            XmlHelper.WriteNodeValue(xmlNode, dtVal.ToString("yyyy-MM-dd"));
                                        }
                                        else if (validateInfo.Type == "DateTime" && DateTime.TryParse(colInfo.Value.Value, out dtVal))
                                        {
                                            if (!string.IsNullOrEmpty(validateInfo.OutputFormat))
                                            {
                                                // A "DateTime" column uses its own OutputFormat when
                                                // one is configured, and a date and time with
                                                // seconds otherwise.
                                                XmlHelper.WriteNodeValue(xmlNode, dtVal.ToString(validateInfo.OutputFormat));
                                            }
                                            else
                                            {
                                                XmlHelper.WriteNodeValue(xmlNode, dtVal.ToString("yyyy-MM-dd HH:mm:ss"));
                                            }
                                        }
                                        else if (validateInfo.Type == "Year" && DateTime.TryParse(colInfo.Value.Value, out dtVal))
                                        {
                                            XmlHelper.WriteNodeValue(xmlNode, dtVal.ToString("yyyy-MM-dd HH:mm:ss"));
                                        }
                                        else
                                        {
                                            XmlHelper.WriteNodeValue(xmlNode, colInfo.Value.Value);
                                        }
                                    }
                                    else if (validateInfo.Type == "Select" || (validateInfo.InputValid ?? "").Contains("dxTelerik"))
                                    {
                                        if (validateInfo.OutputFormat == "status")
                                        {
                                            XmlHelper.WriteNodeValue(xmlNode, "0");
                                        }

                                    }
                                    #endregion
                                    XmlHelper.WriteAttribute(doc, colIndex.ToString(), xmlNode, "序号");
                                    // The column 编号 is built by CheckAndGenerateUtil.GetColumnCode
                                    // from the table code and the column position, so it follows
                                    // the same gap-free colIndex as 序号.
                                    var bh = CheckAndGenerateUtil.GetColumnCode(tableInfo.Code, colIndex);
                                    XmlHelper.WriteAttribute(doc, bh, xmlNode, "编号");
                                    // The attribute named by the table's AttributeNameInXml holds
                                    // the cell's Name, or an empty string when the cell has no
                                    // value object.
                                    XmlHelper.WriteAttribute(doc, colInfo.Value != null ? colInfo.Value.Name : string.Empty, xmlNode, tableInfo.AttributeNameInXml);
                                    tableRowNode.AppendChild(xmlNode);
                                    colIndex++;
                                }

                                #region ISOR
                                // OR tables get one extra ORIndex column after the last real
                                // column, holding a group number. The number restarts at 0
                                // whenever the parent id changes and goes up by one whenever the
                                // table id differs from the previous row's. All rows of one table
                                // therefore share a number. With tables A then B under parent P,
                                // A's rows get 1 and B's rows get 2, and a table under a different
                                // parent starts again at 1.
                                if (tableInfo.IsOr == "true")
                                {
                                    if (currPid != tableInfo.PId)
                                    {
                                        index = 0;
                                    }
                                    currPid = tableInfo.PId;

                                    if (currid != tableInfo.Id)
                                    {
                                        index++;
                                    }

                                    currid = tableInfo.Id;
                                    var orxmlNode = doc.CreateElement("ORIndex");
                                    XmlHelper.WriteNodeValue(orxmlNode, index.ToString());

                                    // colIndex has already moved past the last written column, so
                                    // the group column takes the next free position and its
                                    // matching code.
                                    XmlHelper.WriteAttribute(doc, colIndex.ToString(), orxmlNode, "序号");
                                    var bh = CheckAndGenerateUtil.GetColumnCode(tableInfo.Code, colIndex);
                                    XmlHelper.WriteAttribute(doc, bh, orxmlNode, "编号");
                                    XmlHelper.WriteAttribute(doc, "OR索引", orxmlNode, tableInfo.AttributeNameInXml);

                                    tableRowNode.AppendChild(orxmlNode);
                                }
                                #endregion
                            }
                            #endregion

                            xmlParentNode.AppendChild(tableRowNode);
                            // Counts only rows that were appended, so the next row, or the next
                            // continuing OR table, picks up from here.
                            tableSortIndex++;
                        }
                    }
                    #endregion
                }
                #endregion

                #region 企业业绩

                // Only the first MulPerf under MulPerformance is rebuilt. When it is absent, the
                // whole block is skipped.
                var perfNode = doc.SelectSingleNode("/投标文件/MulPerformance/MulPerf[1]");
                if (perfNode != null)
                {
                    // The node is emptied first, so running the method again replaces the row
                    // instead of adding a second one.
                    perfNode.InnerXml = string.Empty;
                    int SortIndex = 1;
                    XmlElement tableRowNode = doc.CreateElement("MulPerfLine");
                    XmlHelper.WriteAttribute(doc, SortIndex.ToString(), tableRowNode, "序号");
                    var bhValue = CheckAndGenerateUtil.GetJGCode(SortIndex);
                    XmlHelper.WriteAttribute(doc, bhValue, tableRowNode, "编号");

                    var xmlNode = doc.CreateElement("ORIndex");
                    // Every value in this row comes from a ProjectInfoList entry whose Name is the
                    // label followed by the row number. With SortIndex 1 the lookup is for
                    // "业绩名称1". The row's columns are coded B1 upwards in a fixed order.
                    XmlHelper.WriteNodeValue(xmlNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name == string.Format("业绩名称{0}", SortIndex)).Select(p => p.Value).FirstOrDefault());
                    int colIndex = 1;
                    XmlHelper.WriteAttribute(doc, colIndex.ToString(), xmlNode, "序号");
                    XmlHelper.WriteAttribute(doc, "B1", xmlNode, "编号");
                    XmlHelper.WriteAttribute(doc, "byxms", xmlNode, "标识码");
                    tableRowNode.AppendChild(xmlNode);

                    colIndex++;
                    xmlNode = doc.CreateElement("ORIndex");
                    XmlHelper.WriteAttribute(doc, colIndex.ToString(), xmlNode, "序号");
                    XmlHelper.WriteAttribute(doc, "B2", xmlNode, "编号");
                    XmlHelper.WriteAttribute(doc, "byxmc", xmlNode, "标识码");
                    // The project-name column is the only one in this row that is given a value
                    // solely when the entry is non-empty. The other columns pass whatever
                    // FirstOrDefault returns, which may be null.
                    string dateValue = currentProjectInfo.ProjectInfoList.Where(p => p.Name == string.Format("项目名称{0}", SortIndex)).Select(p => p.Value).FirstOrDefault();
                    if (!string.IsNullOrEmpty(dateValue))
                    {
                        // The project name is written as entered.
                        XmlHelper.WriteNodeValue(xmlNode, dateValue);
                    }
                    tableRowNode.AppendChild(xmlNode);

                    colIndex++;
                    xmlNode = doc.CreateElement("ORIndex");
                    XmlHelper.WriteNodeValue(xmlNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name == string.Format("项目所在地区{0}", SortIndex)).Select(p => p.Value).FirstOrDefault());
                    XmlHelper.WriteAttribute(doc, colIndex.ToString(), xmlNode, "序号");
                    XmlHelper.WriteAttribute(doc, "B3", xmlNode, "编号");
                    XmlHelper.WriteAttribute(doc, "byxmszdqmc", xmlNode, "标识码");
                    tableRowNode.AppendChild(xmlNode);

                    colIndex++;
                    xmlNode = doc.CreateElement("ORIndex");
                    XmlHelper.WriteNodeValue(xmlNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name == string.Format("工程规模{0}", SortIndex)).Select(p => p.Value).FirstOrDefault());
                    XmlHelper.WriteAttribute(doc, colIndex.ToString(), xmlNode, "序号");
                    XmlHelper.WriteAttribute(doc, "B4", xmlNode, "编号");
                    XmlHelper.WriteAttribute(doc, "byxmgcxmc", xmlNode, "标识码");
                    tableRowNode.AppendChild(xmlNode);

                    colIndex++;
                    xmlNode = doc.CreateElement("ORIndex");
                    XmlHelper.WriteNodeValue(xmlNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name == string.Format("业绩建设单位{0}", SortIndex)).Select(p => p.Value).FirstOrDefault());
                    XmlHelper.WriteAttribute(doc, colIndex.ToString(), xmlNode, "序号");
                    XmlHelper.WriteAttribute(doc, "B5", xmlNode, "编号");
                    XmlHelper.WriteAttribute(doc, "gcjsdwmc", xmlNode, "标识码");
                    tableRowNode.AppendChild(xmlNode);

                    colIndex++;
                    xmlNode = doc.CreateElement("ORIndex");
                    XmlHelper.WriteNodeValue(xmlNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name == string.Format("联系人{0}", SortIndex)).Select(p => p.Value).FirstOrDefault());
                    XmlHelper.WriteAttribute(doc, colIndex.ToString(), xmlNode, "序号");
                    XmlHelper.WriteAttribute(doc, "B6", xmlNode, "编号");
                    XmlHelper.WriteAttribute(doc, "gcjsdwlxrxm", xmlNode, "标识码");
                    tableRowNode.AppendChild(xmlNode);

                    colIndex++;
                    xmlNode = doc.CreateElement("ORIndex");
                    XmlHelper.WriteNodeValue(xmlNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name == string.Format("业绩联系人联系方式{0}", SortIndex)).Select(p => p.Value).FirstOrDefault());
                    XmlHelper.WriteAttribute(doc, colIndex.ToString(), xmlNode, "序号");
                    XmlHelper.WriteAttribute(doc, "B7", xmlNode, "编号");
                    XmlHelper.WriteAttribute(doc, "gcjsdwlxrlxfs", xmlNode, "标识码");
                    tableRowNode.AppendChild(xmlNode);

                    colIndex++;
                    xmlNode = doc.CreateElement("ORIndex");
                    XmlHelper.WriteNodeValue(xmlNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name == string.Format("中标日期{0}", SortIndex)).Select(p => p.Value).FirstOrDefault());
                    XmlHelper.WriteAttribute(doc, colIndex.ToString(), xmlNode, "序号");
                    XmlHelper.WriteAttribute(doc, "B8", xmlNode, "编号");
                    XmlHelper.WriteAttribute(doc, "zbrq", xmlNode, "标识码");
                    tableRowNode.AppendChild(xmlNode);

                    colIndex++;
                    xmlNode = doc.CreateElement("ORIndex");
                    XmlHelper.WriteNodeValue(xmlNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name == string.Format("中标金额{0}", SortIndex)).Select(p => p.Value).FirstOrDefault());
                    XmlHelper.WriteAttribute(doc, colIndex.ToString(), xmlNode, "序号");
                    XmlHelper.WriteAttribute(doc, "B9", xmlNode, "编号");
                    XmlHelper.WriteAttribute(doc, "zbje", xmlNode, "标识码");
                    tableRowNode.AppendChild(xmlNode);

                    colIndex++;
                    xmlNode = doc.CreateElement("ORIndex");
                    XmlHelper.WriteAttribute(doc, colIndex.ToString(), xmlNode, "序号");
                    XmlHelper.WriteAttribute(doc, "B10", xmlNode, "编号");
                    XmlHelper.WriteAttribute(doc, "sjjgrq", xmlNode, "标识码");
                    // The actual completion date is formatted according to its own validation
                    // entry. A "DateTime" type uses OutputFormat when set, or a date and time with
                    // seconds; any other type keeps only the date. When there is no validation
                    // entry or the text does not parse, the column stays empty but is still
                    // appended.
                    var graduationDate = currentProjectInfo.ProjectInfoList.Where(p => p.Name == string.Format("实际竣工日期{0}", SortIndex)).FirstOrDefault();
                    if (graduationDate != null && !string.IsNullOrEmpty(graduationDate.Value))
                    {
                        var validate = validInfoList.FirstOrDefault(p => p.Id == graduationDate.Id);
                        DateTime dtVal;
                        if (validate != null && (DateTime.TryParse(graduationDate.Value, out dtVal)))
                        {
                            if (validate.Type == "DateTime")
                            {
                                if (!string.IsNullOrEmpty(validate.OutputFormat))
                                {
                                    XmlHelper.WriteNodeValue(xmlNode, dtVal.ToString(validate.OutputFormat));
                                }
                                else
                                {
                                    XmlHelper.WriteNodeValue(xmlNode, dtVal.ToString("yyyy-MM-dd HH:mm:ss"));
                                }
                            }
                            else
                            {
                                XmlHelper.WriteNodeValue(xmlNode, dtVal.ToString("yyyy-MM-dd"));
                            }

                        }
                    }
                    tableRowNode.AppendChild(xmlNode);

                    colIndex++;
                    xmlNode = doc.CreateElement("ORIndex");
                    XmlHelper.WriteNodeValue(xmlNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name == string.Format("质量等级措施等级{0}", SortIndex)).Select(p => p.Value).FirstOrDefault());
                    XmlHelper.WriteAttribute(doc, colIndex.ToString(), xmlNode, "序号");
                    XmlHelper.WriteAttribute(doc, "B11", xmlNode, "编号");
                    XmlHelper.WriteAttribute(doc, "zljcdj", xmlNode, "标识码");
                    tableRowNode.AppendChild(xmlNode);

                    colIndex++;
                    xmlNode = doc.CreateElement("ORIndex");
                    XmlHelper.WriteNodeValue(xmlNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name == string.Format("工程规模等级措施等级{0}", SortIndex)).Select(p => p.Value).FirstOrDefault());
                    XmlHelper.WriteAttribute(doc, colIndex.ToString(), xmlNode, "序号");
                    XmlHelper.WriteAttribute(doc, "B12", xmlNode, "编号");
                    XmlHelper.WriteAttribute(doc, "gckgmdj", xmlNode, "标识码");
                    tableRowNode.AppendChild(xmlNode);

                    colIndex++;
                    xmlNode = doc.CreateElement("ORIndex");
                    XmlHelper.WriteNodeValue(xmlNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name == string.Format("进度计划等级措施等级{0}", SortIndex)).Select(p => p.Value).FirstOrDefault());
                    XmlHelper.WriteAttribute(doc, colIndex.ToString(), xmlNode, "序号");
                    XmlHelper.WriteAttribute(doc, "B13", xmlNode, "编号");
                    XmlHelper.WriteAttribute(doc, "jdjhdj", xmlNode, "标识码");
                    tableRowNode.AppendChild(xmlNode);

                    colIndex++;
                    xmlNode = doc.CreateElement("ORIndex");
                    XmlHelper.WriteNodeValue(xmlNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name == string.Format("安全文明施工等级措施等级{0}", SortIndex)).Select(p => p.Value).FirstOrDefault());
                    XmlHelper.WriteAttribute(doc, colIndex.ToString(), xmlNode, "序号");
                    XmlHelper.WriteAttribute(doc, "B14", xmlNode, "编号");
                    XmlHelper.WriteAttribute(doc, "aqwmsgj", xmlNode, "标识码");
                    tableRowNode.AppendChild(xmlNode);

                    // This column is added only when ProjectInfoList contains its entry. It then
                    // takes the next position, 15, with 编号 "B17".
                    if (currentProjectInfo.ProjectInfoList.Any(p => p.Name == string.Format("本工程新技术新工艺新材料新设备名称措施等级{0}", SortIndex)))
                    {
                        colIndex++;
                        xmlNode = doc.CreateElement("ORIndex");
                        XmlHelper.WriteNodeValue(xmlNode, currentProjectInfo.ProjectInfoList.Where(p => p.Name == string.Format("本工程新技术新工艺新材料新设备名称措施等级{0}", SortIndex)).Select(p => p.Value).FirstOrDefault());
                        XmlHelper.WriteAttribute(doc, colIndex.ToString(), xmlNode, "序号");
                        XmlHelper.WriteAttribute(doc, "B17", xmlNode, "编号");
                        XmlHelper.WriteAttribute(doc, "bgcxjscxgyhxclxsbmc", xmlNode, "标识码");
                        tableRowNode.AppendChild(xmlNode);
                    }
                    perfNode.AppendChild(tableRowNode);
                }


                // This single value is reused for the ZLXM child of every Description node and the
                // FRZJHM child of every ProjectInformation node below. When no entry has this Id,
                // it is null.
                string jdfzrxm = currentProjectInfo.ProjectInfoList.Where(p => p.Id == "9b265ba2-b833-4219-8221-6f32316a7a2a").Select(p => p.Value).FirstOrDefault();//项目负责人法人姓名

                var description = doc.SelectNodes("/投标文件/Description");
                foreach (XmlNode childNode in description)
                {
                    // An existing ZLXM child is overwritten in place. Without one, a new ORIndex
                    // child with fixed attributes is appended instead, so each Description ends up
                    // with exactly one of the two.
                    var descriptionSub = childNode.SelectSingleNode("ZLXM");
                    if (descriptionSub != null)
                    {
                        XmlHelper.WriteNodeValue(descriptionSub, jdfzrxm);
                    }
                    else
                    {
                        var descriptionSubNew = doc.CreateElement("ORIndex");
                        XmlHelper.WriteAttribute(doc, "B1", descriptionSubNew, "序号");
                        XmlHelper.WriteAttribute(doc, "byxmc", descriptionSubNew, "编号");
                        XmlHelper.WriteAttribute(doc, "aqwmsgj", descriptionSubNew, "标识码");
                        XmlHelper.WriteNodeValue(descriptionSubNew, jdfzrxm);
                        childNode.AppendChild(descriptionSubNew);
                    }
                }

                var projectInfoList = doc.SelectNodes("/投标文件/ProjectInformation");
                foreach (XmlNode childNode in projectInfoList)
                {
                    // Same rule as for Description: an existing FRZJHM child is overwritten, and
                    // otherwise a new ORIndex child with its own fixed 序号 and 编号 is appended.
                    var orIndex = childNode.SelectSingleNode("FRZJHM");
                    if (orIndex != null)
                    {
                        XmlHelper.WriteNodeValue(orIndex, jdfzrxm);
                    }
                    else
                    {
                        var projectInfoListNew = doc.CreateElement("ORIndex");
                        XmlHelper.WriteAttribute(doc, "B2", projectInfoListNew, "序号");
                        XmlHelper.WriteAttribute(doc, "byxmdz", projectInfoListNew, "编号");
                        XmlHelper.WriteAttribute(doc, "aqwmsgj", projectInfoListNew, "标识码");
                        XmlHelper.WriteNodeValue(projectInfoListNew, jdfzrxm);
                        childNode.AppendChild(projectInfoListNew);
                    }
                }

                #endregion

                #region 投标承诺
                // Every existing ORIndex under SkillTechnicalPts gets two appended children: the
                // commitment text and a checked-box mark. A pair left by an earlier run is
                // removed first, so each node holds one pair.
                var tbcn = doc.SelectNodes("/投标文件/ProjectInformation/SkillTechnicalPts/ORIndex");
                foreach (XmlNode childNode in tbcn)
                {
                    // The matches are copied into a list before any removal. Removing children
                    // while walking the live XmlNodeList would shift it and skip nodes.
                    foreach (XmlNode oldNode in childNode.SelectNodes("ORIndex[@编号='tbcnnr' or @编号='tbcnbs']").Cast<XmlNode>().ToList())
                    {
                        childNode.RemoveChild(oldNode);
                    }
                    // The same 投标承诺 value is looked up again for each node, so every node receives
                    // identical text. A missing entry gives null.
                    string tbcnValue = currentProjectInfo.ProjectInfoList.Where(p => p.Name == "投标承诺").Select(p => p.Value).FirstOrDefault();
                    XmlElement tbcnNode = doc.CreateElement("ORIndex");
                    XmlHelper.WriteAttribute(doc, "B2", tbcnNode, "序号");
                    XmlHelper.WriteAttribute(doc, "tbcnnr", tbcnNode, "编号");
                    XmlHelper.WriteAttribute(doc, "tbcn", tbcnNode, "标识码");
                    XmlHelper.WriteNodeValue(tbcnNode, tbcnValue);
                    childNode.AppendChild(tbcnNode);
                    tbcnNode = doc.CreateElement("ORIndex");
                    XmlHelper.WriteAttribute(doc, "B3", tbcnNode, "序号");
                    XmlHelper.WriteAttribute(doc, "tbcnbs", tbcnNode, "编号");
                    XmlHelper.WriteAttribute(doc, "tbcnbj", tbcnNode, "标识码");
                    // The second child always carries this fixed mark, whether or not a commitment
                    // text was found.
                    XmlHelper.WriteNodeValue(tbcnNode, "■");
                    childNode.AppendChild(tbcnNode);
                }
                #endregion

                #region 导入附件

                // Prefers the section whose name has the reg suffix and falls back to the plain
                // name when that section has no ORIndex. The chosen name is also the prefix of
                // every column's 编号 below, so it must stay the same for the whole list.
                string attachmentFlag = "FJ41132reg";
                var saveNode = doc.SelectSingleNode("/投标文件/" + attachmentFlag + "/ORIndex");
                if (saveNode == null)
                {
                    attachmentFlag = "FJ41132";
                    saveNode = doc.SelectSingleNode("/投标文件/" + attachmentFlag + "/ORIndex");
                }

                if (saveNode != null)
                {
                    // Clears the previous list first. If there are no referenced attachments, the
                    // node is simply left empty.
                    saveNode.InnerXml = string.Empty;
                    //写入新附件路径
                    if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                    {
                        int orIndex = 1;
                        // Only attachments flagged IsReference are listed. Unreferenced ones do
                        // not use up a number, so the rows stay numbered 1, 2, 3 without gaps.
                        foreach (var fileInfo in currentProjectInfo.AttachmentFileInfoList.Where(p => p.IsReference))
                        {
                            XmlElement tableRowNode = doc.CreateElement("MulPerfLine");
                            XmlHelper.WriteAttribute(doc, orIndex.ToString(), tableRowNode, "序号");
                            // The row 编号 is the number left-padded with zeros to three digits: 1
                            // gives "001" and 12 gives "012". Numbers above 999 keep all their
                            // digits.
                            XmlHelper.WriteAttribute(doc, orIndex.ToString().PadLeft(3, '0'), tableRowNode, "编号");

                            XmlElement xmlNode = doc.CreateElement("ORIndex");
                            XmlHelper.WriteAttribute(doc, "FileName", xmlNode, "序号");
                            XmlHelper.WriteAttribute(doc, attachmentFlag + "ORIndex", xmlNode, "编号");
                            XmlHelper.WriteAttribute(doc, "D1", xmlNode, "标识码");
                            XmlHelper.WriteNodeValue(xmlNode, orIndex.ToString());
                            tableRowNode.AppendChild(xmlNode);

                            // The counter advances after the first column has used it. The
                            // file-name and type columns do not read it, so every column of a row
                            // refers to the same attachment.
                            orIndex++;
                            xmlNode = doc.CreateElement("ORIndex");
                            XmlHelper.WriteAttribute(doc, "FJMC", xmlNode, "序号");
                            XmlHelper.WriteAttribute(doc, attachmentFlag + "ORIndex", xmlNode, "编号");
                            XmlHelper.WriteAttribute(doc, "FileName", xmlNode, "标识码");
                            XmlHelper.WriteNodeValue(xmlNode, fileInfo.FileName);
                            tableRowNode.AppendChild(xmlNode);

                            xmlNode = doc.CreateElement("ORIndex");
                            XmlHelper.WriteAttribute(doc, "FJLX", xmlNode, "序号");
                            XmlHelper.WriteAttribute(doc, attachmentFlag + "ORIndex", xmlNode, "编号");
                            XmlHelper.WriteAttribute(doc, "D2", xmlNode, "标识码");
                            // Every listed attachment is given the same fixed type text, whatever
                            // its actual file extension.
                            XmlHelper.WriteNodeValue(xmlNode, "PDF文件");
                            tableRowNode.AppendChild(xmlNode);
                            saveNode.AppendChild(tableRowNode);
                        }
                    }
                }
                #endregion

                // When ProjectInfoList has an entry with this name and FormatHelper.SortIdxCompare
                // returns true for "1.2.1" against the current update version, every
                // ProjectManager element is emptied. Setting IsEmpty to true removes all of an
                // element's children and writes it as a self-closing tag; its attributes are kept.
                if (currentProjectInfo.ProjectInfoList.Any(p => p.Name == "项目经理是否为在建项目经理") & FormatHelper.SortIdxCompare("1.2.1", currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, false))
                {
                    foreach (var item in doc.SelectNodes("/投标文件/ProjectManager"))
                    {
                        ((XmlElement)item).IsEmpty = true;
                    }
                }

                // Saving overwrites the file that was loaded at the start. This is the only write
                // to disk, and it happens only after every step above has completed without an
                // exception.
                doc.Save(destPath);
                flag = true;
                #endregion
            }
            catch (Exception ex)
            {
                // Only the short message goes back to the caller. The full exception text,
                // including the stack trace, goes to the log.
                errorMsg = ex.Message;
                LogHelper.WriteLog("错误信息：" + ex.ToString());
                return false;
            }

            // Reached only after a successful save, so the returned value is true here.
            return flag;
        }
        #endregion
    }
}
