/*
 * Fills a bid-file XML template in place and saves it back to the same path. GenerateFileBid loads
 * destPath and stamps root attributes: the entry assembly's company, a bid section code from an
 * attachment, hardware strings and the current time. It then writes single-valued project fields,
 * repeating table rows, a fixed evaluation row, project-number notes and an attachment list into
 * nodes located by config XPaths or fixed paths. Project fields and table columns are matched to
 * ValidateInfo config entries by Id, and tables are matched to xElementConfig elements by their
 * preferenceID attribute. Counters such as order and index carry over from one table to the next.
 * An exception at any step stops the run before saving, puts its message in errorMsg, logs it and
 * returns false.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;

namespace FileVerification.DataService.Areas.Sl
{
    /// <summary>
    /// 第二类评标文件生成逻辑类
    /// </summary>
    public partial class DataGenerateService_Sl : IDataGenerateService
    {
        /// <summary>
        /// Reads the template already at destPath, fills it from currentProjectInfo, and overwrites
        /// the same file. It uses validInfoList and validTableList for field settings and
        /// xElementConfig for table locations. NoInlining keeps the JIT from inlining this method
        /// into its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GenerateFileBid(out string errorMsg,
            BidderFileInfo currentProjectInfo,
            string destPath,
            XElement xElementConfig,
            ThreadSafeObservableCollection<ValidateInfo> validInfoList,
            ThreadSafeObservableCollection<TableValidate> validTableList = null,
            BunchInfo bunchInfo = null,
            ThreadSafeObservableCollection<SelectInfo> SelectList = null,
            string templateXmlPath = "")
        {
            bool result = false;
            // errorMsg is an out parameter, so it must be assigned before any return. It stays
            // empty on success, and result becomes true only after the save succeeds.
            errorMsg = "";
            try
            {
                XmlDocument xmlDocRes = new XmlDocument();
                // With no resolver, DTDs or other external resources that the template refers to
                // are not fetched while it loads.
                xmlDocRes.XmlResolver = null;
                xmlDocRes.Load(destPath);
                XmlElement xmlRoot = xmlDocRes.DocumentElement;
                string companyName = "";
                // GetEntryAssembly can return null, and the company name then stays empty.
                // Otherwise the first AssemblyCompanyAttribute of the entry executable, not of
                // this library, supplies the value.
                Assembly assembly = Assembly.GetEntryAssembly();
                if (assembly != null)
                {
                    object[] customAttributes = assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                    if (customAttributes != null && customAttributes.Length > 0)
                    {
                        companyName = ((AssemblyCompanyAttribute)customAttributes[0]).Company;
                    }
                }

                // The root BIDSECTIONCODE attribute is written only when an attachment of type
                // BidSectionCodeValidate exists and its file is on disk. Otherwise the template's
                // existing attribute is left as it is.
                string bidSectionCode = "81001";
                var attachment = currentProjectInfo.AttachmentFileInfoList.FirstOrDefault(t => t.AttachmentType == AttachmentType.BidSectionCodeValidate);
                if (attachment != null)
                {
                    // The path is built by plain concatenation, so AttachmentDir must end with a
                    // directory separator or RelativePath must start with one.
                    var tempXmlPath = currentProjectInfo.AttachmentDir + attachment.RelativePath;
                    if (System.IO.File.Exists(tempXmlPath))
                    {
                        // The code is the Code attribute of the loaded attachment XML, as read by
                        // XmlHelper.GetXmlAttributeValue.
                        bidSectionCode = XmlHelper.GetXmlAttributeValue(XElement.Load(tempXmlPath), "Code");
                        xmlRoot.SetAttribute("BIDSECTIONCODE", bidSectionCode);//标段码
                    }
                }

                xmlRoot.SetAttribute("ApplicationNaturalName", companyName);//应用系统开发商
                // The CPU, network card and disk strings from HardwareHelper pass through
                // XmlHelper.FormartXmlSpecString before they are stored as root attributes.
                xmlRoot.SetAttribute("CPU", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                xmlRoot.SetAttribute("MAC", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                xmlRoot.SetAttribute("DISK", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                // Uses local machine time on a 24-hour clock.
                xmlRoot.SetAttribute("ImportSoftwareDeviceCodeDateTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                // When consortiums are not accepted, the bidder-type entry is forced to an empty
                // value: an existing entry is blanked, or a new one is appended to the caller's
                // ProjectInfoList. This must run before the main loop below, which then clears the
                // matching node because the value is empty.
                if (!currentProjectInfo.IsAcceptConsortium)
                {
                    var info = new ProjectNumberInfo { Name = "投标人类型" };

                    ValidateInfo valid = validInfoList.FirstOrDefault(t => t.Name == "投标人类型");
                    var tmpTimeList = currentProjectInfo.ProjectInfoList.Where(t => t.Name == "投标人类型");
                    var time = tmpTimeList.FirstOrDefault();
                    if (time == null && valid != null)
                    {
                        // Only added when the config has an entry with this name, since the main
                        // loop matches entries to config items by Id.
                        info.Id = valid.Id;
                        info.Value = "";
                        currentProjectInfo.ProjectInfoList.Add(info);
                    }
                    else if (time != null)
                    {
                        time.Value = "";
                    }
                }

                // Writes each single-valued project entry into the node found by its config item's
                // XmlNodePath. An entry is skipped, and its template node keeps its content, in
                // four cases: it has no config item with its Id, the item has IsEvaluate "1", the
                // path is empty, or the path matches nothing.
                foreach (var item in currentProjectInfo.ProjectInfoList)
                {
                    var validatItem = validInfoList.FirstOrDefault(t => t.Id == item.Id);
                    if (validatItem == null || validatItem.IsEvaluate == "1") continue;

                    var xpath = validatItem.XmlNodePath;

                    if (string.IsNullOrEmpty(xpath)) continue;

                    // SelectSingleNode returns only the first node the path matches, so only that
                    // node is written.
                    var nodeList = xmlDocRes.SelectSingleNode(xpath);
                    if (nodeList == null) continue;

                    // A hidden entry linked to another field (non-empty LinkID) is skipped unless
                    // it is a "cl" item whose XmlSaveType is not "iscontent". Skipping leaves the
                    // template node unchanged rather than blank.
                    if (!string.IsNullOrEmpty(validatItem.LinkID) && item.IsHide && (validatItem.Type != "cl" || validatItem.XmlSaveType == "iscontent"))
                    {
                        continue;
                    }

                    // Empty values are written before any type check. This clears the node and
                    // keeps empty strings away from the date conversion below.
                    if (string.IsNullOrEmpty(item.Value))
                    {
                        XmlHelper.WriteNodeValue(nodeList, item.Value);
                        continue;
                    }

                    var value = "";
                    // Any type containing "date" is converted. Exactly "date" gives yyyy-MM-dd,
                    // and every other date type gives yyyy-MM-dd HH:mm:ss. Convert.ToDateTime
                    // throws on text it cannot parse, and the catch then ends the whole run with
                    // false.
                    if (validatItem.Type.Contains("date"))
                    {
                        if (validatItem.Type == "date")
                        {
                            var dateTime = Convert.ToDateTime(item.Value);
                            value = dateTime.ToString("yyyy-MM-dd");
                        }
                        else
                        {
                            var dateTime = Convert.ToDateTime(item.Value);
                            value = dateTime.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                    }
                    else if (validatItem.WordFieldName == "I000075" && !currentProjectInfo.IsAcceptConsortium)
                    {
                        value = "";
                    }
                    else
                    {
                        value = item.Value;
                    }

                    XmlHelper.WriteNodeValue(nodeList, value);
                }

                // These counters are shared across all tables. index and the two Id trackers
                // number IsOr tables, optionParentTablesCodes remembers which parent nodes were
                // already cleared, and order with orderTableCode numbers rows.
                var index = 0;
                string tableValidId = "";
                string prentTableId = "";
                var optionParentTablesCodes = new List<string>();
                var order = 1;
                var orderTableCode = "";

                foreach (var tableItem in currentProjectInfo.ProjectTableList)
                {
                    // The table's config element is looked up two levels deep under xElementConfig
                    // by its preferenceID attribute. A table with no matching element, or with no
                    // non-empty xpath, is skipped before the order counter is touched.
                    var xElementTable = xElementConfig.Elements("element").Elements("element").FirstOrDefault(t => t.Attribute("preferenceID").Value == tableItem.Id);

                    if (xElementTable == null || xElementTable.Attribute("xpath") == null || string.IsNullOrEmpty(xElementTable.Attribute("xpath").Value)) continue;

                    var parentNodeXpath = xElementTable.Attribute("xpath").Value;
                    var parentXmlNode = xmlDocRes.SelectSingleNode(parentNodeXpath);
                    if (parentXmlNode == null)
                    {
                        parentXmlNode = xmlDocRes.CreateElement(tableItem.Name);
                    }

                    // A parent node is emptied only the first time its xpath is seen. Several
                    // tables sharing one parent therefore append their rows one after another, and
                    // a later table does not wipe an earlier table's rows.
                    if (!optionParentTablesCodes.Contains(parentNodeXpath))
                    {
                        parentXmlNode.InnerXml = "";
                        optionParentTablesCodes.Add(parentNodeXpath);
                    }

                    // Row numbering restarts at 1 unless this table is IsOr and has the same Code
                    // as the previous table handled. For example, two consecutive IsOr tables with
                    // one Code and two rows each get orderNum 1, 2, 3, 4. orderTableCode is
                    // updated even for a table without rows, so such a table still links its
                    // neighbours.
                    if (!tableItem.IsOr || orderTableCode != tableItem.Code)
                    {
                        order = 1;
                    }
                    orderTableCode = tableItem.Code;

                    if (tableItem.TabRows == null)
                        continue;

                    foreach (var rowItem in tableItem.TabRows)
                    {
                        // The table's validation settings supply the row element name, the Code
                        // used for column UUIDs, the attribute name for column names, and the IsOr
                        // flag.
                        var validTable = validTableList.FirstOrDefault(t => t.Id == tableItem.Id);
                        XmlElement textRepeat = xmlDocRes.CreateElement(validTable.XmlRowName);

                        // Each row carries its order as orderNum, plus a UUID that
                        // CheckAndGenerateUtil.GetJGCode derives from that same order.
                        XmlHelper.WriteAttribute(xmlDocRes, order.ToString(), textRepeat, "orderNum");
                        var uId = CheckAndGenerateUtil.GetJGCode(order);
                        XmlHelper.WriteAttribute(xmlDocRes, uId, textRepeat, "UUID");

                        if (rowItem.TabRows != null)
                        {
                            // columnOrder advances only for columns that are actually written. A
                            // column with no config item, a hidden config item or an empty
                            // XmlNodePath is skipped without using a number, so orderNum and the
                            // UUID have no gaps.
                            int columnOrder = 1;
                            foreach (var columnItem in rowItem.TabRows)
                            {
                                var configColumnItem = validInfoList.FirstOrDefault(t => t.Id == columnItem.Key);
                                if (configColumnItem == null || configColumnItem.IsHide) continue;

                                var xmlPath = configColumnItem.XmlNodePath;

                                if (string.IsNullOrEmpty(xmlPath)) continue;

                                // Here XmlNodePath is used as the element name of the cell, not as
                                // an XPath.
                                XmlElement textElement = xmlDocRes.CreateElement(xmlPath);
                                // Checkbox cells always get content: "√" when the stored value is
                                // "1", and a full-width space otherwise, even when no value is
                                // stored.
                                if (configColumnItem.TypeInword == "cl")
                                {
                                    var isChecked = columnItem.Value != null && !string.IsNullOrEmpty(columnItem.Value.Value) && columnItem.Value.Value.ToLower() == "1";
                                    XmlHelper.WriteNodeValue(textElement, isChecked ? "√" : "　");
                                }
                                else if (tableItem.IsOr && configColumnItem.Identity == "1")
                                {
                                    XmlHelper.WriteNodeValue(textElement, order.ToString());
                                }
                                else if (columnItem.Value != null && !string.IsNullOrEmpty(columnItem.Value.Value))
                                {
                                    // Date types are formatted only when DateTime.TryParse
                                    // succeeds; text that fails to parse falls through to the last
                                    // branch and is written unchanged. "hcdate" uses the config
                                    // OutputFormat when it is set, and the yyyy年MM月dd日 pattern
                                    // otherwise.
                                    DateTime outDateTime;
                                    if (configColumnItem.Type == "date" && DateTime.TryParse(columnItem.Value.Value, out outDateTime))
                                    {
                                        XmlHelper.WriteNodeValue(textElement, outDateTime.ToString("yyyy-MM-dd"));
                                    }
                                    else if (configColumnItem.Type == "hcdate" && DateTime.TryParse(columnItem.Value.Value, out outDateTime))
                                    {
                                        if (!string.IsNullOrEmpty(configColumnItem.OutputFormat))
                                        {
                                            XmlHelper.WriteNodeValue(textElement, outDateTime.ToString(configColumnItem.OutputFormat));
                                        }
                                        else
                                        {
                                            XmlHelper.WriteNodeValue(textElement, outDateTime.ToString("yyyy年MM月dd日"));
                                        }
                                    }
                                    else if (configColumnItem.Type == "急date" && DateTime.TryParse(columnItem.Value.Value, out outDateTime))
                                    {
                                        XmlHelper.WriteNodeValue(textElement, outDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                                    }
                                    else
                                    {
                                        XmlHelper.WriteNodeValue(textElement, columnItem.Value.Value);
                                    }
                                }
                                else if (configColumnItem.Type == "str" || (configColumnItem.InputValid ?? "").Contains("var_FSR"))
                                {
                                    if (configColumnItem.OutputFormat == "[金额大写]")
                                    {
                                        XmlHelper.WriteNodeValue(textElement, "零万零仟零佰零拾零万零仟零佰零拾零元整");
                                    }
                                }

                                XmlHelper.WriteAttribute(xmlDocRes, columnOrder.ToString(), textElement, "orderNum");
                                // The column UUID comes from CheckAndGenerateUtil.GetColumnCode,
                                // using the table's Code and the column position.
                                var cId = CheckAndGenerateUtil.GetColumnCode(validTable.Code, columnOrder);
                                XmlHelper.WriteAttribute(xmlDocRes, cId, textElement, "UUID");
                                // The name attribute is written only when a stored value entry exists.
                                if (columnItem.Value != null)
                                    XmlHelper.WriteAttribute(xmlDocRes, columnItem.Value.Name, textElement, validTable.AttributeNameInXml);

                                textRepeat.AppendChild(textElement);
                                columnOrder++;
                            }

                            // For IsOr tables, one extra I000027 cell holding a group index is
                            // appended after the last written column. index resets to 0 when the
                            // parent id (PId) changes and rises by one when the table Id changes,
                            // so every row of a table shares one index. For example, tables A and
                            // B under one PId give 1 to A's rows and 2 to B's rows, and a later
                            // table under another PId restarts at 1.
                            if (validTable.IsOr == "1")
                            {
                                if (prentTableId != validTable.PId)
                                {
                                    index = 0;
                                }

                                prentTableId = validTable.PId;

                                if (tableValidId != validTable.Id)
                                {
                                    index++;
                                }

                                tableValidId = validTable.Id;

                                // This cell reuses columnOrder, which after the loop is one past
                                // the last written column, for its orderNum and UUID. Its name
                                // attribute is the literal Index.
                                XmlElement textElement = xmlDocRes.CreateElement("I000027");
                                XmlHelper.WriteNodeValue(textElement, index.ToString());
                                XmlHelper.WriteAttribute(xmlDocRes, columnOrder.ToString(), textElement, "orderNum");
                                var indexCId = CheckAndGenerateUtil.GetColumnCode(validTable.Code, columnOrder);
                                XmlHelper.WriteAttribute(xmlDocRes, indexCId, textElement, "UUID");

                                XmlHelper.WriteAttribute(xmlDocRes, "Index", textElement, validTable.AttributeNameInXml);
                                textRepeat.AppendChild(textElement);
                            }
                        }

                        // The row is appended even when it has no cells, and order advances for
                        // every row.
                        parentXmlNode.AppendChild(textRepeat);
                        order++;
                    }
                }

                // When this fixed path exists, its evaluation section is rebuilt from scratch. The
                // content is cleared and one A2500 row is added with fifteen I000027 cells,
                // orderNum 1 to 15. Each cell is filled from the first ProjectInfoList entry with
                // a given Name.
                var xmlNodeEvaluate = xmlDocRes.SelectSingleNode("AW00/B0000000000050/B5000000000051/A3069/A2213");
                if (xmlNodeEvaluate != null)
                {
                    xmlNodeEvaluate.InnerXml = string.Empty;
                    int orderNumber = 1;
                    XmlNode xmlNodeEvaluateGury = xmlDocRes.CreateElement("A2500");
                    XmlHelper.WriteAttribute(xmlDocRes, orderNumber.ToString(), xmlNodeEvaluateGury, "orderNum");
                    // The row UUID comes from GetJGCode(1), the same generator used for table
                    // rows.
                    var cId = CheckAndGenerateUtil.GetJGCode(orderNumber);
                    XmlHelper.WriteAttribute(xmlDocRes, cId, xmlNodeEvaluateGury, "UUID");

                    XmlNode fieldNode = xmlDocRes.CreateElement("I000027");
                    XmlHelper.WriteNodeValue(fieldNode, currentProjectInfo.ProjectInfoList.Where(x => x.Name == "项目编号").Select(n => n.Value).FirstOrDefault());
                    var numberValidId = 1;
                    XmlHelper.WriteAttribute(xmlDocRes, numberValidId.ToString(), fieldNode, "orderNum");
                    XmlHelper.WriteAttribute(xmlDocRes, "A010038037", fieldNode, "UUID");
                    XmlHelper.WriteAttribute(xmlDocRes, "A采购项目的编号", fieldNode, "name");
                    xmlNodeEvaluateGury.AppendChild(fieldNode);

                    numberValidId++;
                    fieldNode = xmlDocRes.CreateElement("I000027");
                    XmlHelper.WriteAttribute(xmlDocRes, numberValidId.ToString(), fieldNode, "orderNum");
                    XmlHelper.WriteAttribute(xmlDocRes, "UUID_02", fieldNode, "UUID");
                    XmlHelper.WriteAttribute(xmlDocRes, "NAME_02", fieldNode, "name");
                    // DateTime.Parse throws on non-empty text it cannot read, and that ends the
                    // run through the catch. An absent or empty value leaves the cell empty.
                    var dateValue = currentProjectInfo.ProjectInfoList.Where(m => m.Name == "FIELD_02").Select(n => n.Value).FirstOrDefault();
                    if (!string.IsNullOrEmpty(dateValue))
                    {
                        XmlHelper.WriteNodeValue(fieldNode, DateTime.Parse(dateValue).ToString("yyyy-MM-dd"));
                    }
                    xmlNodeEvaluateGury.AppendChild(fieldNode);

                    numberValidId++;
                    fieldNode = xmlDocRes.CreateElement("I000027");
                    XmlHelper.WriteAttribute(xmlDocRes, numberValidId.ToString(), fieldNode, "orderNum");
                    XmlHelper.WriteAttribute(xmlDocRes, "UUID_03", fieldNode, "UUID");
                    XmlHelper.WriteAttribute(xmlDocRes, "NAME_03", fieldNode, "name");
                    XmlHelper.WriteNodeValue(fieldNode, currentProjectInfo.ProjectInfoList.Where(m => m.Name == "FIELD_03").Select(n => n.Value).FirstOrDefault());
                    xmlNodeEvaluateGury.AppendChild(fieldNode);

                    numberValidId++;
                    fieldNode = xmlDocRes.CreateElement("I000027");
                    XmlHelper.WriteAttribute(xmlDocRes, numberValidId.ToString(), fieldNode, "orderNum");
                    XmlHelper.WriteAttribute(xmlDocRes, "UUID_04", fieldNode, "UUID");
                    XmlHelper.WriteAttribute(xmlDocRes, "NAME_04", fieldNode, "name");
                    XmlHelper.WriteNodeValue(fieldNode, currentProjectInfo.ProjectInfoList.Where(m => m.Name == "FIELD_04").Select(n => n.Value).FirstOrDefault());
                    xmlNodeEvaluateGury.AppendChild(fieldNode);

                    numberValidId++;
                    fieldNode = xmlDocRes.CreateElement("I000027");
                    XmlHelper.WriteAttribute(xmlDocRes, numberValidId.ToString(), fieldNode, "orderNum");
                    XmlHelper.WriteAttribute(xmlDocRes, "UUID_05", fieldNode, "UUID");
                    XmlHelper.WriteAttribute(xmlDocRes, "A原标段（包）的标段信息", fieldNode, "name");
                    XmlHelper.WriteNodeValue(fieldNode, currentProjectInfo.ProjectInfoList.Where(m => m.Name == "FIELD_05").Select(n => n.Value).FirstOrDefault());
                    xmlNodeEvaluateGury.AppendChild(fieldNode);

                    numberValidId++;
                    fieldNode = xmlDocRes.CreateElement("I000027");
                    XmlHelper.WriteAttribute(xmlDocRes, numberValidId.ToString(), fieldNode, "orderNum");
                    XmlHelper.WriteAttribute(xmlDocRes, "UUID_06", fieldNode, "UUID");
                    XmlHelper.WriteAttribute(xmlDocRes, "NAME_06", fieldNode, "name");
                    XmlHelper.WriteNodeValue(fieldNode, currentProjectInfo.ProjectInfoList.Where(m => m.Name == "FIELD_06").Select(n => n.Value).FirstOrDefault());
                    xmlNodeEvaluateGury.AppendChild(fieldNode);

                    numberValidId++;
                    fieldNode = xmlDocRes.CreateElement("I000027");
                    XmlHelper.WriteAttribute(xmlDocRes, numberValidId.ToString(), fieldNode, "orderNum");
                    XmlHelper.WriteAttribute(xmlDocRes, "UUID_07", fieldNode, "UUID");
                    XmlHelper.WriteAttribute(xmlDocRes, "NAME_07", fieldNode, "name");
                    XmlHelper.WriteNodeValue(fieldNode, currentProjectInfo.ProjectInfoList.Where(m => m.Name == "FIELD_07").Select(n => n.Value).FirstOrDefault());
                    xmlNodeEvaluateGury.AppendChild(fieldNode);

                    numberValidId++;
                    fieldNode = xmlDocRes.CreateElement("I000027");
                    XmlHelper.WriteAttribute(xmlDocRes, numberValidId.ToString(), fieldNode, "orderNum");
                    XmlHelper.WriteAttribute(xmlDocRes, "UUID_08", fieldNode, "UUID");
                    XmlHelper.WriteAttribute(xmlDocRes, "NAME_08", fieldNode, "name");
                    XmlHelper.WriteNodeValue(fieldNode, currentProjectInfo.ProjectInfoList.Where(m => m.Name == "FIELD_08").Select(n => n.Value).FirstOrDefault());
                    xmlNodeEvaluateGury.AppendChild(fieldNode);

                    numberValidId++;
                    fieldNode = xmlDocRes.CreateElement("I000027");
                    XmlHelper.WriteAttribute(xmlDocRes, numberValidId.ToString(), fieldNode, "orderNum");
                    XmlHelper.WriteAttribute(xmlDocRes, "UUID_09", fieldNode, "UUID");
                    XmlHelper.WriteAttribute(xmlDocRes, "NAME_09", fieldNode, "name");
                    XmlHelper.WriteNodeValue(fieldNode, currentProjectInfo.ProjectInfoList.Where(m => m.Name == "FIELD_09").Select(n => n.Value).FirstOrDefault());
                    xmlNodeEvaluateGury.AppendChild(fieldNode);

                    numberValidId++;
                    fieldNode = xmlDocRes.CreateElement("I000027");
                    XmlHelper.WriteAttribute(xmlDocRes, numberValidId.ToString(), fieldNode, "orderNum");
                    XmlHelper.WriteAttribute(xmlDocRes, "UUID_10", fieldNode, "UUID");
                    XmlHelper.WriteAttribute(xmlDocRes, "NAME_10", fieldNode, "name");
                    XmlHelper.WriteNodeValue(fieldNode, currentProjectInfo.ProjectInfoList.Where(m => m.Name == "FIELD_10").Select(n => n.Value).FirstOrDefault());
                    xmlNodeEvaluateGury.AppendChild(fieldNode);

                    numberValidId++;
                    fieldNode = xmlDocRes.CreateElement("I000027");
                    XmlHelper.WriteAttribute(xmlDocRes, numberValidId.ToString(), fieldNode, "orderNum");
                    XmlHelper.WriteAttribute(xmlDocRes, "UUID_11", fieldNode, "UUID");
                    XmlHelper.WriteAttribute(xmlDocRes, "NAME_11", fieldNode, "name");
                    XmlHelper.WriteNodeValue(fieldNode, currentProjectInfo.ProjectInfoList.Where(m => m.Name == "FIELD_11").Select(n => n.Value).FirstOrDefault());
                    xmlNodeEvaluateGury.AppendChild(fieldNode);

                    numberValidId++;
                    fieldNode = xmlDocRes.CreateElement("I000027");
                    XmlHelper.WriteAttribute(xmlDocRes, numberValidId.ToString(), fieldNode, "orderNum");
                    XmlHelper.WriteAttribute(xmlDocRes, "UUID_12", fieldNode, "UUID");
                    XmlHelper.WriteAttribute(xmlDocRes, "NAME_12", fieldNode, "name");
                    XmlHelper.WriteNodeValue(fieldNode, currentProjectInfo.ProjectInfoList.Where(m => m.Name == "FIELD_12").Select(n => n.Value).FirstOrDefault());
                    xmlNodeEvaluateGury.AppendChild(fieldNode);

                    numberValidId++;
                    fieldNode = xmlDocRes.CreateElement("I000027");
                    XmlHelper.WriteAttribute(xmlDocRes, numberValidId.ToString(), fieldNode, "orderNum");
                    XmlHelper.WriteAttribute(xmlDocRes, "UUID_13", fieldNode, "UUID");
                    XmlHelper.WriteAttribute(xmlDocRes, "NAME_13", fieldNode, "name");
                    // The thirteenth cell is formatted using the config item found by the entry's
                    // Id. hcdate uses OutputFormat or yyyy年MM月dd日, and other types use yyyy-MM-dd.
                    // This cell uses TryParse, unlike the second cell, so a missing config item or
                    // unreadable text just leaves the cell empty.
                    var graduationDate = currentProjectInfo.ProjectInfoList.Where(m => m.Name == "FIELD_13").FirstOrDefault();
                    if (graduationDate != null && !string.IsNullOrEmpty(graduationDate.Value))
                    {
                        var graduationValid = validInfoList.FirstOrDefault(t => t.Id == graduationDate.Id);
                        DateTime graduationDateTime;
                        if (graduationValid != null && DateTime.TryParse(graduationDate.Value, out graduationDateTime))
                        {
                            if (graduationValid.Type == "hcdate")
                            {
                                if (!string.IsNullOrEmpty(graduationValid.OutputFormat))
                                {
                                    XmlHelper.WriteNodeValue(fieldNode, graduationDateTime.ToString(graduationValid.OutputFormat));
                                }
                                else
                                {
                                    XmlHelper.WriteNodeValue(fieldNode, graduationDateTime.ToString("yyyy年MM月dd日"));
                                }
                            }
                            else
                            {
                                XmlHelper.WriteNodeValue(fieldNode, graduationDateTime.ToString("yyyy-MM-dd"));
                            }
                        }
                    }
                    xmlNodeEvaluateGury.AppendChild(fieldNode);

                    numberValidId++;
                    fieldNode = xmlDocRes.CreateElement("I000027");
                    XmlHelper.WriteAttribute(xmlDocRes, numberValidId.ToString(), fieldNode, "orderNum");
                    XmlHelper.WriteAttribute(xmlDocRes, "UUID_14", fieldNode, "UUID");
                    XmlHelper.WriteAttribute(xmlDocRes, "NAME_14", fieldNode, "name");
                    XmlHelper.WriteNodeValue(fieldNode, currentProjectInfo.ProjectInfoList.Where(m => m.Name == "FIELD_14").Select(n => n.Value).FirstOrDefault());
                    xmlNodeEvaluateGury.AppendChild(fieldNode);

                    numberValidId++;
                    fieldNode = xmlDocRes.CreateElement("I000027");
                    XmlHelper.WriteAttribute(xmlDocRes, numberValidId.ToString(), fieldNode, "orderNum");
                    XmlHelper.WriteAttribute(xmlDocRes, "UUID_15", fieldNode, "UUID");
                    XmlHelper.WriteAttribute(xmlDocRes, "NAME_15", fieldNode, "name");
                    XmlHelper.WriteNodeValue(fieldNode, currentProjectInfo.ProjectInfoList.Where(m => m.Name == "FIELD_15").Select(n => n.Value).FirstOrDefault());
                    xmlNodeEvaluateGury.AppendChild(fieldNode);

                    xmlNodeEvaluate.AppendChild(xmlNodeEvaluateGury);
                }

                // The explanation text for a changed project number is written into every matching
                // row. It goes into an existing A2182 child (nested A2177 rows) or A2189 child
                // (top-level rows) when there is one, or else into a newly appended I000027 cell.
                // The text is null when no entry with this name exists.
                var newProjectNumber = currentProjectInfo.ProjectInfoList.Where(t => t.Name == "更换项目编号情况说明").Select(t => t.Value).FirstOrDefault();
                foreach (XmlNode xmlNodeProjectNumberList in xmlDocRes.SelectNodes("AW00/B0000000000050/B5000000000050/A3068/A2177/A2177"))
                {
                    var bidSectionCodeNode = xmlNodeProjectNumberList.SelectSingleNode("A2182");
                    if (bidSectionCodeNode != null)
                    {
                        XmlHelper.WriteNodeValue(bidSectionCodeNode, newProjectNumber);
                        continue;
                    }
                    XmlElement oldProjectNumberNode = xmlDocRes.CreateElement("I000027");
                    XmlHelper.WriteAttribute(xmlDocRes, "ORDER_16", oldProjectNumberNode, "orderNum");
                    XmlHelper.WriteAttribute(xmlDocRes, "UUID_16", oldProjectNumberNode, "UUID");
                    XmlHelper.WriteAttribute(xmlDocRes, "A原标段（包）的标段信息", oldProjectNumberNode, "name");

                    XmlHelper.WriteNodeValue(oldProjectNumberNode, newProjectNumber);
                    xmlNodeProjectNumberList.AppendChild(oldProjectNumberNode);
                }

                // This path selects only the A2177 nodes directly under A3068, not the nested ones
                // handled above.
                foreach (XmlNode xmlNodeProjectNumberList in xmlDocRes.SelectNodes("AW00/B0000000000050/B5000000000050/A3068/A2177"))
                {
                    var bidSectionCodeNode = xmlNodeProjectNumberList.SelectSingleNode("A2189");
                    if (bidSectionCodeNode != null)
                    {
                        XmlHelper.WriteNodeValue(bidSectionCodeNode, newProjectNumber);
                        continue;
                    }
                    XmlElement oldProjectNumberNode = xmlDocRes.CreateElement("I000027");
                    XmlHelper.WriteAttribute(xmlDocRes, "ORDER_17", oldProjectNumberNode, "orderNum");
                    XmlHelper.WriteAttribute(xmlDocRes, "UUID_17", oldProjectNumberNode, "UUID");
                    XmlHelper.WriteAttribute(xmlDocRes, "A原标段（包）的标段信息", oldProjectNumberNode, "name");

                    XmlHelper.WriteNodeValue(oldProjectNumberNode, newProjectNumber);
                    xmlNodeProjectNumberList.AppendChild(oldProjectNumberNode);
                }

                // The attachment list is cleared whenever the node exists, even when there are no
                // attachments. It is then refilled with one A2500 row per attachment, except the
                // bid-section-code file.
                XmlNode xmlNodeFilecompDemoList = xmlDocRes.SelectSingleNode("AW00/A1002001/A100200113");
                if (xmlNodeFilecompDemoList != null)
                {
                    xmlNodeFilecompDemoList.InnerXml = string.Empty;
                    if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                    {
                        int orderNumber = 1;
                        foreach (var attachmentItem in currentProjectInfo.AttachmentFileInfoList.Where(t => t.AttachmentType != AttachmentType.BidSectionCodeValidate))
                        {
                            XmlNode xmlNodeAttachmentRow = xmlDocRes.CreateElement("A2500");
                            XmlHelper.WriteAttribute(xmlDocRes, orderNumber.ToString(), xmlNodeAttachmentRow, "orderNum");
                            // The row UUID is the sequence number padded to three digits; for
                            // example, row 7 gives 007 and row 12 gives 012.
                            XmlHelper.WriteAttribute(xmlDocRes, orderNumber.ToString().PadLeft(3, '0'), xmlNodeAttachmentRow, "UUID");

                            XmlNode attachmentNode = xmlDocRes.CreateElement("I000027");
                            XmlHelper.WriteAttribute(xmlDocRes, "ORDER_18", attachmentNode, "orderNum");
                            XmlHelper.WriteAttribute(xmlDocRes, "UUID_18", attachmentNode, "UUID");
                            XmlHelper.WriteAttribute(xmlDocRes, "NAME_18", attachmentNode, "name");
                            // The first cell repeats the row number. orderNumber is advanced right
                            // after this cell, so the next row gets the next number.
                            XmlHelper.WriteNodeValue(attachmentNode, orderNumber.ToString());
                            xmlNodeAttachmentRow.AppendChild(attachmentNode);
                            orderNumber++;

                            attachmentNode = xmlDocRes.CreateElement("I000027");
                            XmlHelper.WriteAttribute(xmlDocRes, "ORDER_19", attachmentNode, "orderNum");
                            XmlHelper.WriteAttribute(xmlDocRes, "UUID_19", attachmentNode, "UUID");
                            XmlHelper.WriteAttribute(xmlDocRes, "NAME_19", attachmentNode, "name");
                            XmlHelper.WriteNodeValue(attachmentNode, attachmentItem.FileName);
                            xmlNodeAttachmentRow.AppendChild(attachmentNode);

                            attachmentNode = xmlDocRes.CreateElement("I000027");
                            XmlHelper.WriteAttribute(xmlDocRes, "ORDER_20", attachmentNode, "orderNum");
                            XmlHelper.WriteAttribute(xmlDocRes, "UUID_20", attachmentNode, "UUID");
                            XmlHelper.WriteAttribute(xmlDocRes, "NAME_20", attachmentNode, "name");
                            XmlHelper.WriteNodeValue(attachmentNode, "VALUE_20");
                            xmlNodeAttachmentRow.AppendChild(attachmentNode);

                            xmlNodeFilecompDemoList.AppendChild(xmlNodeAttachmentRow);
                        }
                    }
                }

                // If any project entry is named FIELD_21, whatever its value, every element at
                // this path loses its children and is written as a self-closing tag, because
                // setting XmlElement.IsEmpty to true drops its content.
                if (currentProjectInfo.ProjectInfoList.Any(t => t.Name == "FIELD_21"))
                {
                    foreach (var item in xmlDocRes.SelectNodes("AW00/B0000000000050/B5000000000048/A3063/A2085"))
                    {
                        ((XmlElement)item).IsEmpty = true;
                    }
                }

                // The filled document overwrites the template file at destPath. Nothing is saved
                // before this point, so a failure in any earlier step leaves the file on disk
                // unchanged.
                xmlDocRes.Save(destPath);
                result = true;
            }
            catch (Exception ex)
            {
                // Any exception from loading, lookup, parsing or saving ends up here. The message
                // goes to errorMsg, the full exception is logged, and false is returned.
                errorMsg = ex.Message;
                LogHelper.WriteLog("生成文件出现异常：" + ex);
                return false;
            }

            return result;
        }
    }
}
