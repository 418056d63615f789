/*
 * Fills an existing XML bid file at destPath from the in-memory project data and saves it back to
 * the same path. The document is loaded first, and its root is stamped with the entry assembly's
 * company name, three hardware identifiers and the current time. Each base-info value is then
 * written to the node that its matching ValidateInfo addresses by XPath. After that, every table
 * configured under Tables/Table in xElementConfig is rebuilt row by row, the fixed /Betl/JBXX
 * header block and the /Betl/FJXX attachment list are regenerated, and every CONTENT and
 * INDEXPROMISE node receives the bidder name. Row counters and parent-clearing state are shared
 * across all tables in one pass, and any exception is logged and reported through errorMsg with a
 * false result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.Model.Enumeration;
using System.Windows;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace FileVerification.DataService.Areas.KcSj
{
    public partial class DataGenerateService_KcSj : IDataGenerateService
    {
        #region 投标文件
        /// <summary>
        /// Returns true only after the edited document has been saved. validTableList defaults to
        /// null, but it is read for every row of a configured table, so callers exporting tables
        /// with rows must supply it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GenerateFileBid(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
        {
            // Stays false until the save succeeds, so the method can only return true if every
            // step before it completes.
            bool result = false;
            errorMsg = "";
            try
            {
                // The file at destPath must already exist and be well-formed XML. All edits happen
                // in memory, and the file is written back only at the end, so an exception
                // part-way through leaves it unchanged on disk.
                XmlDocument destDocument = new XmlDocument();
                destDocument.Load(destPath);
                XmlElement elem = destDocument.DocumentElement;
                if (xElementConfig.Attribute("DestRootName") != null)
                {
                    string destRootName = xElementConfig.Attribute("DestRootName").Value;
                }

                #region 提取公司信息


                // Defaults to empty, so SWGS is written as an empty string when there is no entry
                // assembly or it carries no AssemblyCompanyAttribute.
                String company = "";
                System.Reflection.Assembly reflectionAssembly = System.Reflection.Assembly.GetEntryAssembly();
                if (reflectionAssembly != null)
                {
                    object[] attributes = reflectionAssembly.GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyAttribute), false);
                    if (attributes != null && attributes.Length > 0)
                    {
                        company = ((System.Reflection.AssemblyCompanyAttribute)attributes[0]).Company;
                    }
                }

                // SetAttribute replaces any existing value, so re-exporting the same file
                // overwrites the previous stamp rather than adding to it.
                elem.SetAttribute("SWGS", company);

                #region 硬件编码加密

                // Three machine identifiers from HardwareHelper are each passed through
                // XmlHelper.FormartXmlSpecString before being stored as root attributes.
                elem.SetAttribute("YPBM", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                elem.SetAttribute("YPWKKBM", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                elem.SetAttribute("YPYP", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                #endregion

                // Uses the local clock at export time, so each run records a new timestamp in the
                // LongDateWithDash format.
                elem.SetAttribute("XMBZRQ",
                    DateTime.Now.ToString(FileVerification.Model.Enumeration.ExportDataFormat.LongDateWithDash));
                #endregion

                #region 写入基本信息
                // When consortium bids are not accepted, the entry named NodeNameOfXmmc is forced
                // to "1". If the entry is missing, it is added with the Id of the ValidateInfo of
                // the same name, so validInfoList must contain that name in that case. This
                // changes the caller's ProjectInfoList, and the change remains after the call.
                if (!currentProjectInfo.IsAcceptConsortium)
                {
                    ProjectNumberInfo addInfo = new ProjectNumberInfo();
                    addInfo.Name = Model.Enumeration.DataValidateResourceKey.NodeNameOfXmmc;
                    ValidateInfo valid = validInfoList.FirstOrDefault(t => t.Name == addInfo.Name);
                    ProjectNumberInfo info = currentProjectInfo.ProjectInfoList.Where(t => t.Name == addInfo.Name).FirstOrDefault();
                    if (info == null)
                    {
                        addInfo.Id = valid.Id;
                        addInfo.Value = "1";
                        currentProjectInfo.ProjectInfoList.Add(addInfo);
                    }
                    else
                    {
                        info.Value = "1";
                    }
                }

                // Each base entry is matched to the first ValidateInfo with the same name. Entries
                // with no match, entries marked IsEvaluate "1", entries with no XmlNodePath, and
                // entries whose XPath finds no node are skipped without error.
                foreach (var baseInfo in currentProjectInfo.ProjectInfoList)
                {
                    ValidateInfo infoValidate = validInfoList.FirstOrDefault(t => t.Name == baseInfo.Name);
                    if (infoValidate != null && infoValidate.IsEvaluate != "1")
                    {
                        string XmlNodeInDestPath = infoValidate.XmlNodePath;
                        if (!string.IsNullOrEmpty(XmlNodeInDestPath))
                        {
                            XmlNode xmlNode = destDocument.SelectSingleNode(XmlNodeInDestPath);
                            if (xmlNode != null)
                            {
                                // A value is written when the field has no LinkID, or the entry is
                                // visible, or it is a bool field not saved as "chk". A hidden
                                // linked text field therefore keeps whatever the template node
                                // already held.
                                if (string.IsNullOrEmpty(infoValidate.LinkID) || !baseInfo.IsHide || (infoValidate.Type == "bool" && infoValidate.XmlSaveType != "chk"))
                                {
                                    // Empty or null values go straight to the node, which keeps
                                    // them away from Convert.ToDateTime, where an empty string
                                    // would throw.
                                    if (string.IsNullOrEmpty(baseInfo.Value)) XmlHelper.WriteNodeValue(xmlNode, baseInfo.Value);
                                    else
                                    {
                                        string value = "";
                                        // A Type of exactly "date" gets LongDateWithoutDash, and
                                        // any other type containing "date", such as "longdate",
                                        // gets LongDateWithDash. Unparsable text makes
                                        // Convert.ToDateTime throw, which aborts the whole export.
                                        if (infoValidate.Type.Contains("date"))
                                        {
                                            if (infoValidate.Type == "date") value = Convert.ToDateTime(baseInfo.Value).ToString(ExportDataFormat.LongDateWithoutDash);
                                            else value = Convert.ToDateTime(baseInfo.Value).ToString(ExportDataFormat.LongDateWithDash);
                                        }
                                        else value = baseInfo.Value;
                                        XmlHelper.WriteNodeValue(xmlNode, value);
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion

                #region 写入表记录值

                // xh, preid and curlb carry the sequence number for IsOr tables across the entire
                // table list. regCode records parent XPaths that have already been cleared, and
                // orcode holds the previous table's code for the row-numbering rule below.
                int xh = 0;
                string preid = "";
                string curlb = "";
                List<string> regCode = new List<string>();

                // Row counter used for the row Index and NID and for identity columns. It is only
                // reset by the rule before each table, so it can continue across tables.
                int n = 1;
                string orcode = "";
                foreach (ProjectTable tableInfo in currentProjectInfo.ProjectTableList)
                {
                    // Tables are matched to configuration by their Code attribute. A table with no
                    // config entry or an empty DestParentName is skipped entirely, and a Table
                    // element without a Code attribute would throw here.
                    XElement tableConfig = xElementConfig.Elements("Tables").Elements("Table").FirstOrDefault(t => t.Attribute("Code").Value == tableInfo.Code);
                    if (tableConfig != null && tableConfig.Attribute("DestParentName") != null
                        && !string.IsNullOrEmpty(tableConfig.Attribute("DestParentName").Value))
                    {
                        var xpathName = tableConfig.Attribute("DestParentName").Value;
                        XmlNode tableParentNode = destDocument.SelectSingleNode(xpathName);
                        // When the XPath finds nothing, a new element named after the table is
                        // appended to the root. The XPath text is still used as the regCode key
                        // below.
                        if (tableParentNode == null)
                        {
                            tableParentNode = destDocument.CreateElement(tableInfo.Name);
                            destDocument.DocumentElement.AppendChild(tableParentNode);
                        }
                        // A parent is cleared only the first time its XPath is seen. For example,
                        // if tables A and B both use parent X, A empties X and writes its rows,
                        // and B finds X in regCode and appends after them instead of wiping them.
                        if (!regCode.Contains(xpathName))
                        {
                            tableParentNode.InnerXml = "";
                            regCode.Add(xpathName);
                        }

                        // Numbering restarts at 1 unless this table is IsOr and has the same code
                        // as the previous one. For example, two consecutive IsOr tables of code T
                        // with two rows each produce Index 1, 2, then 3, 4, and any other table
                        // starts again at 1.
                        if (!tableInfo.IsOr || orcode != tableInfo.Code)
                        {
                            n = 1;
                        }
                        orcode = tableInfo.Code;
                        #region 表 及列的值
                        if (tableInfo.TabRows != null)
                        {
                            foreach (var tabRow in tableInfo.TabRows)
                            {
                                // The TableValidate for the table must exist, because its
                                // XmlRowName names each row element and its Code and
                                // AttributeNameInXml are used for every column.
                                var tableValidate = validTableList.FirstOrDefault(t => t.Code == tableInfo.Code);
                                XmlNode rowNode = destDocument.CreateElement(tableValidate.XmlRowName);
                                // Each row gets Index = n and an NID derived from n by
                                // CheckAndGenerateUtil.GetJGCode.
                                XmlHelper.WriteAttribute(destDocument, n.ToString(), rowNode, "Index");
                                string nGcode = CheckAndGenerateUtil.GetJGCode(n);
                                XmlHelper.WriteAttribute(destDocument, nGcode, rowNode, "NID");
                                if (tabRow.TabRows != null)
                                {
                                    // Advances only when a column element is actually written, so
                                    // hidden or pathless columns leave no gaps in the Index and
                                    // NID sequence.
                                    int cols = 1;
                                    // 列
                                    foreach (var columnInfo in tabRow.TabRows)
                                    {
                                        // Here XmlNodePath is used as an element name rather than
                                        // an XPath, so it has to be a valid XML name, or
                                        // CreateElement throws.
                                        var columnInfoValidate = validInfoList.FirstOrDefault(t => t.Name == columnInfo.Value.Name);
                                        if (columnInfoValidate != null && !columnInfoValidate.IsHide)
                                        {
                                            string XmlPath = columnInfoValidate.XmlNodePath;
                                            if (!string.IsNullOrEmpty(XmlPath))
                                            {
                                                XmlNode colNode = destDocument.CreateElement(XmlPath);
                                                // The value is chosen in this order: bool fields
                                                // become the yes or no constant, identity columns of
                                                // IsOr tables take the row number, non-empty values
                                                // are formatted by Type, and empty yesorno fields
                                                // may get a default.
                                                if (columnInfoValidate.TypeInword == "bool")
                                                {
                                                    // Only the text "1" counts as checked. Null, empty
                                                    // or any other text writes ExportDataCheckNoValue.
                                                    bool checkValue = (columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value) && (columnInfo.Value.Value.ToLower() == "1"));
                                                    XmlHelper.WriteNodeValue(colNode, checkValue ? DataValidateResourceKey.ExportDataCheckYesValue : DataValidateResourceKey.ExportDataCheckNoValue);
                                                }
                                                else if (tableInfo.IsOr && columnInfoValidate.Identity == "1")
                                                {
                                                    // The stored value is ignored in favour of n, so in
                                                    // merged IsOr tables the identity column follows the
                                                    // running row number.
                                                    XmlHelper.WriteNodeValue(colNode, n.ToString());
                                                }
                                                else if (columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value))
                                                {
                                                    DateTime date;
                                                    // Unlike the base-info dates, a date that fails
                                                    // TryParse here does not throw. It falls through to
                                                    // the last branch and is written as the raw text.
                                                    if (columnInfoValidate.Type == "date" && DateTime.TryParse(columnInfo.Value.Value, out date))
                                                    {
                                                        XmlHelper.WriteNodeValue(colNode, date.ToString(FileVerification.Model.Enumeration.ExportDataFormat.LongDateWithoutDash));
                                                    }
                                                    else if (columnInfoValidate.Type == "guid" && DateTime.TryParse(columnInfo.Value.Value, out date))
                                                    {
                                                        if (!string.IsNullOrEmpty(columnInfoValidate.OutputFormat))
                                                        {
                                                            XmlHelper.WriteNodeValue(colNode, date.ToString(columnInfoValidate.OutputFormat));
                                                        }
                                                        else
                                                        {
                                                            XmlHelper.WriteNodeValue(colNode, date.ToString("yyyyMMdd"));
                                                        }
                                                    }
                                                    else if (columnInfoValidate.Type == "longdate" && DateTime.TryParse(columnInfo.Value.Value, out date))
                                                    {
                                                        XmlHelper.WriteNodeValue(colNode, date.ToString(FileVerification.Model.Enumeration.ExportDataFormat.LongDateWithDash));
                                                    }
                                                    else
                                                    {
                                                        XmlHelper.WriteNodeValue(colNode, columnInfo.Value.Value);
                                                    }
                                                }
                                                else
                                                {
                                                    // An empty yesorno field gets "是" only when
                                                    // OutputFormat is exactly the empty string, because
                                                    // a null OutputFormat does not equal "". Other empty
                                                    // fields produce a column element with no value
                                                    // written.
                                                    if (columnInfoValidate.Type == "yesorno" || (columnInfoValidate.InputValid ?? "").Contains("yesorno"))
                                                    {
                                                        if (columnInfoValidate.OutputFormat == "")
                                                        {
                                                            XmlHelper.WriteNodeValue(colNode, "是");
                                                        }
                                                    }
                                                }
                                                // Every written column carries Index = cols, an NID
                                                // built from the table code and cols, and an
                                                // attribute named by AttributeNameInXml that holds
                                                // the column's field name.
                                                XmlHelper.WriteAttribute(destDocument, cols.ToString(), colNode, "Index"); //列ID
                                                string coNGcode = CheckAndGenerateUtil.GetColumnCode(tableValidate.Code, cols);
                                                XmlHelper.WriteAttribute(destDocument, coNGcode, colNode, "NID");
                                                XmlHelper.WriteAttribute(destDocument, columnInfo.Value.Name, colNode, tableValidate.AttributeNameInXml);
                                                rowNode.AppendChild(colNode);
                                                cols++;
                                            }
                                        }
                                    }

                                    // This check uses the string flag on TableValidate, not the
                                    // bool on ProjectTable. The extra XH column takes the next
                                    // cols value, which is already one past the last data column.
                                    if (tableValidate.IsOr == "1")
                                    {
                                        // xh restarts at 0 when the PId differs from the previous
                                        // IsOr row, and rises by one when the Id changes. For
                                        // example, tables A then B under PId P give every row of A
                                        // XH 1 and every row of B XH 2, and a table under a new
                                        // PId starts again at 1.
                                        if (preid != tableValidate.PId)//前一个表行 PID改变
                                        {
                                            xh = 0;
                                        }
                                        preid = tableValidate.PId;
                                        if (curlb != tableValidate.Id)//层
                                        {
                                            xh++;
                                        }
                                        curlb = tableValidate.Id;

                                        XmlNode coNode = destDocument.CreateElement("XH");
                                        XmlHelper.WriteNodeValue(coNode, xh.ToString());
                                        XmlHelper.WriteAttribute(destDocument, cols.ToString(), coNode, "Index");
                                        string coNGcode = CheckAndGenerateUtil.GetColumnCode(tableValidate.Code, cols);
                                        XmlHelper.WriteAttribute(destDocument, coNGcode, coNode, "NID");
                                        XmlHelper.WriteAttribute(destDocument, "XH", coNode, tableValidate.AttributeNameInXml);
                                        rowNode.AppendChild(coNode);
                                    }
                                }
                                // The row is appended even when it has no column list, in which
                                // case it holds only its Index and NID. n advances once per row.
                                tableParentNode.AppendChild(rowNode);
                                n++;
                            }
                        }
                        #endregion

                    }
                }
                #endregion

                #region 写入头晚
                // The header block is rebuilt from scratch: it is emptied, and one XH wrapper is
                // added with Index 1 and NID GetJGCode(1). The wrapper holds thirteen XH items
                // whose Index and NID run from 1 to 13, each with a fixed Code and a value taken
                // from the first ProjectInfoList entry of the matching name. If the block is
                // absent, this whole step is skipped.
                XmlNode basenode = destDocument.SelectSingleNode("/Betl/JBXX");
                if (basenode != null)
                {
                    basenode.InnerXml = string.Empty;
                    int y = 1;
                    XmlNode xmlNode1 = destDocument.CreateElement("XH");
                    XmlHelper.WriteAttribute(destDocument, y.ToString(), xmlNode1, "Index");
                    string coNGcode = CheckAndGenerateUtil.GetJGCode(y);
                    XmlHelper.WriteAttribute(destDocument, coNGcode, xmlNode1, "NID");
                    XmlNode itemNode = destDocument.CreateElement("XH");
                    XmlHelper.WriteNodeValue(itemNode, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "工程编号").Select(t => t.Value).FirstOrDefault());

                    // Item indexes restart at 1 inside the wrapper, independent of the wrapper's
                    // own Index.
                    y = 1;
                    XmlHelper.WriteAttribute(destDocument, y.ToString(), itemNode, "Index");
                    XmlHelper.WriteAttribute(destDocument, "1", itemNode, "NID");
                    XmlHelper.WriteAttribute(destDocument, "NUMBER_OF_PROJECT", itemNode, "Code");
                    xmlNode1.AppendChild(itemNode);
                    y++;
                    itemNode = destDocument.CreateElement("XH");
                    XmlHelper.WriteAttribute(destDocument, y.ToString(), itemNode, "Index");
                    XmlHelper.WriteAttribute(destDocument, "2", itemNode, "NID");
                    XmlHelper.WriteAttribute(destDocument, "ISSUING_DATE", itemNode, "Code");

                    // The issuing date is written only when present, in the LongDateWithoutDash
                    // format. DateTime.Parse throws on unparsable text and aborts the export.
                    string valuestr = currentProjectInfo.ProjectInfoList.Where(t => t.Name == "编制日期").Select(t => t.Value).FirstOrDefault();
                    if (!string.IsNullOrEmpty(valuestr))
                    {
                        XmlHelper.WriteNodeValue(itemNode, DateTime.Parse(valuestr).ToString(FileVerification.Model.Enumeration.ExportDataFormat.LongDateWithoutDash));
                    }
                    xmlNode1.AppendChild(itemNode);
                    y++;
                    itemNode = destDocument.CreateElement("XH");
                    XmlHelper.WriteAttribute(destDocument, y.ToString(), itemNode, "Index");
                    XmlHelper.WriteAttribute(destDocument, "3", itemNode, "NID");
                    XmlHelper.WriteAttribute(destDocument, "PROJECTNAME", itemNode, "Code");
                    XmlHelper.WriteNodeValue(itemNode, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "工程项目名称/标段").Select(t => t.Value).FirstOrDefault());
                    xmlNode1.AppendChild(itemNode);

                    y++;
                    itemNode = destDocument.CreateElement("XH");
                    XmlHelper.WriteAttribute(destDocument, y.ToString(), itemNode, "Index");
                    XmlHelper.WriteAttribute(destDocument, "4", itemNode, "NID");
                    XmlHelper.WriteAttribute(destDocument, "BIDDERNAME", itemNode, "Code");
                    XmlHelper.WriteNodeValue(itemNode, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "投标单位名称").Select(t => t.Value).FirstOrDefault());
                    xmlNode1.AppendChild(itemNode);
                    y++;
                    itemNode = destDocument.CreateElement("XH");
                    XmlHelper.WriteAttribute(destDocument, y.ToString(), itemNode, "Index");
                    XmlHelper.WriteAttribute(destDocument, "5", itemNode, "NID");
                    XmlHelper.WriteAttribute(destDocument, "LXR", itemNode, "Code");
                    XmlHelper.WriteNodeValue(itemNode, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "联系人姓名").Select(t => t.Value).FirstOrDefault());
                    xmlNode1.AppendChild(itemNode);
                    y++;
                    itemNode = destDocument.CreateElement("XH");
                    XmlHelper.WriteAttribute(destDocument, y.ToString(), itemNode, "Index");
                    XmlHelper.WriteAttribute(destDocument, "6", itemNode, "NID");
                    XmlHelper.WriteAttribute(destDocument, "LXRDZ", itemNode, "Code");
                    XmlHelper.WriteNodeValue(itemNode, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "联系人地址").Select(t => t.Value).FirstOrDefault());
                    xmlNode1.AppendChild(itemNode);
                    y++;
                    itemNode = destDocument.CreateElement("XH");
                    XmlHelper.WriteAttribute(destDocument, y.ToString(), itemNode, "Index");
                    XmlHelper.WriteAttribute(destDocument, "7", itemNode, "NID");
                    XmlHelper.WriteAttribute(destDocument, "YZBM", itemNode, "Code");
                    XmlHelper.WriteNodeValue(itemNode, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "邮政编码").Select(t => t.Value).FirstOrDefault());
                    xmlNode1.AppendChild(itemNode);
                    y++;
                    itemNode = destDocument.CreateElement("XH");
                    XmlHelper.WriteAttribute(destDocument, y.ToString(), itemNode, "Index");
                    XmlHelper.WriteAttribute(destDocument, "8", itemNode, "NID");
                    XmlHelper.WriteAttribute(destDocument, "LXRLXDH", itemNode, "Code");
                    XmlHelper.WriteNodeValue(itemNode, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "联系人联系电话").Select(t => t.Value).FirstOrDefault());
                    xmlNode1.AppendChild(itemNode);
                    y++;
                    itemNode = destDocument.CreateElement("XH");
                    XmlHelper.WriteAttribute(destDocument, y.ToString(), itemNode, "Index");
                    XmlHelper.WriteAttribute(destDocument, "9", itemNode, "NID");
                    XmlHelper.WriteAttribute(destDocument, "LXRSJ", itemNode, "Code");
                    XmlHelper.WriteNodeValue(itemNode, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "联系人手机").Select(t => t.Value).FirstOrDefault());
                    xmlNode1.AppendChild(itemNode);
                    y++;
                    itemNode = destDocument.CreateElement("XH");
                    XmlHelper.WriteAttribute(destDocument, y.ToString(), itemNode, "Index");
                    XmlHelper.WriteAttribute(destDocument, "10", itemNode, "NID");
                    XmlHelper.WriteAttribute(destDocument, "LXRCZ", itemNode, "Code");
                    XmlHelper.WriteNodeValue(itemNode, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "联系人传真").Select(t => t.Value).FirstOrDefault());
                    xmlNode1.AppendChild(itemNode);
                    y++;
                    itemNode = destDocument.CreateElement("XH");
                    XmlHelper.WriteAttribute(destDocument, y.ToString(), itemNode, "Index");
                    XmlHelper.WriteAttribute(destDocument, "11", itemNode, "NID");
                    XmlHelper.WriteAttribute(destDocument, "LXREMAIL", itemNode, "Code");
                    XmlHelper.WriteNodeValue(itemNode, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "联系人E-mail").Select(t => t.Value).FirstOrDefault());
                    xmlNode1.AppendChild(itemNode);
                    y++;
                    itemNode = destDocument.CreateElement("XH");
                    XmlHelper.WriteAttribute(destDocument, y.ToString(), itemNode, "Index");
                    XmlHelper.WriteAttribute(destDocument, "12", itemNode, "NID");
                    XmlHelper.WriteAttribute(destDocument, "LXRQQ", itemNode, "Code");
                    // Like the issuing date, this item is written only when non-empty. The
                    // remaining items pass their looked-up value directly, even when no entry was
                    // found.
                    valuestr = currentProjectInfo.ProjectInfoList.Where(t => t.Name == "联系人QQ").Select(t => t.Value).FirstOrDefault();
                    if (!string.IsNullOrEmpty(valuestr))
                    {
                        // The QQ number is written as it is.
                        XmlHelper.WriteNodeValue(itemNode, valuestr);
                    }
                    xmlNode1.AppendChild(itemNode);
                    y++;
                    itemNode = destDocument.CreateElement("XH");
                    XmlHelper.WriteAttribute(destDocument, y.ToString(), itemNode, "Index");
                    XmlHelper.WriteAttribute(destDocument, "13", itemNode, "NID");
                    XmlHelper.WriteAttribute(destDocument, "LXRWEIXIN", itemNode, "Code");
                    XmlHelper.WriteNodeValue(itemNode, currentProjectInfo.ProjectInfoList.Where(t => t.Name == "联系人微信").Select(t => t.Value).FirstOrDefault());
                    xmlNode1.AppendChild(itemNode);
                    // The wrapper is attached only after all thirteen items have been added to it.
                    basenode.AppendChild(xmlNode1);
                }

                #endregion


                #region 写声明近义词
                // The bidder name is the first entry with this name, or null when absent. The same
                // value goes into every pledge node below.
                string sm = currentProjectInfo.ProjectInfoList.Where(t => t.Name == "投标单位名称").Select(t => t.Value).FirstOrDefault();
                // Every CONTENT node in the document is visited. An existing VALUE child is
                // overwritten; otherwise a new XH item with Code VALUES and Index and NID 1 is
                // appended to hold the name.
                foreach (XmlNode chg in destDocument.SelectNodes("//CONTENT")) // 承诺信息
                {
                    XmlNode c = chg.SelectSingleNode("./VALUE");
                    if (c != null)
                    {
                        XmlHelper.WriteNodeValue(c, sm);
                    }
                    else
                    {
                        // Reusing elem is harmless here, because all the root attributes were
                        // already set earlier.
                        elem = destDocument.CreateElement("XH");

                        XmlHelper.WriteAttribute(destDocument, "1", elem, "Index");

                        XmlHelper.WriteAttribute(destDocument, "1", elem, "NID");

                        XmlHelper.WriteAttribute(destDocument, "VALUES", elem, "Code");

                        XmlHelper.WriteNodeValue(elem, sm);
                        chg.AppendChild(elem);
                    }
                }
                // Same handling for INDEXPROMISE nodes, except that the existing child looked up
                // is VALUES.
                foreach (XmlNode chg in destDocument.SelectNodes("//INDEXPROMISE")) // 承诺信息
                {
                    XmlNode c = chg.SelectSingleNode("./VALUES");
                    if (c != null)
                    {
                        XmlHelper.WriteNodeValue(c, sm);
                    }
                    else
                    {
                        elem = destDocument.CreateElement("XH");

                        XmlHelper.WriteAttribute(destDocument, "1", elem, "Index");

                        XmlHelper.WriteAttribute(destDocument, "1", elem, "NID");

                        XmlHelper.WriteAttribute(destDocument, "VALUES", elem, "Code");

                        XmlHelper.WriteNodeValue(elem, sm);
                        chg.AppendChild(elem);
                    }
                }
                #endregion
                #region 附件
                // The attachment list is rebuilt from scratch. When FJXX is absent, no attachment
                // data is written at all.
                var attachNode = destDocument.SelectSingleNode("/Betl/FJXX");
                if (attachNode != null)
                {
                    attachNode.InnerXml = string.Empty;
                    // A null or empty attachment list leaves FJXX present but empty.
                    if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                    {
                        int i = 1;
                        // Disabled attachments are filtered out before numbering, so the enabled
                        // ones are numbered 1, 2, 3 and so on without gaps.
                        foreach (AttachmentFileInfo attachment in currentProjectInfo.AttachmentFileInfoList.Where(t => t.IsEnable))
                        {
                            XmlNode xmlNode1 = destDocument.CreateElement("XH");
                            XmlHelper.WriteAttribute(destDocument, i.ToString(), xmlNode1, "Index");
                            // The NID is the number padded to three digits, so 7 becomes "007" and
                            // 12 becomes "012", while 1234 stays "1234".
                            XmlHelper.WriteAttribute(destDocument, i.ToString().PadLeft(3, '0'), xmlNode1, "NID");
                            XmlNode itemNode = destDocument.CreateElement("XH");
                            XmlHelper.WriteAttribute(destDocument, "1", itemNode, "Index");
                            XmlHelper.WriteAttribute(destDocument, "1", itemNode, "NID");
                            XmlHelper.WriteAttribute(destDocument, "ID", itemNode, "Code");
                            XmlHelper.WriteNodeValue(itemNode, i.ToString());
                            xmlNode1.AppendChild(itemNode);
                            // The increment comes after the ID child is written, so the wrapper's
                            // Index and NID and the ID value all share the same number.
                            i++;
                            itemNode = destDocument.CreateElement("XH");
                            XmlHelper.WriteAttribute(destDocument, "2", itemNode, "Index");
                            XmlHelper.WriteAttribute(destDocument, "2", itemNode, "NID");
                            XmlHelper.WriteAttribute(destDocument, "ATTACHNAME", itemNode, "Code");
                            XmlHelper.WriteNodeValue(itemNode, attachment.FileName);
                            xmlNode1.AppendChild(itemNode);
                            itemNode = destDocument.CreateElement("XH");
                            XmlHelper.WriteAttribute(destDocument, "3", itemNode, "Index");
                            XmlHelper.WriteAttribute(destDocument, "3", itemNode, "NID");
                            XmlHelper.WriteAttribute(destDocument, "IDFILE", itemNode, "Code");
                            // Every attachment is marked with the same fixed IDFILE text, whatever
                            // its FileName.
                            XmlHelper.WriteNodeValue(itemNode, "非加密文件");
                            xmlNode1.AppendChild(itemNode);
                            attachNode.AppendChild(xmlNode1);
                        }
                    }
                }
                #endregion
                // Overwrites the file loaded at the start, and is reached only when every earlier
                // step completed without throwing.
                destDocument.Save(destPath);
                result = true;
            }
            catch (Exception ex)
            {
                // The caller receives only the exception message, while the log records the full
                // exception including its stack trace.
                errorMsg = ex.Message;
                LogHelper.WriteLog("导出数据出错，原因：" + ex);
                return false;
            }
            // True only when the save above ran, since every failure returns false from the catch
            // block.
            return result;

        }
        #endregion




    }
}
