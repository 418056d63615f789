/*
 * Fills in a bidder XML file at destPath from the project's field values, table rows, check
 * results and attachments, then saves it back to the same path. GenerateFile loads the document,
 * stamps attributes on the root element, and writes the scalar fields to paths taken from
 * validInfoList. It then rebuilds the table rows under parent paths read from xElementConfig and
 * adds the check-result pages and the memo text. Next it calls SaveXml and writes the name that
 * call returns into the document, fills the tag, version and attachment nodes, saves, and then
 * calls CreateZtbnbbh. The whole sequence runs under thislocker, and any exception is logged and
 * turned into a false result with errorMsg set.
 */
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDexNormal;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace FileVerification.DataService.Areas.RalvaDexNormal
{
    public partial class DataGenerateService_RalvaDexNormal : IDataGenerateService
    {
        /// <summary>
        /// NoInlining stops the JIT from inlining this method, so it always appears as its own
        /// frame.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool GenerateFile(out string errorMsg,
            BidderFileInfo currentProjectInfo,
            string destPath,
            XElement xElementConfig,
            ThreadSafeObservableCollection<ValidateInfo> validInfoList,
            ThreadSafeObservableCollection<TableValidate> validTableList = null,
            BunchInfo bunchInfo = null,
            ThreadSafeObservableCollection<SelectInfo> SelectList = null,
            string templateXmlPath = "")
        {
            // Stays false unless every step through CreateZtbnbbh finishes, so the early return
            // for a missing root element also reports failure.
            bool rslt = false;
            errorMsg = string.Empty;

            // Every exception raised below, including date conversion and XPath errors, ends in
            // the catch at the bottom, which logs it and returns false.
            try
            {
                // thislocker is shared by every call on this instance, so only one generation at a
                // time can load, edit and save a document through it. A return inside the block
                // still releases the lock.
                lock (thislocker)
                {
                    // Edits happen on an in-memory copy, and the file at destPath is only replaced
                    // by the Save near the end. An exception before that point leaves that file as
                    // it was.
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(destPath);
                    var projectElem = xmlDoc.DocumentElement;
                    // A document with no root element gives a false result with an empty errorMsg
                    // and no exception.
                    if (projectElem == null)
                    {
                        return rslt;
                    }
                    // Missing attributes become empty strings rather than nulls, so the
                    // IsNullOrEmpty check below covers both cases.
                    string pingTaiVersion = xElementConfig.Attribute("pingTaiVersion") == null ? "" : xElementConfig.Attribute("pingTaiVersion").Value;
                    string zhkVersion = xElementConfig.Attribute("zhkVersion") == null ? "" : xElementConfig.Attribute("zhkVersion").Value;

                    string toolVersion = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
                    string company = "";
                    // company stays empty when there is no entry assembly or when it has no
                    // AssemblyCompanyAttribute. Otherwise the first such attribute is used.
                    var attr = System.Reflection.Assembly.GetEntryAssembly();
                    if (attr != null)
                    {
                        var attrs = attr.GetCustomAttributes(typeof(System.Reflection.AssemblyCompanyAttribute), false);
                        if (attrs.Length > 0)
                        {
                            company = ((System.Reflection.AssemblyCompanyAttribute)attrs[0]).Company;
                        }
                    }

                    // PingTaiVersion is set only when the config supplies a non-empty value, so
                    // any value already in the file is kept otherwise.
                    if (!string.IsNullOrEmpty(pingTaiVersion))
                    {
                        projectElem.SetAttribute("PingTaiVersion", pingTaiVersion);
                    }

                    // The root's GenerateToolVersion attribute receives the company string read
                    // above, which may be empty.
                    projectElem.SetAttribute("GenerateToolVersion", company);

                    // Each value returned by HardwareHelper goes through
                    // XmlHelper.FormartXmlSpecString before it becomes an attribute value.
                    projectElem.SetAttribute("CPUCode", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
                    projectElem.SetAttribute("Mac", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
                    projectElem.SetAttribute("DiskSN", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
                    // Uses the local clock with a date-only format, for example 2 March gives
                    // 2024-03-02 shape "yyyy-MM-dd".
                    projectElem.SetAttribute("GenerateDate", DateTime.Now.ToString("yyyy-MM-dd"));

                    // Scalar fields: each project value is matched to its ValidateInfo by Code,
                    // and the first match wins when codes repeat.
                    foreach (var baseInfo in currentProjectInfo.ProjectInfoList)
                    {
                        ValidateInfo validateInfo = validInfoList.FirstOrDefault(f => f.Code == baseInfo.Code);
                        // Fields with no ValidateInfo, or whose IsEvaluate is "Y", are never
                        // written into the document.
                        if (validateInfo == null || validateInfo.IsEvaluate == "Y")
                        {
                            continue;
                        }
                        string xmlNodePath = validateInfo.XmlNodePath;
                        if (string.IsNullOrEmpty(xmlNodePath))
                        {
                            continue;
                        }
                        // XmlHelper.MakeXPath is given the document and the configured path. A
                        // null result skips the field instead of failing.
                        XmlNode writeNode = XmlHelper.MakeXPath(xmlDoc, null, xmlNodePath);
                        if (writeNode == null)
                        {
                            continue;
                        }
                        // A field with a LinkID whose project value is hidden is skipped, except
                        // when its Type is "N".
                        if (!string.IsNullOrEmpty(validateInfo.LinkID) && baseInfo.IsHide && validateInfo.Type != "N")
                        {
                            continue;
                        }
                        // An empty or null value is still written, so the target node is
                        // overwritten with an empty value rather than keeping its template text.
                        if (string.IsNullOrEmpty(baseInfo.Value))
                        {
                            XmlHelper.WriteNodeValue(writeNode, baseInfo.Value);
                        }
                        else if (validateInfo.Type.Contains("T"))
                        {
                            // Any Type containing "T" goes through Convert.ToDateTime, which
                            // throws on text it cannot parse. That exception aborts the whole
                            // generation through the catch below.
                            if (validateInfo.Type == "T")
                            {
                                XmlHelper.WriteNodeValue(writeNode, Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd"));
                            }
                            else
                            {
                                XmlHelper.WriteNodeValue(writeNode, Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd"));
                            }
                        }
                        else if (validateInfo.WordFieldName == "Exam.TouBiaoType")
                        {
                            // Converts the three quoted Chinese labels to "2", "0" and "1"
                            // respectively. Any other text falls back to the default "2".
                            string val = "2";
                            switch (baseInfo.Value)
                            {
                                case "电子":
                                    val = "2";
                                    break;
                                case "纸质":
                                    val = "0";
                                    break;
                                case "两者兼":
                                    val = "1";
                                    break;
                            }
                            XmlHelper.WriteNodeValue(writeNode, val);
                        }
                        else
                        {
                            // Every other field is written verbatim.
                            XmlHelper.WriteNodeValue(writeNode, baseInfo.Value);
                        }
                    }

                    // These counters live outside the ForEach lambda, so their values carry over
                    // from one table to the next.
                    int totalPageIndex = 0;
                    // lastID and lastPID hold the Id and PId of the TableValidate used for the
                    // previous row, and they drive the Page numbering below.
                    string lastID = "";
                    string lastPID = "";
                    int fIndex = 1;
                    // Records each parent path already cleared, so a second table sharing that
                    // parent adds rows after the first table's rows instead of wiping them.
                    List<string> DelNodePathList = new List<string>();
                    // index is the 1-based row number written to _index, RowGuID and Identity
                    // columns. lastOrCode lets consecutive IsOr tables keep counting.
                    int index = 1;
                    string lastOrCode = "";

                    currentProjectInfo.ProjectTableList.ToList().ForEach(tableInfo =>
                    {
                        // Each table is matched to a TableInfo config element by its Code
                        // attribute. An element without Code throws, and the catch below handles
                        // it.
                        var projectTableInfoFromConfigXml = xElementConfig.Elements("TableInfoList").Elements("TableInfo")
                           .FirstOrDefault(element => element.Attribute("Code").Value == tableInfo.Code);
                        // Tables with no config entry or no XmlParentPath are skipped entirely, so
                        // their rows are not written.
                        if (projectTableInfoFromConfigXml == null || projectTableInfoFromConfigXml.Attribute("XmlParentPath") == null
                            || string.IsNullOrEmpty(projectTableInfoFromConfigXml.Attribute("XmlParentPath").Value))
                            return;

                        string xmlParentNodePath = projectTableInfoFromConfigXml.Attribute("XmlParentPath").Value;
                        // When the configured parent path finds nothing, a new element named after
                        // the table is created and the rows are built under it.
                        var parentElement = xmlDoc.SelectSingleNode(xmlParentNodePath);
                        if (parentElement == null)
                        {
                            parentElement = xmlDoc.CreateElement(tableInfo.Name);
                        }

                        // The existing children are cleared only the first time a parent path is
                        // seen during this call.
                        if (!DelNodePathList.Contains(xmlParentNodePath))
                        {
                            parentElement.InnerXml = "";
                            DelNodePathList.Add(xmlParentNodePath);
                        }


                        // Numbering restarts at 1 unless this table is IsOr and has the same Code
                        // as the previous table. For example, two consecutive IsOr tables with
                        // Code A and two rows each get indexes 1, 2, 3 and 4.
                        if (!tableInfo.IsOr || lastOrCode != tableInfo.Code)
                        {
                            index = 1;
                        }
                        lastOrCode = tableInfo.Code;

                        // A table with null TabRows adds no rows, but its parent node has still
                        // been cleared above.
                        if (tableInfo.TabRows != null)
                        {
                            foreach (var tabRow in tableInfo.TabRows)
                            {
                                // The same extended TableValidate for this table's Code is looked
                                // up for every row. It supplies the row element name, the column
                                // code prefix and the attribute name used below.
                                TableValidate tableValidate = validTableList.FirstOrDefault(p => p.IsExtended == true && p.Code == tableInfo.Code);
                                XmlNode rowElement = xmlDoc.CreateElement(tableValidate.XmlRowName);
                                XmlHelper.WriteAttribute(xmlDoc, index.ToString(), rowElement, "_index");
                                // RowGuID comes from CheckAndGenerateUtil.GetJGCode applied to the
                                // same running index as _index.
                                string guid = CheckAndGenerateUtil.GetJGCode(index);
                                XmlHelper.WriteAttribute(xmlDoc, guid, rowElement, "RowGuID");
                                // colIndex counts only the columns actually written, because
                                // skipped columns do not advance it.
                                int colIndex = 1;
                                if (tabRow.TabRows != null)
                                {
                                    foreach (var kv in tabRow.TabRows)
                                    {
                                        // Cell keys are matched to ValidateInfo by Code. Hidden
                                        // entries and entries without an XmlNodePath produce no
                                        // column at all.
                                        ValidateInfo validateInfo = validInfoList.FirstOrDefault(p => p.Code == kv.Key);
                                        if (validateInfo == null || validateInfo.IsHide)
                                        {
                                            continue;
                                        }
                                        string columnXmlPath = validateInfo.XmlNodePath;
                                        if (string.IsNullOrEmpty(columnXmlPath))
                                        {
                                            continue;
                                        }
                                        // The configured XmlNodePath is used directly as the
                                        // element name here, not as an XPath.
                                        XmlNode columnElement = xmlDoc.CreateElement(columnXmlPath);

                                        if (validateInfo.TypeInword == "N")
                                        {
                                            // Boolean cells become "1" only for a value equal to
                                            // "Y" ignoring case. A null or empty value, or any
                                            // other text, gives "0".
                                            bool val = kv.Value != null && !string.IsNullOrEmpty(kv.Value.Value) && kv.Value.Value.ToUpper() == "Y";
                                            XmlHelper.WriteNodeValue(columnElement, val ? "1" : "0");
                                        }
                                        else if (tableInfo.IsOr && validateInfo.Identity == "Y")
                                        {
                                            // In IsOr tables an Identity column holds the running
                                            // row index instead of the stored value, so rows
                                            // continue numbering across tables of the same Code.
                                            XmlHelper.WriteNodeValue(columnElement, index.ToString());
                                        }
                                        else if (kv.Value != null && !string.IsNullOrEmpty(kv.Value.Value))
                                        {
                                            // "T" and "TN" produce a date as yyyy-MM-dd and "TM"
                                            // produces a time as HH:mm. Text that TryParse rejects
                                            // is written unchanged rather than throwing. An empty
                                            // cell leaves the element without a value, but it
                                            // still gets attributes and is appended.
                                            if (validateInfo.Type == "T" && DateTime.TryParse(kv.Value.Value, out DateTime dt))
                                            {
                                                XmlHelper.WriteNodeValue(columnElement, (dt.ToString("yyyy-MM-dd")));
                                            }
                                            else if (validateInfo.Type == "TM" && DateTime.TryParse(kv.Value.Value, out DateTime dt1))
                                            {
                                                XmlHelper.WriteNodeValue(columnElement, (dt1.ToString("HH:mm")));
                                            }
                                            else if (validateInfo.Type == "TN" && DateTime.TryParse(kv.Value.Value, out DateTime dt2))
                                            {
                                                XmlHelper.WriteNodeValue(columnElement, (dt2.ToString("yyyy-MM-dd")));
                                            }
                                            else
                                            {
                                                XmlHelper.WriteNodeValue(columnElement, kv.Value.Value);
                                            }
                                        }

                                        // Index and DataCode both come from colIndex. For example,
                                        // the third written column gets Index "3" and
                                        // GetColumnCode(tableValidate.Code, 3).
                                        XmlHelper.WriteAttribute(xmlDoc, colIndex.ToString(), columnElement, "Index");
                                        string bajCode = CheckAndGenerateUtil.GetColumnCode(tableValidate.Code, colIndex);
                                        XmlHelper.WriteAttribute(xmlDoc, bajCode, columnElement, "DataCode");
                                        // The cell's Name is stored under the attribute name
                                        // configured in AttributeNameInXml, or an empty string
                                        // when the cell is null.
                                        XmlHelper.WriteAttribute(xmlDoc, kv.Value?.Name ?? string.Empty, columnElement, tableValidate.AttributeNameInXml);
                                        rowElement.AppendChild(columnElement);
                                        colIndex++;
                                    }

                                    // Rows of IsOr tables get one extra Page column whose Index is
                                    // colIndex after the loop, one past the last real column. For
                                    // example, three written columns give the Page column Index 4.
                                    if (tableValidate.IsOr == "Y")
                                    {
                                        // The page counter restarts when PId changes and advances
                                        // once per change of Id. For example, tables with Ids 1
                                        // and 2 under PId P give Page 1 and Page 2, and the next
                                        // PId starts again at 1. All rows of one table share its
                                        // number.
                                        if (lastPID != tableValidate.PId)
                                        {
                                            totalPageIndex = 0;
                                        }
                                        lastPID = tableValidate.PId;
                                        if (lastID != tableValidate.Id)
                                        {
                                            totalPageIndex++;
                                        }
                                        lastID = tableValidate.Id;

                                        XmlNode fIndexNode = xmlDoc.CreateElement("Page");
                                        XmlHelper.WriteNodeValue(fIndexNode, totalPageIndex.ToString());
                                        XmlHelper.WriteAttribute(xmlDoc, colIndex.ToString(), fIndexNode, "Index");
                                        string bajCode = CheckAndGenerateUtil.GetColumnCode(tableValidate.Code, colIndex);
                                        XmlHelper.WriteAttribute(xmlDoc, bajCode, fIndexNode, "DataCode");
                                        XmlHelper.WriteAttribute(xmlDoc, "AllBidderPageIndex", fIndexNode, tableValidate.AttributeNameInXml);
                                        rowElement.AppendChild(fIndexNode);
                                    }
                                }
                                // The row is appended even when every column was skipped, so an
                                // empty row element with _index and RowGuID can appear.
                                parentElement.AppendChild(rowElement);
                                // The index is advanced only per row, so with the reset rule above
                                // it numbers rows across a run of same-code IsOr tables.
                                index++;
                            }
                        }
                        fIndex++;
                    });


                    // Each CheckupNodeInfo gets a Page child with fixed Index, DataCode and
                    // _classname attributes.
                    XmlNodeList selectNodes = xmlDoc.SelectNodes("//BidderInfo/CheckupNodeInfos/CheckupNodeInfo");
                    foreach (XmlNode n in selectNodes)
                    {
                        XmlElement child = xmlDoc.CreateElement("Page");
                        XmlHelper.WriteAttribute(xmlDoc, "B.0001080006001", child, "Index");
                        XmlHelper.WriteAttribute(xmlDoc, "TF_Exam_Status", child, "DataCode");
                        XmlHelper.WriteAttribute(xmlDoc, "CheckUpBidBookResult", child, "_classname");
                        XmlNode resultNode = n.SelectSingleNode("Result");
                        // The value is "1" only when the Result child's text equals the quoted
                        // pass label exactly. A missing Result or any other text gives an empty
                        // value.
                        if (resultNode != null && resultNode.InnerText == "通过")
                        {
                            XmlHelper.WriteNodeValue(child, "1");
                        }
                        else
                        {
                            XmlHelper.WriteNodeValue(child, "");
                        }
                        n.AppendChild(child);
                    }

                    // Both values come from Env_RalvaDexNormal.GetZzContent over the project
                    // tables, each with its own key and its own boolean flag. They are written
                    // with CheckAndGenerateUtil.SetXmlContent under the names given here.
                    string val1 = Env_RalvaDexNormal.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "FJ_ZBN_TF_Exam_Result_ND01_06", true);
                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, "QTCS_Exam_TX_04", val1);

                    string val2 = Env_RalvaDexNormal.GetZzContent(currentProjectInfo, currentProjectInfo.ProjectTableList, "FJ_ZBN_TF_Exam_Result_ND03", false);
                    CheckAndGenerateUtil.SetXmlContent(xmlDoc, "QTCS_Exam_ND_06", val2);

                    //备注
                    XmlNode memoNode = xmlDoc.SelectSingleNode("//BidderInfo/memo");
                    FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "7.1.1", false);
                    // The memo text is built only when the template has a memo node under
                    // BidderInfo.
                    if (memoNode != null)
                    {
                        // If ND003_12 is missing, FirstOrDefault gives null and string
                        // concatenation treats it as empty, so the memo then starts with the fixed
                        // sentence.
                        string val =
                        currentProjectInfo.ProjectInfoList
                        .Where(u => u.Code == "ND003_12")
                        .Select(u => u.Value)
                        .FirstOrDefault()
                        + "，若提供电子合同，则本次招投标活动不执行计划、合同备案管理。"

                        + Environment.NewLine;

                        // These lookups take the first value for each code, or null when the code
                        // is absent. Null simply fails the equality checks below.
                        string nd040Flag =
                        currentProjectInfo.ProjectInfoList
                        .Where(u => u.Code == "ND040_01")
                        .Select(u => u.Value)
                        .FirstOrDefault();

                        string nd041Flag =
                        currentProjectInfo.ProjectInfoList
                        .Where(u => u.Code == "ND041_01")
                        .Select(u => u.Value)
                        .FirstOrDefault();

                        string FlowersLimit =
                        currentProjectInfo.ProjectInfoList
                        .Where(u => u.Code == "ND002_13")
                        .Select(u => u.Value)
                        .FirstOrDefault();

                        string flowerCount =
                        currentProjectInfo.ProjectInfoList
                        .Where(u => u.Code == "FJ_ZBN_JZYWFW_ND002_04")
                        .Select(u => u.Value)
                        .FirstOrDefault();

                        string examSealPassword =
                        currentProjectInfo.ProjectInfoList
                        .Where(u => u.Code == "FJ_ZBN_DATABASE_EXAMSEAL_PASSWORD")
                        .Select(u => u.Value)
                        .FirstOrDefault();

                        // Every branch adds at least one more line break. With ND040_01 and
                        // ND041_01 both "1", one of the two flower sentences is added after a
                        // blank line.
                        if (nd040Flag == "1")
                        {
                            val += Environment.NewLine;
                            if (nd041Flag == "1")
                            {
                                val += Environment.NewLine;
                                // Only the exact quoted "unlimited" label picks the first
                                // sentence. Any other value, including null, picks the count
                                // sentence.
                                if (FlowersLimit == "不限制")
                                {
                                    val += "投标人获得鲜花数量不受限制。"
                                          + Environment.NewLine
                                          + Environment.NewLine;
                                }
                                else
                                {
                                    // A missing count is shown as "***". For example, count "5"
                                    // gives the sentence with 5 inserted between the brackets.
                                    val += "投标人获得以下鲜花奖：(投标人获得"
                                        + (string.IsNullOrEmpty(flowerCount) ? "***" : flowerCount)
                                        + "张鲜花类奖励图片)"
                                        + Environment.NewLine
                                        + Environment.NewLine;
                                }
                            }
                            else
                            {
                                val += Environment.NewLine;
                            }
                        }
                        else
                        {
                            val += Environment.NewLine;
                        }

                        // The time slots stay as literal asterisks. The room value comes from
                        // FJ_ZBN_DATABASE_EXAMSEAL_PASSWORD, or "***" when it is empty.
                        val += "中标候选人约定本次VIP室的使用时间：**年**月**日**时至**年**月**日**时，VIP室可用"

                            + (string.IsNullOrEmpty(examSealPassword) ? "***" : examSealPassword)

                            + "室。";
                        // The memo node's value is replaced by the finished text.
                        XmlHelper.WriteNodeValue(memoNode, val);
                    }


                    // The copy of the template's XML is per project, under the application base directory.
                    string projectFolder = AppDomain.CurrentDomain.BaseDirectory + "ZhongZhangTemp\\" + currentProjectInfo.ProjectID + "\\" + Env_RalvaDexNormal.XML_Name;
                    // SaveXml receives the project, this folder path, the validation lists, the
                    // config and templateXmlPath, and it runs before the main document is saved.
                    // Its returned string is what goes into the SQB node.
                    string desDocFileName = SaveXml(currentProjectInfo, projectFolder, validInfoList, validTableList, xElementConfig, templateXmlPath);
                    // When the template has no SQB node, the returned name is not stored anywhere,
                    // but SaveXml has already run.
                    XmlNode sqbNode = xmlDoc.SelectSingleNode("//BidderInfo/SQB");
                    if (sqbNode != null)
                    {
                        XmlHelper.WriteNodeValue(sqbNode, desDocFileName);
                    }

                    // The ND051_15 value decides whether the InfoTag and QSVersion nodes are
                    // filled.
                    string BiddingAnnounceMentType = currentProjectInfo.ProjectInfoList.Where(u => u.Code == "ND051_15")
                        .Select(u => u.Value).FirstOrDefault();
                    // For each of the three recognised labels, InfoTag and QSVersion both receive
                    // the integer value of IsPass.Flag.ZhaoBiao. Any other value, including null,
                    // leaves both nodes as they were in the template.
                    switch (BiddingAnnounceMentType)
                    {
                        case "招标":
                            XmlNode infoNodeTag = xmlDoc.SelectSingleNode("//BidderInfo/InfoTag");
                            if (infoNodeTag != null)
                            {
                                XmlHelper.WriteNodeValue(infoNodeTag, ((int)IsPass.Flag.ZhaoBiao).ToString());
                            }

                            XmlNode infoNodeVersion = xmlDoc.SelectSingleNode("//BidderInfo/QSVersion");
                            if (infoNodeVersion != null)
                            {
                                XmlHelper.WriteNodeValue(infoNodeVersion, ((int)IsPass.Flag.ZhaoBiao).ToString());
                            }

                            break;
                        case "资审":
                            XmlNode infoNodeTag1 = xmlDoc.SelectSingleNode("//BidderInfo/InfoTag");
                            if (infoNodeTag1 != null)
                            {
                                XmlHelper.WriteNodeValue(infoNodeTag1, ((int)IsPass.Flag.ZhaoBiao).ToString());
                            }

                            XmlNode infoNodeVersion1 = xmlDoc.SelectSingleNode("//BidderInfo/QSVersion");
                            if (infoNodeVersion1 != null)
                            {
                                XmlHelper.WriteNodeValue(infoNodeVersion1, ((int)IsPass.Flag.ZhaoBiao).ToString());
                            }

                            break;
                        case "招标资审":
                            XmlNode infoNodeTag2 = xmlDoc.SelectSingleNode("//BidderInfo/InfoTag");
                            if (infoNodeTag2 != null)
                            {
                                XmlHelper.WriteNodeValue(infoNodeTag2, ((int)IsPass.Flag.ZhaoBiao).ToString());
                            }

                            XmlNode infoNodeVersion2 = xmlDoc.SelectSingleNode("//BidderInfo/QSVersion");
                            if (infoNodeVersion2 != null)
                            {
                                XmlHelper.WriteNodeValue(infoNodeVersion2, ((int)IsPass.Flag.ZhaoBiao).ToString());
                            }

                            break;
                    }

                    // The attachments section is rebuilt from scratch each time this method runs.
                    var attachFileNodeList = xmlDoc.SelectSingleNode("//BidderInfo/AttachmentFiles");
                    if (attachFileNodeList != null)
                    {
                        // The node is emptied even when there are no attachments, so stale entries
                        // from an earlier run are removed.
                        attachFileNodeList.InnerXml = string.Empty;
                        if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
                        {
                            int attachFileIndex = 1;
                            // Only selected files are listed, and they are numbered 1, 2 and so on
                            // in list order, with no gaps for unselected files.
                            foreach (var attachFile in currentProjectInfo.AttachmentFileInfoList.Where(u => u.IsSelected == true))
                            {
                                XmlNode firstChild = xmlDoc.CreateElement("Page");
                                XmlHelper.WriteAttribute(xmlDoc, attachFileIndex.ToString(), firstChild, "_index");
                                // RowGuID is the index padded to three digits, for example 7 gives
                                // "007". PadLeft never truncates, so index 1000 stays "1000".
                                XmlHelper.WriteAttribute(xmlDoc, attachFileIndex.ToString().PadLeft(3, '0'), firstChild, "RowGuID");
                                XmlNode secondChildIndex = xmlDoc.CreateElement("Page");
                                XmlHelper.WriteAttribute(xmlDoc, "AttachmentFileIndex", secondChildIndex, "Index");
                                XmlHelper.WriteAttribute(xmlDoc, "B.9900000000037", secondChildIndex, "DataCode");
                                XmlHelper.WriteAttribute(xmlDoc, "_formatstyle", secondChildIndex, "_classname");
                                XmlHelper.WriteNodeValue(secondChildIndex, attachFileIndex.ToString());
                                firstChild.AppendChild(secondChildIndex);
                                // The counter advances after the index cell is written, so the
                                // name and flag cells of the same file go into the same row
                                // element.
                                attachFileIndex++;

                                secondChildIndex = xmlDoc.CreateElement("Page");
                                XmlHelper.WriteAttribute(xmlDoc, "AttachmentFileName", secondChildIndex, "Index");
                                XmlHelper.WriteAttribute(xmlDoc, "B.9900000000038", secondChildIndex, "DataCode");
                                XmlHelper.WriteAttribute(xmlDoc, "_formatstyle", secondChildIndex, "_classname");
                                XmlHelper.WriteNodeValue(secondChildIndex, attachFile.FileName);
                                firstChild.AppendChild(secondChildIndex);

                                secondChildIndex = xmlDoc.CreateElement("Page");
                                XmlHelper.WriteAttribute(xmlDoc, "IsAttachmentFileGenarateCA", secondChildIndex, "Index");
                                XmlHelper.WriteAttribute(xmlDoc, "B.9900000000039", secondChildIndex, "DataCode");
                                XmlHelper.WriteAttribute(xmlDoc, "_formatstyle", secondChildIndex, "_classname");
                                XmlHelper.WriteNodeValue(secondChildIndex, "1");
                                firstChild.AppendChild(secondChildIndex);

                                // Each selected file adds one row containing three Page cells:
                                // index, file name, and a constant "1" flag.
                                attachFileNodeList.AppendChild(firstChild);
                            }
                        }
                    }
                    // Overwrites the source file at destPath, so the loaded template content is
                    // replaced by the edited document.
                    xmlDoc.Save(destPath);

                    // This runs after the save, so if it throws, the file is already updated but
                    // the method still returns false.
                    CreateZtbnbbh(currentProjectInfo, templateXmlPath);

                    // Success is reported only after both the save and CreateZtbnbbh complete
                    // without an exception.
                    rslt = true;
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes to the log, while the caller gets only ex.Message
                // through errorMsg.
                LogHelper.WriteLog("生成文件出现错误：" + ex);
                errorMsg = ex.Message;
                return false;
            }
            // Reached only on the success path or after the early return for a missing root
            // element.
            return rslt;
        }
    }
}
